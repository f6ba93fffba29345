/*
 * Holds the images shown on appointments and turns them into view-info image items. An info entry
 * can carry a raster image or an SVG image. SetImage asks the provider for a raster image and asks
 * for an SVG only when none is found. FillImageItems walks the collection in order. For each
 * visible entry it uses the image set on that entry, or else looks up the entry's ImageIndex in
 * InnerImages. Whether that lookup returns a raster or an SVG image depends on whether InnerImages
 * is an SvgImageCollection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
namespace DevExpress.XtraScheduler.Drawing {
	public class AppointmentImageInfo : AppointmentImageInfoCore {
		[Description("")]
		public Image Image { get; set; }
		public SvgImage SvgImage { get; set; }
	}
	public class AppointmentImageInfoCollection : AppointmentImageInfoCoreCollection<AppointmentImageInfo> {
		public AppointmentImageInfoCollection(AppointmentImageProvider imageProvider)
			: base(imageProvider) {
		}
		[Description("")]
		public object Images { get; set; }
		[Description("")]
		public object InnerImages {
			get {
				// A null Images means index lookups fall back to the provider's default
				// appointment images.
				if (Images == null)
					return ImageProvider.DefaultAppointmentImages;
				return Images;
			}
		}
		protected internal override void SetImage(AppointmentImageType type, AppointmentImageInfo info) {
			info.Image = ((AppointmentImageProvider)ImageProvider).GetAppointmentImage(type);
			// The SVG image is fetched only when no raster image exists, so a raster image takes
			// precedence.
			if(info.Image == null)
				info.SvgImage = ((AppointmentImageProvider)ImageProvider).GetAppointmentSvgImage(type);
		}
		internal static void FillImageItems(AppointmentImageInfoCollection imageInfos, ViewInfoItemCollection imageItems) {
			int count = imageInfos.Count;
			for (int i = 0; i < count; i++) {
				if (imageInfos[i].Visible) {
					ViewInfoImageItem imageItem = CreateImageItem(imageInfos, i);
					// Entries with neither kind of image are skipped, so imageItems can end up
					// with fewer items than the visible entries.
					if (imageItem != null)
						imageItems.Add(imageItem);
				}
			}
		}
		static ViewInfoImageItem CreateImageItem(AppointmentImageInfoCollection imageInfos, int index) {
			Image image = GetAppointmentImage(imageInfos, index);
			SvgImage svgImage = GetAppointmentSvgImage(imageInfos, index);
			if (image != null || svgImage != null)
				return new ViewInfoImageItem(image, svgImage);
			return null;
		}
		static Image GetAppointmentImage(AppointmentImageInfoCollection imageInfos, int index) {
			AppointmentImageInfo imageInfo = imageInfos[index];
			Image result = imageInfo.Image;
			// Raster lookup by index is skipped when the source is an SVG collection;
			// GetAppointmentSvgImage covers that case.
			if (result == null && !(imageInfos.InnerImages is SvgImageCollection)) {
				result = GetImageFromInnerImages(imageInfos, imageInfo.ImageIndex);
			}
			return result;
		}
		static SvgImage GetAppointmentSvgImage(AppointmentImageInfoCollection imageInfos, int index) {
			AppointmentImageInfo imageInfo = imageInfos[index];
			SvgImage result = imageInfo.SvgImage;
			if(result == null && imageInfos.InnerImages is SvgImageCollection) {
				result = GetImageFromInnerSvgImages(imageInfos, imageInfo.ImageIndex);
			}
			return result;
		}
		static Image GetImageFromInnerImages(AppointmentImageInfoCollection imageInfos, int imageIndex) {
			return ImageCollection.GetImageListImage(imageInfos.InnerImages, imageIndex);
		}
		static SvgImage GetImageFromInnerSvgImages(AppointmentImageInfoCollection imageInfos, int imageIndex) {
			SvgImageCollection svgImages = imageInfos.InnerImages as SvgImageCollection;
			// An out-of-range index, such as -1 or 3 for a three-item collection, yields null
			// instead of throwing.
			if(0 <= imageIndex && imageIndex < svgImages.Count)
				return svgImages[imageIndex];
			return null;
		}
	}
}
