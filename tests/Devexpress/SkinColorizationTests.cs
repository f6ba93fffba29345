/*
 * Checks how skin images are tinted by colorizer scopes and by hue, how fore colours are corrected
 * for contrast, how formatted strings are split into styled blocks, and how skin images are scaled
 * for DPI. The colorization and scaling tests register images into skins on the shared default
 * skin manager, so each test uses its own skin name. They build their frames with
 * SkinPainterTests.Strip. Colorizer scopes set a process-wide mask colour that ending the using
 * block clears or restores. The fore-color test restores the global auto-correct setting in
 * finally.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class SkinColorizationTests
    {
        [Fact]
        public void ACustomColorizerTintsSkinImagesOnlyInsideItsScope()
        {
            // A single 10x10 frame with a 2-pixel black border around a light grey centre; light
            // grey leaves room for a red tint to show.
            SkinImage image = SkinPainterTests.Strip(Color.FromArgb(200, 200, 200));
            // The skin name is used by no other test, because the default skin manager is shared
            // across tests.
            SkinManager.Default.GetSkin(SkinProductId.Common, "dxskin-tint").Add(CommonSkins.SkinButton, new SkinBuilderElementInfo { Image = image });

            // While this scope is open, reading Image is expected to give a red-tinted bitmap
            // rather than the stored one.
            using (new SkinElementCustomColorizer(Color.Red))
            {
                Color centre = ((Bitmap)image.Image).GetPixel(5, 5);
                // Red must beat both other channels by more than 50 at the centre, while the black
                // border pixel at (0,0) must stay black.
                Assert.True(centre.R > centre.G + 50 && centre.R > centre.B + 50, centre.ToString());
                Assert.Equal(Color.Black.ToArgb(), ((Bitmap)image.Image).GetPixel(0, 0).ToArgb());
            }
            // Once the scope ends, Image must again be the very ImageCore object, untinted, and
            // the mask colour must be empty.
            Assert.Same(image.ImageCore, image.Image);
            Assert.True(Skin.SmartColorizationMaskColor.IsEmpty);
        }

        [Fact]
        public void ColoringByHueTakesTheMaskHueKeepsAlphaAndLeavesTheSourceBitmapAlone()
        {
            // Two pixels: an opaque reddish one to test the hue change, and a fully transparent
            // grey one to test that alpha is kept.
            var source = new Bitmap(2, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            source.SetPixel(0, 0, Color.FromArgb(255, 200, 80, 80));
            source.SetPixel(1, 0, Color.FromArgb(0, 128, 128, 128));

            var colored = (Bitmap)SkinImageColorizer.GetColoredImage(source, Color.Blue, SkinColorizationMode.Hue);

            Color tinted = colored.GetPixel(0, 0);
            Assert.True(tinted.B > tinted.R && tinted.B > tinted.G, tinted.ToString());
            Assert.Equal(0, colored.GetPixel(1, 0).A);
            // The source pixel must keep its original value, so the colored result is a separate
            // bitmap.
            Assert.Equal(Color.FromArgb(255, 200, 80, 80).ToArgb(), source.GetPixel(0, 0).ToArgb());
            // An empty mask colour means no colorization: the same source instance comes back, not
            // a copy.
            Assert.Same(source, SkinImageColorizer.GetColoredImage(source, Color.Empty, SkinColorizationMode.Hue));
        }

        [Fact]
        public void A24BitImageIsColoredByHueLikeA32BitOne()
        {
            // A 24-bit format has no alpha channel; the test expects the same blue-dominant result
            // as the 32-bit case.
            var source = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            source.SetPixel(0, 0, Color.FromArgb(200, 80, 80));

            Color tinted = ((Bitmap)SkinImageColorizer.GetColoredImage(source, Color.Blue, SkinColorizationMode.Hue)).GetPixel(0, 0);

            Assert.True(tinted.B > tinted.R && tinted.B > tinted.G, tinted.ToString());
        }

        [Fact]
        public void AColorizerThatTintsNothingLeavesTheEnclosingColorizerInForce()
        {
            using (new SkinElementCustomColorizer(Color.Red))
            {
                // An inner scope with an empty colour and no body: disposing it must leave Red in
                // force rather than clearing the mask.
                using (new SkinElementCustomColorizer(Color.Empty)) { }
                Assert.Equal(Color.Red, Skin.SmartColorizationMaskColor);
            }
            Assert.True(Skin.SmartColorizationMaskColor.IsEmpty);
        }

        [Fact]
        public void TheForeColorIsCorrectedOnlyWhereItDoesNotReadOnTheBackColor()
        {
            // The first argument is the back colour and the second the fore colour. Black on
            // near-black reads poorly, so white is returned; white on light grey gives black.
            Assert.Equal(Color.White.ToArgb(), ContrastColor.CalcForeColor(Color.Black, Color.FromArgb(20, 20, 20)).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), ContrastColor.CalcForeColor(Color.White, Color.FromArgb(240, 240, 240)).ToArgb());
            // Where the fore colour already reads on the back colour it is returned unchanged, as
            // navy on white and light yellow on black show.
            Assert.Equal(Color.Navy, ContrastColor.CalcForeColor(Color.White, Color.Navy));
            Assert.Equal(Color.FromArgb(255, 255, 224), ContrastColor.CalcForeColor(Color.Black, Color.FromArgb(255, 255, 224)));
            // AutoCorrectForeColor is a global setting, so it is saved here and restored in
            // finally to keep it from affecting other tests.
            DefaultBoolean saved = WindowsFormsSettings.AutoCorrectForeColor;
            try
            {
                WindowsFormsSettings.AutoCorrectForeColor = DefaultBoolean.False;
                // With correction turned off, the low-contrast fore colour comes back exactly as
                // passed.
                Assert.Equal(Color.FromArgb(20, 20, 20), ContrastColor.CalcForeColor(Color.Black, Color.FromArgb(20, 20, 20)));
            }
            finally { WindowsFormsSettings.AutoCorrectForeColor = saved; }
        }
    }

    /// <summary>
    /// Checks that StringParser2.Parse starts a new block at each tag boundary, that nested styles
    /// combine and that an unrecognised tag is kept as text.
    /// </summary>
    public class StringParserTests
    {
        [Fact]
        public void AFormattedStringIsSplitIntoStyledBlocksWithLinksInTheHyperlinkColor()
        {
            var appearance = new AppearanceObject { Font = new Font(FontFamily.GenericSansSerif, 10f) };

            // Blue is passed as the hyperlink colour, and the appearance's font sets the base size
            // to 10.
            var blocks = StringParser2.Parse(appearance, Color.Blue, "Hola <b>mundo <i>feliz</i></b><br><color=red>rojo</color> <href=http://a>enlace</href> <size=+2>grande</size> <x>");

            // The br tag yields an empty block, and the unknown tag stays in the last block
            // together with its leading space.
            Assert.Equal(new[] { "Hola ", "mundo ", "feliz", "", "rojo", " ", "enlace", " ", "grande", " <x>" }, blocks.ConvertAll(b => b.Text).ToArray());
            Assert.Equal(FontStyle.Bold, blocks[1].FontStyle);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, blocks[2].FontStyle);
            Assert.Equal(StringBlockType.LineBreak, blocks[3].Type);
            Assert.Equal(Color.Red.ToArgb(), blocks[4].ForeColor.ToArgb());
            Assert.Equal("http://a", blocks[6].Link);
            Assert.Equal(Color.Blue, blocks[6].ForeColor);
            // The link block takes the hyperlink colour passed in and an underline, and the next
            // block has no link, so the closing href tag ends it.
            Assert.Equal(FontStyle.Underline, blocks[6].FontStyle);
            Assert.Null(blocks[7].Link);
            // The size tag is relative to the base: 10 + 2 = 12, and after its closing tag the
            // size goes back to 10.
            Assert.Equal(12f, blocks[8].FontSize);
            Assert.Equal(10f, blocks[9].FontSize);
        }
    }
}

namespace UcfeSuite.Tests.Devexpress
{
    public class SkinImageScalingTests
    {
        [Fact]
        public void ScalingASkinImageResizesEveryFrameAndItsSizingMargins()
        {
            SkinImage image = SkinPainterTests.Strip(Color.Lime, Color.Red);

            // Factor 2 with scaling on doubles the 20x10 two-frame strip to 40x20 and each frame
            // to 20x20. The 2-pixel margins become 4, and the frame count stays 2.
            SkinImage scaled = DpiImageHelper.CopySkinImage(image, 2f, true);

            Assert.Equal(new Size(40, 20), scaled.ImageCore.Size);
            Assert.Equal(new Size(20, 20), scaled.ImagePartSizeCore);
            Assert.Equal(4, scaled.SizingMargins.Left);
            Assert.Equal(2, scaled.ImageCount);
            // Pixel (30,10) is the centre of the scaled second frame, and (21,1) falls inside that
            // frame's doubled 4-pixel border.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)scaled.ImageCore).GetPixel(30, 10).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), ((Bitmap)scaled.ImageCore).GetPixel(21, 1).ToArgb());
            // The source keeps its size, and with the flag false the copy shares the source's
            // ImageCore instead of scaling it.
            Assert.Equal(new Size(20, 10), image.ImageCore.Size);
            Assert.Same(image.ImageCore, DpiImageHelper.CopySkinImage(image, 2f, false).ImageCore);
        }

        [Fact]
        public void AUniformPaddingScaledByDifferentFactorsGivesItsSidesTheHorizontalFactor()
        {
            var edges = new SkinPaddingEdges(2);

            // Horizontal sides are multiplied by 3, so Left becomes 2 * 3 = 6 and Width (left plus
            // right) becomes 12. Top keeps 2 under a vertical factor of 1.
            edges.Scale(3f, 1f);

            Assert.Equal(6, edges.Left);
            Assert.Equal(12, edges.Width);
            Assert.Equal(2, edges.Top);
        }

        [Fact]
        public void AnElementDrawnAtADpiUsesItsImagesScaledOnceForThatFactorAndWholeFactorsScaleEvenFixedImages()
        {
            SkinImage image = SkinPainterTests.Strip(Color.Lime);
            var element = SkinManager.Default.GetSkin(SkinProductId.Common, "dxskin-dpi").Add(CommonSkins.SkinButton, new SkinBuilderElementInfo { Image = image });
            // With image scaling turned off, the whole factor 2 still scales the image, but 1.5
            // keeps the original pixels.
            element.AllowScaleImages = false;

            using (SafeForcedSkinElementDpiChange.Create(element, 2f))
            {
                Assert.Equal(new Size(20, 20), element.Image.ImageCore.Size);
                // Reading Image twice gives the same object, so the scaled copy is made once for
                // the forced factor, not on every read.
                Assert.Same(element.Image, element.Image);
            }
            using (SafeForcedSkinElementDpiChange.Create(element, 1.5f))
            {
                Assert.Same(image.ImageCore, element.Image.ImageCore);
                // At 1.5 the pixels are shared, but the sizing margins are still scaled: 2 * 1.5 =
                // 3.
                Assert.Equal(3, element.Image.SizingMargins.Top);
            }
            // Leaving the scopes brings back the original SkinImage object.
            Assert.Same(image, element.Image);
        }

        [Fact]
        public void AGlyphIsDrawnAtItsOwnSizeInTheMiddleAndTintedFrameByFrame()
        {
            var bitmap = new Bitmap(20, 10);
            // Two 10x10 frames: light grey first, black second.
            using (var g = Graphics.FromImage(bitmap)) { g.Clear(Color.FromArgb(200, 200, 200)); g.FillRectangle(Brushes.Black, 10, 0, 10, 10); }
            var glyph = new SkinGlyph(bitmap) { ImageCount = 2 };
            var element = SkinManager.Default.GetSkin(SkinProductId.Common, "dxskin-glyph").Add(CommonSkins.SkinGlyph, new SkinBuilderElementInfo { Image = glyph });
            using (var canvas = new Bitmap(40, 20))
            using (var graphics = Graphics.FromImage(canvas))
            using (var cache = new GraphicsCache(graphics))
            {
                graphics.Clear(Color.White);
                ObjectPainter.DrawObject(cache, SkinElementPainter.Default, new SkinElementInfo(element, new Rectangle(0, 0, 40, 20)));
                // The glyph is drawn at its 10x10 frame size, centred in 40x20 (x 15 to 24, y 5 to
                // 14). So (20,10) shows the first frame's grey and (2,2) stays white.
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), canvas.GetPixel(20, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(2, 2).ToArgb());
            }
            using (new SkinElementCustomColorizer(Color.Red))
            {
                var tinted = (Bitmap)glyph.Image;
                // The tinted glyph keeps the whole strip's 20x10 size, and the first frame's grey
                // shifts towards red.
                Assert.Equal(bitmap.Size, tinted.Size);
                Color light = tinted.GetPixel(5, 5);
                Assert.True(light.R > light.G + 50, light.ToString());
            }
        }
    }
}
