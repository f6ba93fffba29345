/*
 * Holds a named image that may start out as encoded bytes. The bytes are decoded on the first read
 * of Image and then dropped, and setting Image discards any pending bytes. Every size and format
 * property reads through Image, so each of them triggers that decoding. CreateImageLocator wraps
 * the name and image in a LocalImageLocator through an overridable hook.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel.Design;
using DevExpress.Data.Utils;
using DevExpress.Data;
namespace DevExpress.Utils
{
	[Editor("DevExpress.Utils.Design.ImageInfoImageEditor, DevExpress.Design.v22.2, Version=22.2.13.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
	public class ImageInfo
	{
		string name;
		Image image;
		byte[] imdata;
		internal ImageLocator CreateImageLocator() {
			return CreateLocatorCore();
		}
		protected virtual ImageLocator CreateLocatorCore() {
			return new LocalImageLocator(Name, Image);
		}
		internal ImageInfo(byte[] imdata) {
			this.name = string.Empty;
			this.imdata = imdata;
		}
		public ImageInfo(string name, Image image) {
			this.name = name;
			this.image = image;
		}
		/// <summary>
		/// Copies image and pending bytes but keeps this instance's name. Copied bytes stay
		/// undecoded until Image is read.
		/// </summary>
		internal void Assign(ImageInfo imageInfo) {
			this.imdata = imageInfo.imdata;
			this.image = imageInfo.image;
		}
		[Browsable(false)]
		public Image Image {
			get {
				if(imdata != null) {
					MemoryStream stream = new MemoryStream(imdata);
					image = ImageTool.ImageFromStream(stream);
					// Clearing the bytes makes decoding happen once, and later reads return the
					// cached image.
					imdata = null;
				}
				return image;
			}
			set { 
				image = value;
				imdata = null;
			}
		}
		public string Name { 
			get { return name; } 
			set { name = value; }
		}
		public float HorizontalResolution { get { return Image.HorizontalResolution; } }
		public Size PhysicalDimension { get { return Image.Size; } }
		public PixelFormat PixelFormat { get { return Image.PixelFormat; } }
		public ImageFormat RawFormat { get { return Image.RawFormat; } }
		public Size Size { get { return Image.Size; } }
		public float VerticalResolution { get { return Image.VerticalResolution; } }
		[Browsable(false)]
		public virtual bool ShouldSerialize { get { return true; } }
	}
}
