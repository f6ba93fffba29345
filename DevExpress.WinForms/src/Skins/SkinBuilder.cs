/*
 * Builds skins by wrapping a Skin and adding named elements to it, wraps a skin name in a minimal
 * ISkinProvider, and tunes GDI+ Graphics settings before drawing images. GraphicsOptimizerEx keeps
 * a single snapshot of settings in static properties shared by every caller. Save copies the
 * current settings off a Graphics, OptimizeForImage picks fast modes from the image's pixel format
 * and whether its size changes, and Restore writes the snapshot back. Calls must run as Save,
 * optimize, Restore without overlapping, because a second Save overwrites the first snapshot. When
 * AllowOptimization is false, Save, Restore and OptimizeForImage return without doing anything.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using DevExpress.Skins.Info;
using System.Drawing.Imaging;

namespace DevExpress.Skins {
    public class SkinBuilder {
        internal Skin skin;
        public SkinBuilder(string name) {
            this.skin = new Skin(name);
        }
        public Skin Skin { get { return skin; } }
        public SkinProperties Properties { get { return this.Skin.Properties; } }
        
        /// <summary>
        /// Returns whatever Skin.Add returns for the name, so handling of a name that is already
        /// present is left to Skin.Add.
        /// </summary>
        public SkinElement CreateElement(string elementName, SkinBuilderElementInfo elementInfo) {
            SkinElement element = Skin.Add(elementName, elementInfo);
            return element;
        }
    }

    public static class SkinProviderHelper {
        public static ISkinProvider GetSkinProvider(string skinName) {
            return new SkinProvider(skinName);
        }
        /// <summary>
        /// Carries only the name, and each GetSkinProvider call creates a new instance, so two
        /// providers for the same name are distinct objects.
        /// </summary>
        class SkinProvider : ISkinProvider {
            readonly string skinName;
            public SkinProvider(string skinName) {
                this.skinName = skinName;
            }
            public string SkinName {
                get { return skinName; }
            }
        }
    }
    public static class GraphicsOptimizerEx {
        static GraphicsOptimizerEx() {
            AllowOptimization = true;
        }
        /// <summary>
        /// Snapshot slots that Save writes and Restore reads back.
        /// </summary>
        static CompositingMode CompositingMode { get; set; }
        static CompositingQuality CompositingQuality { get; set; }
        static PixelOffsetMode PixelOffsetMode { get; set; }
        static SmoothingMode SmoothingMode { get; set; }
        static InterpolationMode InterpolationMode { get; set; }
        public static bool AllowOptimization { get; set; }
        /// <summary>
        /// Exact equality, so drawing a 16x16 source at 16x17 counts as scaled.
        /// </summary>
        internal static bool IsUnscaled(Size srcSize, Size dstSize) {
            return srcSize == dstSize;
        }
        public static void OptimizeForImage(Graphics g, Image img, Size srcSize, Size dstSize, bool drawTransparent) {
            if(!AllowOptimization) return;
            // Only Format24bppRgb counts as opaque, so any other format, including 32bpp with
            // alpha, takes the transparent branch. Example: a 24bpp image drawn from 16x16 to
            // 16x16 with drawTransparent false gets SourceCopy with nearest-neighbour
            // interpolation.
            bool sourceIsOpaque = img.PixelFormat == PixelFormat.Format24bppRgb;
            if(sourceIsOpaque && !drawTransparent) {
                if(IsUnscaled(srcSize, dstSize)) OptimizeForUnscaledNonTransparent(g);
                else OptimizeForScaledNonTransparent(g);
            }
            else {
                if(IsUnscaled(srcSize, dstSize)) OptimizeForUnscaledTransparent(g);
                else OptimizeForScaledTransparent(g);
            }
        }
        public static void OptimizeForUnscaledNonTransparent(Graphics g) {
            SkinCounters.SkinDrawNonScaleNonTransparentCounter++;
            // SourceCopy overwrites destination pixels without blending, which is only correct
            // because the source has no alpha. Nearest neighbour loses nothing at a 1:1 size.
            g.CompositingMode = CompositingMode.SourceCopy;
            g.CompositingQuality = CompositingQuality.HighSpeed;
            g.PixelOffsetMode = PixelOffsetMode.None;
            g.SmoothingMode = SmoothingMode.None;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
        }
        public static void OptimizeForScaledNonTransparent(Graphics g) {
            SkinCounters.SkinDrawScaleNonTransparentCounter++;
            g.CompositingMode = CompositingMode.SourceCopy;
            g.CompositingQuality = CompositingQuality.HighSpeed;
            g.PixelOffsetMode = PixelOffsetMode.Default;
            g.SmoothingMode = SmoothingMode.None;
            g.InterpolationMode = InterpolationMode.Default;
        }
        public static void OptimizeForUnscaledTransparent(Graphics g) {
            SkinCounters.SkinDrawNonScaleTransparentCount++;
            // SourceOver blends the image's alpha onto what is already drawn.
            g.CompositingMode = CompositingMode.SourceOver;
            g.CompositingQuality = CompositingQuality.HighSpeed;
            g.PixelOffsetMode = PixelOffsetMode.Default;
            g.SmoothingMode = SmoothingMode.None;
            g.InterpolationMode = InterpolationMode.Default;
        }
        public static void OptimizeForScaledTransparent(Graphics g) {
            // Sets the same values as the unscaled transparent case; the two differ only in which
            // counter they increment.
            SkinCounters.SkinDrawScaleTransparentCounter++;
            g.CompositingMode = CompositingMode.SourceOver;
            g.CompositingQuality = CompositingQuality.HighSpeed;
            g.PixelOffsetMode = PixelOffsetMode.Default;
            g.SmoothingMode = SmoothingMode.None;
            g.InterpolationMode = InterpolationMode.Default;
        }
        public static void Save(Graphics g) {
            if(!AllowOptimization) return;
            CompositingMode = g.CompositingMode;
            CompositingQuality = g.CompositingQuality;
            PixelOffsetMode = g.PixelOffsetMode;
            SmoothingMode = g.SmoothingMode;
            InterpolationMode = g.InterpolationMode;
        }
        /// <summary>
        /// Writes back whatever snapshot is currently held, which may have come from a different
        /// Graphics if Save was not called on this one.
        /// </summary>
        public static void Restore(Graphics g) {
            if(!AllowOptimization) return;
            g.CompositingMode = CompositingMode;
            g.CompositingQuality = CompositingQuality;
            g.PixelOffsetMode = PixelOffsetMode;
            g.SmoothingMode = SmoothingMode;
            g.InterpolationMode = InterpolationMode;
        }
    }
}
