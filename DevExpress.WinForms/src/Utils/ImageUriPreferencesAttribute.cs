/*
 * Declares a class attribute, applied at most once and inherited, that carries a preferred design
 * image size. It also declares event arguments that flag which parts of an image URI setting
 * changed: resource type, URI, client or style.
 */
using System;
namespace DevExpress.Utils {
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class ImageUriPreferencesAttribute : Attribute {
		DevExpress.Utils.Design.ImageSize preferredImageSize;
		public ImageUriPreferencesAttribute(DevExpress.Utils.Design.ImageSize preferredImageSize) {
			this.preferredImageSize = preferredImageSize;
		}
		public DevExpress.Utils.Design.ImageSize PreferredImageSize {
			get { return preferredImageSize; }
		}
	}
	public class ImageUriChangedEventArgs : EventArgs {
		bool isResourceTypeChanged, isUriChanged, isClientChanged, isStyleChanged;
		/// <summary>
		/// Every flag defaults to false, so callers name only what changed. For example, new
		/// ImageUriChangedEventArgs(isUriChanged: true) reports a URI change alone.
		/// </summary>
		public ImageUriChangedEventArgs(bool isResourceTypeChanged = false, bool isUriChanged = false, bool isClientChanged = false, bool isStyleChanged = false) {
			this.isResourceTypeChanged = isResourceTypeChanged;
			this.isUriChanged = isUriChanged;
			this.isClientChanged = isClientChanged;
			this.isStyleChanged = isStyleChanged;
		}
		public bool IsResourceTypeChanged { get { return isResourceTypeChanged; } }
		public bool IsUriChanged { get { return isUriChanged; } }
		public bool IsClientChanged { get { return isClientChanged; } }
		public bool IsStyleChanged { get { return isStyleChanged; } }
	}
}
