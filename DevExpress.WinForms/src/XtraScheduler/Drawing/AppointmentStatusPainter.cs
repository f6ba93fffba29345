/*
 * Draws an appointment's status strip as a background layer and a foreground layer, each with
 * one-pixel borders in the status border color. Draw picks the shape for the foreground: a
 * rectangle for a ranged status, or a diagonal triangle when the status interval has zero
 * duration. Fills go through GetStatusBounds, which can trim the area by the Padding or
 * SelectedPadding edges; both are empty here, so the full bounds are used unless a subclass
 * overrides them. Every shape is filled first, then its border bounds are recalculated and its
 * borders are painted over the fill.
 */
using DevExpress.Skins;
using DevExpress.XtraScheduler.Native;
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraScheduler.Drawing {
	public class AppointmentStatusPainter : BorderObjectPainter {
		public AppointmentStatusPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Every border is one pixel wide on each side, whatever the view info.
		/// </summary>
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		protected internal bool IsInDirectXBitmapDrawing { get; set; }
		/// <summary>
		/// Empty edges make GetStatusBounds return Bounds unchanged.
		/// </summary>
		protected internal virtual SkinPaddingEdges Padding { get { return SkinPaddingEdges.Empty; } }
		protected internal virtual SkinPaddingEdges SelectedPadding { get { return SkinPaddingEdges.Empty; } }
		/// <summary>
		/// The background is always drawn as a rectangle. Each brush is locked while in use, so
		/// threads sharing a brush object draw with it one at a time.
		/// </summary>
		protected internal virtual void Draw(GraphicsCache cache, AppointmentViewInfoStatusItem item) {
			lock (item.BackgroundViewInfo.Brush) {
				DrawRectangleStatus(cache, item.BackgroundViewInfo);
			}
			// A foreground without a brush is drawn as a rectangle, which never reaches a lock on
			// a null brush.
			if (item.ForegroundViewInfo.Brush == null) {
				DrawRectangleStatus(cache, item.ForegroundViewInfo);
				return;
			}
			lock (item.ForegroundViewInfo.Brush) {
				// A zero-length interval has no extent to fill, so it is shown as a triangle.
				if (item.ForegroundViewInfo.Interval.Duration == TimeSpan.Zero)
					DrawTriangleStatus(cache, item.ForegroundViewInfo, item.Alignment);
				else
					DrawRectangleStatus(cache, item.ForegroundViewInfo);
			}
		}
		/// <summary>
		/// The four border overrides cast to AppointmentStatusViewInfo for BorderColor, so any
		/// other view info type throws InvalidCastException.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(((AppointmentStatusViewInfo)viewInfo).BorderColor, viewInfo.LeftBorderBounds);
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(((AppointmentStatusViewInfo)viewInfo).BorderColor, viewInfo.TopBorderBounds);
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(((AppointmentStatusViewInfo)viewInfo).BorderColor, viewInfo.RightBorderBounds);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			cache.FillRectangle(((AppointmentStatusViewInfo)viewInfo).BorderColor, viewInfo.BottomBorderBounds);
		}
		/// <summary>
		/// Unlike DrawRectangleStatus, this fills the full Bounds with the brush and skips padding,
		/// ActualColor and the size check.
		/// </summary>
		protected internal virtual void DrawRectangle(GraphicsCache cache, AppointmentStatusViewInfo statusViewInfo) {
			Brush brush = statusViewInfo.GetBrush();
			cache.FillRectangle(brush, statusViewInfo.Bounds);
			statusViewInfo.CalcBorderBounds(this);
			DrawBorders(cache, statusViewInfo);
		}
		protected internal virtual void DrawRectangleStatus(GraphicsCache cache, AppointmentStatusViewInfo statusViewInfo) {
			FillStatus(cache, statusViewInfo);
			// Border bounds are refreshed with this painter before DrawBorders reads them.
			statusViewInfo.CalcBorderBounds(this);
			DrawBorders(cache, statusViewInfo);
		}
		protected virtual void FillStatus(GraphicsCache cache, AppointmentStatusViewInfo statusViewInfo) {
			Rectangle bounds = GetStatusBounds(statusViewInfo);
			// Degenerate or huge areas are skipped entirely; for example, a width of 0 or a height
			// of 200000 draws nothing.
			if (bounds.Height < 1 || bounds.Height > 100000 || bounds.Width < 1 || bounds.Width > 100000)
				return;
			// A set ActualColor takes priority over the view info's brush.
			if (statusViewInfo.ActualColor == Color.Empty) {
				Brush brush = statusViewInfo.GetBrush();
				cache.FillRectangle(brush, bounds);
			}
			else
				cache.FillRectangle(statusViewInfo.ActualColor, bounds);
		}
		/// <summary>
		/// With bounds (0,0,10,20), the corners are pt0 (0,0), pt1 (9,0), pt2 (0,19) and pt3
		/// (9,19). Top or Right fills the upper-left half across the pt2 to pt1 diagonal. Left
		/// fills the upper-right half (pt0, pt3, pt1), and any other alignment fills the lower-left
		/// half (pt0, pt3, pt2).
		/// </summary>
		protected internal virtual void DrawTriangleStatus(GraphicsCache cache, AppointmentStatusViewInfo statusViewInfo, ViewInfoItemAlignment alignment) {
			Rectangle bounds = GetStatusBounds(statusViewInfo);
			Point pt0 = new Point(bounds.Left, bounds.Top);
			Point pt1 = new Point(bounds.Right - 1, bounds.Top);
			Point pt2 = new Point(bounds.Left, bounds.Bottom - 1);
			Point pt3 = new Point(bounds.Right - 1, bounds.Bottom - 1);
			Point[] triangle;
			if (alignment == ViewInfoItemAlignment.Top || alignment == ViewInfoItemAlignment.Right)
				triangle = new Point[] { pt2, pt1, pt0 };
			else {
				Point aux = (alignment == ViewInfoItemAlignment.Left) ? pt1 : pt2;
				triangle = new Point[] { pt0, pt3, aux };
			}
			DrawTriangleStatus(cache, statusViewInfo, triangle);
		}
		protected internal virtual void DrawTriangleStatus(GraphicsCache cache, AppointmentStatusViewInfo statusViewInfo, Point[] triangle) {
			if (statusViewInfo.ActualColor == Color.Empty) {
				Brush brush = statusViewInfo.GetBrush();
				lock (brush)
					cache.Paint.FillPolygon(cache.Graphics, brush, triangle);
			}
			else
				cache.Paint.FillPolygon(cache, statusViewInfo.ActualColor, triangle);
			statusViewInfo.CalcBorderBounds(this);
			DrawBorders(cache, statusViewInfo);
			// The first two points are always the diagonal, so this line draws the triangle's long
			// edge in the border color.
			cache.DrawLine(cache.GetPen(statusViewInfo.BorderColor), triangle[0], triangle[1]);
		}
		protected internal virtual void CacheStatusImage(AppointmentViewInfoStatusItem statusItem) { }
		/// <summary>
		/// For example, a vertical status with Bounds (0,0,10,100) and padding left 2, top 3,
		/// bottom 4 gives LTRB(2,3,10,96). A vertical status keeps its right edge, and a horizontal
		/// one keeps its bottom edge.
		/// </summary>
		Rectangle GetStatusBounds(AppointmentStatusViewInfo statusViewInfo) {
			SkinPaddingEdges paddings = statusViewInfo.Selected ? SelectedPadding : Padding;
			if (paddings.IsEmpty)
				return statusViewInfo.Bounds;
			if (statusViewInfo.IsVerticalStatus)
				return Rectangle.FromLTRB(statusViewInfo.Bounds.Left + paddings.Left, statusViewInfo.Bounds.Top + paddings.Top, statusViewInfo.Bounds.Right, statusViewInfo.Bounds.Bottom - paddings.Bottom);
			return Rectangle.FromLTRB(statusViewInfo.Bounds.Left + paddings.Left, statusViewInfo.Bounds.Top + paddings.Top, statusViewInfo.Bounds.Right - paddings.Right, statusViewInfo.Bounds.Bottom);
		}
	}
}
