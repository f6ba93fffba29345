/*
 * Provides a context button that can be checked and that has its own checked and hover-checked
 * images. CheckContextButton builds a CheckContextButtonImageOptionsCollection, which adds one
 * more image-options entry, ItemHoverChecked, on top of those of its rating base. It also builds a
 * CheckContextButtonImageOptions, which reads and writes that entry through the collection. Image
 * changes on the entry are reported under the name "HoverCheckedGlyph". Setting Checked to a new
 * value raises an item-changed notification that carries the old and new values.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;
namespace DevExpress.Utils {
	public class CheckContextButtonImageOptionsCollection : RatingContextButtonImageOptionsCollection {
		ImageOptions itemHoverChecked;
		public CheckContextButtonImageOptionsCollection(IContextItemChanged owner) : base(owner) {
			// Created once here and exposed only through a getter, so the same entry serves the
			// collection for its whole life.
			this.itemHoverChecked = CreateImageOptions("ItemHoverChecked");
		}
		/// <summary>
		/// Maps only the Image property of the hover-checked entry to "HoverCheckedGlyph", the name
		/// of the matching button property. Any other change, including other properties of that
		/// entry, goes to the base mapping.
		/// </summary>
		protected override string ConvertPropertyName(ImageOptionsCollectionItemChangedEventArgs e) {
			if (e.ImageOptions == ItemHoverChecked && e.PropertyName == "Image")
				return "HoverCheckedGlyph";
			return base.ConvertPropertyName(e);
		}
		[Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ImageOptions ItemHoverChecked { get { return itemHoverChecked; } }
		/// <summary>
		/// The designer finds these ShouldSerialize and Reset methods by their names, so they must
		/// keep the property's name.
		/// </summary>
		bool ShouldSerializeItemHoverChecked() { return ItemHoverChecked.ShouldSerialize(); }
		void ResetItemHoverChecked() { ItemHoverChecked.Reset(); }
	}
	public class CheckContextButtonImageOptions : RatingContextButtonImageOptions {
		public CheckContextButtonImageOptions(CheckContextButtonImageOptionsCollection collection) : base(collection) { }
		[DXCategory("Appearance"), Description(""), DefaultValue(null), 
		Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))]
		public Image HoverCheckedImage { 
			// Holds no storage of its own and forwards to the collection's ItemHoverChecked entry.
			get { return Collection.ItemHoverChecked.Image; } 
			set { Collection.ItemHoverChecked.Image = value; }
		}
		/// <summary>
		/// Re-types the base collection with an as-cast, so it yields null when the base holds some
		/// other collection type.
		/// </summary>
		protected CheckContextButtonImageOptionsCollection Collection { get { return base.Collection as  CheckContextButtonImageOptionsCollection; } }
	}
	public class CheckContextButton : ContextButtonBase {
		bool isChecked;
		public CheckContextButton() {
		}
		/// <summary>
		/// The base properties are always copied. The checked state and the images are copied only
		/// when the source is also a CheckContextButton. Checked is assigned through its setter, so
		/// a differing value raises a change notification.
		/// </summary>
		protected override void AssignProperties(ContextItem item) {
			base.AssignProperties(item);
			CheckContextButton source = item as CheckContextButton;
			if (source == null) return;
			this.Checked = source.Checked;
			this.CheckedGlyph = source.CheckedGlyph;
			this.HoverCheckedGlyph = source.HoverCheckedGlyph;
		}
		[DXCategory("Appearance"), DefaultValue(false)]
		public bool Checked {
			get { return isChecked; }
			// The equality guard means an assignment of the current value raises nothing. Changing
			// false to true reports ("Checked", false, true).
			set {
				if (Checked == value) return;
				bool oldValue = Checked;
				isChecked = value;
				OnItemChanged("Checked", oldValue, Checked);
			}
		}
		[DXCategory("Appearance"), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new CheckContextButtonImageOptionsCollection ImageOptionsCollection { get { return base.ImageOptionsCollection as  CheckContextButtonImageOptionsCollection; } }
		/// <summary>
		/// This factory and CreateImageOptions supply the check-specific types that the
		/// ImageOptionsCollection and ImageOptions casts expect; a different type would make those
		/// properties null.
		/// </summary>
		protected override ContextItemImageOptionsCollection CreateImageOptionsCollection() {
			return new CheckContextButtonImageOptionsCollection(this);
		}
		[DXCategory("Appearance"), Description(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new CheckContextButtonImageOptions ImageOptions { get { return base.ImageOptions as CheckContextButtonImageOptions; } }	
		/// <summary>
		/// Passes the check-specific collection so that HoverCheckedImage can reach the
		/// ItemHoverChecked entry.
		/// </summary>
		protected override ContextItemImageOptions CreateImageOptions() {
			return new CheckContextButtonImageOptions(ImageOptionsCollection);
		}
		[DXCategory("Appearance"), DefaultValue(null), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))]
		public Image CheckedGlyph {
			// Both glyph properties are hidden wrappers over the image options and hold no
			// separate storage.
			get { return ImageOptions.CheckedImage;  }
			set { ImageOptions.CheckedImage = value; }
		}
		[DXCategory("Appearance"), DefaultValue(null), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))]
		public Image HoverCheckedGlyph {
			get { return ImageOptions.HoverCheckedImage;  }
			set { ImageOptions.HoverCheckedImage = value; }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string Caption { get; set; }
		[Browsable(false)]
		public bool HasCheckedGlyph { get { return CheckedGlyph != null || ImageOptions.CheckedImage != null || ImageOptions.HasSvgImage; } }
		[Browsable(false)]
		public bool HasHoverCheckedGlyph { get { return HoverCheckedGlyph != null || ImageOptions.HoverCheckedImage != null || ImageOptions.HasSvgImage; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Image GetActualCheckedGlyph(DevExpress.Skins.ISkinProvider provider = null) {
			if (ImageOptions.HasSvgImage)
				return ImageOptions.GetImage(DevExpress.Utils.Svg.SvgPaletteHelper.GetSvgPalette(provider, ObjectState.Selected));
			return ImageOptions.CheckedImage ?? CheckedGlyph;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Image GetActualHoverCheckedGlyph(DevExpress.Skins.ISkinProvider provider = null) {
			if (ImageOptions.HasSvgImage)
				return ImageOptions.GetImage(DevExpress.Utils.Svg.SvgPaletteHelper.GetSvgPalette(provider, ObjectState.Selected));
			return ImageOptions.HoverCheckedImage ?? HoverCheckedGlyph;
		}
		protected internal override ContextItemViewInfo CreateViewInfo(ContextItemCollectionViewInfo collectionViewInfo) {
			return new CheckContextButtonViewInfo(this, collectionViewInfo);
		}
	}
}
