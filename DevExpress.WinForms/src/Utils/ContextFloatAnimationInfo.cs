/*
 * Repaints the context items owner on each animation frame, routing the repaint through
 * XtraAnimator when the animation runs on its own thread and redrawing the owner's DrawBounds
 * directly otherwise.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
namespace DevExpress.Utils {
	public class ContextFloatAnimationInfo : FloatAnimationInfo {
		public ContextFloatAnimationInfo(ISupportXtraAnimation obj, object animationId, int ms, float start, float end) : base(obj, animationId, ms, start, end) { }
		protected override void Invalidate() {
			ContextItemCollectionViewInfo vi = AnimatedObject as ContextItemCollectionViewInfo;
			ISupportContextItems owner = vi.Owner;
			if(RunThread) 
				XtraAnimator.Current.Invalidate(vi.OwnerControl, owner.DrawBounds);
			else
				owner.Redraw(owner.DrawBounds);
		}
	}
}
