/*
 * Provides static lookup for the grid and accordion skins, plus the string names used with them.
 * GridSkins.GetSkin turns a null provider into UserLookAndFeel.Default and applies the provider's
 * Office color scheme before asking SkinManager.Default for the grid skin. When AllowCache is on,
 * it keeps the result in a per-thread slot and reuses it while the skin name stays the same.
 * AccordionControlSkins.GetSkin passes the provider straight to SkinManager.Default with no
 * caching and no color-scheme step. The many string fields are public, mutable static names,
 * grouped by a Skin or Opt prefix.
 */
namespace DevExpress.Skins {
	using System;
	using DevExpress.Skins;
	using DevExpress.LookAndFeel;
	using System.Windows.Forms;
	
	/// <summary>
	/// Grid skin access with an optional per-thread cache. The cache is a thread-static field, but
	/// the AllowCache switch is an ordinary static shared by all threads.
	/// </summary>
	public class GridSkins  {
		/// <summary>
		/// Each thread keeps its own cached skin, so a skin fetched on one UI thread is never
		/// handed to another. A thread that has not called GetSkin yet starts with null.
		/// </summary>
		[ThreadStatic]
		static Skin CachedSkin;
		/// <summary>
		/// AllowCache is an auto-property, so it starts as false and every call goes to SkinManager
		/// until some code turns it on. Turning it off takes effect on a thread at that thread's
		/// next GetSkin call, which clears the slot.
		/// </summary>
		public static bool AllowCache { get; set; }
		public static Skin GetSkin(ISkinProvider provider) {
			// A null provider is replaced by the default look-and-feel, so the skin-name
			// comparison and both SkinManager calls below always get a provider.
			if(provider == null) provider = UserLookAndFeel.Default;
			if(AllowCache) {
				// The cache is checked only by skin name. For example, if it holds the grid skin
				// for skin "A" and two different providers both report "A", the second caller gets
				// the same object and no color-scheme call. A provider reporting "B" causes a new
				// fetch that replaces the entry.
				if(CachedSkin == null || CachedSkin.Container.SkinName != provider.SkinName) {
					// The color scheme is applied before the skin is fetched, and only on a cache
					// miss. Cache hits skip this call.
					SkinManager.Default.ApplyOfficeColorScheme(provider);
					CachedSkin = SkinManager.Default.GetSkin(SkinProductId.Grid, provider);
				}
				// On a hit this returns the object stored by an earlier call on this thread, not a
				// fresh lookup.
				return CachedSkin;
			}
			// With caching off, the slot is emptied, so a later switch back to caching cannot
			// return a skin fetched before the switch.
			CachedSkin = null;
			// The uncached path does the same two steps in the same order as a cache miss, but
			// keeps nothing.
			SkinManager.Default.ApplyOfficeColorScheme(provider);
			return SkinManager.Default.GetSkin(SkinProductId.Grid, provider);
		}
		/// <summary>
		/// These names are plain static strings, not const or readonly. Any code can assign a new
		/// value, and every later reader in the process will see it. Values are case-sensitive
		/// string literals.
		/// </summary>
		public static string SkinViewCaption = "ViewCaption";
		public static string SkinIndicator = "Indicator";
		public static string SkinBorder = "Border";
		public static string SkinIndicatorImages = "IndicatorImages";
		public static string SkinSingleRowHeader = "SingleRowHeader";
		public static string SkinSingleRowHeaderLeft = "SingleRowHeaderLeft";
		public static string SkinSingleRowHeaderRight = "SingleRowHeaderRight";
		public static string SkinHeader = "Header";
		public static string SkinHeaderLeft = "HeaderLeft";
		public static string SkinHeaderRight = "HeaderRight";
		public static string SkinHeaderSpecial = "HeaderSpecial";
		public static string SkinFooterPanel = "FooterPanel";
		public static string SkinFooterCell = "FooterCell";
		public static string SkinMultiRowFooterPanel = "MultiRowFooterPanel";
		public static string SkinMultiRowFooterCell = "MultiRowFooterCell";
		public static string SkinPlusMinus = "PlusMinus";
		public static string SkinPlusMinusEx = "PlusMinusEx";
		public static string SkinNodePlusMinus = "NodePlusMinus";
		public static string SkinSortShape = "SortShape";
		public static string SkinSmartFilterButton = "SmartFilterButton";
		public static string SkinFieldHeaderButton = "FieldHeaderButton";
		public static string SkinFilterButton = "FilterButton";
		public static string SkinFilterButtonActive = "FilterButtonActive";
		public static string SkinGridGroupPanel = "GridGroupPanel";
		public static string SkinGridFilterPanel = "GridFilterPanel";
		public static string SkinGridFilterPanelCloseButton = "GridFilterPanelCloseButton";
		public static string SkinGridFilterPanelComboButton = "GridFilterPanelComboButton";
		public static string SkinGridFilterPanelButton = "GridFilterPanelButton";
		public static string SkinGridSpecialRowIndent = "GridSpecialRowIndent";
		public static string SkinGridPreview = "GridPreview";
		public static string SkinGridTopNewRow = "GridTopNewRow";
		public static string SkinGridOddRow = "GridOddRow";
		public static string SkinGridEvenRow = "GridEvenRow";
		public static string SkinGridRow = "GridRow";
		public static string SkinGridCell = "GridCell";
		public static string SkinGridLine = "GridLine";
		public static string SkinGridFixedLine = "GridFixedLine";
		/// <summary>
		/// Here and on the next line the value does not match the field name: SkinGridGroupRow
		/// holds "GroupRow" and SkinGridGroupLevel holds "GroupRowLevel". A search by field name
		/// will not find the literal, and the reverse is also true.
		/// </summary>
		public static string SkinGridGroupRow = "GroupRow";
		public static string SkinGridGroupLevel = "GroupRowLevel";
		public static string SkinGridEmptyArea = "GridEmptyArea";
		public static string SkinCardEmptyArea = "CardEmptyArea";
		public static string SkinCardSeparator = "CardSeparator";
		public static string SkinCardOpenButton = "CardOpenButton";
		public static string SkinCardCloseButton = "CardCloseButton";
		public static string SkinWinExplorerViewItem = "WinExplorerViewItem";
		public static string SkinWinExplorerViewGroupHeader = "WinExplorerViewGroupHeader";
		public static string SkinWinExplorerViewGroupCaptionLine = "WinExplorerViewGroupCaptionLine";
		public static string SkinWinExplorerViewItemSeparator = "WinExplorerViewItemSeparator";
		public static string SkinWinExplorerViewGroupOpenButton = "WinExplorerViewGroupOpenButton";
		public static string SkinWinExplorerViewGroupCloseButton = "WinExplorerViewGroupCloseButton";
		public static string SkinGroupPanelFindButton =  "GroupPanelFindButton";
		public static string SkinCard = "Card";
		public static string SkinCardSelected = "CardSelected";
		public static string SkinCardCaption = "CardCaption";
		public static string SkinCardCaptionSelected = "CardCaptionSelected";
		public static string SkinCardCaptionHideSelection = "CardCaptionHideSelection";
		public static string SkinLayoutViewCard = "LayoutViewCard";
		public static string SkinLayoutViewCardSelected = "LayoutViewCardSelected";
		public static string SkinLayoutViewCardHideSelection = "LayoutViewCardHideSelection";
		public static string SkinLayoutViewCardCaption = "LayoutViewCardCaption";
		public static string SkinLayoutViewCardCaptionSelected = "LayoutViewCardCaptionSelected";
		public static string SkinLayoutViewCardCaptionHideSelection = "LayoutViewCardCaptionHideSelection";
		public static string SkinLayoutViewCardExpandButton = "LayoutViewCardExpandButton";
		public static string SkinLayoutViewCardBorder = "LayoutViewCardBorder";
		public static string SkinLayoutViewCardBorderSelected = "LayoutViewCardBorderSelected";
		public static string SkinLayoutViewCardBorderHideSelection = "LayoutViewCardBorderHideSelection";
		public static string SkinLayoutViewCardNoBorder = "LayoutViewCardNoBorder";
		public static string SkinLayoutViewCardNoBorderSelected = "LayoutViewCardNoBorderSelected";
		public static string SkinLayoutViewCardNoBorderHideSelection = "LayoutViewCardNoBorderHideSelection";
		public static string SkinPivotTotalRow = "PivotTotalRow";
		public static string SkinPivotCustomTotalRow = "PivotCustomTotalRow";
		
		/// <summary>
		/// The Opt-prefixed names form a second group, separate from the Skin-prefixed names above.
		/// </summary>
		public static string OptExternalRowColor = "ExternalRow";
		public static string OptPreviewIndent = "PreviewIndent";
		public static string OptCardCaptionExpandButtonIndent = "CardCaptionExpandButtonIndent";
		public static string OptHeaderRequireHorzOffset = "HeaderRequireHorzOffset";
		public static string OptHeaderRequireVertOffset = "HeaderRequireVertOffset";
		public static string OptBorderIndent = "BorderIndent";
		/// <summary>
		/// These four filter-button names hold bare values ("OffsetX", "SpecialOffsetY" and so on),
		/// without the FilterButton part of the field name.
		/// </summary>
		public static string OptFilterButtonOffsetX = "OffsetX";
		public static string OptFilterButtonOffsetY = "OffsetY";
		public static string OptFilterButtonSpecialOffsetX = "SpecialOffsetX";
		public static string OptFilterButtonSpecialOffsetY = "SpecialOffsetY";
		public static string OptHeaderSpecialTopGrow = "HeaderSpecialTopGrow";
		public static string OptColorCardFocusedFieldForeColor = "CardFocusedFieldForeColor";
		public static string OptColorCardFocusedFieldBackColor = "CardFocusedFieldBackColor";
		public static string OptColorLayoutCardFocusedFieldForeColor = "LayoutCardFocusedFieldForeColor";
		public static string OptColorLayoutCardFocusedFieldBackColor = "LayoutCardFocusedFieldBackColor";
		public static string OptShowTreeLine = "ShowTreeLine";
		public static string OptFindPanelBorder = "FindPanelBorder";
		public static string OptDrawRightColumnWithCenterHeader = "DrawRightColumnWithCenterHeader";
		public static string OptShowVerticalLines = "ShowVerticalLines";
		public static string OptShowPreviewRowLines = "ShowPreviewRowLines";
		public static string OptColorPreviewFocusedForeColor = "PreviewRowFocusedForeColor";
		public static string OptShowHorizontalLines = "ShowHorizontalLines";
		public static string OptGridGroupDrawMode = "GroupDrawMode";
		public static string OptItemListViewItemHorizontalIndent = "ItemListViewItemHorizontalIndent";
		public static string OptWinExplorerViewItemVerticalIndent = "WinExplorerViewItemVerticalIndent";
		public static string OptWinExplorerViewGroupToItemIndent = "WinExplorerViewGroupToItemIndent";
		public static string OptWinExplorerViewImageToTextIndent = "WinExplorerViewImageToTextIndent";
		public static string OptWinExplorerViewItemWidth = "WinExplorerViewItemWidth";
		public static string OptWinExplorerViewGroupCaptionButtonIndent = "WinExplorerViewGroupCaptionButtonIndent";
		public static string OptWinExplorerViewGroupIndent = "WinExplorerViewGroupIndent";
		public static string OptWinExplorerViewItemImageMargins = "WinExplorerViewItemImageMargins";
		public static string OptWinExplorerViewItemCheckBoxMargins = "WinExplorerViewItemCheckBoxMargins";
		/// <summary>
		/// The value is the bare word "Opacity", with no Pivot prefix, unlike the field name.
		/// </summary>
		public static string OptPivotTotalRowOpacity = "Opacity";
	}

	/// <summary>
	/// Accordion skin access. Unlike GridSkins it has no cache, no null-provider default and no
	/// color-scheme step.
	/// </summary>
	public class AccordionControlSkins  {
		/// <summary>
		/// The provider is forwarded unchanged. A null provider goes to SkinManager as null, and
		/// every call makes a new lookup.
		/// </summary>
		public static Skin GetSkin(ISkinProvider provider) {
			return SkinManager.Default.GetSkin(SkinProductId.AccordionControl, provider);
		}
		/// <summary>
		/// Mutable static name strings, like the grid group: reassigning one changes what every
		/// later reader in the process sees.
		/// </summary>
		public static string SkinBackground = "Background";
		public static string SkinItem = "Item";
		public static string SkinRootGroup = "RootGroup";
		public static string SkinGroup = "Group";
		public static string SkinGroupOpenButton = "GroupOpenButton";
		public static string SkinGroupCloseButton = "GroupCloseButton";
		public static string SkinRootGroupOpenButton = "RootGroupOpenButton";
		public static string SkinRootGroupCloseButton = "RootGroupCloseButton";
		public static string SkinItemOpenButton = "ItemOpenButton";
		public static string SkinItemCloseButton = "ItemCloseButton";
		public static string SkinSearchControl = "SearchControl";
		public static string SkinExpandButton = "ExpandButton";
		public static string SkinSeparator = "Separator";
		public static string SkinMinimizedSeparator = "MinimizedSeparator";
		public static string SkinNavigationPanelBackground = "NavigationPanelBackground";
		public static string SkinNavigationPanelItem = "NavigationPanelItem";
		public static string SkinNavigationPanelMoreItem = "NavigationPanelMoreItem";
		public static string SkinMinimizedElement = "MinimizedElement";
		/// <summary>
		/// This is the only Opt-prefixed name in the accordion group. All the others carry the Skin
		/// prefix.
		/// </summary>
		public static string OptGlyphToTextIndent = "GlyphToTextIndent";
	}
}
