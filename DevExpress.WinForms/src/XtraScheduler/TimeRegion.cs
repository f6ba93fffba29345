/*
 * Describes a span of time with an optional recurrence, resource ids, exception dates and an
 * editable flag, and reports each change through INotifyPropertyChanged. Setters return early when
 * the value is unchanged, so repeated assignments raise nothing. Changes inside the two lists are
 * reported too: the class listens to the collection events of the current lists and moves that
 * subscription whenever a list is replaced.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler {
    using System;

    public class TimeRegion : INotifyPropertyChanged {
        RecurrenceInfo recurrence;
        DateTime start, end;
        IList<object> resourceIds;
        IList<DateTime> exceptionDates;
        bool editable = true;

        /// <summary>
        /// Assigning through the setters attaches the collection handlers to the new lists. No one
        /// can be subscribed yet, so no events go out.
        /// </summary>
        public TimeRegion() {
            this.ResourceIds = new ResourceIdCollection();
            this.ExceptionDates = new ObservableCollection<DateTime>();
        }

        public DateTime Start {
            get { return start; }
            set {
                if (start == value)
                    return;
                start = value;
                RaisePropertyChanged("Start");
            }
        }
        public DateTime End {
            get { return end; }
            set {
                if (end == value)
                    return;
                end = value;
                RaisePropertyChanged("End");
            }
        }
        public RecurrenceInfo Recurrence {
            get { return recurrence; }
            set {
                if (recurrence == value)
                    return;
                recurrence = value;
                RaisePropertyChanged("Recurrence");
            }
        }
        /// <summary>
        /// Only a ResourceIdCollection has its item changes tracked. Any other IList, or null,
        /// still raises ResourceIds when it is assigned, but later edits inside it go unreported.
        /// </summary>
        public IList<object> ResourceIds {
            get { return resourceIds; }
            set {
                if (resourceIds == value)
                    return;
                // The old list is detached before the swap; otherwise its later edits would keep
                // raising ResourceIds for a list this region no longer holds.
                UnsubscribeResourceIdsEvents(this.ResourceIds);
                resourceIds = value;
                RaisePropertyChanged("ResourceIds");
                SubscribeResourceIdsEvents(value);
            }
        }
        /// <summary>
        /// Any list that implements INotifyCollectionChanged, such as the ObservableCollection made
        /// in the constructor, has its edits tracked. A plain list is reported only when it is
        /// replaced.
        /// </summary>
        public IList<DateTime> ExceptionDates {
            get { return exceptionDates; }
            set {
                if (exceptionDates == value)
                    return;
                UnsubscribeExceptionDates(this.ExceptionDates);
                exceptionDates = value;
                RaisePropertyChanged("ExceptionDates");
                SubscribeExceptionDates(ExceptionDates);
            }
        }
        [DefaultValue(true)]
        public bool Editable {
            get { return editable; }
            set {
                if (editable == value)
                    return;
                editable = value;
                RaisePropertyChanged("Editable");
            }
        }
        /// <summary>
        /// Private backing event for the explicit interface event, so handlers can be added only
        /// through an INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        void SubscribeResourceIdsEvents(IList<object> resourceIds) {
            ResourceIdCollection collection = resourceIds as ResourceIdCollection;
            if (collection != null) {
                collection.CollectionChanged += OnResourceIdsChanged;
            }
        }

        void UnsubscribeResourceIdsEvents(IList<object> resourceIds) {
            ResourceIdCollection collection = resourceIds as ResourceIdCollection;
            if (collection != null) {
                collection.CollectionChanged -= OnResourceIdsChanged;
            }
        }
        /// <summary>
        /// Every edit inside the list is reported as a change of the whole ResourceIds property,
        /// with no detail about which item changed.
        /// </summary>
        void OnResourceIdsChanged(object sender, CollectionChangedEventArgs<object> e) {
            RaisePropertyChanged("ResourceIds");
        }

        void RaisePropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        void UnsubscribeExceptionDates(IList<DateTime> exceptionDates) {
            INotifyCollectionChanged collection = exceptionDates as INotifyCollectionChanged;
            if (collection != null)
                collection.CollectionChanged -= OnExceptionDatesChanged;
        }

        void SubscribeExceptionDates(IList<DateTime> exceptionDates) {
            INotifyCollectionChanged collection = exceptionDates as INotifyCollectionChanged;
            if (collection != null)
                collection.CollectionChanged += OnExceptionDatesChanged;
        }

        void OnExceptionDatesChanged(object sender, NotifyCollectionChangedEventArgs e) {
            RaisePropertyChanged("ExceptionDates");
        }

        /// <summary>
        /// Kept apart from the notified properties; setting it raises no PropertyChanged.
        /// </summary>
        internal AppearanceObject CellsAppearance { get; set; }
    }
}
