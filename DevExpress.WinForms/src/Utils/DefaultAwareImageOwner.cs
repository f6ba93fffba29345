/*
 * Serves bitmaps for locally stored images by position. Assign copies a source's image list into
 * an array. A local image's bitmap is the array entry at that image's index among the local images
 * of the collection's flattened list.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Extensions;

namespace DevExpress.Utils {
	public class DefaultAwareImageOwner : IDPIAwareImageOwner {
		readonly DPIAwareImageCollection collection;
		Image[] innerList;
		internal DefaultAwareImageOwner(DPIAwareImageCollection collection) {
			this.collection = collection;
			this.innerList = null;
		}
		public void Assign(IImageSource source) {
			Guard.ArgumentNotNull(source, "source");
			ReadOnlyCollection<Image> list = source.GetImageList();
			innerList = new Image[list.Count];
			for(int i = 0; i < innerList.Length; i++) {
				innerList[i] = list[i];
			}
		}
		Image IDPIAwareImageOwner.GetImage(IDPIAwareImage image) {
			// GetImage fails until Assign has supplied the array.
			if(innerList == null) throw new Exception("InnerList");
			return GetImage(image);
		}
		int IDPIAwareImageOwner.GetImageID(IDPIAwareImage image) {
			return GetImageID(image);
		}
		internal virtual Image GetImage(IDPIAwareImage image) {
			// The index counts only local images across default images and their variants, so
			// images loaded from non-local locators do not shift the numbering. An unknown image
			// gives -1, which makes GetImage(int) throw.
			int index = collection.Images.Flatten().Where(x => x.IsLocal).ToList().IndexOf(x => ((object)x) == ((object)image));
			return GetImage(index);
		}
		internal Image GetImage(int imageID) {
			if(imageID < 0 || imageID > innerList.Length - 1) throw new Exception();
			return innerList[imageID];
		}
		protected int GetImageID(IDPIAwareImage image) {
			// Unlike the bitmap lookup, this ID counts every image in the flattened list, local or
			// not.
			return collection.Images.Flatten().IndexOf(x => ((object)x) == ((object)image));
		}
	}
}
