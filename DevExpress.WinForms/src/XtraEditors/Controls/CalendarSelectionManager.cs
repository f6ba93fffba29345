/*
 * Turns clicks, Shift/Ctrl clicks, drags and header clicks on a calendar control into date ranges
 * in the calendar's selected-range collection. Each change is wrapped in BeginUpdate/EndUpdate on
 * that collection. Ranges go through AdjustRange, which in Outlook style widens multi-week spans
 * to whole weeks. AddSelection keeps the collection free of nested duplicates. Mouse-down records
 * the pressed cell, grid position and visible start date; mouse-move reads them to run a marquee
 * drag, replacing the last dragged range each time, and mouse-up resets that state.
 * SelectionStartCell outlives mouse-up so later Shift clicks keep their anchor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Calendar;
namespace DevExpress.XtraEditors.Controls
{
    public class CalendarSelectionManager
    {
        /// <summary>
        /// Backs ShouldClearSelected; while true, a plain week-number click replaces the selection
        /// instead of adding to it.
        /// </summary>
        private bool shouldClearSelected = true;
        public CalendarSelectionManager(CalendarControlBase calendar)
        {
            Calendar = calendar;
        }
        public CalendarControlBase Calendar { get; private set; }
        public CalendarViewInfoBase ViewInfo
        {
            get { return Calendar.ViewInfo; }
        }
        protected virtual CalendarCellViewInfo GetFirstActiveVisibleCellInfo()
        {
            return ViewInfo.GetFirstActiveVisibleCellInfo();
        }
        /// <summary>
        /// Anchor for Shift selection; set by non-Shift clicks and not reset by Clear, so it
        /// persists between mouse gestures.
        /// </summary>
        protected  CalendarCellViewInfo SelectionStartCell { get; set; }
        /// <summary>
        /// Returns the exclusive end of the period a cell covers in the current view, from the date
        /// at midnight. For example, a month-view cell at 14:30 on the 15th gives midnight of the
        /// 16th, and a year-view cell gives the first of the next month.
        /// </summary>
        protected DateTime GetEndDateTime(DateTime date)
        {
            DateTime value = new DateTime(date.Year, date.Month, date.Day);
            DateTime result = value;
            if (Calendar.View == DateEditCalendarViewType.MonthInfo)
                result = CalendarControlHelper.AddDays(value, 1);
            else if (Calendar.View == DateEditCalendarViewType.YearInfo)
                result = CalendarControlHelper.AddMonths(value, 1);
            else if (Calendar.View == DateEditCalendarViewType.QuarterInfo)
                result = CalendarControlHelper.AddMonths(value, 3);
            else if (Calendar.View == DateEditCalendarViewType.YearsInfo)
                result = CalendarControlHelper.AddYears(value, 1);
            else result = CalendarControlHelper.AddYears(value, 10);
            // If adding the period leaves the date unchanged, the end becomes DateTime.MaxValue so
            // the range stays open-ended instead of empty.
            if (result == value)
                return DateTime.MaxValue;
            return result;
        }
        /// <summary>
        /// Adjusts the range, ignores it if one existing range already covers it, and otherwise
        /// drops existing ranges lying fully inside it before adding it.
        /// </summary>
        public virtual void AddSelection(DateRange range)
        {
            range = AdjustRange(range);
            if (ContainsRange(range))
                return;
            CheckRemoveContainedRange(range);
            Calendar.SelectedRanges.Add(range);
        }
        /// <summary>
        /// Only Simple and OutlookStyle behaviors are mapped; any other behavior keeps the range as
        /// given.
        /// </summary>
        protected virtual DateRange AdjustRange(DateRange range)
        {
            if (Calendar.SelectionBehavior == CalendarSelectionBehavior.Simple)
                return AdjustRangeSimple(range);
            else if (Calendar.SelectionBehavior == CalendarSelectionBehavior.OutlookStyle)
                return AdjustRangeOutlookStyle(range);
            return range;
        }
        /// <summary>
        /// Spans under six days keep their start. A longer forward span moves the start back to its
        /// week's first day. A longer backward span moves it to that week's last day (week start
        /// plus six days). E.g. with weeks from Monday, a ten-day forward span from a Wednesday
        /// starts on that Monday.
        /// </summary>
        protected virtual DateTime AdjustSelectionStart(DateTime start, DateTime end)
        {
            TimeSpan delta = TimeSpan.FromDays(6);
            DayOfWeek firstDayOfWeek = Calendar.FirstDayOfWeek;
            if (end >= start)
            {
                if (((end - start) < delta))
                    return start;
                else
                    return CalendarControlBase.GetStartOfWeekCore(start, firstDayOfWeek);
            }
            if (((start - end) < delta))
                return start;
            else
                return CalendarControlBase.GetStartOfWeekCore(start, firstDayOfWeek) + delta;
        }
        /// <summary>
        /// Spans under seven days keep their end. A longer forward span is pushed to the next week
        /// start unless it already lies on one, giving an exclusive end after the whole week. A
        /// longer backward span is moved back to the start of its own week.
        /// </summary>
        protected virtual DateTime AdjustSelectionEnd(DateTime start, DateTime end)
        {
            TimeSpan delta = TimeSpan.FromDays(7);
            DayOfWeek firstDayOfWeek = Calendar.FirstDayOfWeek;
            if (end >= start)
            {
                if (((end - start) < delta))
                    return end;
                DateTime weekStart = CalendarControlBase.GetStartOfWeekCore(end, firstDayOfWeek);
                if (end != weekStart)
                    return weekStart + delta;
                else
                    return end;
            }
            if (((start - end) < delta))
                return end;
            else
                return CalendarControlBase.GetStartOfWeekCore(end, firstDayOfWeek);
        }
        /// <summary>
        /// Both ends are computed from the original start and end, so each adjustment sees the raw
        /// span rather than the other's result.
        /// </summary>
        protected virtual DateRange AdjustRangeOutlookStyle(DateRange range)
        {
            DateTime start = AdjustSelectionStart(range.StartDate, range.EndDate);
            DateTime end = AdjustSelectionEnd(range.StartDate, range.EndDate);
            return new DateRange(start, end);
        }
        protected virtual DateRange AdjustRangeSimple(DateRange range)
        {
            return range;
        }
        /// <summary>
        /// The index advances only when nothing is removed, because RemoveAt shifts the next item
        /// into slot i.
        /// </summary>
        void CheckRemoveContainedRange(DateRange range)
        {
            for (int i = 0; i < Calendar.SelectedRanges.Count; )
            {
                if (range.Contains(Calendar.SelectedRanges[i]))
                {
                    Calendar.SelectedRanges.BeginUpdate();
                    Calendar.SelectedRanges.RemoveAt(i);
                    Calendar.SelectedRanges.CancelUpdate();
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// Checks containment against each range alone, so a range covered only by two adjacent
        /// ranges together is reported as not contained.
        /// </summary>
        protected internal virtual bool ContainsRange(DateRange range)
        {
            foreach (DateRange item in Calendar.SelectedRanges)
            {
                if (item.Contains(range))
                    return true;
            }
            return false;
        }
        protected internal DateRangeCollection Selection
        {
            get { return Calendar.SelectedRanges; }
        }
        protected bool IsMultiselect
        {
            get { return Calendar.IsMultiselectEnabled(); }
        }
        /// <summary>
        /// The adjusted range last added during the current drag, removed before each new drag step
        /// so the marquee replaces rather than accumulates.
        /// </summary>
        DateRange LastRangeSelectedByMouse { get; set; }
        /// <summary>
        /// Without Ctrl or Shift, or when multiselect is off, the drag range replaces the whole
        /// selection. With a modifier it replaces only the previous drag range and keeps earlier
        /// selections.
        /// </summary>
        public virtual void UpdateSelectionByMouse(DateRange range)
        {
            Calendar.SelectedRanges.BeginUpdate();
            try
            {
                if ((!IsControlKeyPressed && !IsShiftKeyPressed) || !IsMultiselect)
                    Calendar.SelectedRanges.Clear();
                if (LastRangeSelectedByMouse != null)
                    Calendar.SelectedRanges.Remove(LastRangeSelectedByMouse);
                AddSelection(range);
                // Stored in adjusted form so the later Remove call targets the range that
                // AddSelection actually added.
                LastRangeSelectedByMouse = AdjustRange(range);
            }
            finally
            {
                Calendar.SelectedRanges.EndUpdate();
            }
        }
        /// <summary>
        /// Header cells are ignored and a null cell clears the selection. Without multiselect,
        /// clicks only select in the most detailed view. Shift selects from the anchor to the cell.
        /// Otherwise the clicked cell's period is selected, and Ctrl with multiselect toggles it
        /// off if it is already selected.
        /// </summary>
        public virtual void UpdateSelection(CalendarCellViewInfo cell)
        {
            if (cell != null && (cell.IsWeekDayAbbreviation || cell.IsWeekNumber)) return;
            if (cell == null)
            {
                Calendar.SelectedRanges.Clear();
                return;
            }
            bool isMinView = Calendar.View == Calendar.GetMinView();
            if (!IsMultiselect && !isMinView)
                return;
            Calendar.SelectedRanges.BeginUpdate();
            try
            {
                // A Shift click without Ctrl also clears first, so the anchored range replaces
                // previous ranges.
                if (!IsControlKeyPressed || !IsMultiselect)
                    Calendar.SelectedRanges.Clear();
                if (IsShiftKeyPressed && IsMultiselect)
                {
                    // With no earlier click, the first active visible cell serves as the anchor.
                    if (SelectionStartCell == null)
                        SelectionStartCell = GetFirstActiveVisibleCellInfo();
                    if ((SelectionStartCell != null) && (cell != null))
                    {
                        DateTime start;
                        DateTime end;
                        start = SelectionStartCell.Date.Date;
                        end = cell.Date.Date;
                        // The later of the two dates is moved to the end of its period so both the
                        // anchor cell and the clicked cell are fully covered.
                        if (end > start)
                            end = GetEndDateTime(end);
                        else
                            start = GetEndDateTime(start);
                        AddSelection(new DateRange(start, end));
                    }
                }
                else
                {
                    DateRange newRange = new DateRange(cell.Date, GetEndDateTime(cell.Date));
                    if (
                        IsControlKeyPressed
                        && IsMultiselect
                        && Calendar.SelectedRanges.ContainsRange(newRange)
                        )
                    {
                        Calendar.SelectedRanges.RemoveRange(newRange);
                        // Returning inside try still runs the finally block, so the anchor is
                        // updated and EndUpdate is called.
                        return;
                    }
                    AddSelection(newRange);
                }
            }
            finally
            {
                // Shift clicks with multiselect leave the anchor untouched, so consecutive Shift
                // clicks all extend from the same cell.
                if (!IsShiftKeyPressed || !IsMultiselect)
                    SelectionStartCell = cell;
                Calendar.SelectedRanges.EndUpdate();
            }
        }
        protected internal virtual bool IsShiftKeyPressed
        {
            get { return Control.ModifierKeys.HasFlag(Keys.Shift); }
        }
        protected internal virtual bool IsControlKeyPressed
        {
            get { return Control.ModifierKeys.HasFlag(Keys.Control); }
        }
        /// <summary>
        /// Replaces every range with the single adjusted range unless SuppressSetSelection is set;
        /// unlike AddSelection it skips the containment checks.
        /// </summary>
        public virtual void SetSelection(DateRange range)
        {
            if (SuppressSetSelection)
                return;
            Selection.BeginUpdate();
            try
            {
                Selection.Clear();
                range = AdjustRange(range);
                Selection.Add(range);
            }
            finally
            {
                Selection.EndUpdate();
            }
        }
        protected internal bool SuppressSetSelection { get; set; }
        /// <summary>
        /// Mouse-down state consumed by OnMouseMove and CalcEndCell: press location, hit info, grid
        /// position and the calendar start date at that moment.
        /// </summary>
        protected Point DownPoint { get; set; }
        protected CalendarHitInfo DownInfo { get; set; }
        protected Point StartNavigationPoint { get; set; }
        protected DateTime DownStartDateTime { get; set; }
        public bool IsMarqueeSelection { get; private set; }
        /// <summary>
        /// Left-button presses only. Records the pressed cell, its grid position and the visible
        /// start date for later drag steps, and resets the per-drag range. A marquee only begins
        /// once the pointer moves past the threshold.
        /// </summary>
        public virtual void OnMouseDown(MouseEventArgs e)
        {
            if (Calendar.IsDesignMode || Calendar.ReadOnly)
                return;
            if (e.Button != MouseButtons.Left)
                return;
            // Animation stays suppressed while the button is down and is re-enabled in Clear.
            ViewInfo.SuppressStateChangeAnimation = true;
            LastRangeSelectedByMouse = null;
            DownPoint = e.Location;
            DownInfo = Calendar.GetHitInfo(e);
            StartCell = DownInfo.Cell;
            EndCell = DownInfo.Cell;
            DownStartDateTime = Calendar.StartDate;
            StartNavigationPoint = NavigationGrid.GetPosition(DownInfo.Cell);
            if (CanUpdateSelectionOnMouseDown(DownInfo))
                UpdateSelection(DownInfo.Cell);
            IsMarqueeSelection = false;
        }
        /// <summary>
        /// In the most detailed view any cell press selects; in higher views a press selects only
        /// while Ctrl or Shift is held.
        /// </summary>
        protected virtual bool CanUpdateSelectionOnMouseDown(CalendarHitInfo hitInfo)
        {
            if (Calendar.ReadOnly) return false;
            if (!DownInfo.IsInCell) return false;
            if (Calendar.View == Calendar.GetMinView())
                return true;
            if ((IsControlKeyPressed || IsShiftKeyPressed))
                return true;
            return false;
        }
        /// <summary>
        /// Resets drag state but keeps SelectionStartCell, so the Shift anchor survives the
        /// gesture.
        /// </summary>
        public virtual void Clear()
        {
            ViewInfo.SuppressStateChangeAnimation = false;
            DownPoint = Point.Empty;
            StartCell = null;
            EndCell = null;
            LastRangeSelectedByMouse = null;
        }
        public virtual void OnMouseUp(MouseEventArgs e)
        {
            if (Calendar.IsDesignMode || Calendar.ReadOnly)
                return;
            Clear();
        }
        protected Rectangle GetSelectionBounds(Point pt1, Point pt2)
        {
            return new Rectangle(
                Math.Min(pt1.X, pt2.X),
                Math.Min(pt1.Y, pt2.Y),
                Math.Abs(pt1.X - pt2.X),
                Math.Abs(pt1.Y - pt2.Y));
        }
        public CalendarCellViewInfo EndCell { get; private set; }
        public CalendarCellViewInfo StartCell { get; private set; }
        /// <summary>
        /// Without multiselect, dragging just follows the pointer and selects the enabled cell
        /// under it. With multiselect, a marquee spans from the pressed cell to the cell nearest
        /// the pointer. Each step rebuilds the range and replaces the previous drag range.
        /// </summary>
        public virtual void OnMouseMove(MouseEventArgs e)
        {
            if (Calendar.IsDesignMode || Calendar.ReadOnly)
                return;
            if (e.Button != MouseButtons.Left || (DownInfo == null || !DownInfo.IsInCell))
                return;
            if (!Calendar.IsMultiselectEnabled())
            {
                CalendarHitInfo hitInfo = Calendar.GetHitInfo(e.Location);
                if (hitInfo.IsInCell && !hitInfo.Cell.IsDisabled)
                    UpdateSelection(hitInfo.Cell);
                return;
            }
            if (!IsMarqueeSelection && !ShouldStartMarqueeSelection(e.Location))
                return;
            IsMarqueeSelection = true;
            CalendarCellViewInfo startCell = DownInfo.Cell;
            CalendarCellViewInfo endCell = CalcEndCell(e);
            EndCell = endCell;
            if (IsInvalidSelection(startCell, endCell))
                return;
            DateTime start = startCell.Date;
            DateTime end = endCell.Date;
            // When both ends are week numbers, the later one gains six days so its whole week is
            // included; pressing and staying on one week number selects that week.
            if (startCell.IsWeekNumber && endCell.IsWeekNumber)
            {
                if ((startCell == endCell) || start < end)
                    end = CalendarControlHelper.AddDays(end, 6);
                else if ((start > end))
                    start = CalendarControlHelper.AddDays(start, 6);
            }
            DateTime realStart = start < end ? start : end;
            DateTime realEnd = start < end ? end : start;
            realEnd = GetEndDateTime(realEnd);
            // DateTime.MaxValue is kept whole so an open end is not cut back to midnight of the
            // last day.
            var dateOnly = realEnd == DateTime.MaxValue ? realEnd : realEnd.Date;
            DateRange newRange = new DateRange(realStart.Date, dateOnly);
            UpdateSelectionByMouse(newRange);
        }
        /// <summary>
        /// A drag with no end cell is invalid, as is one ending on a weekday header unless it also
        /// started on one.
        /// </summary>
        protected bool IsInvalidSelection(CalendarCellViewInfo startCell, CalendarCellViewInfo endCell)
        {
            if (endCell == null)
                return true;
            return !startCell.IsWeekDayAbbreviation && endCell.IsWeekDayAbbreviation;
        }
        /// <summary>
        /// Three pixels scaled by the skin's DPI factor; at 150% scaling the threshold is 4.5
        /// pixels.
        /// </summary>
        protected double MarqueeSelectionDelta
        {
            get { return 3 * DevExpress.Skins.CommonSkins.GetSkin(ViewInfo.LookAndFeel).DpiScaleFactor; }
        }
        protected virtual bool ShouldStartMarqueeSelection(Point point)
        {
            Point size = new Point(point.X - DownPoint.X, point.Y - DownPoint.Y);
            // Straight-line distance from the press point; a move of 3 by 3 pixels is about 4.24
            // and starts a marquee at 100% scaling.
            return Math.Sqrt(size.X * size.X + size.Y * size.Y) > MarqueeSelectionDelta;
        }
        protected CalendarNavigationGrid NavigationGrid
        {
            get { return ViewInfo.NavigationGrid; }
        }
        /// <summary>
        /// If the pointer is over a cell that cell is used. Otherwise the grid is walked from the
        /// start position toward the pointer, row index first, and the farthest row and column not
        /// yet past the pointer are kept. Zero movement on an axis counts as positive.
        /// </summary>
        protected virtual CalendarCellViewInfo CalcEndCell(MouseEventArgs e)
        {
            CalendarHitInfo hitInfo = Calendar.GetHitInfo(e);
            if (hitInfo.IsInCell) return hitInfo.Cell;
            int dx = Math.Sign(e.Location.X - DownPoint.X);
            int dy = Math.Sign(e.Location.Y - DownPoint.Y);
            if (dx == 0) dx = 1;
            if (dy == 0) dy = 1;
            Point startPoint = CalcStartCell();
            Point endPoint = new Point(-1, -1);
            for (int i = startPoint.X; i >= 0 && i < NavigationGrid.RowCount; i += dy)
            {
                if (NavigationGrid.RowsBounds[i].IsEmpty) continue;
                if (dy < 0)
                {
                    if (NavigationGrid.RowsBounds[i].Bottom < e.Location.Y)
                        break;
                }
                if (dy > 0)
                {
                    if (NavigationGrid.RowsBounds[i].Top > e.Location.Y)
                        break;
                }
                for (int j = startPoint.Y; j >= 0 && j < NavigationGrid.ColumnCount; j += dx)
                {
                    if ((dx < 0) && (NavigationGrid.ColumnBounds[j].Right < e.X))
                        break;
                    if ((dx > 0) && (NavigationGrid.ColumnBounds[j].Left > e.X))
                        break;
                    endPoint = new Point(i, j);
                }
            }
            // Null when no row or column lies on the pointer's side, which IsInvalidSelection
            // treats as invalid.
            if (endPoint.X == -1 || endPoint.Y == -1)
                return null;
            // An empty grid slot is resolved by walking back along the same row toward the start
            // until a real cell is found.
            if (NavigationGrid[endPoint.X, endPoint.Y] == null)
            {
                dx = -dx;
                for (int j = endPoint.Y; j >= 0 && j < NavigationGrid.ColumnCount; j += dx)
                {
                    if (NavigationGrid[endPoint.X, j] != null)
                    {
                        return NavigationGrid[endPoint.X, j];
                    }
                }
            }
            return NavigationGrid[endPoint.X, endPoint.Y];
        }
        /// <summary>
        /// If the calendar scrolled since the press, the pressed column may no longer be shown, so
        /// the walk starts at the first column after scrolling forward and the last column after
        /// scrolling back. A position of -1 means the press had no grid position.
        /// </summary>
        private Point CalcStartCell()
        {
            if (StartNavigationPoint.X != -1 && StartNavigationPoint.Y != -1 && DownStartDateTime != Calendar.StartDate)
            {
                if (DownStartDateTime < Calendar.StartDate)
                    return new Point(StartNavigationPoint.X, 0);
                else if (DownStartDateTime > Calendar.StartDate)
                    return new Point(StartNavigationPoint.X, NavigationGrid.ColumnCount - 1);
            }
            return StartNavigationPoint;
        }
        /// <summary>
        /// Selects every day cell in the clicked header's column, each as its own range, replacing
        /// the selection unless Ctrl or Shift is held.
        /// </summary>
        protected internal virtual void ProcessWeekDayAbbreviationClick(CalendarCellViewInfo cell)
        {
            if (!Calendar.IsMultiselectEnabled())
                return;
            Selection.BeginUpdate();
            try
            {
                if ((!IsControlKeyPressed && !IsShiftKeyPressed) || !IsMultiselect)
                    Selection.Clear();
                foreach (CalendarCellViewInfo item in cell.ViewInfo.DayCells)
                {
                    if (cell.Column == item.Column)
                        AddSelection(new DateRange(item.Date));
                }
            }
            finally
            {
                Selection.EndUpdate();
            }
        }
        protected internal virtual void ProcessDayNumberClick(CalendarCellViewInfo cell, Action<DateTime, bool> setEditDateHandler)
        {
            setEditDateHandler(cell.Date, false);
        }
        protected internal bool ShouldClearSelected
        {
            get { return shouldClearSelected; }
            set { shouldClearSelected = value; }
        }
        /// <summary>
        /// Selects the seven days from the week cell's date, clamped to the calendar's MaxValue; if
        /// the addition leaves the date unchanged the end becomes DateTime.MaxValue before
        /// clamping.
        /// </summary>
        protected internal virtual void ProcessWeekNumberClick(CalendarCellViewInfo cell)
        {
            if (!Calendar.IsMultiselectEnabled())
                return;
            Selection.BeginUpdate();
            try
            {
                if (((!IsControlKeyPressed && !IsShiftKeyPressed) && ShouldClearSelected) || !IsMultiselect)
                    Selection.Clear();
                DateTime end = CalendarControlHelper.AddDays(cell.Date, 7);
                if (end == cell.Date) end = DateTime.MaxValue;
                end = end > Calendar.MaxValue ? Calendar.MaxValue : end;
                AddSelection(new DateRange(cell.Date, end));
            }
            finally
            {
                Selection.EndUpdate();
            }
        }
        protected internal virtual bool CanScrollCalendarOnMouseUp(CalendarHitInfoType hitInfoType)
        {
            return false;
        }
        protected internal virtual void ApplySelectionRestrictions()
        {
        }
    }
}
