using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace DevExpress.Utils.Text {
    public enum StringBlockType { Text, LineBreak }

    /// <summary>
    /// How links of a formatted text look: their colour (empty keeps the text colour) and whether
    /// they are underlined.
    /// </summary>
    public class HyperlinkSettings {
        public Color Color { get; set; }
        public bool Underline { get; set; }
    }

    /// <summary>
    /// One run of a formatted text that is drawn in one style: its text, font style and size,
    /// colours and the link it belongs to.
    /// </summary>
    public class StringBlock {
        public StringBlockType Type { get; set; }
        public string Text { get; set; }
        public FontStyle FontStyle { get; set; }
        public float FontSize { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public string Link { get; set; }
        public bool IsLink { get { return Link != null; } }
    }

    /// <summary>
    /// Splits a text with formatting tags into blocks. Tags: &lt;b&gt;, &lt;i&gt;, &lt;u&gt;,
    /// &lt;s&gt;, &lt;color=...&gt;, &lt;backcolor=...&gt;, &lt;size=N|+N|-N&gt;, &lt;href=...&gt;,
    /// each closed by &lt;/name&gt;, and &lt;br&gt; and &lt;nbsp&gt;. A tag that is not one of
    /// these stays in the text as it was written.
    /// </summary>
    public static class StringParser {
        class OpenTag {
            public string Name;
            public string Value;
        }

        public static List<StringBlock> Parse(Color foreColor, Color backColor, HyperlinkSettings hyperlinkSettings, float fontSize, string text, bool ignoreTags) {
            return Parse(foreColor, backColor, hyperlinkSettings, fontSize, FontStyle.Regular, text, ignoreTags);
        }

        public static List<StringBlock> Parse(Color foreColor, Color backColor, HyperlinkSettings hyperlinkSettings, float fontSize, FontStyle fontStyle, string text, bool ignoreTags) {
            var blocks = new List<StringBlock>();
            var tags = new List<OpenTag>();
            var current = new StringBuilder();
            text = text ?? string.Empty;
            int pos = 0;
            while(pos < text.Length) {
                int close = -1;
                OpenTag tag = null;
                bool closing = false;
                if(!ignoreTags && text[pos] == '<' && (close = text.IndexOf('>', pos + 1)) > 0)
                    tag = ReadTag(text.Substring(pos + 1, close - pos - 1), out closing);
                if(tag == null) {
                    current.Append(text[pos++]);
                    continue;
                }
                pos = close + 1;
                if(tag.Name == "nbsp") {
                    current.Append('\u00A0');
                    continue;
                }
                Flush(blocks, current, tags, foreColor, backColor, hyperlinkSettings, fontSize, fontStyle);
                if(tag.Name == "br") {
                    blocks.Add(new StringBlock() { Type = StringBlockType.LineBreak, Text = string.Empty, FontSize = fontSize, FontStyle = fontStyle, ForeColor = foreColor, BackColor = backColor });
                    continue;
                }
                if(!closing) {
                    tags.Add(tag);
                    continue;
                }
                // A closing tag ends the last open tag of its name; one that closes nothing is dropped.
                for(int i = tags.Count - 1; i >= 0; i--) {
                    if(tags[i].Name != tag.Name) continue;
                    tags.RemoveAt(i);
                    break;
                }
            }
            Flush(blocks, current, tags, foreColor, backColor, hyperlinkSettings, fontSize, fontStyle);
            return blocks;
        }

        static OpenTag ReadTag(string body, out bool closing) {
            closing = body.StartsWith("/");
            if(closing) body = body.Substring(1);
            string name = body, value = null;
            int eq = body.IndexOf('=');
            if(eq >= 0) {
                name = body.Substring(0, eq);
                value = body.Substring(eq + 1).Trim().Trim('"', '\'');
            }
            name = name.Trim().ToLowerInvariant();
            switch(name) {
                case "b": case "i": case "u": case "s": case "color": case "backcolor": case "size": case "href":
                    if(!closing && value == null && (name == "color" || name == "backcolor" || name == "size")) return null;
                    break;
                case "br": case "nbsp":
                    if(closing) return null;
                    break;
                default:
                    return null;
            }
            return new OpenTag() { Name = name, Value = value };
        }

        static void Flush(List<StringBlock> blocks, StringBuilder current, List<OpenTag> tags, Color foreColor, Color backColor, HyperlinkSettings hyperlinkSettings, float fontSize, FontStyle fontStyle) {
            if(current.Length == 0) return;
            var block = new StringBlock() { Type = StringBlockType.Text, Text = current.ToString(), ForeColor = foreColor, BackColor = backColor, FontSize = fontSize, FontStyle = fontStyle };
            current.Length = 0;
            foreach(OpenTag tag in tags) {
                switch(tag.Name) {
                    case "b": block.FontStyle |= FontStyle.Bold; break;
                    case "i": block.FontStyle |= FontStyle.Italic; break;
                    case "u": block.FontStyle |= FontStyle.Underline; break;
                    case "s": block.FontStyle |= FontStyle.Strikeout; break;
                    case "color": block.ForeColor = ParseColor(tag.Value, block.ForeColor); break;
                    case "backcolor": block.BackColor = ParseColor(tag.Value, block.BackColor); break;
                    case "size": block.FontSize = ParseSize(tag.Value, block.FontSize); break;
                    case "href": block.Link = tag.Value ?? string.Empty; break;
                }
            }
            if(block.IsLink && hyperlinkSettings != null) {
                if(!hyperlinkSettings.Color.IsEmpty) block.ForeColor = hyperlinkSettings.Color;
                if(hyperlinkSettings.Underline) block.FontStyle |= FontStyle.Underline;
            }
            blocks.Add(block);
        }

        /// <summary>A colour by name, as #RRGGBB or #AARRGGBB, or as R,G,B; one that cannot be read keeps the colour it had.</summary>
        static Color ParseColor(string value, Color current) {
            if(string.IsNullOrEmpty(value)) return current;
            string[] parts = value.Split(',');
            int r, g, b;
            if(parts.Length == 3 && int.TryParse(parts[0].Trim(), out r) && int.TryParse(parts[1].Trim(), out g) && int.TryParse(parts[2].Trim(), out b))
                return Color.FromArgb(Clamp(r), Clamp(g), Clamp(b));
            if(value.StartsWith("#")) {
                uint argb;
                if(!uint.TryParse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb)) return current;
                if(value.Length == 7) return Color.FromArgb(unchecked((int)(0xFF000000 | argb)));
                if(value.Length == 9) return Color.FromArgb(unchecked((int)argb));
                return current;
            }
            Color named = Color.FromName(value);
            return named.IsKnownColor ? named : current;
        }
        static int Clamp(int channel) { return Math.Max(0, Math.Min(255, channel)); }

        /// <summary>A size given with a sign is added to the size in force; one without replaces it.</summary>
        static float ParseSize(string value, float current) {
            float size;
            if(!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out size)) return current;
            bool relative = value.StartsWith("+") || value.StartsWith("-");
            float result = relative ? current + size : size;
            return result > 0 ? result : current;
        }
    }

    /// <summary>What a formatted-text layout is asked for: the text, the bounds it goes in and the context its links and images come from.</summary>
    public class StringCalculateArgsBase {
        public StringCalculateArgsBase(string text, Rectangle bounds, object context) {
            Text = text;
            Bounds = bounds;
            Context = context;
            DpiScaleFactor = 1f;
        }
        public string Text { get; private set; }
        public Rectangle Bounds { get; private set; }
        public object Context { get; private set; }
        public float DpiScaleFactor { get; set; }
    }
}
