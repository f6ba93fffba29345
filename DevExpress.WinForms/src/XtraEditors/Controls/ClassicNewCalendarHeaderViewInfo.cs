/*
 * Lays out the calendar header for the classic-new calendar style, which shows only month
 * navigation. The year buttons and year caption are turned off. The month decrease and increase
 * buttons sit at the left and right edges and span the full content height. The month caption is
 * centered between them and limited to the width left over. When the Skin style is active, the
 * header's skin background element converts between outer bounds and content bounds; without that
 * element the two are equal. Pressing the header asks the owning ClassicNewCalendarViewInfo to
 * check whether to show its popup month list.
 */
using DevExpress.Data.Helpers;
using System.Drawing;
using DevExpress.Utils.Text;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.XtraPrinting;
namespace DevExpress.XtraEditors.Controls {
	public class ClassicNewCalendarHeaderViewInfo : CalendarHeaderViewInfo, ICalendarClickableObject {
		public ClassicNewCalendarHeaderViewInfo(CalendarViewInfoBase viewInfo) : base(viewInfo) {
			ShowYearIncreaseButton = false;
			ShowYearDecreaseButton = false;
		}
		/// <summary>
		/// Both arrow getters read the classic-new arrow elements from the active skin; the
		/// Initialize overrides assign them to the month buttons.
		/// </summary>
		protected internal virtual SkinElement GetLeftArrowElement() {
			return EditorsSkins.GetSkin(ViewInfo.LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarLeftArrowClassicNew];
		}
		protected internal virtual SkinElement GetRightArrowElement() {
			return EditorsSkins.GetSkin(ViewInfo.LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarRightArrowClassicNew];
		}
		protected override void InitializeMonthIncreaseSkinElement() {
			MonthIncreaseButton.SkinElement = GetRightArrowElement();
		}
		protected override void InitializeMonthDecreaseSkinElement() {
			MonthDecreaseButton.SkinElement = GetLeftArrowElement();
		}
		/// <summary>
		/// Keeps the base horizontal placement and stretches the button vertically to the content
		/// area.
		/// </summary>
		protected override Rectangle CalcMonthDecreaseButtonBounds() {
			Rectangle baseBounds = base.CalcMonthDecreaseButtonBounds();
			return new Rectangle(baseBounds.X, ContentBounds.Y, baseBounds.Width, ContentBounds.Height);
		}
		protected internal override bool ShowYearNavigationButtons { get { return false; } }
		public override bool ShowYearCaption { get { return false; } }
		/// <summary>
		/// Anchored to the right content edge, using the width already stored in
		/// MonthIncreaseButton.Bounds, so that width must be computed before this runs.
		/// </summary>
		protected override Rectangle CalcMonthIncreaseButtonBounds() {
			return new Rectangle(ContentBounds.Right - MonthIncreaseButton.Bounds.Width, ContentBounds.Y,
				MonthIncreaseButton.Bounds.Width, ContentBounds.Height);
		}
		/// <summary>
		/// The available width assumes both buttons have the increase button's width. For content
		/// width 200, button width 20 and indent 4, the limit is 200−40−8=152. A caption measured
		/// at 170 is cut to 152 and starts 24 pixels in from the left.
		/// </summary>
		protected override Rectangle CalcMonthCaptionBounds() {
			int width = ContentBounds.Width - MonthIncreaseButton.Bounds.Width * 2 - RealButtonToCaptionIndent * 2;
			int calcWidth = MonthCaptionBounds.Width;
			if(calcWidth > width) calcWidth = width;
			return new Rectangle(ContentBounds.X + (ContentBounds.Width - calcWidth) / 2, ContentBounds.Y + (ContentBounds.Height - MonthCaptionBounds.Height) / 2,
				calcWidth, MonthCaptionBounds.Height);
		}
		/// <summary>
		/// Returns null when the skin has no classic-new header element; otherwise the info covers
		/// Bounds and draws with the calendar's graphics cache.
		/// </summary>
		protected internal override SkinElementInfo GetBackgroundInfo() {
			SkinElement element = EditorsSkins.GetSkin(ViewInfo.LookAndFeel.ActiveLookAndFeel)[EditorsSkins.SkinCalendarHeaderClassicNew];
			return element == null ? null : new SkinElementInfo(element, Bounds) { Cache = ViewInfo.GInfo.Cache };
		}
		/// <summary>
		/// Non-skin styles use the base sizing. With a skin, the element's margins are added around
		/// the content size.
		/// </summary>
		protected override Size CalcSizeFromContentSize(Size contentSize) {
			if(ViewInfo.LookAndFeel.ActiveStyle != LookAndFeel.ActiveLookAndFeelStyle.Skin) return base.CalcSizeFromContentSize(contentSize);
			SkinElementInfo info = GetBackgroundInfo();
			if(info == null) return contentSize;
			return SkinElementPainter.Default.CalcBoundsByClientRectangle(info, new Rectangle(Point.Empty, contentSize)).Size;
		}
		/// <summary>
		/// The inverse of CalcSizeFromContentSize: with a skin, the element's margins are removed
		/// from the bounds.
		/// </summary>
		protected override Rectangle CalcContentBounds(Rectangle bounds) {
			if(ViewInfo.LookAndFeel.ActiveStyle != LookAndFeel.ActiveLookAndFeelStyle.Skin) return base.CalcContentBounds(bounds);
			SkinElementInfo info = GetBackgroundInfo();
			if(info == null) return bounds;
			return SkinElementPainter.Default.GetObjectClientRectangle(info, bounds);
		}
        #region ICalendarClickableObject Members
        void ICalendarClickableObject.OnClick() {
		}
        /// <summary>
        /// The cast requires the owning view info to be a ClassicNewCalendarViewInfo; any other
        /// type throws InvalidCastException.
        /// </summary>
        void ICalendarClickableObject.OnPress() {
            ((ClassicNewCalendarViewInfo)ViewInfo).CheckShowPopupMonthList();
		}
		#endregion
	}
}
