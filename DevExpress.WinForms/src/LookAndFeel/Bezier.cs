/*
 * Declares the palettes of the Bezier skin style and collects them into a dictionary keyed by
 * palette name. Each palette is tagged with one category: General, Light, Dark, Inspired or
 * Accessibility. The owner object is itself a SkinSvgPalette carrying the name it is given, and
 * SkinSvgPalette.Bezier holds the shared instance. Registration is reflective: the constructor
 * scans the public fields of the runtime type, so a new palette needs only a new SkinSvgPalette
 * field here.
 */
#region using
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Skins;
#endregion
#pragma warning disable 1591

namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// Implements IOwnerSkinSvgPalette through PaletteSet. The owner object is not added to its own
    /// set, because only fields are scanned.
    /// </summary>
    public class Bezier : SkinSvgPalette, IOwnerSkinSvgPalette
    {
        /// <summary>
        /// Default uses the shared default palette name rather than a literal, so its key in
        /// PaletteSet is whatever Skin.DefaultSkinPaletteName holds.
        /// </summary>
        public readonly SkinSvgPalette Default = new SkinSvgPalette(Skin.DefaultSkinPaletteName, DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.General);
        /// <summary>
        /// Categories do not follow field order. Art House is General, while the fields below
        /// switch back and forth between Light and Dark, so filter by CategoryName rather than by
        /// position.
        /// </summary>
        public readonly SkinSvgPalette ArtHouse = new SkinSvgPalette("Art House", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette LeafRustle = new SkinSvgPalette("Leaf Rustle", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette NeonLollipop = new SkinSvgPalette("Neon Lollipop", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette Tokyo = new SkinSvgPalette("Tokyo", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette Fireball = new SkinSvgPalette("Fireball", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette Crambe = new SkinSvgPalette("Crambe", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette Grasshopper = new SkinSvgPalette("Grasshopper", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette CherryInk = new SkinSvgPalette("Cherry Ink", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette Starshine = new SkinSvgPalette("Starshine", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        /// <summary>
        /// Keys are display names, not field names: BW keeps its name, while DarkTurquoise is
        /// stored as "Dark Turquoise".
        /// </summary>
        public readonly SkinSvgPalette BW = new SkinSvgPalette("BW", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette DarkTurquoise = new SkinSvgPalette("Dark Turquoise", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette Prometheus = new SkinSvgPalette("Prometheus", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette GhostShark = new SkinSvgPalette("Ghost Shark", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette BlueVelvet = new SkinSvgPalette("Blue Velvet", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette NorwegianWood = new SkinSvgPalette("Norwegian Wood", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette DateFruit = new SkinSvgPalette("Date Fruit", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette MilkSnake = new SkinSvgPalette("Milk Snake", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette Dragonfly = new SkinSvgPalette("Dragonfly", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette MercuryIce = new SkinSvgPalette("Mercury Ice", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette PlasticSpace = new SkinSvgPalette("Plastic Space", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette GloomGloom = new SkinSvgPalette("Gloom Gloom", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette Volcano = new SkinSvgPalette("Volcano", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette Aquarelle = new SkinSvgPalette("Aquarelle", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        /// <summary>
        /// Oxygen3 is keyed "Oxygen 3", with a space, so a lookup by the field identifier would
        /// miss it.
        /// </summary>
        public readonly SkinSvgPalette Oxygen3 = new SkinSvgPalette("Oxygen 3", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette MorayEel = new SkinSvgPalette("Moray Eel", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette WitchRave = new SkinSvgPalette("Witch Rave", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        public readonly SkinSvgPalette BlackberryShake = new SkinSvgPalette("Blackberry Shake", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette Vacuum = new SkinSvgPalette("Vacuum", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Light);
        public readonly SkinSvgPalette Nebula = new SkinSvgPalette("Nebula", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Dark);
        /// <summary>
        /// The four Office palettes form the Inspired group together with the VS palettes further
        /// down.
        /// </summary>
        public readonly SkinSvgPalette OfficeColorful = new SkinSvgPalette("Office Colorful", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        public readonly SkinSvgPalette OfficeBlack = new SkinSvgPalette("Office Black", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        public readonly SkinSvgPalette OfficeWhite = new SkinSvgPalette("Office White", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        public readonly SkinSvgPalette OfficeDarkGray = new SkinSvgPalette("Office Dark Gray", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        /// <summary>
        /// The two high-contrast palettes are the only Accessibility entries in this set.
        /// </summary>
        public readonly SkinSvgPalette HighContrastWhite = new SkinSvgPalette("High Contrast White", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Accessibility);
        public readonly SkinSvgPalette HighContrastBlack = new SkinSvgPalette("High Contrast Black", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Accessibility);
        public readonly SkinSvgPalette VSLight = new SkinSvgPalette("VS Light", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        public readonly SkinSvgPalette VSBlue = new SkinSvgPalette("VS Blue", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        public readonly SkinSvgPalette VSDark = new SkinSvgPalette("VS Dark", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        /// <summary>
        /// Twenty and Twenty Gold are back in the General category, placed between the Inspired VS
        /// palettes.
        /// </summary>
        public readonly SkinSvgPalette Twenty = new SkinSvgPalette("Twenty", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette TwentyGold = new SkinSvgPalette("Twenty Gold", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.General);
        /// <summary>
        /// VS2019Blue is keyed "VS 2019 Blue". It is the 42nd palette field, so PaletteSet holds 42
        /// entries when every name is distinct.
        /// </summary>
        public readonly SkinSvgPalette VS2019Blue = new SkinSvgPalette("VS 2019 Blue", DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.Inspired);
        /// <summary>
        /// The base constructor gives the owner palette the Bezier style and the General category,
        /// whatever name is passed.
        /// </summary>
        internal Bezier(string name) : base(name, DevExpress.LookAndFeel.SkinStyle.Bezier, SkinSvgPaletteCategory.General)
        {
            this.PaletteSet = new Dictionary<string, SkinSvgPalette>();
            // GetFields() returns the public fields, including each palette field above. Field
            // initializers run before this body, so every value read here is already constructed.
            foreach (FieldInfo fi in this.GetType().GetFields())
            {
                // The exact type check keeps only fields declared as SkinSvgPalette and skips
                // fields typed as a derived palette class.
                if (fi.FieldType == typeof(SkinSvgPalette) && fi.IsPublic)
                {
                    var skinPalette = (SkinSvgPalette)fi.GetValue(this);
                    // The palette converts implicitly to its name for the key. Dictionary.Add
                    // throws ArgumentException on a repeated name, so two fields with the same
                    // display string make construction fail.
                    PaletteSet.Add(skinPalette, skinPalette);
                }
            }
        }
        /// <summary>
        /// Assigned once in the constructor, but the dictionary itself stays mutable through this
        /// getter.
        /// </summary>
        public Dictionary<string, SkinSvgPalette> PaletteSet { get; }
    }
}
