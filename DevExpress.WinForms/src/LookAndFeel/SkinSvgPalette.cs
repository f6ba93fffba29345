/*
 * Represents one named SVG palette of a skin style together with its category. It also holds
 * static owner palettes that group the palettes of five styles.
 */
#region using
using DevExpress.LookAndFeel;
using DevExpress.Skins;
#endregion
namespace DevExpress.LookAndFeel {
    public class SkinSvgPalette {
        readonly string nameCore;
        internal SkinSvgPalette(string name, SkinStyle skinStyle, SkinSvgPaletteCategory categoryName)
        {
            CategoryName = categoryName;
            this.nameCore = name;
            SkinStyle = skinStyle;
        }
        public SkinStyle SkinStyle { get; private set; }
        public SkinSvgPaletteCategory CategoryName { get; private set; }
        public static implicit operator string(SkinSvgPalette skinName) {
            return skinName.nameCore;
        }
        /// <summary>
        /// Static fields initialize in textual order when the type is first used. Each owner is
        /// built with the default palette name and fills its PaletteSet during construction.
        /// </summary>
        public static Bezier Bezier = new Bezier(Skin.DefaultSkinPaletteName);
        public static Basic DefaultSkin = new Basic(Skin.DefaultSkinPaletteName);
        public static Office2019Colorful Office2019Colorful = new Office2019Colorful(Skin.DefaultSkinPaletteName);
        public static Office2019Black Office2019Black = new Office2019Black(Skin.DefaultSkinPaletteName);
        public static Office2019White Office2019White = new Office2019White(Skin.DefaultSkinPaletteName);
    }
}
