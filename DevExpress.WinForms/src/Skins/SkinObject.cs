/*
 * Holds a fixed catalogue of built-in skins and answers lookups against it by skin name. Each
 * SkinObject records a skin's name, type, category, appearance type and sort order.
 * SkinCollectionHelper walks the OrderedSkins array to classify names and returns fallback values
 * for names not in it. Icon lookups try an SVG collection first, then fall back to bitmap strips
 * indexed by a skin's position in OrderedSkins plus one, with index 0 reserved for unknown names.
 * The icon collections are loaded lazily from embedded resources once per thread.
 */
using System;
using System.Collections;
using System.Reflection;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Svg;
using DevExpress.LookAndFeel;
using System.Drawing;
using DevExpress.Utils.Design;
using System.ComponentModel;
namespace DevExpress.Skins {
	/// <summary>
	/// Read-only descriptor of one skin; all of its values are fixed at construction.
	/// </summary>
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class SkinObject {
		string name;
		SkinType type;
		int order;
		SkinAppearanceType appearanceType;
		SkinCategory skinCategory;
		/// <summary>
		/// Without an order the skin gets -1, the same value GetSkinOrder returns for unknown
		/// names. Without an appearance type it gets Default.
		/// </summary>
		public SkinObject(string name, SkinType type, SkinCategory skinCategory) : this(name, type, skinCategory, -1) { }
		public SkinObject(string name, SkinType type, SkinCategory skinCategory, SkinAppearanceType appearanceType) : this(name, type, skinCategory, appearanceType, -1) { }
		public SkinObject(string name, SkinType type, SkinCategory skinCategory, int order) : this(name, type, skinCategory, SkinAppearanceType.Default, order) { }
		public SkinObject(string name, SkinType type, SkinCategory skinCategory, SkinAppearanceType appearanceType, int order) {
			this.name = name;
			this.type = type;
			this.order = order;
			this.appearanceType = appearanceType;
			this.skinCategory = skinCategory;
		}
		public string SkinName { get { return name; } }
		public SkinType SkinType { get { return type; } }
		public int Order { get { return order; } }
		public SkinAppearanceType AppearanceType { get { return appearanceType; } }
		public SkinCategory SkinCategory { get { return skinCategory; } }
		/// <summary>
		/// Computed on each read from the category through GetDisplayName, so categories without a
		/// label show their enum member name.
		/// </summary>
		public string DisplayCategory { get { return skinCategory.GetDisplayName(); } }
	}
	public static class SkinCollectionHelper {
		/// <summary>
		/// ThreadStatic gives each thread its own icon collections, each loaded the first time that
		/// thread reads the matching property.
		/// </summary>
		[ThreadStatic]
		static DevExpress.Utils.ImageCollection skinIconsSmall = null;
		[ThreadStatic]
		static DevExpress.Utils.ImageCollection skinIconsLarge = null;
		[ThreadStatic]
		static SvgImageCollection svgSkinIcons = null;
		/// <summary>
		/// Position in this array sets a skin's bitmap icon index (position plus one) through
		/// SkinIconNames, so inserting or reordering entries shifts which icon a skin gets. Order
		/// is a separate sort key and is not unique across the table. The seasonal skins use 0 to
		/// 4, the vector skins use 0 to 5, and entries built without an order carry -1.
		/// </summary>
		public static SkinObject[] OrderedSkins = new SkinObject[] { 
			new SkinObject(SkinStyle.DevExpress, SkinType.Standard, SkinCategory.Default, 7),
			new SkinObject(SkinStyle.Caramel, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.MoneyTwins, SkinType.Bonus, SkinCategory.Thematic),
			new SkinObject(SkinStyle.DevExpressDark, SkinType.Standard, SkinCategory.Default, SkinAppearanceType.Gray, 8),
			new SkinObject(SkinStyle.iMaginary, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.Lilian, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.Black, SkinType.Bonus, SkinCategory.Thematic, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.Blue, SkinType.Bonus, SkinCategory.Thematic),
			new SkinObject(SkinStyle.Office2010Blue, SkinType.Standard, SkinCategory.PreviousOfficeSkins, 15),
			new SkinObject(SkinStyle.Office2010Black, SkinType.Standard, SkinCategory.PreviousOfficeSkins, SkinAppearanceType.Gray, 16),
			new SkinObject(SkinStyle.Office2010Silver, SkinType.Standard, SkinCategory.PreviousOfficeSkins, 17),
			new SkinObject(SkinStyle.Office2007Blue, SkinType.Bonus, SkinCategory.PreviousOfficeSkins),
			new SkinObject(SkinStyle.Office2007Black, SkinType.Bonus, SkinCategory.PreviousOfficeSkins, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.Office2007Silver, SkinType.Bonus, SkinCategory.PreviousOfficeSkins),
			new SkinObject(SkinStyle.Office2007Green, SkinType.Bonus, SkinCategory.PreviousOfficeSkins),
			new SkinObject(SkinStyle.Office2007Pink, SkinType.Bonus, SkinCategory.PreviousOfficeSkins),
			new SkinObject(SkinStyle.Seven, SkinType.Bonus, SkinCategory.Thematic),
			new SkinObject(SkinStyle.SevenClassic, SkinType.Standard, SkinCategory.Thematic, 21),
			new SkinObject(SkinStyle.Darkroom, SkinType.Bonus, SkinCategory.Thematic, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.McSkin, SkinType.Theme, SkinCategory.Thematic, 5),
			new SkinObject(SkinStyle.Sharp, SkinType.Bonus, SkinCategory.RetroFlat, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.SharpPlus, SkinType.Bonus, SkinCategory.RetroFlat, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.Foggy, SkinType.Bonus, SkinCategory.RetroFlat),
			new SkinObject(SkinStyle.DarkSide, SkinType.Bonus, SkinCategory.Retro3D, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.Xmas2008Blue, SkinType.Theme, SkinCategory.Seasonal, 4),
			new SkinObject(SkinStyle.Springtime, SkinType.Theme, SkinCategory.Seasonal, 1),
			new SkinObject(SkinStyle.Summer2008, SkinType.Theme, SkinCategory.Seasonal, 2),
			new SkinObject(SkinStyle.Pumpkin, SkinType.Theme, SkinCategory.Seasonal, 0),
			new SkinObject(SkinStyle.Valentine, SkinType.Theme, SkinCategory.Seasonal, 3),
			new SkinObject(SkinStyle.Stardust, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.Coffee, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.GlassOceans, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.HighContrast, SkinType.Bonus, SkinCategory.ThematicFlat, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.LiquidSky, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.LondonLiquidSky, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.TheAsphaltWorld, SkinType.Bonus, SkinCategory.Retro3D),
			new SkinObject(SkinStyle.Blueprint, SkinType.Theme, SkinCategory.ThematicFlat),
			new SkinObject(SkinStyle.Whiteprint, SkinType.Theme, SkinCategory.ThematicFlat),
			new SkinObject(SkinStyle.VisualStudio2010, SkinType.Standard, SkinCategory.VisualStudio, 22),
			new SkinObject(SkinStyle.Metropolis, SkinType.Bonus, SkinCategory.ThematicFlat),
			new SkinObject(SkinStyle.MetropolisDark, SkinType.Bonus, SkinCategory.ThematicFlat, SkinAppearanceType.Gray),
			new SkinObject(SkinStyle.Office2013, SkinType.Standard, SkinCategory.LatestOfficeSkins, SkinAppearanceType.Office2013, 12),
			new SkinObject(SkinStyle.Office2013DarkGray, SkinType.Standard, SkinCategory.LatestOfficeSkins, SkinAppearanceType.Office2013, 13),
			new SkinObject(SkinStyle.Office2013LightGray, SkinType.Standard, SkinCategory.LatestOfficeSkins, SkinAppearanceType.Office2013, 14),
			new SkinObject(SkinStyle.VisualStudio2013Blue, SkinType.Standard, SkinCategory.VisualStudio, SkinAppearanceType.Office2013, 18),
			new SkinObject(SkinStyle.VisualStudio2013Dark, SkinType.Standard, SkinCategory.VisualStudio, SkinAppearanceType.Gray, 19),
			new SkinObject(SkinStyle.VisualStudio2013Light, SkinType.Standard, SkinCategory.VisualStudio, SkinAppearanceType.Office2013, 20),
			new SkinObject(SkinStyle.Office2016Colorful, SkinType.Standard, SkinCategory.LatestOfficeSkins, SkinAppearanceType.Office2013, 9),
			new SkinObject(SkinStyle.Office2016Dark, SkinType.Standard, SkinCategory.LatestOfficeSkins, SkinAppearanceType.Office2013, 10),
			new SkinObject(SkinStyle.Office2016Black, SkinType.Standard, SkinCategory.LatestOfficeSkins, SkinAppearanceType.Office2013, 11),
			new SkinObject(SkinStyle.Basic, SkinType.Standard, SkinCategory.SVG, SkinAppearanceType.Default, 0),
			new SkinObject(SkinStyle.Bezier, SkinType.Standard, SkinCategory.SVG, SkinAppearanceType.Default, 1),
			new SkinObject(SkinStyle.Office2019Colorful, SkinType.Standard, SkinCategory.SVG, SkinAppearanceType.Default, 2),
			new SkinObject(SkinStyle.Office2019Black, SkinType.Standard, SkinCategory.SVG, SkinAppearanceType.Default, 3),
			new SkinObject(SkinStyle.Office2019White, SkinType.Standard, SkinCategory.SVG, SkinAppearanceType.Default, 4),
			new SkinObject(SkinStyle.Office2019DarkGray, SkinType.Standard, SkinCategory.SVG, SkinAppearanceType.Default, 5)
		};
		static ArrayList skinIconNames = null;
		/// <summary>
		/// Index 0 holds an empty string, and each skin follows at its array position plus one. For
		/// example, DevExpress, first in OrderedSkins, is index 1 and Caramel is 2. The list is
		/// built on first read and not rebuilt afterwards.
		/// </summary>
		static ArrayList SkinIconNames {
			get {
				if(skinIconNames == null) {
					skinIconNames = new ArrayList();
					skinIconNames.Add(string.Empty);
					foreach(SkinObject obj in OrderedSkins) {
						skinIconNames.Add(obj.SkinName);
					}
				}
				return skinIconNames;
			}
		}
		const int SvgSkinsCount = 6;
		/// <summary>
		/// Both name and type must match, so a name listed under another type returns false.
		/// </summary>
		static bool ContainsName(string name, SkinType type) {
			foreach(SkinObject obj in OrderedSkins) {
				if(obj.SkinName == name && obj.SkinType == type)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the first entry whose name matches exactly and case-sensitively, or null.
		/// </summary>
		static SkinObject GetSkinObject(string name) {
			foreach(SkinObject obj in OrderedSkins) {
				if(obj.SkinName == name)
					return obj;
			}
			return null;
		}
		/// <summary>
		/// Any name not in OrderedSkins counts as custom, including null and the empty string.
		/// </summary>
		public static bool IsCustomSkin(string name) {
			foreach(SkinObject obj in OrderedSkins) {
				if(obj.SkinName == name)
					return false;
			}
			return true;
		}
		public static bool IsBonusSkin(string name) {
			return ContainsName(name, SkinType.Bonus);		
		}
		public static bool IsStandardSkins(string name) {
			return ContainsName(name, SkinType.Standard);
		}
		public static bool IsThemeSkin(string name) {
			return ContainsName(name, SkinType.Theme);
		}
		/// <summary>
		/// Unknown names yield -1 here, Custom from GetSkinCategory and None from
		/// GetSkinAppearanceType.
		/// </summary>
		public static int GetSkinOrder(string name) {
			SkinObject obj = GetSkinObject(name);
			if(obj == null)
				return -1;
			return obj.Order;
		}
		public static SkinCategory GetSkinCategory(string name) {
			SkinObject obj = GetSkinObject(name);
			if(obj == null)
				return SkinCategory.Custom;
			return obj.SkinCategory;
		}
		public static SkinAppearanceType GetSkinAppearanceType(string name) {
			SkinObject obj = GetSkinObject(name);
			if(obj == null)
				return SkinAppearanceType.None;
			return obj.AppearanceType;
		}
		public static ImageCollection SkinIconsSmall {
			get {
				if(skinIconsSmall == null) {
					skinIconsSmall = ImageHelper.CreateImageCollectionFromResources("DevExpress.Utils.Skins.Skins_Icons_16x16.png", typeof(SkinCollectionHelper).Assembly, new Size(16, 16), Color.Empty);
				}
				return skinIconsSmall;
			}
		}
		public static ImageCollection SkinIconsLarge {
			get {
				if(skinIconsLarge == null) {
					skinIconsLarge = ImageHelper.CreateImageCollectionFromResources("DevExpress.Utils.Skins.Skins_Icons_48x48.png", typeof(SkinCollectionHelper).Assembly, new Size(48, 48), Color.Empty);
				}
				return skinIconsLarge;
			}
		}
		public static SvgImageCollection SvgSkinIcons {
			get {
				if(svgSkinIcons == null)
					svgSkinIcons = SvgImageCollection.FromResources("DevExpress.Utils.Skins.SvgSkinIcons", typeof(SkinCollectionHelper).Assembly);
				return svgSkinIcons;
			}
		}
		/// <summary>
		/// Falls back to index 0 when the position lies past the end of the small icon strip, so
		/// skins without a bitmap share the unknown-name icon. The small strip's count also bounds
		/// indexes used with the large strip.
		/// </summary>
		static int GetImageIndexBySkinName(string name) {
			int index = GetSkinIndexByName(name);
			if(index >= SkinIconsSmall.Images.Count)
				index = 0;
			return index;
		}
		/// <summary>
		/// Scans with Equals on the stored string, so matching is exact. A null name, an unknown
		/// name and the empty string itself all give 0.
		/// </summary>
		public static int GetSkinIndexByName(string name) {
			for(int i = 0; i < SkinIconNames.Count; i++)
				if(SkinIconNames[i].Equals(name))
					return i;
			return 0;
		}
		/// <summary>
		/// When the SVG collection has no icon under this name, names without a bitmap index
		/// (unknown ones, or those past the strip) get the CustomSkin icon. A known skin with a
		/// bitmap icon gets null.
		/// </summary>
		public static SvgImage GetSvgSkinIcon(string name) {
			var icon = SvgSkinIcons[name];
			if(icon != null)
				return icon;
			if(GetImageIndexBySkinName(name) == 0)
				return SvgSkinIcons["CustomSkin"];
			return icon;
		}
		/// <summary>
		/// Vector icons take precedence. The requested size maps to 48x48 for Large and 16x16 for
		/// any other value, and the provider is passed on to render the SVG.
		/// </summary>
		public static Image GetSkinIcon(string name, SkinIconsSize size, ISvgPaletteProvider provider) {
			if(SvgSkinIcons.ContainsKey(name)) {
				var imgSize = size == SkinIconsSize.Large ? new Size(48, 48) : new Size(16, 16);
				return SvgSkinIcons.GetImage(name, provider, imgSize);
			}
			int imageIndex = GetImageIndexBySkinName(name);
			return (size == SkinIconsSize.Large) ? SkinIconsLarge.Images[imageIndex] : SkinIconsSmall.Images[imageIndex];
		}
		/// <summary>
		/// Same lookup as the overload above, but SVG icons are rendered without a palette
		/// provider.
		/// </summary>
		public static Image GetSkinIcon(string name, SkinIconsSize size) {
			if(SvgSkinIcons.ContainsKey(name)) {
				var imgSize = size == SkinIconsSize.Large ? new Size(48, 48) : new Size(16, 16);
				return SvgSkinIcons.GetImage(name, imgSize);
			}
			int imageIndex = GetImageIndexBySkinName(name);
			return (size == SkinIconsSize.Large) ? SkinIconsLarge.Images[imageIndex] : SkinIconsSmall.Images[imageIndex];
		}
	}
}
