/*
 * Event data giving the collection index that changed and whether the item there was removed; both
 * are fixed at construction.
 */
namespace DevExpress.Utils {
	using System;
	public class ItemCollectionChangedEventArgs : EventArgs {
		public ItemCollectionChangedEventArgs(int index, bool isRemoved) {
			Index = index;
			IsRemoved = isRemoved;
		}
		public int Index { get; private set; }
		public bool IsRemoved { get; private set; }
	}
}
