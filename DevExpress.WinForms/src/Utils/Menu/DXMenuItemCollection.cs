/*
 * Holds one owner's menu items in a CollectionBase list and keeps each item's back-reference to
 * its collection in step with its membership. Adding through the public list API sets the
 * back-reference and raises CollectionChanged, while removing clears it and disposes the item.
 * Move and MoveTo work on InnerList directly and so bypass those hooks: moved items are re-pointed
 * but not disposed. BeginUpdate and EndUpdate nest through a counter, and a Refresh is raised when
 * the outermost EndUpdate brings it back to zero.
 */
namespace DevExpress.Utils.Menu {
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    public class DXMenuItemCollection : CollectionBase, IEnumerable<DXMenuItem> {
        /// <summary>
        /// Nesting depth of BeginUpdate calls; EndUpdate raises Refresh only when this drops back
        /// to zero.
        /// </summary>
        private int lockUpdate;
        public IDXMenuItemCollectionOwner Owner { get; private set; }
        public DXMenuItemCollection(IDXMenuItemCollectionOwner owner) {
            this.Owner = owner;
        }
        public event CollectionChangeEventHandler CollectionChanged;
        public void Insert(int index, DXMenuItem item) {
            List.Insert(index, item);
        }
        public int Add(DXMenuItem item) {
            return List.Add(item);
        }
        public void Remove(DXMenuItem item) {
            // The Contains check makes removing an item that is not in the list a no-op.
            if(List.Contains(item)) List.Remove(item);
        }
        public bool Contains(DXMenuItem item) {
            return List.Contains(item);
        }
        public int IndexOf(DXMenuItem item) {
            return List.IndexOf(item);
        }
        public DXMenuItem this[int index] { get { return List[index] as DXMenuItem; } }
        /// <summary>
        /// Linear search on exact Caption that returns the first match or null, so with duplicate
        /// captions the later items cannot be reached here.
        /// </summary>
        public DXMenuItem this[string caption] {
            get {
                foreach(DXMenuItem item in List) {
                    if(item.Caption == caption) return item;
                }
                return null;
            }
        }
        /// <summary>
        /// Takes the item out of whatever collection holds it and places it here at index, or
        /// appends it when index is negative or past the end (index 5 with 3 items appends). Uses
        /// InnerList, so the item is not disposed, and raises Remove on the old collection and Add
        /// on this one.
        /// </summary>
        public void Move(DXMenuItem item, int index = -1) {
            if(item == null) return;
            DXSubMenuItem subMenuItem = item as DXSubMenuItem;
            // A submenu is never moved into its own Items collection.
            if(subMenuItem != null && subMenuItem.Items == this) return;
            DXMenuItemCollection oldCollection = item.Collection;
            if(oldCollection != null) {
                oldCollection.InnerList.Remove(item);
                oldCollection.OnCollectionChanged(CollectionChangeAction.Remove, item);
            }
            // The index applies after the removal above, so when moving within this same
            // collection, positions are counted without the item.
            if(index < 0 || index >= InnerList.Count)
                InnerList.Add(item);
            else
                InnerList.Insert(index, item);
            item.SetCollection(this);
            OnCollectionChanged(CollectionChangeAction.Add, item);
        }
        public void MoveTo(DXSubMenuItem target) {
            MoveTo(target.Items);
        }

        /// <summary>
        /// Transfers every item except a submenu whose own Items is the target, without the insert
        /// and remove hooks, so items are not disposed. No per-item events fire, and the only
        /// notification is the Refresh from EndUpdate on this collection, not on the target.
        /// </summary>
        public void MoveTo(DXMenuItemCollection target) {
            if(target == null || target == this || Count == 0) return;
            BeginUpdate();
            // Iterates over a snapshot because InnerList is modified inside the loop.
            foreach(DXMenuItem item in InnerList.ToArray()) {
                if(!(item is DXSubMenuItem subItem) || subItem.Items != target) {
                    InnerList.Remove(item);
                    target.InnerList.Add(item);
                    item.SetCollection(target);
                }
            }
            EndUpdate();
        }
        /// <summary>
        /// Forwards the click to the owner and ignores it when there is none.
        /// </summary>
        protected internal void OnItemClick(DXMenuItem item) {
            if(Owner != null) Owner.OnItemClick(item);
        }
        protected override void OnInsertComplete(int index, object item) {
            base.OnInsertComplete(index, item);
            DXMenuItem listItem = item as DXMenuItem;
            // Items added through Add or Insert get their back-reference here, after the base list
            // has stored them.
            listItem.SetCollection(this);
            OnCollectionChanged(CollectionChangeAction.Add, listItem);
        }
        public void BeginUpdate() {
            lockUpdate++;
        }
        public void EndUpdate() {
            // A Refresh with a null item stands for the whole collection.
            if(--lockUpdate == 0) OnCollectionChanged(CollectionChangeAction.Refresh, (DXMenuItem)null);
        }
        /// <summary>
        /// Scans the whole list on every read and counts items whose Visible is true.
        /// </summary>
        public int VisibleItemCount { 
            get {
                int res = 0;
                for(int i = 0; i < this.Count; i ++) {
                    if(this[i].Visible) res ++;
                }
                return res;
            }
        }
        protected override void OnRemoveComplete(int index, object item) {
            base.OnRemoveComplete(index, item);
            DXMenuItem listItem = item as DXMenuItem;
            // Removal through Remove or RemoveAt disposes the item. To relocate an item, use Move,
            // which skips this hook.
            listItem.SetCollection(null);
            listItem.Dispose();
            OnCollectionChanged(CollectionChangeAction.Remove, listItem);
        }
        protected override void OnClear() {
            BeginUpdate();
            try {
                // Removing from the end one item at a time runs OnRemoveComplete for each, so
                // every item is detached, disposed and reported before the base clears the list.
                for(int index = this.Count - 1; index >= 0; index--)
                    List.RemoveAt(index);
            }
            finally {
                EndUpdate();
            }
        }
        /// <summary>
        /// Reports a change to a single item as a Refresh carrying that item.
        /// </summary>
        protected internal virtual void OnMenuItemChanged(DXMenuItem item) {
            OnCollectionChanged(CollectionChangeAction.Refresh, item);
        }
        protected virtual void OnCollectionChanged(CollectionChangeAction action, DXMenuItem item) {
            OnCollectionChanged(new CollectionChangeEventArgs(action, item));
        }
        protected virtual void OnCollectionChanged(CollectionChangeEventArgs args) {
            if(CollectionChanged != null) CollectionChanged(this, args);
        }
        [System.ComponentModel.Browsable(false)]
        public bool IsRightToLeft { get; set; }
        IEnumerator<DXMenuItem> IEnumerable<DXMenuItem>.GetEnumerator() {
            foreach(DXMenuItem item in InnerList) {
                yield return item;
            }
        }
    }
}
