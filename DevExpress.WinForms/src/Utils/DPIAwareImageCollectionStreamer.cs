/*
 * Binary-serializes a DPI-aware image collection as its image size plus one byte array of
 * length-prefixed encoded images, and rebuilds a collection from that data. GetObjectData writes
 * nothing for a null or empty collection. The deserializing constructor then returns early and
 * leaves the collection null, and GetImageListCore turns that into an empty list. Only local
 * images of the flattened image list are written. On reading, each one becomes a top-level
 * DefaultImage with an empty key.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using DevExpress.Data.Utils;
using Security = System.Security;
using DevExpress.Data;
namespace DevExpress.Utils {
	using System.Linq;
	[Serializable, TypeConverter(typeof(DevExpress.Utils.Design.BinaryTypeConverter))]
	public class DPIAwareImageCollectionStreamer : ISerializable, IImageSource {
		static DPIAwareImageCollectionStreamer() {
			DevExpress.Utils.Design.DXAssemblyResolverEx.Init();
		}
		DPIAwareImageCollection imageList;
		public DPIAwareImageCollectionStreamer(DPIAwareImageCollection collection) {
			this.imageList = collection;
		}
		internal DPIAwareImageCollectionStreamer(SerializationInfo si, StreamingContext context) {
			if(si.MemberCount == 0)
				return;
			byte[] arrayListData = si.GetValue("Data", typeof(object)) as byte[];
			if(arrayListData == null)
				return;
			var imageSize = (Size)si.GetValue("ImageSize", typeof(Size));
			this.imageList = new DPIAwareImageCollection();
			// Each record is a 4-byte size followed by that many bytes, and a zero size stops
			// reading. For two images of 100 and 200 bytes, the prefixes sit at 0 and 104, and the
			// data ends at 307.
			for(int i = 0; (i < arrayListData.Length); ) {
				int size = ImageStreamerTools.GetSize(arrayListData, i);
				i += 4;
				if(size == 0)
					break;
				byte[] imageData = new byte[size];
				// The stream wraps imageData itself, so it sees the bytes copied into the array on
				// the next line.
				using(var stream = new MemoryStream(imageData)) {
					Array.Copy(arrayListData, i, imageData, 0, size);
					var image = ImageTool.ImageFromStream(stream);
					imageList.Images.Add(new DefaultImage(new LocalImageLocator(string.Empty, image)));
				}
				i += size;
			}
		}
		[Security.SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context) {
			// Adding no values leaves MemberCount at zero, which the deserializing constructor
			// treats as having no collection.
			if(imageList == null || imageList.Images.Count == 0)
				return;
			using(MemoryStream arrayListData = CreateSerializationStream()) {
				si.AddValue("ImageSize", imageList.ImageSize);
				si.AddValue("Data", arrayListData.ToArray());
			}
		}
		MemoryStream CreateSerializationStream() {
			var result = new MemoryStream();
			var localImages = imageList.Images.Flatten().Where(x => x.IsLocal);
			foreach(var imageItem in localImages) {
				Image image = imageItem.Image;
				using(MemoryStream stream = new MemoryStream()) {
					image.Save(stream, ImageStreamerTools.GetCodec(image), null);
					stream.Seek(0, SeekOrigin.Begin);
					// The length is taken after encoding, so the prefix equals the byte count that
					// WriteTo appends.
					byte[] bSize = ImageStreamerTools.GetSize((int)stream.Length);
					result.Write(bSize, 0, bSize.Length);
					stream.WriteTo(result);
				}
			}
			result.Seek(0, SeekOrigin.Begin);
			return result;
		}
		ReadOnlyCollection<Image> IImageSource.GetImageList() {
			return new ReadOnlyCollection<Image>(GetImageListCore());
		}
		protected virtual IList<Image> GetImageListCore() {
			if(imageList == null)
				return Enumerable.Empty<Image>().ToList();
			// Takes each top-level entry's Image without flattening, unlike the serialization
			// path.
			return imageList.Images.Select(x => x.Image).ToList();
		}
	}
}
