/*
 * Groups the SVG palettes of the Basic skin style under one owner palette and exposes them as a
 * dictionary keyed by palette name. Each public readonly SkinSvgPalette field declares one
 * palette, and the constructor finds these fields by reflection, so adding a field is enough to
 * register a palette.
 */
#region using
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Skins;
#endregion
#pragma warning disable 1591

namespace DevExpress.LookAndFeel
{
    public class Basic : SkinSvgPalette, IOwnerSkinSvgPalette
    {
        public readonly SkinSvgPalette Default = new SkinSvgPalette(Skin.DefaultSkinPaletteName, DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette PineLight = new SkinSvgPalette("Pine Light", DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette VioletLight = new SkinSvgPalette("Violet Light", DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette BlueDark = new SkinSvgPalette("Blue Dark", DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette PineDark = new SkinSvgPalette("Pine Dark", DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General);
        public readonly SkinSvgPalette VioletDark = new SkinSvgPalette("Violet Dark", DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General);
        /// <summary>
        /// Field initializers have already run when this body executes, so each field read here
        /// holds a constructed palette. Keys come from the implicit string conversion, so PineDark
        /// is stored under "Pine Dark". Dictionary.Add throws if two fields share a name.
        /// </summary>
        internal Basic(string name) : base(name, DevExpress.LookAndFeel.SkinStyle.Basic, SkinSvgPaletteCategory.General)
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
        public Dictionary<string, SkinSvgPalette> PaletteSet { get; }
    }
}
