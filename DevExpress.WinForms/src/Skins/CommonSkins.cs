/*
 * Gets the Common skin for a look-and-feel provider and lists the string names of its shared
 * elements and options. The fetch logic matches the Bars lookup but uses SkinProductId.Common. It
 * falls back to UserLookAndFeel.Default for a null provider, applies the Office color scheme, then
 * fetches from SkinManager.Default. The per-thread cache slot and the AllowCache switch are
 * separate from the Bars ones, so turning on one cache does not turn on the other. The names cover
 * labels, splitters, buttons, scroll bars, group panels, layout spacing, tool tips, message
 * colors, fonts, filter panels, filter controls and scroll annotations. Some group-panel and
 * design-time names are hidden from designers.
 */
using System;
using DevExpress.LookAndFeel;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.Skins.XtraForm;
using DevExpress.Utils;
using System.Windows.Forms;

namespace DevExpress.Skins {
    #region Common skins
    public class CommonSkins {
        /// <summary>
        /// One slot per thread with no initializer, so each thread begins at null and keeps its own
        /// cached Common skin.
        /// </summary>
        [ThreadStatic]
        static Skin CachedSkin;
        /// <summary>
        /// A static property shared by all threads. It switches caching for this class only.
        /// </summary>
        public static bool AllowCache { get; set; }
        public static Skin GetSkin(ISkinProvider provider) {
            // After this line the provider is never null, so the skin-name comparison below cannot
            // fail on it.
            if (provider == null) provider = UserLookAndFeel.Default;
            if (AllowCache) {
                // Only the skin name decides a hit. A provider reporting the cached skin's name
                // gets the stored skin without a new fetch or color-scheme call. A provider
                // reporting any other name triggers both calls.
                if (CachedSkin == null || CachedSkin.Container.SkinName != provider.SkinName) {
                    // The color scheme is applied before the skin is fetched, and only on a miss.
                    SkinManager.Default.ApplyOfficeColorScheme(provider);
                    CachedSkin = SkinManager.Default.GetSkin(SkinProductId.Common, provider);
                }
                return CachedSkin;
            }
            // Dropping the cached skin here makes sure that, when caching is turned back on, the
            // first cached call starts from a fresh fetch.
            CachedSkin = null;
            // The uncached path applies the color scheme and fetches the skin on every call.
            SkinManager.Default.ApplyOfficeColorScheme(provider);
            return SkinManager.Default.GetSkin(SkinProductId.Common, provider);
        }

        #region Skin elements
        public static string SkinLabel = "Label";
        public static string SkinLabelLine = "LabelLine";
        public static string SkinLabelLineVert = "LabelLineVert";
        public static string SkinSplitter = "Splitter";
        public static string SkinSplitterHorz = "SplitterHorz";
        public static string SkinButton = "Button";
        public static string SkinTextBorder = "TextBorder";
        public static string SkinSizeGrip = "SizeGrip";
        public static string SkinScrollButton = "ScrollButton";
        /// <summary>
        /// The string reverses the field name's word order ("ScrollThumbButton"). The vertical and
        /// touch-thumb variants below do the same, so a text search for the field name will not
        /// find the value.
        /// </summary>
        public static string SkinScrollButtonThumb = "ScrollThumbButton";
        public static string SkinScrollButtonThumbVert = "ScrollThumbButtonVert";
        public static string SkinScrollButtonTouchThumb = "ScrollTouchThumbButton";
        public static string SkinScrollButtonTouchThumbVert = "ScrollTouchThumbButtonVert";
        /// <summary>
        /// Both touch-background values keep the Skin prefix inside the string itself, unlike their
        /// neighbours.
        /// </summary>
        public static string SkinScrollTouchBackground = "SkinScrollTouchBackground";
        public static string SkinScrollTouchBackgroundVert = "SkinScrollTouchBackgroundVert";
        public static string SkinGlyph = "Glyph";
        public static string SkinGlyphDisabled = "GlyphDisabled";
        public static string SkinLoadingBig = "LoadingBig";


        public static string SkinScrollShaft = "ScrollShaft";
        public static string SkinScrollShaftVert = "ScrollShaftVert";

        public static string SkinGroupPanel = "GroupPanel";
        public static string SkinGroupPanelNoBorder = "GroupPanelNoBorder";

        /// <summary>
        /// The bottom, right and left group-panel names are hidden from IntelliSense and property
        /// grids while the top one stays visible. The caption names below repeat the same split.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinGroupPanelBottom = "GroupPanelBottom";
        public static string SkinGroupPanelTop = "GroupPanelTop";

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinGroupPanelRight = "GroupPanelRight";

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinGroupPanelLeft = "GroupPanelLeft";
        public static string SkinGroupPanelCaptionTop = "GroupPanelCaptionTop";

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinGroupPanelCaptionBottom = "GroupPanelCaptionBottom";

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinGroupPanelCaptionRight = "GroupPanelCaptionRight";

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinGroupPanelCaptionLeft = "GroupPanelCaptionLeft";

        /// <summary>
        /// The values drop the word Panel ("GroupExpandButton", "GroupCustomButton"). The Light and
        /// Title sets below follow the same pattern for their buttons.
        /// </summary>
        public static string SkinGroupPanelExpandButton = "GroupExpandButton";
        public static string SkinGroupPanelCustomButton = "GroupCustomButton";

        public static string SkinGroupPanelLight = "GroupPanelLight";
        public static string SkinGroupPanelLightCaption = "GroupPanelLightCaption";
        public static string SkinGroupPanelLightExpandButton = "GroupLightExpandButton";
        public static string SkinGroupPanelLightCustomButton = "GroupLightCustomButton";

        public static string SkinGroupPanelTitle = "GroupPanelTitle";
        public static string SkinGroupPanelTitleCaption = "GroupPanelTitleCaption";
        public static string SkinGroupPanelTitleExpandButton = "GroupTitleExpandButton";
        public static string SkinGroupPanelTitleCustomButton = "GroupTitleCustomButton";
        public static string SkinLayoutItemBackground = "LayoutItemBackground";

        /// <summary>
        /// Padding and spacing names for layout items, groups, tabbed groups and root groups, with
        /// separate names for groups drawn without borders.
        /// </summary>
        public static string SkinLayoutGroupWithoutBordersPadding = "LayoutGroupWithoutBordersPadding";
        public static string SkinLayoutGroupWithoutBordersSpacing = "LayoutGroupWithoutBordersSpacing";
        public static string SkinLayoutRootGroupPadding = "LayoutRootGroupPadding";
        public static string SkinLayoutResizingGlyph = "LayoutResizingGlyph";
        public static string SkinLayoutRootGroupSpacing = "LayoutRootGroupSpacing";
        public static string SkinLayoutRootGroupWithoutBordersPadding = "LayoutRootGroupWithoutBordersPadding";
        public static string SkinLayoutRootGroupWithoutBordersSpacing = "LayoutRootGroupWithoutBordersSpacing";

        public static string SkinLayoutItemPadding = "LayoutItemPadding";
        public static string SkinLayoutGroupPadding = "LayoutGroupPadding";
        public static string SkinLayoutTabbedGroupPadding = "LayoutTabbedGroupPadding";

        public static string SkinLayoutItemSpacing = "LayoutItemSpacing";
        public static string SkinLayoutGroupSpacing = "LayoutGroupSpacing";
        public static string SkinLayoutTabbedGroupSpacing = "LayoutTabbedGroupSpacing";

        public static string SkinLayoutItemTextToControlDistance = "LayoutItemTextToControlDistance";
        /// <summary>
        /// A short generic value, "Spacing", unlike the prefixed layout names around it.
        /// </summary>
        public static string SkinLayoutItemBackgroundSpacingProperty = "Spacing";


        public static string SkinToolTipWindow = "ToolTipWindow";
        /// <summary>
        /// The same "CornerRadius" string as the Bars alert-window field, so only the field used in
        /// code shows which one is meant.
        /// </summary>
        public static string SkinToolTipWindowCornerRadius = "CornerRadius";
        public static string SkinToolTipSeparator = "ToolTipSeparator";
        public static string SkinToolTipItem = "ToolTipItem";
        public static string SkinToolTipTitleItem = "ToolTipTitleItem";

        public static string SkinForm = "Form";
        public static string SkinDropDownButton1 = "DropDownButton1";
        public static string SkinDropDownButton2 = "DropDownButton2";
        public static string SkinHighlightedItem = "HighlightedItem";
        public static string SkinBackButton = "BackButton";
        public static string SkinDropArrows = "DropArrows";
        public static string SkinSelection = "Selection";
        public static string SkinSelectionOpacity = "SelectionOpacity";

        /// <summary>
        /// Color names for message kinds. Their values carry no Color suffix even though the field
        /// names do.
        /// </summary>
        public static string SkinInformationColor = "Information";
        public static string SkinWarningColor = "Warning";
        public static string SkinCriticalColor = "Critical";
        public static string SkinCriticalColor2 = "Critical2";
        public static string SkinQuestionColor = "Question";
        public static string SkinHighlightAlternateColor = "HighlightAlternate";

        /// <summary>
        /// Font-size and font-name option strings placed among the element names.
        /// </summary>
        public static string SkinDefaultFontSize = "DefaultFontSize";
        public static string SkinDefaultFontName = "DefaultFontName";

        public static string SkinDropDown = "DropDown";
        public static string SkinTextControl = "TextControl";
        public static string SkinCheckButtonPressedForeColor = "CheckButtonPressedForeColor";

        public static string SkinCustomDrawCaptionOffset = "CustomDrawCaptionOffset";
        /// <summary>
        /// The value "GroupPanelButtonInterval" does not match the field name. The button-to-border
        /// name likewise maps to "ButtonToBorderInterval".
        /// </summary>
        public static string SkinGroupPanelButtonToTextBlockDistance = "GroupPanelButtonInterval";
        public static string SkinGroupPanelCaptionImageToTextDistance = "GroupPanelCaptionImageToTextDistance";
        public static string SkinGroupPanelButtonToBorderDistance = "ButtonToBorderInterval";
        /// <summary>
        /// The bare values "ForeColorHot" and "ForeColorPressed" carry no group-panel prefix.
        /// </summary>
        public static string SkinGroupPanelExpandButtonForeColorHot = "ForeColorHot";
        public static string SkinGroupPanelExpandButtonForeColorPressed = "ForeColorPressed";

        public static string SkinSidePanelBorderColor = "SidePanelBorderColor";

        #region GridFilterPanel

        /// <summary>
        /// Names for the parts of a grid filter panel: property, name, value, the separator kinds,
        /// elements, groups, glyphs and buttons.
        /// </summary>
        public static string SkinFilterPanelProperty = "FilterPanelProperty";
        public static string SkinFilterPanelName = "FilterPanelName";
        public static string SkinFilterPanelValue = "FilterPanelValue";
        public static string SkinFilterPanelSeparator = "FilterPanelSeparator";
        public static string SkinFilterPanelSeparatorWord = "FilterPanelSeparatorWord";
        public static string SkinFilterPanelSeparatorSpace = "FilterPanelSeparatorSpace";
        public static string SkinFilterPanelSeparatorDot = "FilterPanelSeparatorDot";
        public static string SkinFilterPanelElement = "FilterPanelElement";
        public static string SkinFilterPanelGroup = "FilterPanelGroup";
        public static string SkinFilterPanelGlyph = "FilterPanelGlyph";
        public static string SkinFilterPanelComparisonGlyph = "FilterPanelComparisonGlyph";
        public static string SkinFilterPanelButton = "FilterPanelButton";

        /// <summary>
        /// Option names that belong with the filter-panel elements above.
        /// </summary>
        public static string OptGridFilterPanelFadeColor = "GridFilterPanelFadeColor";
        public static string OptGridFilterPanelMargin = "GridFilterPanelMargin";

        #endregion

        #region FilterControl

        /// <summary>
        /// Hidden from IntelliSense and property grids, like the other hidden members here, but
        /// still public.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        public static string SkinDesignTimeSelection = "DesignTimeSelection";
        public static string SkinFilterPanelGroupNode = "FilterPanelGroupNode";
        public static string SkinNodeOperandButton = "NodeOperandButton";
        public static string SkinNodeActionButton = "NodeActionButton";
        #endregion

        /// <summary>
        /// The value is "CornerSize" even though the field name says Corner.
        /// </summary>
        public static string OptScrollButtonCorner = "CornerSize";
        public static string OptGroupCaptionTextPadding = "GroupCaptionTextPadding";
        public static string OptGroupControlFullHeader = "GroupControlFullHeader";
        public static string OptGroupStyle = "GroupStyle";
        /// <summary>
        /// Frame delay and frame count option names, which sit next to the LoadingBig element name
        /// above.
        /// </summary>
        public static string OptFrameDelay = "FrameDelay";
        public static string OptFrameCount = "FrameCount";

        public static string OptUseResizableWindow = "UseResizableWindow";
        /// <summary>
        /// Overlay color and alpha option names, alongside the resizable-window and split-glyph
        /// switches.
        /// </summary>
        public static string OptOverlayBackColor = "OverlayBackColor";
        public static string OptOverlayForeColor = "OverlayForeColor";
        public static string OptOverlayAlpha = "OverlayAlpha";
        public static string OptShowSplitGlyph = "ShowSplitGlyph";

        #region ScrollAnnotation
        /// <summary>
        /// Element names for the scroll-annotation kinds: search result, focus, selection, errors
        /// and checks.
        /// </summary>
        public static string SkinScrollAnnotationSearchResult = "ScrollAnnotationSearchResult";
        public static string SkinScrollAnnotationFocus = "ScrollAnnotationFocus";
        public static string SkinScrollAnnotationSelection = "ScrollAnnotationSelection";
        public static string SkinScrollAnnotationErrors = "ScrollAnnotationErrors";
        public static string SkinScrollAnnotationChecks = "ScrollAnnotationChecks";
        /// <summary>
        /// These three option values ("Alignment", "MaxHeight", "Offset") carry no ScrollAnnotation
        /// prefix, unlike the element names just above.
        /// </summary>
        public static string OptScrollAnnotationAlignment = "Alignment";
        public static string OptScrollAnnotationMaxHeight = "MaxHeight";
        public static string OptScrollAnnotationOffset = "Offset";
        #endregion

        public static string OptNodeSeparatorHeight = "NodeSeparatorHeight";

        #region GridFilterPanel

        /// <summary>
        /// These node option names sit in a second region that reuses the GridFilterPanel label.
        /// Region directives are ignored by the compiler, so the grouping only affects how editors
        /// fold the code.
        /// </summary>
        public static string OptNodeLevelIndent = "NodeLevelIndent";
        public static string OptOperandButtonIndent = "OperandButtonIndent";
        public static string OptNodeValueForeColorEmpty = "NodeValueForeColorEmpty";
        public static string OptNodePropertyForeColorEmpty = "NodePropertyForeColorEmpty";

        #endregion

        /// <summary>
        /// Indent and back-color option names for the filter control, plus editing padding for
        /// filter-panel values.
        /// </summary>
        public static string OptFilterControlTopIndent = "FilterControlTopIndent";
        public static string OptFilterControlLeftIndent = "FilterControlLeftIndent";
        public static string OptFilterControlBackColor = "FilterControlBackColor";
        public static string OptFilterControlLookUpConstantBackColor = "FilterControlLookUpConstantBackColor";
        public static string OptFilterPanelEditingValuePadding = "FilterPanelEditingValuePadding";
        /// <summary>
        /// The hover-animation switch name is the last entry in the Skin elements region.
        /// </summary>
        public static string OptAllowHoverAnimation = "AllowHoverAnimation";

        #endregion
    }
    #endregion
}
