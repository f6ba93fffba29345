/*
 * Paints buttons and button painters against small synthetic skins and checks single pixel
 * colours. Strip builds the frame strips, AddElement registers them under a skin name on the
 * shared default manager, and Paint renders a control to a bitmap. The assertions show which frame
 * is used for each state: frame 0 when normal, 1 when hot, 3 when disabled and 5 when checked.
 * Each test uses its own skin name so shared skin entries do not clash.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class SkinPainterTests
    {
        // A strip of frames side by side, each with a 2-pixel black border round a filled centre.
        internal static SkinImage Strip(params Color[] centres)
        {
            // Frame i covers x from 10 * i to 10 * i + 9, and its 6x6 centre starts 2 pixels in;
            // two colours give a 20x10 bitmap.
            var bitmap = new Bitmap(10 * centres.Length, 10);
            using (var g = Graphics.FromImage(bitmap))
                for (int i = 0; i < centres.Length; i++)
                {
                    g.FillRectangle(Brushes.Black, i * 10, 0, 10, 10);
                    using (var brush = new SolidBrush(centres[i])) g.FillRectangle(brush, i * 10 + 2, 2, 6, 6);
                }
            // The uniform 2-pixel sizing margins match the drawn border, and ImageCount tells the
            // skin how many frames the strip is split into.
            return new SkinImage(bitmap, new SkinPaddingEdges(2)) { ImageCount = centres.Length };
        }

        private static void AddElement(string skinName, string elementName, SkinImage image)
        {
            SkinManager.Default.GetSkin(SkinProductId.Common, skinName).Add(elementName, new SkinBuilderElementInfo { Image = image });
        }

        private static Bitmap Paint(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            // The whole control is drawn from the origin, so bitmap pixel coordinates match
            // control coordinates.
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        [Fact]
        public void ASkinnedSplitButtonPaintsItsTwoPartsFromTheirSkinElementsStretchedInsideTheirBorders()
        {
            // The main part's strip starts with Lime and the drop-down part's with Blue, so a
            // pixel shows which element painted it; frame 3 is grey for the disabled state.
            AddElement("dxskin-split", CommonSkins.SkinDropDownButton1, Strip(Color.Lime, Color.Yellow, Color.Red, Color.Gray, Color.Lime));
            AddElement("dxskin-split", CommonSkins.SkinDropDownButton2, Strip(Color.Blue, Color.Yellow, Color.Red, Color.Gray, Color.Blue));
            using (var form = new Form())
            {
                // Setting DropDownControl gives the button a drop-down part next to its main part;
                // the 120x26 bounds fix the pixel positions checked below.
                var button = new DropDownButton { DropDownControl = new DXPopupMenu(), Bounds = new Rectangle(0, 0, 120, 26) };
                button.LookAndFeel.SkinName = "dxskin-split";
                form.Controls.Add(button);
                using (Bitmap bitmap = Paint(button))
                {
                    // (40,13) lies in the main part and (112,13) in the drop-down part near the
                    // right edge, while the corners (1,1) and (118,24) fall on black border
                    // pixels.
                    Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(40, 13).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(112, 13).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(118, 24).ToArgb());
                }
                button.Enabled = false;
                using (Bitmap bitmap = Paint(button))
                    Assert.Equal(Color.Gray.ToArgb(), bitmap.GetPixel(40, 13).ToArgb());
            }
        }

        [Fact]
        public void ACheckedSkinnedCheckButtonShowsTheCheckedFrameOfItsSkin()
        {
            // Six frames, so index 5 (Orange) exists for the checked state; unchecked shows frame
            // 0 (White).
            AddElement("dxskin-check", CommonSkins.SkinButton, Strip(Color.White, Color.Yellow, Color.Red, Color.Gray, Color.White, Color.Orange));
            using (var form = new Form())
            {
                var button = new CheckButton { Bounds = new Rectangle(0, 0, 80, 24) };
                button.LookAndFeel.SkinName = "dxskin-check";
                form.Controls.Add(button);
                using (Bitmap bitmap = Paint(button))
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(40, 12).ToArgb());
                button.Checked = true;
                using (Bitmap bitmap = Paint(button))
                    Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel(40, 12).ToArgb());
            }
        }

        [Fact]
        public void ALightPaintedButtonDrawsItsSkinImageOnlyWhenHotOrPressed()
        {
            AddElement("dxskin-light", CommonSkins.SkinDropDownButton1, Strip(Color.Lime, Color.Yellow, Color.Red));
            // A look-and-feel with no owner, used only to point the painter at the test skin.
            var provider = new DevExpress.LookAndFeel.UserLookAndFeel(null) { SkinName = "dxskin-light" };
            var painter = new SkinDropDownButtonPainter(provider, PaintStyles.Light);
            var info = new EditorButtonObjectInfoArgs(new EditorButton(ButtonPredefines.Glyph), null) { Bounds = new Rectangle(0, 0, 40, 20) };
            using (var bitmap = new Bitmap(40, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(graphics))
            {
                graphics.Clear(Color.White);
                ObjectPainter.DrawObject(cache, painter, info);
                // In Light style a normal button draws nothing, so the pixel stays white; the Hot
                // state then draws frame 1 (Yellow).
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());

                info.State = ObjectState.Hot;
                ObjectPainter.DrawObject(cache, painter, info);
                Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());

                info.State = ObjectState.Normal;
                graphics.Clear(Color.White);
                // Default style draws frame 0 (Lime) even in the normal state, unlike Light style.
                ObjectPainter.DrawObject(cache, new SkinDropDownButtonPainter(provider, PaintStyles.Default), info);
                Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
            }
        }

        [Fact]
        public void ALightDropDownPartDrawsOnlyItsArrowGlyphTintedInTheButtonForeColor()
        {
            var arrow = new Bitmap(6, 6);
            using (var g = Graphics.FromImage(arrow)) g.Clear(Color.Black);
            var skin = SkinManager.Default.GetSkin(SkinProductId.Common, "dxskin-arrow");
            // The element carries both a one-frame Lime strip and a 6x6 black arrow glyph.
            skin.Add(CommonSkins.SkinDropDownButton2, new SkinBuilderElementInfo { Image = Strip(Color.Lime), Glyph = new SkinGlyph(arrow) });
            var provider = new DevExpress.LookAndFeel.UserLookAndFeel(null) { SkinName = "dxskin-arrow" };
            var button = new EditorButton(ButtonPredefines.DropDown);
            button.Appearance.ForeColor = Color.Red;
            var info = new EditorButtonObjectInfoArgs(button, null) { Bounds = new Rectangle(0, 0, 20, 20) };
            using (var bitmap = new Bitmap(20, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(graphics))
            {
                graphics.Clear(Color.White);
                ObjectPainter.DrawObject(cache, new SkinDropDownButtonPainter(provider, PaintStyles.Light), info);
                // Light style draws only the glyph, centred (pixels 7 to 12) and tinted with the
                // button's red fore color, so (3,3) stays white.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(3, 3).ToArgb());

                // Drawn without clearing first: Default style fills the Lime strip and leaves the
                // glyph in its own black.
                ObjectPainter.DrawObject(cache, new SkinDropDownButtonPainter(provider, PaintStyles.Default), info);
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(3, 3).ToArgb());
            }
        }
    }
}
