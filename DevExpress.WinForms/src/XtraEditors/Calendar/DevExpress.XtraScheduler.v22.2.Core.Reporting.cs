/*
 * Binds calendar and list editors to their data and display settings. A calendar context-item view
 * info takes its default item fore color from the calendar cell that owns it. A popup calendar
 * keeps its own OK and Cancel button settings, and an event-args type carries a click position and
 * control with a settable Allow flag. A list adapter acts as its own visual and data client for
 * the data controller: SetDataSource stores the source and members and rebuilds the list, Sorted
 * chooses an ascending sort on the display column, controller notifications come back out as
 * AdapterListChanged events, and value lookups search the visible rows.
 */
namespace DevExpress.XtraEditors.Calendar {
    internal class CalendarContextItemCollectionViewInfo : DevExpress.Utils.ContextItemCollectionViewInfo {
        public CalendarContextItemCollectionViewInfo(DevExpress.Utils.ContextItemCollection collection, DevExpress.Utils.ContextItemCollectionOptions options, DevExpress.Utils.ISupportContextItems owner) : base(collection, options, owner) {
        }
        protected internal override System.Drawing.Color GetItemsDefaultForeColor() {
            // Only a CalendarCellViewInfo owner supplies the color; any other owner, or none,
            // falls back to the base default.
            CalendarCellViewInfo cellInfo = (object)Owner as CalendarCellViewInfo;
            if(cellInfo != null) {
                return cellInfo.Appearance.ForeColor;
            }
            return base.GetItemsDefaultForeColor();
        }
    }
}
namespace DevExpress.XtraEditors.Popup {
    [System.ComponentModel.ToolboxItem(false)]
    public class PopupCalendarControl : DevExpress.XtraEditors.Controls.CalendarControl {
        /// <summary>
        /// Both backing fields start at Default, the same value named in the DefaultValue
        /// attributes, so the designer treats them as unchanged until they are set.
        /// </summary>
        private DevExpress.Utils.DefaultBoolean showOkButton = DevExpress.Utils.DefaultBoolean.Default;
        private DevExpress.Utils.DefaultBoolean showCancelButton = DevExpress.Utils.DefaultBoolean.Default;
        public PopupCalendarControl() {
            // With UserMouse turned off, the operating system keeps its normal mouse processing
            // for this popup control.
            SetStyle(System.Windows.Forms.ControlStyles.UserMouse, false);
        }
        protected internal override bool IsPopupCalendar {
            get {
                return true;
            }
        }
        [System.ComponentModel.DefaultValue(DevExpress.Utils.DefaultBoolean.Default)]
        public override DevExpress.Utils.DefaultBoolean ShowOkButton {
            get { return showOkButton; }
            set {
                // Assigning the current value returns early, so OnPropertiesChanged runs only on a
                // real change.
                if(ShowOkButton == value) return;
                showOkButton = value;
                OnPropertiesChanged();
            }
        }
        [System.ComponentModel.DefaultValue(DevExpress.Utils.DefaultBoolean.Default)]
        public override DevExpress.Utils.DefaultBoolean ShowCancelButton {
            get { return showCancelButton; }
            set {
                if(ShowCancelButton == value) return;
                showCancelButton = value;
                OnPropertiesChanged();
            }
        }
    }
    public class PopupAllowClickEventArgs : System.EventArgs {
        private System.Drawing.Point mousePosition;
        private System.Windows.Forms.Control control;
        private bool allow;
        public PopupAllowClickEventArgs(System.Drawing.Point mousePosition, System.Windows.Forms.Control control, bool allow) {
            this.mousePosition = mousePosition;
            this.control = control;
            this.allow = allow;
        }
        public System.Drawing.Point MousePosition { get { return mousePosition; } }
        public System.Windows.Forms.Control Control { get { return control; } }
        /// <summary>
        /// Allow is the only member handlers can change; it carries their decision back to whoever
        /// raised the event.
        /// </summary>
        public bool Allow { get { return allow; } set { allow = value; } }
    }
}
namespace DevExpress.XtraEditors.ListControls {
    using System.Collections;
    using System.Data;
    using System.Reflection;
    using System.ComponentModel;
    using System;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using System.Collections.Generic;
    using System.Linq;
    public class ListDataAdapter : ListSourceDataController, IDataControllerVisualClient, IDataControllerData, IDataControllerData2 {
        public ListDataAdapter() {
            // Members start as empty strings, which GetValueAtIndex and SetValueAtIndex treat as
            // the whole row rather than a field.
            this.valueMember = this.displayMember = "";
            this.sorted = false;
            // Registering itself as both clients routes the controller's callbacks to the explicit
            // interface members below.
            VisualClient = this;
            DataClient = this;
            this.dataSource = null;
        }
        object dataSource;
        string displayMember, valueMember;
        string[] usedColumns;
        bool sorted;
        public bool Sorted {
            get { return sorted; } 
            set {
                if(Sorted == value) return;
                sorted = value;
                OnSortedChanged();
            }
        }
        protected virtual bool SupportSortedProperty { get { return true; } }
        protected internal bool SetDataSourceCore(object dataSource, string displayMember, string valueMember) { 
            // Returning false tells SetDataSource to skip the rebuild when nothing changed.
            if (DataSource == dataSource && DisplayMember == displayMember && ValueMember == valueMember) return false;
            // When the old and new sources are both null, the new members are not stored either;
            // for example, (null, "Name", "Id") leaves DisplayMember as "".
            if (DataSource == null && dataSource == null) return false;
            this.dataSource = dataSource;
            this.displayMember = displayMember;
            this.valueMember = valueMember;
            return true;
        }
        public virtual void SetDataSource(object dataSource, string displayMember, string valueMember, string[] usedColumns = null) { 
            // usedColumns is stored even when SetDataSourceCore reports no change, so
            // GetComplexColumns sees it the next time columns are built.
            this.usedColumns = usedColumns;
            if (SetDataSourceCore(dataSource, displayMember, valueMember))
                OnDataSourceChanged();
        }
        protected override void DoSortRows() {
            if (SupportSortedProperty) {
                // The sort list is rebuilt inside an update batch, and CancelUpdate in the finally
                // block closes that batch even if adding a column throws; base.DoSortRows then
                // does the sorting.
                SortInfo.BeginUpdate();
                try {
                    if (!Sorted) SortInfo.Clear();
                    else {
                        if(IsReady) {
                            // If the display member is not a column, for example when it is "",
                            // the first column is sorted instead; with no columns, no sort is
                            // added.
                            DataColumnInfo column = Columns[DisplayMember];
                            if(column == null && Columns.Count > 0) 
                                column = Columns[0];
                            if(column != null) {
                                SortInfo.Add(column, DevExpress.Data.ColumnSortOrder.Ascending); 
                            }
                        }
                    }
                }
                finally {
                    SortInfo.CancelUpdate();
                }
            }
            base.DoSortRows();
        }
        protected virtual void OnSortedChanged() {
            DoRefresh();
        }
        void IDataControllerVisualClient.RequireSynchronization(IDataSync dataSync) {}
        void IDataControllerVisualClient.RequestSynchronization() {
            OnRequestSynchronization();
        }
        protected virtual void OnRequestSynchronization() {
        }
        /// <summary>
        /// One shared Reset argument, with index -1, serves every full-refresh notification below.
        /// </summary>
        internal static readonly ListChangedEventArgs ResetArgs = new ListChangedEventArgs(ListChangedType.Reset, -1);
        void IDataControllerVisualClient.ColumnsRenewed() {}
        int IDataControllerVisualClient.VisibleRowCount { get { return -1;}}
        int IDataControllerVisualClient.TopRowIndex { get {return 0; }}
        /// <summary>
        /// PageRowCount reports every visible row, so the controller sees the whole list as a
        /// single page.
        /// </summary>
        int IDataControllerVisualClient.PageRowCount { get {return VisibleCount; }}
        /// <summary>
        /// Layout, row-index, row and scroll-bar updates all become a Reset; only UpdateRow reports
        /// ItemChanged with its visible row index.
        /// </summary>
        void IDataControllerVisualClient.UpdateLayout() {
            OnListChanged(this, ResetArgs);
        }
        void IDataControllerVisualClient.UpdateRowIndexes(int newTopRowIndex) {
            OnListChanged(this, ResetArgs);
        }
        void IDataControllerVisualClient.UpdateRows(int topRowIndexDelta) {
            OnListChanged(this, ResetArgs);
        }
        void IDataControllerVisualClient.UpdateColumns() {}
        void IDataControllerVisualClient.UpdateScrollBar() {
            OnListChanged(this, ResetArgs);
        }
        void IDataControllerVisualClient.UpdateRow(int visibleRow) {
            OnListChanged(this, new ListChangedEventArgs(ListChangedType.ItemChanged, visibleRow));
        }
        void IDataControllerVisualClient.UpdateTotalSummary() {
            base.UpdateTotalSummary();
        }
        bool IDataControllerVisualClient.IsInitializing { get { return base.IsInitializing; } }
        UnboundColumnInfoCollection IDataControllerData.GetUnboundColumns() {
            return GetNotInListColumns();
        }
        /// <summary>
        /// The default is an empty collection, so no unbound columns exist unless a subclass adds
        /// some.
        /// </summary>
        protected virtual UnboundColumnInfoCollection GetNotInListColumns() {
            UnboundColumnInfoCollection ret = new UnboundColumnInfoCollection();
            return ret;
        }
        /// <summary>
        /// Unbound values go through GetUnboundData, which returns the incoming value unchanged
        /// unless it is overridden.
        /// </summary>
        object IDataControllerData.GetUnboundData(int row, DataColumnInfo col, object value) {
            return GetUnboundData(col.Name, row, value);
        }
        void IDataControllerData.SetUnboundData(int row, DataColumnInfo col, object value) {}
        
        public int FindValueIndex(string propName, object obj) {
            return FindValueIndex(propName, obj, 0);
        }
        /// <summary>
        /// The search is linear from startIndex through the visible rows, and a negative start is
        /// clamped to 0. The key is first converted to the column type, so "5" finds an int column
        /// value 5. Equality is plain Equals, with no type coercion. It returns -1 for an empty
        /// list or when nothing matches.
        /// </summary>
        public virtual int FindValueIndex(string propName, object obj, int startIndex) {
            int count = ItemCount;
            if (count == 0) return -1;
            if(startIndex < 0) startIndex = 0;
            if(propName != string.Empty)
                obj = ConvertValue(obj, propName);
            // The getter is built once, so the column lookup does not repeat for each row.
            var getValueAtIndex = GetValueAtIndexGetter(propName);
            for(int i = startIndex; i < count; i ++) {
                if(ObjectsEqual(obj, getValueAtIndex(i))) return i;
            }
            return -1;
        }
        public virtual Func<int, object> GetRowAtIndexGetter() {
            // The getter maps a visible index to its list source row, and Helper then returns the
            // row object.
            var unsafeRowGetter = VisibleListSourceRows.UnsafeGetListSourceRowGetter();
            return index => Helper.GetRow(unsafeRowGetter(index));
        }
        /// <summary>
        /// A known column gets a direct value getter, and an empty or null name yields whole row
        /// objects. Any other name falls back to GetValueAtIndex on each call.
        /// </summary>
        public virtual Func<int, object> GetValueAtIndexGetter(string fieldName) {
            var column = Columns[fieldName];
            if (column != null) {
                var unsafeRowGetter = VisibleListSourceRows.UnsafeGetListSourceRowGetter();
                var valueGetter = (Func<int, object>)Helper.GetGetRowValue(column, typeof(object));
                return index => valueGetter(unsafeRowGetter(index));
            }
            else if (string.IsNullOrEmpty(fieldName)) {
                var unsafeRowGetter = VisibleListSourceRows.UnsafeGetListSourceRowGetter();
                return index => Helper.GetRow(unsafeRowGetter(index));
            }
            else return index => GetValueAtIndex(fieldName, index);
        }
        /// <summary>
        /// ConvertValue returns obj unchanged when the column is unknown, obj already fits its
        /// type, or conversion throws. Null or DBNull for a value-type column returns null;
        /// Nullable&lt;int&gt; counts as a value type. Otherwise obj goes through ChangeType to the
        /// underlying type, so "7" becomes 7 for an int? column.
        /// </summary>
        protected object ConvertValue(object obj, string fieldName) {
            DataColumnInfo col = Columns[fieldName];
            if(col == null) return obj;
            try {
                if(obj != null && col.Type.IsAssignableFrom(obj.GetType())) return obj;
                if(obj == null || obj is DBNull) {
                    if(col.Type.IsValueType) return null;
                }
                Type colType = Nullable.GetUnderlyingType(col.Type) ?? col.Type;
                obj = Convert.ChangeType(obj, colType);
            } catch {
                return obj;
            }
            return obj;
        }
        public virtual object GetValueAtIndex(string fieldName, int index) {
            // An empty field name returns the list source row itself instead of a field value.
            if (fieldName == string.Empty) return GetListSourceRow(index);
            return GetRowValue(index, fieldName);
        }
        public virtual void SetValueAtIndex(string fieldName, int index, object value) {
            // An empty field name stands for the whole row, which cannot be assigned, so the call
            // does nothing.
            if(fieldName == string.Empty) return;
            SetRowValue(index, fieldName, value);
        }
        public virtual object GetDataSourceRowAtIndex(int index) {
            // Out-of-range indexes return null instead of throwing; with 3 rows, index 3 or -1
            // gives null.
            if(ListSource == null || index < 0 || index > ListSource.Count - 1) return null;
            return GetListSourceRow(index);
        }
        /// <summary>
        /// A DataTable is replaced by its DefaultView, a DataView is returned as an IList, and
        /// other IListSource objects supply their own list. Anything that is none of these gives
        /// null.
        /// </summary>
        public static IList GetList(object dataSource) {
            if(dataSource == null) return null;
            DataView dv = null;
            if(dataSource is DataView)
                dv = dataSource as DataView;
            else if(dataSource is DataTable)  
                dv = ((DataTable)dataSource).DefaultView;
            if(dv != null) dataSource = dv;
            if(dataSource is IListSource)
                return ((IListSource)dataSource).GetList();
            return dataSource as IList;
        }
        public static bool ObjectsEqual(object x, object y) {
            // null equals only null; otherwise the result is x's own Equals.
            if(x == null) return y == null;
            return x.Equals(y);
        }
        public object Null {
            get {
                // DataView sources use DBNull.Value as their empty value; all other sources use
                // null.
                if(ListSource is DataView) return System.DBNull.Value;
                return null;
            }
        }
        #region props
        public object DataSource { get { return dataSource; }  }
        public string DisplayMember { get { return displayMember; } }
        public string ValueMember { get { return valueMember; } }
        public int ItemCount {
            get {
                return VisibleCount;
            }
        }
        protected virtual bool UnboundDataExists { get { return false; } }
        #endregion
        #region UnboundData
        protected virtual object GetUnboundData(string propName, int index, object value) {
            return value;
        }
        protected virtual void SetUnboundData(string propName, int index, object value) {
        }
        #endregion
        protected virtual void OnDataSourceChanged() {
            // The filter is saved before rebinding and assigned back afterwards, so it carries
            // over to the new source.
            CriteriaOperator co = FilterCriteria;
            // Binding to null first means the second call always starts from an empty list, even
            // when DataSource is the same object and only the members changed.
            SetListSource(null, null, string.Empty);
            SetListSource(null, DataSource, string.Empty);
            FilterCriteria = co;
            RaiseDataSourceChanged();
        }
        public event ListChangedEventHandler AdapterListChanged;
        public event EventHandler DataSourceChanged;
        protected void RaiseDataSourceChanged() {
            if(DataSourceChanged != null) DataSourceChanged.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnListChanged(object sender, ListChangedEventArgs e) {
            if(AdapterListChanged != null) AdapterListChanged.Invoke(sender, e);
        }
        /// <summary>
        /// Dotted paths such as "Address.City" that are not already columns are requested as
        /// complex columns. The display member is skipped when it equals the value member, and each
        /// dotted entry in usedColumns is checked the same way.
        /// </summary>
        ComplexColumnInfoCollection IDataControllerData2.GetComplexColumns() {
            ComplexColumnInfoCollection result = new ComplexColumnInfoCollection();
            if (ValueMember.Contains(".") && Columns[ValueMember] == null)
                result.Add(ValueMember);
            if (!string.Equals(ValueMember, DisplayMember) && DisplayMember.Contains(".") && Columns[DisplayMember] == null)
                result.Add(DisplayMember);
            if (usedColumns != null) {
                for (int i = 0; i < usedColumns.Length; i++) {
                    var fieldName = usedColumns[i];
                    if (fieldName.Contains(".") && Columns[fieldName] == null)
                        result.Add(fieldName);
                }
            }
            return result;
        }
        bool IDataControllerData2.CanUseFastProperties { get { return true; } }
        void IDataControllerData2.SubstituteFilter(SubstituteFilterEventArgs args) {
        }
        bool IDataControllerData2.HasUserFilter { get { return false; } }
        /// <summary>
        /// Returning null leaves each row's fit result to the controller's own filtering.
        /// </summary>
        bool? IDataControllerData2.IsRowFit(int listSourceRow, bool fit) { return null; }
        PropertyDescriptorCollection IDataControllerData2.PatchPropertyDescriptorCollection(PropertyDescriptorCollection collection) { return collection; }
    }
}
