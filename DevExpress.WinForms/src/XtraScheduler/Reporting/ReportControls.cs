using System;
using System.Drawing;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler.Reporting {
	#region ReportInfoControlBase
	/// <summary>
	/// A text of a scheduler report (the printed interval, the resource), printed in Font and
	/// ForeColor, for the time cells it describes.
	/// </summary>
	public abstract class ReportInfoControlBase : ReportViewControlBase {
		protected ReportInfoControlBase() {
			AutoScaleFont = true;
			ForeColor = Color.Black;
		}
		public global::DevExpress.Drawing.DXFont Font { get; set; }
		public bool AutoScaleFont { get; set; }
		public Color ForeColor { get; set; }
		public TimeCellsControlBase TimeCells { get; set; }
	}
	#endregion
	public class TimeIntervalInfo : ReportInfoControlBase {
	}
	public class ResourceInfo : ReportInfoControlBase {
	}
	#region CalendarControl
	/// <summary>
	/// The month calendar printed in a report's page header, over the time cells' dates.
	/// </summary>
	public class CalendarControl : ReportRelatedControlBase {
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportViewBase) }; } }
		public TimeCellsControlBase TimeCells { get; set; }
	}
	#endregion
	#region Headers
	public abstract class HorizontalHeadersControlBase : ReportRelatedControlBase {
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportViewBase) }; } }
	}
	public class HorizontalResourceHeaders : HorizontalHeadersControlBase {
	}
	/// <summary>
	/// Date headers; HorizontalHeaders, when set, are the resource headers printed above them.
	/// </summary>
	public class HorizontalDateHeaders : HorizontalHeadersControlBase {
		public HorizontalHeadersControlBase HorizontalHeaders { get; set; }
	}
	public class DayOfWeekHeaders : ReportRelatedControlBase {
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportWeekView) }; } }
		public TimeCellsControlBase TimeCells { get; set; }
	}
	#endregion
	#region DayViewTimeRuler
	/// <summary>
	/// The time ruler beside day view time cells; Corners.Top leaves room for the header rows.
	/// </summary>
	public class DayViewTimeRuler : DayViewControlBase {
		public DayViewTimeRuler() {
			Corners = new ControlCornersOptions();
		}
		public ControlCornersOptions Corners { get; private set; }
	}
	public class ControlCornersOptions {
		public int Top { get; set; }
		public int Bottom { get; set; }
	}
	#endregion
	#region DayViewTimeCells
	/// <summary>
	/// Prints a day view's time cells over VisibleTime, TimeScale apart.
	/// </summary>
	public class DayViewTimeCells : TimeCellsControlBase {
		public DayViewTimeCells() {
			ExtraCells = new ExtraCellsOptions();
			VisibleTime = TimeOfDayInterval.Day;
			TimeScale = TimeSpan.FromMinutes(30);
			ShowAllDayArea = true;
		}
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportDayView) }; } }
		protected internal override TimeCellsControlPainter CreatePainter() {
			return new TimeCellsControlPainter(false);
		}
		public ControlContentLayoutType VerticalLayoutType { get; set; }
		public ExtraCellsOptions ExtraCells { get; private set; }
		public TimeOfDayInterval VisibleTime { get; set; }
		public TimeSpan TimeScale { get; set; }
		public bool ShowAllDayArea { get; set; }
	}
	/// <summary>
	/// Whether the cells outside the visible time are printed.
	/// </summary>
	public class ExtraCellsOptions {
		public bool Visible { get; set; }
	}
	#endregion
	#region FullWeek
	/// <summary>
	/// Prints the seven days of a week.
	/// </summary>
	public class FullWeek : TimeCellsControlBase {
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportWeekView) }; } }
		protected internal override TimeCellsControlPainter CreatePainter() {
			return new TimeCellsControlPainter(false);
		}
		public HorizontalHeadersControlBase HorizontalHeaders { get; set; }
	}
	#endregion
	#region ReportAppointmentStatusPainter
	public class ReportAppointmentStatusPainter : AppointmentStatusPainter {
		/// <summary>
		/// Set once by the report helper for every report painter.
		/// </summary>
		public static bool IsWPF { get; set; }
		public ReportAppointmentStatusPainter(bool isRightToLeft) : base(isRightToLeft) {
		}
	}
	#endregion
}
