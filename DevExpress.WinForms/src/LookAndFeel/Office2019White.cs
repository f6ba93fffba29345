/*
 * Defines the Office2019White palette owner, matching the black variant in structure. It is a
 * general palette for this skin style and also exposes seven named palettes as public readonly
 * fields. At construction it reflects over its own fields and gathers those palettes into
 * PaletteSet, so the set follows the declared fields with no hand-kept list.
 */
namespace DevExpress.LookAndFeel {
    using System.Collections.Generic;
    using System.Reflection;

    using DevExpress.Skins;

    public class Office2019White : SkinSvgPalette, IOwnerSkinSvgPalette {
        /// <summary>
        /// These initializers complete before the base constructor runs, so reflection in the
        /// constructor sees non-null values.
        /// </summary>
        public readonly SkinSvgPalette Default = new SkinSvgPalette(DevExpress.Skins.Skin.DefaultSkinPaletteName, DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Forest = new SkinSvgPalette("Forest", DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Plum = new SkinSvgPalette("Plum", DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Amber = new SkinSvgPalette("Amber", DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Pine = new SkinSvgPalette("Pine", DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Yale = new SkinSvgPalette("Yale", DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);
        /// <summary>
        /// The display name contains a space, unlike the field name.
        /// </summary>
        public readonly SkinSvgPalette FireBrick = new SkinSvgPalette("Fire Brick", DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General);

        public Dictionary<string, SkinSvgPalette> PaletteSet { get; private set; }

        internal Office2019White(string name)
            : base(name, DevExpress.LookAndFeel.SkinStyle.Office2019White, SkinSvgPaletteCategory.General) {
            PaletteSet = new Dictionary<string, SkinSvgPalette>();
            // The parameterless GetFields covers public instance and static fields, in no
            // guaranteed order.
            var fields = GetType().GetFields();
            foreach (var field in fields) {
                // The exact type comparison excludes fields typed as subclasses or as other types.
                if (field.FieldType == typeof(SkinSvgPalette) && field.IsPublic) {
                    var palette = field.GetValue(this) as SkinSvgPalette;
                    // A duplicate key makes Add throw, which aborts construction.
                    PaletteSet.Add(palette, palette);
                }
            }
        }
    }
}
