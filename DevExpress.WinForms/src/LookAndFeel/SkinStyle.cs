/*
 * Defines the skin styles as shared named instances, acting as a type-safe enumeration whose value
 * is the skin's display name. Each instance converts implicitly to that string, so a SkinStyle can
 * be passed wherever a skin name string is expected. Palette classes such as Bezier, Basic and
 * Office2019Colorful tag every palette they declare with one of these instances.
 */
#region using
using DevExpress.Skins;
#endregion
namespace DevExpress.LookAndFeel {
    /// <summary>
    /// Sealed and with an internal constructor, so the set of styles is fixed by this assembly.
    /// With no Equals override, two styles are equal only when they are the same instance.
    /// </summary>
    public sealed class SkinStyle {
        /// <summary>
        /// Display names can differ from the identifiers: DevExpress maps to "DevExpress Style",
        /// and DevExpressDark to "DevExpress Dark Style".
        /// </summary>
        public static readonly SkinStyle DevExpress = new SkinStyle("DevExpress Style");
        public static readonly SkinStyle DevExpressDark = new SkinStyle("DevExpress Dark Style");
        /// <summary>
        /// VisualStudio2010 is named "VS2010", while the 2013 styles below spell out "Visual Studio
        /// 2013", so match on the converted string, not the identifier.
        /// </summary>
        public static readonly SkinStyle VisualStudio2010 = new SkinStyle("VS2010");
        public static readonly SkinStyle SevenClassic = new SkinStyle("Seven Classic");
        public static readonly SkinStyle Office2010Blue = new SkinStyle("Office 2010 Blue");
        public static readonly SkinStyle Office2010Black = new SkinStyle("Office 2010 Black");
        public static readonly SkinStyle Office2010Silver = new SkinStyle("Office 2010 Silver");
        public static readonly SkinStyle Office2013 = new SkinStyle("Office 2013");
        public static readonly SkinStyle Office2013DarkGray = new SkinStyle("Office 2013 Dark Gray");
        public static readonly SkinStyle Office2013LightGray = new SkinStyle("Office 2013 Light Gray");
        public static readonly SkinStyle VisualStudio2013Blue = new SkinStyle("Visual Studio 2013 Blue");
        public static readonly SkinStyle VisualStudio2013Light = new SkinStyle("Visual Studio 2013 Light");
        public static readonly SkinStyle VisualStudio2013Dark = new SkinStyle("Visual Studio 2013 Dark");
        public static readonly SkinStyle Office2016Colorful= new SkinStyle("Office 2016 Colorful");
        public static readonly SkinStyle Office2016Dark = new SkinStyle("Office 2016 Dark");
        public static readonly SkinStyle Office2016Black= new SkinStyle("Office 2016 Black");
        /// <summary>
        /// Bezier converts to "The Bezier", and the Bezier palette class passes this instance for
        /// each of its palettes.
        /// </summary>
        public static readonly SkinStyle Bezier = new SkinStyle("The Bezier");
        /// <summary>
        /// Basic, Bezier and Office2019Colorful are the styles used by the palette classes of the
        /// same names.
        /// </summary>
        public static readonly SkinStyle Basic = new SkinStyle("Basic");
        /// <summary>
        /// Office2019Black and Office2019White below also get owner palettes created in
        /// SkinSvgPalette.
        /// </summary>
        public static readonly SkinStyle Office2019Colorful = new SkinStyle("Office 2019 Colorful");
        public static readonly SkinStyle Office2019Black = new SkinStyle("Office 2019 Black");
        public static readonly SkinStyle Office2019White = new SkinStyle("Office 2019 White");
        public static readonly SkinStyle Office2019DarkGray = new SkinStyle("Office 2019 Dark Gray");
        public static readonly SkinStyle Coffee = new SkinStyle("Coffee");
        public static readonly SkinStyle Blueprint = new SkinStyle("Blueprint");
        public static readonly SkinStyle Darkroom = new SkinStyle("Darkroom");
        public static readonly SkinStyle Blue = new SkinStyle("Blue");
        public static readonly SkinStyle Office2007Pink = new SkinStyle("Office 2007 Pink");
        public static readonly SkinStyle Office2007Green = new SkinStyle("Office 2007 Green");
        public static readonly SkinStyle Office2007Silver = new SkinStyle("Office 2007 Silver");
        public static readonly SkinStyle Office2007Black = new SkinStyle("Office 2007 Black");
        public static readonly SkinStyle Office2007Blue = new SkinStyle("Office 2007 Blue");
        public static readonly SkinStyle Black = new SkinStyle("Black");
        /// <summary>
        /// iMaginary keeps its lower-case first letter in both the identifier and the name.
        /// </summary>
        public static readonly SkinStyle iMaginary = new SkinStyle("iMaginary");
        public static readonly SkinStyle Lilian = new SkinStyle("Lilian");
        public static readonly SkinStyle MoneyTwins = new SkinStyle("Money Twins");
        public static readonly SkinStyle Caramel = new SkinStyle("Caramel");
        public static readonly SkinStyle Whiteprint = new SkinStyle("Whiteprint");
        public static readonly SkinStyle TheAsphaltWorld = new SkinStyle("The Asphalt World");
        public static readonly SkinStyle SharpPlus = new SkinStyle("Sharp Plus");
        public static readonly SkinStyle Sharp = new SkinStyle("Sharp");
        public static readonly SkinStyle LiquidSky = new SkinStyle("Liquid Sky");
        public static readonly SkinStyle LondonLiquidSky = new SkinStyle("London Liquid Sky");
        public static readonly SkinStyle GlassOceans = new SkinStyle("Glass Oceans");
        public static readonly SkinStyle Stardust = new SkinStyle("Stardust");
        public static readonly SkinStyle Xmas2008Blue = new SkinStyle("Xmas 2008 Blue");
        public static readonly SkinStyle Valentine = new SkinStyle("Valentine");
        public static readonly SkinStyle MetropolisDark = new SkinStyle("Metropolis Dark");
        public static readonly SkinStyle McSkin = new SkinStyle("McSkin");
        public static readonly SkinStyle Pumpkin = new SkinStyle("Pumpkin");
        public static readonly SkinStyle DarkSide = new SkinStyle("Dark Side");
        public static readonly SkinStyle Springtime = new SkinStyle("Springtime");
        public static readonly SkinStyle Foggy = new SkinStyle("Foggy");
        public static readonly SkinStyle HighContrast = new SkinStyle("High Contrast");
        public static readonly SkinStyle Seven = new SkinStyle("Seven");
        public static readonly SkinStyle Summer2008 = new SkinStyle("Summer 2008");
        public static readonly SkinStyle Metropolis = new SkinStyle("Metropolis");

        /// <summary>
        /// Display name returned by the string conversion; fixed at construction.
        /// </summary>
        readonly string name;

        /// <summary>
        /// Stores the name as given, with no check for null or duplicates.
        /// </summary>
        internal SkinStyle(string name) {
            this.name = name;
        }
        /// <summary>
        /// Returns the stored name, so SkinStyle.Bezier becomes "The Bezier". Converting a null
        /// reference throws NullReferenceException.
        /// </summary>
        public static implicit operator string(SkinStyle skinName) {
            return skinName.name;
        }
    }
}
