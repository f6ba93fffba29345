/*
 * A Collection<T> base that raises one ListChanged event per insert, replace, removal, move or
 * clear, and calls the SetOwner and ResetOwner hooks as items enter or leave. BeginUpdate and
 * EndUpdate keep a nesting counter. While it is nonzero, OnListChanged drops every event, and the
 * outermost EndUpdate raises a single Reset instead. AddRange uses this so a bulk add produces one
 * notification. ListChangeEventArgs carries the change kind and the affected indices, with -1 for
 * those that don't apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Utils.Extensions;
namespace DevExpress.Utils.Base {
    public abstract class XtraCollection<T> : Collection<T>, IXtraCollection<T> {
        public XtraCollection() { }
        /// <summary>
        /// The base constructor wraps the given list, and each item already in it gets SetOwner
        /// without raising any change event.
        /// </summary>
        public XtraCollection(IList<T> list) : base(list) { list.ForEach(x => SetOwner(x)); }
        public void AddRange(params T[] items) { AddRange(items.AsEnumerable()); }
        /// <summary>
        /// The try/finally makes EndUpdate run even if an Add throws, so the counter is restored.
        /// An empty source still ends with one Reset when this is the outermost update.
        /// </summary>
        public void AddRange(IEnumerable<T> sourceList) {
            Guard.ArgumentNotNull(sourceList, nameof(sourceList));
            BeginUpdate();
            try {
                foreach(var item in sourceList)
                    this.Add(item);
            }
            finally { EndUpdate(); }
        }
        /// <summary>
        /// Move works on Items directly, which bypasses InsertItem and RemoveItem, so owners are
        /// untouched and only one ItemMoved is raised. For example, with [A,B,C], Move(0,2) removes
        /// A to give [B,C] and inserts it at 2 to give [B,C,A].
        /// </summary>
        public void Move(int oldIndex, int newIndex) {
            if(oldIndex < 0 || oldIndex >= this.Count)
                throw new ArgumentException("oldIndex");
            if(newIndex < 0 || newIndex >= this.Count)
                throw new ArgumentException("newIndex");
            if(oldIndex == newIndex) return;
            T item = this[oldIndex];
            this.Items.RemoveAt(oldIndex);
            this.Items.Insert(newIndex, item);
            OnListChanged(new ListChangeEventArgs(ListChangeType.ItemMoved, oldIndex, newIndex));
        }
        /// <summary>
        /// The owner is set after the item is stored, and ItemAdded reports the index it landed at.
        /// </summary>
        protected override void InsertItem(int index, T item) {
            base.InsertItem(index, item);
            SetOwner(item);
            OnListChanged(new ListChangeEventArgs(ListChangeType.ItemAdded, index));
        }
        protected override void SetItem(int index, T item) {
            base.SetItem(index, item);
            OnListChanged(new ListChangeEventArgs(ListChangeType.ItemChanged, index));
        }
        /// <summary>
        /// ItemDeleting is raised while the item is still at its index, so handlers can read it.
        /// ItemDeleted comes after removal with index -1, because the old index no longer refers to
        /// it.
        /// </summary>
        protected override void RemoveItem(int index) {
            var item = Items[index];
            OnListChanged(new ListChangeEventArgs(ListChangeType.ItemDeleting, index));
            base.RemoveItem(index);
            ResetOwner(item);
            OnListChanged(new ListChangeEventArgs(ListChangeType.ItemDeleted, -1));
        }
        /// <summary>
        /// Owners are reset while the items are still enumerable, then a single Reset replaces
        /// per-item events.
        /// </summary>
        protected override void ClearItems() {
            Items.ForEach(x => ResetOwner(x));
            base.ClearItems();
            OnListChanged(new ListChangeEventArgs(ListChangeType.Reset, -1));
        }
        /// <summary>
        /// Nesting depth of BeginUpdate calls. CancelUpdate lowers it without raising Reset, which
        /// EndUpdate would do on reaching zero.
        /// </summary>
        int lockUpdate;
        public void BeginUpdate() { lockUpdate++; }
        public void CancelUpdate() { lockUpdate--; }
        public void EndUpdate() {
            if(--lockUpdate == 0) OnListChanged(new ListChangeEventArgs(ListChangeType.Reset, -1));
        }
        protected void OnListChanged(ListChangeEventArgs e) {
            if(lockUpdate != 0) return;
            if(ListChanged != null) ListChanged(this, e);
        }
        protected virtual void SetOwner(T item) { }
        protected virtual void ResetOwner(T item) { }
        public event ListChangeEventHandler ListChanged;
        public bool IsEmpty { get { return Items.Count == 0; } }
    }
    public class ListChangeEventArgs : EventArgs {
        readonly ListChangeType changeType;
        readonly int index, oldIndex, newIndex;
        public ListChangeEventArgs(ListChangeType changeType, int index) {
            this.changeType = changeType;
            this.index = index;
            this.oldIndex = this.newIndex = -1;
        }
        public ListChangeEventArgs(ListChangeType changeType, int oldIndex, int newIndex) {
            this.changeType = changeType;
            this.index = -1;
            this.oldIndex = oldIndex;
            this.newIndex = newIndex;
        }
        public ListChangeType ChangeType { get { return changeType; } }
        public int Index { get { return index; } }
        public int OldIndex { get { return oldIndex; } }
        public int NewIndex { get { return newIndex; } }
    }
}
