/*
 * Paints a track-bar context item as five images: zoom-in button, zoom-out button, track, middle
 * line and thumb. They are drawn in that order after the base item, so the thumb lands on top.
 * During out-animation each image is drawn in the rectangle that the view info's GetAnimatedRect
 * derives from its normal bounds, instead of at those bounds.
 */
using DevExpress.XtraEditors.Drawing;
namespace DevExpress.Utils {
	public class TrackBarContextButtonPainter : ContextItemPainter {
		public TrackBarContextButtonPainter(TrackBarContextButtonViewInfo viewInfo)
			: base(viewInfo) {
		}
		/// <summary>
		/// Yields null when the item info is not a track-bar view info; the constructor accepts
		/// only that type.
		/// </summary>
		TrackBarContextButtonViewInfo TrackBarViewInfo {
			get {
				return ItemInfo as TrackBarContextButtonViewInfo;
			}
		}
		public TrackBarContextButton Button {
			get { return ItemInfo.Item as TrackBarContextButton; }
		}
		protected override void DrawItemCore(ContextItemCollectionInfoArgs info) {
			base.DrawItemCore(info);
			if (ItemInfo.GetAnimationType() == ContextAnimationType.OutAnimation)
				DrawTrackBarOutAnimation(info);
			else {
				DrawGlyphCore(info, TrackBarViewInfo.GetZoomInButtonImage(), TrackBarViewInfo.ZoomInButtonBounds);
				DrawGlyphCore(info, TrackBarViewInfo.GetZoomOutButtonImage(), TrackBarViewInfo.ZoomOutButtonBounds);
				DrawGlyphCore(info, TrackBarViewInfo.GetTrackInfo(), TrackBarViewInfo.TrackBounds);
				DrawGlyphCore(info, TrackBarViewInfo.GetMiddleLineInfo(), TrackBarViewInfo.MiddleLineBounds);
				DrawGlyphCore(info, TrackBarViewInfo.GetThumbInfo(), TrackBarViewInfo.ThumbBounds);
			}
		} 
		void DrawTrackBarOutAnimation(ContextItemCollectionInfoArgs info) {
			DrawGlyphCore(info, TrackBarViewInfo.GetZoomInButtonImage(), TrackBarViewInfo.GetAnimatedRect(TrackBarViewInfo.ZoomInButtonBounds));
			DrawGlyphCore(info, TrackBarViewInfo.GetZoomOutButtonImage(), TrackBarViewInfo.GetAnimatedRect(TrackBarViewInfo.ZoomOutButtonBounds));
			DrawGlyphCore(info, TrackBarViewInfo.GetTrackInfo(), TrackBarViewInfo.GetAnimatedRect(TrackBarViewInfo.TrackBounds));
			DrawGlyphCore(info, TrackBarViewInfo.GetMiddleLineInfo(), TrackBarViewInfo.GetAnimatedRect(TrackBarViewInfo.MiddleLineBounds));
			DrawGlyphCore(info, TrackBarViewInfo.GetThumbInfo(), TrackBarViewInfo.GetAnimatedRect(TrackBarViewInfo.ThumbBounds));
		}
	}
}
