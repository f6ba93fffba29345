// Stand-in for the DevExpress scheduler appearance and option bases (XtraScheduler: BaseHeaderAppearance, DayViewAppearance,
// WeekViewAppearance, SchedulerNotificationOptions, AppointmentDragDropOptionsBase, the localizable description attribute)
// that 001's view appearances and options derive from. Each appearance collection holds named AppearanceObjects that its
// CreateAppearances makes; an option group resets through ResetCore. Built into DevExpress.WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler
{
    /// <summary>Describes a property by a resource key of the scheduler (its localized texts are not in this tree).</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class SchedulerLocalizableDescriptionAttribute : DescriptionAttribute
    {
        public SchedulerLocalizableDescriptionAttribute(string name) : base(name) { }
    }

    /// <summary>The named appearances of scheduler headers; a derived set adds its own in CreateAppearances.</summary>
    public class BaseHeaderAppearance : IDisposable
    {
        readonly Dictionary<string, AppearanceObject> appearances = new Dictionary<string, AppearanceObject>();
        public BaseHeaderAppearance() { CreateAppearances(); }
        public AppearanceObject HeaderCaption { get; private set; }
        public AppearanceObject HeaderCaptionLine { get; private set; }
        public AppearanceObject Selection { get; private set; }
        protected virtual void CreateAppearances()
        {
            HeaderCaption = CreateAppearance("HeaderCaption");
            HeaderCaptionLine = CreateAppearance("HeaderCaptionLine");
            Selection = CreateAppearance("Selection");
        }
        protected AppearanceObject CreateAppearance(string name)
        {
            AppearanceObject appearance = new AppearanceObject();
            appearances[name] = appearance;
            return appearance;
        }
        public virtual void Dispose()
        {
            foreach (AppearanceObject appearance in appearances.Values) appearance.Dispose();
            appearances.Clear();
        }
    }
    public class DayViewAppearance : BaseViewAppearance
    {
        public AppearanceObject SelectedAllDayArea { get; private set; }
        public AppearanceObject AllDayArea { get; private set; }
        public AppearanceObject TimeRulerLine { get; private set; }
        protected override void CreateAppearances()
        {
            base.CreateAppearances();
            SelectedAllDayArea = CreateAppearance(DevExpress.XtraScheduler.Drawing.DayViewAppearanceNames.SelectedAllDayArea);
            AllDayArea = CreateAppearance(DevExpress.XtraScheduler.Drawing.DayViewAppearanceNames.AllDayArea);
            TimeRulerLine = CreateAppearance(DevExpress.XtraScheduler.Drawing.DayViewAppearanceNames.TimeRulerLine);
        }
    }
    public class WeekViewAppearance : BaseViewAppearance
    {
        public AppearanceObject TodayCellHeaderCaption { get; private set; }
        public AppearanceObject TodayCellHeaderCaptionLine { get; private set; }
        protected override void CreateAppearances()
        {
            base.CreateAppearances();
            TodayCellHeaderCaption = CreateAppearance(DevExpress.XtraScheduler.Drawing.WeekViewAppearanceNames.TodayCellHeaderCaption);
            TodayCellHeaderCaptionLine = CreateAppearance(DevExpress.XtraScheduler.Drawing.WeekViewAppearanceNames.TodayCellHeaderCaptionLine);
        }
    }

    /// <summary>Options that a derived group resets in ResetCore.</summary>
    public class SchedulerNotificationOptions : BaseOptions
    {
        public override void Reset()
        {
            BeginUpdate();
            try { ResetCore(); }
            finally { EndUpdate(); }
        }
        protected internal virtual void ResetCore() { }
    }
    public class AppointmentDragDropOptionsBase : SchedulerNotificationOptions { }
}
