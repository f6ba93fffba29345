/*
 * Collection of one image's DPI variants. It keeps each member's owner and owning collection in
 * step with the list's own owner as items are added or removed and whenever the owner changes.
 */
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Base;
using DevExpress.Utils.Extensions;

namespace DevExpress.Utils {
	public class DPIAwareImageList : XtraCollection<DPIAwareImage> {
		IDPIAwareImageOwner owner;
		public DPIAwareImageList() { }
		public DPIAwareImageList(IList<DPIAwareImage> list) : base(list) { }
		internal Image GetImageOfSize(Size size) {
			return Items.Find(x => x.Size.Equals(size), x => x.Image);
		}
		#region internal
		internal IDPIAwareImageOwner Owner {
			get { return owner; }
			set {
				owner = value;
				// Reassigning the owner updates every item already in the list, not only later
				// additions.
				Items.ForEach(x => x.Owner = Owner);
			}
		}
		protected override void SetOwner(DPIAwareImage item) {
			item.Owner = Owner;
			item.SetOwnerCollection(this);
		}
		protected override void ResetOwner(DPIAwareImage item) {
			item.Owner = null;
			item.ResetOwnerCollection();
		}
		#endregion
	}
}
