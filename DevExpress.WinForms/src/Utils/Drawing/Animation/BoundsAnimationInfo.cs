/*
 * Holds two animations: one fades format-rule images and appearance colors by a 0-to-1 progress
 * value, the other moves and resizes a rectangle between two bounds. The format-rule animation
 * runs the float animation from 0 to 1 with spline easing. After each step it calls an optional
 * callback, which can ask for image opacities or a blended appearance. A fade-out is handled as
 * the fade-in math with start and target swapped. The bounds animation recomputes its rectangle
 * from the frame ratio, pushes it to the object being resized and tells that object when the last
 * frame is reached.
 */
using System;
using System.Drawing;
namespace DevExpress.Utils.Drawing.Animation {
    using DevExpress.Utils;
    public class FormatRuleAnimationInfo : FloatAnimationInfo {
        object formatRule;
        IFormatRuleAnimationData data;
        CustomAnimationInvoker method;
        FormatRuleAnimationDirection direction;
        public const int FormatRuleAnimationLength = 800;
        public FormatRuleAnimationInfo(object formatRule, IFormatRuleAnimationData data, ISupportXtraAnimation obj, object animationId, int lengthMS, FormatRuleAnimationDirection direction, CustomAnimationInvoker method)
            : base(obj, animationId, lengthMS, 0, 1, true) {
            this.formatRule = formatRule;
            this.data = data;
            this.method = method;
            this.direction = direction;
        }
        public FormatRuleAnimationDirection Direction { get { return this.direction; } }
        public object FormatRule { get { return this.formatRule; } }
        public IFormatRuleAnimationData Data { get { return this.data; } }
        public CustomAnimationInvoker Method { get { return this.method; } }
        public override void FrameStep() {
            // The base step updates progress and invalidates before the callback runs, so the
            // callback sees this frame's progress.
            base.FrameStep();
            if (Method != null) Method(this);
        }
        /// <summary>
        /// Returns an opacity for the new image, or for the previous one when forPrevious is set,
        /// or -1 instead of an opacity.
        /// </summary>
        public float GetImageOpacity(object newImage, object previousImage, bool forPrevious) {
            FormatRuleAnimationDirection direction = this.Direction;
            // A fade-out between two images is computed as the fade-in with the images swapped.
            if(direction == FormatRuleAnimationDirection.FadeOut && newImage != null && previousImage != null) {
                direction = FormatRuleAnimationDirection.FadeIn;
                object temp = previousImage;
                previousImage = newImage; newImage = temp;
            }
            switch(direction) {
                case FormatRuleAnimationDirection.FadeIn:
                    if(newImage == null) {
                        if(!forPrevious) return -1;
                        return Math.Max(0, 1f - this.CurrentProgress);
                    }
                    // When both images exist they cross-fade with overlap: the new one appears at
                    // progress 0.5 and the old one is dropped at 0.7, so at 0.6 the new image gets
                    // 0.6 and the old 0.4.
                    if(!forPrevious) {
                        if(previousImage == null) return this.CurrentProgress;
                        if(this.CurrentProgress < 0.5f) return -1f;
                        return this.CurrentProgress;
                    }
                    if(previousImage == null) return -1;
                    if(this.CurrentProgress >= 0.7f) return -1;
                    return Math.Max(0, 1f - this.CurrentProgress);
                default:
                    // A fade-out with no previous image returns the progress for both calls; with
                    // no new image the previous one fades as 1 - progress.
                    if(previousImage == null) return this.CurrentProgress;
                    if(newImage == null) {
                        if(!forPrevious) return -1;
                        return Math.Max(0, 1f - CurrentProgress);
                    }
                    if(forPrevious) return -1f;
                    return Math.Max(0, 1f - this.CurrentProgress);
            }
        }
        public AppearanceObjectEx GetAppearance(AppearanceObject start, AppearanceObject target) {
            if(this.Direction == FormatRuleAnimationDirection.FadeOut) {
                AppearanceObject temp = target;
                target = start; start = temp;
            }
            AppearanceObjectEx res = new AppearanceObjectEx();
            // Properties other than the three blended colors are taken from the target as they
            // are.
            res.Assign(target);
            res.BackColor = AnimateColor(start.BackColor, target.BackColor);
            res.ForeColor = AnimateColor(start.ForeColor, target.ForeColor);
            res.BackColor2 = AnimateColor(start.BackColor2, target.BackColor2);
            return res;
        }
        public float Current { get { return this.CurrentProgress; } }
        Color AnimateColor(Color start, Color target) {
            // An empty color on either side snaps to the other; the blended result is built from
            // RGB only, so it is opaque.
            if(start == Color.Empty) return target;
            if(target == Color.Empty) return start;
            return Color.FromArgb(ColorAnimationInfo.CalcColorChannel(start.R, target.R, this.Current),
                ColorAnimationInfo.CalcColorChannel(start.G, target.G, this.Current),
                ColorAnimationInfo.CalcColorChannel(start.B, target.B, this.Current));
        }
        public override void Dispose() {
            base.Dispose();
        }
    }
}
namespace DevExpress.Utils.Drawing.Animation {
    using System;
    using System.Drawing;
    public class BoundsAnimationInfo : BaseAnimationInfo {
        Rectangle beginBounds;
        Rectangle endBounds;
        Rectangle currBounds;
        bool growUp;
        IXtraObjectWithBounds objectWithBounds;
        public static int MaxFrameCount { get { return 100; } }
        public BoundsAnimationInfo(ISupportXtraAnimation obj, IXtraObjectWithBounds objectWithBounds, object animationId, Rectangle beginRect, Rectangle endRect, int ms, bool allowSpline, bool reverseSpline)
            : this(obj, objectWithBounds, animationId, false, beginRect, endRect, (int)(10000L * ms / 100000L)) {
            AllowSpline = allowSpline;
            ReverseSpline = reverseSpline;
            // The spline helper exists only when easing is requested; the other constructor leaves
            // AllowSpline false.
            if (AllowSpline) {
                Helper = new SplineAnimationHelper();
                Helper.Init(0, 1, 1);
            }
        }
        public BoundsAnimationInfo(ISupportXtraAnimation obj, IXtraObjectWithBounds objectWithBounds, object animationId, bool growUp, Rectangle beginRect, Rectangle endRect, int frameCount)
            : base(obj, animationId, 100000, frameCount) {
            this.beginBounds = beginRect;
            this.endBounds = endRect;
            this.currBounds = this.BeginBounds;
            this.objectWithBounds = objectWithBounds;
            this.growUp = growUp;
        }
        protected SplineAnimationHelper Helper { get; private set; }
        public bool AllowSpline { get; private set; }
        public bool ReverseSpline { get; private set; }
        public Rectangle BeginBounds { get { return beginBounds; } }
        public Rectangle EndBounds { get { return endBounds; } }
        public Rectangle CurrentBounds { get { return currBounds; } }
        public IXtraObjectWithBounds ObjectWithBounds { get { return objectWithBounds; } }
        public bool GrowUp { get { return growUp; } }
        protected virtual void CalcCurrentBounds() {
            // Ratio is frame over FrameCount, or 1 with no frames; moving X from 0 to 200 at frame
            // 15 of 30 gives ratio 0.5 and X 100. Each offset is truncated toward zero.
            float ratio = this.FrameCount == 0 ? 1 : (float)CurrentFrame / (float)FrameCount;
            if (AllowSpline) {
                // Reversing flips progress before and after easing, so the spline's shape is mirrored over
                // the run.
                ratio = ReverseSpline ? 1 - ratio : ratio;
                ratio = (float)Helper.CalcSpline(ratio);
                ratio = ReverseSpline ? 1 - ratio : ratio;
            }
            currBounds.X = BeginBounds.X + (int)((EndBounds.X - BeginBounds.X) * ratio);
            currBounds.Y = BeginBounds.Y + (int)((EndBounds.Y - BeginBounds.Y) * ratio);
            currBounds.Width = BeginBounds.Width + (int)((EndBounds.Width - BeginBounds.Width) * ratio);
            currBounds.Height = BeginBounds.Height + (int)((EndBounds.Height - BeginBounds.Height) * ratio);
        }
        public override void FrameStep() {
            CalcCurrentBounds();
            this.ObjectWithBounds.AnimatedBounds = CurrentBounds;
            // CurrentFrame is capped at FrameCount, so once the elapsed ticks reach FrameCount
            // frames this notification fires on every step from then on.
            if (CurrentFrame == FrameCount) this.ObjectWithBounds.OnEndBoundAnimation(this);
        }
    }
}
