/*
 * Gets the Bars skin for a look-and-feel provider and lists the string names of its elements and
 * options. GetSkin uses UserLookAndFeel.Default when no provider is given. It applies the Office
 * color scheme for that provider through SkinManager.Default, then asks the same manager for the
 * Bars product skin. When the static AllowCache switch is on, the result is kept in a per-thread
 * field and reused until the provider's skin name no longer matches the cached skin's container
 * name. When the switch is off, that field is cleared on every call. The rest of the class is
 * public static strings grouped by region, with a few members hidden from designers.
 */
using System;
using DevExpress.LookAndFeel;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Skins.XtraForm;
using DevExpress.Utils;

namespace DevExpress.Skins {
    #region bars skins
    public class BarSkins {
        /// <summary>
        /// ThreadStatic gives each thread its own slot with no initializer, so every thread starts
        /// at null and fetches once. A skin cached on one thread is never returned on another.
        /// </summary>
        [ThreadStatic]
        static Skin CachedSkin;
        /// <summary>
        /// Shared by all threads, unlike the cache slot. Turning it off clears a thread's cached
        /// skin only when that thread next calls GetSkin.
        /// </summary>
        public static bool AllowCache {get; set;}
        public static Skin GetSkin(ISkinProvider provider) {
            // A null provider is replaced here, so the rest of the method and the cache check
            // never see null.
            if (provider == null) provider = UserLookAndFeel.Default;
            if(AllowCache) {
                // The cache is keyed by skin name alone. If skin A is cached and the provider now
                // reports B, the skin is fetched again. Any provider reporting A, even a different
                // object, gets the cached skin, and the color scheme is not reapplied for it.
                if (CachedSkin == null || CachedSkin.Container.SkinName != provider.SkinName) {
                    // Applied before the fetch and only on a cache miss, so a cache hit skips both
                    // calls.
                    SkinManager.Default.ApplyOfficeColorScheme(provider);
                    CachedSkin = SkinManager.Default.GetSkin(SkinProductId.Bars, provider);
                }
                return CachedSkin;
            }
            // Clearing here means that when caching is switched back on, the first call fetches
            // afresh instead of returning a skin kept from before caching was turned off.
            CachedSkin = null;
            // Without caching, every call applies the color scheme and fetches the skin again.
            SkinManager.Default.ApplyOfficeColorScheme(provider);
            return SkinManager.Default.GetSkin(SkinProductId.Bars, provider);
        }

        #region Skin elements
        public static string SkinDock = "Dock";
        public static string StandaloneSkinDock = "StandaloneDock";
        public static string SkinBar = "Bar";
        public static string SkinBarCustomize = "BarCustomize";
        public static string SkinMainMenuCustomize = "MainMenuCustomize";
        public static string SkinMainMenuDrag = "MainMenuDrag";
        public static string SkinBarDrag = "BarDrag";
        public static string SkinBarSeparator = "BarSeparator";

        public static string SkinPopupMenu = "PopupMenu";
        public static string SkinPopupMenuSeparator = "PopupMenuSeparator";
        public static string SkinPopupMenuSideStrip = "PopupMenuSideStrip";
        public static string SkinPopupMenuSideStripNonRecent = "PopupMenuSideStripNonRecent";
        public static string SkinPopupMenuLinkSelected = "PopupMenuLinkSelected";
        public static string SkinPopupMenuSplitButton = "PopupMenuSplitButton";
        public static string SkinPopupMenuSplitButton2 = "PopupMenuSplitButton2";
        public static string SkinPopupMenuCheck = "PopupMenuCheck";
        public static string SkinPopupMenuExpandButton = "PopupMenuExpandButton";
        public static string SkinLinkBorderPainter = "LinkBorderPainter";

        public static string SkinWindowsUIButton = "WindowsUIButton";
        public static string SkinMainMenu = "MainMenu";
        public static string SkinFloatingBar = "FloatingBar";
        public static string SkinFloatingBarTitle = "FloatingBarTitle";
        public static string SkinStatusBar = "StatusBar";
        public static string SkinLinkSelected = "LinkSelected";
        public static string SkinInStatusBarLinkSelected = "InStatusBarLinkSelected";
        public static string SkinMainMenuLinkSelected = "MainMenuLinkSelected";
        public static string SkinDockWindowButtonsHot = "DockWindowButtonsHot";
        public static string SkinDockWindowButtonsPressed = "DockWindowButtonsPressed";
        public static string SkinDockWindowButtonsSelected = "DockWindowButtonsSelected";
        public static string SkinDockWindowButtons = "DockWindowButtons";
        public static string SkinAlertBarItem = "AlertBarItem";
        public static string SkinAlertCaptionTop = "AlertCaptionTop";
        public static string SkinAlertWindow = "AlertWindow";
        /// <summary>
        /// The value is "CornerRadius", the same string CommonSkins uses for its tool-tip window
        /// corner radius, so the string alone does not tell the two apart.
        /// </summary>
        public static string SkinAlertWindowCornerRadius = "CornerRadius";

        public static string SkinCloseButtonGlyph = "CloseButtonGlyph";
        public static string SkinRestoreButtonGlyph = "RestoreButtonGlyph";
        public static string SkinMinimizeButtonGlyph = "MinimizeButtonGlyph";

        public static string SkinCollapseButtonGlyph = "CollapseButtonGlyph";
        public static string SkinExpandButtonGlyph = "ExpandButtonGlyph";
        public static string SkinCollapseButtonGlyphInMacHeader = "CollapseButtonGlyphInMacHeader";
        public static string SkinExpandButtonGlyphInMacHeader = "ExpandButtonGlyphInMacHeader";
        public static string SkinCollapseButtonGlyphInPanel = "CollapseButtonGlyphInPanel";
        public static string SkinExpandButtonGlyphInPanel = "ExpandButtonGlyphInPanel";

        public static string SkinNavigationHeaderArrowBack = "NavigationHeaderArrowBack";
        public static string SkinBarDockedRowIndent = "BarDockedRowIndent";
        public static string SkinBarDockedRowBarIndent = "BarDockedRowBarIndent";
        #endregion


        /// <summary>
        /// Option names for floating-bar title indents and for the fore colors of borderless bar
        /// links in each state.
        /// </summary>
        public static string OptFloatingBarTitleLeftIndent = "TitleLeftIndent";
        public static string OptFloatingBarTitleRightIndent = "TitleRightIndent";
        public static string OptFloatingBarTitleTopIndent = "TitleTopIndent";
        public static string OptFloatingBarTitleBottomIndent = "TitleBottomIndent";
        public static string OptBarNoBorderForeColor = "NoBorderForeColor";
        public static string OptBarNoBorderForeColorHot = "NoBorderForeColorHot";
        public static string OptBarNoBorderForeColorPressed = "NoBorderForeColorPressed";
        public static string OptBarNoBorderForeColorChecked = "NoBorderForeColorChecked";
        public static string OptBarNoBorderForeColorDisabled = "NoBorderForeColorDisabled";

        public static string OptDropDownAreaOffset = "DropDownAreaOffset";

        /// <summary>
        /// EditorBrowsable(Never) with Browsable(false) hides these vertical-variant names from
        /// IntelliSense and property grids. They stay public and can still be used from code.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinBarVertical = "BarVertical";
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinBarCustomizeVertical = "BarCustomizeVertical";
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinBarDragVertical = "BarDragVertical";
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinMainMenuVertical = "MainMenuVertical";
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinBarVerticalSeparator = "BarVerticalSeparator";

        /// <summary>
        /// These three values repeat their full field names, including the Color prefix where there
        /// is one, instead of dropping a Skin or Opt prefix.
        /// </summary>
        public static string DockWindowButtonsForeColor = "DockWindowButtonsForeColor";

        public static string ColorLinkDisabledForeColor = "ColorLinkDisabledForeColor";
        public static string ColorInStatusBarLinkCheckedForeColor = "ColorInStatusBarLinkCheckedForeColor";        
    }
    #endregion
}
