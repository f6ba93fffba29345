/*
 * Models a rating context item that stores a decimal rating, lays out one glyph per rating step,
 * and turns pointer positions into rating values. RatingContextButton keeps the raw value and
 * clamps and snaps it on every read, using ItemCount and FillPrecision. Its image options
 * collection adds a checked-state image beside the normal one. RatingContextButtonViewInfo must
 * run CalcViewInfo before hit testing, because CalcRatingValue reads the glyph rectangles and the
 * two edge strips that layout builds. The pointer value then feeds hit info, clicks and tooltips,
 * and GetCurrentImage picks a checked or normal glyph for each position.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using RatingItemOrientation = System.Windows.Forms.Orientation;
namespace DevExpress.Utils {
	/// <summary>
	/// Adds an "ItemChecked" image option beside the inherited ones, so the checked star image is
	/// stored and serialized with the rest of the item's images.
	/// </summary>
	public class RatingContextButtonImageOptionsCollection : ContextItemImageOptionsCollection {
		ImageOptions itemChecked;
		public RatingContextButtonImageOptionsCollection(IContextItemChanged owner)
			: base(owner) {
			itemChecked = CreateImageOptions("ItemChecked");
		}
		/// <summary>
		/// A change to the checked image's Image is reported as "CheckedGlyph", the property name
		/// RatingContextButton exposes. Every other change keeps the base naming.
		/// </summary>
		protected override string ConvertPropertyName(ImageOptionsCollectionItemChangedEventArgs e) {
			if (e.ImageOptions == ItemChecked && e.PropertyName == "Image") return "CheckedGlyph";
			return base.ConvertPropertyName(e);
		}
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageOptions ItemChecked {
			get { return itemChecked; }
		}
		/// <summary>
		/// ShouldSerializeItemChecked and ResetItemChecked follow the designer's naming pattern, so
		/// ItemChecked is written to designer code only when it differs from its defaults.
		/// </summary>
		bool ShouldSerializeItemChecked() {
			return ItemChecked.ShouldSerialize();
		}
		void ResetItemChecked() {
			ItemChecked.Reset();
		}
	}
	/// <summary>
	/// Holds no checked image of its own: CheckedImage reads and writes the ItemChecked entry of
	/// the owning collection.
	/// </summary>
	public class RatingContextButtonImageOptions : ContextItemImageOptions {
		public RatingContextButtonImageOptions(RatingContextButtonImageOptionsCollection collection) : base(collection) { }
		[DXCategory("Appearance"), Description("")]
		[DefaultValue(null), Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
		public Image CheckedImage {
			get { return Collection.ItemChecked.Image; }
			set { Collection.ItemChecked.Image = value; }
		}
		/// <summary>
		/// The cast relies on the collection passed to the constructor, which
		/// RatingContextButton.CreateImageOptions supplies as its own ImageOptionsCollection.
		/// </summary>
		protected RatingContextButtonImageOptionsCollection Collection {
			get { return (RatingContextButtonImageOptionsCollection)base.Collection; }
		}
	}
	public class RatingContextButton : ContextItem {
		RatingItemFillPrecision fillPrecision;
		int itemCount;
		decimal editValue;
		/// <summary>
		/// A new item has five steps, whole-step precision and a raw rating of zero.
		/// </summary>
		public RatingContextButton()
			: base() {
			fillPrecision = RatingItemFillPrecision.Full;
			itemCount = 5;
		}
		/// <summary>
		/// Rating is copied before FillPrecision and ItemCount, so the copy is first clamped to
		/// this item's current settings. Example: the source has ItemCount 10 and Rating 8, and
		/// this item has 5. The rating becomes 5 and stays 5 after ItemCount is set to 10.
		/// </summary>
		protected override void AssignProperties(ContextItem item) {
			base.AssignProperties(item);
			RatingContextButton src = item as RatingContextButton;
			if(src == null) return;
			this.CheckedGlyph = src.CheckedGlyph;
			this.Rating = src.Rating;
			this.FillPrecision = src.FillPrecision;
			this.ItemCount = src.ItemCount;
		}
		[DXCategory("Appearance"), Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RatingContextButtonImageOptionsCollection ImageOptionsCollection {
			get { return (RatingContextButtonImageOptionsCollection)base.ImageOptionsCollection; }
		}
		protected override ContextItemImageOptionsCollection CreateImageOptionsCollection() {
			return new RatingContextButtonImageOptionsCollection(this);
		}
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DXCategory("Appearance")]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new RatingContextButtonImageOptions ImageOptions {
			get { return base.ImageOptions as RatingContextButtonImageOptions; }
		}
		/// <summary>
		/// ImageOptions is built on the item's own collection, so CheckedGlyph writes end up in
		/// that collection's ItemChecked entry.
		/// </summary>
		protected override ContextItemImageOptions CreateImageOptions() {
			return new RatingContextButtonImageOptions(ImageOptionsCollection);
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(null), DXCategory("Appearance"), Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
		public Image CheckedGlyph {
			get { return ImageOptions.CheckedImage; }
			set { ImageOptions.CheckedImage = value; }
		}
		[Browsable(false)]
		public bool HasCheckedGlyph { get { return CheckedGlyph != null || ImageOptions.CheckedImage != null; } }
		[DXCategory("Behavior"), Description("")]
		[DefaultValue(0)]
		public decimal Rating {
			get { return AdjustRating(editValue); }
			set {
				value = AdjustRating(value);
				if(Rating == value) return;
				decimal oldValue = Rating;
				editValue = value;
				OnItemChanged("Rating", oldValue, Rating);
			}
		}
		/// <summary>
		/// Clamps to 0..ItemCount first, then snaps. Full floors, so 3.7 becomes 3. Half keeps the
		/// half-step at or below the value: 2.4 becomes 2, 2.5 stays 2.5, 2.9 becomes 2.5. Any
		/// other precision returns the clamped value unchanged.
		/// </summary>
		protected internal decimal AdjustRating(decimal value) {
			if(value < 0) return 0;
			if(value > Convert.ToDecimal(ItemCount)) return Convert.ToDecimal(ItemCount);
			if(FillPrecision == RatingItemFillPrecision.Full) return decimal.Floor(value);
			if(FillPrecision == RatingItemFillPrecision.Half) {
				decimal fractOfValue = value - decimal.Floor(value);
				if(fractOfValue < 0.5m)
					return decimal.Floor(value);
				else return decimal.Floor(value) + 0.5m;
			}
			return value;
		}
		[DXCategory("Appearance"), Description("")]
		[DefaultValue(RatingItemFillPrecision.Full)]
		public RatingItemFillPrecision FillPrecision {
			get { return fillPrecision; }
			set {
				if(fillPrecision == value) return;
				RatingItemFillPrecision oldValue = fillPrecision;
				fillPrecision = value;
				OnItemChanged("FillPrecision", oldValue, fillPrecision);
			}
		}
		[DXCategory("Layout"), DefaultValue(5), Description("")]
		public int ItemCount {
			get { return itemCount; }
			set {
				if (itemCount == value)
					return;
				int oldValue = itemCount;
				itemCount = value;
				OnItemChanged("ItemCount", oldValue, itemCount);
			}
		}
		protected internal override ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new RatingContextButtonViewInfo(this, collectionViewInfo);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Image GetActualCheckedGlyph(DevExpress.Skins.ISkinProvider provider = null) {
			if(ImageOptions.HasSvgImage)
				return ImageOptions.GetImage(DevExpress.Utils.Svg.SvgPaletteHelper.GetSvgPalette(provider, DevExpress.Utils.Drawing.ObjectState.Pressed));
			return ImageOptions.CheckedImage ?? CheckedGlyph;
		}
	}
	/// <summary>
	/// Carries the index of the star rectangle under the pointer and the rating value computed at
	/// that point.
	/// </summary>
	public class RatingContextButtonHitInfo : ContextItemHitInfo {
		decimal ratingHitValue;
		int ratingHitIndex;
		public RatingContextButtonHitInfo(Point hitPoint)
			: base(hitPoint) {
		}
		public RatingContextButtonHitInfo(Point hitPoint, ContextItemViewInfo hitViewinfo)
			: base(hitPoint, hitViewinfo) {
		}
		public int RatingHitIndex { get { return ratingHitIndex; } }
		public decimal RatingHitValue { get { return ratingHitValue; } }
		protected internal virtual void SetRatingHitIndex(int newValue) {
			this.ratingHitIndex = newValue;
		}
		protected internal virtual void SetRatingHitValue(decimal value) {
			this.ratingHitValue = value;
		}
	}
	public class RatingContextButtonViewInfo : ContextItemViewInfo {
		RatingControlHelper helper;
		const int ratingIndent = 5;
		Image defaultGlyph, defaultCheckedGlyph, defaultHotGlyph;
		/// <summary>
		/// Rating here is a snapshot of the item's rating. CheckViewInfoCore returns true only
		/// while the snapshot still equals the item's value.
		/// </summary>
		public RatingContextButtonViewInfo(RatingContextButton owner, ContextItemCollectionViewInfo collectionViewInfo)
			: base(owner, collectionViewInfo) {
			this.Rating = owner.Rating;
			ClearHitInfo();
		}
		/// <summary>
		/// Created on first use from the orientation, right-to-left flag and glyph size at that
		/// moment. Later changes to these do not rebuild it.
		/// </summary>
		protected internal RatingControlHelper Helper {
			get {
				if(helper == null)
					helper = CreateRatingControlHelper();
				return helper;
			}
		}
		protected override bool CheckViewInfoCore(Rectangle bounds) {
			return Rating == Item.Rating;
		}
		protected virtual RatingControlHelper CreateRatingControlHelper() {
			return new RatingControlHelper(Item.Orientation, IsRightToLeft, Glyph.Size, false);
		}
		/// <summary>
		/// Index -1 and value 0 mark that no star is under the pointer.
		/// </summary>
		protected void ClearHitInfo() {
			if (RatingHitInfo == null) return;
			RatingHitInfo.Clear();
			RatingHitInfo.SetRatingHitIndex(-1);
			RatingHitInfo.SetRatingHitValue(0);
		}
		public override ContextAnimationType GetAnimationType() {
			ContextAnimationType type = Item.AnimationType;
			if(type == ContextAnimationType.Default) 
				type = Options.GetAnimationType();
			return type;
		}
		protected internal override void OnHoverOut() {
			ClearHitInfo();
			base.OnHoverOut();
		}
		protected override bool AllowScale() {
			return base.AllowScale() && Item.HasGlyph;
		}
		/// <summary>
		/// Skin images are fetched once and cached in fields. Element images 0, 1 and 2 back the
		/// normal, hover and checked defaults.
		/// </summary>
		protected internal override Image DefaultGlyph {
			get {
				if(defaultGlyph == null)
					defaultGlyph =	GetSkinElementImage(EditorsSkins.SkinContextItemRatingIndicator, 0, false);
				return defaultGlyph;
			}
		}
		protected Image DefaultCheckedGlyph {
			get {
				if(defaultCheckedGlyph == null)
					defaultCheckedGlyph = GetSkinElementImage(EditorsSkins.SkinContextItemRatingIndicator, 2, false);
				return defaultCheckedGlyph;
			}
		}
		/// <summary>
		/// An image set in the ItemChecked options wins; the skin's checked indicator is the
		/// fallback.
		/// </summary>
		protected internal Image CheckedGlyph {
			get { return GetImageFromImageOptionsCollection("ItemChecked", DevExpress.Utils.Drawing.ObjectState.Normal) ?? DefaultCheckedGlyph; }
		}
		protected internal override Image DefaultHoverGlyph {
			get {
				if(defaultHotGlyph == null)
					defaultHotGlyph = GetSkinElementImage(EditorsSkins.SkinContextItemRatingIndicator, 1, false);
				return defaultHotGlyph;
			}
		}
		/// <summary>
		/// The base pass measures a single glyph, which is then repeated ItemCount times along the
		/// axis and padded by the indent at both ends. Example: a 16-pixel glyph with five
		/// horizontal items gives 5*16+10 = 90 pixels wide.
		/// </summary>
		protected internal override void CalcBestSize() {
			base.CalcBestSize();
			Size = IsHorizontal ?
				new Size(Item.ItemCount * Size.Width + ratingIndent * 2, Size.Height) :
				new Size(Size.Width, Item.ItemCount * Size.Height + ratingIndent * 2);
		}
		/// <summary>
		/// The order matters: the rectangles must exist before the edge strips, which read
		/// RatingRects[0] and so expect ItemCount to be at least one.
		/// </summary>
		public override void CalcViewInfo(Rectangle bounds) {
			base.CalcViewInfo(bounds);
			Rating = Item.Rating;
			CalculateRatingRects();
			CalcZeroRatingRect(bounds);
			CalcMaxRatingRect(bounds);
		}
		/// <summary>
		/// The maximum strip sits where the highest rating lies. Horizontally that is after the
		/// last star left-to-right, or before the first star right-to-left. Vertically it is above
		/// the top star, since vertical ratings count up from the bottom.
		/// </summary>
		void CalcMaxRatingRect(Rectangle bounds) {
			Rectangle res = Rectangle.Empty;
			Point location = Point.Empty;
			if (Item.Orientation == RatingItemOrientation.Horizontal) {
				location = IsRightToLeft ?
					new Point(RatingRects[0].Left - ratingIndent, RatingRects[0].Y) : 					
					new Point(RatingRects[Item.ItemCount - 1].Right, RatingRects[Item.ItemCount - 1].Y);
				res = new Rectangle(location, new Size(ratingIndent, RatingRects[0].Height));
			}
			else {
				location = new Point(RatingRects[0].X, RatingRects[0].Top - ratingIndent);
				res = new Rectangle(location, new Size(RatingRects[0].Width, ratingIndent));
			}
			MaxRatingRect = res;
		}
		/// <summary>
		/// The zero strip mirrors the maximum strip: before the first star left-to-right, after the
		/// last star right-to-left, or below the bottom star vertically.
		/// </summary>
		void CalcZeroRatingRect(Rectangle bounds) {
			Rectangle res = Rectangle.Empty;
			Point location = Point.Empty;
			if (Item.Orientation == RatingItemOrientation.Horizontal) {
				location = IsRightToLeft ?
					new Point(RatingRects[RatingRects.Count - 1].Right, RatingRects[0].Y) :
					new Point(RatingRects[0].X - ratingIndent, RatingRects[0].Y);
				res = new Rectangle(location, new Size(ratingIndent, RatingRects[0].Height));
			}
			else {
				location = new Point(RatingRects[0].X, RatingRects[RatingRects.Count-1].Bottom);
				res = new Rectangle(location, new Size(RatingRects[0].Width, ratingIndent));
			}
			ZeroRatingRect = res;
		}
		public decimal Rating { get; internal set; }
		List<Rectangle> ratingRects;
		public List<Rectangle> RatingRects {
			get {
				if(ratingRects == null)
					ratingRects = new List<Rectangle>();
				return ratingRects;
			}
			private set {
				ratingRects = value;
			}
		}
		protected internal Rectangle ZeroRatingRect { get; set; }
		protected internal Rectangle MaxRatingRect { get; set; }
		/// <summary>
		/// The first rectangle is inset by the indent along the axis, and each later one starts at
		/// the previous one's far edge. Example: bounds X 100 and a 16-pixel glyph give X values
		/// 105, 121, 137 and so on.
		/// </summary>
		protected virtual void CalculateRatingRects() {
			List<Rectangle> ratingRects = new List<Rectangle>();
			Size glyphSize = Glyph.Size;
			Point location = new Point();
			for(int i = 0; i < Item.ItemCount; i++) {
				if(i == 0) location = IsHorizontal ?
						new Point(Bounds.Location.X + ratingIndent, Bounds.Location.Y) :
						new Point(Bounds.Location.X, Bounds.Location.Y + ratingIndent);
				else location = IsHorizontal ?
						new Point(ratingRects[i - 1].Right, Bounds.Y) :
						new Point(Bounds.X, ratingRects[i - 1].Bottom);
				Rectangle rect = new Rectangle(location, glyphSize);
				ratingRects.Add(rect);
			}
			RatingRects = ratingRects;
		}
		protected override ContextItemPainter CreatePainter() {
			return new RatingContextButtonPainter(this);
		}
		public new RatingContextButtonHitInfo RatingHitInfo { get { return (RatingContextButtonHitInfo)HitInfo; } }
		/// <summary>
		/// Returns null outside the item. Inside it, the hit code is GlyphMiddle over a star and
		/// Item elsewhere. Each call also redraws the item bounds so hover feedback follows the
		/// pointer.
		/// </summary>
		protected internal override ContextItemHitInfo CalcHitInfo(Point point) {
			if(!Bounds.Contains(point))
				return null;
			RatingContextButtonHitInfo info = new RatingContextButtonHitInfo(point, this);
			int index = GetRatingRectIndex(point);
			ContextItemHitTest hitCode = index == -1 ? ContextItemHitTest.Item : ContextItemHitTest.GlyphMiddle;
			info.SetHitTest(hitCode);
			info.SetRatingHitIndex(GetRatingRectIndex(point));
			info.SetRatingHitValue(CalcRatingValue(point));
			ViewInfo.Owner.Redraw(Bounds);
			return info;
		}
		/// <summary>
		/// Clicking the value already set clears the rating. Example: Rating 3, left-to-right, Full
		/// precision; a click on the third star gives 3, which equals the old value, so Rating
		/// becomes 0 before it is pushed to the item.
		/// </summary>
		public override void OnItemClick(MouseEventArgs e) {
			decimal oldValue = Rating;
			Rating = CalcRatingValue(e.Location);
			if (oldValue == Rating) Rating = 0;
			Item.Rating = Rating;
			base.OnItemClick(e);
		}
		/// <summary>
		/// With Full precision, left-to-right horizontal items count from the first rectangle, as
		/// index+1. Right-to-left and vertical items count from the far end: with five vertical
		/// items, the top rectangle (index 0) gives 5. For Half and exact precision, the zero-based
		/// position from the rating origin, plus 0.1, is passed to the helper together with the
		/// star rectangle and the point.
		/// </summary>
		protected virtual decimal CalcRatingValue(Point point) {
			int ratingRectIndex = GetRatingRectIndex(point);
			// Outside all stars and outside both edge strips, the index stays -1 and the value
			// is 0, as for the zero strip.
			if (ratingRectIndex == -1) {
				if (ZeroRatingRect.Contains(point))
					return 0;
				if (MaxRatingRect.Contains(point))
					return Item.ItemCount;
				return 0;
			}
			if (Item.FillPrecision == RatingItemFillPrecision.Full) {
				if (Item.Orientation == RatingItemOrientation.Horizontal && !IsRightToLeft)
					return ratingRectIndex + 1;
				else
					return Item.ItemCount - ratingRectIndex;
			}
			decimal ratingIndex;
			if (Item.Orientation == RatingItemOrientation.Horizontal) {
				ratingIndex = IsRightToLeft ? RatingRects.Count - 1 - ratingRectIndex : ratingRectIndex;
			}
			else {
				ratingIndex = RatingRects.Count - 1 - ratingRectIndex;
			}
			ratingIndex += 0.1m;
			if (Item.FillPrecision == RatingItemFillPrecision.Half)
				return Helper.GetRatingRectHalfValue(RatingRects[ratingRectIndex], point, ratingIndex);
			return Helper.GetRatingRectExactValue(RatingRects[ratingRectIndex], point, ratingIndex);
		}
		/// <summary>
		/// A linear scan returns the first rectangle containing the point, or -1 outside the
		/// bounds, in the edge strips or in any gap.
		/// </summary>
		protected internal virtual int GetRatingRectIndex(Point point) {
			if(!Bounds.Contains(point))
				return -1;
			for(int i = 0; i < RatingRects.Count; i++) {
				if(RatingRects[i].Contains(point))
					return i;
			}
			return -1;
		}
		/// <summary>
		/// The animation starts from a zero-sized rectangle at the star's centre, found with
		/// integer division. It is expanded toward the section bounds using the current animation
		/// coefficient.
		/// </summary>
		public RectangleF GetAnimatedRect(Rectangle ratingSection, Rectangle ratingRect) {
			RectangleF animatedRect = new RectangleF((ratingRect.Right + ratingRect.X) / 2, (ratingRect.Bottom + ratingRect.Y) / 2, 0, 0);
			RectangleF bounds = ratingSection;
			RectangleF res = CalcOutAnimationRect(animatedRect, bounds, ViewInfo.GetCurrentAnimationCoeff());
			return res;
		}
		/// <summary>
		/// A new ColorMatrix is the identity, so setting Matrix33 only scales alpha. For example,
		/// 0.5 draws the glyph at half its opacity.
		/// </summary>
		public System.Drawing.Imaging.ImageAttributes GetRatingAnimatedImageAttributes(float sectionOpacity) {
			System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix();
			colorMatrix.Matrix33 = sectionOpacity;
			System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
			attributes.SetColorMatrix(colorMatrix);
			return attributes;
		}
		/// <summary>
		/// The tooltip value is the rating the pointer would set. OnItemToolTip shows it as text
		/// when no text is supplied.
		/// </summary>
		public override ContextButtonToolTipEventArgs GetCustomToolTipArgs(Point point) {
			decimal ratingValue = CalcRatingValue(point);
			ContextButtonToolTipEventArgs args = new ContextButtonToolTipEventArgs(Item, ratingValue);
			return args;
		}
		public override ContextButtonToolTipEventArgs OnItemToolTip(Point point) {
			ContextButtonToolTipEventArgs args = base.OnItemToolTip(point);
			args.Text = !string.IsNullOrEmpty(args.Text) ? args.Text : args.Value.ToString();
			return args;
		}
		/// <summary>
		/// Positions below the floor get the checked glyph and positions above it get the normal
		/// glyph. At the floor itself, the normal glyph is used if hotFraction is positive, else
		/// the checked one. Example: floor 2 gives checked for 0 and 1, and for 2 only when
		/// hotFraction is 0.
		/// </summary>
		protected internal virtual Image GetCurrentImage(int index, decimal ratingFloor, decimal hotFraction) {
			Image res = new Bitmap(Glyph.Size.Width, Glyph.Size.Height);
			if(index < ratingFloor) res = CheckedGlyph;
			if(index == ratingFloor) {
				if(hotFraction > 0)
					res = Glyph;
				else res = CheckedGlyph;
			}
			if(index > ratingFloor) res = Glyph;
			return res;
		}
		public new RatingContextButton Item { get { return base.Item as RatingContextButton; } }
	}
}
