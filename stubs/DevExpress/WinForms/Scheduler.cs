// Stand-in for the DevExpress scheduler core and view-info classes (DevExpress.XtraScheduler.Core and the scheduler
// control) that 001's scheduler contracts name in their signatures. The scheduler engine, its views and its report
// controls are not in this tree and are not rebuilt: each class here carries only what 001 calls. Built into DevExpress.WinForms.
using System;

namespace DevExpress.XtraScheduler
{
    /// <summary>A scheduled appointment of the scheduler storage.</summary>
    public interface Appointment { }
    /// <summary>A resource (person, room) that appointments are planned for.</summary>
    public partial interface Resource { }
    public class AppointmentDisplayTextEventArgs : EventArgs { }
    public delegate void AppointmentDisplayTextEventHandler(object sender, AppointmentDisplayTextEventArgs e);
    /// <summary>The ids of the resources an object belongs to; tells each change of its items.</summary>
    public class ResourceIdCollection : System.Collections.ObjectModel.Collection<object>
    {
        public event DevExpress.Utils.CollectionChangedEventHandler<object> CollectionChanged;
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(DevExpress.Utils.CollectionChangedAction.Add, item); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(DevExpress.Utils.CollectionChangedAction.Changed, item); }
        protected override void RemoveItem(int index) { object item = this[index]; base.RemoveItem(index); OnChanged(DevExpress.Utils.CollectionChangedAction.Remove, item); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(DevExpress.Utils.CollectionChangedAction.Clear, null); }
        void OnChanged(DevExpress.Utils.CollectionChangedAction action, object item)
        {
            if (CollectionChanged != null) CollectionChanged(this, new DevExpress.Utils.CollectionChangedEventArgs<object>(action, item));
        }
    }
}
namespace DevExpress.XtraScheduler.Native
{
    public static class RectUtils
    {
        /// <summary>The rectangle spanned by two opposite corners, in whichever order they come.</summary>
        public static System.Drawing.Rectangle CreateRectangle(System.Drawing.Point corner1, System.Drawing.Point corner2)
        {
            return System.Drawing.Rectangle.FromLTRB(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y), Math.Max(corner1.X, corner2.X), Math.Max(corner1.Y, corner2.Y));
        }
    }
}
namespace DevExpress.XtraScheduler.Drawing
{
    public partial class AppointmentViewInfo { }
    public partial class SchedulerHeader { }
    public class DayHeader : SchedulerHeader { }
    public class DayOfWeekHeader : SchedulerHeader { }
    public class TimeScaleHeader : SchedulerHeader { }
    public class SchedulerHeaderPainter { }
}
namespace DevExpress.XtraScheduler.Reporting
{
    /// <summary>A scheduler report control that shows a view (the report engine is not rebuilt).</summary>
    public class ReportViewControlBase : global::DevExpress.XtraReports.UI.XRControl
    {
        public ReportViewControlBase() { BackColor = System.Drawing.Color.Transparent; }
        public System.Drawing.Color BackColor { get; set; }
        /// <summary>Whether a page may end only between appointments.</summary>
        public bool SeparableByAppointment { get; set; }
        /// <summary>The brick the control was printed into, which tells where its pages may end.</summary>
        public global::DevExpress.XtraScheduler.Reporting.Native.VerticalSplitControllerBrick SplitController { get; set; }
    }
}
namespace DevExpress.XtraScheduler.Reporting.Native
{
    /// <summary>The resources a report iterates over, cached per print pass.</summary>
    public class ResourceDataCache { }
    /// <summary>The time intervals a report iterates over, cached per print pass.</summary>
    public class TimeIntervalDataCache { }
}
namespace DevExpress.XtraEditors.Controls
{
    public class ConvertEditValueEventArgs : EventArgs { }
    public class CustomWeekNumberEventArgs : EventArgs { }
}
namespace DevExpress.XtraScheduler
{
    /// <summary>Converts times between the scheduler's time zones (the time-zone engine is not rebuilt).</summary>
    public class TimeZoneHelper { }
}
namespace DevExpress.XtraScheduler.Services
{
    public interface ITimeRulerFormatStringService { }
}
namespace DevExpress.XtraScheduler.Services.Internal
{
    public class HeaderCaptionFormatProviderBase { }
}
