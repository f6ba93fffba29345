/*
 * Entry of the universal image collection: one object slot holds either a raster Image or an
 * SvgBitmap. Kind is derived from that object's runtime type each time it is assigned. Image and
 * RenderBitmap both branch on Kind, so the slot and Kind must stay in step. Subclasses record the
 * source of the image in the same way as the SVG-only entries.
 */
namespace DevExpress.Utils {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Svg;
	using DevExpress.XtraEditors;
	[Editor("DevExpress.Utils.Design.UniversalImageInfoEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))]
	public class UniversalImageInfo : IImageInfo<object> {
		/// <summary>
		/// Written only through the Bitmap setter, which keeps Kind in sync.
		/// </summary>
		object bitmapCore;
		public UniversalImageInfo(string name, object bitmap) {
			Name = name;
			// Passing null hits the setter's early return, so Kind keeps its default value and is
			// not resolved.
			Bitmap = bitmap;
		}
		[DXDescription]
		public string Name { get; set; }
		[Browsable(false)]
		public object Bitmap {
			get { return bitmapCore; }
			internal set {
				// Reference comparison: assigning the same instance again skips the Kind update.
				if (Bitmap == value)
					return;
				this.bitmapCore = value;
				Kind = ResolveKind(value);
			}
		}
		[Browsable(false)]
		public object Image {
			get { return GetImageByKind(); }
		}
		[DXDescription]
		public ImageCollectionItemKind Kind { get; private set; }
		/// <summary>
		/// Any System.Drawing.Image gives Raster and an SvgBitmap gives Vector. A bare SvgImage
		/// resolves to Empty, which is why the callers wrap it in SvgBitmap first.
		/// </summary>
		ImageCollectionItemKind ResolveKind(object bitmap) {
			if (bitmap is System.Drawing.Image)
				return ImageCollectionItemKind.Raster;
			if (bitmap is SvgBitmap)
				return ImageCollectionItemKind.Vector;
			return ImageCollectionItemKind.Empty;
		}
		/// <summary>
		/// Raster returns the stored image and Vector unwraps to its SvgImage; Empty gives null.
		/// </summary>
		object GetImageByKind() {
			if (Kind == ImageCollectionItemKind.Raster)
				return Bitmap;
			if (Kind == ImageCollectionItemKind.Vector) {
				SvgBitmap svgBitmap = Bitmap as SvgBitmap;
				return svgBitmap.SvgImage;
			}
			return null;
		}
		/// <summary>
		/// A raster image already at the requested size is returned itself, not a copy. For
		/// example, a stored 32x32 image asked for at 32x32 is returned as is, while 16x16 gives a
		/// new scaled Bitmap. An SVG is rendered fresh at the requested size.
		/// </summary>
		public Image RenderBitmap(Size size, ISvgPaletteProvider paletteProvider) {
			object image = GetImageByKind();
			if (image == null)
				return null;
			if (image is System.Drawing.Image) {
				System.Drawing.Image img = image as System.Drawing.Image;
				if (img.Size != size)
					return new System.Drawing.Bitmap(image as System.Drawing.Image, size);
				else
					return img;
			}
			if (image is SvgImage)
				return (image as SvgImage).Render(size, paletteProvider, DefaultBoolean.Default, DefaultBoolean.Default);
			return null;
		}
		public override string ToString() {
			return !string.IsNullOrEmpty(Name) ? Name : base.ToString();
		}
		#region IImageInfo explicit implementation
		object IImageInfo<object>.Bitmap {
			get { return Bitmap; }
			set { Bitmap = value; }
		}
		ImageCollectionItemKind IImageInfo<object>.Kind {
			get { return Kind; }
			// Writes are ignored, because Kind always follows Bitmap.
			set { }
		}
		#endregion
	}
	/// <summary>
	/// The URI is fixed by the constructor and changes only through the gallery interface.
	/// </summary>
	public class UniversalDXGalleryImageInfo : UniversalImageInfo, IDXGalleryImageInfo<object> {
		public UniversalDXGalleryImageInfo(string name, object bitmap, string uri) : base(name, bitmap) {
			Uri = uri;
		}
		#region IDXGalleryImageInfo
		[DXDescription]
		public string Uri { get; private set; }
		string IDXGalleryImageInfo<object>.Uri {
			get { return Uri; }
			set { Uri = value; }
		}
		#endregion
	}
	/// <summary>
	/// Records the resource type; ResourceName is assigned separately after construction.
	/// </summary>
	public class UniversalProjectImageInfo : UniversalImageInfo, IProjectImageInfo<object> {
		public UniversalProjectImageInfo(string name, object bitmap, Type resourceType)
			: base(name, bitmap) {
			ResourceType = resourceType;
		}
		#region IProjectImageInfo Members
		[DXDescription]
		public Type ResourceType { get; private set; }
		[DXDescription]
		public string ResourceName { get; set; }
		Type IProjectImageInfo<object>.ResourceType {
			get { return this.ResourceType; }
			set { this.ResourceType = value; }
		}
		#endregion
	}
	/// <summary>
	/// Records a manifest resource in another assembly; both names are publicly read-only.
	/// </summary>
	public class UniversalProjectReferenceImageInfo : UniversalImageInfo, IProjectReferenceImageInfo<object> {
		public UniversalProjectReferenceImageInfo(string name, object bitmap, string asmName, string asmManifestResName)
			: base(name, bitmap) {
			AssemblyName = asmName;
			ManifestResourceName = asmManifestResName;
		}
		#region IProjectReferenceImageInfo Members
		public string AssemblyName { get; private set; }
		public string ManifestResourceName { get; private set; }
		string IProjectReferenceImageInfo<object>.AssemblyName {
			get { return this.AssemblyName; }
			set { this.AssemblyName = value; }
		}
		string IProjectReferenceImageInfo<object>.ManifestResourceName {
			get { return this.ManifestResourceName; }
			set { this.ManifestResourceName = value; }
		}
		#endregion
	}
}
