/*
 * Adds an image location and a glyphs object to image-collection image options for a panel button,
 * setting both through SetValue under the names "Location" and "Glyphs"; the copy, reset and
 * serialization overrides handle these two fields on top of the base options, and the owner
 * control is taken from the owning button.
 */
using System.Windows.Forms;
using DevExpress.Utils;
namespace DevExpress.XtraEditors.ButtonPanel {
	public class BaseButtonImageOptions : ImageCollectionImageOptions, IImageCollectionHelper {
		BaseButton button;
		ImageLocation locationCore;
		object glyphsCore;
		public BaseButtonImageOptions() {
		}
		public BaseButtonImageOptions(BaseButton owner) { button = owner; }
		protected internal virtual ImageLocation LocationCore {
			get { return locationCore; }
			set { SetValue<ImageLocation>(ref locationCore, value, "Location"); }
		}
		public object Glyphs {
			get { return glyphsCore; }
			set { SetValue<object>(ref glyphsCore, value, "Glyphs"); }
		}
		public void SetOwner(BaseButton owner) { button = owner; }
		/// <summary>
		/// Always null, so these options supply no image collection of their own.
		/// </summary>
		protected override object GetImageCollection() { return null; }
		protected override void AssignCore(ImageOptions source) {
			base.AssignCore(source);
			// Writes the fields directly, skipping SetValue; other source types copy only base
			// options.
			if((object)source is BaseButtonImageOptions) {
				BaseButtonImageOptions src = (object)source as BaseButtonImageOptions;
				this.locationCore = src.LocationCore;
				this.glyphsCore = src.Glyphs;
			}
		}
		protected override void ResetCore() {
			base.ResetCore();
			this.locationCore = ImageLocation.Default;
			this.glyphsCore = null;
		}
		protected override bool ShouldSerializeCore() { return base.ShouldSerializeCore() || LocationCore != ImageLocation.Default || Glyphs != null; }
		Control IImageCollectionHelper.OwnerControl {
			// Null until an owner is given by the constructor or SetOwner.
			get { return button == null ? null : ((IImageCollectionHelper)button).OwnerControl; }
		}
	}
}
