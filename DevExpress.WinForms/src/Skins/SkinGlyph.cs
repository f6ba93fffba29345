/*
 * Adapts a skin image for glyphs. A glyph never stretches. It prefers the SVG images and palettes
 * of its owner's original glyph when one exists. Its colored bitmap is built on demand. Colorizing
 * first reuses a cached or contrast-colored result and copies animated images unchanged. With
 * smart colorization it renders the SVG with a mask color; otherwise it draws the per-frame
 * colored images into one new bitmap. Bitmap creation, memory and draw counts are added to
 * SkinCounters along the way.
 */
namespace DevExpress.Skins {
    using System.Drawing;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.ComponentModel;
    using DevExpress.Utils.Serializing;
    using DevExpress.Skins.Info;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Svg;
    using DevExpress.Utils.Text;
    using DevExpress.LookAndFeel;
    using DevExpress.XtraPrinting;
    using DevExpress.Utils.Drawing.Animation;

    public class SkinGlyph : SkinImage {
        public SkinGlyph(Image image, string imageName) : base(image, imageName) { }
        public SkinGlyph(string imageName) : base(imageName) { }
        public SkinGlyph(string imageName, SkinPaddingEdges sizingMargins) : base(imageName, sizingMargins) { }
        public SkinGlyph(string imageName, SkinPaddingEdges sizingMargins, Color transparentColor) : base(imageName, sizingMargins, transparentColor) { }
        public SkinGlyph(string imageName, Color transparentColor) : base(imageName, (SkinPaddingEdges)null, transparentColor) { }
        public SkinGlyph(Image image, SkinPaddingEdges sizingMargins, Color transparentColor) : base(image, sizingMargins, transparentColor) { }
        public SkinGlyph(Image image, SkinPaddingEdges sizingMargins) : base(image, sizingMargins) { }
        public SkinGlyph(Image image) : this(image, (SkinPaddingEdges)null) { }
        public SkinGlyph(Image image, Color transparentColor) : this(image, (SkinPaddingEdges)null, transparentColor) { }

        /// <summary>
        /// The setter ignores its value, so a glyph is always drawn at its own size.
        /// </summary>
        public override SkinImageStretch Stretch {
            get { return SkinImageStretch.NoResize; }
            set { }
        }
        public override SkinImage New(Image image) {
            return new SkinGlyph(image);
        }
        /// <summary>
        /// When the owner has original info with a glyph, that glyph's SVG dictionary is returned
        /// instead of this instance's own. Lookups then share the original's images.
        /// </summary>
        public override SvgImageDictionary SvgImages {
            get {
                if(OwnerInfo != null && OwnerInfo.OriginalInfo != null && OwnerInfo.OriginalInfo.Glyph != null)
                    return OwnerInfo.OriginalInfo.Glyph.SvgImages;
                return svgImagesCore;
            }
        }
        [Browsable(false)]
        public override SvgPaletteDictionary SvgPalettes {
            get {
                if(OwnerInfo != null && OwnerInfo.OriginalInfo != null && OwnerInfo.OriginalInfo.Glyph != null)
                    return OwnerInfo.OriginalInfo.Glyph.SvgPalettes;
                return svgPalettesCore;
            }
        }
        /// <summary>
        /// Returns null unless the owner's original glyph has SVG images. Otherwise it loads them,
        /// picks one by index, and wraps the result of Clone on its SVG image in a new SvgBitmap.
        /// </summary>
        protected override SvgBitmap GetSvgBitmapFromOriginalInfo(int index) {
            if(OwnerInfo == null) return null;
            if(OwnerInfo.OriginalInfo == null || OwnerInfo.OriginalInfo.Glyph == null || !OwnerInfo.OriginalInfo.Glyph.HasSvgImage) return null;
            OwnerInfo.OriginalInfo.Glyph.LoadSvgImages();
            // If no entry has the requested index, the entry with index 0 is used.
            SvgBitmap rect = OwnerInfo.OriginalInfo.Glyph.SvgImages[index] ?? OwnerInfo.OriginalInfo.Glyph.SvgImages[0];
            if(rect == null) return null;
            return new SvgBitmap(rect.SvgImage.Clone());
        }
        protected override bool IsGlyph { get { return true; } }

        /// <summary>
        /// Above a scale factor of 1, the glyph's own palette is used when the index falls inside a
        /// non-empty list or no original glyph exists; otherwise the original glyph's palette at
        /// that index is taken. A null result becomes EmptyPalette, and it receives this glyph's
        /// GetCommonSkin if it has none.
        /// </summary>
        protected override SvgPalette GetSvgPalette(int index) {
            SvgPalette rect = null;
            // OwnerInfo may be null, in which case the glyph's own palettes are used.
            if(OwnerInfo != null && OwnerInfo.ScaleFactor > 1.0) {
                // && binds tighter than ||. For example, with 2 palettes, index 3 and an original
                // glyph present, the original glyph's palette is read.
                if(SvgPalettes.Count != 0 && index < SvgPalettes.Count || (OwnerInfo == null || OwnerInfo.OriginalInfo == null || OwnerInfo.OriginalInfo.Glyph == null))
                    rect = SvgPalettes[index];
                else {
                    rect = OwnerInfo.OriginalInfo.Glyph.SvgPalettes[index];
                }
            } else rect = SvgPalettes[index];
            if(rect == null) rect = EmptyPalette;
            if(rect.GetCommonSkin == null) rect.GetCommonSkin = GetCommonSkin;
            return rect;
        }
        protected override void UpdateSolidColors() { }
        protected override Image GetColoredImage(Image image) {
            if(image == null) return null;
            Image res = null;
            Color contrastColor = Color.Empty;
            // For an SVG glyph under smart colorization, a missing contrast color returns the
            // uncolored ImageCore at once. Otherwise the image already built for that contrast
            // color is tried.
            if(CanUseSmartColorization && HasSvgImage) {
                if(!ContrastColor.TryGetContrastGlyphColor(out contrastColor))
                    return ImageCore;
                else res = GetColoredImage(contrastColor);
            }
            else res = ColoredImage;
            // Any result found so far ends the method. Past this point the current mask colors are
            // recorded as the previous ones before a new image is built.
            if(res != null) return res;

            PrevMaskColor = MaskColor;
            PrevMaskColor2 = MaskColor2;
            // Images with more than one frame are copied rather than colorized, and the copy is
            // stored as ColoredImage.
            if(XtraAnimator.GetImageFrameCount(image) > 1) {
                res = CopyImage(image);
                ColoredImage = res;
                return res;
            }
            if(CanUseSmartColorization && HasSvgImage) {
                // Without a contrast color, the smart-colorization mask color is used. If nothing
                // is stored for that color, the SVG is rendered at the owner's scale factor and
                // stored under it.
                if(contrastColor == Color.Empty) contrastColor = GetSmartColorizationMaskColor();
                res = GetColoredImage(contrastColor);
                if(res == null) res = GetImageFromSvg(OwnerInfo.ScaleFactor, contrastColor);
                SetColoredImage(res, contrastColor);
                return res;
            }
            // The colored frames go into a new bitmap of the source size, stacked downward for a
            // vertical layout and side by side otherwise. For example, three 16x16 frames laid out
            // horizontally land at x = 0, 16 and 32.
            List<Image> images = GetColoredImages(image);
            res = new Bitmap(image.Width, image.Height);
            ColoredImage = res;
            SkinCounters.CreateBitmap++;
            // Memory is counted as 4 bytes per pixel; a 16x48 image adds 3072.
            SkinCounters.CreateBitmapMemSize += image.Width * image.Height * 4;
            ((Bitmap)res).SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using(Graphics gr = Graphics.FromImage(res)) {
                for(int i = 0; i < images.Count; i++) {
                    Point pt = (Layout == SkinImageLayout.Vertical) ? new Point(0, i * images[i].Height) : new Point(i * images[i].Width, 0);
                    gr.DrawImage(images[i], pt);
                    SkinCounters.DrawBitmapCounter++;
                }
            }
            return res;
        }
    }
}
