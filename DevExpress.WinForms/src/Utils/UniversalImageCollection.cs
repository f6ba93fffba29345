/*
 * Image collection whose entries can be raster images or SVGs at the same time, each kept as a
 * UniversalImageInfo. It provides the matching info collection and creator to the base class.
 * Resource streams are parsed as SVG or raster by name, and images are stored so that an SVG
 * always sits in an SvgBitmap.
 */
namespace DevExpress.Utils {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;
	using System.IO;
	using DevExpress.Utils.Svg;
	using DevExpress.XtraEditors;
	[DXToolboxItem(DXToolboxItemKind.Free), ToolboxItem(false)]
	[Designer("DevExpress.Utils.Design.UniversalImageCollectionDesigner, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(IDesigner)),
	DesignerSerializer("DevExpress.Utils.Design.ImageCollectionCodeDomSerializerBase, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public class UniversalImageCollection : ImageCollection<Object, UniversalImageInfo> {
		/// <summary>
		/// Hides the base property to give the typed collection; it is kept out of designer
		/// serialization.
		/// </summary>
		[
		EditorBrowsable(EditorBrowsableState.Never),
		DXCategory("Appearance"),
		DXDescription("DevExpress.Utils.ImageCollection.ImageInfos"),
		Editor("DevExpress.Utils.Design.UniversalImageInfoCollectionEditor,DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new UniversalImageInfoCollection ImageInfos { get { return base.ImageInfos as UniversalImageInfoCollection; } }
		protected override ImageInfoCollection<Object, UniversalImageInfo> CreateImageInfoCollection() {
			return new UniversalImageInfoCollection(this);
		}
		protected override ImageInfoCreator<Object, UniversalImageInfo> CreateImageInfoCreator() {
			return new UniversalImageInfoCreator();
		}
		protected override object LoadImageFromStream(string assemblyImageResourceName, Stream stream) {
			// The check is case-sensitive: "icons.add.svg" loads as SVG, but "ADD.SVG" or
			// "add.png" go to Image.FromStream.
			if (assemblyImageResourceName.EndsWith(".svg"))
				return SvgImage.FromStream(stream);
			else
				return System.Drawing.Image.FromStream(stream);
		}
		/// <summary>
		/// The checks are independent: an SvgImage is wrapped, a raster image is stored as is, and
		/// null clears the entry. Any other type leaves Bitmap unchanged. Assigning through the
		/// Bitmap setter recomputes Kind.
		/// </summary>
		protected override void SetImage(UniversalImageInfo imageInfo, Object image) {
			if (image is SvgImage)
				imageInfo.Bitmap = new SvgBitmap(image as SvgImage);
			if (image is System.Drawing.Image)
				imageInfo.Bitmap = image;
			if (image == null)
				imageInfo.Bitmap = null;
		}
	}
}
