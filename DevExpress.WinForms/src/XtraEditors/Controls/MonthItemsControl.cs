/*
 * Month variant of the dynamic items control. Its values are DateTimes, neighbors are one calendar
 * month apart inside MinValue..MaxValue, and text is the current culture's month name with a
 * four-digit year. When neither bound is a DateTime extreme, the item count is capped by the
 * number of months in the range. Out-of-range steps and values that cannot convert to DateTime
 * yield InvalidValue or empty text instead of throwing. Its view info makes item text bold and
 * centered.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraEditors.Controls {
	internal class MonthItemsControlViewInfo : DynamicItemsControlViewInfo {
		public MonthItemsControlViewInfo(MonthItemsControl owner) : base(owner) {}
		protected override AppearanceDefault CreateDefaultAppearance() {
			AppearanceDefault res = base.CreateDefaultAppearance();
			res.FontStyleDelta = FontStyle.Bold;
			res.HAlignment = HorzAlignment.Center;
			return res;
		}
		protected override AppearanceDefault CreateDefaultAppearance(Color foreColor, Color backColor) { return new AppearanceDefault(foreColor, backColor) {
			HAlignment = PaintAppearance.HAlignment,
			VAlignment = PaintAppearance.TextOptions.VAlignment,
			FontStyleDelta = FontStyle.Bold
		}; }
	}
	internal class MonthItemsControl : DynamicItemsControl {
		public MonthItemsControl() : base() {
			MinValue = DateTime.MinValue;
			MaxValue = DateTime.MaxValue;
			SelectedValue = DateTime.Today.Date;
		}
		protected internal override bool GetIsBestFit() {
			if(MaxValue == DateTime.MaxValue || MinValue == DateTime.MinValue) return false;
			return GetAvailMonthsCount() <= MaxItemsCount;
		}
		protected int GetAvailMonthsCount() {
			int minMonth = MinValue.Month;
			// Only years and months count and days are ignored: November of one year to February
			// of the next gives minMonth 11, maxMonth 2 + 12 = 14 and a count of 4; a max before
			// the min still yields 1.
			int maxMonth = MaxValue.Month + (MaxValue.Year - MinValue.Year) * 12;
			int count = Math.Max(1, maxMonth - minMonth + 1);
			return count;
		}
		public override int GetActualMaxItemsCount() {
			int maxItemsCount = base.GetActualMaxItemsCount();
			if(MaxValue == DateTime.MaxValue || MinValue == DateTime.MinValue) return maxItemsCount;
			int count = GetAvailMonthsCount();
			return Math.Min(count, maxItemsCount);
		}
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new MonthItemsControlViewInfo(this); }
		public DateTime SelectedDate {
			get { return Convert.ToDateTime(SelectedValue); }
			set { SelectedValue = value; }
		}
		public DateTime MinValue { get; set; }
		public DateTime MaxValue { get; set; }
		protected internal override object MinValueItem { get { return new DateTime(MinValue.Year, MinValue.Month, 1); } }
		protected internal override object GetPrevValue(object value) {
			try {
				if(object.Equals(value, InvalidValue)) return value;
				var date = Convert.ToDateTime(value);
				// AddMonths clamps the day, so the 31st stepping into a 30-day month lands on the
				// 30th. Stepping back from DateTime.MinValue throws and is caught as InvalidValue.
				// The bound check compares day and time as well, not just the month.
				date = date.AddMonths(-1);
				if(date < MinValue) { return InvalidValue; }
				return date;
			} catch(Exception) { return InvalidValue; }
		}
		protected internal override object GetNextValue(object value) {
			try {
				if(object.Equals(value, InvalidValue)) return value;
				var date = Convert.ToDateTime(value);
				date = date.AddMonths(1);
				if(date > MaxValue) { return InvalidValue; }
				return date;
			} catch(Exception) { return InvalidValue; }
		}
		protected internal override string GetDisplayText(object value) {
			try {
				var date = Convert.ToDateTime(value);
				return string.Format("{0} {1:D4}", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month), date.Year);
			} catch(Exception) { return string.Empty; }
		}
		protected override object GetDefaultValue() { return DateTime.Today.Date; }
	}
}
