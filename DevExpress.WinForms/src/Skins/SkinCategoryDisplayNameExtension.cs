/*
 * Maps skin categories to user-facing display names. Seven categories get hand-written labels, and
 * any other value falls back to the enum's ToString name.
 */
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.Skins {
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public static class SkinCategoryDisplayNameExtension {
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public static string GetDisplayName(this SkinCategory skinCategory) {
			switch(skinCategory) {
				case SkinCategory.SVG:
					return "Vector";
				case SkinCategory.LatestOfficeSkins:
					return "Latest Office skins";
				case SkinCategory.VisualStudio:
					return "Visual Studio";
				case SkinCategory.PreviousOfficeSkins:
					return "Previous Office skins";
				case SkinCategory.ThematicFlat:
					return "Thematic Flat";
				case SkinCategory.RetroFlat:
					return "Retro Flat";
				case SkinCategory.Retro3D:
					return "Retro 3D";
			}
			// Categories without a case, such as Default, Thematic, Seasonal or Custom, show their
			// member name unchanged.
			return skinCategory.ToString();
		}
	}
}
