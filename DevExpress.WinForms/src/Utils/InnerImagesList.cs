/*
 * Holds the ImageInfo entries of an Images owner and resizes each image through the owner when it
 * is added via the non-generic IList.
 */
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.Utils.Base;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
namespace DevExpress.Utils {
	public class InnerImagesList : List<ImageInfo>, IList {
		private Images owner;
		public InnerImagesList(Images owner) {
			this.owner = owner;
		}
		public void SetKeyName(int index, string name) {
			// An out-of-range index is silently ignored.
			if(index < 0 || index >= Count) return;
			this[index].Name = name;
		}
		#region IList Members
		/// <summary>
		/// Only this IList path resizes the image; the generic Add stores it unchanged. The result
		/// is the new entry's index.
		/// </summary>
		int IList.Add(object obj) {
			ImageInfo curImage = obj as ImageInfo;
			curImage.Image = owner.Resize(curImage.Image);
			Add(obj as ImageInfo);
			return Count - 1;
		}
		#endregion
	}
}
