/*
 * FontCache builds and keeps resized or restyled copies of a font, keyed by family, unit, style
 * and size, and hands back the original font when nothing would change. DpiFonts scales fonts from
 * one DPI to another through such a cache. Each font it newly creates is recorded by handle
 * against the font it came from, so scaling that result again starts from the source font instead
 * of compounding sizes. The shared instance is per thread, and when DpiUtilities reports no font
 * transformation is needed, a non-scaling instance is returned that gives every font back as is.
 */
namespace DevExpress.Utils.Paint {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using DevExpress.Utils.DPI;
    using DevExpress.Utils.Text;

    public class FontCache {
        Dictionary<string, Font> fonts;
        public Font GetFont(Font font, float sizeInPoints, out bool newFontCreated) {
            newFontCreated = false;
            // Only the size differs here, so the font's current style is kept.
            if(font.SizeInPoints == sizeInPoints) return font;
            return GetFont(font, sizeInPoints, font.Style, out newFontCreated);
        }
        public virtual Font GetFont(Font font, float sizeInPoints, FontStyle style, out bool newFontCreated) {
            newFontCreated = false;
            if(font.Style == style && font.SizeInPoints == sizeInPoints) return font;
            var key = GetFontKey(font, style, sizeInPoints);
            Font result;
            // The dictionary is created on first miss, and cached fonts are kept for the life of
            // the cache.
            if(fonts != null && fonts.TryGetValue(key, out result)) return result;
            if(fonts == null) fonts = new Dictionary<string, Font>();
            // The requested size is passed as the em size in the source font's own unit.
            result = new Font(font.FontFamily, sizeInPoints, style, font.Unit);
            fonts[key] = result;
            newFontCreated = true;
            return result;
        }
        protected virtual string GetFontKey(Font font, FontStyle style, float size) {
            // Style and size are joined with no separator, for example the style Bold followed by
            // 10.5.
            return font.FontFamily + "|" + font.Unit + "|" + style + size;
        }
    }

    public class DpiFonts {
        /// <summary>
        /// Each thread lazily gets its own scaling instance, while the non-scaling one below is
        /// shared by all threads.
        /// </summary>
        [ThreadStatic]
        static DpiFonts _default;
        FontCache dpiFonts;
        Dictionary<IntPtr, Font> fontsMap;
        public static DpiFonts Default {
            get {
                if(!DpiUtilities.Default.RequireDPIFontTransformation) return _emptyDefault;
                if(_default == null) _default = new DpiFonts() { AllowFontScale = true };
                return _default;
            }
        }
        static DpiFonts _emptyDefault = new DpiFonts() { AllowFontScale = false };
        protected virtual bool AllowFontScale {
            get; set;
        }
        void AddToMap(Font dpiFont, Font sourceFont) {
            if(fontsMap == null) fontsMap = new Dictionary<IntPtr, Font>(17);
            // A later entry for the same handle replaces the earlier one.
            fontsMap[FontGuard.GetHandle(dpiFont)] = sourceFont;
        }
        public Font FindSourceFont(Font font) {
            if(!AllowFontScale || font == null || fontsMap == null || fontsMap.Count == 0 ) return font;
            Font sourceFont;
            if(!fontsMap.TryGetValue(FontGuard.GetHandle(font), out sourceFont)) return font;
            return sourceFont;
        }
        public Font ScaleFont(Font font, int sourceDpi, int targetDpi, bool ignoreFindSource = false) {
            if(!AllowFontScale || font == null) return font;
            // Mapping back to the source font means a font already scaled from 96 to 120 DPI is
            // scaled again from its unscaled size.
            if(!ignoreFindSource) font = FindSourceFont(font);
            bool newFontCreated;
            // Example: 8.25 points from 96 to 120 DPI gives scale 1.25 and 10.3125; adding 0.04
            // makes 10.3525, which rounds to 10.4 instead of 10.3.
            float scale = (float)targetDpi / sourceDpi;
            float size = font.SizeInPoints * scale;
            // World-unit fonts are scaled by their Size in that unit rather than by points.
            if(font.Unit == GraphicsUnit.World) size = font.Size * scale; 
            Font result = GetCachedFont(font, (float)Math.Round(size + 0.04f, 1), out newFontCreated);
            // Fonts found in the cache were mapped when first created, and an unchanged font is
            // returned as itself, so neither is mapped again.
            if(!newFontCreated) return result; 
            AddToMap(result, font);
            return result;
        }
        Font GetCachedFont(Font font, float size, out bool newFontCreated) {
            newFontCreated = false;
            if(dpiFonts == null) dpiFonts = new FontCache();
            return dpiFonts.GetFont(font, size, out newFontCreated);
        }
    }
}
