/*
 * Exposes localized display strings from one embedded resource table as static read-only
 * properties. Each property passes one fixed key, plus the culture held in Culture, to a single
 * shared ResourceManager that is created on first access. Set Culture before reading a property
 * for it to apply; a change affects every later read through this class. Each key is a dotted
 * name, and its property name is the same text with every dot replaced by an underscore. Only the
 * manager is kept between reads; lookup and culture fallback are left to ResourceManager on each
 * call.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace DevExpress.XtraScheduler.Reporting.DevExpress.Utils
{
    /// <summary>
    /// All useful members are static; DebuggerNonUserCode makes the debugger treat the class as
    /// non-user code, so with Just My Code enabled, stepping passes over these getters.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class PropertyNamesRes
    {
        /// <summary>
        /// The constructor has no body and the class has no instance state, so an instance gives
        /// access to nothing beyond the static members.
        /// </summary>
        internal PropertyNamesRes()
        {
        }

        /// <summary>
        /// EditorBrowsable Advanced hides this member from IntelliSense unless advanced members are
        /// shown; it stays callable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation: the first read of any property builds the manager, and every
                // later read reuses that instance.
                if (resourceMan == null)
                {
                    // The base name must exactly match the name of the embedded resource in this
                    // class's assembly. If it does not, construction still succeeds, and the
                    // mismatch surfaces as MissingManifestResourceException from the first
                    // GetString call.
                    resourceMan = new ResourceManager("DevExpress.XtraScheduler.Reporting.DevExpress.Utils.PropertyNamesRes", typeof(PropertyNamesRes).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Culture starts as null. When GetString receives a null culture, ResourceManager uses the
        /// calling thread's CurrentUICulture, so by default the strings follow the UI culture of
        /// whichever thread reads them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            // The field is static, so a set culture applies to all later lookups in this class on
            // every thread. Setting null restores per-thread behavior. The other resource classes
            // keep separate fields and are unaffected.
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Example of the naming rule: the key DevExpress.Utils.AppearanceObject.BackColor becomes
        /// this property's name. If the requested culture lacks the key, ResourceManager falls back
        /// through parent cultures to the neutral resources. If no level has the key, the getter
        /// returns null, so callers can receive null.
        /// </summary>
        internal static string DevExpress_Utils_AppearanceObject_BackColor
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.BackColor", resourceCulture);
            }
        }

        /// <summary>
        /// BackColor2 is its own key, not a variant of BackColor. If either entry is renamed in the
        /// resource table and the literal here is not updated, this getter returns null at run time
        /// rather than failing to compile.
        /// </summary>
        internal static string DevExpress_Utils_AppearanceObject_BackColor2
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.BackColor2", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_BorderColor
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.BorderColor", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_Font
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.Font", resourceCulture);
            }
        }

        /// <summary>
        /// IgnoreCase is never set on the manager, so lookups use exact case. The casing of each
        /// literal, such as FontSizeDelta here, must match the resource entry.
        /// </summary>
        internal static string DevExpress_Utils_AppearanceObject_FontSizeDelta
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.FontSizeDelta", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_FontStyleDelta
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.FontStyleDelta", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_ForeColor
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.ForeColor", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_GradientMode
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.GradientMode", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_Image
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.Image", resourceCulture);
            }
        }

        /// <summary>
        /// AppearanceObject.Options and AppearanceObjectEx.Options differ only in the type segment.
        /// They still map to separate properties because the whole dotted path is kept in each
        /// name.
        /// </summary>
        internal static string DevExpress_Utils_AppearanceObject_Options
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.Options", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObject_TextOptions
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObject.TextOptions", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceObjectEx_Options
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceObjectEx.Options", resourceCulture);
            }
        }

        /// <summary>
        /// The UseX keys here line up by name with keys above: BackColor with UseBackColor, Font
        /// with UseFont. Each lookup is still independent and returns whatever text its own entry
        /// holds.
        /// </summary>
        internal static string DevExpress_Utils_AppearanceOptions_UseBackColor
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptions.UseBackColor", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceOptions_UseBorderColor
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptions.UseBorderColor", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceOptions_UseFont
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptions.UseFont", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceOptions_UseForeColor
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptions.UseForeColor", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceOptions_UseImage
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptions.UseImage", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceOptions_UseTextOptions
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptions.UseTextOptions", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_AppearanceOptionsEx_HighPriority
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.AppearanceOptionsEx.HighPriority", resourceCulture);
            }
        }

        /// <summary>
        /// The getters share no state apart from the manager and culture, so the order of these
        /// HKeyPrefix properties, or of any other group, has no effect on what a lookup returns.
        /// </summary>
        internal static string DevExpress_Utils_HKeyPrefix_Default
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.HKeyPrefix.Default", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_HKeyPrefix_Hide
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.HKeyPrefix.Hide", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_HKeyPrefix_None
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.HKeyPrefix.None", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_HKeyPrefix_Show
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.HKeyPrefix.Show", resourceCulture);
            }
        }

        /// <summary>
        /// The TextOptions keys use the same DevExpress.Utils prefix as the AppearanceObject keys
        /// and come from the same table. Only the literal key selects the entry.
        /// </summary>
        internal static string DevExpress_Utils_TextOptions_HAlignment
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.TextOptions.HAlignment", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_TextOptions_HotkeyPrefix
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.TextOptions.HotkeyPrefix", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_TextOptions_Trimming
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.TextOptions.Trimming", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_TextOptions_VAlignment
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.TextOptions.VAlignment", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_TextOptions_WordWrap
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.TextOptions.WordWrap", resourceCulture);
            }
        }

        /// <summary>
        /// Each Trimming key is a separate entry. A culture-specific table may define only some of
        /// them; the rest fall back to the neutral values one key at a time.
        /// </summary>
        internal static string DevExpress_Utils_Trimming_Character
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.Character", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_Trimming_Default
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.Default", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_Trimming_EllipsisCharacter
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.EllipsisCharacter", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_Trimming_EllipsisPath
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.EllipsisPath", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_Trimming_EllipsisWord
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.EllipsisWord", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_Trimming_None
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.None", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_Trimming_Word
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.Trimming.Word", resourceCulture);
            }
        }

        /// <summary>
        /// The WordWrap keys resolve independently of the TextOptions.WordWrap key above, even
        /// though their names overlap.
        /// </summary>
        internal static string DevExpress_Utils_WordWrap_Default
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.WordWrap.Default", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_WordWrap_NoWrap
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.WordWrap.NoWrap", resourceCulture);
            }
        }

        internal static string DevExpress_Utils_WordWrap_Wrap
        {
            get
            {
                return ResourceManager.GetString("DevExpress.Utils.WordWrap.Wrap", resourceCulture);
            }
        }

        /// <summary>
        /// From here on, keys carry the DevExpress.XtraEditors and DevExpress.XtraGrid prefixes
        /// instead of DevExpress.Utils. They are still read from the same table through the same
        /// manager; the namespace segment is just part of the key string and selects no other
        /// resource file.
        /// </summary>
        internal static string DevExpress_XtraEditors_Controls_FilterButtonShowMode_Button
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.Controls.FilterButtonShowMode.Button", resourceCulture);
            }
        }

        internal static string DevExpress_XtraEditors_Controls_FilterButtonShowMode_Default
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.Controls.FilterButtonShowMode.Default", resourceCulture);
            }
        }

        internal static string DevExpress_XtraEditors_Controls_FilterButtonShowMode_SmartTag
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.Controls.FilterButtonShowMode.SmartTag", resourceCulture);
            }
        }

        /// <summary>
        /// The StyleFormatConditionBase keys run from Appearance through Value2, one entry per
        /// member name, and use the same lookup as every other getter.
        /// </summary>
        internal static string DevExpress_XtraEditors_StyleFormatConditionBase_Appearance
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.StyleFormatConditionBase.Appearance", resourceCulture);
            }
        }

        internal static string DevExpress_XtraEditors_StyleFormatConditionBase_Condition
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.StyleFormatConditionBase.Condition", resourceCulture);
            }
        }

        internal static string DevExpress_XtraEditors_StyleFormatConditionBase_Expression
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.StyleFormatConditionBase.Expression", resourceCulture);
            }
        }

        internal static string DevExpress_XtraEditors_StyleFormatConditionBase_Tag
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.StyleFormatConditionBase.Tag", resourceCulture);
            }
        }

        /// <summary>
        /// Value1 and Value2 are two separate keys; a missing Value2 entry yields null without
        /// affecting Value1.
        /// </summary>
        internal static string DevExpress_XtraEditors_StyleFormatConditionBase_Value1
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.StyleFormatConditionBase.Value1", resourceCulture);
            }
        }

        internal static string DevExpress_XtraEditors_StyleFormatConditionBase_Value2
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraEditors.StyleFormatConditionBase.Value2", resourceCulture);
            }
        }

        /// <summary>
        /// The FormatConditionEnum keys include both Between and NotBetween, and both Equal and
        /// NotEqual, as separate entries. Neither text is derived from the other.
        /// </summary>
        internal static string DevExpress_XtraGrid_FormatConditionEnum_Between
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.Between", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_Equal
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.Equal", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_Expression
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.Expression", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_Greater
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.Greater", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_GreaterOrEqual
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.GreaterOrEqual", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_Less
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.Less", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_LessOrEqual
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.LessOrEqual", resourceCulture);
            }
        }

        /// <summary>
        /// The None keys in different groups, such as HKeyPrefix.None, Trimming.None and this one,
        /// are distinct entries because their full paths differ.
        /// </summary>
        internal static string DevExpress_XtraGrid_FormatConditionEnum_None
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.None", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_NotBetween
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.NotBetween", resourceCulture);
            }
        }

        internal static string DevExpress_XtraGrid_FormatConditionEnum_NotEqual
        {
            get
            {
                return ResourceManager.GetString("DevExpress.XtraGrid.FormatConditionEnum.NotEqual", resourceCulture);
            }
        }

        /// <summary>
        /// Backing field for ResourceManager. It stays null until the first read of any property
        /// and is never reset afterward.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Backing field for Culture. Its null default leaves the choice of culture to the reading
        /// thread's UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;
    }
}
