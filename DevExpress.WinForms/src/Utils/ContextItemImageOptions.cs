/*
 * Presents a context item's image settings as a single ImageOptions. Image, SvgImage, ImageUri and
 * SvgImageSize forward to the shared collection's ItemNormal slot, and HoverImage forwards to
 * ItemHovered, so reads and writes here and through the collection see the same values.
 */
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
namespace DevExpress.Utils {
	public class ContextItemImageOptions : ImageOptions {
		readonly ContextItemImageOptionsCollection collection;
		public ContextItemImageOptions(ContextItemImageOptionsCollection collection) {
			this.collection = collection;
		}
		public override Image Image { 
			get { return Collection.ItemNormal.Image; } 
			set { Collection.ItemNormal.Image = value; }
		}
		public override SvgImage SvgImage {
			get { return Collection.ItemNormal.SvgImage; }
			set { Collection.ItemNormal.SvgImage  = value; }
		}
		public override DxImageUri ImageUri {
			get { return Collection.ItemNormal.ImageUri; }
			set { Collection.ItemNormal.ImageUri = value; }
		}
		public override Size SvgImageSize {
			get { return Collection.ItemNormal.SvgImageSize; }
			set { Collection.ItemNormal.SvgImageSize = value; }
		}
		[DefaultValue(null), DXCategory("Appearance"), Description(""), Editor("DevExpress.Utils.Design.DXImageEditor, " + AssemblyInfo.SRAssemblyDesignFull, typeof(UITypeEditor))]
		public Image HoverImage { 
			get { return Collection.ItemHovered.Image; } 
			set { Collection.ItemHovered.Image = value; } 
		}
		protected ContextItemImageOptionsCollection Collection { get { return collection; } }
	}
}
