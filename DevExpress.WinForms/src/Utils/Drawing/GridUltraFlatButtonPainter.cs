/*
 * Draws a flat grid button whose top and left edges are one-pixel lines filled with the
 * appearance. The base button is drawn in bounds moved one pixel right and down. The client,
 * minimum-size and bounds calculations shift by the same pixel so that layout and drawing agree.
 */
using System.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.Utils.Drawing {
	public class GridUltraFlatButtonPainter : SimpleButtonObjectPainter {
		public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e) {
			Rectangle r = base.GetObjectClientRectangle(e);
			r.X++;
			r.Y++;
			r.Width--;
			r.Height--;
			return r;
		}
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			Rectangle result = base.CalcObjectMinBounds(e);
			result.Height++;
			return result;
		}
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			Rectangle r = base.CalcBoundsByClientRectangle(e, client);
			r.X--;
			r.Y--;
			r.Width++;
			r.Height++;
			return r;
		}
		public override void DrawObject(ObjectInfoArgs e) {
			Rectangle r, savedR;
			// The caller's bounds are saved here and restored in finally, so the info comes back
			// unchanged even if the base drawing throws.
			r = savedR = e.Bounds;
			r.Offset(1, 1);
			r.Width--;
			r.Height--;
			e.Bounds = r;
			try {
				base.DrawObject(e);
			}
			finally {
				e.Bounds = savedR;
			}
			StyleObjectInfoArgs sInfo = e as StyleObjectInfoArgs;
			// The edge lines use the restored full bounds: first a one-pixel strip along the top,
			// then one down the left side.
			r = e.Bounds;
			r.Height = 1;
			sInfo.Appearance.FillRectangle(e.Cache, r);
			r = e.Bounds;
			r.Width = 1;
			sInfo.Appearance.FillRectangle(e.Cache, r);
		}
	}
}
