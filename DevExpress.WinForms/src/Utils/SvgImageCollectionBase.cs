/*
 * Builds the entries of a universal image collection, where each entry holds either a raster image
 * or an SVG. Every Create overload first turns its input into a stored bitmap through
 * RetrieveBitmap and returns null when that gives nothing. Otherwise it wraps the bitmap in the
 * info subtype that records the image's source: a plain name, a gallery URI, a project resource,
 * or a manifest resource in a referenced assembly.
 */
namespace DevExpress.Utils {
	using System;
	using DevExpress.Utils.Svg;
	public class UniversalImageInfoCollection : ImageInfoCollection<Object, UniversalImageInfo> {
		public UniversalImageInfoCollection(UniversalImageCollection collection) : base(collection) { }
	}
	public class UniversalImageInfoCreator : ImageInfoCreator<Object, UniversalImageInfo> {
		public override Type[] Types {
			// A new array is built on each read; it names the four info classes this creator can
			// produce.
			get { return new Type[] { typeof(UniversalImageInfo), typeof(UniversalDXGalleryImageInfo), typeof(UniversalProjectImageInfo), typeof(UniversalProjectReferenceImageInfo) }; }
		}
		public override UniversalImageInfo Create(string name, object image) {
			object bitmap = RetrieveBitmap(image);
			if (bitmap == null) return null;
			return new UniversalImageInfo(name, bitmap);
		}
		public override UniversalImageInfo Create(string name, DxImageUri imageUri, System.Drawing.Size size) {
			object bitmap = RetrieveBitmap(imageUri, size);
			if (bitmap == null) return null;
			return new UniversalDXGalleryImageInfo(name, bitmap, imageUri.Uri);
		}
		public override UniversalImageInfo Create(string name, object image, Type resourceType, string resourceName) {
			object bitmap = RetrieveBitmap(image);
			if (bitmap == null) return null;
			return new UniversalProjectImageInfo(name, bitmap, resourceType) { ResourceName = resourceName };
		}
		public override UniversalImageInfo Create(string name, object image, string assemblyName, string manifestResourceName) {
			object bitmap = RetrieveBitmap(image);
			if (bitmap == null) return null;
			return new UniversalProjectReferenceImageInfo(name, bitmap, assemblyName, manifestResourceName);
		}
		/// <summary>
		/// Raster images are stored unchanged, while an SvgImage is wrapped in a new SvgBitmap. Any
		/// other type, and null, gives null, which makes every Create overload return null.
		/// </summary>
		object RetrieveBitmap(object image) {
			if (image is System.Drawing.Image)
				return image;
			if (image is SvgImage)
				return new SvgBitmap(image as SvgImage);
			return null;
		}
		object RetrieveBitmap(DxImageUri imageUri, System.Drawing.Size preferredSize) {
			// An SVG version wins over both raster sizes.
			if (imageUri.HasSvgImage)
				return imageUri.GetSvgBitmap();
			if (imageUri.HasImage || imageUri.HasLargeImage) {
				System.Drawing.Size smallImageSize = new System.Drawing.Size(16, 16);
				// The small image is used only if it exists and the preferred size fits within
				// 16x16; otherwise the large one is used. For example, with both images available,
				// 16x16 gives the small image and 24x16 the large one; with only the large image,
				// 16x16 still gives the large one.
				if (imageUri.HasLargeImage && !(imageUri.HasImage && preferredSize.Width <= smallImageSize.Width && preferredSize.Height <= smallImageSize.Height))
					return imageUri.GetLargeImage();
				return imageUri.GetImage();
			}
			return null;
		}
	}
}
