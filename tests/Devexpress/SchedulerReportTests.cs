/*
 * Tests how scheduler reports are built into documents, laid out, printed, split across pages and
 * exported. Report tests call CreateDocument and read the resulting bands or the Detail band's
 * controls through DetailRows and the generic Control helper. Layout tests feed a
 * ControlLayoutInfo to a layout strategy and inspect the cell containers it fills. Pagination
 * tests ask split controller bricks where a page may end, and the export test renders a split
 * brick through HTML and RTF table providers. The data are small fixed intervals and resources, so
 * expected bounds can be worked out by hand.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using DevExpress.Utils.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.XtraScheduler.Reporting.Native;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class SchedulerReportTests
    {
        /// <summary>
        /// Row index of each detail band, in document order; other band kinds are skipped.
        /// </summary>
        static int[] DetailRows(XtraSchedulerReport report)
        {
            return report.Document.Bands.Where(b => b.Kind == DocumentBandKind.Detail).Select(b => b.RowIndex).ToArray();
        }

        [Fact]
        public void TheDocumentBuilderBuildsOneDetailBandPerPrintedDayBetweenThePageAndMarginBands()
        {
            // A three-day interval yields detail rows 0, 1 and 2, and the first and last bands are
            // the top and bottom margins.
            var report = new XtraSchedulerPredefinedReportBase { SchedulerAdapter = new SchedulerPrintAdapter { TimeInterval = new TimeInterval(new DateTime(2026, 12, 14), TimeSpan.FromDays(3)) } };
            report.CreateDocument();

            Assert.Equal(new[] { 0, 1, 2 }, DetailRows(report));
            Assert.Equal(DocumentBandKind.TopMargin, report.Document.Bands.First().Kind);
            Assert.Equal(DocumentBandKind.BottomMargin, report.Document.Bands.Last().Kind);
        }

        [Fact]
        public void ADetailCountCapsTheRowsAndAReportWithoutAnIntervalPrintsOneRow()
        {
            var report = new XtraSchedulerPredefinedReportBase { SchedulerAdapter = new SchedulerPrintAdapter { TimeInterval = new TimeInterval(new DateTime(2026, 12, 14), TimeSpan.FromDays(5)) } };
            // DetailCount caps a five-day interval at two rows.
            report.ReportPrintOptions.DetailCount = 2;
            report.CreateDocument();
            Assert.Equal(new[] { 0, 1 }, DetailRows(report));

            // An adapter with no interval set still produces one detail row.
            var empty = new XtraSchedulerPredefinedReportBase { SchedulerAdapter = new SchedulerPrintAdapter() };
            empty.CreateDocument();
            Assert.Equal(new[] { 0 }, DetailRows(empty));
        }
    
        [Fact]
        public void ATimelineLaysOutOneRowOfDayCellsPerResourceAtLeastTallEnoughForTheMoreButton()
        {
            // A 300x20 area, three days and two resources: one container per resource, and each
            // day cell is 300 / 3 = 100 wide. The second resource's row starts at y 10, half of
            // 20, yet its cells are 18 high, the minimum the test name ties to the more button.
            var info = new ControlLayoutInfo(new Rectangle(0, 0, 300, 20), new TimeInterval(new DateTime(2026, 12, 14), TimeSpan.FromDays(3)), new ResourceBase(1, "Ana"), new ResourceBase(2, "Luis"));
            new TimelineCellsLayoutStrategy(new TimelineCells()).CalculateLayout(info);

            Assert.Equal(2, info.CellContainers.Count);
            var second = info.CellContainers[1];
            // The container ends three days after the start, at midnight, so its third cell starts
            // two days after the start.
            Assert.Equal(new DateTime(2026, 12, 17), second.Interval.End);
            Assert.Equal(new[] { new Rectangle(0, 10, 100, 18), new Rectangle(100, 10, 100, 18), new Rectangle(200, 10, 100, 18) }, second.Cells.Select(c => c.Bounds).ToArray());
            Assert.Equal(new DateTime(2026, 12, 16), second.Cells[2].Interval.Start);
        }

        [Fact]
        public void AHorizontalWeekLaysOutWholeWeeksOfSevenDaysFromTheWeekOfTheIntervalsStart()
        {
            // The culture is forced to en-US so weeks start on Sunday, and the old one is restored
            // in finally so other tests keep theirs.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // A 700x500 area for a 31-day month gives five week rows of seven days. Each cell
                // is 700 / 7 = 100 wide and 500 / 5 = 100 high, so the last cell sits at (600,
                // 400).
                var info = new ControlLayoutInfo(new Rectangle(0, 0, 700, 500), new TimeInterval(new DateTime(2026, 12, 1), TimeSpan.FromDays(31)));
                new HorizontalWeekLayoutStrategy(new HorizontalWeek()).CalculateLayout(info);

                Assert.Equal(5, info.CellContainers.Count);
                Assert.All(info.CellContainers, c => Assert.Equal(7, c.Cells.Count));
                // The first cell is the Sunday on or before the interval start, and the last week
                // runs past the month's end to a Saturday.
                Assert.Equal(new DateTime(2026, 11, 29), info.CellContainers[0].Cells[0].Interval.Start);
                Assert.Equal(new DateTime(2027, 1, 2), info.CellContainers[4].Cells[6].Interval.Start);
                Assert.Equal(new Rectangle(600, 400, 100, 100), info.CellContainers[4].Cells[6].Bounds);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void APrintedTimelineFillsEachResourcesCellsWithItsSchemaUnlessACustomDrawHandlesThem()
        {
            // The control's one color schema has a red cell colour; the second resource below
            // brings its own blue colour.
            var control = new TimelineCells { View = new ReportDayView() };
            control.ColorSchemas.Add(new SchedulerColorSchema { Cell = Color.Red });
            // Cells of the second printed day are marked handled, so the print leaves them
            // unpainted.
            control.CustomDrawTimeCell += (s, e) => e.Handled = ((SchedulerViewCellBase)e.ObjectInfo).Interval.Start.Day == 15;
            // A 200x100 area for two days and two resources gives 100x50 cells, with the first
            // resource's row on top.
            var info = new ControlLayoutInfo(new Rectangle(0, 0, 200, 100), new TimeInterval(new DateTime(2026, 12, 14), TimeSpan.FromDays(2)), new ResourceBase(1, "Ana"), new ResourceBase(2, "Luis") { Color = Color.Blue });
            new TimelineCellsLayoutStrategy(control).CalculateLayout(info);

            using (var bitmap = new Bitmap(200, 100))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                using (var cache = new GraphicsCache(graphics))
                {
                    graphics.Clear(Color.White);
                    new TimeCellsControlPrintInfo(control) { CellContainers = info.CellContainers }.Print(cache);
                }
                // (50,25) is the first resource's first-day cell, filled from the schema. (50,75)
                // is the second resource's, filled with its own colour. (150,25) is a handled
                // second-day cell left white, and (50,49) lies on the line between the rows.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 25).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(50, 75).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, 25).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(50, 49).ToArgb());
            }
        }
    
        static AppointmentPanelBrick Appointment(float top, float height)
        {
            return new AppointmentPanelBrick(null) { Rect = new RectangleF(0, top, 50, height) };
        }

        [Fact]
        public void APageEndsAtTheLowestSplitPointAboveItsBottomAndAppointmentEdgesAddSplitPoints()
        {
            var control = new TimelineCells();
            // Split points 100 and 200 are offsets from the top of rect, so at rect top 300 they
            // fall at 400 and 500.
            var brick = new VerticalSplitControllerBrick(new SplitPoints { 100, 200 }, control);
            brick.Bricks.Add(Appointment(120, 30));
            var page = new RectangleF(0, 0, 500, 480);
            var rect = new RectangleF(0, 300, 500, 400);

            // Page bottom 480: 400 is the last point not past it, since 500 is lower. With
            // SeparableByAppointment the appointment at 120 to 150 adds 420 and 450, so the page
            // ends at 450.
            Assert.Equal(400f, brick.ValidatePageBottom(page, false, rect, null));
            control.SeparableByAppointment = true;
            Assert.Equal(450f, brick.ValidatePageBottom(page, false, rect, null));
            Assert.Equal(400f, brick.ValidatePageBottom(new RectangleF(0, 0, 500, 350), false, rect, null));

            var unsplit = new VerticalSplitControllerBrick(new SplitPoints(), control);
            // With no split points the page bottom of 480 is returned unchanged.
            Assert.Equal(480f, unsplit.ValidatePageBottom(page, false, rect, null));
        }

        [Fact]
        public void APageEndsAtTheLowestSplitPointAboveItsBottomAlsoWhenTheFirstPointLiesBelowIt()
        {
            var brick = new VerticalSplitControllerBrick(new SplitPoints { 300, 100, 150 }, new TimelineCells());
            // The points are unsorted and the first, 300, lies below the 200 bottom; of the
            // others, 150 is the last one not past it.
            Assert.Equal(150f, brick.ValidatePageBottom(new RectangleF(0, 0, 500, 200), false, new RectangleF(0, 0, 500, 400), null));
        }

        [Fact]
        public void ResourceHeadersSplitAtTheTimeCellsAppointmentEdgesMovedByTheirExtraHeight()
        {
            var cells = new TimelineCells();
            cells.SplitController = new VerticalSplitControllerBrick(new SplitPoints(), cells) { Rect = new RectangleF(0, 20, 400, 280) };
            cells.SplitController.Bricks.Add(Appointment(60, 40));
            var headers = new VerticalResourceHeaders { TimeCells = cells, SeparableByAppointment = true };
            headers.SplitController = new VerticalResourceHeadersSplitControllerBrick(new SplitPoints { 50 }, headers) { Rect = new RectangleF(0, 0, 100, 300) };

            // The time cells start 20 below the headers, so the appointment edges 60 and 100
            // become 80 and 120. Together with the header point 50, the last point not past the
            // 200 bottom is 120.
            Assert.Equal(120f, headers.SplitController.ValidatePageBottom(new RectangleF(0, 0, 500, 200), false, headers.SplitController.Rect, null));
        }

        [Fact]
        public void AnExportedSplitPanelFillsAnHtmlCellWithItsImageInsideTheBordersAndAnRtfCellWithTheWholePanel()
        {
            var report = new XtraSchedulerReport { PageColor = Color.Yellow };
            var control = new TimelineCells { Report = report };
            // A 2-pixel border on every side of the panel.
            var brick = new VerticalSplitControllerBrick(new SplitPoints(), control) { BorderWidth = 2, Sides = BorderSide.All };
            brick.Bricks.Add(new VisualBrick { BackColor = Color.Blue, Rect = new RectangleF(75, 75, 75, 75) });
            var bounds = new RectangleF(0, 0, 100, 50);

            var html = new TableExportProvider(new ExportContext(report.PrintingSystem), TableExportFormat.Html);
            html.ExportBrick(brick, bounds);
            ExportedCell cell = html.Cells.Single();
            var image = (Bitmap)cell.Image.Image;
            // For HTML the image is the 100x50 cell minus 2 pixels of border on each side, 96x46,
            // placed at the cell origin. The unpainted corner takes the report's yellow page
            // colour, the blue child shows at (30,30), and the cell reuses the brick's style.
            Assert.Equal(new Size(96, 46), image.Size);
            Assert.Equal(new Rectangle(0, 0, 96, 46), cell.ImageBounds);
            Assert.Equal(Color.Yellow.ToArgb(), image.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(30, 30).ToArgb());
            Assert.Same(brick.Style, cell.Style);

            var rtf = new TableExportProvider(new ExportContext(report.PrintingSystem), TableExportFormat.Rtf);
            rtf.ExportBrick(brick, bounds);
            // For RTF the image covers the whole 100x50 panel: the border shows black at the
            // corner and the inside is white, not the page colour.
            var whole = (Bitmap)rtf.Cells.Single().Image.Image;
            Assert.Equal(new Size(100, 50), whole.Size);
            Assert.Equal(Color.Black.ToArgb(), whole.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), whole.GetPixel(10, 10).ToArgb());
        }
    
        /// <summary>
        /// The only control of type T in the Detail band; Single throws if there is none or more
        /// than one.
        /// </summary>
        static T Control<T>(XtraSchedulerReport report)
        {
            return report.Detail.Controls.OfType<T>().Single();
        }

        [Fact]
        public void TheMonthlyStylePinsTheCalendarRightAndStretchesTheWeeksUnderTheHeadersAgainWhenThePageTurns()
        {
            var report = new XtraSchedulerReportMonthlyStyle { SchedulerAdapter = new SchedulerPrintAdapter() };
            report.CreateDocument();

            // In portrait the calendar sits at x 292, and the weeks grid lies below the headers at
            // (8,208), 634x684, inside a 900-high detail band.
            Assert.Equal(292f, Control<CalendarControl>(report).LocationFloat.X);
            var weeks = Control<HorizontalWeek>(report);
            Assert.Equal(new PointF(8, 208), new PointF(weeks.LocationFloat.X, weeks.LocationFloat.Y));
            Assert.Equal(new SizeF(634, 684), weeks.SizeF);
            Assert.Equal(900f, report.Detail.HeightF);

            // Turning the page to landscape without a second CreateDocument moves the calendar
            // right by 250 to 542. The grid grows 250 wider and 250 shorter, to 884x434.
            report.PrintingSystem.PageSettings.Landscape = true;
            Assert.Equal(542f, Control<CalendarControl>(report).LocationFloat.X);
            Assert.Equal(new SizeF(884, 434), weeks.SizeF);
        }

        [Fact]
        public void TheTrifoldStyleSplitsThePageIntoDayWeekAndMonthPanelsUnderTheResourceLine()
        {
            var report = new XtraSchedulerReportTrifoldStyle { SchedulerAdapter = new SchedulerPrintAdapter() };
            report.CreateDocument();

            // Three panels 216 apart, at x 8, 224 and 440, all at y 52 below the resource line,
            // which is 634 wide and 35 high.
            Assert.Equal(new[] { 8f, 224f, 440f }, report.Detail.Controls.OfType<TimeIntervalInfo>().Select(c => c.LocationFloat.X).ToArray());
            Assert.All(report.Detail.Controls.OfType<TimeIntervalInfo>(), c => Assert.Equal(52f, c.LocationFloat.Y));
            Assert.Equal(new SizeF(634, 35), Control<ResourceInfo>(report).SizeF);
        }
    }
}
