/*
 * Lays out printed time cells in three levels of anchors: the control's bounds are split among
 * resources, each resource's area into rows and each row into day cells. Each row then becomes a
 * ReportCellContainer whose cells sit at the row's cell anchors. The container is stretched to at
 * least the layer's minimum height, and every cell then takes the container's final top and
 * height. The strategy only forwards to its calculator, so building anchors, placing cells, fixing
 * the height and recalculating cells must run in that order.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal.Implementations;

namespace DevExpress.XtraScheduler.Reporting.Native {
	#region AutoHeightCellsLayoutStrategy
	public abstract class AutoHeightCellsLayoutStrategy : CellsLayoutStrategyBase {
		protected AutoHeightCellsLayoutStrategy(TimeCellsControlBase control)
			: base(control) {
		}
		/// <summary>
		/// The cast throws InvalidCastException unless CellsCalculator is an
		/// AutoHeightCellsLayoutCalculator.
		/// </summary>
		public override void CalculateLayout(ControlLayoutInfo info) {
			((AutoHeightCellsLayoutCalculator)CellsCalculator).CalculateLayout(info);
		}
	}
	#endregion
	#region AutoHeightCellsLayoutCalculator
	/// <summary>
	/// Splits the control's bounds among its resources, each resource's area into rows of cells
	/// (one container per row) and each row into cells, and makes every container at least tall
	/// enough for the more button and the appointments' bottom padding.
	/// </summary>
	public abstract class AutoHeightCellsLayoutCalculator : CellsLayoutCalculatorBase {
		readonly TimeCellsControlBase control;
		protected AutoHeightCellsLayoutCalculator(TimeCellsControlBase control) {
			Guard.ArgumentNotNull(control, "control");
			this.control = control;
		}
		protected internal TimeCellsControlBase Control { get { return control; } }
		/// <summary>
		/// CreateLayerInfo takes this height as MinHeight with a bottom padding of 0, so every
		/// container is at least 16 pixels tall.
		/// </summary>
		protected internal virtual Size MoreButtonSize { get { return new Size(16, 16); } }
		public virtual void CalculateLayout(ControlLayoutInfo info) {
			AnchorCollection containerAnchors = CreateContainerAnchors(info);
			for (int i = 0; i < containerAnchors.Count; i++) {
				AnchorBase containerAnchor = containerAnchors[i];
				// The schema is picked by the resource's position i, so each resource gets its own
				// schema even when it has no colour.
				SchedulerColorSchema colorSchema = GetColorSchema(containerAnchor.Resource, i);
				foreach (AnchorBase cellsAnchor in containerAnchor.InnerAnchors) {
					SchedulerViewCellContainer container = CreateCellContainerInstance(containerAnchor.Resource, GetCellContainerInterval(cellsAnchor, containerAnchor), colorSchema);
					CalculatePreliminaryContainer(container, cellsAnchor.InnerAnchors);
					ReportCellsLayerInfo layerInfo = CreateLayerInfo();
					layerInfo.Container = container;
					// Containers only grow: a 12-pixel row becomes 16 (16 + 0), while a 40-pixel
					// row stays 40.
					layerInfo.ActualHeight = Math.Max(container.Bounds.Height, layerInfo.MinHeight + layerInfo.BottomPadding);
					Rectangle bounds = container.Bounds;
					// Only the height changes; X, Y and width stay where CalcLayout put them.
					container.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, layerInfo.ActualHeight);
					// Must follow the height update, because RecalcVerticalLayout copies the
					// container's Y and height into each cell.
					CalculateFinalContainer(layerInfo, container);
					info.CellContainers.Add(container);
				}
			}
		}
		/// <summary>
		/// One anchor per resource (a single one without resources), stacked in equal parts of the
		/// bounds; each holds the row anchors CreateRowAnchors makes for it.
		/// </summary>
		protected internal virtual AnchorCollection CreateContainerAnchors(ControlLayoutInfo info) {
			// Null or empty resources give one area with a null resource.
			Resource[] resources = info.Resources != null && info.Resources.Length > 0 ? info.Resources : new Resource[] { null };
			AnchorCollection result = new AnchorCollection();
			Rectangle bounds = info.Bounds;
			for (int i = 0; i < resources.Length; i++) {
				// Integer division keeps shared edges with no gaps: a height of 100 over 3
				// resources gives 0–33, 33–66 and 66–100, and the last area ends exactly at the
				// bottom.
				int top = bounds.Top + bounds.Height * i / resources.Length;
				int bottom = bounds.Top + bounds.Height * (i + 1) / resources.Length;
				AnchorBase anchor = new AnchorBase(resources[i], info.Interval, Rectangle.FromLTRB(bounds.Left, top, bounds.Right, bottom));
				CreateRowAnchors(anchor);
				result.Add(anchor);
			}
			return result;
		}
		/// <summary>
		/// By default the whole interval makes one row, with a cell for each day.
		/// </summary>
		protected internal virtual void CreateRowAnchors(AnchorBase containerAnchor) {
			AnchorBase row = new AnchorBase(containerAnchor.Resource, containerAnchor.Interval, containerAnchor.Bounds);
			// Partial days round up and an empty interval still gets one cell: 36 hours gives 2
			// cells, 0 hours gives 1.
			int days = Math.Max(1, (int)Math.Ceiling(containerAnchor.Interval.Duration.TotalDays));
			AddCellAnchors(row, containerAnchor.Interval.Start, days);
			containerAnchor.InnerAnchors.Add(row);
		}
		/// <summary>
		/// Splits the row into the given number of day cells of equal width.
		/// </summary>
		protected void AddCellAnchors(AnchorBase row, DateTime start, int days) {
			Rectangle r = row.Bounds;
			for (int i = 0; i < days; i++) {
				// Same rounding as the rows: a width of 100 over 7 days gives cells of 14 or 15
				// pixels that together cover the row exactly.
				int left = r.Left + r.Width * i / days;
				int right = r.Left + r.Width * (i + 1) / days;
				row.InnerAnchors.Add(new AnchorBase(row.Resource, new TimeInterval(start.AddDays(i), TimeSpan.FromDays(1)), Rectangle.FromLTRB(left, r.Top, right, r.Bottom)));
			}
		}
		protected internal virtual SchedulerColorSchema GetColorSchema(Resource resource, int index) {
			ResourceBase resourceBase = resource as ResourceBase;
			// A resource that is not a ResourceBase passes Color.Empty, leaving the choice to the
			// index.
			return Control.ColorSchemas.GetSchema(resourceBase != null ? resourceBase.Color : Color.Empty, index);
		}
		protected virtual TimeInterval GetCellContainerInterval(AnchorBase cellsAnchor, AnchorBase containerAnchor) {
			// By default a container spans its row's interval; derived calculators can widen it
			// using the resource's anchor.
			return cellsAnchor.Interval;
		}
		protected internal virtual SchedulerViewCellContainer CreateCellContainerInstance(Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			return new ReportCellContainer(Control, resource, interval, colorSchema);
		}
		internal virtual void CalculatePreliminaryContainer(SchedulerViewCellContainer container, AnchorCollection cellsAnchors) {
			ReportCellContainer reportCellContainer = (ReportCellContainer)container;
			// Cells are created first because CalcLayout pairs Cells[i] with anchors[i].
			reportCellContainer.CreateCellsByAnchors(cellsAnchors);
			reportCellContainer.CalcLayout(cellsAnchors, Control.Painter.CellPainter);
		}
		internal virtual void CalculateFinalContainer(ReportCellsLayerInfo layerInfo, SchedulerViewCellContainer container) {
			((ReportCellContainer)container).RecalcVerticalLayout(Control.Painter.CellPainter);
		}
		internal virtual ReportCellsLayerInfo CreateLayerInfo() {
			// The second argument is the bottom padding, here 0.
			return new ReportCellsLayerInfo(MoreButtonSize.Height, 0);
		}
	}
	#endregion
	#region ReportCellsLayerInfo
	/// <summary>
	/// The layer of one printed cell container.
	/// </summary>
	public class ReportCellsLayerInfo : CellsLayerInfoBase {
		public ReportCellsLayerInfo(int minHeight, int bottomPadding)
			: base(minHeight, bottomPadding) {
		}
		public SchedulerViewCellContainer Container { get; set; }
		protected internal override SchedulerViewCellBase GetFirstCell() {
			// Null when no container is set or it has no cells.
			return Container == null || Container.Cells.Count == 0 ? null : Container.Cells[0];
		}
	}
	#endregion
}
