/*
 * Lays out, hit-tests and drives a trackbar context item: a zoom-out and a zoom-in button at the
 * ends, a track between them, an optional middle-line mark and a thumb placed by value.
 * CalcViewInfo first syncs CurrentValue from the button, then computes the rectangles in
 * horizontal form. For vertical items it rotates the input bounds first and the results back
 * afterwards. Mouse input maps x positions to values through PointsRect, the span the thumb centre
 * can travel, and each CurrentValue change is written back to the button's Value. The cached
 * layout counts as current only while isReady is set and CurrentValue matches the button. The
 * value-to-position mapping is linear, or piecewise linear around Middle when the middle value is
 * enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Serializing;
namespace DevExpress.Utils {
	public class TrackBarContextButtonViewInfo : ContextItemViewInfo {
		public TrackBarContextButtonViewInfo(TrackBarContextButton owner, ContextItemCollectionViewInfo collectionViewInfo)
			: base(owner, collectionViewInfo) {
			// Starts with the button's value and empty rectangles; isReady false makes
			// CheckViewInfoCore report the layout as out of date.
			this.currentValue = owner.Value;
			this.zoomInBounds = this.zoomOutBounds = Rectangle.Empty;
			this.thumbBounds = this.trackBounds = this.middleLineBounds = Rectangle.Empty;
			this.isReady = false;
		}
		TrackBarContextButton TrackBarButton { get { return Item as TrackBarContextButton; } }
		protected override bool CheckViewInfoCore(Rectangle bounds) {
			return this.isReady && this.CurrentValue == TrackBarButton.Value;
		}
		/// <summary>
		/// Gap in pixels placed before the track; CalcBestSize reserves it twice.
		/// </summary>
		private static int distanceFromButtonsToTrack = 5;
		private Rectangle trackBounds;
		private Rectangle thumbBounds;
		private Rectangle zoomInBounds;
		private Rectangle zoomOutBounds;
		private Rectangle middleLineBounds;
		/// <summary>
		/// The track area minus half a thumb at each end, used by both value-position mappings.
		/// </summary>
		private Rectangle pointsRect;
		private int currentValue;
		private bool isReady;
		public int CurrentValue {
			get { return currentValue; }
			// Clamps to the button's range, e.g. with a range of 0 to 500, setting 520 gives 500.
			// It then pushes the value to the button and marks the layout as out of date. Because
			// equal values return early, repeated mouse moves at the same value cause no writes.
			set {
				if(this.CurrentValue == value) return;
				if(value < Button.Minimum) value = Button.Minimum;
				if(value > Button.Maximum) value = Button.Maximum;
				this.currentValue = value;
				this.OnCurrentValueChanged();
			}
		}
		private void OnCurrentValueChanged() {
			this.isReady = false;
			this.Button.Value = CurrentValue;
		}
		public TrackBarContextButton Button { get { return (TrackBarContextButton)Item; } }
		protected override ContextItemPainter CreatePainter() {
			return new TrackBarContextButtonPainter(this);
		}
		protected internal Image GetThumbImage() {
			return base.GetSkinElementImage(EditorsSkins.SkinContextItemTrackBarThumb, 0, false);
		}
		/// <summary>
		/// Draw info for the thumb at ThumbBounds using skin frame 0; under opacity animation the
		/// view info's colour matrix is applied.
		/// </summary>
		protected internal SkinElementInfo GetThumbInfo() {
			SkinElement element = EditorsSkins.GetSkin(DefaultSkinProvider.Default)[EditorsSkins.SkinContextItemTrackBarThumb];
			SkinElementInfo skinInfo = new SkinElementInfo(element, ThumbBounds);
			skinInfo.ImageIndex = 0;
			if(GetAnimationType() == ContextAnimationType.OpacityAnimation)
				skinInfo.ColorMatrix = GetImageColorMatrix();
			return skinInfo;
		}
		/// <summary>
		/// Frame 0 is the default, 1 when the hit info is on the zoom-in button, and 2 when it is
		/// pressed; pressed wins because it is checked last.
		/// </summary>
		protected internal Image GetZoomInButtonImage() {
			int stateIndex = 0;
			if(HitInfo != null && HitInfo.HitTest == ContextItemHitTest.ZoomInButton)
				stateIndex = 1;
			if(this.PressedInfo != null && this.PressedInfo.HitTest == ContextItemHitTest.ZoomInButton)
				stateIndex = 2;
			return GetSkinElementImage(EditorsSkins.SkinContextItemZoomInButton, stateIndex, true);
		}
		protected internal Image GetZoomOutButtonImage() {
			int stateIndex = 0;
			if(HitInfo != null && HitInfo.HitTest == ContextItemHitTest.ZoomOutButton)
				stateIndex = 1;
			if(this.PressedInfo != null && this.PressedInfo.HitTest == ContextItemHitTest.ZoomOutButton) 
				stateIndex = 2;
			return GetSkinElementImage(EditorsSkins.SkinContextItemZoomOutButton, stateIndex, true);
		}
		protected internal Image GetTrackImage() {
			return base.GetSkinElementImage(EditorsSkins.SkinContextItemTrackBarTrack, 0, false);
		}
		protected internal SkinElementInfo GetTrackInfo() {
			SkinElement element = EditorsSkins.GetSkin(DefaultSkinProvider.Default)[EditorsSkins.SkinContextItemTrackBarTrack];
			SkinElementInfo skinInfo = new SkinElementInfo(element, TrackBounds);
			skinInfo.ImageIndex = 0;
			if(GetAnimationType() == ContextAnimationType.OpacityAnimation)
				skinInfo.ColorMatrix = GetImageColorMatrix();
			return skinInfo;
		}
		/// <summary>
		/// Sets the shared skin element's image size to its minimum size scaled for DPI before
		/// taking the first image, so callers get a DPI-scaled mark.
		/// </summary>
		protected internal Image GetMiddleLineImage() {
			SkinElement element = EditorsSkins.GetSkin(DefaultSkinProvider.Default)[EditorsSkins.SkinContextItemTrackBarMiddleLine];
			element.Image.ImageSize = ScaleSizeByDpi(element.Size.MinSize);
			return element.Image.GetImages().Images[0];
		}
		protected internal SkinElementInfo GetMiddleLineInfo() {
			SkinElement element = EditorsSkins.GetSkin(DefaultSkinProvider.Default)[EditorsSkins.SkinContextItemTrackBarMiddleLine];
			SkinElementInfo skinInfo = new SkinElementInfo(element, MiddleLineBounds);
			skinInfo.ImageIndex = 0;
			if(GetAnimationType() == ContextAnimationType.OpacityAnimation)
				skinInfo.ColorMatrix = GetImageColorMatrix();
			return skinInfo;
		}
		protected internal Rectangle TrackBounds { get { return trackBounds; } }
		protected internal Rectangle ThumbBounds { get { return thumbBounds; } }
		protected internal Rectangle ZoomInButtonBounds { get { return zoomInBounds; } }
		protected internal Rectangle ZoomOutButtonBounds { get { return zoomOutBounds; } }
		protected internal Rectangle MiddleLineBounds { get { return middleLineBounds; } }
		/// <summary>
		/// A button TrackWidth of -1 means 80 pixels; any other value, including 0 or a negative,
		/// is used as is.
		/// </summary>
		protected internal int TrackWidth {
			get {
				if(Button.TrackWidth != -1) return Button.TrackWidth;
				return 80;
			}
		}
		protected Rectangle PointsRect {
			get { return pointsRect; }
			set { pointsRect = value; }
		}
		public bool IsThumbPressed {
			get {
				return this.PressedInfo != null && PressedInfo.HitTest == ContextItemHitTest.Thumb;
			}
		}
		/// <summary>
		/// Ending a thumb drag writes CurrentValue to the button once more; the CurrentValue setter
		/// already does this on each change.
		/// </summary>
		public override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if(this.PressedInfo.HitTest == ContextItemHitTest.Thumb)
				Button.Value = CurrentValue;
		}
		/// <summary>
		/// While the thumb is pressed, the pointer x in horizontal coordinates becomes a value; the
		/// CurrentValue setter clamps it.
		/// </summary>
		public override void OnMouseMove(MouseEventArgs e) {
			if(this.IsThumbPressed) {
				CurrentValue = Pos2Value(PointToClient(e.Location).X);
			}
			base.OnMouseMove(e);
		}
		/// <summary>
		/// Clears the hit test so the zoom buttons fall back to frame 0 after the pointer leaves.
		/// </summary>
		protected internal override void OnHoverOut() {
			base.OnHoverOut();
			if(HitInfo != null) HitInfo.SetHitTest(ContextItemHitTest.None);
		}
		/// <summary>
		/// Clicking the track jumps to the value under the pointer. Clicking a zoom button steps by
		/// SmallChange, e.g. value 100 with SmallChange 1 becomes 101 for zoom in, clamped at
		/// Maximum.
		/// </summary>
		public override void OnItemClick(MouseEventArgs e) {
			base.OnItemClick(e);
			if(this.PressedInfo.HitTest == ContextItemHitTest.TrackLine)
				CurrentValue = Pos2Value(PointToClient(e.Location).X);
			if(this.PressedInfo.HitTest == ContextItemHitTest.ZoomInButton)
				CurrentValue += Button.SmallChange;
			if(this.PressedInfo.HitTest == ContextItemHitTest.ZoomOutButton)
				CurrentValue -= Button.SmallChange;
		}
		/// <summary>
		/// The thumb sits on the track, so it is tested first and wins where the two overlap; the
		/// zoom buttons come after. Points outside Bounds return null.
		/// </summary>
		protected internal override ContextItemHitInfo CalcHitInfo(Point hitPoint) {
			if(!Bounds.Contains(hitPoint)) return null;
			ContextItemHitInfo result = new ContextItemHitInfo(hitPoint, this);
			ContextItemHitTest hit;
			if(this.ThumbBounds.Contains(hitPoint)) hit = ContextItemHitTest.Thumb;
			else if(this.TrackBounds.Contains(hitPoint)) hit = ContextItemHitTest.TrackLine;
			else if(this.ZoomInButtonBounds.Contains(hitPoint)) hit = ContextItemHitTest.ZoomInButton;
			else if(this.ZoomOutButtonBounds.Contains(hitPoint)) hit = ContextItemHitTest.ZoomOutButton; 
			else
				hit = ContextItemHitTest.None;
			result.SetHitTest(hit);
			return result;
		}
		/// <summary>
		/// CurrentValue is synced before the base call and before the thumb is placed. Vertical
		/// bounds are turned into a horizontal rectangle so that one set of horizontal formulas
		/// serves both orientations. PointsRect and the middle line depend on the track, and the
		/// thumb depends on PointsRect, so these steps must keep this order.
		/// </summary>
		public override void CalcViewInfo(Rectangle bounds) {
			this.CurrentValue = TrackBarButton.Value;
			base.CalcViewInfo(bounds);
			if(!IsHorizontal) bounds = VerticalToHorizontal(bounds);
			if(Button.ShowZoomButtons) {
				this.zoomInBounds = CalcZoomInButtonBounds(bounds);
				this.zoomOutBounds = CalcZoomOutButtonBounds(bounds);
			}
			this.trackBounds = CalcTrackBounds(bounds);
			this.PointsRect = CalcPointsRect();
			if(Button.AllowUseMiddleValue)
				this.middleLineBounds = CalcMiddleLineBounds();
			this.thumbBounds = CalcThumbBounds(bounds);
			if(!IsHorizontal) CalcVerticalRects(bounds);
			this.isReady = true;
		}
		void CalcVerticalRects(Rectangle bounds) {
			this.zoomInBounds = HorizontalToVertical(this.zoomInBounds);
			this.zoomOutBounds = HorizontalToVertical(this.zoomOutBounds);
			this.trackBounds = HorizontalToVertical(this.trackBounds);
			this.middleLineBounds = HorizontalToVertical(this.middleLineBounds);
			this.thumbBounds = HorizontalToVertical(this.thumbBounds);
		}
		/// <summary>
		/// Swaps width and height and moves the top edge up by the old width, e.g. (10, 100, 20,
		/// 80) becomes (10, 80, 80, 20).
		/// </summary>
		Rectangle VerticalToHorizontal(Rectangle vertRect) {
			return new Rectangle(vertRect.X, vertRect.Y-vertRect.Width, vertRect.Height, vertRect.Width);
		}
		/// <summary>
		/// The x offset from Bounds.X becomes the y offset from Bounds.Y, and Bounds.Y minus the
		/// bottom edge becomes the x offset from Bounds.X; width and height swap.
		/// </summary>
		Rectangle HorizontalToVertical(Rectangle horzRect) {
			return new Rectangle(Bounds.Y - horzRect.Bottom + Bounds.X, horzRect.Left - Bounds.X + Bounds.Y, horzRect.Height, horzRect.Width);
		}
		/// <summary>
		/// Centres the middle-line image in the track, which is also where CalcMiddleValueToPos
		/// puts Middle, because PointsRect is trimmed equally at both ends. An image as wide as the
		/// track or wider yields Empty.
		/// </summary>
		private Rectangle CalcMiddleLineBounds() {
			if(GetMiddleLineImage() == null || GetMiddleLineImage().Size.Width >= TrackBounds.Width) return Rectangle.Empty;
			Rectangle result = Rectangle.Empty;
			result.Size = GetMiddleLineImage().Size;
			result.X = trackBounds.X + (trackBounds.Width - result.Width) / 2;
			result.Y = trackBounds.Y + (trackBounds.Height - result.Height) / 2;
			return result;
		}

		/// <summary>
		/// Centred vertically in the bounds and placed at the left edge, or at the right edge when
		/// right-to-left.
		/// </summary>
		private Rectangle CalcZoomOutButtonBounds(Rectangle bounds) {
			if(GetZoomOutButtonImage() == null) return Rectangle.Empty;
			Rectangle zoomOut = Rectangle.Empty;
			zoomOut.Size = GetZoomOutButtonImage().Size;
			zoomOut.Y = bounds.Y + (bounds.Height - zoomOut.Height)/2;
			if(IsRightToLeft) zoomOut.X = bounds.Right - zoomOut.Width;
			else zoomOut.X = bounds.X;
			return zoomOut;
		}
		/// <summary>
		/// The mirror of the zoom-out button: right edge, or left edge when right-to-left.
		/// </summary>
		private Rectangle CalcZoomInButtonBounds(Rectangle bounds) {
			if(GetZoomInButtonImage() == null) return Rectangle.Empty;
			Rectangle zoomIn = Rectangle.Empty;
			zoomIn.Size = GetZoomInButtonImage().Size;
			zoomIn.Y = bounds.Y + (bounds.Height - zoomIn.Height)/2;
			if(IsRightToLeft) zoomIn.X = bounds.X;
			else zoomIn.X = bounds.Right - zoomIn.Width;
			return zoomIn;
		}
		/// <summary>
		/// Centres the thumb image on the position mapped from CurrentValue, and vertically in the
		/// bounds.
		/// </summary>
		private Rectangle CalcThumbBounds(Rectangle bounds) {
			if(GetThumbImage() == null) return Rectangle.Empty;
			int pos = Value2Pos(CurrentValue);
			Rectangle result = new Rectangle();
			result.Size = GetThumbImage().Size;
			result.X = pos - result.Width / 2;
			result.Y = bounds.Y + (bounds.Height - result.Size.Height) / 2;
			return result;
		}
		/// <summary>
		/// The width comes from TrackWidth and the height from the track image. The left edge sits
		/// past the gap plus the zoom-in button's width, which is 0 while ZoomInButtonBounds is
		/// empty.
		/// </summary>
		private Rectangle CalcTrackBounds(Rectangle bounds) {
			if(GetTrackImage() == null) return Rectangle.Empty;
			Rectangle result = new Rectangle();
			result.Height = GetTrackImage().Size.Height;
			result.Width = TrackWidth;
			result.X = bounds.X + distanceFromButtonsToTrack + this.ZoomInButtonBounds.Width;
			result.Y = bounds.Y + (bounds.Height - result.Size.Height) / 2;
			return result;
		}
		/// <summary>
		/// E.g. a track at x 30 with width 80 and a 10-pixel thumb gives x 35 and width 70, so the
		/// thumb never overhangs the track ends.
		/// </summary>
		Rectangle CalcPointsRect() {
			return new Rectangle(
					TrackBounds.X + GetThumbImage().Width / 2,
					TrackBounds.Y,
					TrackBounds.Width - GetThumbImage().Width,
					TrackBounds.Height);
		}
		/// <summary>
		/// The width is the track plus two gaps, plus both zoom buttons when shown. The height is
		/// the tallest of the thumb, the zoom-out button and the middle line. For vertical items
		/// the two are swapped.
		/// </summary>
		protected internal override void CalcBestSize() {
			int width = TrackWidth;
			width += 2 * distanceFromButtonsToTrack;
			int height = GetThumbImage().Height;
			if(Button.ShowZoomButtons)  height = Math.Max(height, this.GetZoomOutButtonImage().Size.Height);
			height = Math.Max(height, GetMiddleLineImage().Size.Height);
			if(Button.ShowZoomButtons) 
				width += GetZoomInButtonImage().Size.Width + GetZoomOutButtonImage().Size.Width;
			Size = IsHorizontal ? new Size(width, height) : new Size(height, width);
		}
		private int Value2Pos(int value) {
			if(!Button.AllowUseMiddleValue) return CalcSimpleValueToPos(value);
			return CalcMiddleValueToPos(value);
		}
		/// <summary>
		/// Each half of PointsRect covers one side of Middle. E.g. with width 70, a range of 0 to
		/// 500 and middle 100, value 50 gives delta (int)(17.5 + 0.5) = 18, and value 300 gives 35
		/// + 18 = 53. Right-to-left measures the delta from the right edge.
		/// </summary>
		private int CalcMiddleValueToPos(int value) {
			int delta;
			if(value <= Button.Middle)
				delta = (int)((float)PointsRect.Width / 2 * (float)(value - Button.Minimum) / (float)(Button.Middle - Button.Minimum) + 0.5f);
			else
				delta = (int)(float)PointsRect.Width / 2 + (int)((float)PointsRect.Width / 2 * (float)(value - Button.Middle) / (float)(Button.Maximum - Button.Middle) + 0.5f);
			int result = IsRightToLeft ? PointsRect.Right - delta : PointsRect.Left + delta;
			return result;
		}
		/// <summary>
		/// E.g. with PointsRect at x 35, width 70 and a range of 0 to 500, value 100 gives 35 + 14
		/// = 49. Right-to-left measures from Maximum instead, giving 35 + 56 = 91. An empty range
		/// puts the thumb at the left edge, or at the right edge when right-to-left.
		/// </summary>
		private int CalcSimpleValueToPos(int value) {
			int delta = 0;

			if(IsRightToLeft) {
				if(Button.Maximum == Button.Minimum)
					delta = PointsRect.Right;
				else
					delta = PointsRect.Left + (int)(PointsRect.Width * (float)(Button.Maximum - value) / (float)(Button.Maximum - Button.Minimum));
			} else {
				if(Button.Maximum == Button.Minimum)
					delta = PointsRect.Left;
				else
					delta = PointsRect.Left + (int)(PointsRect.Width * (float)(value - Button.Minimum) / (float)(Button.Maximum - Button.Minimum));
			}
			return delta;
		}
		/// <summary>
		/// For vertical items this maps a point into the horizontal frame used for layout, so the
		/// returned X is the distance along the track.
		/// </summary>
		private Point PointToClient(Point p) {
			if(IsHorizontal) return p;
			return new Point(p.Y - Bounds.Y + Bounds.X, Bounds.Y - p.X + Bounds.X);
		}
		/// <summary>
		/// The inverse of Value2Pos. With the middle value enabled, right-to-left positions are
		/// first mirrored inside PointsRect. The left half then maps to Minimum..Middle and the
		/// right half to Middle..Maximum, rounded to nearest. E.g. with x 35, width 70, a range of
		/// 0 to 500 and middle 100, pos 52 gives (int)(48.57 + 0.5) = 49.
		/// </summary>
		private int Pos2Value(int pos) {
			if(!Button.AllowUseMiddleValue) return CalcSimplePosToValue(pos, pointsRect);
			int middlePos = IsRightToLeft ? pointsRect.Right - (pos - pointsRect.Left) : pos;
			if(middlePos <= pointsRect.Left + pointsRect.Width / 2.0f)
				return Button.Minimum + (int)(((float)Button.Middle - (float)Button.Minimum) * ((float)middlePos - (float)pointsRect.Left) / (pointsRect.Width / 2.0f) + 0.5f);
			else
				return Button.Middle + (int)(((float)Button.Maximum - (float)Button.Middle) * ((float)middlePos - (float)pointsRect.Left - pointsRect.Width / 2.0f) / (pointsRect.Width / 2.0f) + 0.5f);
		}
		/// <summary>
		/// E.g. with x 35, width 70 and a range of 0 to 500, pos 49 gives 500 * 14 / 70 + 0.5,
		/// truncated to 100. Right-to-left measures from the right edge.
		/// </summary>
		private int CalcSimplePosToValue(int pos, Rectangle pointsRect) {
			if(IsRightToLeft)
				return Button.Minimum + (int)((float)((Button.Maximum - Button.Minimum) * (float)(pointsRect.Right - pos) / pointsRect.Width) + 0.5f);
			else
				return Button.Minimum + (int)((float)((Button.Maximum - Button.Minimum) * (float)(pos - pointsRect.Left) / pointsRect.Width) + 0.5f);
		}
		/// <summary>
		/// Grows a rectangle from the item's centre toward the given bounds by the collection's
		/// current animation coefficient. The centre is divided as an integer before the float
		/// conversion, so an odd sum rounds down.
		/// </summary>
		public RectangleF GetAnimatedRect(Rectangle bounds) {
			RectangleF animateFrom =  new RectangleF((float)((Bounds.Right + Bounds.X) / 2), (float)((Bounds.Bottom + Bounds.Y) / 2), 0, 0);
			RectangleF animateTo = bounds;
			RectangleF result = CalcOutAnimationRect(animateFrom, animateTo, ViewInfo.GetCurrentAnimationCoeff());
			return result;
		}
		/// <summary>
		/// Over the thumb's travel span, the tooltip carries the value under the pointer; points
		/// elsewhere get the base tooltip.
		/// </summary>
		public override ContextButtonToolTipEventArgs GetCustomToolTipArgs(Point point) {
			if(!PointsRect.Contains(point)) return base.GetCustomToolTipArgs(point);
			int value = this.Pos2Value(this.PointToClient(point).X);
			ContextButtonToolTipEventArgs e = new ContextButtonToolTipEventArgs(Item, value);
			return e;
		}
		/// <summary>
		/// The text becomes the value as a string, e.g. 250 gives "250", except when the value
		/// reads -1 and the text is empty, in which case the empty text is kept.
		/// </summary>
		public override ContextButtonToolTipEventArgs OnItemToolTip(Point point) {
			ContextButtonToolTipEventArgs e = base.OnItemToolTip(point);
			e.Text = e.Value.ToString() == "-1" && string.IsNullOrEmpty(e.Text) ? e.Text : e.Value.ToString();
			return e;
		}
	}
}
