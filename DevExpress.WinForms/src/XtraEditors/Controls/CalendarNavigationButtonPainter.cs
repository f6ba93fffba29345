/*
 * Paints calendar navigation buttons, which are left or right arrows or a text caption, and
 * measures the space they need. DrawObject and the bounds methods accept only
 * CalendarNavigationButtonInfoArgs and fall back to the base ObjectPainter for anything else.
 * Drawing prefers a skin element when the button view info supplies one; otherwise a look-and-feel
 * specific button painter draws the frame and this class fills the arrow or draws the text on top.
 * Sizes are built from the view info's content size plus its padding, then grown by the button
 * painter's frame when a background is drawn.
 */
using System.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.Utils.Text;
using DevExpress.LookAndFeel;
namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// Each drawing or measuring call first resets the cached button painter, so it is created
	/// again from the calendar's current look-and-feel style.
	/// </summary>
	public class CalendarNavigationButtonPainter : ObjectPainter {
		/// <summary>
		/// Cached by GetButtonPainter and cleared by UpdateButtonPainter; it is only valid within a
		/// single call.
		/// </summary>
		ObjectPainter buttonPainter;
		/// <summary>
		/// Skin drawing takes precedence and returns early. Without a skin, the frame is drawn only
		/// for Hot or Pressed states, so a Normal button shows just its arrow or text.
		/// </summary>
		public override void DrawObject(ObjectInfoArgs e) {
			CalendarNavigationButtonInfoArgs info = e as CalendarNavigationButtonInfoArgs;
			if(info == null) {
				base.DrawObject(e);
				return;
			}
			UpdateButtonPainter(info);
			SkinElementInfo skinInfo = info.GetSkinElementInfo();
			if(skinInfo != null) {
				DrawSkinElement(info, skinInfo);
				return;
			}
			if(info.ViewInfo.AllowDrawBackground && info.State != ObjectState.Normal) 
				DrawBackground(info);
			DrawContent(info);
		}
		/// <summary>
		/// When a rotate or flip is set, RotateObjectPaintHelper paints the same skin element
		/// transformed; this lets one skin image serve both directions.
		/// </summary>
		protected virtual void DrawSkinElement(CalendarNavigationButtonInfoArgs info, SkinElementInfo sinfo) {
			if(info.ViewInfo.SkinElementRotateFlip == System.Drawing.RotateFlipType.RotateNoneFlipNone) {
				ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, sinfo);
				return;
			}
			RotateObjectPaintHelper helper = new RotateObjectPaintHelper();
			helper.DrawRotated(info.Cache, sinfo, SkinElementPainter.Default, info.ViewInfo.SkinElementRotateFlip);
		}
		/// <summary>
		/// Works out the content size, adds ContentPadding, and returns that when no background is
		/// drawn. Otherwise the button painter expands it by its frame. The origin is always
		/// Point.Empty, so only the size matters.
		/// </summary>
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			CalendarNavigationButtonInfoArgs info = e as CalendarNavigationButtonInfoArgs;
			if(info == null) return base.CalcObjectMinBounds(e);
			UpdateButtonPainter(info);
			Rectangle bounds = new Rectangle(Point.Empty, info.ViewInfo.CalcContentSize());
			bounds.Width += info.ViewInfo.ContentPadding.Width;
			bounds.Height += info.ViewInfo.ContentPadding.Height;
			if(!info.ViewInfo.AllowDrawBackground)
				return bounds;
			return GetButtonPainter(info).CalcBoundsByClientRectangle(info, bounds);
		}
		/// <summary>
		/// Gives the same result as CalcObjectMinBounds.
		/// CalendarNavigationButtonViewInfo.CalcBoundsByContentBounds calls it to size the button.
		/// </summary>
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			CalendarNavigationButtonInfoArgs info = e as CalendarNavigationButtonInfoArgs;
			UpdateButtonPainter(info);
			Rectangle bounds = new Rectangle(Point.Empty, info.ViewInfo.CalcContentSize());
			bounds.Width += info.ViewInfo.ContentPadding.Width;
			bounds.Height += info.ViewInfo.ContentPadding.Height;
			if(!info.ViewInfo.AllowDrawBackground)
				return bounds;
			return GetButtonPainter(info).CalcBoundsByClientRectangle(info, bounds);
		}
		void UpdateButtonPainter(CalendarNavigationButtonInfoArgs info) {
			buttonPainter = null;
		}
		/// <summary>
		/// Any Kind other than Text is drawn as an arrow, and every non-Left kind points right.
		/// </summary>
		protected virtual void DrawContent(CalendarNavigationButtonInfoArgs info) {
			if(info.ViewInfo.Kind == CalendarNavigationButtonPredefines.Text) {
				DrawText(info);
				return;
			}
			DrawArrow(info, info.ViewInfo.Kind == CalendarNavigationButtonPredefines.Left);
		}
		/// <summary>
		/// Builds a filled triangle from ContentBounds. For bounds (10,20,8,9), a left arrow uses
		/// (17,19), (17,28) and (9,23.5), and a right arrow uses (10,19), (10,28) and (18,23.5).
		/// </summary>
		protected virtual void DrawArrow(CalendarNavigationButtonInfoArgs info, bool isLeft) {
			PointF[] arrowPath = new PointF[3];
			if(isLeft) {
				arrowPath[0] = new PointF(info.ViewInfo.ContentBounds.Right - 1, info.ViewInfo.ContentBounds.Top - 1);
				arrowPath[1] = new PointF(info.ViewInfo.ContentBounds.Right - 1, info.ViewInfo.ContentBounds.Bottom - 1);
				arrowPath[2] = new PointF(info.ViewInfo.ContentBounds.Left - 1, (info.ViewInfo.ContentBounds.Top + info.ViewInfo.ContentBounds.Bottom) / 2.0f - 1);
			} else {
				arrowPath[0] = new PointF(info.ViewInfo.ContentBounds.Left, info.ViewInfo.ContentBounds.Top - 1);
				arrowPath[1] = new PointF(info.ViewInfo.ContentBounds.Left, info.ViewInfo.ContentBounds.Bottom - 1);
				arrowPath[2] = new PointF(info.ViewInfo.ContentBounds.Right, (info.ViewInfo.ContentBounds.Top + info.ViewInfo.ContentBounds.Bottom) / 2.0f - 1);
			}
			// Anti-aliasing is switched on only for the fill, and the cache's previous mode is
			// restored in finally even if the fill throws.
			System.Drawing.Drawing2D.SmoothingMode mode = info.Cache.SmoothingMode;
			try {
				info.Cache.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				info.Cache.FillPolygon(arrowPath, info.ViewInfo.PaintAppearance.ForeColor);
			}
			finally {
				info.Cache.SmoothingMode = mode;
			}
		}
		/// <summary>
		/// At full opacity the text goes into ContentBounds in the appearance color. At any other
		/// opacity the fore color is blended by Opacity and the text is laid out in the whole
		/// Bounds instead.
		/// </summary>
		protected virtual void DrawText(CalendarNavigationButtonInfoArgs info) {
			AppearanceObject paintAppearance = info.ViewInfo.PaintAppearance;
			if(info.ViewInfo.Opacity == 1.0f) {
				info.Cache.DrawString(info.ViewInfo.Text, paintAppearance.Font, paintAppearance.ForeColor,
					info.ViewInfo.ContentBounds, paintAppearance.GetStringFormatInfo());
				return;
			}
			info.Cache.DrawString(info.ViewInfo.Text, paintAppearance.Font,
					ColorAnimationHelper.BlendColor(paintAppearance, info.ViewInfo.Opacity),
					info.ViewInfo.Bounds, paintAppearance.GetStringFormatInfo()
				);
			return;
		}
		/// <summary>
		/// Returns the cached painter if one exists; otherwise it picks one from the active style.
		/// WindowsXP shares the UltraFlat painter, and unknown styles get the Flat painter.
		/// </summary>
		protected virtual ObjectPainter GetButtonPainter(CalendarNavigationButtonInfoArgs info) {
			if(buttonPainter != null) return buttonPainter;
			switch(info.ViewInfo.CalendarInfo.LookAndFeel.ActiveStyle) {
				case ActiveLookAndFeelStyle.Flat:
					buttonPainter = new FlatButtonObjectPainter();
					break;
				case ActiveLookAndFeelStyle.Skin:
					buttonPainter = new Calendar.SkinCalendarNavigationButtonPainter (info.ViewInfo.CalendarInfo.LookAndFeel.ActiveLookAndFeel);
					break;
				case ActiveLookAndFeelStyle.Style3D:
					buttonPainter = new Style3DButtonObjectPainter();
					break;
				case ActiveLookAndFeelStyle.UltraFlat:
					buttonPainter = new UltraFlatButtonObjectPainter();
					break;
				case ActiveLookAndFeelStyle.WindowsXP:
					buttonPainter = new UltraFlatButtonObjectPainter();
					break;
				default:
					buttonPainter = new FlatButtonObjectPainter();
					break;
			}
			return buttonPainter;
		}
		/// <summary>
		/// Draws the frame with the style-specific painter, using the same info args.
		/// </summary>
		protected virtual void DrawBackground(CalendarNavigationButtonInfoArgs info) {
			GetButtonPainter(info).DrawObject(info);
		}
	}
	/// <summary>
	/// Editor button arguments that can also act as a calendar clickable object; OnClick and
	/// OnPress do nothing here.
	/// </summary>
	public class CalendarEditorButtonObjectInfoArgs : EditorButtonObjectInfoArgs, ICalendarClickableObject {
		public CalendarEditorButtonObjectInfoArgs(EditorButton button, AppearanceObject backStyle) : base(button, backStyle, true) {
		}
		#region ICalendarClickableObject Members
		public void OnClick() {
		}
		public void OnPress() {
		}
		#endregion
	}
}
