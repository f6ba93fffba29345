/*
 * Holds the appointment drag-and-drop settings, the drag-drop mode and whether auto scroll is on,
 * and shows them in a property grid as one expandable object.
 */
namespace DevExpress.XtraScheduler {
    using System.ComponentModel;
    using DevExpress.Utils.Serializing;

    [
    TypeConverter(typeof(ExpandableObjectConverter))
    ]
    public class AppointmentDragDropOptions : AppointmentDragDropOptionsBase {
        #region Properties

        [
        DefaultValue(DragDropMode.Standard),
        SchedulerLocalizableDescriptionAttribute("AppointmentDragDropOptionsDragDropMode")
        ]
        public DragDropMode DragDropMode {
            get { return dragDropMode; }
            set { dragDropMode = value; }
        }
        [
        DefaultValue(true),
        SchedulerLocalizableDescription("AppointmentDragDropOptionsAutoScrollEnabled")
        ]
        public bool AutoScrollEnabled { get; set; }
        #endregion
        private DragDropMode dragDropMode = DragDropMode.Standard;
        /// <summary>
        /// Restores the base settings first, then puts both properties back to the values their
        /// DefaultValue attributes name, Standard and true, so a property grid treats them as
        /// unchanged.
        /// </summary>
        protected internal override void ResetCore() {
            base.ResetCore();
            AutoScrollEnabled = true;
            this.DragDropMode = DragDropMode.Standard;
        }
    }
}
