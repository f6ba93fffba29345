/*
 * Adds one serializable flag, UseOwnerSvgPalette, to the context-item options. Its setter calls
 * OnOptionsChanged with the old and new values, and only when the value actually changes.
 * CreateOptions returns this subclass. Assign copies the flag only from another instance of this
 * subclass, then lets the base copy the rest.
 */
using DevExpress.Utils.Drawing;
using System.ComponentModel;

namespace DevExpress.Utils {
	public class ContextItemCollectionOptionsEx : ContextItemCollectionOptions {
		private bool useOwnerSvgPalette;
		public ContextItemCollectionOptionsEx()
			: base((IContextItemCollectionOptionsOwner)null) {
		}
		public ContextItemCollectionOptionsEx(IContextItemCollectionOptionsOwner owner)
			: base(owner) {
		}
		[DefaultValue(false)]
		[Utils.Serializing.XtraSerializableProperty]
		public bool UseOwnerSvgPalette {
			get { return useOwnerSvgPalette; }
			set {
				if (UseOwnerSvgPalette == value) return;
				bool oldValue = UseOwnerSvgPalette;
				useOwnerSvgPalette = value;
				OnOptionsChanged("UseOwnerSvgPalette", oldValue, UseOwnerSvgPalette);
			}
		}
		protected override ContextItemCollectionOptions CreateOptions() {
			return new ContextItemCollectionOptionsEx();
		}
		public override void Assign(ContextItemCollectionOptions options) {
			ContextItemCollectionOptionsEx opt = options as ContextItemCollectionOptionsEx;
			if (opt != null) {
				// The flag is written through the field, so this step raises no change
				// notification for it.
				useOwnerSvgPalette = opt.useOwnerSvgPalette;
			}
			base.Assign(options);
		}
	}
}
