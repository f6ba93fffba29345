/*
 * Computes content layout for image-less tab headers, where the text and the image both fill the
 * whole content area.
 */
using DevExpress.Utils.Drawing;
using System;
using System.Drawing;

namespace DevExpress.XtraScheduler.Drawing {
	public class SchedulerHeaderTabContentLayoutCalculator : SchedulerHeaderContentLayoutCalculator {
		public SchedulerHeaderTabContentLayoutCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult)
			: base(header, preliminaryResult) {
		}
		public override void CalcPreliminaryLayout(GraphicsCache cache) {
			int width = CalculatePreliminaryContentWidth(PreliminaryResult);
			// With no fixed height, the text is measured with unlimited height to derive the
			// header height. Its width is clamped to the available content width, and the header
			// keeps its full bounds width.
			if (PreliminaryResult.FixedHeaderHeight == 0) {
				Size unclippedTextSize = CalculateUnclippedOutputTextSize(cache, new Size(width, Int32.MaxValue));
				int preferedHeaderHeight = CalculateHeaderHeight(unclippedTextSize.Height, PreliminaryResult.Painter, PreliminaryResult);
				PreliminaryResult.TextSize = new Size(Math.Min(width, unclippedTextSize.Width), unclippedTextSize.Height);
				PreliminaryResult.Size = new Size(Header.Bounds.Width, preferedHeaderHeight);
			} else {
				// With a fixed height, the text gets the full content width and whatever height
				// remains inside the fixed header.
				PreliminaryResult.Size = new Size(Header.Bounds.Width, PreliminaryResult.FixedHeaderHeight);
				PreliminaryResult.TextSize = new Size(width, CalculateAvailableContentHeight(PreliminaryResult.FixedHeaderHeight, PreliminaryResult.Painter, PreliminaryResult));
			}
		}
		public override void CalcLayout(GraphicsCache cache) {
			Header.TextBounds = Header.ContentBounds;
			Header.ImageBounds = Header.ContentBounds;
			UpdateToolTipVisibility(cache);
		}
	}
}
