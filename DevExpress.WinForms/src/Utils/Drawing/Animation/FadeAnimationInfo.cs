/*
 * Fade animation that passes no bitmap to its base and draws nothing, only marking the final frame
 * as drawn once it is reached.
 */
namespace DevExpress.Utils.Drawing.Animation {
    using System.Drawing;
    public class FadeAnimationInfo : BitmapFadeAnimationInfo {
        public FadeAnimationInfo(ISupportXtraAnimation obj, object animationId, Rectangle bounds, int lengthMSec, bool fadeIn) : base(obj, animationId, null, bounds, lengthMSec, fadeIn) { }
        protected override void DrawFrame(GraphicsCache cache) {
            if (IsFinalFrame) IsFinalFrameDrawn = true;
        }
    }
}
