// Stand-in for the DevExpress scheduler report view core (XtraScheduler.Reporting: the report view base, the report
// controls bound to a view, time-interval collections, the view painter bases, the cells layout calculator base and the
// layout info it fills) that 001's
// Reporting/ReportDayView.cs and Native/CellsLayoutStrategyBase.cs derive from. The report engine that prints views is not rebuilt: a view holds its
// interval counts and appearance, and a related control accepts only the view types it supports. Built into DevExpress.WinForms.
using System;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler
{
    public class TimeIntervalCollection : DXCollectionBase<TimeInterval>
    {
        /// <summary>The span from the earliest start to the latest end of the intervals (null when empty).</summary>
        public TimeInterval Interval
        {
            get
            {
                if (Count == 0) return null;
                DateTime start = DateTime.MaxValue, end = DateTime.MinValue;
                foreach (TimeInterval interval in this)
                {
                    if (interval.Start < start) start = interval.Start;
                    if (interval.End > end) end = interval.End;
                }
                return new TimeInterval(start, end - start);
            }
        }
    }
    public class DayIntervalCollection : TimeIntervalCollection { }
}
namespace DevExpress.XtraScheduler.Drawing
{
    /// <summary>Paints a scheduler view (the painting engine is not rebuilt).</summary>
    public class ViewPainter { }
    public class DayViewPainterFlat : ViewPainter
    {
        public DayViewPainterFlat(bool isRightToLeft) { IsRightToLeft = isRightToLeft; }
        public bool IsRightToLeft { get; private set; }
    }
}
namespace DevExpress.XtraScheduler.Reporting
{
    /// <summary>A view a scheduler report prints: how many intervals it shows, in how many columns, and its appearance.</summary>
    public abstract class ReportViewBase : System.ComponentModel.ISupportInitialize
    {
        int initCount;
        public bool IsInitializing { get { return initCount > 0; } }
        void System.ComponentModel.ISupportInitialize.BeginInit() { initCount++; }
        void System.ComponentModel.ISupportInitialize.EndInit() { initCount--; }
        /// <summary>How many resources a page shows side by side.</summary>
        public int VisibleResourceCount { get; set; } = 1;
        public SchedulerGroupType GroupType { get; set; }
        BaseViewAppearance appearance;
        protected ReportViewBase()
        {
            VisibleIntervalCount = 1;
            VisibleIntervalColumnCount = 1;
        }
        protected int VisibleIntervalCount { get; set; }
        protected int VisibleIntervalColumnCount { get; set; }
        public BaseViewAppearance Appearance { get { return appearance ?? (appearance = CreateAppearance()); } }
        /// <summary>The adapter that hands this view the scheduler's data.</summary>
        public SchedulerPrintAdapter SchedulerAdapter { get; set; }
        protected abstract BaseViewAppearance CreateAppearance();
        protected internal abstract TimeIntervalCollection CreateTimeIntervalCollection();
        protected internal abstract TimeIntervalFormatType GetDefaultTimeIntervalFormatType();
        protected internal abstract global::DevExpress.XtraScheduler.Drawing.ViewPainter CreateViewPainter();
        protected internal abstract TimeIntervalCollection CreateFakeTimeIntervalsCore(DateTime date);
    }
    /// <summary>A report control that prints a view; it takes only a view of the types it supports.</summary>
    public abstract class ReportRelatedControlBase : ReportViewControlBase
    {
        ReportViewBase view;
        protected ReportRelatedControlBase() { }
        protected ReportRelatedControlBase(ReportViewBase view) { View = view; }
        public ReportViewBase View
        {
            get { return view; }
            set
            {
                if (value != null && !Array.Exists(SupportedViewTypes, type => type.IsInstanceOfType(value)))
                    throw new ArgumentException(string.Format("{0} does not print a {1}.", GetType().Name, value.GetType().Name), "value");
                view = value;
            }
        }
        protected internal abstract Type[] SupportedViewTypes { get; }
    }
}
namespace DevExpress.XtraScheduler.Reporting.Native
{
    /// <summary>Lays a time-cells control's cells out (the report layout engine is not rebuilt).</summary>
    public abstract class CellsLayoutCalculatorBase { }
    /// <summary>What a control's layout is calculated for (its bounds, the interval and the resources it prints) and the cell containers it gets.</summary>
    public class ControlLayoutInfo
    {
        public ControlLayoutInfo(System.Drawing.Rectangle bounds, TimeInterval interval, params Resource[] resources)
        {
            Bounds = bounds;
            Interval = interval;
            Resources = resources;
            CellContainers = new global::DevExpress.XtraScheduler.Drawing.SchedulerViewCellContainerCollection();
        }
        public System.Drawing.Rectangle Bounds { get; private set; }
        public TimeInterval Interval { get; private set; }
        public Resource[] Resources { get; private set; }
        public global::DevExpress.XtraScheduler.Drawing.SchedulerViewCellContainerCollection CellContainers { get; private set; }
    }
}
