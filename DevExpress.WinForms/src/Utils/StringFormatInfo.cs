/*
 * Read-only snapshot of text layout settings (flags, alignments, trimming, hotkey prefix) together
 * with a StringFormat to draw with. Built from a StringFormat, it keeps that very object. Built
 * from TextOptions and defaults, it creates its StringFormat on first use from a clone of
 * TextOptions.DefaultStringFormat with the snapshot values applied. Two generic instances are
 * cached per thread.
 */
#pragma warning disable IDE1006 // Naming Styles
namespace DevExpress.Utils {
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    using System;
    using System.Drawing.Text;

    public sealed class StringFormatInfo {
        /// <summary>
        /// ThreadStatic, so each thread lazily creates and keeps its own cached instance on first
        /// access.
        /// </summary>
        [ThreadStatic]
        private static StringFormatInfo genericDefault;

        [ThreadStatic]
        private static StringFormatInfo genericTypographic;

        private StringFormat nativeFormat;
        public readonly StringFormatFlags FormatFlags;
        public readonly StringAlignment Alignment;
        public readonly StringAlignment LineAlignment;
        public readonly StringTrimming Trimming;
        public readonly HotkeyPrefix HotkeyPrefix;

        public static StringFormatInfo GenericDefault {
            get {
                if (genericDefault == null) {
                    genericDefault = new StringFormatInfo(StringFormat.GenericDefault);
                }
                return genericDefault;
            }
        }
        public static StringFormatInfo GenericTypographics {
            get {
                if (genericTypographic == null) {
                    genericTypographic = new StringFormatInfo(StringFormat.GenericTypographic);
                }
                return genericTypographic;
            }
        }
        
        public StringFormatInfo(StringFormat format) {
            // Keeps the passed object itself, so StringFormat returns it, and later changes to it
            // do not reach the read-only fields.
            this.nativeFormat = format;
            this.FormatFlags = format.FormatFlags;
            this.Alignment = format.Alignment;
            this.LineAlignment = format.LineAlignment;
            this.HotkeyPrefix = format.HotkeyPrefix;
            this.Trimming = format.Trimming;
        }
        public StringFormat StringFormat {
            get {
                if (nativeFormat == null) {
                    // Only reached for instances built from TextOptions; cloning keeps the shared
                    // default untouched when these properties are set.
                    nativeFormat = (StringFormat)TextOptions.DefaultStringFormat.Clone();
                    nativeFormat.FormatFlags = FormatFlags;
                    nativeFormat.Alignment = Alignment;
                    nativeFormat.LineAlignment = LineAlignment;
                    nativeFormat.Trimming = Trimming;
                    nativeFormat.HotkeyPrefix = HotkeyPrefix;
                }
                return nativeFormat;
            }
        }

        /// <summary>
        /// Not computed here; it holds whatever value a caller stores.
        /// </summary>
        public int HashCode { get; set; }

        internal StringFormatInfo(TextOptions options, TextOptions defaultOptions) {
            // Each value is resolved by options given the matching setting of defaultOptions;
            // nativeFormat stays null until StringFormat is read.
            this.FormatFlags = options.GetFormatFlags(defaultOptions.WordWrap);
            this.Alignment = options.GetHAlignment(defaultOptions.HAlignment);
            this.LineAlignment = options.GetVAlignment(defaultOptions.VAlignment);
            this.Trimming = options.GetTrimming(defaultOptions.Trimming);
            this.HotkeyPrefix = options.GetHotkeyPrefix(defaultOptions.HotkeyPrefix);
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles
