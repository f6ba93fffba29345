// Stand-in for the DevExpress scheduler cell and painting core (XtraScheduler: cells and cell containers, the cell and
// timeline painters, the appointment painter, the appointments layout result, the time cells report control base with
// its custom-draw hooks, the group type, appointment display options and time-of-day interval) that 001's Reporting
// time-cells layout, painters and report styles build on. Cells are plain boxes: a painter
// fills each cell with its container's colour (the control's background without one) and outlines it; skins and
// appointment content are not rebuilt. Built into DevExpress.WinForms.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler.Drawing
{
    /// <summary>A cell of a view: a resource over an interval, at Bounds.</summary>
    public class SchedulerViewCellBase
    {
        public Rectangle Bounds { get; set; }
        public TimeInterval Interval { get; set; }
        public Resource Resource { get; set; }
    }
    /// <summary>A run of cells of one resource over one interval, painted with the resource's colour schema.</summary>
    public class SchedulerViewCellContainer
    {
        public SchedulerViewCellContainer() { Cells = new SchedulerViewCellBaseCollection(); }
        public Resource Resource { get; set; }
        public TimeInterval Interval { get; set; }
        public SchedulerColorSchema ColorSchema { get; set; }
        public Rectangle Bounds { get; set; }
        public SchedulerViewCellBaseCollection Cells { get; private set; }
    }
    public class SchedulerViewCellContainerCollection : DXCollection<SchedulerViewCellContainer>
    {
        public void AddRange(SchedulerViewCellContainerCollection items)
        {
            foreach (SchedulerViewCellContainer item in items) Add(item);
        }
    }
    /// <summary>Paints the cells of a container: each cell goes to the custom-draw hook first, and is filled and outlined unless handled there.</summary>
    public class ViewPainterBase
    {
        public ViewPainterBase(bool isRightToLeft) { IsRightToLeft = isRightToLeft; }
        public bool IsRightToLeft { get; private set; }
        public virtual void DrawCells(GraphicsCache cache, SchedulerViewCellContainer container, ISupportCustomDraw customDrawProvider)
        {
            Color color = container.ColorSchema != null ? container.ColorSchema.Cell : customDrawProvider.BackgroundColor;
            foreach (SchedulerViewCellBase cell in container.Cells)
            {
                SchedulerViewCellBase current = cell;
                DefaultDrawDelegate drawDefault = () => DrawCell(cache, current, color);
                CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(cell, cell.Bounds, drawDefault);
                customDrawProvider.RaiseCustomDrawTimeCell(e);
                if (!e.Handled) drawDefault();
            }
        }
        protected virtual void DrawCell(GraphicsCache cache, SchedulerViewCellBase cell, Color color)
        {
            cache.FillRectangle(color, cell.Bounds);
            cache.DrawRectangle(new Rectangle(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width - 1, cell.Bounds.Height - 1), System.Windows.Forms.ControlPaint.Dark(color));
        }
    }
    /// <summary>Paints a timeline: its cells and the line under the whole container.</summary>
    public class TimelinePainter : ViewPainterBase
    {
        public TimelinePainter(bool isRightToLeft) : base(isRightToLeft) { }
        public virtual void Draw(GraphicsCache cache, SchedulerViewCellContainer container, ISupportCustomDraw customDrawProvider)
        {
            DrawCells(cache, container, customDrawProvider);
            Rectangle r = container.Bounds;
            cache.DrawLine(new Point(r.Left, r.Bottom - 1), new Point(r.Right - 1, r.Bottom - 1), Color.Black, 1);
        }
    }
    /// <summary>Paints appointments as boxes in their colour, and keeps BottomPadding free under them in a cell.</summary>
    public class AppointmentPainter
    {
        public AppointmentPainter(bool isRightToLeft) { IsRightToLeft = isRightToLeft; }
        public bool IsRightToLeft { get; private set; }
        public virtual int BottomPadding { get { return 2; } }
        public virtual void DrawAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo)
        {
            cache.FillRectangle(viewInfo.BackColor, viewInfo.Bounds);
            cache.DrawRectangle(new Rectangle(viewInfo.Bounds.X, viewInfo.Bounds.Y, viewInfo.Bounds.Width - 1, viewInfo.Bounds.Height - 1), Color.Black);
        }
    }
    public partial class AppointmentViewInfo
    {
        public Rectangle Bounds { get; set; }
        public Color BackColor { get; set; }
    }
    /// <summary>The appointment view infos a layout placed.</summary>
    public class AppointmentsLayoutResult
    {
        public AppointmentsLayoutResult() { AppointmentViewInfos = new System.Collections.Generic.List<AppointmentViewInfo>(); }
        public System.Collections.Generic.List<AppointmentViewInfo> AppointmentViewInfos { get; private set; }
        public void Merge(AppointmentsLayoutResult other) { AppointmentViewInfos.AddRange(other.AppointmentViewInfos); }
    }
}
namespace DevExpress.XtraScheduler.Reporting
{
    /// <summary>A report control that shows time cells: painted by its painter, its custom-draw hooks raised as its events.</summary>
    public abstract class TimeCellsControlBase : ReportRelatedControlBase, ISupportCustomDraw
    {
        TimeCellsControlPainter painter;
        protected TimeCellsControlBase()
        {
            BackgroundColor = Color.White;
            ColorSchemas = new SchedulerColorSchemaCollection();
        }
        /// <summary>The colour schemas of the resources the cells are printed for.</summary>
        public SchedulerColorSchemaCollection ColorSchemas { get; private set; }
        public TimeCellsControlPainter Painter { get { return painter ?? (painter = CreatePainter()); } }
        protected internal abstract TimeCellsControlPainter CreatePainter();
        public Color BackgroundColor { get; set; }
        public event CustomDrawObjectEventHandler CustomDrawTimeCell;
        public event CustomDrawObjectEventHandler CustomDrawAppointment;
        void ISupportCustomDraw.RaiseCustomDrawTimeCell(CustomDrawObjectEventArgs e) { if (CustomDrawTimeCell != null) CustomDrawTimeCell(this, e); }
        void ISupportCustomDraw.RaiseCustomDrawAppointment(CustomDrawObjectEventArgs e) { if (CustomDrawAppointment != null) CustomDrawAppointment(this, e); }
        // A report's time cells show none of these elements, so nothing handles them.
        void ISupportCustomDraw.RaiseCustomDrawDayViewAllDayArea(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawResourceHeader(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawGroupSeparator(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawDayHeader(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawWeekViewTopLeftCorner(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawDayOfWeekHeader(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawDayViewTimeRuler(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawTimeIndicator(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawAppointmentBackground(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawDependency(CustomDrawObjectEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawTimeRegion(CustomDrawTimeRegionEventArgs e) { }
        void ISupportCustomDraw.RaiseCustomDrawTabHeader(CustomDrawObjectEventArgs e) { }
    }
}
namespace DevExpress.XtraScheduler
{
    public enum SchedulerGroupType { None, Date, Resource }
    public enum AppointmentTimeVisibility { Auto, Always, Never }
    /// <summary>Whether appointments show their start and end times.</summary>
    public class AppointmentDisplayOptions
    {
        public AppointmentTimeVisibility StartTimeVisibility { get; set; }
        public AppointmentTimeVisibility EndTimeVisibility { get; set; }
    }
    /// <summary>A span of the day, from Start to End after midnight.</summary>
    public class TimeOfDayInterval
    {
        public static readonly TimeOfDayInterval Day = new TimeOfDayInterval(TimeSpan.Zero, TimeSpan.FromDays(1));
        public TimeOfDayInterval(TimeSpan start, TimeSpan end) { Start = start; End = end; }
        public TimeSpan Start { get; private set; }
        public TimeSpan End { get; private set; }
    }
}
