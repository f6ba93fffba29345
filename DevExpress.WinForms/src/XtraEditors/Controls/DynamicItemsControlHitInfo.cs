/*
 * Holds a hit-test point and the item found there; IsEquals counts two hits as equal when both
 * lack an item or when their items' Value compare equal with ==.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Paint;

namespace DevExpress.XtraEditors.Controls {
	internal class DynamicItemsControlHitInfo {
		public Point HitPoint { get; set; }
		public DynamicItemsControlItemInfo ItemInfo { get; set; }
		public bool IsEquals(DynamicItemsControlHitInfo hitInfo) {
			if(ItemInfo == null && hitInfo.ItemInfo == null) return true;
			if(ItemInfo == null || hitInfo.ItemInfo == null) return false;
			return ItemInfo.Value == hitInfo.ItemInfo.Value;
		}
	}
}
