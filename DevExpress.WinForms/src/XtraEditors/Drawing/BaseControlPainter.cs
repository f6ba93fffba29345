/*
 * Defines the drawing arguments and the base painter for editor controls. ControlGraphicsInfoArgs
 * carries the view info, the graphics cache or parent arguments, the bounds and a draw-on-glass
 * flag. BaseControlPainter.Draw receives these arguments and runs a fixed order of overridable
 * steps between the view info's BeginPaint and EndPaint. Only the border step does work here; the
 * background, adornments, content and focus rectangle steps are empty hooks for subclasses.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
namespace DevExpress.XtraEditors.Drawing {
	public class ControlGraphicsInfoArgs : GraphicsInfoArgs {
		BaseControlViewInfo viewInfo;
		bool isDrawOnGlass;
		/// <summary>
		/// Both overloads without the flag forward false, so drawing on glass has to be asked for
		/// explicitly.
		/// </summary>
		public ControlGraphicsInfoArgs(BaseControlViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : this(viewInfo, cache, bounds, false) {
		}
		public ControlGraphicsInfoArgs(BaseControlViewInfo viewInfo, GraphicsInfoArgs info, Rectangle bounds) : this(viewInfo, info, bounds, false) {
		}
		public ControlGraphicsInfoArgs(BaseControlViewInfo viewInfo, GraphicsCache cache, Rectangle bounds, bool isDrawOnGlass) : base(cache, bounds) {
			this.viewInfo = viewInfo;
			this.isDrawOnGlass = isDrawOnGlass;
		}
		public ControlGraphicsInfoArgs(BaseControlViewInfo viewInfo, GraphicsInfoArgs info, Rectangle bounds, bool isDrawOnGlass) : base(info, bounds) { 
			this.viewInfo = viewInfo;
			this.isDrawOnGlass = isDrawOnGlass;
		}
		public BaseControlViewInfo ViewInfo { get { return viewInfo;} }
		public bool IsDrawOnGlass { 
			get { return isDrawOnGlass; } 
			set { isDrawOnGlass = value; }
		}
	}
	public class BaseControlPainter {
		/// <summary>
		/// With the default of true the border is painted last, over the content and focus
		/// rectangle; returning false paints it first, beneath them.
		/// </summary>
		protected virtual bool IsDrawBorderLast(ControlGraphicsInfoArgs info) { return true; }
		public virtual void Draw(ControlGraphicsInfoArgs info) {
			// EndPaint sits in finally so that it is always paired with this BeginPaint, even when
			// a drawing step throws.
			info.ViewInfo.BeginPaint();
			try {
				DrawParentBackground(info);
				bool isDrawLast = IsDrawBorderLast(info);
				if(!isDrawLast) DrawBorder(info);
				DrawAdornments(info); 
				DrawContent(info);
				DrawFocusRect(info); 
				if(isDrawLast) DrawBorder(info); 
			}
			finally{ info.ViewInfo.EndPaint(); }
		}
		protected virtual void DrawParentBackground(ControlGraphicsInfoArgs info) { }
		/// <summary>
		/// Returns false for an empty or in-place border painter and true otherwise; DrawBorder
		/// below does not call this check.
		/// </summary>
		protected bool ShouldDrawBorder(ControlGraphicsInfoArgs info) {
			BaseControlViewInfo vi = info.ViewInfo;
			if(vi.BorderPainter is Utils.Drawing.EmptyBorderPainter || vi.BorderPainter is InplaceBorderPainter) return false;
			return true;
		}
		protected virtual void DrawBorder(ControlGraphicsInfoArgs info) {
			BaseControlViewInfo vi = info.ViewInfo;
			// The border state is recomputed on every draw, so the border follows the current
			// state of the view info.
			ObjectState state = vi.CalcBorderState();
			vi.BorderPainter.DrawObject(new BorderObjectInfoArgs(info.Cache, vi.BorderRect, vi.PaintAppearance, state));
		}
		protected virtual void DrawFocusRect(ControlGraphicsInfoArgs info) { }
		protected virtual void DrawContent(ControlGraphicsInfoArgs info) { }
		protected virtual void DrawAdornments(ControlGraphicsInfoArgs info) { }
	}
}
