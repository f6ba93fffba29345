// Stand-in for the DevExpress scheduler report view core (XtraScheduler.Reporting: the report view base, the report
// controls bound to a view, time-interval collections, the view painter bases, the cells layout calculator base) that 001's
// Reporting/ReportDayView.cs and Native/CellsLayoutStrategyBase.cs derive from. The report engine that prints views is not rebuilt: a view holds its
// interval counts and appearance, and a related control accepts only the view types it supports. Built into 001_DevExpress.
using System;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler
{
    public class TimeIntervalCollection : DXCollectionBase<TimeInterval> { }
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
    public abstract class ReportViewBase
    {
        BaseViewAppearance appearance;
        protected ReportViewBase()
        {
            VisibleIntervalCount = 1;
            VisibleIntervalColumnCount = 1;
        }
        protected int VisibleIntervalCount { get; set; }
        protected int VisibleIntervalColumnCount { get; set; }
        public BaseViewAppearance Appearance { get { return appearance ?? (appearance = CreateAppearance()); } }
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
    /// <summary>The bounds a control's layout is calculated in.</summary>
    public class ControlLayoutInfo { }
}
