/*
 * Event data that carries the menu item a click was raised for.
 */
using System;
namespace DevExpress.Utils.Menu {
	public class DXMenuItemEventArgs : EventArgs {
		public DXMenuItem Item { get; set; }
	}
}
