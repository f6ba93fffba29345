/*
 * Collects every non-null brick drawn through this graphics into one target panel, with the
 * graphics' current Modifier stamped on each brick; scheduler bricks that carry a view info are
 * grouped so that all bricks sharing one view info end up in a single appointment sub-panel.
 */
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Printing.Native;
using System.Linq;

namespace DevExpress.XtraScheduler.Reporting.Native {
	public class PanelBrickGraphics : BrickGraphics {
		PanelBrick panel;
		public PanelBrickGraphics(PrintingSystemBase ps, PanelBrick panel)
			: base(ps) {
			if (panel == null)
				Exceptions.ThrowArgumentNullException("panel");
			this.panel = panel;
		}
		protected internal PanelBrick Panel { get { return panel; } }
		/// <summary>
		/// A brick with a view info joins the AppointmentPanelBrick whose ViewInfo matches; if none
		/// matches, a new group is appended to the panel first. Example: bricks A and B with view
		/// info V, then C with W, give two groups, V holding A and B and W holding C. A null brick
		/// is returned unchanged and nothing is added.
		/// </summary>
		protected override Brick AddBrick(Brick brick) {
			if (brick != null) {
				brick.Modifier = Modifier;
				ISchedulerBrick schedulerBrick = brick as ISchedulerBrick;
				if (schedulerBrick != null && schedulerBrick.ViewInfo != null) {
					AppointmentPanelBrick appointmentPanel = panel.Bricks.OfType<AppointmentPanelBrick>()
						.FirstOrDefault(apb => apb.ViewInfo == schedulerBrick.ViewInfo);
					if (appointmentPanel == null) {
						appointmentPanel = new AppointmentPanelBrick(schedulerBrick.ViewInfo);
						panel.Bricks.Add(appointmentPanel);
					}
					appointmentPanel.Bricks.Add(brick);
					return brick;
				}
				panel.Bricks.Add(brick);
			}
			return brick;
		}
	}
}
