/*
 * Lets HTML text code use an ImageCollection or an SvgImageCollection passed as a plain object, by
 * testing the runtime type and forwarding image size, lookup by id and Changed subscription. Any
 * other object, null included, gives Size.Empty, a null image or no subscription.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace DevExpress.Utils.Text {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class HtmlImageCollectionHelper {
		public static Size GetImageSize(object images) {
			ImageCollection imageCollection = images as ImageCollection;
			if (imageCollection != null)
				return imageCollection.ImageSize;
			SvgImageCollection svgImageCollection = images as SvgImageCollection;
			if (svgImageCollection != null)
				return svgImageCollection.ImageSize;
			return Size.Empty;
		}
		public static Image GetImage(object images, string id) {
			ImageCollection imageCollection = images as ImageCollection;
			if (imageCollection != null)
				return imageCollection.Images[id];
			SvgImageCollection svgImageCollection = images as SvgImageCollection;
			if (svgImageCollection != null)
				return svgImageCollection.GetImage(id);
			return null;
		}
		/// <summary>
		/// Detaching needs UnsubscribeEvents with the same collection and the same handler
		/// instance.
		/// </summary>
		public static void SubscribeEvents(object images, EventHandler handler) {
			ImageCollection imageCollection = images as ImageCollection;
			if (imageCollection != null) {
				imageCollection.Changed += handler;
				return;
			}
			SvgImageCollection svgImageCollection = images as SvgImageCollection;
			if (svgImageCollection != null)
				svgImageCollection.Changed += handler;
		}
		public static void UnsubscribeEvents(object images, EventHandler handler) {
			ImageCollection imageCollection = images as ImageCollection;
			if (imageCollection != null) {
				imageCollection.Changed -= handler;
				return;
			}
			SvgImageCollection svgImageCollection = images as SvgImageCollection;
			if (svgImageCollection != null)
				svgImageCollection.Changed -= handler;
		}
	}
}
