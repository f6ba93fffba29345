/*
 * Maps the DPI values supported by a DPI-aware image collection to pixel sizes, and answers size
 * and DPI questions about its images. The DPI list is fetched lazily through the collection's
 * ISupportsHighDPI view. The size list is built from that DPI list, so both arrays share indexes.
 * GetDPIBySize and HasSizeVacancy rely on that parallel order.
 */
using System;
using System.Linq;
using System.Drawing;
using DevExpress.Utils.Extensions;
namespace DevExpress.Utils {
	public class DPIAwareImageCollectionHelper {
		readonly DPIAwareImageCollection imageList;
		readonly Lazy<int[]> dpiListCore;
		readonly Lazy<Size[]> sizeListCore;
		public DPIAwareImageCollectionHelper(DPIAwareImageCollection imageList) {
			this.imageList = imageList;
			dpiListCore = new Lazy<int[]>(LoadDPIList);
			sizeListCore = new Lazy<Size[]>(LoadSizeList);
		}
		public bool SupportsSize(Size size) {
			return SizeList.Contains(size);
		}
		public bool IsDefaultSize(Size size) {
			return size == ImageList.ImageSize;
		}
		public bool IsEmptyImage(DefaultImage image) {
			return image.ImageList.IsEmpty;
		}
		public int GetDPIBySize(Size size) {
			// Throws a plain Exception when the size is not one of the supported sizes, so callers
			// check SupportsSize first.
			var sizeIndex = Array.IndexOf(SizeList, size);
			if(sizeIndex == -1)
				throw new Exception();
			return DPIList[sizeIndex];
		}
		public bool HasSizeVacancy(DefaultImage image, Size size) {
			var dpiValue = GetDPIBySize(size);
			return DPIList.Contains(dpiValue) && !image.ImageList.Any(x => x.DPI == dpiValue);
		}
		public int[] DPIList { get { return dpiListCore.Value; } }
		public Size[] SizeList { get { return sizeListCore.Value; } }
		int[] LoadDPIList() {
			ISupportsHighDPI supportsHighDPI = ImageList;
			return supportsHighDPI.GetSupportedDPIList();
		}
		Size[] LoadSizeList() {
			// Each entry scales the collection's ImageSize by dpi/96, so 144 DPI gives a factor of
			// 1.5 and 96 DPI keeps the base size.
			return DPIList.Select(x => ImageList.ImageSize.Scale((double)(x / 96f))).ToArray();
		}
		public DPIAwareImageCollection ImageList { get { return imageList; } }
	}
}
