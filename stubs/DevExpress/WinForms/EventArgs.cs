// Stand-in for the DevExpress WinForms event-argument and small data classes that 001's delegates and interfaces name
// (gallery, list box, repository, scheduler and scheduler-report events). The controls that raise them are not in this
// tree: each carries only what 001 reads. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.XtraEditors
{
    public class CustomItemDisplayTextEventArgs : EventArgs { }
    public class CustomItemTemplateEventArgs : EventArgs { }
    public class CustomizeTemplatedItemEventArgs : EventArgs { }
    public class RequestContextEventArgs : EventArgs { }
    public class ListBoxDrawItemEventArgs : EventArgs { }
    public class ListBoxFindItemArgs : EventArgs { }
    /// <summary>The place and state of one item of a pick-items container (calendar months, years).</summary>
    public class PickItemInfo { }
    /// <summary>Hands out the items a pick-items container shows.</summary>
    public interface IItemsProvider { }
}
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemChangedEventArgs : EventArgs { }
    public class RepositoryItemCollection : System.Collections.CollectionBase { }
}
namespace DevExpress.XtraEditors.ViewInfo
{
    public class ListBoxControlContextButtonCustomizeEventArgs : EventArgs { }
}
namespace DevExpress.XtraScheduler
{
    public class AppointmentImagesEventArgs : EventArgs { }
    public class AppointmentViewInfoCustomizingEventArgs : EventArgs { }
    public partial class CustomDrawObjectEventArgs : EventArgs { }
    public class CustomDrawTimeRegionEventArgs : CustomDrawObjectEventArgs { }
    /// <summary>A span of time from Start, Duration long.</summary>
    public class TimeInterval
    {
        public TimeInterval(DateTime start, TimeSpan duration) { Start = start; Duration = duration; }
        public DateTime Start { get; private set; }
        public TimeSpan Duration { get; private set; }
        public DateTime End { get { return Start + Duration; } }
    }
    public partial class ResourceBaseCollection : System.Collections.ObjectModel.Collection<Resource> { }
    public class WorkDaysCollection : System.Collections.CollectionBase { }
    /// <summary>The recurrence rule of a time region or appointment (the recurrence engine is not rebuilt).</summary>
    public class RecurrenceInfo { }
}
namespace DevExpress.XtraScheduler.Reporting
{
    public class TextCustomizingEventArgs : EventArgs { }
}
namespace DevExpress.XtraScheduler.Reporting.Native
{
    public class AfterApplyReportControlChangesEventArgs : EventArgs { }
    public class ReportControlStateChangedEventArgs : EventArgs { }
    public class ReportViewControlCancelEventArgs : System.ComponentModel.CancelEventArgs { }
}
namespace DevExpress.XtraScheduler.Drawing
{
    /// <summary>Where an item of a view info was laid out, within which bounds, and whether it was clipped.</summary>
    public class ViewInfoItemLayout
    {
        public ViewInfoItemLayout(Rectangle itemBounds, Rectangle availableBounds, bool wasClipped) { ItemBounds = itemBounds; AvailableBounds = availableBounds; WasClipped = wasClipped; }
        public Rectangle ItemBounds { get; private set; }
        public Rectangle AvailableBounds { get; private set; }
        public bool WasClipped { get; private set; }
    }
}
namespace DevExpress.Skins
{
    public enum SkinColorizationMode { Default, Hue, Hue2, SmartBlending, ColorAndHue, Color2 }
}
