/*
 * Computes and holds the drawn state of one context item for its collection's view info.
 * CalcBestSize sets the item's size, then CalcViewInfo or CheckViewInfo places it, and GlyphBounds
 * centres the glyph inside. Hover, click and move handlers ask the owner control to redraw the
 * item's area. UpdateOpacity and GetImageColorMatrix turn enabled state, hover and the
 * collection's animation progress into the alpha and tint used for painting. Through IAnchored, an
 * item can be positioned relative to another item's view info in the same collection.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.Utils {
	/// <summary>
	/// The layout and state of one context item inside its collection's view info: its size and
	/// bounds, hover and press state, opacity and glyphs.
	/// </summary>
	public class ContextItemViewInfo : IAnchored {
		/// <summary>
		/// Created on first access through the overridable CreatePainter and kept after that.
		/// </summary>
		ContextItemPainter painter;
		public ContextItemViewInfo(ContextItem item, ContextItemCollectionViewInfo viewInfo) {
			Item = item;
			ViewInfo = viewInfo;
			// Fully opaque until UpdateOpacity runs.
			Opacity = 1.0f;
		}
		public ContextItem Item { get; private set; }
		public ContextItemCollectionViewInfo ViewInfo { get; private set; }
		public ContextItemCollectionOptions Options { get { return ViewInfo.Options; } }
		public ContextItemPainter Painter {
			get {
				if(painter == null) painter = CreatePainter();
				return painter;
			}
		}
		protected virtual ContextItemPainter CreatePainter() { return new ContextItemPainter(this); }
		public Rectangle Bounds { get; set; }
		public Size Size { get; set; }
		public virtual bool IsNotFittedWidth { get; set; }
		public virtual bool IsNotFittedHeight { get; set; }
		protected internal virtual Rectangle RedrawBounds { get { return Bounds; } }
		public ContextItemHitInfo HitInfo { get; set; }
		public ContextItemHitInfo PressedInfo { get; set; }
		public float Opacity { get; protected set; }
		/// <summary>
		/// A reference comparison with the collection's single HoverItem, so no more than one item
		/// of a collection is hovered at a time.
		/// </summary>
		public bool IsHovered { get { return ViewInfo.HoverItem == this; } }
		public bool IsHorizontal { get { return Item.Orientation == Orientation.Horizontal; } }
		public bool IsRightToLeft { get { return ViewInfo.IsRightToLeft; } }
		protected ISkinProvider SkinProvider { get { return DefaultSkinProvider.Default; } }
		protected internal virtual Image DefaultGlyph { get { return null; } }
		protected internal virtual Image DefaultHoverGlyph { get { return null; } }
		public Image Glyph { get { return Item.GetActualGlyph(SkinProvider) ?? DefaultGlyph; } }
		/// <summary>
		/// The fallback order is the item's own hover glyph, then its normal glyph if it has one,
		/// then DefaultHoverGlyph, then DefaultGlyph.
		/// </summary>
		public Image HoverGlyph { get { return Item.GetActualHoverGlyph(SkinProvider) ?? (Item.HasGlyph ? Glyph : DefaultHoverGlyph ?? DefaultGlyph); } }
		protected virtual bool AllowScale() { return true; }
		/// <summary>
		/// A glyph is drawn at the item's own Size when it sets one (and scaling is allowed), else
		/// at the image's size.
		/// </summary>
		protected Size GetGlyphSize(Image glyph) {
			if(glyph == null) return Size.Empty;
			return AllowScale() && !Item.Size.IsEmpty ? Item.Size : glyph.Size;
		}
		protected internal virtual Rectangle GlyphBounds {
			get {
				Size size = GetGlyphSize(Glyph);
				if(size.IsEmpty) return Rectangle.Empty;
				// The glyph is centred. For example, bounds of (10,10,40,30) with a 16x16 glyph
				// give (22,17,16,16). A glyph larger than the bounds gets a negative offset and
				// overhangs them.
				return new Rectangle(Bounds.X + (Bounds.Width - size.Width) / 2, Bounds.Y + (Bounds.Height - size.Height) / 2, size.Width, size.Height);
			}
		}
		protected internal virtual void CalcBestSize() {
			Image glyph = Glyph;
			// An explicit item size wins even when there is no glyph. With neither an item size
			// nor a glyph, the size is Empty.
			Size = !Item.Size.IsEmpty ? Item.Size : glyph != null ? glyph.Size : Size.Empty;
		}
		public virtual void CalcViewInfo(Rectangle bounds) {
			Bounds = bounds;
		}
		protected virtual bool CheckViewInfoCore(Rectangle bounds) { return Bounds == bounds; }
		protected internal void CheckViewInfo(Rectangle bounds) {
			// The layout is recalculated only when the bounds differ from those last given, unless
			// a derived class widens CheckViewInfoCore.
			if(!CheckViewInfoCore(bounds)) CalcViewInfo(bounds);
		}
		public ContextItemVisibility GetActualVisibility() { return Item.Visibility; }
		public virtual ContextAnimationType GetAnimationType() {
			if(Item.AnimationType != ContextAnimationType.Default) return Item.AnimationType;
			return Options.GetAnimationType();
		}
		/// <summary>
		/// Only automatic items fade or slide in and out; a visible item is drawn at once.
		/// </summary>
		public bool IsAnimated {
			get {
				if(GetActualVisibility() != ContextItemVisibility.Auto) return false;
				ContextAnimationType type = GetAnimationType();
				return type == ContextAnimationType.OpacityAnimation || type == ContextAnimationType.OutAnimation;
			}
		}
		protected internal void UpdateOpacity() {
			// A disabled item uses DisabledStateOpacity whatever its hover state. Under opacity
			// animation, the value is scaled by the animation progress; for example, a hover
			// opacity of 1.0 at a progress of 0.5 gives 0.5.
			float opacity = !Item.Enabled ? Options.DisabledStateOpacity : IsHovered ? ViewInfo.HoverItemOpacity : ViewInfo.NormalItemOpacity;
			if(GetActualVisibility() == ContextItemVisibility.Auto && GetAnimationType() == ContextAnimationType.OpacityAnimation)
				opacity *= ViewInfo.GetCurrentAnimationCoeff();
			Opacity = opacity;
		}
		public bool AllowGlyphColorize {
			get {
				if(Item.AllowGlyphSkinning != DefaultBoolean.Default) return Item.AllowGlyphSkinning == DefaultBoolean.True;
				return Options.AllowGlyphSkinning;
			}
		}
		/// <summary>
		/// Scales alpha by the opacity; a colorized glyph takes the fore color of the current
		/// appearance, keeping its own alpha.
		/// </summary>
		public ColorMatrix GetImageColorMatrix() {
			ColorMatrix matrix = new ColorMatrix();
			if(AllowGlyphColorize) {
				Color color = (IsHovered ? Item.AppearanceHover : Item.AppearanceNormal).GetForeColor();
				if(color.IsEmpty) color = SystemColors.ControlText;
				// Zeroing the colour diagonal and writing the colour into the translation row
				// makes every pixel that colour, while each pixel keeps its own alpha. For
				// example, a red of 255 puts 1 in Matrix40.
				matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = 0;
				matrix.Matrix40 = color.R / 255f;
				matrix.Matrix41 = color.G / 255f;
				matrix.Matrix42 = color.B / 255f;
			}
			// Scales each pixel's alpha; an Opacity of 0.5 halves it.
			matrix.Matrix33 = Opacity;
			return matrix;
		}
		/// <summary>
		/// The rectangle grows from a point to the full rectangle as k goes from 0 to 1.
		/// </summary>
		protected RectangleF CalcOutAnimationRect(RectangleF from, RectangleF to, float k) {
			// Linear interpolation from one rectangle to the other. For example, from (20,20,0,0)
			// to (12,12,16,16) at k = 0.5 gives (16,16,8,8).
			return new RectangleF(from.X + (to.X - from.X) * k, from.Y + (to.Y - from.Y) * k,
				from.Width + (to.Width - from.Width) * k, from.Height + (to.Height - from.Height) * k);
		}
		public RectangleF GetAnimatedGlyphRect() {
			Rectangle glyph = GlyphBounds;
			// A zero-size rectangle at the glyph's centre, so the glyph grows outward from its
			// middle.
			RectangleF center = new RectangleF(glyph.X + glyph.Width / 2f, glyph.Y + glyph.Height / 2f, 0, 0);
			return CalcOutAnimationRect(center, glyph, ViewInfo.GetCurrentAnimationCoeff());
		}
		/// <summary>
		/// At design time the item under the pointer is framed.
		/// </summary>
		public bool ShouldDrawSelection() { return ViewInfo.Owner.DesignMode && IsHovered; }
		protected internal virtual ContextItemHitInfo CalcHitInfo(Point hitPoint) {
			// Returns null outside the item. An empty GlyphBounds contains no point, so an item
			// without a glyph always reports Item.
			if(!Bounds.Contains(hitPoint)) return null;
			ContextItemHitInfo info = new ContextItemHitInfo(hitPoint, this);
			info.SetHitTest(GlyphBounds.Contains(hitPoint) ? ContextItemHitTest.Glyph : ContextItemHitTest.Item);
			return info;
		}
		protected internal virtual void OnHoverIn() { ViewInfo.Owner.Redraw(RedrawBounds); }
		protected internal virtual void OnHoverOut() { ViewInfo.Owner.Redraw(RedrawBounds); }
		public virtual void OnItemClick(MouseEventArgs e) {
			// Click handlers run before the repaint, so a state they change shows at once.
			Item.RaiseContextItemClick(e, this);
			ViewInfo.Owner.Redraw(RedrawBounds);
		}
		public virtual void OnMouseUp(MouseEventArgs e) { ViewInfo.Owner.Redraw(RedrawBounds); }
		public virtual void OnMouseMove(MouseEventArgs e) {
			// A move repaints the item only while a press on it is held.
			if(PressedInfo != null) ViewInfo.Owner.Redraw(RedrawBounds);
		}
		public virtual ContextButtonToolTipEventArgs GetCustomToolTipArgs(Point point) {
			return new ContextButtonToolTipEventArgs(Item);
		}
		/// <summary>
		/// The item's own tooltip text, then whatever the item's CustomToolTip handlers set.
		/// </summary>
		public virtual ContextButtonToolTipEventArgs OnItemToolTip(Point point) {
			ContextButtonToolTipEventArgs args = GetCustomToolTipArgs(point);
			// The text is set before the event is raised, so handlers see the item's tooltip and
			// may replace it.
			args.Text = Item.ToolTip;
			Item.RaiseCustomToolTip(args);
			return args;
		}
		protected Size ScaleSizeByDpi(Size size) {
			Control control = ViewInfo.OwnerControl;
			// Scales by DeviceDpi relative to 96 and truncates; for example, 20x20 at 144 DPI
			// becomes 30x30. Without an owner control, the size is left unscaled.
			float scale = control == null ? 1f : control.DeviceDpi / 96f;
			return new Size((int)(size.Width * scale), (int)(size.Height * scale));
		}
		/// <summary>
		/// The image of a skin element; a skin without that element (or without images) gives null.
		/// </summary>
		protected internal Image GetSkinElementImage(string elementName, int index, bool scale) {
			SkinElement element = EditorsSkins.GetSkin(SkinProvider)[elementName];
			// A skin without this element gives null instead of an image.
			if(element == null) return null;
			return element.GetImage(index);
		}
		protected internal Image GetImageFromImageOptionsCollection(string name, ObjectState state) {
			return Item.ImageOptionsCollection.GetImage(name, SkinProvider, state);
		}
		protected internal Image GetImageFromImageOptionsCollection(string name, string defaultName, ObjectState state) {
			return Item.ImageOptionsCollection.GetImage(name, defaultName, SkinProvider, state);
		}
		/// <summary>
		/// Resolves the item's anchor item to that item's view info in the same collection.
		/// </summary>
		IAnchored IAnchored.AnchorElement { get { return Item.AnchorElement == null ? null : ViewInfo.GetItemViewInfo(Item.AnchorElement); } }
		AnchorAlignment IAnchored.AnchorAlignment { get { return Item.AnchorAlignment; } }
		/// <summary>
		/// With no anchor, the bounds are Empty.
		/// </summary>
		Rectangle IAnchored.AnchorBounds { get { IAnchored anchor = ((IAnchored)this).AnchorElement; return anchor == null ? Rectangle.Empty : anchor.Bounds; } }
		int IAnchored.AnchorIndent { get { return Item.AnchorIndent; } }
		Point IAnchored.AnchorOffset { get { return Item.AnchorOffset; } }
	}
}
