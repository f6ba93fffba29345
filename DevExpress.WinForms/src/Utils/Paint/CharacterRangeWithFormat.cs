/*
 * Describes coloured character spans and gathers what is needed to draw one string in several
 * colours: the text, the spans, the bounds, an appearance, and a string format that falls back to
 * the appearance's own when none is set.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.Utils.Paint {
    public class CharacterRangeWithFormat {
        public int First;
        public int Length;
        public Color ForeColor;
        public Color BackColor;

        public CharacterRangeWithFormat(int first, int length, Color foreColor, Color backColor) {
            this.First = first;
            this.Length = length;
            this.ForeColor = foreColor;
            this.BackColor = backColor;
        }

        /// <summary>
        /// The default span has zero length, so CheckValid rejects it whatever the text.
        /// </summary>
        public CharacterRangeWithFormat() : this(0, 0, SystemColors.WindowText, SystemColors.Window) { }

        public bool CheckValid(int textLength) {
            // A span needs at least one character and must end inside the text: First 3 and Length
            // 4 pass for a 7-character text but fail for a 6-character one.
            return Length > 0 && First >= 0 && First + Length <= textLength;
        }
    }

    #region MultiColorDrawStringParams
    public class MultiColorDrawStringParams {
        public IList<CharacterRangeWithFormat> Ranges;
        private string text;
        public Rectangle Bounds;
        private AppearanceObject appearance;
        private StringFormat stringFormat;

        internal const int MaxTextLength = 500;
        public MultiColorDrawStringParams(AppearanceObject appearance) {
            this.appearance = appearance;
            // The list starts with one default span, so nothing counts as a valid range until the
            // caller replaces Ranges.
            this.Ranges = new CharacterRangeWithFormat[] { new CharacterRangeWithFormat() };
            this.Bounds = Rectangle.Empty;
            Text = "";
        }
        public string Text {
            get { return text; }
            set { 
                // Text longer than 500 characters keeps its first 500 and gains "...", giving 503
                // characters; null passes through unchanged.
                if(value != null && value.Length > MaxTextLength) {
                    value = value.Substring(0, MaxTextLength) + "...";
                }
                text = value; 
            }
        }
        public AppearanceObject Appearance {
            get { return appearance; }
        }
        public StringFormat StringFormat {
        // The fallback is fetched from the appearance on every read and is not stored.
        get { return stringFormat == null ? Appearance.GetStringFormat() : stringFormat; }
            set { stringFormat = value; }
        }
    }
    #endregion
}
