/*
 * Declares calendar option enums, a callback contract for appearance owners, a week-number event
 * delegate, and a date owner that converts edit values in both directions.
 */
using System;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Repository {
	public enum CalendarSelectionMode { Single, Multiple }
	public enum CalendarView { Default, Vista, Classic, TouchUI, ClassicNew, Fluent }
	public enum ExportMode { Default, DisplayText, Value }
	public interface ICalendarAppearancesOwner {
		void OnAppearanceChanged();
        bool IsLoading { get; }
	}
	public delegate void CustomWeekNumberEventHandler(object sender, CustomWeekNumberEventArgs e);
	/// <summary>
	/// Both conversion methods return ConvertEditValueEventArgs, so callers take the converted
	/// value from that args object.
	/// </summary>
	public interface IDateTimeOwner {
		object NullDate { get; }
		ConvertEditValueEventArgs DoParseEditValue(object value);
		ConvertEditValueEventArgs DoFormatEditValue(object value);
	}
}
