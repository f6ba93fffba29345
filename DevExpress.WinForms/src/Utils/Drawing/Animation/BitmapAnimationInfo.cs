/*
 * Cross-fades from a source image to a destination image over a fixed region of the owner control.
 * The base class turns the requested length in milliseconds into at most 60 frames. Each FrameStep
 * only invalidates the region. Painting happens later in Draw, which obtains the destination
 * (through a callback if none was given), updates Opacity from the current frame and calls
 * DrawFrame. The bitmap subclass paints the source plainly and the destination over it through a
 * color matrix whose alpha scale follows Opacity, then paints the destination fully opaque on the
 * final frame. It disposes both bitmaps and its attributes.
 */
namespace DevExpress.Utils.Drawing.Animation {
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    public class BitmapBaseAnimationInfo : BaseAnimationInfo {
        const long FrameSpeed = 10000;
        const int MaxFrameCount = 60;
        Rectangle bounds;
        BitmapAnimationImageCallback destinationCallback;
        int madeSteps;
        public BitmapBaseAnimationInfo(ISupportXtraAnimation obj, object animationId, object source, BitmapAnimationImageCallback destinationCallback, Rectangle bounds, int lengthMSec)
            : this(obj, animationId, source, null, destinationCallback, bounds, lengthMSec) {
        }
        public BitmapBaseAnimationInfo(ISupportXtraAnimation obj, object animationId, object source, object destination, Rectangle bounds, int lengthMSec)
            : this(obj, animationId, source, destination, null, bounds, lengthMSec) {
        }
        public BitmapBaseAnimationInfo(ISupportXtraAnimation obj, object animationId, object source, object destination, BitmapAnimationImageCallback destinationCallback, Rectangle bounds, int lengthMSec) :
            base(obj, animationId, 1, 1) {
            // One frame per millisecond, at least 2 and at most 60, with the tick length spread
            // evenly: 300 ms gives 3,000,000 ticks, 60 frames and a DeltaTick of 50,000; 1 ms
            // gives 2 frames of 5,000 ticks.
            long duration = lengthMSec * FrameSpeed;
            FrameCount = (int)Math.Max(duration / FrameSpeed, 2);
            FrameCount = Math.Min(MaxFrameCount, FrameCount);
            this.DeltaTick = (int)Math.Max(1, duration / FrameCount);
            this.bounds = bounds;
            this.SourceCore = source;
            this.DestinationCore = destination;
            this.destinationCallback = destinationCallback;
        }
        protected virtual bool PrepareDraw() {
            // The destination is resolved on the first draw and then kept; if there is neither a
            // destination nor a callback result, Draw paints nothing and returns false.
            if (DestinationCore == null && this.DestinationCallback != null) DestinationCore = DestinationCallback(this);
            if (DestinationCore == null) return false;
            return true;
        }
        public virtual bool IsPostAnimation { get { return false; } }
        public BitmapAnimationImageCallback DestinationCallback { get { return this.destinationCallback; } }
        public object DestinationCore { get; set; }
        public object SourceCore { get; set; }
        public Rectangle Bounds { get { return bounds; } set { bounds = value; } }
        public override void FrameStep() {
            madeSteps++;
            XtraAnimator.Current.Invalidate(this.AnimatedObject.OwnerControl, this.Bounds);
        }
        public virtual bool Draw(GraphicsCache cache) {
            if (!PrepareDraw()) return false;
            UpdateAttributes();
            DrawFrame(cache);
            return true;
        }
        protected virtual void DrawFrame(GraphicsCache cache) { }
        public virtual void UpdateAttributes() {
            Opacity = CalcAlpha();
        }
        /// <summary>
        /// Opacity rises slowly to 0.42 at 70% of the run, then jumps to the plain ratio: frame 30
        /// of 60 gives 0.3, frame 45 gives 0.75.
        /// </summary>
        protected virtual float CalcAlpha() {
            float k = (float)CurrentFrame / (float)Math.Max(1, FrameCount);
            float alpha = 0;
            if (k < 0.7f) alpha = Math.Min(1f, k * 0.6f);
            else alpha = Math.Min(1f, k);
            return alpha;
        }
        public float Opacity { get; set; }
    }
    public class BitmapAnimationInfo : BitmapBaseAnimationInfo {
        ImageAttributes attributes;
        ColorMatrix matrix;
        public BitmapAnimationInfo(ISupportXtraAnimation obj, object animationId, Bitmap source, BitmapAnimationImageCallback destinationCallback, Rectangle bounds, int lengthMSec)
            : this(obj, animationId, source, null, destinationCallback, bounds, lengthMSec) {
        }
        public BitmapAnimationInfo(ISupportXtraAnimation obj, object animationId, Bitmap source, Bitmap destination, Rectangle bounds, int lengthMSec)
            : this(obj, animationId, source, destination, null, bounds, lengthMSec) {
        }
        public BitmapAnimationInfo(ISupportXtraAnimation obj, object animationId, Bitmap source, Bitmap destination, BitmapAnimationImageCallback destinationCallback, Rectangle bounds, int lengthMSec) :
            base(obj, animationId, source, destination, destinationCallback, bounds, lengthMSec) {
            this.attributes = CreateAttributes();
        }
        protected virtual ImageAttributes CreateAttributes() {
            ImageAttributes result = new ImageAttributes();
            this.matrix = new ColorMatrix();
            // Matrix33 is the alpha scale; it starts at 0.1 until UpdateAttributes sets it from
            // Opacity.
            matrix.Matrix33 = 0.1f;
            result.SetColorMatrix(matrix);
            return result;
        }
        public ImageAttributes Attributes { get { return attributes; } }
        protected override void DrawFrame(GraphicsCache cache) {
            ImageAttributes source = attributes;
            // The source is drawn unaltered beneath the semi-transparent destination; on the final
            // frame the source is skipped and the destination is drawn without attributes, fully
            // opaque.
            if (!IsFinalFrame) {
                cache.Paint.DrawImage(cache.Graphics, Source, Bounds, new Rectangle(Point.Empty, Bounds.Size), null);
            }
            else {
                IsFinalFrameDrawn = true;
                source = null;
            }
            cache.Paint.DrawImage(cache.Graphics, Destination, Bounds, new Rectangle(Point.Empty, Bounds.Size), source);
        }
        public override void UpdateAttributes() {
            base.UpdateAttributes();
            // Skips SetColorMatrix when the opacity has not changed since the last frame.
            if (matrix.Matrix33 == this.Opacity) return;
            matrix.Matrix33 = this.Opacity;
            attributes.SetColorMatrix(matrix);
        }
        public Bitmap Source { get { return (Bitmap)SourceCore; } set { SourceCore = value; } }
        public Bitmap Destination { get { return (Bitmap)DestinationCore; } set { DestinationCore = value; } }
        /// <summary>
        /// The source and destination bitmaps are disposed with this object, including a
        /// destination returned by the callback.
        /// </summary>
        public override void Dispose() {
            if (attributes != null) {
                attributes.Dispose();
                attributes = null;
            }
            if (Source != null) Source.Dispose();
            if (Destination != null) Destination.Dispose();
            Source = Destination = null;
            base.Dispose();
        }
    }
}
