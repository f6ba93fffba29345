/*
 * Holds the layout and appearance state of one calendar navigation button: its kind, text, bounds,
 * state, opacity and optional skin element. CalcBestSize runs first and stores the content size,
 * then CalcViewInfo places the button and centers that content inside the assigned bounds. The
 * painter reads PaintAppearance, ContentBounds and GetSkinElementInfo when drawing, and OnClick,
 * reached through ICalendarClickableObject, raises the Click event.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Text;
using System;
using System.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.LookAndFeel;
namespace DevExpress.XtraEditors.Controls {
	public class ClassicNewCalendarNavigationButtonViewInfo : CalendarNavigationButtonViewInfo {
		public ClassicNewCalendarNavigationButtonViewInfo(CalendarAreaViewInfoBase viewInfo) : base(viewInfo) { }
	}
	public class CalendarNavigationButtonViewInfo : ICalendarClickableObject {
		/// <summary>
		/// CalendarInfo is taken from the owning area's ViewInfo and stays null when no area is
		/// given. In that case AllowSkining is false, but PaintAppearance and the sizing members
		/// would still read CalendarInfo.
		/// </summary>
		public CalendarNavigationButtonViewInfo(CalendarAreaViewInfoBase viewInfo) {
			this.ViewInfo = viewInfo;
			if(ViewInfo != null)
				CalendarInfo = ViewInfo.ViewInfo;
			this.Text = string.Empty;
			this.Opacity = 1.0f;
			this.SkinElementRotateFlip = System.Drawing.RotateFlipType.RotateNoneFlipNone;
			AllowDrawBackground = true;
		}
		public DevExpress.Skins.SkinElement SkinElement { get; set; }
		public DevExpress.Skins.SkinElement BackgroundElement { get; set; }
		public bool AllowDrawBackground { get; set; }
		/// <summary>
		/// Returns an element only when a SkinElement is assigned and the calendar uses the Skin
		/// style; the element covers the whole Bounds and carries the current State.
		/// </summary>
		public virtual SkinElementInfo GetSkinElementInfo() {
			if(SkinElement != null && AllowSkining) {
				return new SkinElementInfo(SkinElement, Bounds) { State = State, ImageIndex = -1 };
			}
			return null;
		}
		protected bool AllowSkining {
			get {
				if(CalendarInfo == null)
					return false;
				return CalendarInfo.LookAndFeel.ActiveStyle == DevExpress.LookAndFeel.ActiveLookAndFeelStyle.Skin;
			}
		}
		public RotateFlipType SkinElementRotateFlip { get; set; }
		public CalendarAreaViewInfoBase ViewInfo { get; internal set; }
		public CalendarViewInfoBase CalendarInfo { get; internal set; }
		public float Opacity { get; set; }
		public string Text { get; set; }
		/// <summary>
		/// Arrows use the arrow appearances and text buttons use the header appearances. Pressed
		/// selects the pressed variant, Hot selects the highlight variant, and every other state
		/// selects the normal one.
		/// </summary>
		public virtual AppearanceObject PaintAppearance {
			get {
				if(Kind != CalendarNavigationButtonPredefines.Text)
					return GetAppearance(State, CalendarInfo.PaintStyle.ArrowAppearance, CalendarInfo.PaintStyle.HighlightArrowAppearance, CalendarInfo.PaintStyle.PressedArrowAppearance);
				return GetAppearance(State, CalendarInfo.PaintStyle.HeaderAppearance, CalendarInfo.PaintStyle.HighlightHeaderAppearance, CalendarInfo.PaintStyle.PressedHeaderAppearance);
			}
		}
		AppearanceObject GetAppearance(ObjectState State, AppearanceObject normal, AppearanceObject highlight, AppearanceObject pressed) {
			if(State == ObjectState.Pressed)
				return pressed;
			if(State == ObjectState.Hot)
				return highlight;
			return normal;
		}
		/// <summary>
		/// Uniform padding of 3 pixels on each edge, scaled by the calendar's DPI factor.
		/// </summary>
		public virtual SkinPaddingEdges ContentPadding { get { return new SkinPaddingEdges(CalendarInfo.ScaleInteger(3)); } }
		public Rectangle Bounds { get; set; }
		public Rectangle ContentBounds { get; set; }
		public CalendarNavigationButtonPredefines Kind { get; set; }
		public ObjectState State { get; set; }
		protected virtual int ArrowHeight {
			get {
				return CalendarInfo.ScaleInteger(9);
			}
		}
		/// <summary>
		/// Width is half the height divided by tan 30°, using integer division first. At 100%
		/// scale, height 9 gives 9/2 = 4, then 4/0.577 ≈ 6.93, which truncates to 6, for a size of
		/// 6×9.
		/// </summary>
		protected virtual Size ArrowSize {
			get {
				return new Size((int)(ArrowHeight / 2 / Math.Tan(30.0 * Math.PI / 180)), ArrowHeight);
			}
		}
		/// <summary>
		/// Text size is measured with the current paint appearance and rounded up. Kinds other than
		/// the ones listed give an empty size.
		/// </summary>
		protected internal virtual Size CalcContentSize() {
			switch(Kind) {
				case CalendarNavigationButtonPredefines.Right:
				case CalendarNavigationButtonPredefines.Left:
					return ArrowSize;
				case CalendarNavigationButtonPredefines.Text:
					return SizeFHelper.ToSizeCeiling(PaintAppearance.CalcTextSize(CalendarInfo.GInfo.Cache, Text, 0));
			}
			return Size.Empty;
		}
		/// <summary>
		/// For skins, the skin element's minimum size is returned without changing Bounds.
		/// Otherwise it stores the content size, keeping its location, which CalcContentBounds
		/// later centers, and sets Bounds around it.
		/// </summary>
		public virtual Size CalcBestSize() {
			SkinElementInfo element = GetSkinElementInfo();
			if(element != null)
				return ObjectPainter.CalcObjectMinBounds(CalendarInfo.GInfo.Cache, SkinElementPainter.Default, element).Size;
			ContentBounds = new Rectangle(ContentBounds.Location, CalcContentSize());
			Bounds = CalcBoundsByContentBounds(ContentBounds);
			return Bounds.Size;
		}
		protected virtual Rectangle CalcBoundsByContentBounds(Rectangle content) {
			return CalendarInfo.PaintStyle.NavigationButtonPainter.CalcBoundsByClientRectangle(
				new CalendarNavigationButtonInfoArgs(CalendarInfo.GInfo.Cache, this) { Bounds = content });
		}
		/// <summary>
		/// Must follow CalcBestSize, because the centering reads the ContentBounds size stored
		/// there.
		/// </summary>
		public virtual void CalcViewInfo(Rectangle bounds) {
			Bounds = bounds;
			ContentBounds = CalcContentBounds(Bounds);
		}
		/// <summary>
		/// Centers the stored content size. For example, bounds (0,0,20,15) with 6×9 content give
		/// content at (7,3). Odd leftovers round toward the top-left.
		/// </summary>
		protected virtual Rectangle CalcContentBounds(Rectangle Bounds) {
			return new Rectangle(Bounds.X + (Bounds.Width - ContentBounds.Size.Width) / 2,
				Bounds.Y + (Bounds.Height - ContentBounds.Size.Height) / 2, ContentBounds.Size.Width, ContentBounds.Size.Height);
		}
		public event EventHandler Click;
		#region ICalendarClickableObject Members
		void ICalendarClickableObject.OnClick() {
			if(Click != null)
				Click(this, EventArgs.Empty);
		}
		void ICalendarClickableObject.OnPress() {
		}
		#endregion
		/// <summary>
		/// Only Text, Bounds, Kind and State are copied; SkinElement, ContentBounds, Opacity and
		/// the other members take their constructor values, and Click handlers are not carried
		/// over.
		/// </summary>
		public CalendarNavigationButtonViewInfo Clone() {
			CalendarNavigationButtonViewInfo res = new CalendarNavigationButtonViewInfo(this.ViewInfo);
			res.Text = this.Text;
			res.Bounds = this.Bounds;
			res.Kind = this.Kind;
			res.State = this.State;
			return res;
		}
	}
}
