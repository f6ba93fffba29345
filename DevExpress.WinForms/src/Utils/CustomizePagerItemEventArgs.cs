/*
 * Carries one pager item, which handlers can read or replace through Item.
 */
using System;

namespace DevExpress.Utils {
	public class CustomizePagerItemEventArgs : EventArgs {
		public object Item { get; set; }
		public CustomizePagerItemEventArgs(object item) {
			this.Item = item;
		}
	}
}
