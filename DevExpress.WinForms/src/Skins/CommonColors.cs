/*
 * Maps skin color names to Windows system colors and back, and resolves indicator colors
 * (information, warning, critical, question) from the current skin. Two arrays pair each
 * KnownColor with a skin color name by index, and a Hashtable built on first use inverts that
 * pairing for KnownColor lookups. Names prefixed with "$" are indicator colors: they are matched
 * case-insensitively against a separate list and resolved through CommonSkins, with a fixed
 * fallback color when the skin defines none.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using DevExpress.Skins.Info;
namespace DevExpress.Skins {
	public class CommonColors {
		public static readonly string ReadOnly = "ReadOnly";
		public static readonly string Control = "Control";
		public static readonly string ControlText = "ControlText";
		public static readonly string DisabledControl = "DisabledControl";
		public static readonly string DisabledText = "DisabledText";
		public static readonly string Window = "Window";
		public static readonly string WindowText = "WindowText";
		public static readonly string Highlight = "Highlight";
		public static readonly string HighlightText = "HighlightText";
		public static readonly string Info = "Info";
		public static readonly string InfoText = "InfoText";
		public static readonly string Menu = "Menu";
		public static readonly string MenuText = "MenuText";
		public static readonly string HideSelection = "HideSelection";
		public static readonly string HighlightSearch = "HighlightSearch";
		public static readonly string InactiveCaptionText = "InactiveCaptionText";
		public static readonly string HighlightSearchText = "HighlightSearchText";
		/// <summary>
		/// Paired by index with ColorNames, so both arrays must keep the same length and order. For
		/// example, index 2 pairs KnownColor.ControlDark with DisabledControl, and index 14 pairs
		/// ControlLight with ReadOnly.
		/// </summary>
		private static readonly KnownColor[] Colors = new KnownColor[] {
																		   KnownColor.Control, KnownColor.ControlText, KnownColor.ControlDark, KnownColor.GrayText,
																		   KnownColor.Window, KnownColor.WindowText, KnownColor.Highlight, KnownColor.HighlightText,
																		   KnownColor.Info, KnownColor.InfoText, KnownColor.Menu, KnownColor.MenuText, KnownColor.InactiveCaption,
																		   KnownColor.InactiveCaptionText, KnownColor.ControlLight
																	   };
		private static readonly string[] ColorNames = new string[] {
																	   Control, ControlText, DisabledControl, DisabledText,
																	   Window, WindowText, Highlight, HighlightText, Info, InfoText, Menu, MenuText, HideSelection,
																	   InactiveCaptionText, ReadOnly
																   };
		/// <summary>
		/// Indicator color names, matched case-insensitively; they resolve through the skin's color
		/// table rather than through KnownColor.
		/// </summary>
		private static readonly string[] IndicatorColorNames = new string[] {
																				CommonSkins.SkinInformationColor,
																				CommonSkins.SkinCriticalColor,
																				CommonSkins.SkinCriticalColor2,
																				CommonSkins.SkinWarningColor,
																				CommonSkins.SkinQuestionColor
																			};
		public static string[] GetSystemColorNames() { return ColorNames; }
		static Hashtable colorMapTable = null;
		/// <summary>
		/// Built on first access by inverting the two paired arrays, keyed by KnownColor with the
		/// skin name as value; building it increments SkinCounters.CreateHashtable once.
		/// </summary>
		protected static Hashtable ColorMapTable {
			get {
				if(colorMapTable == null) {
					string[] sysColorNames = GetSystemColorNames();
					colorMapTable = new Hashtable();
					SkinCounters.CreateHashtable ++;
					for(int i = 0; i < Colors.Length; i++) {
						colorMapTable[Colors[i]] = sysColorNames[i];
					}
				}
				return colorMapTable;
			}
		}
		/// <summary>
		/// Exact, case-sensitive lookup into ColorNames, where the index picks the KnownColor. For
		/// example, "Highlight" sits at index 6 and yields KnownColor.Highlight, while an unlisted
		/// name yields Color.Empty.
		/// </summary>
		public static Color GetSystemColor(string name) {
			int i = Array.IndexOf(GetSystemColorNames(), name);
			if(i == -1) return Color.Empty;
			return Color.FromKnownColor(Colors[i]);
		}
		/// <summary>
		/// A KnownColor absent from the table, such as KnownColor.Red, returns null when
		/// alwaysReturnColor is false and "Control" otherwise; GrayText returns "DisabledText".
		/// </summary>
		public static string GetSystemColorName(KnownColor color, bool alwaysReturnColor) {
			object colorName = ColorMapTable[color];
			if(colorName == null) return !alwaysReturnColor ? null : Control;
			return (string)colorName;
		}
		public static string GetSystemColorName(KnownColor color) {
			return GetSystemColorName(color, true);
		}
		/// <summary>
		/// Colors created from ARGB values are not known colors, so they return false before the
		/// table is consulted.
		/// </summary>
		public static bool IsSystemColor(Color color) {
			if(!color.IsKnownColor) return false;
			return ColorMapTable.Contains(color.ToKnownColor());
		}
		/// <summary>
		/// Colors outside both the system table and the indicator list fall back to "Control". A
		/// "$" name is returned without its prefix and keeps its original casing.
		/// </summary>
		public static string GetDXSystemColorName(Color color) {
			if(!IsDXSystemColor(color)) return Control;
			if(color.Name.StartsWith("$"))
				return color.Name.Substring(1);
			return GetSystemColorName(color.ToKnownColor());
		}
		public static bool IsDXSystemColor(Color color) {
			if(color.Name.StartsWith("$"))
				return IndicatorColorNames.Contains(color.Name.Substring(1), StringComparer.OrdinalIgnoreCase);
			return IsSystemColor(color);
		}
		/// <summary>
		/// System names are tried first. Otherwise one leading "$" is stripped and the rest is
		/// matched against the indicator names. A match is built by ColorCreator.Create from "$"
		/// plus the name and the skin's value, or Color.Empty when no provider is given.
		/// </summary>
		public static Color GetDXSystemColor(string name, ISkinProvider skinProvider = null) {
			if(ColorNames.Contains(name, StringComparer.OrdinalIgnoreCase)) return GetSystemColor(name);
			if(name.StartsWith("$"))
				name = name.Substring(1);
			if(IndicatorColorNames.Contains(name, StringComparer.OrdinalIgnoreCase))
				return ColorCreator.Create("$" + name, skinProvider == null ? Color.Empty : GetCommonPredefinedColor(skinProvider, name));
			return Color.Empty;
		}
		/// <summary>
		/// Matches bare names only, so a "$"-prefixed indicator name returns false here.
		/// </summary>
		public static bool IsDXSystemColorName(string name) {
			return ColorNames.Contains(name, StringComparer.OrdinalIgnoreCase) || IndicatorColorNames.Contains(name, StringComparer.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Each of these getters substitutes a fixed color (Green, Yellow, Red or Blue) only when
		/// the skin's value equals Color.Empty.
		/// </summary>
		public static Color GetInformationColor(ISkinProvider skinProvider = null) {
			Color color = GetCommonPredefinedColor(skinProvider, CommonSkins.SkinInformationColor);
			return (color == Color.Empty ? Color.Green : color);
		}
		public static Color GetWarningColor(ISkinProvider skinProvider = null) {
			Color color = GetCommonPredefinedColor(skinProvider, CommonSkins.SkinWarningColor);
			return (color == Color.Empty ? Color.Yellow : color);
		}
		public static Color GetCriticalColor(ISkinProvider skinProvider = null) {
			Color color = GetCommonPredefinedColor(skinProvider, CommonSkins.SkinCriticalColor);
			return (color == Color.Empty ? Color.Red : color);
		}
		/// <summary>
		/// When the skin lacks the second critical color, this falls back to the critical color,
		/// which itself falls back to Red.
		/// </summary>
		public static Color GetCriticalColor2(ISkinProvider skinProvider) {
			Skin skin = CommonSkins.GetSkin(skinProvider);
			return skin.Colors.GetColor(CommonSkins.SkinCriticalColor2, GetCriticalColor(skinProvider));
		}
		public static Color GetQuestionColor(ISkinProvider skinProvider = null) {
			Color color = GetCommonPredefinedColor(skinProvider, CommonSkins.SkinQuestionColor);
			return (color == Color.Empty ? Color.Blue : color);
		}
		static Color GetCommonPredefinedColor(ISkinProvider skinProvider, object colorName) {
			Skin skin = CommonSkins.GetSkin(skinProvider);
			Color clr = skin.Colors.GetColor(colorName);
			return clr;
		}
	}
}
