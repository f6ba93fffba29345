using System;
using System.Drawing;
using System.Globalization;
using DevExpress.XtraScheduler.Reporting.Native;

namespace DevExpress.XtraScheduler.Reporting {
	#region HorizontalWeek
	/// <summary>
	/// Prints the time cells of a month: a row of seven day cells for each week.
	/// </summary>
	public class HorizontalWeek : TimeCellsControlBase {
		public HorizontalWeek() {
			AppointmentDisplayOptions = new AppointmentDisplayOptions();
		}
		public HorizontalHeadersControlBase HorizontalHeaders { get; set; }
		/// <summary>
		/// Whether Saturday and Sunday share one cell (the layout here gives every day its own).
		/// </summary>
		public bool CompressWeekend { get; set; }
		public AppointmentDisplayOptions AppointmentDisplayOptions { get; private set; }
		protected internal override Type[] SupportedViewTypes { get { return new Type[] { typeof(ReportViewBase) }; } }
		protected internal override TimeCellsControlPainter CreatePainter() {
			return new TimeCellsControlPainter(false);
		}
	}
	#endregion
}
namespace DevExpress.XtraScheduler.Reporting.Native {
	#region HorizontalWeekLayoutCalculator
	public class HorizontalWeekLayoutCalculator : AutoHeightCellsLayoutCalculator {
		public HorizontalWeekLayoutCalculator(HorizontalWeek control)
			: base(control) {
		}
		/// <summary>
		/// Whole weeks from the one holding the interval's start to the one holding its last day,
		/// stacked in equal parts of the resource's area.
		/// </summary>
		protected internal override void CreateRowAnchors(AnchorBase containerAnchor) {
			DateTime start = containerAnchor.Interval.Start.Date;
			int shift = ((int)start.DayOfWeek - (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek + 7) % 7;
			DateTime weekStart = start.AddDays(-shift);
			int weekCount = Math.Max(1, (int)Math.Ceiling((containerAnchor.Interval.End - weekStart).TotalDays / 7));
			Rectangle r = containerAnchor.Bounds;
			for (int i = 0; i < weekCount; i++) {
				int top = r.Top + r.Height * i / weekCount;
				int bottom = r.Top + r.Height * (i + 1) / weekCount;
				AnchorBase row = new AnchorBase(containerAnchor.Resource, new TimeInterval(weekStart.AddDays(7 * i), TimeSpan.FromDays(7)), Rectangle.FromLTRB(r.Left, top, r.Right, bottom));
				AddCellAnchors(row, row.Interval.Start, 7);
				containerAnchor.InnerAnchors.Add(row);
			}
		}
	}
	#endregion
	#region HorizontalWeekAppointmentsLayoutStrategy
	public class HorizontalWeekAppointmentsLayoutStrategy : AppointmentsLayoutStrategyBase {
		public HorizontalWeekAppointmentsLayoutStrategy(HorizontalWeek control)
			: base(control) {
		}
	}
	#endregion
}
