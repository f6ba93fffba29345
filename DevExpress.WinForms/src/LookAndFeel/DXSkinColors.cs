/*
 * Provides named theme colors in three static groups: foreground, fill and icon. Each group is
 * backed by a dictionary built once in its static constructor and is exposed both as typed
 * properties and as an InnerColors list. GetDXSkinColor resolves a color name across the groups in
 * a fixed order (fore, then fill, then icon), trying an exact key before a case-insensitive scan
 * in each. Touching a group's dictionary runs that group's static constructor first, so a lookup
 * never sees an unbuilt dictionary.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using DevExpress.Skins;
#endregion
namespace DevExpress.LookAndFeel {
    public class DXSkinColors {
        /// <summary>
        /// Returns Color.Empty when no group has the name. For example, "warning" misses the exact
        /// ForeColors key, and the case-insensitive scan then returns the ForeColors Warning color.
        /// "warningfill" falls through ForeColors and matches FillColors "WarningFill". Because
        /// ForeColors is searched first, "Question" resolves to the foreground color.
        /// </summary>
        internal static System.Drawing.Color GetDXSkinColor(string name) {
            System.Drawing.Color color = Color.Empty;
            // On a miss, TryGetValue leaves color at default(Color), which equals Color.Empty, and
            // the Empty checks below test for that. A null name makes TryGetValue throw
            // ArgumentNullException.
            DXSkinColors.ForeColors.foreColorsDictionary.TryGetValue(name, out color);
            if(color == Color.Empty) {
                // The scan returns at the first case-insensitive match, and the fill and icon
                // groups are then not consulted.
                foreach(KeyValuePair<string, System.Drawing.Color> pair in DXSkinColors.ForeColors.foreColorsDictionary) {
                    if(String.Equals(name, pair.Key, StringComparison.InvariantCultureIgnoreCase)) {
                        return pair.Value;
                    }
                }
            }
            // Entered with an empty color only when ForeColors had neither an exact nor a
            // case-insensitive match.
            if(color == Color.Empty) {
                DXSkinColors.FillColors.fillColorsDictionary.TryGetValue(name, out color);
                if(color == Color.Empty) {
                    foreach(KeyValuePair<string, System.Drawing.Color> pair in DXSkinColors.FillColors.fillColorsDictionary) {
                        if(String.Equals(name, pair.Key, StringComparison.InvariantCultureIgnoreCase)) {
                            return pair.Value;
                        }
                    }
                }
            }
            // Icon colors are the last resort; if this group also misses, the method returns
            // Color.Empty.
            if(color == Color.Empty) {
                DXSkinColors.IconColors.iconColorsDictionary.TryGetValue(name, out color);
                if(color == Color.Empty) {
                    foreach(KeyValuePair<string, System.Drawing.Color> pair in DXSkinColors.IconColors.iconColorsDictionary) {
                        if(String.Equals(name, pair.Key, StringComparison.InvariantCultureIgnoreCase)) {
                            return pair.Value;
                        }
                    }
                }
            }
            return color;
        }
        /// <summary>
        /// Fill variants of the status colors. The Question and Warning keys carry a Fill suffix so
        /// they stay distinct from the ForeColors keys of the same meaning when all groups are
        /// searched.
        /// </summary>
        public class FillColors {
            private const string fillPostfix = "Fill";
            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            public static List<Color> InnerColors;
            internal static readonly Dictionary<string, Color> fillColorsDictionary;
            static FillColors() {
                // Each entry comes from ColorCreator.Create, called with the key prefixed by "@"
                // (e.g. "@Primary") and a system or common color. The dictionary must be assigned
                // before the reflection loop, because the properties read from it.
                fillColorsDictionary = new Dictionary<string, Color>() { 
                { "Primary", ColorCreator.Create(String.Format("@{0}", "Primary"), SystemColors.ControlText) },
                { "Success", ColorCreator.Create(String.Format("@{0}", "Success"), CommonColors.GetInformationColor()) },
                { "QuestionFill", ColorCreator.Create(String.Format("@{0}", "QuestionFill"), CommonColors.GetQuestionColor()) },
                { "WarningFill", ColorCreator.Create(String.Format("@{0}", "WarningFill"), CommonColors.GetWarningColor()) },
                { "Danger", ColorCreator.Create(String.Format("@{0}", "Danger"), CommonColors.GetCriticalColor()) }
            };
                InnerColors = new List<Color>();
                // Reads every public static Color property of this class, so InnerColors gets one
                // entry per property. Reflection does not promise declaration order.
                foreach(PropertyInfo property in typeof(FillColors).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
                    if(property.PropertyType == typeof(Color))
                        InnerColors.Add((Color)property.GetValue(null, null));
                }
            }
            public static Color Primary { get { return fillColorsDictionary["Primary"]; } }
            public static Color Success { get { return fillColorsDictionary["Success"]; } }
            /// <summary>
            /// The Question property maps to the key "QuestionFill", so name lookups must use the
            /// key, not the property name.
            /// </summary>
            public static Color Question { get { return fillColorsDictionary["QuestionFill"]; } }
            public static Color Warning { get { return fillColorsDictionary["WarningFill"]; } }
            public static Color Danger { get { return fillColorsDictionary["Danger"]; } }
        }
        /// <summary>
        /// Foreground status and text colors. GetDXSkinColor searches this group first, so its keys
        /// win over same-named keys in the other groups.
        /// </summary>
        public class ForeColors {
            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            public static List<Color> InnerColors;
            internal static readonly Dictionary<string, Color> foreColorsDictionary;
            /// <summary>
            /// Same build order as FillColors: the dictionary first, then InnerColors read through
            /// the properties.
            /// </summary>
            static ForeColors() {
                foreColorsDictionary = new Dictionary<string, Color>() { 
                { "ControlText", ColorCreator.Create(String.Format("@{0}", "ControlText"), SystemColors.ControlText) },
                { "Critical", ColorCreator.Create(String.Format("@{0}", "Critical"), CommonColors.GetCriticalColor()) },
                { "DisabledText", ColorCreator.Create(String.Format("@{0}", "DisabledText"), SystemColors.GrayText) },
                { "Information", ColorCreator.Create(String.Format("@{0}", "Information"), CommonColors.GetInformationColor() )},
                { "Question", ColorCreator.Create(String.Format("@{0}", "Question"), CommonColors.GetQuestionColor() )},
                { "Warning", ColorCreator.Create(String.Format("@{0}", "Warning"), CommonColors.GetWarningColor() )},
                { "WindowText", ColorCreator.Create(String.Format("@{0}", "WindowText"), System.Drawing.SystemColors.WindowText) }
            };
                InnerColors = new List<Color>();
                foreach(PropertyInfo property in typeof(ForeColors).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
                    if(property.PropertyType == typeof(Color))
                        InnerColors.Add((Color)property.GetValue(null, null));
                }
            }
            public static Color ControlText { get { return foreColorsDictionary["ControlText"]; } }
            public static Color Critical { get { return foreColorsDictionary["Critical"]; } }
            public static Color DisabledText { get { return foreColorsDictionary["DisabledText"]; } }
            public static Color Information { get { return foreColorsDictionary["Information"]; } }
            public static Color Question { get { return foreColorsDictionary["Question"]; } }
            public static Color Warning { get { return foreColorsDictionary["Warning"]; } }
            public static Color WindowText { get { return foreColorsDictionary["WindowText"]; } }
        }
        /// <summary>
        /// Icon colors, searched last. The four tinted entries pass fixed RGB values to
        /// ColorCreator.Create, and Black and White pass the named Color constants.
        /// </summary>
        public class IconColors {
            [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
            public static List<Color> InnerColors;
            internal static readonly Dictionary<string, Color> iconColorsDictionary;
            static IconColors() {
                iconColorsDictionary = new Dictionary<string, Color>() { 
                { "Red", ColorCreator.Create(String.Format("@{0}", "Red"), System.Drawing.Color.FromArgb(208, 77, 47)) },
                { "Green", ColorCreator.Create(String.Format("@{0}", "Green"), System.Drawing.Color.FromArgb(77, 174, 137)) },
                { "Blue", ColorCreator.Create(String.Format("@{0}", "Blue"), System.Drawing.Color.FromArgb(55, 122, 181))},
                { "Yellow", ColorCreator.Create(String.Format("@{0}", "Yellow"), System.Drawing.Color.FromArgb(238, 183, 100))},
                { "Black", ColorCreator.Create(String.Format("@{0}", "Black"), System.Drawing.Color.Black )},
                { "White", ColorCreator.Create(String.Format("@{0}", "White"), System.Drawing.Color.White )}
            };
                InnerColors = new List<Color>();
                // Same reflection pass. A new Color property here needs a matching dictionary key,
                // or its getter throws and the static constructor fails.
                foreach(PropertyInfo property in typeof(IconColors).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
                    if(property.PropertyType == typeof(Color))
                        InnerColors.Add((Color)property.GetValue(null, null));
                }
            }
            public static Color Red { get { return iconColorsDictionary["Red"]; } }
            public static Color Green { get { return iconColorsDictionary["Green"]; } }
            public static Color Blue { get { return iconColorsDictionary["Blue"]; } }
            public static Color Yellow { get { return iconColorsDictionary["Yellow"]; } }
            public static Color Black { get { return iconColorsDictionary["Black"]; } }
            public static Color White { get { return iconColorsDictionary["White"]; } }
        }
    }
}
