/*
 * A menu item that holds a child item collection, forwards child clicks up to its own parent
 * collection, and tracks MaxImageSize: the largest child image, never smaller than 16x16. The size
 * is recomputed whenever the collection changes and each time the popup event fires, after
 * BeforePopup handlers run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using System.ComponentModel;
using DevExpress.Utils.Text;
using DevExpress.Utils.Paint;
namespace DevExpress.Utils.Menu {
	public class DXSubMenuItem : DXMenuItem, IDXMenuItemCollectionOwner {
		DXMenuItemCollection items;
		public DXSubMenuItem()
			: this("") {
		}
		public DXSubMenuItem(string caption)
			: this(caption, (EventHandler)null) {
		}
		public DXSubMenuItem(string caption, EventHandler beforePopup)
			: base(caption) {
			items = new DXMenuItemCollection(this);
			// Subscribing here keeps MaxImageSize current as children are added or removed.
			items.CollectionChanged += new CollectionChangeEventHandler(OnItemsChanged);
			BeforePopup = beforePopup;
			MaxImageSize = new Size(16, 16);
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(Items != null) {
					items.CollectionChanged -= new CollectionChangeEventHandler(OnItemsChanged);
					items.Clear();
					// Nulling the field makes a later Dispose call skip this block.
					items = null;
				}
				BeforePopup = null;
			}
			base.Dispose(disposing);
		}
		void IDXMenuItemCollectionOwner.OnItemClick(DXMenuItem item) {
			OnItemClick(item);
		}
		protected virtual void OnItemsChanged(object sender, CollectionChangeEventArgs e) {
			UpdateMaxImageSize();
		}
		protected virtual void OnItemClick(DXMenuItem item) {
			// Passing the click to the owning collection sends clicks from nested submenus toward
			// the root. A submenu with no collection drops the click.
			if(Collection != null)
				Collection.OnItemClick(item);
		}
		[Description("")]
		public virtual DXMenuItemCollection Items {
			get { return items; }
		}
		public event EventHandler BeforePopup;
		protected virtual void OnBeforePopup() {
			if(BeforePopup != null)
				BeforePopup(this, EventArgs.Empty);
			// Recomputed after the handlers so that images they assign are counted.
			UpdateMaxImageSize();
		}
		private void UpdateMaxImageSize() {
			// Example: child images of 24x16 and 12x32 give 24x32. No images gives 16x16.
			int width = 16;
			int height = 16;
			foreach(DXMenuItem item in Items) {
				if(item.Image != null) {
					width = Math.Max(width, item.Image.Width);
					height = Math.Max(height, item.Image.Height);
				}
			}
			MaxImageSize = new Size(width, height);
		}
		Size IDXMenuItemCollectionOwner.MaxImageSize { get { return this.MaxImageSize; } }
		protected internal Size MaxImageSize { get; private set; }
		public void GenerateBeforePopupEvent() {
			OnBeforePopup();
		}
		protected internal override void ResetPaintAppearance() {
			base.ResetPaintAppearance();
			// Items is null after disposal.
			if(Items == null) return;
			for(int i = 0; i < Items.Count; i++)
				Items[i].ResetPaintAppearance();
		}
	}
}
