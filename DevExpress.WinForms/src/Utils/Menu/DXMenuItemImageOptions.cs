/*
 * Holds a menu item's images, adding a disabled image and large enabled and disabled images to the
 * base image options. Each setter goes through SetValue, and the change override passes every
 * change on to the owning item's OnChanged. GetImage and GetLargeImage choose an image by the
 * owner's Enabled state, and an SVG image takes priority over the bitmap variants.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Images;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
namespace DevExpress.Utils.Menu {
	public class DXMenuItemImageOptions : ImageOptions {
		DXMenuItem owner;
		public DXMenuItemImageOptions(DXMenuItem owner) {
			this.owner = owner;
		}
		/// <summary>
		/// Drops the owner reference on disposal; after that, GetImage and GetLargeImage skip their
		/// owner-based choices.
		/// </summary>
		protected override void OnDisposing() {
			owner = null;
		}
		Image imageDisabledCore;
		[
		DefaultValue((string)null),
		DXDescription("DXMenuItemImageOptionsImageDisabled"),
		DXCategory("Appearance"),
		Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))
		]
		public Image ImageDisabled {
			get { return imageDisabledCore; }
			set { SetValue(ref imageDisabledCore, value, "ImageDisabled"); }
		}
		Image largeImageCore;
		[
		DefaultValue((string)null),
		DXDescription("DXMenuItemImageOptionsLargeImage"),
		DXCategory("Appearance"),
		Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))
		]
		public Image LargeImage {
			get { return largeImageCore; }
			set { SetValue(ref largeImageCore, value, "LargeImage"); }
		}
		Image largeImageDisabledCore;
		[
		DefaultValue((string)null),
		DXDescription("DXMenuItemImageOptionsLargeImageDisabled"),
		DXCategory("Appearance"),
		Editor("DevExpress.Utils.Design.DXImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))
		]
		public Image LargeImageDisabled {
			get { return largeImageDisabledCore; }
			set { SetValue(ref largeImageDisabledCore, value, "LargeImageDisabled"); }
		}
		protected override void OnObjectChanged(string propertyName, bool imageSizeChanged = false) {
			base.OnObjectChanged(propertyName, imageSizeChanged);
			owner.OnChanged();
		}
		/// <summary>
		/// Copies the three extra images only when the source is also a menu image options object;
		/// any other ImageOptions source leaves them as they were.
		/// </summary>
		protected override void AssignCore(ImageOptions source) {
			base.AssignCore(source);
			if(source is DXMenuItemImageOptions) {
				DXMenuItemImageOptions options = source as DXMenuItemImageOptions;
				imageDisabledCore = options.ImageDisabled;
				largeImageCore = options.LargeImage;
				largeImageDisabledCore = options.LargeImageDisabled;
			}
		}
		protected override void ResetCore() {
			base.ResetCore();
			imageDisabledCore = null;
			largeImageCore = null;
			largeImageDisabledCore = null;
		}
		/// <summary>
		/// Needs serializing when the base options do or any of the three extra images is set.
		/// </summary>
		protected override bool ShouldSerializeCore() {
			return base.ShouldSerializeCore()
				|| ImageDisabled != null
				|| LargeImage != null
				|| LargeImageDisabled != null;
		}
		/// <summary>
		/// Returns ImageDisabled only when there is an owner, it is disabled, and no SVG image is
		/// set; otherwise the base choice applies, so a disabled item without ImageDisabled still
		/// shows its normal image.
		/// </summary>
		public override Image GetImage(ISvgPaletteProvider palette = null) {
			if(owner != null && !owner.Enabled && ImageDisabled != null && !HasSvgImage)
				return ImageDisabled;
			return base.GetImage(palette);
		}
		/// <summary>
		/// Order of preference: the SVG image, then the large bitmap that matches the owner's
		/// Enabled state, then a large image from ImageUri, else null. For example, a disabled
		/// owner with only LargeImage set skips LargeImage and falls through to ImageUri.
		/// </summary>
		public Image GetLargeImage(ISvgPaletteProvider palette = null) {
			if(HasSvgImage)
				return base.GetImage(palette);
			if(owner != null) {
				bool enabled = owner.Enabled;
				if(enabled && LargeImage != null || !enabled && LargeImageDisabled != null)
					return enabled ? LargeImage : LargeImageDisabled;
			}
			if(HasImageUriImage && ImageUri.HasLargeImage) {
				return ImageUri.GetLargeImage();
			}
			return null;
		}
	}
}
