/*
 * Parses display text into string blocks using an appearance's font and hyperlink settings,
 * records highlight matches with their colors for later equality checks, and carries the inputs
 * for a text measuring or drawing pass. StringCalculateArgs constructors funnel into two main
 * ones: Graphics-based ones leave the cache null and DPI at -1, while cache-based ones take
 * graphics, DPI, scale factor and, by default, the painter from the GraphicsCache.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Controls;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Text.Internal;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Data.IO;
using DevExpress.Data.Filtering;
using DevExpress.Data.Helpers;
using System.Linq.Expressions;

namespace DevExpress.Utils.Text {
    public static class StringParser2 {
        /// <summary>
        /// Always requests underlined hyperlinks in the given color and passes only the font size,
        /// not the style; both leading color arguments are Color.Empty.
        /// </summary>
        public static List<StringBlock> Parse(AppearanceObject appearance, Color hyperlinkColor, string text) {
            return StringParser.Parse(Color.Empty, Color.Empty, new HyperlinkSettings() { Color = hyperlinkColor, Underline = true }, appearance.Font.Size, text, false);
        }

        /// <summary>
        /// Unlike the color overload, forwards the caller's hyperlink settings as given and also
        /// the appearance's font style.
        /// </summary>
        public static List<StringBlock> Parse(AppearanceObject appearance, HyperlinkSettings hyperlinkSettings, string text) {
            return StringParser.Parse(Color.Empty, Color.Empty, hyperlinkSettings, appearance.Font.Size, appearance.Font.Style, text, false);
        }
        /// <summary>
        /// Color.Empty becomes the hyperlink color of the underlined hyperlink settings.
        /// </summary>
        public static List<StringBlock> Parse(AppearanceObject appearance, string text) {
            return Parse(appearance, Color.Empty, text);
        }
    }

    public class StringInfoMatch {
        public readonly int SimpleStringMatchPosition;
        public readonly Color BackColor;                
        public readonly Color ForeColor;
        public string OriginalString;
        public string[] MatchedTexts;
        public ICollection<DevExpress.Data.DisplayTextHighlightRange> MatchedRanges;
        /// <summary>
        /// Colors and position are fixed at construction; the matched texts, ranges and source
        /// string are public fields set afterward.
        /// </summary>
        public StringInfoMatch(Color backColor, Color foreColor, int position = -1) {
            this.SimpleStringMatchPosition = position;
            this.BackColor = backColor;
            this.ForeColor = foreColor;
        }                
        /// <summary>
        /// Null and empty arrays count as equal (null vs new string[0] is true); otherwise lengths
        /// must agree and each pair is compared with string equality, which is ordinal and
        /// case-sensitive.
        /// </summary>
        bool IsMatchEquals(string[] matches) {
            if(MatchedTexts == matches) return true;
            if(matches == null || matches.Length == 0) return (MatchedTexts == null || MatchedTexts.Length == 0);
            if(MatchedTexts == null || MatchedTexts.Length == 0) return false;
            if(MatchedTexts.Length != matches.Length) return false;
            for(int i = 0; i < MatchedTexts.Length; i++) {
                if(MatchedTexts[i] != matches[i]) return false;
            }            
            return true;
        }
        internal bool IsMatchEquals(string[] matches, string source, Color foreColor, Color backColor) {
            return IsMatchEquals(matches) && OriginalString == source && ForeColor == foreColor && BackColor == backColor;
        }
        /// <summary>
        /// Ranges are compared by reference only, so a new collection with identical ranges is not
        /// a match.
        /// </summary>
        internal bool IsMatchEquals(ICollection<DevExpress.Data.DisplayTextHighlightRange> matches, string source, Color foreColor, Color backColor) {
            return object.ReferenceEquals(MatchedRanges, matches) && OriginalString == source && ForeColor == foreColor && BackColor == backColor;
        }
    }

    public class StringCalculateArgs : StringCalculateArgsBase {
        AppearanceObject appearance;
        TextOptions defaultTextOptions;
        XPaint painter;
        Graphics graphics;
        GraphicsCache cache;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public StringCalculateArgs(Graphics graphics, AppearanceObject appearance, string text, Rectangle bounds, XPaint painter)
            : this(graphics, appearance, null, text, bounds, painter) {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public StringCalculateArgs(Graphics graphics, AppearanceObject appearance, TextOptions defaultTextOptions, string text, Rectangle bounds, XPaint painter)
            : this(graphics, appearance, defaultTextOptions, text, bounds, painter, null) {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public StringCalculateArgs(Graphics graphics, AppearanceObject appearance, string text, Rectangle bounds, object context):
            this(graphics, appearance, null, text, bounds, null, context) {
        }

        public StringCalculateArgs(GraphicsCache cache, AppearanceObject appearance, string text, Rectangle bounds) : this(cache, appearance, null, text, bounds) { }
        public StringCalculateArgs(GraphicsCache cache, AppearanceObject appearance, string text, Rectangle bounds, object context) : this(cache, appearance, null, text, bounds, context) { }
        /// <summary>
        /// Stays -1 unless a DPI reaches the main constructor, as the cache-based chain does with
        /// cache.DeviceDpi.
        /// </summary>
        int deviceDpi = -1;

        public StringCalculateArgs(Graphics graphics, AppearanceObject appearance, TextOptions defaultTextOptions, string text, Rectangle bounds, XPaint painter, object context, int deviceDpi = -1) : base(text, bounds, context) {
            this.appearance = appearance;
            this.defaultTextOptions = defaultTextOptions;
            this.painter = painter;
            this.graphics = graphics;
            this.deviceDpi = deviceDpi;
        }

        public StringCalculateArgs(GraphicsCache cache, AppearanceObject appearance, TextOptions defaultTextOptions, string text, Rectangle bounds) : this(cache, appearance, defaultTextOptions, text, bounds, null) { }
        /// <summary>
        /// With no painter given, the cache's own Paint is used; the Graphics-based overloads pass
        /// null instead, leaving the fallback to the Painter getter.
        /// </summary>
        public StringCalculateArgs(GraphicsCache cache, AppearanceObject appearance, TextOptions defaultTextOptions, string text, Rectangle bounds, object context) : this(cache, appearance, defaultTextOptions, text, bounds, cache.Paint, context) { }

        /// <summary>
        /// A null ScaleFactor becomes 1; the cache is stored after the chained call, so the Cache
        /// property is null for Graphics-based instances.
        /// </summary>
        public StringCalculateArgs(GraphicsCache cache, AppearanceObject appearance, TextOptions defaultTextOptions, string text, Rectangle bounds, XPaint painter, object context) : this(cache.Graphics, appearance, defaultTextOptions, text, bounds, painter, context, cache.DeviceDpi) {
            DpiScaleFactor = cache.ScaleFactor.GetValueOrDefault(1f);
            this.cache = cache;
        }

        public AppearanceObject Appearance { get { return appearance; } }
        public TextOptions DefaultTextOptions { get { return defaultTextOptions; } }
        public GraphicsCache Cache { get { return cache; } }
        public Graphics Graphics { get { return graphics; } }
        public XPaint Painter {
            get {
                // Lazily falls back to XPaint.Graphics and stores it, so later reads return the
                // same instance.
                if(painter == null) painter = XPaint.Graphics;
                return painter;
            }
        }
        public int DeviceDpi { get { return deviceDpi; } }
    } 
}
