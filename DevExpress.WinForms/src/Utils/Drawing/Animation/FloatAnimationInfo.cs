/*
 * Animates a float value from Start to End over 200 evenly timed frames, with optional spline
 * easing and an optional start delay. Each FrameStep computes progress from the ticks, clamps it
 * at 1, eases it, and stores it as Koeff and Value. It then invalidates the animated control.
 * Koeff also drives the rectangle and color interpolation properties, so those reflect the last
 * step. Update can retarget a running animation with new bounds and a new length.
 */
namespace DevExpress.Utils.Drawing.Animation {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    public class FloatAnimationInfo : BaseAnimationInfo {
        const int framesCount = 200;
        static Random Random = new Random();
        SplineAnimationHelper helper;
        int delay;
        int maxRandomDelay;
        Control control;
        public FloatAnimationInfo(ISupportXtraAnimation obj, object animationId, int ms, float start, float end, bool useSpline)
            : base(obj, animationId, CalcTicksCount(ms), framesCount) {
            this.Start = start;
            this.End = end;
            this.control = null;
            this.UseSpline = useSpline;
            if (UseSpline) {
                this.helper = new SplineAnimationHelper();
                this.helper.Init(0, 1, 1);
            }
            this.Value = Start;
        }
        /// <summary>
        /// Delay is in milliseconds; DelayTicks scales it by 10,000.
        /// </summary>
        public int Delay { get { return delay; } set { delay = value; DelayTicks = 10000 * (long)Delay; } }
        [Browsable(false)]
        public bool UseSpline { get; set; }
        protected long DelayTicks { get; set; }
        public FloatAnimationInfo(ISupportXtraAnimation obj, object animationId, int ms, float start, float end)
            : this(obj, animationId, ms, start, end, false) {
        }
        public int MaxRandomDelay {
            get { return maxRandomDelay; }
            set {
                // Picks a random Delay in [0, value) only when the maximum changes; zero clears
                // the delay.
                if (MaxRandomDelay == value) return;
                maxRandomDelay = value;
                Delay = value == 0 ? 0 : Random.Next(MaxRandomDelay);
            }
        }
        static int CalcTicksCount(int ms) {
            return (int)(ms * 10000L / framesCount);
        }
        public void Update(float start, float end, int ms, bool spline) {
            UseSpline = spline;
            // Restarts from the current tick and spreads the new duration over the frames still
            // left, so an interrupted animation keeps its frame position; at least one frame is
            // always counted.
            BeginTick = CurrentTick;
            DeltaTick = ((int)(ms * 10000L)) / Math.Max(1, framesCount - CurrentFrame);
            Start = start;
            End = end;
            if (UseSpline) {
                this.helper = new SplineAnimationHelper();
                this.helper.Init(0, 1, 1);
            }
        }
        protected virtual float CurrentProgress {
            get {
                long ticks = CurrentTick - BeginTick;
                // With a delay, progress stays 0 until the delay passes, then spreads over the
                // rest of AnimationLength: a length of 5,000,000 ticks, a delay of 1,000,000 and
                // 3,000,000 elapsed give 0.5. The result can exceed 1; FrameStepCore clamps it.
                if (DelayTicks == 0) return (float)CurrentFrame / (float)FrameCount;
                if (ticks < DelayTicks) return 0f;
                return (float)(ticks - DelayTicks) / (float)(AnimationLength - DelayTicks);
            }
        }
        public virtual void Update() {
            FrameStepCore(CurrentProgress);
        }
        public override void FrameStep() {
            Update();
            Invalidate();
        }
        protected virtual void FrameStepCore(float k) {
            this.IsStarted = true;
            // Only the top is clamped; easing and Value use the clamped ratio, e.g. Start 10, End
            // 20 and k 0.25 give 12.5 without the spline.
            if (k > 1f) k = 1;
            if (UseSpline) {
                k = (float)helper.CalcSpline(k);
            }
            Koeff = k;
            Value = Start + k * (End - Start);
        }
        public override void Dispose() {
            this.IsStarted = false;
            base.Dispose();
        }
        protected float Koeff { get; set; }
        public bool IsStarted { get; private set; }
        public Rectangle InvalidateBounds { get; set; }
        protected virtual void Invalidate() {
            // The control is looked up once and cached; an empty InvalidateBounds repaints the
            // whole client area.
            if (control == null) control = this.AnimatedObject as Control;
            if (control != null) {
                Rectangle info = InvalidateBounds.IsEmpty ? control.ClientRectangle : InvalidateBounds;
                XtraAnimator.Current.Invalidate(control, info);
            }
        }
        public RectangleF StartRect { get; set; }
        public RectangleF EndRect { get; set; }
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public RectangleF CurrentRect {
            get {
                return new RectangleF(StartRect.X + (EndRect.X - StartRect.X) * Koeff,
                    StartRect.Y + (EndRect.Y - StartRect.Y) * Koeff,
                    StartRect.Width + (EndRect.Width - StartRect.Width) * Koeff,
                    StartRect.Height + (EndRect.Height - StartRect.Height) * Koeff);
            }
        }
        protected int CalcChannel(int c1, int c2) {
            // Rounds to the nearest value and caps at 255: 0 to 255 at Koeff 0.5 gives 128.
            return Math.Min(255, (int)(c1 + (c2 - c1) * Koeff + 0.5f));
        }
        public Color CurrentColor {
            get {
                return Color.FromArgb(CalcChannel(StartColor.A, EndColor.A),
                    CalcChannel(StartColor.R, EndColor.R),
                    CalcChannel(StartColor.G, EndColor.G),
                    CalcChannel(StartColor.B, EndColor.B)
                );
            }
        }
        public float Start { get; set; }
        public float End { get; set; }
        public float Value { get; protected set; }
    }
}
