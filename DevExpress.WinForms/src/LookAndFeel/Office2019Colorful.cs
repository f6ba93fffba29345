/*
 * Declares the seven palettes of the Office 2019 Colorful skin style, all in the General category,
 * and registers them by name in PaletteSet. The constructor finds them by reflecting over the
 * public fields of type SkinSvgPalette, so a new palette needs only a new field.
 */
#region using
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Skins;
#endregion
#pragma warning disable 1591

namespace DevExpress.LookAndFeel
{
    public class Office2019Colorful : SkinSvgPalette, IOwnerSkinSvgPalette
    {
        public readonly SkinSvgPalette Default = new SkinSvgPalette(Skin.DefaultSkinPaletteName, DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Forest = new SkinSvgPalette("Forest", DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Plum = new SkinSvgPalette("Plum", DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Amber = new SkinSvgPalette("Amber", DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Pine = new SkinSvgPalette("Pine", DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette Yale = new SkinSvgPalette("Yale", DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        /// <summary>
        /// FireBrick is keyed "Fire Brick": keys are the palette names, not the field identifiers.
        /// </summary>
        public readonly SkinSvgPalette FireBrick = new SkinSvgPalette("Fire Brick", DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General);
        /// <summary>
        /// The passed name becomes the owner palette's own name, and
        /// SkinSvgPalette.Office2019Colorful passes the default palette name. Dictionary.Add in the
        /// loop throws on a repeated palette name.
        /// </summary>
        internal Office2019Colorful(string name) : base(name, DevExpress.LookAndFeel.SkinStyle.Office2019Colorful, SkinSvgPaletteCategory.General)
        {
            this.PaletteSet = new Dictionary<string, SkinSvgPalette>();
            foreach (FieldInfo fi in this.GetType().GetFields())
            {
                if (fi.FieldType == typeof(SkinSvgPalette) && fi.IsPublic)
                {
                    var skinPalette = (SkinSvgPalette)fi.GetValue(this);
                    PaletteSet.Add(skinPalette, skinPalette);
                }
            }
        }
        /// <summary>
        /// Assigned once in the constructor; the dictionary itself stays mutable.
        /// </summary>
        public Dictionary<string, SkinSvgPalette> PaletteSet { get; }
    }
}
