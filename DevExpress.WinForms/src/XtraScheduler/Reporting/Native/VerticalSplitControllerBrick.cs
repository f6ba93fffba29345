/*
 * Finds where a vertically separable scheduler panel brick may break across pages. Split points
 * are stored as offsets from the brick's top. When asked for a page bottom, the brick first
 * appends the bottoms of its appointment group panels, but only if the owner allows separation by
 * appointment. It then shifts every offset by the brick's top and picks the largest result below
 * the page bottom. The resource-headers variant takes its appointment bottoms from the linked time
 * cells panel instead, shifted by the height difference between the two panels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.XtraPrinting.BrickExporters;

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region VerticalResourceHeadersSplitControllerBrick
	public class VerticalResourceHeadersSplitControllerBrick : VerticalSplitControllerBrick {
		public VerticalResourceHeadersSplitControllerBrick(SplitPoints splitPoints, ReportViewControlBase printControl)
			: base(splitPoints, printControl) {
		}
		/// <summary>
		/// Example: a headers panel 500 high and a time cells panel 460 high give a shift of 40, so
		/// a group ending at 100 adds the split point 140.
		/// </summary>
		internal override void CalculateAppointmentSplitPoints(float pageBottom) {
			VerticalResourceHeaders sender = BrickOwner as VerticalResourceHeaders;
			if (sender != null && sender.SeparableByAppointment && sender.TimeCells != null) {
				float heightDifference = sender.SplitController.Rect.Height - sender.TimeCells.SplitController.Rect.Height;
				foreach (AppointmentPanelBrick panelBrick in sender.TimeCells.SplitController.Bricks.Where(b => b is AppointmentPanelBrick)) {
					SplitPoints.Add(panelBrick.Rect.Bottom + heightDifference);
				}
			}
		}
	}
	#endregion
	#region VerticalSplitControllerBrick
	[BrickExporter(typeof(VerticalSplitControllerBrickPainter))]
	public class VerticalSplitControllerBrick : SchedulerPanelBrick {
		/// <summary>
		/// A new collection filled from the constructor argument, so later additions never touch
		/// the caller's collection.
		/// </summary>
		internal SplitPoints SplitPoints { get; } = new SplitPoints();
		public VerticalSplitControllerBrick(SplitPoints splitPoints, ReportViewControlBase printControl)
			: base(printControl) {
			Guard.ArgumentNotNull(splitPoints, "splitPoints");
			Guard.ArgumentNotNull(printControl, "printControl");
			SplitPoints.AddRange(splitPoints);
			Control = printControl;
		}
		internal ReportViewControlBase Control { get; }
		public override bool SeparableVert { get { return true; } }
		#region ValidatePageBottom
		public override float ValidatePageBottom(RectangleF pageBounds, bool enforceSplitNonSeparable, RectangleF rect, IPrintingSystemContext context) {
			// Appointment split points are added only after this check, so on their own they never
			// make the brick splittable.
			if (SplitPoints.Count == 0)
				return base.ValidatePageBottom(pageBounds, enforceSplitNonSeparable, rect, context);
			CalculateAppointmentSplitPoints(pageBounds.Bottom);
			SplitPoints actualSplitPoints = CalculateActualSplitPoints(rect);
			return FindAvailableSplitPoint(pageBounds.Bottom, actualSplitPoints);
		}
		/// <summary>
		/// Example: rect top 50 and a stored offset of 70 give the page coordinate 120.
		/// </summary>
		protected internal virtual SplitPoints CalculateActualSplitPoints(RectangleF rect) {
			SplitPoints actualsplitPoints = new SplitPoints();
			int count = SplitPoints.Count;
			for (int i = 0; i < count; i++) {
				float val = rect.Top + SplitPoints[i];
				actualsplitPoints.Add(val);
			}
			return actualsplitPoints;
		}
		/// <summary>
		/// Keeps the largest point strictly below pageBottom. Example: points 120, 300 and 480 with
		/// page bottom 400 give 300. If no point is below, the first point is returned even though
		/// it lies past the page bottom. ValidatePageBottom calls this only when at least one point
		/// exists, which the index-0 fallback needs.
		/// </summary>
		protected internal virtual float FindAvailableSplitPoint(float pageBottom, SplitPoints actualSplitPoints) {
			float result = float.MinValue;
			int count = actualSplitPoints.Count;
			for (int i = 0; i < count; i++) {
				float val = actualSplitPoints[i];
				if (val < pageBottom) {
					result = Math.Max(val, result);
				}
			}
			return result == float.MinValue ? actualSplitPoints[0] : result;
		}
		#endregion
		/// <summary>
		/// Left empty, so the base handling for setting the printing system is skipped.
		/// </summary>
		protected override void OnSetPrintingSystem(bool cacheStyle) {
		}
		/// <summary>
		/// Each AppointmentPanelBrick bottom becomes a candidate break, so a page can end right
		/// after an appointment group; PanelBrickGraphics creates one such group per view info.
		/// </summary>
		internal virtual void CalculateAppointmentSplitPoints(float pageBottom) {
			ReportViewControlBase sender = BrickOwner as ReportViewControlBase;
			if (sender != null && sender.SeparableByAppointment) {
				foreach (AppointmentPanelBrick panelBrick in this.Bricks.Where(b => b is AppointmentPanelBrick)) {
					SplitPoints.Add(panelBrick.Rect.Bottom);
				}
			}
		}
	}
	#endregion
}
