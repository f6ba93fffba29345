/*
 * Defines context buttons that are configured by property setters and drawn through view info and
 * painter objects. ContextButtonBase holds a caption, a size, size limits, padding and HTML and
 * hyperlink settings, and each setter calls OnItemChanged with the old and new values only when
 * the value really changes. ContextButton adds a pressed-state image stored in an ItemPressed
 * entry of its image-options collection, and PressedGlyph, ImageOptions.PressedImage and that
 * entry all read the same image. CreateViewInfo builds the view info, which places content inside
 * the padding and creates a painter that draws the item and then any glyph from GetActualGlyph.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using Image = System.Drawing.Image;
using DevExpress.Utils.Frames;
using DevExpress.Utils.Design;
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using DevExpress.XtraScheduler.Localization;
using System.Drawing.Design;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils {
	public class ContextButtonBase : ContextItem {
		#region Fields
		string caption = string.Empty;
		int maxWidth, maxHeight;
		int width, height;
		Padding padding = new Padding(0);
		DefaultBoolean allowHtmlText = DefaultBoolean.Default;
		Color hyperLinkColor = Color.Empty;
		#endregion
		#region Constructors
		public ContextButtonBase() {
		}
		#endregion
		/// <summary>
		/// Wraps the base copy in BeginUpdate and CancelUpdate, with CancelUpdate in finally so the
		/// update block still ends if the base Assign throws.
		/// </summary>
		protected override void Assign(ContextItem item) {
			BeginUpdate();
			try {
				base.Assign(item);
				ContextButtonBase button = item as ContextButtonBase;
			} finally {
				CancelUpdate();
			}
		}
		/// <summary>
		/// The base properties are copied first. Other item types get only those, because the cast
		/// yields null. Each assignment goes through its setter, so only values that differ from
		/// this button's values raise change notifications.
		/// </summary>
		protected override void AssignProperties(ContextItem item) {
			base.AssignProperties(item);
			ContextButtonBase button = item as ContextButtonBase;
			if(button == null) return;
			MaxWidth = button.MaxWidth;
			MaxHeight = button.MaxHeight;
			Padding = button.Padding;
			AllowHtmlText = button.AllowHtmlText;
			HyperLinkColor = button.HyperLinkColor;
			Caption = button.Caption;
			Width = button.Width;
			Height = button.Height;
		}
		#region Properties
		[
		DefaultValue(""),
		Description(""),
		DXCategory(CategoryName.Appearance),
		Localizable(true)
		]
		public string Caption {
			get { return caption; }
			set {
				if(Caption == value) return;
				string oldValue = Caption;
				caption = value;
				OnItemChanged("Caption", oldValue, Caption);
			}
		}
		[
		DefaultValue(0),
		Description(""),
		DXCategory(CategoryName.Layout),
		Localizable(true)
		]
		public int Width {
			get { return width; }
			set {
				// Negative sizes are clamped before the equality check, so setting -5 stores 0,
				// and if the width is already 0 nothing is raised.
				value = Math.Max(0, value);
				if(Width == value) return;
				int oldValue = Width;
				width = value;
				OnItemChanged("Width", oldValue, Width);
			}
		}
		[
		DefaultValue(0),
		Description(""),
		DXCategory(CategoryName.Layout)
		]
		public int Height {
			get { return height; }
			set {
				// Same clamping as Width: a negative value becomes 0 before it is compared.
				value = Math.Max(0, value);
				if(Height == value) return;
				int oldValue = Height;
				height = value;
				OnItemChanged("Height", oldValue, Height);
			}
		}
		[
		DefaultValue(0),
		Description(""),
		DXCategory(CategoryName.Layout),
		Localizable(true)
		]
		public int MaxWidth {
			get { return maxWidth; }
			set {
				// A value of 0 is the default, and a negative value is stored as 0.
				value = Math.Max(0, value);
				if(MaxWidth == value) return;
				int oldValue = MaxWidth;
				maxWidth = value;
				OnItemChanged("MaxWidth", oldValue, MaxWidth);
			}
		}
		[
		DefaultValue(0),
		Description(""),
		DXCategory(CategoryName.Layout)
		]
		public int MaxHeight {
			get { return maxHeight; }
			set {
				value = Math.Max(0, value);
				if(MaxHeight == value) return;
				int oldValue = MaxHeight;
				maxHeight = value;
				OnItemChanged("MaxHeight", oldValue, MaxHeight);
			}
		}
		/// <summary>
		/// Padding has no DefaultValue attribute, so the designer uses ResetPadding and
		/// ShouldSerializePadding by naming convention. A zero padding counts as the default and is
		/// not serialized.
		/// </summary>
		void ResetPadding() {
			Padding = new Padding(0);
		}
		bool ShouldSerializePadding() {
			return !IsEmptyPadding;
		}
		internal bool IsEmptyPadding { get { return Padding == new Padding(0); } }
		[
		Description(""),
		DXCategory(CategoryName.Layout)
		]
		public Padding Padding {
			get { return padding; }
			set {
				if(Padding == value) return;
				Padding oldValue = Padding;
				padding = value;
				OnItemChanged("Padding", oldValue, Padding);
			}
		}
		[
		DefaultValue(DefaultBoolean.Default),
		Description(""),
		DXCategory(CategoryName.Appearance)
		]
		public DefaultBoolean AllowHtmlText {
			get { return allowHtmlText; }
			set {
				if(AllowHtmlText == value) return;
				DefaultBoolean oldValue = AllowHtmlText;
				allowHtmlText = value;
				OnItemChanged("AllowHtmlText", oldValue, AllowHtmlText);
			}
		}
		/// <summary>
		/// Color.Empty is the default here, and only a non-empty color is serialized.
		/// </summary>
		void ResetHyperLinkColor() {
			HyperLinkColor = Color.Empty;
		}
		bool ShouldSerializeHyperLinkColor() {
			return !HyperLinkColor.IsEmpty;
		}
		[Description(""), DXCategory(CategoryName.Appearance)]
		public Color HyperLinkColor {
			get { return hyperLinkColor; }
			set {
				// Compares the field directly. The getter returns the same field, so this behaves
				// like the other setters.
				if(hyperLinkColor == value) return;
				Color oldValue = hyperLinkColor;
				hyperLinkColor = value;
				OnItemChanged("HyperLinkColor", oldValue, HyperLinkColor);
			}
		}
		#endregion
		/// <summary>
		/// ContextButton overrides this to return ContextButtonViewInfo instead of the base view
		/// info.
		/// </summary>
		protected internal override ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new ContextButtonViewInfoBase(this, collectionViewInfo);
		}
	};
	public class ContextButton : ContextButtonBase {
		public ContextButton()
			: base() {
		}
		#region Properties
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DXCategory(CategoryName.Appearance), Description(""), DefaultValue(null)]
		[Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))]
		public virtual Image PressedGlyph {
			// Reads and writes through ImageOptions, which stores the image in
			// ImageOptionsCollection.ItemPressed.Image, so this property keeps no field of its
			// own.
			get { return this.ImageOptions.PressedImage; }
			set {
				this.ImageOptions.PressedImage = value;
			}
		}
		protected override void AssignProperties(ContextItem item) {
			base.AssignProperties(item);
			ContextButton button = item as ContextButton;
			if(button == null) return;
			PressedGlyph = button.PressedGlyph;
		}
		[Browsable(false)]
		public bool HasPressedGlyph { get { return PressedGlyph != null || ImageOptions.PressedImage != null; } }
		[EditorBrowsable( EditorBrowsableState.Never)]
		public Image GetActualPressedGlyph(ISkinProvider provider = null) {
			// When the normal-state options hold an SVG image, the pressed glyph is rendered from
			// it with the provider's palette for the Pressed state, and any stored pressed raster
			// image is ignored.
			if(ImageOptionsCollection.ItemNormal.HasSvgImage)
				return ImageOptions.GetImage(SvgPaletteHelper.GetSvgPalette(provider, ObjectState.Pressed));
			return ImageOptions.PressedImage ?? PressedGlyph;
		}
		#endregion
		[DXCategory(CategoryName.Appearance), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new ContextButtonImageOptionsCollection ImageOptionsCollection {
			// The cast holds because CreateImageOptionsCollection below always creates a
			// ContextButtonImageOptionsCollection.
			get { return (ContextButtonImageOptionsCollection)base.ImageOptionsCollection; }
		}
		protected override ContextItemImageOptionsCollection CreateImageOptionsCollection() {
			return new ContextButtonImageOptionsCollection(this);
		}
		protected override ContextItemImageOptions CreateImageOptions() {
			// Takes the typed collection, so PressedImage on the returned options maps onto that
			// collection's ItemPressed entry.
			return new ContextButtonImageOptions(ImageOptionsCollection);
		}
		[DXCategory(CategoryName.Appearance), Description(""), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ContextButtonImageOptions ImageOptions {
			get { return base.ImageOptions as ContextButtonImageOptions; }
		}
		protected internal override ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new ContextButtonViewInfo(this, collectionViewInfo);
		}
	}
	public class ContextButtonImageOptionsCollection : ContextItemImageOptionsCollection {
		ImageOptions itemPressed;
		public ContextButtonImageOptionsCollection(IContextItemChanged owner) : base(owner) {
			// The pressed-state options are created by the base CreateImageOptions under the name
			// ItemPressed, next to the entries the base collection defines.
			itemPressed = CreateImageOptions("ItemPressed");
		}
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageOptions ItemPressed {
			get { return itemPressed; }
		}
		bool ShouldSerializeItemPressed() {
			return ItemPressed.ShouldSerialize();
		}
		void ResetItemPressed() {
			ItemPressed.Reset();
		}
		protected override string ConvertPropertyName(ImageOptionsCollectionItemChangedEventArgs e) {
			// Renames image changes on the pressed entry to PressedGlyph, so notifications use the
			// button's own property name. Other changes keep the base naming.
			if(e.ImageOptions == ItemPressed && e.PropertyName == "Image") return "PressedGlyph";
			return base.ConvertPropertyName(e);
		}
	}
	public class ContextButtonImageOptions : ContextItemImageOptions {
		public ContextButtonImageOptions(ContextButtonImageOptionsCollection collection) : base(collection) { }
		[DXCategory(CategoryName.Appearance), Description(""), DefaultValue(null), Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
		public Image PressedImage {
			// The image lives in the collection's ItemPressed entry, so PressedGlyph and this
			// property stay in step.
			get { return Collection.ItemPressed.Image; }
			set { Collection.ItemPressed.Image = value; }
		}
		protected new ContextButtonImageOptionsCollection Collection {
			get { return (ContextButtonImageOptionsCollection)base.Collection; }
		}
	}
	public class ContextButtonViewInfoBase : ContextItemViewInfo {
		public ContextButtonViewInfoBase(ContextButtonBase button, ContextItemCollectionViewInfo collectionViewInfo)
			: base(button, collectionViewInfo) {
		}
		/// <summary>
		/// Only the area inside the padding is redrawn.
		/// </summary>
		protected internal override Rectangle RedrawBounds { get { return ContentBounds; } }
		/// <summary>
		/// Shrinks Bounds by the padding. For example, bounds (10, 20, 100, 40) with a padding of 5
		/// on every side give (15, 25, 90, 30).
		/// </summary>
		public virtual Rectangle ContentBounds {
			get { return new Rectangle(
				Bounds.X + ButtonBase.Padding.Left,
				Bounds.Y + ButtonBase.Padding.Top,
				Bounds.Width - ButtonBase.Padding.Horizontal,
				Bounds.Height - ButtonBase.Padding.Vertical
			); }
		}
		/// <summary>
		/// Adds the horizontal and vertical padding totals to a content size, so 16x16 with a
		/// padding of 4 on each side becomes 24x24. The absolute value means a negative total still
		/// enlarges the size by its magnitude.
		/// </summary>
		protected virtual Size GetSizeWithPadding(Size itemSize) {
			return new Size(
				itemSize.Width + Math.Abs(ButtonBase.Padding.Horizontal),
				itemSize.Height + Math.Abs(ButtonBase.Padding.Vertical)
			);
		}
		protected override ContextItemPainter CreatePainter() {
			return new ContextButtonPainterBase(this);
		}
		/// <summary>
		/// Returns null here, so the base painter draws no glyph unless a derived view info
		/// overrides this.
		/// </summary>
		public virtual Image GetActualGlyph() { return null; }
		public ContextButtonBase ButtonBase { get { return Item as ContextButtonBase; } }
	}
	public class ContextButtonPainterBase : ContextItemPainter {
		public ContextButtonPainterBase(ContextButtonViewInfoBase viewInfo) : base(viewInfo) { }
		/// <summary>
		/// The base item is drawn first, so the glyph is painted on top of it.
		/// </summary>
		protected override void DrawItemCore(ContextItemCollectionInfoArgs info) {
			base.DrawItemCore(info);
			DrawGlyph(info);
		}
		protected virtual void DrawGlyph(ContextItemCollectionInfoArgs info) {
			// A null image skips DrawGlyphCore, so items without a glyph draw only their base
			// content.
			Image image = ItemInfo.GetActualGlyph();
			if(image != null)
				DrawGlyphCore(info, image);
		}
		public new ContextButtonViewInfoBase ItemInfo { get { return base.ItemInfo as ContextButtonViewInfoBase; } }
	}
}
