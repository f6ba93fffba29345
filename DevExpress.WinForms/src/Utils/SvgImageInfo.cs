/*
 * Entries of an SVG-only image collection: each holds a name and an SvgBitmap and exposes them
 * through IImageInfo<SvgImage>. Kind is always Vector, and its interface setter ignores writes.
 * The interface's Image and RenderBitmap read through the stored SvgBitmap and give null when none
 * is set. Three subclasses add the image's source: a gallery URI, a project resource type and
 * name, or an assembly and manifest resource name.
 */
namespace DevExpress.Utils {
	using System;
	using System.ComponentModel;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Svg;
	using DevExpress.XtraEditors;
	[Editor("DevExpress.Utils.Design.UniversalImageInfoEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(System.Drawing.Design.UITypeEditor))]
	public class SvgImageInfo : IImageInfo<SvgImage> {
		public SvgImageInfo(string name, SvgBitmap svgBitmap) {
			Name = name;
			Bitmap = svgBitmap;
		}
		[DXDescription]
		public string Name { get; set; }
		/// <summary>
		/// Only this assembly can replace the bitmap directly; outside code goes through the
		/// interface setter.
		/// </summary>
		[Browsable(false)]
		public SvgBitmap Bitmap { get; internal set; }
		public override string ToString() {
			// With no name, the type's default text is shown instead of an empty string.
			return !string.IsNullOrEmpty(Name) ? Name : base.ToString();
		}
		#region IImageInfo Members
		ImageCollectionItemKind IImageInfo<SvgImage>.Kind {
			get { return ImageCollectionItemKind.Vector; }
			set { }
		}
		object IImageInfo<SvgImage>.Bitmap {
			get { return Bitmap; }
			// The cast throws InvalidCastException for any non-null value that is not an
			// SvgBitmap.
			set { Bitmap = (SvgBitmap)value; }
		}
		SvgImage IImageInfo<SvgImage>.Image {
			get { return Bitmap?.SvgImage; }
		}
		System.Drawing.Image IImageInfo<SvgImage>.RenderBitmap(System.Drawing.Size size, ISvgPaletteProvider paletteProvider) {
			if (Bitmap == null)
				return null;
			// Renders the SVG at the requested size with the given palette; with no bitmap
			// assigned, nothing is rendered.
			return Bitmap.Render(size, paletteProvider, DefaultBoolean.Default, DefaultBoolean.Default);
		}
		#endregion
	}
	/// <summary>
	/// Read-only Uri publicly, but writable through the gallery interface.
	/// </summary>
	public class DXGallerySvgImageInfo : SvgImageInfo, IDXGalleryImageInfo<SvgImage> {
		public DXGallerySvgImageInfo(string name, SvgBitmap svgBitmap, string uri) : base(name, svgBitmap) {
			Uri = uri;
		}
		#region IDXGalleryImageInfo Members
		[DXDescription]
		public string Uri { get; private set; }
		string IDXGalleryImageInfo<SvgImage>.Uri {
			get { return Uri; }
			set { Uri = value; }
		}
		#endregion
	}
	/// <summary>
	/// ResourceType comes from the constructor, while ResourceName is set afterwards, as the
	/// creator does with an object initializer.
	/// </summary>
	public class ProjectSvgImageInfo : SvgImageInfo, IProjectImageInfo<SvgImage> {
		public ProjectSvgImageInfo(string name, SvgBitmap svgBitmap, Type resourceType) : base(name, svgBitmap) {
			ResourceType = resourceType;
		}
		#region IProjectImageInfo Members
		[DXDescription]
		public Type ResourceType { get; private set; }
		[DXDescription]
		public string ResourceName { get; set; }
		Type IProjectImageInfo<SvgImage>.ResourceType {
			get { return this.ResourceType; }
			set { this.ResourceType = value; }
		}
		#endregion
	}
	/// <summary>
	/// Both names are read-only publicly and writable only through the interface.
	/// </summary>
	public class ProjectReferenceSvgImageInfo : SvgImageInfo, IProjectReferenceImageInfo<SvgImage> {
		public ProjectReferenceSvgImageInfo(string name, SvgBitmap svgBitmap, string asmName, string asmManifestResName) : base(name, svgBitmap) {
			AssemblyName = asmName;
			ManifestResourceName = asmManifestResName;
		}
		#region IProjectReferenceImageInfo Members
		public string AssemblyName { get; private set; }
		public string ManifestResourceName { get; private set; }
		string IProjectReferenceImageInfo<SvgImage>.AssemblyName {
			get { return this.AssemblyName; }
			set { this.AssemblyName = value; }
		}
		string IProjectReferenceImageInfo<SvgImage>.ManifestResourceName {
			get { return this.ManifestResourceName; }
			set { this.ManifestResourceName = value; }
		}
		#endregion
	}
}
