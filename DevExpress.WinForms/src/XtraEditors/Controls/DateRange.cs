/*
 * Models date intervals and a collection of them that serves as a calendar's selection. A
 * DateRange orders its ends at construction and reports each later change of StartDate or EndDate
 * to the collection that holds it. The collection forwards that to its owner unless BeginUpdate
 * has locked updates. The collection sets and clears that back-reference as items are inserted and
 * removed. RemoveRange cuts a range out of the selection by trimming or splitting items with
 * Intersect and then deleting items left empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
namespace DevExpress.XtraEditors.Controls {
	public class DateRange {
		DateTime startDate, endDate;
		protected internal DateRangeCollection Collection { get; set; }
		public DateRange() { }
		/// <summary>
		/// One day runs from midnight to the next midnight, e.g. 5 Mar 14:30 gives 5 Mar 00:00 to 6
		/// Mar 00:00; on 31 Dec 9999 AddDays(1) would pass DateTime.MaxValue, so the end becomes
		/// 23:59:59 of that day.
		/// </summary>
		public DateRange(DateTime dateTime) {
			this.startDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
			if (dateTime >= new DateTime(9999, 12, 31))
				this.endDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 59);
			else this.endDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day).AddDays(1);
		}
		public DateRange(DateTime startDate, DateTime endDate) {
			// Reversed arguments are swapped; fields are set directly, so no change is reported.
			if (startDate > endDate) {
				this.startDate = endDate;
				this.endDate = startDate;
				return;
			}
			this.startDate = startDate;
			this.endDate = endDate;
		}
		public bool IsEmpty { get { return StartDate == EndDate; } }
		/// <summary>
		/// Both ends are inclusive, so a range contains itself and any range sharing its ends.
		/// </summary>
		public bool Contains(DateRange range) {
			return (this.StartDate <= range.StartDate && this.EndDate >= range.EndDate);
		}
		public bool Contains(DateTime date) {
			return (this.StartDate <= date && this.EndDate >= date);
		}
		public bool IsIntersect(DateRange range) {
			return Contains(range.StartDate) || Contains(range.EndDate) || range.Contains(StartDate) || range.Contains(EndDate);
		}
		/// <summary>
		/// Subtracts range from this one by changing this one. If range covers it, it becomes empty
		/// and null is returned. If range lies inside, this keeps the left part and a new range
		/// with the right part is returned, e.g. 1–10 minus 4–6 leaves 1–4 and returns 6–10. A
		/// partial overlap trims the overlapping end.
		/// </summary>
		public DateRange Intersect(DateRange range) {
			if (range.Contains(this)) {
				StartDate = EndDate;
				return null;
			}
			else if (Contains(range)) {
				DateRange selectionOnCalendar = new DateRange(this.StartDate, this.EndDate);
				EndDate = range.StartDate;
				selectionOnCalendar.StartDate = range.EndDate;
				return selectionOnCalendar;
			}
			else if (Contains(range.StartDate)) {
				EndDate = range.StartDate;
			}
			else if (Contains(range.EndDate)) {
				StartDate = range.EndDate;
			}
			return null;
		}
		public DateTime StartDate {
			get { return startDate; }
			set {
				if (this.StartDate == value)
					return;
				startDate = value;
				OnRangeChanged();
			}
		}
		protected virtual void OnRangeChanged() {
			if (Collection != null)
				Collection.OnSelectionChanged();
		}
		public DateTime EndDate {
			get { return endDate; }
			set {
				if (this.EndDate == value)
					return;
				endDate = value;
				OnRangeChanged();
			}
		}
		public override bool Equals(object obj) {
			if (!(obj is DateRange))
				return false;
			DateRange r = (DateRange)obj;
			return r.StartDate == this.StartDate && r.EndDate == this.EndDate;
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		public override string ToString() {
			return StartDate.ToShortDateString() + " - " + EndDate.ToShortDateString();
		}
	}
}
namespace DevExpress.XtraEditors.Controls {
	public class DateRangeCollection : Collection<DateRange> {
		public DateRangeCollection() : this(null) { }
		public DateRangeCollection(IDateRangeCollectionOwner owner) {
			this.Owner = owner;
		}
		public IDateRangeCollectionOwner Owner { get; private set; }
		public bool IsDateSelected(DateTime date) {
			if (this.Count == 0)
				return false;
			// A date counts as selected only when one range covers it through 23:59:59 of its day,
			// e.g. the range 5 Mar 00:00 to 6 Mar 00:00 selects 5 Mar 00:00.
			DateTime dayLastTime = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, date.Kind);
			foreach (DateRange range in this) {
				if (range.StartDate <= date && range.EndDate >= dayLastTime)
					return true;
			}
			return false;
		}
		#region LockUpdate
		protected int UpdateCount { get; set; }
		public bool IsLockUpdate { get { return UpdateCount > 0; } }
		/// <summary>
		/// Calls nest by counting, and OnSelectionChanged drops notifications while the count is
		/// above zero.
		/// </summary>
		public void BeginUpdate() {
			UpdateCount++;
		}
		/// <summary>
		/// Lowers the count without notifying, never below zero.
		/// </summary>
		public void CancelUpdate() {
			if (UpdateCount > 0)
				UpdateCount--;
		}
		/// <summary>
		/// Sends one notification when the outermost lock is released, and also when no lock was
		/// held.
		/// </summary>
		public void EndUpdate() {
			CancelUpdate();
			if (UpdateCount == 0)
				OnSelectionChanged();
		}
		#endregion
		protected internal virtual void OnSelectionChanged() {
			if (IsLockUpdate) return;
			if (this.Owner != null) this.Owner.OnSelectionChanged();
		}
		protected override void InsertItem(int index, DateRange item) {
			base.InsertItem(index, item);
			// Set after insertion so the item reports its later edits to this collection.
			item.Collection = this;
			OnSelectionChanged();
		}
		protected override void RemoveItem(int index) {
			// Read before removal so the removed item's back-reference can be cleared.
			DateRange item = this[index];
			base.RemoveItem(index);
			item.Collection = null;
			OnSelectionChanged();
		}
		/// <summary>
		/// An item containing range is split or trimmed and the loop stops at once, so the
		/// enumerator is not advanced after Insert changes the list. Other intersecting items are
		/// only trimmed, which changes their dates, not the list.
		/// </summary>
		public void RemoveRange(DateRange range) {
			foreach (DateRange item in this) {
				if (item.Contains(range)) {
					DateRange selectionOnCalendar = item.Intersect(range);
					// Null means the item was covered entirely and is now empty; an empty part
					// arises when range shares the item's end.
					if (selectionOnCalendar == null || selectionOnCalendar.IsEmpty)
						break;
					Insert(IndexOf(item) + 1, selectionOnCalendar);
					break;
				}
				else if (item.IsIntersect(range)) {
					item.Intersect(range);
				}
			}
			RemoveEmptyItems();
		}
		protected virtual void RemoveEmptyItems() {
			int i = 0;
			int count = Count;
			// The index advances only when nothing is removed, because RemoveAt shifts the next
			// item into position i.
			while (i < count) {
				if (this[i].IsEmpty) {
					RemoveAt(i);
					count--;
				}
				else i++;
			}
		}
		protected override void ClearItems() {
			BeginUpdate();
			try {
				base.ClearItems();
			}
			finally {
				EndUpdate();
			}
		}
		protected override void SetItem(int index, DateRange item) {
			base.SetItem(index, item);
			OnSelectionChanged();
		}
		/// <summary>
		/// True when either end is selected per IsDateSelected, or when any range starts or ends
		/// inside start to end, both inclusive.
		/// </summary>
		public bool IsIntersect(DateTime start, DateTime end) {
			if (IsDateSelected(start) || IsDateSelected(end)) return true;
			foreach (DateRange range in this) {
				if (range.StartDate >= start && range.StartDate <= end) return true;
				if (range.EndDate >= start && range.EndDate <= end) return true;
			}
			return false;
		}
		public virtual DateTime Start {
			get {
				// An empty collection yields DateTime.MaxValue here and DateTime.MinValue from
				// End.
				DateTime minDate = DateTime.MaxValue;
				foreach (DateRange range in this) {
					if (range.StartDate < minDate)
						minDate = range.StartDate;
				}
				return minDate;
			}
		}
		public virtual DateTime End {
			get {
				DateTime maxDate = DateTime.MinValue;
				foreach (DateRange range in this) {
					if (range.EndDate > maxDate)
						maxDate = range.EndDate;
				}
				return maxDate;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Contains(DateTime date) {
			foreach (DateRange range in this) {
				if (range.Contains(date))
					return true;
			}
			return false;
		}
		public void AddRange(IEnumerable<DateRange> source) {
			BeginUpdate();
			try {
				foreach (DateRange range in source) {
					this.Add(range);
				}
			}
			finally {
				EndUpdate();
			}
		}
		public bool ContainsRange(DateRange range) {
			foreach (DateRange item in this) {
				if (item.Contains(range)) return true;
			}
			return false;
		}
	}
}
