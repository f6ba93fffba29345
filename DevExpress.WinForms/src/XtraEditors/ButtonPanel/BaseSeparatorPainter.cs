/*
 * Paints a button-panel separator: with no image it fills the image bounds with a solid bar,
 * otherwise it draws the image tinted with the skin glyph color. Text is never drawn and no
 * sub-painters are registered. The two bounds methods convert between client and full bounds by
 * adding or removing a fixed horizontal margin.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.Taskbar.Core;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
namespace DevExpress.XtraEditors.ButtonPanel {
    #region BaseSeparatorPainter
    public class BaseSeparatorPainter : BaseButtonPainter {
        /// <summary>
        /// Only Left and Right are read, so the vertical margins have no effect.
        /// </summary>
        static System.Drawing.Printing.Margins DefaultMargins = new System.Drawing.Printing.Margins(5, 5, 5, 5);
        protected override void RegisterPainters() {
        }
        protected override void DrawText(DevExpress.Utils.Drawing.GraphicsCache cache, BaseButtonInfo info) {
        }
        /// <summary>
        /// This and DrawImage test HasImage in opposite directions, so only one of them paints
        /// anything.
        /// </summary>
        protected override void DrawBackground(DevExpress.Utils.Drawing.GraphicsCache cache, BaseButtonInfo info) {
            if(info.HasImage) {
                return;
            }
            Color separatorColor = this.GetSeparatorColor(info);
            cache.FillRectangle(cache.GetSolidBrush(separatorColor), info.ImageBounds);
        }
        /// <summary>
        /// An explicitly set appearance fore color takes priority; an empty one falls back to the
        /// skin's glyph color.
        /// </summary>
        protected virtual Color GetSeparatorColor(BaseButtonInfo info) {
            if (!info.Button.Properties.Appearance.ForeColor.IsEmpty)
                return info.Button.Properties.Appearance.ForeColor;
            return info.GetGlyphSkinningColor();
        }
        protected override void DrawImage(DevExpress.Utils.Drawing.GraphicsCache cache, BaseButtonInfo info) {
            if(!info.HasImage) return;
            // The source rectangle starts at the image's top-left and has the same size as
            // ImageBounds.
            Rectangle srcImageRect = new Rectangle(Point.Empty, info.ImageBounds.Size);
            using(Bitmap bmp = new Bitmap(info.Image)) {
                using(Graphics graphics = Graphics.FromImage(bmp)) {
                    System.Drawing.Imaging.ImageAttributes attributes = DevExpress.Utils.Drawing.ImageColorizer.GetColoredAttributes(info.GetGlyphSkinningColor());
                    cache.Paint.DrawImage(info.Graphics, bmp, info.ImageBounds, srcImageRect, attributes);
                }
            }
        }
        /// <summary>
        /// Inverse of GetObjectClientRectangle: client (10,0,20,30) gives bounds (5,0,30,30).
        /// </summary>
        public override System.Drawing.Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, System.Drawing.Rectangle client) {
            client.Offset(-DefaultMargins.Left, 0);
            return new Rectangle(client.Location, new Size(client.Width + DefaultMargins.Left + DefaultMargins.Right, client.Height));
        }
        /// <summary>
        /// Shrinks bounds by the margins: (5,0,30,30) gives back (10,0,20,30).
        /// </summary>
        public override System.Drawing.Rectangle GetObjectClientRectangle(ObjectInfoArgs e) {
            Rectangle rect = e.Bounds;
            rect.Offset(DefaultMargins.Left, 0);
            return new Rectangle(rect.Location, new Size(rect.Width - DefaultMargins.Left - DefaultMargins.Right, rect.Height));
        }
    }
    #endregion BaseSeparatorPainter
}
