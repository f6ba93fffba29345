/*
 * Resolves the colors that SVG images are painted with. A palette holds named SvgColor entries and
 * answers lookups by style name, tag or literal color text. Each lookup falls back from the
 * palette's own entries to the default SVG palette of a skin reached through a Func<Skin>, then to
 * alternative names, then to a built-in default map, and finally to parsing the color text. A
 * palette can hand its colors and opacity over to an attached custom palette, which also receives
 * the skin accessor. Changes to colors, opacity or the custom palette clear the name caches and
 * the cached hash and raise Changed, and palettes compare equal by that hash.
 */
using DevExpress.Skins;
using DevExpress.Skins.Info;
using DevExpress.Utils.Colors;
using DevExpress.Utils.Design;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.PpiScaling;
using DevExpress.Utils.Svg.CodeGenerator;
using DevExpress.Utils.Svg.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using ColorConverter = DevExpress.Utils.Colors.ColorConverter;

namespace DevExpress.Utils.Svg {
    /// <summary>
    /// Holds an observable list of named SvgColor entries, an opacity, an optional custom color and
    /// a disabled flag; the expandable converter lets a property grid show its members inline.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SvgPalette : ISvgPaletteProviderExt, ISvgPaletteProvider {
        /// <summary>
        /// GetAltName strips this prefix by length only, so "altAccent" becomes "Accent"; every
        /// caller here first checks IsAlternativeColor, and a name shorter than the prefix would
        /// make Substring throw.
        /// </summary>
        internal const string SvgColorAlternativePrefix = "alt";
        static string GetAltName(string styleName) {
            return styleName.Substring(SvgColorAlternativePrefix.Length, styleName.Length - SvgColorAlternativePrefix.Length);
        }
        /// <summary>
        /// When set, Colors and Opacity read from this palette instead of the instance's own
        /// values, and its Changed event is forwarded.
        /// </summary>
        SvgPalette customPaletteCore;
        BindingList<SvgColor> colorsCore;
        double opacityCore;
        bool useDefaultOpacityCore;

        /// <summary>
        /// ThreadStatic field starts null on every thread, so EmptyDisabledSvgPalette builds one
        /// instance per thread on first use.
        /// </summary>
        [ThreadStatic]
        static SvgPalette emptyDisabledPalette;
        /// <summary>
        /// Caches parsed color text keyed by the exact string; a failed parse stores Color.Empty so
        /// the same text is not parsed again, and the cache is never cleared.
        /// </summary>
        Dictionary<string, Color> convertedColors = new Dictionary<string, Color>();
        /// <summary>
        /// Name caches filled while Colors is scanned: this one has case-insensitive invariant
        /// keys, the next one ordinal keys. Both are emptied whenever the colors or the custom
        /// palette change, and names that are not found are never stored, so every miss rescans the
        /// list.
        /// </summary>
        readonly Dictionary<string, SvgColor> invariantNamesCache = new Dictionary<string, SvgColor>(StringComparer.InvariantCultureIgnoreCase);
        readonly Dictionary<string, SvgColor> namesCache = new Dictionary<string, SvgColor>();
        /// <summary>
        /// Cached result of GetHashCode; null means the next call recomputes it.
        /// </summary>
        int? hashCode;
        Func<Skin> getCommonSkinCore;
        /// <summary>
        /// Built lazily per thread by DisabledImageColorMatrix.
        /// </summary>
        [ThreadStatic]
        static ColorMatrix disabledImageColorMatrix;
        Color customColorCore;

        public SvgPalette() {
            SkinCounters.SvgPaletteCounter++;
            colorsCore = new BindingList<SvgColor>();
            // Only the own list is watched; changes in a custom palette's list arrive through that
            // palette's Changed event and OnCustomPaletteChanged.
            this.Colors.ListChanged += OnColorsChanged;
            // Moving the backing field from 0 to 1 raises Changed, which has no subscribers yet.
            Opacity = 1;
            UseDefaultOpacity = false;
        }
        internal static SvgPalette EmptyDisabledSvgPalette {
            get {
                if (emptyDisabledPalette == null)
                    emptyDisabledPalette = new SvgPalette() { DisabledPalette = true };
                return emptyDisabledPalette;
            }
        }
        internal bool DisabledPalette { get; set; }
        internal bool Full { get; set; }
        /// <summary>
        /// While a custom palette is attached the getter reports its opacity, but the setter still
        /// writes this instance's own value, which shows again once the custom palette is removed.
        /// </summary>
        public double Opacity {
            get { return customPaletteCore != null ? customPaletteCore.Opacity : opacityCore; }
            set {
                if(opacityCore == value)
                    return;
                opacityCore = value;
                RaiseChanged();
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UseDefaultOpacity {
            get { return useDefaultOpacityCore; }
            set {
                if(useDefaultOpacityCore == value)
                    return;
                useDefaultOpacityCore = value;
                RaiseChanged();
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int? GetCustomPaletteHashCode() {
            return customPaletteCore == null ? (int?)null : customPaletteCore.GetHashCode();
        }
        public SvgPalette CustomPalette {
            get { return customPaletteCore; }
            set { SetCustomPalette(value); }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetCustomPalette(SvgPalette palette) {
            if(customPaletteCore == palette)
                return;
            if(customPaletteCore != null) {
                customPaletteCore.Changed -= OnCustomPaletteChanged;
                customPaletteCore.GetCommonSkin = null;
            }
            customPaletteCore = palette;
            if(customPaletteCore != null) {
                customPaletteCore.Changed += OnCustomPaletteChanged;
                // This assigns the delegate GetCommonSkin holds right now; later changes to this
                // palette's accessor are not passed on.
                customPaletteCore.GetCommonSkin = GetCommonSkin;
            }
            // Lookups and the hash depend on which list Colors returns, so both caches and the
            // hash are reset before Changed is raised.
            hashCode = null;
            invariantNamesCache.Clear();
            namesCache.Clear();
            RaiseChanged();
        }
        void OnCustomPaletteChanged(object sender, EventArgs e) {
            invariantNamesCache.Clear();
            namesCache.Clear();
            RaiseChanged();
        }
        /// <summary>
        /// Exact, case-sensitive name lookup in Colors; null for a null, empty or unknown name.
        /// </summary>
        public SvgColor this[string colorName] {
            get { return FindColorByName(colorName); }
        }
        void OnColorsChanged(object sender, ListChangedEventArgs e) {
            invariantNamesCache.Clear();
            namesCache.Clear();
            RaiseChanged();
        }
        internal void RaiseChanged() {
            // The hash is cleared before handlers run, so a handler that reads GetHashCode during
            // the event sees the current value.
            this.hashCode = null;
            if(Changed != null)
                Changed.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Returns a new palette and leaves both inputs untouched; with a null argument the result
        /// is a plain clone.
        /// </summary>
        public SvgPalette Merge(SvgPalette palette) {
            var result = Clone();
            if(palette == null)
                return result;
            // The incoming opacity settings are taken only when the clone still has the
            // constructor defaults, opacity 1 and UseDefaultOpacity false.
            if(result.Opacity == 1 && !result.UseDefaultOpacity) {
                result.Opacity = palette.Opacity;
                result.UseDefaultOpacity = palette.UseDefaultOpacity;
            }
            // Names already in the clone win; new names are added as the same SvgColor objects
            // from the other palette, not copies.
            IEqualityComparer<SvgColor> cmp = SvgColorNameComparer.Instance;
            foreach(var item in palette.Colors) {
                if(!result.Colors.Contains(item, cmp))
                    result.Colors.Add(item);
            }
            return result;
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void ResetHashCode() {
            this.hashCode = null;
        }
        public event EventHandler Changed;
        public override bool Equals(object obj) {
            SvgPalette palette = obj as SvgPalette;
            if(palette == null) return false;
            return EqualsCore(this, palette);
        }
        /// <summary>
        /// Opacity contributes its value times 100, truncated, so 0.755 gives 75. The flags and
        /// custom color are XORed in, then each color's fields are folded in, with skin-linked
        /// colors hashed by the value the skin currently gives them.
        /// </summary>
        public override int GetHashCode() {
            if(!this.hashCode.HasValue) {
                this.hashCode = (int)(Opacity * 100);
                this.hashCode = this.hashCode ^ UseDefaultOpacity.GetHashCode();
                this.hashCode = this.hashCode ^ CustomColor.GetHashCode();
                this.hashCode = this.hashCode ^ (DisabledPalette ? 1 : 0);
                foreach(var item in this.Colors)
                    this.hashCode = HashCodeHelper.CalcHashCode2(this.hashCode.Value, item.Name.GetHashCode(), GetColorValue(item).GetHashCode(), item.SkinColorId.GetHashCode(), item.Opacity.GetHashCode(), item.ToneDelta.GetHashCode(), item.RotationAngle.GetHashCode(), item.UseToneDelta.GetHashCode(), MayBe.Get(item.Gradient, x => x.GetHashCode(), 0), item.BaseSkinColorId.GetHashCode());
                // A result of Int32.MaxValue is replaced with the identity hash from
                // base.GetHashCode.
                this.hashCode = this.hashCode.Value != Int32.MaxValue ? this.hashCode : base.GetHashCode();
            }
            return this.hashCode.Value;
        }
        /// <summary>
        /// Looks up the entry's SkinColorId by exact name in the skin's default SVG palette; if any
        /// step is missing (no id, accessor, skin, palette or entry), the entry's own Value is
        /// used.
        /// </summary>
        Color GetColorValue(SvgColor item) {
            if(string.IsNullOrEmpty(item.SkinColorId)) return item.Value;
            if(GetCommonSkin == null) return item.Value;
            var skin = GetCommonSkin();
            if(skin == null) return item.Value;
            var skinSvgPalettes = skin.SvgPalettes;
            var skinSvgPalette = skinSvgPalettes[Skin.DefaultSkinPaletteName];
            if(skinSvgPalette == null) return item.Value;
            var skinColor = skinSvgPalette.FindColorByName(item.SkinColorId);
            if(skinColor == null) return item.Value;
            return skinColor.Value;
        }
        public static bool operator ==(SvgPalette palette1, SvgPalette palette2) {
            return EqualsCore(palette1, palette2);
        }
        static bool EqualsCore(SvgPalette palette1, SvgPalette palette2) {
            // Two nulls are equal and one null is not; otherwise equality means nothing more than
            // equal hash codes, each computed and cached on its own side.
            if(object.ReferenceEquals(palette1, null) || object.ReferenceEquals(palette2, null))
                return object.ReferenceEquals(palette1, null) && object.ReferenceEquals(palette2, null);
            return palette1.GetHashCode() == palette2.GetHashCode();
        }
        public static bool operator !=(SvgPalette palette1, SvgPalette palette2) {
            return !EqualsCore(palette1, palette2);
        }
        /// <summary>
        /// Replacing the accessor resets the hash because skin colors feed into it; it neither
        /// clears the name caches nor raises Changed.
        /// </summary>
        public Func<Skin> GetCommonSkin {
            get { return getCommonSkinCore; }
            set {
                if(getCommonSkinCore == value)
                    return;
                getCommonSkinCore = value;
                hashCode = null;
            }
        }
        public BindingList<SvgColor> Colors {
            // The custom palette's list when one is attached, otherwise the own list;
            // OriginalColors always returns the own list.
            get { return customPaletteCore != null ? customPaletteCore.Colors : colorsCore; }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public BindingList<SvgColor> OriginalColors { get { return colorsCore; } }
        /// <summary>
        /// defaultColor must not be null, because StartsWith and the dictionary key would throw.
        /// </summary>
        public Color GetColor(string defaultColor) {
            var color = Color.Empty;
            if(defaultColor.StartsWith("url"))
                return Color.Black;
            // Unparseable text is swallowed and cached as Color.Empty.
            if(!convertedColors.TryGetValue(defaultColor, out color)) {
                try {
                    color = ColorTranslator.FromHtml(defaultColor);
                }
                catch { }
                convertedColors.Add(defaultColor, color);
            }
            string name;
            // When the text is one of the default palette's known colors, this palette's entry of
            // the mapped name decides the result, and the disabled transform is not applied on
            // this branch.
            if(DefaultSvgPalette.Colors.TryGetValue(defaultColor, out name)) {
                var item = FindColorByName(name);
                if(item != null && !string.IsNullOrEmpty(item.SkinColorId)) {
                    var baseColor = GetBaseSvgColor(item.SkinColorId);
                    // A skin color missing under the entry's SkinColorId is retried under its name
                    // without the alternative prefix.
                    if(baseColor == null && DefaultSvgPalette.IsAlternativeColor(item.SkinColorId))
                        baseColor = GetBaseSvgColor(GetAltName(item.SkinColorId));
                    if(baseColor == null)
                        return item.Value;
                    // Keeps the skin color's RGB and takes alpha from the entry's opacity: Opacity
                    // 0.5 gives (int)127.5 = 127.
                    return Color.FromArgb((int)(255 * item.Opacity), baseColor.Value);
                }
                // With no entry of that name, the parsed color is returned unchanged.
                return item == null ? color : item.Value;
            }
            if(DisabledPalette)
                color = ApplyColorTransform(color, DisabledImageColorMatrix);
            return color;
        }
        public static Color ApplyColorTransform(Color color, ColorMatrix m) {
            return Transform(color, m);
        }
        /// <summary>
        /// Treats the color as the row vector (R, G, B, A, 255) multiplied by the 5x5 matrix, where
        /// matrix[j, i] reads row j and column i.
        /// </summary>
        static Color Transform(Color color, ColorMatrix matrix) {
            // The constant fifth component makes the matrix's last row act as an offset added to
            // every channel.
            var c = new int[5] { color.R, color.G, color.B, color.A, 255 };
            var result = new int[4];
            int a, r, g, b;
            for(int i = 0; i < 4; ++i) {
                result[i] = 0;
                for(int j = 0; j < 5; ++j)
                    result[i] += (int)(matrix[j, i] * 255 * c[j]);
            }
            // Dividing by 255 removes the extra factor, and the clamp keeps every channel in 0 to
            // 255. Opaque black under the disabled matrix gives red 0.38*255*255, truncated to
            // 24709, which divides to 96 (the same for green and blue), and alpha 0.9*255*255 =
            // 58522, which gives 229, so ARGB(229, 96, 96, 96).
            a = Math.Min(Math.Max(result[3] / 255, 0), 255);
            r = Math.Min(Math.Max(result[0] / 255, 0), 255);
            g = Math.Min(Math.Max(result[1] / 255, 0), 255);
            b = Math.Min(Math.Max(result[2] / 255, 0), 255);
            return Color.FromArgb(a, r, g, b);
        }
        static ColorMatrix CreateDisabledImageColorMatrix() {
            // In the first three rows each input channel has the same weight in the red, green and
            // blue outputs, so every result has R = G = B; the fourth row scales alpha and the
            // last row is the constant offset.
            float[][] array = new float[][]{
                                    new float[] {0.2125f, 0.2125f, 0.2125f, 0, 0},
                                    new float[] {0.2577f, 0.2577f, 0.2577f, 0, 0},
                                    new float[] {0.0361f, 0.0361f, 0.0361f, 0, 0},
                                    new float[] {     0,      0,       0, 0.9f,        0},
                                    new float[] {  0.38f,   0.38f,   0.38f, 0,        1}};
            return new ColorMatrix(array);
        }
        public static ColorMatrix DisabledImageColorMatrix {
            get {
                if(disabledImageColorMatrix == null)
                    disabledImageColorMatrix = CreateDisabledImageColorMatrix();
                return disabledImageColorMatrix;
            }
        }
        /// <summary>
        /// Only RGB enters the lookup text: ConvertToHex drops alpha and the result is lowercased,
        /// so Color.FromArgb(128, 255, 0, 16) becomes "#ff0010".
        /// </summary>
        public Color GetColor(Color defaultColor) {
            string text = ConvertToHex(defaultColor).ToLowerInvariant();
            return GetColor(text);
        }
        /// <summary>
        /// A non-empty color also stores its hue, saturation and lightness form, which turns on
        /// ToneDelta handling in GetColorByStyleName; an empty color turns it off. Only the hash is
        /// reset here, and Changed is not raised.
        /// </summary>
        public Color CustomColor {
            get { return customColorCore; }
            set {
                if(customColorCore == value)
                    return;
                customColorCore = value;
                if(customColorCore.IsEmpty)
                    HslColor = null;
                else
                    HslColor = ColorConverter.FromColor(CustomColor);
                hashCode = null;
            }
        }

        /// <summary>
        /// Case-insensitive lookup in Colors. A miss falls back to the own list only when a custom
        /// palette is attached and searchInEmbeddedColors is set, and entries scanned along the way
        /// go into the shared cache, keeping the first of any duplicate names.
        /// </summary>
        SvgColor FindColorByInvariantName(string colorName, bool searchInEmbeddedColors = false) {
            var result = (SvgColor)null;
            if(string.IsNullOrEmpty(colorName)) return result;
            if(invariantNamesCache.TryGetValue(colorName, out result))
                return result;
            result = FindColorByInvariantNameCore(colorName, Colors);
            if(result == null && CustomPalette != null && searchInEmbeddedColors)
                result = FindColorByInvariantNameCore(colorName, colorsCore);
            return result;
        }
        SvgColor FindColorByInvariantNameCore(string colorName, BindingList<SvgColor> colors) {
            var result = (SvgColor)null;
            foreach(var item in colors) {
                if(!invariantNamesCache.ContainsKey(item.Name))
                    invariantNamesCache.Add(item.Name, item);
                if(colorName.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase)) {
                    result = item;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Ordinal, case-sensitive lookup in Colors only, filling namesCache with the first of any
        /// duplicate names as it scans.
        /// </summary>
        SvgColor FindColorByName(string colorName) {
            var result = (SvgColor)null;
            if(string.IsNullOrEmpty(colorName)) return result;
            if(namesCache.TryGetValue(colorName, out result))
                return result;
            foreach(var item in this.Colors) {
                if(!namesCache.ContainsKey(item.Name))
                    namesCache.Add(item.Name, item);
                if(colorName.Equals(item.Name)) {
                    result = item;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Derived from CustomColor; GetColorByStyleName changes its Lightness for one call and
        /// then restores it.
        /// </summary>
        HueSatLight HslColor {
            get;
            set;
        }
        public Color GetColorByStyleName(string styleName, string defaultColor, object tag = null) {
            // Same resolution as the overload below, with the gradient result thrown away.
            SvgGradient g = null;
            return GetColorByStyleName(styleName, defaultColor, out g, tag);
        }
        /// <summary>
        /// Resolution order: an own entry found by tag, style name or alternative name; then a skin
        /// base color; then the default hex for the style name; then GetColor on defaultColor. With
        /// an empty style name and no tag it goes straight to the last step.
        /// </summary>
        public Color GetColorByStyleName(string styleName, string defaultColor, out SvgGradient gradient, object tag = null) {
            gradient = null;
            if(!string.IsNullOrEmpty(styleName) || (tag != null)) {
                var tagName = tag != null ? tag.ToString() : string.Empty;
                // The tag's text is tried before the style name, both against the skin's default
                // palette.
                var baseColor = GetBaseSvgColor(tagName) ?? GetBaseSvgColor(styleName);
                var altStyleName = string.Empty;
                if(baseColor == null) {
                    if(DefaultSvgPalette.IsAlternativeColor(tagName) || DefaultSvgPalette.IsAlternativeColor(styleName)) {
                        // The alternative name is derived from styleName when it carries the
                        // alternative prefix, otherwise from the tag.
                        altStyleName = GetAltName(DefaultSvgPalette.IsAlternativeColor(styleName) ? styleName : tagName);
                        baseColor = GetBaseSvgColor(altStyleName);
                    }
                }
                // An empty alternative name finds nothing, so the third lookup only matters after
                // an alternative prefix was seen.
                var item = FindColorByInvariantName(tagName) ?? 
                           FindColorByInvariantName(styleName) ??
                           FindColorByInvariantName(altStyleName);
                if(item != null) {
                    // Lightness moves toward 1 for a positive delta and toward 0 for a negative
                    // one. With lightness 0.4, a delta of 0.5 gives 0.4 + 0.6*0.5 = 0.7, and -0.5
                    // gives 0.4 - 0.2 = 0.2.
                    if(item.UseToneDelta && HslColor != null) {
                        var high = HslColor.Lightness;
                        if(item.ToneDelta > 0)
                            HslColor.Lightness += (1 - high) * item.ToneDelta;
                        else
                            HslColor.Lightness += high * item.ToneDelta;
                        var color = ColorConverter.FromHueSatLight(HslColor);
                        // Restores the shared lightness so the next call starts from the custom
                        // color again.
                        HslColor.Lightness = high;
                        gradient = item.Gradient;
                        return color;
                    }
                    // The entry's skin link is resolved with the embedded search; an
                    // alternative-prefixed link is retried under its plain name without it.
                    var skinSvgColor = GetBaseSvgColor(item.SkinColorId, searchInEmbeddedColors: true);
                    if(skinSvgColor == null && DefaultSvgPalette.IsAlternativeColor(item.SkinColorId)) {
                        altStyleName = GetAltName(item.SkinColorId);
                        skinSvgColor = GetBaseSvgColor(altStyleName);
                    }
                    if(item.Value.IsSystemColor) {
                        var colorName = item.Value.Name;
                        // Names starting with @ skip this branch and take the general path below.
                        if(!colorName.StartsWith("@"))
                            if(CommonColors.IsDXSystemColor(item.Value)) {
                                var skin = GetCommonSkin != null ? GetCommonSkin() : null;
                                if(skin == null)
                                    return item.Value;
                                return skin.GetSystemColor(item.Value);
                            }
                            else if(item.Value.IsKnownColor) {
                                var knownColor = item.Value.ToKnownColor();
                                if(knownColor == (KnownColor)0) {
                                    if(skinSvgColor == null)
                                        return item.Value;
                                    return Color.FromArgb((int)(255 * item.Opacity), skinSvgColor.Value);
                                }
                            }
                    }
                    gradient = UpdateGradient(item, skinSvgColor);
                    // As in GetColor, a resolved skin color keeps its RGB and takes alpha from the
                    // entry's opacity; otherwise the entry's own value is used.
                    return skinSvgColor == null ? item.Value : Color.FromArgb((int)(255 * item.Opacity), skinSvgColor.Value);
                }
                if(baseColor != null) {
                    gradient = baseColor.Gradient;
                    // With no own entry, the skin base color is used, but a set custom color
                    // replaces its value while the base gradient is still reported.
                    return HslColor != null ? CustomColor : baseColor.Value;
                }
                var hex = DefaultSvgPalette.GetHexColor(styleName);
                // The disabled transform applies here and on the GetColor fallback, but not to
                // colors resolved from entries or skin colors above.
                if(!string.IsNullOrEmpty(hex)) {
                    var color = ColorTranslator.FromHtml(hex);
                    if(DisabledPalette)
                        color = ApplyColorTransform(color, DisabledImageColorMatrix);
                    return color;
                }
            }
            return GetColor(defaultColor);
        }
        /// <summary>
        /// Takes the gradient stops of the skin color if there is one, else those of the entry, and
        /// deep-copies them into a new gradient oriented by the entry's RotationAngle, so the
        /// source gradient is not shared.
        /// </summary>
        SvgGradient UpdateGradient(SvgColor svgColor, SvgColor baseSkinSvgColor) {
            var baseGradient = baseSkinSvgColor != null ? baseSkinSvgColor.Gradient : svgColor.Gradient;
            if(baseGradient == null)
                return null;
            if(svgColor == null)
                return baseGradient;
            var g = CreateGradient(svgColor.RotationAngle);
            foreach(var stop in baseGradient.Stops)
                g.AddElement(stop.DeepCopy());
            return g;
        }
        SvgGradient CreateGradient(int angle) {
            // s is tan 30 degrees times 50, rounded: 0.5774 * 50 = 28.87, so 29, making the
            // offsets 50 - s and 50 + s equal to 21% and 79%.
            int s = (int)Math.Round(Math.Tan(Math.PI / 6) * 0.5 * 100);
            // Each listed angle maps to four fixed percentage coordinates in the object's bounding
            // box. Angle 0 and any angle not listed, such as 10, use SvgLinearGradient.Create()
            // with no arguments.
            switch(angle) {
                case -90:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 100));
                case 0:
                    return SvgLinearGradient.Create();
                case -30:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 50 - s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 + s));
                case -60:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 50 + s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 - s), new SvgUnit(SvgUnitType.Percentage, 0));
                case -120:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 50 - s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 + s), new SvgUnit(SvgUnitType.Percentage, 0));
                case -45:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 100));
                case -150:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 50 + s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 - s));
                case -135:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 100));
                case 90:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0));
                case 180:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0));
                case 45:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 0));
                case 135:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 0));
                case 30:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 50 + s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 - s));
                case 150:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 0), new SvgUnit(SvgUnitType.Percentage, 50 - s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 + s));
                case 60:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 50 - s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 + s), new SvgUnit(SvgUnitType.Percentage, 0));
                case 120:
                    return SvgLinearGradient.Create(SvgCoordinateUnits.ObjectBoundingBox, SvgGradientSpreadMethod.Pad, new SvgUnit(SvgUnitType.Percentage, 50 + s), new SvgUnit(SvgUnitType.Percentage, 100), new SvgUnit(SvgUnitType.Percentage, 50 - s), new SvgUnit(SvgUnitType.Percentage, 0));
            }
            return SvgLinearGradient.Create();
        }
        /// <summary>
        /// Finds a name in the skin's default SVG palette, case-insensitively. Returns null for an
        /// empty name or when there is no skin or palette.
        /// </summary>
        protected virtual SvgColor GetBaseSvgColor(string name, bool searchInEmbeddedColors = false) {
            if(string.IsNullOrEmpty(name))
                return null;
            var skin = GetCommonSkin != null ? GetCommonSkin() : null;
            if(skin == null)
                return null;
            var palette = skin.SvgPalettes[Skin.DefaultSkinPaletteName];
            if(palette == null)
                return null;
            var item = palette.FindColorByInvariantName(name);
            // A skin link is resolved through the skin's color table into a new unnamed SvgColor;
            // if the table gives an empty color, the palette entry itself is returned at the end.
            if(item != null && !string.IsNullOrEmpty(item.SkinColorId)) {
                var color = skin.Colors.GetColor(item.SkinColorId);
                if(!color.IsEmpty)
                    return new SvgColor(string.Empty, color);
            }
            // The embedded search runs only after a plain miss. It follows an entry's
            // BaseSkinColorId by a recursive lookup without the embedded search.
            if(item == null && searchInEmbeddedColors) {
                item = palette.FindColorByInvariantName(name, searchInEmbeddedColors);
                if(item != null && !string.IsNullOrEmpty(item.BaseSkinColorId))
                    return GetBaseSvgColor(item.BaseSkinColorId);
                // A skin that is not embedded and has a template hands the lookup to the template
                // skin's default palette; a BaseSkinColorId found there is resolved again through
                // this palette.
                if(skin.Container != null && !skin.Container.IsEmbedded && !string.IsNullOrEmpty(skin.Container.Template)) {
                    var container = SkinManager.Default.GetSkin(SkinProductId.Common, skin.Container.Template);
                    if(container.SvgPalettes[Skin.DefaultSkinPaletteName] != null) {
                        var parentItem = container.SvgPalettes[Skin.DefaultSkinPaletteName].GetBaseSvgColor(name, searchInEmbeddedColors);
                        if(parentItem != null && !string.IsNullOrEmpty(parentItem.BaseSkinColorId))
                            return GetBaseSvgColor(parentItem.BaseSkinColorId);
                        return parentItem;
                    }
                }
            }
            return item;
        }
        /// <summary>
        /// Prefers this palette's entry with the exact style name; otherwise maps defaultColor
        /// through the default palette's known colors and returns this palette's entry of that
        /// name, or null.
        /// </summary>
        public SvgColor GetSvgColor(string styleName, string defaultColor) {
            if(!string.IsNullOrEmpty(styleName)) {
                var item = FindColorByName(styleName);
                if(item != null)
                    return item;
            }
            Color color = Color.Empty;
            try {
                color = ColorTranslator.FromHtml(defaultColor);
            }
            catch { }
            string colorName;
            if(DefaultSvgPalette.Colors.TryGetValue(defaultColor, out colorName))
                return FindColorByName(colorName);
            return null;
        }
        /// <summary>
        /// Uppercase "#RRGGBB" with alpha dropped, so Color.FromArgb(128, 255, 0, 16) gives
        /// "#FF0010".
        /// </summary>
        static string ConvertToHex(Color color) {
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        ISvgPaletteProvider ISvgPaletteProvider.Clone() {
            return Clone();
        }
        bool ISvgPaletteProvider.Equals(ISvgPaletteProvider provider) {
            // A provider that is not an SvgPalette is treated as null, so it is never equal to
            // this instance.
            return EqualsCore(this, provider as SvgPalette);
        }
        bool ISvgPaletteProviderExt.Disabled { get { return DisabledPalette; } }
        /// <summary>
        /// Copies the own list into new SvgColor objects, along with the flags and the skin
        /// accessor. Opacity is read through its getter, so an attached custom palette's opacity is
        /// copied, while the custom palette and custom color are not.
        /// </summary>
        public SvgPalette Clone() {
            var newPalette = new SvgPalette();
            newPalette.Opacity = Opacity;
            newPalette.UseDefaultOpacity = UseDefaultOpacity;
            newPalette.GetCommonSkin = GetCommonSkin;
            newPalette.DisabledPalette = DisabledPalette;
            newPalette.Full = Full;
            foreach(var item in colorsCore)
                newPalette.Colors.Add(new SvgColor(item.Name, item.Value, item.SkinColorId, item.Opacity, item.ToneDelta, item.UseToneDelta, item.RotationAngle, item.Gradient));
            return newPalette;
        }
        public bool ShouldSerialize() {
            // True when there are colors or when opacity is below 1.
            return this.Colors.Count != 0 || Opacity < 1;
        }
    }
    /// <summary>
    /// Matches entries by name alone, ordinal and case-sensitive, and hashes by that same name;
    /// Merge uses it so names already present are skipped.
    /// </summary>
    public class SvgColorNameComparer : IEqualityComparer<SvgColor> {
        internal static readonly IEqualityComparer<SvgColor> Instance = new SvgColorNameComparer();
        public bool Equals(SvgColor x, SvgColor y) {
            if(object.ReferenceEquals(x, y)) return true;
            return object.Equals(x.Name, y.Name);
        }
        public int GetHashCode(SvgColor obj) {
            return obj.Name != null ? obj.Name.GetHashCode() : 0;
        }
    }
}
