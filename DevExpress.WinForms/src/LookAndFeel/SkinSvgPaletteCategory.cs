/*
 * Defines the five palette categories as shared named instances, used like a string enumeration:
 * each converts implicitly to its category name, so Dark becomes "Dark".
 */
namespace DevExpress.LookAndFeel
{
    /// <summary>
    /// Sealed and with an internal constructor, so no categories beyond these five are created
    /// outside this assembly. Equality is by reference.
    /// </summary>
    public sealed class SkinSvgPaletteCategory
    {
        readonly string category;
        public static readonly SkinSvgPaletteCategory General = new SkinSvgPaletteCategory("General");
        public static readonly SkinSvgPaletteCategory Inspired = new SkinSvgPaletteCategory("Inspired");
        public static readonly SkinSvgPaletteCategory Light = new SkinSvgPaletteCategory("Light");
        public static readonly SkinSvgPaletteCategory Dark = new SkinSvgPaletteCategory("Dark");
        public static readonly SkinSvgPaletteCategory Accessibility = new SkinSvgPaletteCategory("Accessibility");
        internal SkinSvgPaletteCategory(string category)
        {
            this.category = category;
        }
        public static implicit operator string(SkinSvgPaletteCategory skinSvgPaletteCategory)
        {
            return skinSvgPaletteCategory.category;
        }
    }
}
