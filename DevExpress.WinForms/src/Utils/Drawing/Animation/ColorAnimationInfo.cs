/*
 * Blends a color from a start to an end color over the run with spline easing, and repaints the
 * animated object if it is a control.
 */
namespace DevExpress.Utils.Drawing.Animation {
    using System.Drawing;
    using System.Windows.Forms;
    public class ColorAnimationInfo : BaseAnimationInfo {
        public ColorAnimationInfo(ISupportXtraAnimation obj, object animationId, int ms, Color startColor, Color endColor)
            : base(obj, animationId, 10, (int)(10000L * ms / 10L), AnimationType.Simple) {
            this.StartColor = startColor;
            this.EndColor = endColor;
            this.Helper = new SplineAnimationHelper();
            Helper.Init(0, 1, 1);
            this.CurrentColor = StartColor;
        }
        protected SplineAnimationHelper Helper { get; set; }
        public Color StartColor { get; private set; }
        public Color EndColor { get; private set; }
        public Color CurrentColor { get; private set; }
        public override void FrameStep() {
            float k = (float)CurrentFrame / (float)FrameCount;
            k = (float)Helper.CalcSpline(k);
            this.CurrentColor = Color.FromArgb(
                CalcColorChannel(StartColor.A, EndColor.A, k),
                CalcColorChannel(StartColor.R, EndColor.R, k),
                CalcColorChannel(StartColor.G, EndColor.G, k),
                CalcColorChannel(StartColor.B, EndColor.B, k)
                );
            Invalidate();
        }
        protected void Invalidate() {
            if (AnimatedObject is Control) 
                ((Control)AnimatedObject).Invalidate();
        }
        /// <summary>
        /// Linear blend truncated toward the start value: 0 to 255 at k 0.5 gives 127.
        /// FormatRuleAnimationInfo reuses it.
        /// </summary>
        internal static int CalcColorChannel(int start, int end, float k) {
            return start + (int)((end - start) * k);
        }
    }
}
