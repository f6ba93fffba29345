/*
 * Top-level list of a collection's default images. Each image added, together with its variant
 * list, receives the list's owner. Flatten returns the default images and all their variants as
 * one list, and the owner's image IDs are indexes into that list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using DevExpress.Utils.Base;
using DevExpress.Utils.Extensions;

namespace DevExpress.Utils {
	[ListBindable(false)]
	[Editor("DevExpress.Utils.Design.DPIAwareImageCollectionEditor, " + AssemblyInfo.SRAssemblyDesign, typeof(UITypeEditor))]
	public class DefaultImageList : XtraCollection<DefaultImage> {
		readonly IDPIAwareImageOwner owner;
		public DefaultImageList(IDPIAwareImageOwner owner) {
			this.owner = owner;
		}
		public IList<DPIAwareImageBase> Flatten() {
			return EnumerableExtensions.Flatten<DPIAwareImageBase>(this, x => ((DefaultImage)x).ImageList).ToList();
		}
		protected override void SetOwner(DefaultImage item) {
			// Setting the owner on the variant list as well passes it on to every variant.
			item.Owner = item.ImageList.Owner = owner;
			item.SetOwnerCollection(this);
		}
		protected override void ResetOwner(DefaultImage item) {
			item.Owner = item.ImageList.Owner = null;
			item.ResetOwnerCollection();
		}
	}
}
