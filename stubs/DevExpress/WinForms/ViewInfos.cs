// Stand-in for the DevExpress WinForms editor view-info and border-painter bases (XtraEditors.ViewInfo.BaseControlViewInfo,
// Utils.Drawing.BorderPainter and its kinds) that 001's control painters draw through. The editors' own layout engine is
// not rebuilt: a view info holds the bounds, border and appearance that its control sets, and a border painter draws a
// plain frame in the appearance's border color. Built into DevExpress.WinForms.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils.Drawing
{
    public class BorderObjectInfoArgs : StyleObjectInfoArgs
    {
        public BorderObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, ObjectState state) : base(cache, bounds, appearance, state) { }
    }
    /// <summary>Draws a one-pixel frame round the bounds in the border color of the appearance.</summary>
    public class BorderPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            StyleObjectInfoArgs args = e as StyleObjectInfoArgs;
            Color color = args != null && args.Appearance != null ? args.Appearance.BorderColor : Color.Empty;
            if (color.IsEmpty) color = SystemColors.ControlDark;
            Rectangle r = e.Bounds;
            if (r.Width < 1 || r.Height < 1) return;
            using (Pen pen = new Pen(color))
                e.Cache.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
        }
    }
    /// <summary>A border that draws nothing.</summary>
    public class EmptyBorderPainter : BorderPainter
    {
        public override void DrawObject(ObjectInfoArgs e) { }
    }
}
namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>The border of an editor shown inside another control (a grid cell): drawn by its host, not here.</summary>
    public class InplaceBorderPainter : EmptyBorderPainter { }
}
namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>What a control painter draws: the control's bounds, border and appearance, bracketed by Begin/EndPaint.</summary>
    public class BaseControlViewInfo
    {
        public BaseControlViewInfo() { BorderPainter = new BorderPainter(); PaintAppearance = new AppearanceObject(); }
        public Rectangle Bounds { get; set; }
        public Rectangle BorderRect { get; set; }
        public BorderPainter BorderPainter { get; set; }
        public AppearanceObject PaintAppearance { get; set; }
        int paintCount;
        public virtual void BeginPaint() { paintCount++; }
        public virtual void EndPaint() { if (paintCount > 0) paintCount--; }
        public virtual ObjectState CalcBorderState() { return ObjectState.Normal; }
    }
}
