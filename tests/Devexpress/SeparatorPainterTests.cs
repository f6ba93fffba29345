/*
 * Checks the button-panel separator painter. It verifies where the painter puts its client
 * rectangle inside a button's bounds, and that the bounds can be rebuilt from that rectangle. It
 * also checks what is drawn with no image and with one. A minimal test button supplies only an
 * appearance and itself as its properties.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ButtonPanel;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class SeparatorPainterTests
    {
        /// <summary>
        /// Implements both interfaces in one object so Properties can return the button itself;
        /// only Appearance carries data the painter reads here.
        /// </summary>
        private class Button : IBaseButton, IButtonProperties
        {
            public AppearanceObject Appearance { get; } = new AppearanceObject();
            public IButtonProperties Properties { get { return this; } }
        }

        [Fact]
        public void ASeparatorIsABarInTheButtonForeColorInsideItsMarginsAndAnImageTakesThePlaceOfTheBar()
        {
            var painter = new BaseSeparatorPainter();
            var button = new Button();
            button.Appearance.ForeColor = Color.Blue;
            var info = new BaseButtonInfo(button) { Bounds = new Rectangle(0, 0, 40, 20) };
            info.ImageBounds = painter.GetObjectClientRectangle(info);
            // With bounds 40 wide, the client area is inset 5 on each side horizontally: X is 5,
            // width is 40 - 5 - 5 = 30, and the full height of 20 is kept.
            Assert.Equal(new Rectangle(5, 0, 30, 20), info.ImageBounds);
            // The inverse conversion must give back the original bounds, so the two methods stay
            // consistent with each other.
            Assert.Equal(info.Bounds, painter.CalcBoundsByClientRectangle(info, info.ImageBounds));
            using (var bitmap = new Bitmap(40, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(graphics))
            {
                graphics.Clear(Color.White);
                ObjectPainter.DrawObject(cache, painter, info);
                // The centre pixel (20,10) lies on the bar and takes the fore color; (2,10) lies
                // in the 5-pixel margin and stays white.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(20, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 10).ToArgb());

                graphics.Clear(Color.White);
                var image = new Bitmap(30, 20);
                using (var g = Graphics.FromImage(image)) g.Clear(Color.Red);
                // With an image set, the centre is expected to be neither the bar colour nor the
                // background, which shows the image is drawn in place of the bar; the exact colour
                // is not asserted.
                info.Image = image;
                ObjectPainter.DrawObject(cache, painter, info);
                Color drawn = bitmap.GetPixel(20, 10);
                Assert.NotEqual(Color.Blue.ToArgb(), drawn.ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), drawn.ToArgb());
            }
        }
    }
}
