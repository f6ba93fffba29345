/*
 * Provides calendar arrow and caption navigation, range-checked date arithmetic, a color blend
 * helper, week-day abbreviation event data, and a vertical list of value items with its layout and
 * painting. The handler turns button clicks into signed step counts, scaled by the number of
 * visible calendars and mirrored under right-to-left, and hands them to the base navigation. The
 * list view info builds item infos outward from a center value, reusing earlier items that hold
 * equal values. Each item takes its state from the selected, hot and disabled values and then
 * picks the matching appearance. The painter draws each item's background and then its text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Animation;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Calendar;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// Handles clicks on the calendar header buttons, turning each into a date step or a view
	/// change on the owning calendar.
	/// </summary>
	public class VistaCalendarControlHandler : CalendarControlHandler {
		public VistaCalendarControlHandler(CalendarControlBase calendar) : base(calendar) { }
#pragma warning disable 1591
		/// <summary>
		/// True when dt falls in a later month than today; only year and month are compared, so two
		/// dates in the same month give false.
		/// </summary>
		bool GetDateChangeDirection(DateTime dt, DateTime today) {
			if(dt.Year > today.Year) return true;
			if(dt.Year == today.Year && dt.Month > today.Month) return true;
			return false;
		}
		/// <summary>
		/// Default view: the early return is taken when only the month numbers match. Otherwise the
		/// selected date is later (true) or earlier (false) than today, and that picks SwitchToLeft
		/// or SwitchToRight.
		/// </summary>
		protected internal virtual void OnTodayCaptionButtonClick(object sender, EventArgs e) {
#pragma warning restore 1591
			if(View == Controls.DateEditCalendarViewType.Default) {
				if(SelectedDate.Month == Calendar.GetTodayDate().Month) {
					SelectedDate = Calendar.GetTodayDateTime();
					Calendar.RaiseTodayClick();
					return;
				}
				bool back = GetDateChangeDirection(SelectedDate, this.Calendar.GetTodayDate());
				if(back)
					ViewInfo.SwitchType = SwitchStateType.SwitchToLeft;
				else
					ViewInfo.SwitchType = SwitchStateType.SwitchToRight;
				// The date change sits between the state-changing and state-changed calls, so the
				// view info sees the direction and both ends of the change.
				ViewInfo.OnStateChanging(View, View, true);
				SelectedDate = Calendar.GetTodayDateTime();
				ViewInfo.OnStateChanged(View, View, true);
			} else if(Calendar.IsAllowedView(DateEditCalendarViewType.MonthInfo)) {
				ViewInfo.OnViewChanging(View, Controls.DateEditCalendarViewType.MonthInfo, false);
				SelectedDate = Calendar.GetTodayDateTime();
				Calendar.SetViewCore(Controls.DateEditCalendarViewType.MonthInfo);
				ViewInfo.OnViewChanged(View, Controls.DateEditCalendarViewType.MonthInfo, true);
			}
			// Raised for the default-view switch, and also when MonthInfo is not allowed and
			// nothing else happened; the same-month path raised it already and returned.
			Calendar.RaiseTodayClick();
		}
		/// <summary>
		/// Number of calendars on screen; a grid of 2 rows and 3 columns gives 6, so one arrow
		/// click steps 6 units.
		/// </summary>
		protected int CalendarsCount { get { return ViewInfo.ActualRowCount * ViewInfo.ActualColumnCount; } }
#pragma warning disable 1591
		protected internal virtual void OnForwardArrowClick(object sender, EventArgs e) {
#pragma warning restore 1591
			// Under right-to-left the forward arrow steps backward, so it matches the mirrored
			// layout.
			OnArrowClick(IsRightToLeft ? -CalendarsCount : CalendarsCount, 0);
		}
#pragma warning disable 1591
		/// <summary>
		/// Second-arrow clicks put the count in the second argument; the first stays 0.
		/// </summary>
		protected internal virtual void OnForwardArrow2Click(object sender, EventArgs e) {
#pragma warning restore 1591
			OnArrowClick(0, IsRightToLeft ? -CalendarsCount : CalendarsCount);
		}
#pragma warning disable 1591
		protected internal virtual void OnBackwardArrowClick(object sender, EventArgs e) {
#pragma warning restore 1591
			OnArrowClick(IsRightToLeft ? CalendarsCount : -CalendarsCount, 0);
		}
#pragma warning disable 1591
		protected internal virtual void OnBackwardArrow2Click(object sender, EventArgs e) {
#pragma warning restore 1591
			OnArrowClick(0, IsRightToLeft ? CalendarsCount : -CalendarsCount);
		}
#pragma warning disable 1591
		protected internal virtual void OnCaptionButtonClick(object sender, EventArgs e) {
#pragma warning restore 1591
			Calendar.CheckViewInfo();
			Calendar.IncView();
		}
		/// <summary>
		/// Maps the two step counts to UpdateDateTime arguments by view. Default swaps their order,
		/// QuarterInfo and YearInfo pass dir as is, YearsInfo scales by 10 and YearsGroupInfo by
		/// 100, so dir 1 in YearsInfo gives 10. Any other view keeps SelectedDate.
		/// </summary>
		protected virtual DateTime GetDateTimeAfterNavigating(int dir, int dir2) {
			if(View == Controls.DateEditCalendarViewType.Default)
				return UpdateDateTime(dir2, dir, 0);
			if(View == DateEditCalendarViewType.QuarterInfo)
				return UpdateDateTime(dir, 0, 0);
			if(View == DateEditCalendarViewType.YearInfo)
				return UpdateDateTime(dir, 0, 0);
			if(View == DateEditCalendarViewType.YearsInfo)
				return UpdateDateTime(dir * 10, 0, 0);
			if(View == DateEditCalendarViewType.YearsGroupInfo)
				return UpdateDateTime(dir * 100, 0, 0);
			return SelectedDate;
		}
		/// <summary>
		/// Every arrow click and scroll step goes through here to the base NavigateNextView.
		/// </summary>
		protected virtual void OnArrowClick(int dir, int dir2) { 
			NavigateNextView(dir, dir2);
		}
		/// <summary>
		/// Scrolling steps one unit, ignoring CalendarsCount and right-to-left.
		/// </summary>
		protected override void OnScrollLeft() {
			OnArrowClick(-1, 0);
		}
		protected override void OnScrollRight() {
			OnArrowClick(1, 0);
		}
	}
	/// <summary>
	/// Date arithmetic that returns the input unchanged, instead of letting DateTime throw, when
	/// the result would leave the DateTime range.
	/// </summary>
	public static class CalendarControlHelper {
		public static DateTime AddDays(DateTime dateTime, int value) {
			// For value -5, any date earlier than MinValue plus 5 days comes back unchanged. The
			// step is applied whole or not at all, never clamped part way.
			if(value < 0 && dateTime < DateTime.MinValue.AddDays(-value)) return dateTime;
			if(value > 0 && dateTime > DateTime.MaxValue.AddDays(-value)) return dateTime;
			return dateTime.AddDays(value);
		}
		public static DateTime AddMonths(DateTime dateTime, int value) { 
			// Same range check as AddDays, measured in months.
			if(value < 0 && dateTime < DateTime.MinValue.AddMonths(-value)) return dateTime;
			if(value > 0 && dateTime > DateTime.MaxValue.AddMonths(-value)) return dateTime;
			return dateTime.AddMonths(value);
		}
		public static DateTime AddYears(DateTime dateTime, int value) {
			// Same range check as AddDays, measured in years.
			if(value < 0 && dateTime < DateTime.MinValue.AddYears(-value)) return dateTime;
			if(value > 0 && dateTime > DateTime.MaxValue.AddYears(-value)) return dateTime;
			return dateTime.AddYears(value);
		}
	}
	/// <summary>
	/// Linear interpolation between two colors. Opacity 0 gives the back color and 1 gives the fore
	/// color, and alpha is always 255.
	/// </summary>
	static class ColorAnimationHelper {
		public static Color BlendColor(AppearanceObject appearance, float opacity) {
			return BlendColor(appearance.BackColor, appearance.ForeColor, opacity);
		}
		public static Color BlendColor(Color backColor, Color foreColor, float opacity) {
			// Back R 200, fore R 100, opacity 0.5: 200 + (100 - 200) * 0.5 = 150. The byte cast
			// truncates any fraction.
			return Color.FromArgb(255, (byte)(backColor.R + (foreColor.R - backColor.R) * opacity), (byte)(backColor.G + (foreColor.G - backColor.G) * opacity), (byte)(backColor.B + (foreColor.B - backColor.B) * opacity));
		}
	}
	/// <summary>
	/// Day and DefaultDayAbbreviation are read-only; only Value can be set, so a handler can
	/// replace the abbreviation the calendar shows.
	/// </summary>
	public class CustomWeekDayAbbreviationEventArgs: EventArgs {
		string defaultDayAbbreviation, valueCore;
		string day;
		public CustomWeekDayAbbreviationEventArgs(string day, string defaultDayAbbreviation, string valueCore) {
			this.defaultDayAbbreviation = defaultDayAbbreviation;
			this.valueCore = valueCore;
			this.day = day;
		}
		public string Day { get { return day; } }
		public string DefaultDayAbbreviation { get { return defaultDayAbbreviation; } }
		public string Value { get { return valueCore; } set { valueCore = value; } }
	}
}
namespace DevExpress.XtraEditors.Controls {
	using DevExpress.Utils.VisualEffects;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.XtraEditors.Drawing;
	/// <summary>
	/// Layout and state of one row in the item list. It reads padding, selection and appearances
	/// from the view info that owns it.
	/// </summary>
	class DynamicItemsControlItemInfo {
		public DynamicItemsControlItemInfo(DynamicItemsControlViewInfo viewInfo) {
			this.ViewInfo = viewInfo;
		}
		public DynamicItemsControlViewInfo ViewInfo { get; private set; }
		public object Value { get; set; }
		public string Text { get; set; }
		public ObjectState State { get; set; }
		public Rectangle Bounds { get; set; }
		public Rectangle TextBounds { get; set; }
		public AppearanceObject Appearance { get; set; }
		public void CalcViewInfo(Rectangle bounds) {
			Bounds = bounds;
			TextBounds = CalcTextBounds();
		}
		/// <summary>
		/// Bounds of 0,0,100,20 with padding 3 on every side give text bounds of 3,3,94,14.
		/// </summary>
		protected Rectangle CalcTextBounds() {
			return new Rectangle(Bounds.X + ViewInfo.ItemPadding.Left,
				Bounds.Y + ViewInfo.ItemPadding.Top,
				Bounds.Width - ViewInfo.ItemPadding.Horizontal,
				Bounds.Height - ViewInfo.ItemPadding.Vertical);
		}
		public SkinElementInfo GetBackgroundInfo() {
			return ViewInfo.GetItemBackgroundInfo(this);
		}
		/// <summary>
		/// The checks run in order, so disabled overrides hot and hot overrides selected. An item
		/// that is both selected and hovered shows as Hot.
		/// </summary>
		protected internal virtual void UpdateState() {
			State = ObjectState.Normal;
			if(Value == ViewInfo.SelectedValue)
				State = ObjectState.Selected;
			if(Value == ViewInfo.HighlightedValue)
				State = ObjectState.Hot;
			if(ViewInfo.IsDisabled(Value))
				State = ObjectState.Disabled;
		}
		/// <summary>
		/// Must follow UpdateState. A state not listed leaves the previous Appearance in place.
		/// </summary>
		protected internal virtual void UpdateAppearance() {
			switch(State) {
				case ObjectState.Normal:
					Appearance = ViewInfo.PaintAppearance;
					break;
				case ObjectState.Hot:
					Appearance = ViewInfo.AppearanceHighlight;
					break;
				case ObjectState.Selected:
					Appearance = ViewInfo.AppearanceSelected;
					break;
				case ObjectState.Disabled:
					Appearance = ViewInfo.AppearanceDisabled;
					break;
			}
		}
	}
	/// <summary>
	/// Lays out items in the content rectangle, either centered on a value or stacked from the
	/// minimum value in best-fit mode. It keeps the state appearances and the hot item.
	/// </summary>
	class DynamicItemsControlViewInfo : BaseStyleControlViewInfo {
		public DynamicItemsControlViewInfo(DynamicItemsControl owner) : base(owner) {
		}
		protected int ItemHeight { get; set; }
		/// <summary>
		/// Order matters: CalcItemHeight measures the three state appearances built by
		/// UpdatePaintAppearance and adds ItemPadding, so both must be set first.
		/// </summary>
		protected override void CalcConstants() {
			base.CalcConstants();
			UpdatePaintAppearance();
			ItemPadding = GetItemPadding();
			ItemHeight = CalcItemHeight();
		}
		/// <summary>
		/// Width 0 leaves the width to the caller. An item height of 20 with 7 items gives a height
		/// of 140.
		/// </summary>
		public override Size CalcBestFit(Graphics g) {
			CalcConstants();
			return new Size(0, ItemHeight * OwnerItemsControl.GetActualMaxItemsCount());
		}
		AppearanceDefault defaultAppearanceHighlight;
		AppearanceDefault defaultAppearanceSelected;
		AppearanceDefault defaultAppearanceDisabled;
		/// <summary>
		/// The state defaults copy their alignment from PaintAppearance, so all states line up with
		/// normal items.
		/// </summary>
		protected virtual AppearanceDefault CreateDefaultAppearance(Color foreColor, Color backColor) {
			return new AppearanceDefault(foreColor, backColor) {
				HAlignment = PaintAppearance.HAlignment,
				VAlignment = PaintAppearance.TextOptions.VAlignment
			};
		}
		/// <summary>
		/// These color getters return Color.Empty here; subclasses override them to supply state
		/// colors.
		/// </summary>
		protected virtual Color GetHighlightTextColor() {
			return Color.Empty;
		}
		protected virtual Color GetHighlightColor() {
			return Color.Empty;
		}
		protected virtual Color GetSelectedTextColor() {
			return Color.Empty;
		}
		protected virtual Color GetSelectedColor() {
			return Color.Empty;
		}
		protected virtual Color GetDisabledTextColor() {
			return Color.Empty;
		}
		protected virtual Color GetDisabledColor() {
			return Color.Empty;
		}
		/// <summary>
		/// Created once from the color getters and cached until ResetAppearanceDefault clears it.
		/// </summary>
		public virtual AppearanceDefault DefaultAppearanceHighlight {
			get {
				if(defaultAppearanceHighlight == null) {
					defaultAppearanceHighlight = CreateDefaultAppearance(GetHighlightTextColor(), GetHighlightColor());
				}
				return defaultAppearanceHighlight;
			}
		}
		public virtual AppearanceDefault DefaultAppearanceSelected {
			get {
				if(defaultAppearanceSelected == null) {
					defaultAppearanceSelected = CreateDefaultAppearance(GetSelectedTextColor(), GetSelectedColor());
				}
				return defaultAppearanceSelected;
			}
		}
		public virtual AppearanceDefault DefaultAppearanceDisabled {
			get {
				if(defaultAppearanceDisabled == null) {
					defaultAppearanceDisabled = CreateDefaultAppearance(GetDisabledTextColor(), GetDisabledColor());
				}
				return defaultAppearanceDisabled;
			}
		}
		/// <summary>
		/// Clears the three cached defaults so the next access rebuilds them from the current color
		/// getters.
		/// </summary>
		protected internal override void ResetAppearanceDefault() {
			base.ResetAppearanceDefault();
			defaultAppearanceDisabled = null;
			defaultAppearanceHighlight = null;
			defaultAppearanceSelected = null;
		}
		public AppearanceObject AppearanceHighlight { get; set; }
		public AppearanceObject AppearanceSelected { get; set; }
		public AppearanceObject AppearanceDisabled { get; set; }
		public DynamicItemsControl OwnerItemsControl { get { return (DynamicItemsControl)OwnerControl; } }
		/// <summary>
		/// Each state appearance is rebuilt each time from the owner's per-state appearance and the
		/// style controller's appearance (skipped when there is none), with that state's default.
		/// The right-to-left setting is then copied onto it.
		/// </summary>
		public override void UpdatePaintAppearance() {
			base.UpdatePaintAppearance();
			AppearanceHighlight = new AppearanceObject();
			AppearanceHelper.Combine(AppearanceHighlight,
				new AppearanceObject[] { OwnerItemsControl.AppearanceItemHighlight,
				StyleController == null ? null : StyleController.Appearance },
				DefaultAppearanceHighlight);
			AppearanceHighlight.TextOptions.RightToLeft = RightToLeft;
			AppearanceSelected = new AppearanceObject();
			AppearanceHelper.Combine(AppearanceSelected,
				new AppearanceObject[] { OwnerItemsControl.AppearanceItemSelected,
				StyleController == null ? null : StyleController.Appearance },
				DefaultAppearanceSelected);
			AppearanceSelected.TextOptions.RightToLeft = RightToLeft;
			AppearanceDisabled = new AppearanceObject();
			AppearanceHelper.Combine(AppearanceDisabled, new AppearanceObject[] { OwnerItemsControl.AppearanceItemDisabled,
				StyleController == null ? null : StyleController.Appearance },
				DefaultAppearanceDisabled);
			AppearanceDisabled.TextOptions.RightToLeft = RightToLeft;
		}
		/// <summary>
		/// Uses the tallest text of the four appearances so that a state change never changes row
		/// height. Heights of 15, 17, 15 and 15 with padding 3 give 17 + 6 = 23.
		/// </summary>
		private int CalcItemHeight() {
			int h = PaintAppearance.CalcDefaultTextSize(GInfo.Cache).Height;
			h = Math.Max(h, AppearanceHighlight.CalcDefaultTextSize(GInfo.Cache).Height);
			h = Math.Max(h, AppearanceSelected.CalcDefaultTextSize(GInfo.Cache).Height);
			h = Math.Max(h, AppearanceDisabled.CalcDefaultTextSize(GInfo.Cache).Height);
			h += ItemPadding.Vertical;
			return h;
		}
		public System.Windows.Forms.Padding ItemPadding { get; private set; }
		/// <summary>
		/// Scales by the DPI factor and truncates; a side of 3 at scale 1.5 becomes 4.
		/// </summary>
		protected System.Windows.Forms.Padding ScalePadding(System.Windows.Forms.Padding p) {
			float scale = DevExpress.Skins.DpiProvider.Default.DpiScaleFactor;
			return new System.Windows.Forms.Padding((int)(p.Left * scale),
				(int)(p.Top * scale),
				(int)(p.Right * scale),
				(int)(p.Bottom * scale));
		}
		/// <summary>
		/// An empty padding counts as unset and becomes 3 on every side before scaling.
		/// </summary>
		protected virtual System.Windows.Forms.Padding GetItemPadding() {
			if(OwnerItemsControl.ItemPadding == System.Windows.Forms.Padding.Empty)
				return ScalePadding(new System.Windows.Forms.Padding(3));
			return ScalePadding(OwnerItemsControl.ItemPadding);
		}
		protected override void CalcRects() {
			base.CalcRects();
			CalcContent();
		}
		/// <summary>
		/// Passes the previous Items as a cache so that items with unchanged values are reused,
		/// then refreshes every item's state and appearance.
		/// </summary>
		protected virtual void CalcContent() {
			Items = CreateItems(Items);
			UpdateItems();
		}
		/// <summary>
		/// Stacks exactly the owner's maximum item count from the top, starting at MinValue,
		/// whatever the content height.
		/// </summary>
		protected virtual List<DynamicItemsControlItemInfo> CreateBestFitItems(List<DynamicItemsControlItemInfo> cached) {
			Rectangle firstItemBounds = GetFirstItemBounds();
			Rectangle bounds = firstItemBounds;
			object value = MinValue;
			DynamicItemsControlItemInfo item = null;
			int count = OwnerItemsControl.GetActualMaxItemsCount();
			List<DynamicItemsControlItemInfo> res = new List<DynamicItemsControlItemInfo>();
			for(int i = 0; i < count; i++) {
				item = CreateItemInfo(cached, value);
				item.CalcViewInfo(bounds);
				res.Add(item);
				value = GetNextValue(value);
				bounds.Y += ItemHeight;
			}
			return res;
		}
		/// <summary>
		/// The center item is vertically centered. The first loop walks upward with previous values
		/// and the second walks downward with next values. Items are stored as center, then upward,
		/// then downward, which is not screen order. Either loop stops at InvalidValue.
		/// </summary>
		protected virtual List<DynamicItemsControlItemInfo> CreateItems(List<DynamicItemsControlItemInfo> cached) {
			if(OwnerItemsControl.GetIsBestFit()) return CreateBestFitItems(cached);
			Rectangle firstItemBounds = GetCenterItemBounds();
			Rectangle bounds = firstItemBounds;
			object value = CenterValue;
			DynamicItemsControlItemInfo item = null;
			List<DynamicItemsControlItemInfo> res = new List<DynamicItemsControlItemInfo>();
			do {
				if(value == DynamicItemsControl.InvalidValue) break;
				item = CreateItemInfo(cached, value);
				item.CalcViewInfo(bounds);
				res.Add(item);
				value = GetPrevValue(value);
				bounds.Y -= ItemHeight;
			} while (bounds.Bottom >= ContentRect.Y);
			// Reads the field, which the CenterValue read above has already resolved. Continuing
			// that example, the downward items sit at 60, 80 and 100, since Y 100 still passes the
			// <= test.
			value = GetNextValue(centerValue);
			bounds = firstItemBounds;
			bounds.Y += ItemHeight;
			do {
				if(value == DynamicItemsControl.InvalidValue) break;
				item = CreateItemInfo(cached, value);
				item.CalcViewInfo(bounds);
				res.Add(item);
				value = GetNextValue(value);
				bounds.Y += ItemHeight;
			} while (bounds.Y <= ContentRect.Bottom);
			return res;
		}
		public DynamicItemsControlItemInfo GetFirstVisibleItem() {
			foreach(DynamicItemsControlItemInfo item in Items) {
				// An item whose top edge sits exactly at the top of the content area counts as
				// the first visible item.
				if(ContentRect.Y <= item.Bounds.Y)
					return item;
			}
			return null;
		}
		public DynamicItemsControlItemInfo GetLastVisibleItem() {
			DynamicItemsControlItemInfo res = null;
			foreach(DynamicItemsControlItemInfo item in Items) {
				// Returns the last item before the first one that passes the bottom edge. When
				// every item fits, the loop ends and the last item is returned.
				if(ContentRect.Bottom < item.Bounds.Bottom) return res;
				res = item;
			}
			return res;
		}
		protected object GetNextValue(object value) {
			return OwnerItemsControl.GetNextValue(value);
		}
		protected object GetPrevValue(object value) {
			return OwnerItemsControl.GetPrevValue(value);
		}
		/// <summary>
		/// A cached item with an equal value is reused and removed, so each one is reused at most
		/// once. Reused items keep their old Text, and the caller recomputes their bounds.
		/// </summary>
		protected DynamicItemsControlItemInfo CreateItemInfo(List<DynamicItemsControlItemInfo> cached, object value) {
			if(cached == null) return new DynamicItemsControlItemInfo(this) { Value = value, Text = GetDisplayText(value) };
			foreach(DynamicItemsControlItemInfo item in cached) {
				if(object.Equals(item.Value, value)) {
					cached.Remove(item);
					return item;
				}
			}
			return new DynamicItemsControlItemInfo(this) { Value = value, Text = GetDisplayText(value) };
		}
		protected string GetDisplayText(object value) {
			return OwnerItemsControl.GetDisplayText(value);
		}
		/// <summary>
		/// Starts as InvalidValue; the CenterValue getter then falls back to the owner's
		/// SelectedValue and keeps it.
		/// </summary>
		object centerValue = DynamicItemsControl.InvalidValue;
		protected internal object CenterValue {
			get {
				if(centerValue == DynamicItemsControl.InvalidValue)
					centerValue = OwnerItemsControl.SelectedValue;
				return centerValue;
			}
			set {
				// Comparing through the getter resolves the fallback first. Any real change
				// rebuilds the items.
				if(CenterValue == value) return;
				centerValue = value;
				OnCenterValueChanged();
			}
		}
		protected internal object MinValue { get { return OwnerItemsControl.MinValueItem; } }
		protected virtual void OnCenterValueChanged() {
			CalcContent();
		}
		protected void UpdateItems() {
			foreach(DynamicItemsControlItemInfo item in Items) {
				UpdateItem(item);
			}
		}
		protected void UpdateItem(DynamicItemsControlItemInfo item) {
			item.UpdateState();
			item.UpdateAppearance();
		}
		/// <summary>
		/// Content height 100 and item height 20 put the center item at offset 40; an odd leftover
		/// pixel is dropped by integer division.
		/// </summary>
		protected virtual Rectangle GetCenterItemBounds() {
			return new Rectangle(ContentRect.X, ContentRect.Y + (ContentRect.Height - ItemHeight) / 2, ContentRect.Width, ItemHeight);
		}
		protected virtual Rectangle GetFirstItemBounds() {
			return new Rectangle(ContentRect.X, ContentRect.Y, ContentRect.Width, ItemHeight);
		}
		public List<DynamicItemsControlItemInfo> Items { get; private set; }
		/// <summary>
		/// Returns null for Normal items, and the painter then fills them with the item appearance.
		/// Other states use the skin's highlighted-item element with the item's state.
		/// </summary>
		public SkinElementInfo GetItemBackgroundInfo(DynamicItemsControlItemInfo info) {
			if(info.State == ObjectState.Normal) return null;
			SkinElementInfo res = new SkinElementInfo(CommonSkins.GetSkin(OwnerItemsControl.LookAndFeel.ActiveLookAndFeel)[CommonSkins.SkinHighlightedItem], info.Bounds);
			res.ImageIndex = -1;
			res.State = info.State;
			return res;
		}
		public object SelectedValue { get { return OwnerItemsControl.SelectedValue; } }
		protected internal bool IsDisabled(object value) {
			return OwnerItemsControl.IsDisabledValue(value);
		}
		/// <summary>
		/// Takes the first item in list order whose bounds hold the point. When none does, ItemInfo
		/// is left untouched.
		/// </summary>
		protected internal virtual void CalcHitInfo(DynamicItemsControlHitInfo res) {
			foreach(DynamicItemsControlItemInfo item in Items) {
				if(item.Bounds.Contains(res.HitPoint)) {
					res.ItemInfo = item;
					return;
				}
			}
		}
		DynamicItemsControlHitInfo hotInfo;
		/// <summary>
		/// A new value equal to the current one is ignored. While nothing is hot, any assignment
		/// goes through, null included.
		/// </summary>
		public DynamicItemsControlHitInfo HotInfo {
			get { return hotInfo; }
			set {
				if((HotInfo != null && HotInfo.IsEquals(value))) return;
				DynamicItemsControlHitInfo prev = HotInfo;
				hotInfo = value;
				OnHotInfoChanged(prev);
			}
		}
		/// <summary>
		/// The old item is refreshed first to drop its Hot state, then the new one. In Hover mode,
		/// hovering also selects the value. Update repaints the invalidated areas at once.
		/// </summary>
		protected virtual void OnHotInfoChanged(DynamicItemsControlHitInfo prev) {
			if(prev != null && prev.ItemInfo != null) {
				UpdateItem(prev.ItemInfo);
				OwnerControl.Invalidate(prev.ItemInfo.Bounds);
			}
			if(HotInfo != null && HotInfo.ItemInfo != null) {
				if(((DynamicItemsControl)OwnerControl).SelectionMode == DynamicItemsControlSelectionMode.Hover)
					((DynamicItemsControl)OwnerControl).SelectedValue = HotInfo.ItemInfo.Value;
				UpdateItem(HotInfo.ItemInfo);
				OwnerControl.Invalidate(HotInfo.ItemInfo.Bounds);
			}
			OwnerControl.Update();
		}
		/// <summary>
		/// InvalidValue when nothing is hot, so no item gets the Hot state from it.
		/// </summary>
		public object HighlightedValue {
			get {
				if(HotInfo == null || HotInfo.ItemInfo == null) return DynamicItemsControl.InvalidValue;
				return HotInfo.ItemInfo.Value;
			}
		}
	}
	/// <summary>
	/// Draws base content, then each item in list order, background first and text on top.
	/// </summary>
	class DynamicItemsControlPainter : BaseControlPainter {
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			base.DrawContent(info);
			DrawItems(info);
		}
		protected void DrawItems(ControlGraphicsInfoArgs info) {
			DynamicItemsControlViewInfo vi = (DynamicItemsControlViewInfo)info.ViewInfo;
			foreach(DynamicItemsControlItemInfo item in vi.Items) {
				DrawItem(info, item);
			}
		}
		protected void DrawItem(ControlGraphicsInfoArgs info, DynamicItemsControlItemInfo item) {
			DrawItemBackgound(info, item);
			DrawItemContent(info, item);
		}
		protected void DrawItemContent(ControlGraphicsInfoArgs info, DynamicItemsControlItemInfo item) {
			item.Appearance.DrawString(info.Cache, item.Text, item.TextBounds);
		}
		/// <summary>
		/// A skin element is used for non-normal states; normal items are filled with their
		/// appearance.
		/// </summary>
		protected void DrawItemBackgound(ControlGraphicsInfoArgs info, DynamicItemsControlItemInfo item) {
			SkinElementInfo backInfo = item.GetBackgroundInfo();
			if(backInfo != null) {
				ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, backInfo);
				return;
			}
			item.Appearance.FillRectangle(info.Cache, item.Bounds);
		}
	}
}
