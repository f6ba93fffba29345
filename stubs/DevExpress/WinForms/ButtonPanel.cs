// Stand-in for the DevExpress WinForms button-panel core (XtraEditors.ButtonPanel: the button painter base, a panel
// button's paint info and the image location of a panel button) and the image-collection owner contract that 001's
// button-panel files name. The button panel itself (its buttons' layout) is not rebuilt. Built into DevExpress.WinForms.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    /// <summary>An object whose image collection is shown on a control.</summary>
    public interface IImageCollectionHelper
    {
        Control OwnerControl { get; }
    }
}
namespace DevExpress.XtraEditors.ButtonPanel
{
    public enum ImageLocation { Default, BeforeText, AfterText, AboveText, BelowText }
    /// <summary>Paints a panel button; a forced scale factor overrides the screen's while it is set.</summary>
    public class BaseButtonPainter : ObjectPainter
    {
        public BaseButtonPainter() { RegisterPainters(); }
        public float? ForcedScaleFactor { get; set; }
        protected virtual void RegisterPainters() { }
        /// <summary>The background, then the image, then the text of the button.</summary>
        public override void DrawObject(ObjectInfoArgs e)
        {
            var info = (BaseButtonInfo)e;
            DrawBackground(info.Cache, info);
            DrawImage(info.Cache, info);
            DrawText(info.Cache, info);
        }
        protected virtual void DrawBackground(GraphicsCache cache, BaseButtonInfo info) { }
        protected virtual void DrawImage(GraphicsCache cache, BaseButtonInfo info) { if (info.HasImage) cache.Paint.DrawImage(info.Graphics, info.Image, info.ImageBounds); }
        /// <summary>A panel button here has no caption to draw.</summary>
        protected virtual void DrawText(GraphicsCache cache, BaseButtonInfo info) { }
    }
    /// <summary>The properties of a panel button that its painter reads.</summary>
    public interface IButtonProperties
    {
        AppearanceObject Appearance { get; }
    }
    public interface IBaseButton
    {
        IButtonProperties Properties { get; }
    }
    /// <summary>What a panel button painter draws: the button, its image and where the image goes.</summary>
    public class BaseButtonInfo : ObjectInfoArgs
    {
        public BaseButtonInfo(IBaseButton button) { Button = button; }
        public IBaseButton Button { get; private set; }
        public Image Image { get; set; }
        public bool HasImage { get { return Image != null; } }
        public Rectangle ImageBounds { get; set; }
        /// <summary>Glyphs take the skin's glyph colour; this stand-in's skins have none, so the control text colour.</summary>
        public Color GetGlyphSkinningColor() { return SystemColors.ControlText; }
    }
}
