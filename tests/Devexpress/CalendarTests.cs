/*
 * Drives DevExpress CalendarControl on a real form. ClickableCalendar raises mouse down, move and
 * up at pixel points, and its selection manager takes the Ctrl state from a field instead of the
 * keyboard. CreateOnForm sizes, shows and renders the calendar once so ViewInfo holds laid-out
 * cells. DayCell finds a shown day's cell, and PixelAt paints the control to a bitmap to read a
 * colour. After any property change the tests render again through PixelAt before reading
 * ViewInfo, so the cells reflect the change.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.Controls;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class CalendarTests
    {
        private class ClickableCalendar : CalendarControl
        {
            public void ClickAt(Point point)
            {
                // A down and an up at the same point with one click count act as a left click.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            }
            /// <summary>
            /// Read by CtrlSelectionManager in place of the real Ctrl key.
            /// </summary>
            public bool CtrlHeld;
            public void DragFromTo(Point from, params Point[] moves)
            {
                // Moves carry the left button with a click count of zero, as a drag does.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                foreach (var to in moves)
                    OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                // The button is released over the last move point, so at least one move must be
                // given.
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, moves.Last().X, moves.Last().Y, 0));
            }
            /// <summary>
            /// Replaces the default selection manager with one whose Ctrl state the test controls.
            /// </summary>
            protected override CalendarSelectionManager CreateSelectionManager() { return new CtrlSelectionManager(this); }
        }

        private class CtrlSelectionManager : CalendarSelectionManager
        {
            public CtrlSelectionManager(ClickableCalendar calendar) : base(calendar) { }
            protected override bool IsControlKeyPressed { get { return ((ClickableCalendar)Calendar).CtrlHeld; } }
        }

        /// <summary>
        /// The middle of a cell, used as the point for clicks and drags.
        /// </summary>
        private static Point Center(Rectangle cell) { return new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2); }

        private static ClickableCalendar CreateOnForm(Form form, DateTime value, DayOfWeek firstDayOfWeek)
        {
            var calendar = new ClickableCalendar { FirstDayOfWeek = firstDayOfWeek, DateTime = value };
            // CalcBestSize makes the control large enough to lay out every cell.
            calendar.Size = calendar.CalcBestSize();
            form.Controls.Add(calendar);
            form.Show();
            // Rendering once is what fills ViewInfo with cell bounds before any test reads them.
            PixelAt(calendar, Point.Empty);
            return calendar;
        }

        private static CalendarCellViewInfo DayCell(CalendarControl calendar, DateTime date)
        {
            // Only cells of the shown month count, so Single throws if the date is not in that
            // month.
            return calendar.ViewInfo.Calendars[0].DayCells.Single(c => c.Date == date && !c.Inactive);
        }

        private static Color PixelAt(Control control, Point point)
        {
            // The bitmap matches the control's size, so any point inside the control can be read.
            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                return bitmap.GetPixel(point.X, point.Y);
            }
        }

        /// <summary>
        /// Two pixels in from the cell's corner, where the background shows rather than the day's
        /// text.
        /// </summary>
        private static Point Inside(Rectangle cell) { return new Point(cell.X + 2, cell.Y + 2); }

        [Fact]
        public void ACalendarPaintsItsMonthWithTheValueSelectedAndAClickOnADaySelectsThatDay()
        {
            using (var form = new Form())
            {
                var calendar = CreateOnForm(form, new DateTime(2024, 5, 15, 10, 30, 0), DayOfWeek.Monday);
                int commits = 0;
                // Counts commits, so the test can check a single click gives exactly one.
                calendar.DateTimeCommit += (s, e) => commits++;
                Rectangle may15 = DayCell(calendar, new DateTime(2024, 5, 15)).Bounds;
                Rectangle may20 = DayCell(calendar, new DateTime(2024, 5, 20)).Bounds;
                // The day holding the value is painted in the highlight colour; another day is
                // not.
                Assert.Equal(SystemColors.Highlight.ToArgb(), PixelAt(calendar, Inside(may15)).ToArgb());
                Assert.NotEqual(SystemColors.Highlight.ToArgb(), PixelAt(calendar, Inside(may20)).ToArgb());

                calendar.ClickAt(new Point(may20.X + may20.Width / 2, may20.Y + may20.Height / 2));

                // Only the date changes; the 10:30 time of the earlier value is kept.
                Assert.Equal(new DateTime(2024, 5, 20, 10, 30, 0), calendar.DateTime);
                Assert.Equal(1, commits);
                Assert.True(calendar.SelectedRanges.IsDateSelected(new DateTime(2024, 5, 20)));
                Assert.False(calendar.SelectedRanges.IsDateSelected(new DateTime(2024, 5, 15)));
                Assert.Equal(SystemColors.Highlight.ToArgb(), PixelAt(calendar, Inside(may20)).ToArgb());
                Assert.NotEqual(SystemColors.Highlight.ToArgb(), PixelAt(calendar, Inside(may15)).ToArgb());
            }
        }

        [Fact]
        public void AMonthStartsOnTheFirstDayOfTheWeekThatHoldsTheFirstAndShowsSixWeeks()
        {
            using (var form = new Form())
            {
                // 1 June 2024 is a Saturday: with Monday first the grid opens on Monday 27 May.
                var calendar = CreateOnForm(form, new DateTime(2024, 6, 10), DayOfWeek.Monday);
                var cells = calendar.ViewInfo.Calendars[0].DayCells;
                // Monday 27 May belongs to May, so it is inactive.
                Assert.Equal(new DateTime(2024, 5, 27), cells[0].Date);
                Assert.True(cells[0].Inactive);
                // 42 cells make six weeks: 27 May plus 41 days is Sunday 7 July.
                Assert.Equal(42, cells.Count);
                Assert.Equal(new DateTime(2024, 7, 7), cells[41].Date);

                // 1 September 2024 is a Sunday: with Sunday first the 1st itself opens the grid.
                calendar.FirstDayOfWeek = DayOfWeek.Sunday;
                calendar.DateTime = new DateTime(2024, 9, 3);
                // Renders again so ViewInfo follows the new first day and date.
                PixelAt(calendar, Point.Empty);
                Assert.Equal(new DateTime(2024, 9, 1), calendar.ViewInfo.Calendars[0].DayCells[0].Date);
                Assert.False(calendar.ViewInfo.Calendars[0].DayCells[0].Inactive);
            }
        }

        [Fact]
        public void WeekNumbersFollowTheWeekNumberRuleAndAWeekAtTheTurnOfTheYearCountsByItsDecidingDay()
        {
            using (var form = new Form())
            {
                // January 2021 opens on Monday 28 December 2020; 1 January is a Friday.
                var calendar = CreateOnForm(form, new DateTime(2021, 1, 12), DayOfWeek.Monday);
                calendar.ShowWeekNumbers = true;
                calendar.WeekNumberRule = WeekNumberRule.FirstFourDayWeek;
                PixelAt(calendar, Point.Empty);
                var weeks = calendar.ViewInfo.Calendars[0].WeekNumberCells.Select(c => c.Text).ToArray();
                // The opening week, Monday 28 December to Sunday 3 January, has only three days in
                // 2021, so under FirstFourDayWeek it is 2020's week 53 and the next week is 1.
                Assert.Equal(new[] { "53", "1", "2" }, weeks.Take(3).ToArray());

                // January 2008 opens on Monday 31 December 2007, whose week has its Thursday in 2008: week 1.
                calendar.DateTime = new DateTime(2008, 1, 10);
                PixelAt(calendar, Point.Empty);
                // That week holds 1 to 6 January, six days of 2008, so it is week 1.
                Assert.Equal("1", calendar.ViewInfo.Calendars[0].WeekNumberCells[0].Text);
                // Back to January 2021 so the FirstDay rule is checked on the same grid.
                calendar.DateTime = new DateTime(2021, 1, 12);

                calendar.WeekNumberRule = WeekNumberRule.FirstDay;
                PixelAt(calendar, Point.Empty);
                weeks = calendar.ViewInfo.Calendars[0].WeekNumberCells.Select(c => c.Text).ToArray();
                // Under FirstDay the week holding 1 January is week 1, even with only three of its
                // days in 2021.
                Assert.Equal(new[] { "1", "2", "3" }, weeks.Take(3).ToArray());
            }
        }

        [Fact]
        public void TheMonthArrowPagesTheMonthAndHidesOnTheMonthThatHoldsMaxValue()
        {
            using (var form = new Form())
            {
                var calendar = CreateOnForm(form, new DateTime(2024, 5, 15), DayOfWeek.Monday);
                // MaxValue falls in June, one month after the shown May.
                calendar.MaxValue = new DateTime(2024, 6, 20);
                PixelAt(calendar, Point.Empty);
                var header = (CalendarHeaderViewInfo)calendar.ViewInfo.Calendars[0].Header;
                Assert.True(header.ShowMonthIncreaseButton);
                Rectangle arrow = header.MonthIncreaseButton.Bounds;

                // A click on the month arrow pages forward one month.
                calendar.ClickAt(new Point(arrow.X + arrow.Width / 2, arrow.Y + arrow.Height / 2));
                PixelAt(calendar, Point.Empty);

                Assert.Equal(new DateTime(2024, 6, 1), calendar.StartDate);
                // Paging keeps the day of the month: 15 May becomes 15 June, while StartDate moves
                // to the first of June.
                Assert.Equal(new DateTime(2024, 6, 15), calendar.DateTime);
                header = (CalendarHeaderViewInfo)calendar.ViewInfo.Calendars[0].Header;
                // June holds MaxValue, so there is no later month to page to and the arrow is
                // hidden.
                Assert.False(header.ShowMonthIncreaseButton);
                // 21 June is after MaxValue of 20 June, so its cell is disabled.
                Assert.True(DayCell(calendar, new DateTime(2024, 6, 21)).IsDisabled);
            }
        }

        [Fact]
        public void DraggingOverDaysSelectsTheRangeAndOutlookStyleSnapsALongRangeToWholeWeeks()
        {
            using (var form = new Form())
            {
                var calendar = CreateOnForm(form, new DateTime(2024, 5, 15), DayOfWeek.Monday);
                // Multiple mode lets a drag select a range of days rather than one date.
                calendar.SelectionMode = DevExpress.XtraEditors.Repository.CalendarSelectionMode.Multiple;

                calendar.DragFromTo(Center(DayCell(calendar, new DateTime(2024, 5, 6)).Bounds), Center(DayCell(calendar, new DateTime(2024, 5, 8)).Bounds));
                Assert.Single(calendar.SelectedRanges);
                Assert.Equal(new DateTime(2024, 5, 6), calendar.SelectedRanges[0].StartDate);
                // EndDate is exclusive: a drag over 6 to 8 May gives 6 up to 9, three days.
                Assert.Equal(new DateTime(2024, 5, 9), calendar.SelectedRanges[0].EndDate);

                // Wednesday 8 to Wednesday 22 spans two weeks: the range grows to Monday 6 up to Monday 27.
                calendar.SelectionBehavior = CalendarSelectionBehavior.OutlookStyle;
                calendar.DragFromTo(Center(DayCell(calendar, new DateTime(2024, 5, 8)).Bounds), Center(DayCell(calendar, new DateTime(2024, 5, 22)).Bounds));
                Assert.Single(calendar.SelectedRanges);
                // Monday 27 is exclusive, so the range covers three full weeks ending on Sunday
                // 26.
                Assert.Equal(new DateTime(2024, 5, 6), calendar.SelectedRanges[0].StartDate);
                Assert.Equal(new DateTime(2024, 5, 27), calendar.SelectedRanges[0].EndDate);
            }
        }

        [Fact]
        public void ACtrlDragInOutlookStyleShrunkBackBelowAWeekKeepsOnlyTheShrunkRange()
        {
            using (var form = new Form())
            {
                var calendar = CreateOnForm(form, new DateTime(2024, 5, 15), DayOfWeek.Monday);
                calendar.SelectionMode = DevExpress.XtraEditors.Repository.CalendarSelectionMode.Multiple;
                calendar.SelectionBehavior = CalendarSelectionBehavior.OutlookStyle;
                // Ctrl is held for the whole drag.
                calendar.CtrlHeld = true;

                // The drag goes out to 22 May, past a week, then back to 9 May.
                calendar.DragFromTo(Center(DayCell(calendar, new DateTime(2024, 5, 8)).Bounds),
                    Center(DayCell(calendar, new DateTime(2024, 5, 22)).Bounds), Center(DayCell(calendar, new DateTime(2024, 5, 9)).Bounds));

                Assert.Single(calendar.SelectedRanges);
                Assert.Equal(new DateTime(2024, 5, 8), calendar.SelectedRanges[0].StartDate);
                // With the exclusive end, the range kept is 8 and 9 May only, not the week-snapped
                // span reached mid-drag.
                Assert.Equal(new DateTime(2024, 5, 10), calendar.SelectedRanges[0].EndDate);
            }
        }

        [Fact]
        public void AClickInTheYearViewOpensThatMonth()
        {
            using (var form = new Form())
            {
                var calendar = CreateOnForm(form, new DateTime(2024, 5, 15), DayOfWeek.Monday);
                // In the year view the cells stand for months, each dated on its first day.
                calendar.View = DateEditCalendarViewType.YearInfo;
                PixelAt(calendar, Point.Empty);
                var september = calendar.ViewInfo.Calendars[0].DayCells.Single(c => c.Date == new DateTime(2024, 9, 1));
                // Each month cell shows the abbreviated month name from the calendar's DateFormat.
                Assert.Equal(calendar.DateFormat.GetAbbreviatedMonthName(9), september.Text);

                calendar.ClickAt(new Point(september.Bounds.X + september.Bounds.Width / 2, september.Bounds.Y + september.Bounds.Height / 2));

                // A click on a month returns to the month view starting on that month's first day.
                Assert.Equal(DateEditCalendarViewType.MonthInfo, calendar.View);
                Assert.Equal(new DateTime(2024, 9, 1), calendar.StartDate);
            }
        }
    }
}
