/*
 * A default image used at 96 DPI, plus its list of DPI-specific variants. GetAwareImage answers 96
 * with the image itself and any other DPI by exact match in the list. It returns null when nothing
 * matches, which GetImageCore in the collection treats as a cue to scale.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace DevExpress.Utils {
	[TypeConverter(typeof(DefaultImageConverter))]
	[DebuggerDisplay("DefaultImage(ImageKey = {ImageKey})")]
	public class DefaultImage : DPIAwareImageBase, IImagePreviewSupports {
		readonly DPIAwareImageList imageList;
		public DefaultImage(ImageLocator imageLocator) : this(imageLocator, new DPIAwareImage[0]) { }
		public DefaultImage(ImageLocator imageLocator, DPIAwareImage[] images) : base(imageLocator) {
			imageList = new DPIAwareImageList(images.ToList());
		}
		public DPIAwareImageBase GetAwareImage(int dpi) {
			Guard.ArgumentPositive(dpi, "dpi");
			if(dpi == DPIAwareInvariants.DefaultDPI) return this;
			return ImageList.FirstOrDefault(x => x.DPI == dpi);
		}
		public bool IsSupportedDPI(int dpi) {
			Guard.ArgumentPositive(dpi, "dpi");
			return dpi == DPIAwareInvariants.DefaultDPI || ImageList.Any(x => x.DPI == dpi);
		}
		public bool ContainsImage(DPIAwareImageBase image) {
			Guard.ArgumentNotNull(image, "image");
			// Reference comparison is used here because Equals on these objects goes by locator.
			if(((object)this) == ((object)image)) return true;
			DPIAwareImage value = image as DPIAwareImage;
			if(value == null) return false;
			return imageList.Contains(value);
		}
		Image IImagePreviewSupports.CreatePreview() {
			return CreatePreview();
		}
		protected virtual Image CreatePreview() {
			// Prefers a 32x32 variant for the preview and falls back to the default bitmap. It
			// returns a clone, so the stored bitmap is untouched by whatever the caller does with
			// the preview.
			var img = ImageList.GetImageOfSize(new Size(32, 32)) ?? Image;
			return (Image)img.Clone();
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DPIAwareImageList ImageList {
			get { return imageList; }
		}
	}
}
