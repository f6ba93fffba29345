/*
 * Tests scheduler painting and layout helpers at a low level, each test building only the objects
 * it needs and checking pixels, bounds or counts. Small nested subclasses open protected members:
 * StatusPainter exposes Draw, PanelGraphics exposes AddBrick, DayView exposes fake-interval
 * creation, and Navigator records its controller during Init. Painting goes through a
 * GraphicsCache over a Graphics on a bitmap, and both are disposed before any pixel is read.
 * Covered areas are status strips, tile layer heights, resource category selection, tab layout and
 * hit-testing, grouping of printed appointment bricks, the report day view, predefined report page
 * settings and the date navigator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Internal.Implementations;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraScheduler.Printing.Native;
using DevExpress.XtraScheduler.Reporting;
using DevExpress.XtraScheduler.Reporting.Native;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class SchedulerDrawingTests
    {
        /// <summary>
        /// Paint only forwards to the protected Draw; the false passed to the base constructor is
        /// the painter's one flag.
        /// </summary>
        class StatusPainter : AppointmentStatusPainter
        {
            public StatusPainter() : base(false) { }
            public void Paint(GraphicsCache cache, AppointmentViewInfoStatusItem item) { Draw(cache, item); }
        }

        /// <summary>
        /// Paints one 20x20 status item: a white background status spanning two hours and a blue
        /// foreground of the given duration from the same start, both with black borders. The
        /// caller owns the returned bitmap and must dispose it.
        /// </summary>
        static Bitmap PaintStatus(TimeSpan duration, ViewInfoItemAlignment alignment)
        {
            var background = new AppointmentStatusViewInfo(new TimeInterval(new DateTime(2026, 12, 14, 9, 0, 0), TimeSpan.FromHours(2)), Brushes.White) { Bounds = new Rectangle(0, 0, 20, 20), BorderColor = Color.Black };
            var foreground = new AppointmentStatusViewInfo(new TimeInterval(new DateTime(2026, 12, 14, 9, 0, 0), duration), Brushes.Blue) { Bounds = new Rectangle(0, 0, 20, 20), BorderColor = Color.Black };
            var bitmap = new Bitmap(20, 20);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(graphics))
                new StatusPainter().Paint(cache, new AppointmentViewInfoStatusItem(background, foreground, alignment));
            return bitmap;
        }

        [Fact]
        public void AStatusOverTimeFillsItsStripAndAMomentaryStatusOnlyATriangleBothWithABorder()
        {
            using (var strip = PaintStatus(TimeSpan.FromHours(1), ViewInfoItemAlignment.Left))
            {
                // With a one-hour foreground, both sampled interior points are blue, and the left
                // and bottom edges carry the black border.
                Assert.Equal(Color.Blue.ToArgb(), strip.GetPixel(4, 15).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), strip.GetPixel(15, 4).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), strip.GetPixel(0, 10).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), strip.GetPixel(10, 19).ToArgb());
            }
            // A zero duration draws only a triangle: the upper-right point is blue while the
            // lower-left one keeps the white background.
            using (var triangle = PaintStatus(TimeSpan.Zero, ViewInfoItemAlignment.Left))
            {
                Assert.Equal(Color.Blue.ToArgb(), triangle.GetPixel(15, 4).ToArgb());
                Assert.Equal(Color.White.ToArgb(), triangle.GetPixel(4, 15).ToArgb());
            }
        }

        [Fact]
        public void TileLayersTakeTheirContentHeightWithinWhatShrinkAndGrowAllow()
        {
            var layers = new CellsLayerInfos();
            var low = new CellsLayerInfo(0, 0, new VisuallyContinuousCellsInfo(null, null)) { ContentHeight = 30 };
            var high = new CellsLayerInfo(0, 0, new VisuallyContinuousCellsInfo(null, null)) { ContentHeight = 80 };
            layers.Add(low);
            layers.Add(high);
            var calculator = new TileCellLayersHeightCalculator();

            // Content heights are 30 and 80 against a limit of 50. First flag off and second on:
            // 30 is raised to 50 and 80 is kept. Flags reversed: 30 is kept and 80 is cut to 50.
            // Both on: each layer gets its own content height.
            calculator.CalculateLayersHeight(layers, false, true, 50);
            Assert.Equal(new[] { 50, 80 }, new[] { low.ActualHeight, high.ActualHeight });
            calculator.CalculateLayersHeight(layers, true, false, 50);
            Assert.Equal(new[] { 30, 50 }, new[] { low.ActualHeight, high.ActualHeight });
            calculator.CalculateLayersHeight(layers, true, true, 50);
            Assert.Equal(new[] { 30, 80 }, new[] { low.ActualHeight, high.ActualHeight });
        }

        [Fact]
        public void AResourceCategoryKeepsItsSelectionOnAResourceItHolds()
        {
            var first = new ResourceBase(1, "Sala 1");
            var second = new ResourceBase(2, "Sala 2");
            var category = new ResourceCategory(new Resource[] { first, second });
            var changes = new List<string>();
            ((INotifyPropertyChanged)category).PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // A new category selects its first resource.
            Assert.Same(first, category.SelectedResource);

            // A resource the category does not hold is ignored, with no notification; the change
            // list below holds only the one from selecting second.
            category.SelectedResource = new ResourceBase(3, "Sala 3");
            Assert.Same(first, category.SelectedResource);
            category.SelectedResource = second;
            Assert.Equal(new[] { "SelectedResource" }, changes);

            // Removing the selected resource moves the selection back to the first one, and the
            // last notification names Resources.
            category.Resources.Remove(second);
            Assert.Same(first, category.SelectedResource);
            Assert.Equal("Resources", changes[changes.Count - 1]);
        }

        [Fact]
        public void AResourceCategoryThatLosesItsOnlyResourceHasNoSelection()
        {
            var only = new ResourceBase(1, "Sala 1");
            var category = new ResourceCategory(new Resource[] { only });
            Assert.Same(only, category.SelectedResource);

            // With no resources left, the selection becomes null instead of keeping the removed
            // resource.
            category.Resources.Remove(only);
            Assert.Null(category.SelectedResource);
        }

        [Fact]
        public void ATabAreaLaysItsTabsOutByCaptionAndTellsWhichTabAPointHits()
        {
            var appearance = new BaseHeaderAppearance();
            var options = new SchedulerResourceHeaderOptions();
            var first = new SchedulerHeaderTab(appearance, options) { Caption = "Sala 1" };
            var second = new SchedulerHeaderTab(appearance, options) { Caption = "Sala grande 2" };
            // Both tabs share one appearance and one options object; the area is 400 wide and 24
            // high.
            var area = new TabArea(appearance) { Bounds = new Rectangle(0, 0, 400, 24) };
            area.HeaderTabs.Add(first);
            area.HeaderTabs.Add(second);
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var cache = new GraphicsCache(graphics))
                area.CalcLayout(cache, area.CalculateHeaderPreliminaryLayout(cache, new SchedulerHeaderPainter()));

            // Tabs sit edge to edge, the longer caption gets the wider tab, and together they
            // leave part of the 400-pixel area free.
            Assert.Equal(first.Bounds.Right, second.Bounds.Left);
            Assert.True(first.Bounds.Width > 10 && first.Bounds.Width < second.Bounds.Width);
            Assert.True(second.Bounds.Right < 400);
            // A point two pixels inside the second tab hits that tab as a TabHeader.
            var hit = area.CalculateHitInfo(new Point(second.Bounds.Left + 2, 10), SchedulerHitInfo.None);
            Assert.Equal(SchedulerHitTest.TabHeader, hit.HitTest);
            Assert.Same(second, hit.HitObject);
            // A point inside the area but past the last tab hits the area itself, while a point
            // below the 24-pixel height returns the passed-in default object unchanged.
            Assert.Equal(SchedulerHitTest.TabArea, area.CalculateHitInfo(new Point(390, 10), SchedulerHitInfo.None).HitTest);
            Assert.Same(SchedulerHitInfo.None, area.CalculateHitInfo(new Point(390, 40), SchedulerHitInfo.None));
        }

        /// <summary>
        /// A brick that carries the appointment view info it draws; bricks sharing one ViewInfo
        /// belong to one appointment.
        /// </summary>
        class AppointmentBrick : Brick, ISchedulerBrick
        {
            public AppointmentViewInfo ViewInfo { get; set; }
        }
        class PanelGraphics : PanelBrickGraphics
        {
            /// <summary>
            /// Each instance gets a new printing system; a null panel is rejected with
            /// ArgumentNullException, as the test checks first.
            /// </summary>
            public PanelGraphics(PanelBrick panel) : base(new PrintingSystemBase(), panel) { }
            public void Add(Brick brick) { AddBrick(brick); }
        }

        [Fact]
        public void PrintedBricksOfOneAppointmentGoIntoOnePanelPlacedAtTheirOuterBrick()
        {
            Assert.Throws<ArgumentNullException>(() => new PanelGraphics(null));
            var panel = new PanelBrick();
            var graphics = new PanelGraphics(panel) { Modifier = BrickModifier.Detail };
            var meeting = new AppointmentViewInfo();
            var text = new AppointmentBrick { ViewInfo = meeting, Rect = new RectangleF(10, 20, 30, 10) };
            var frame = new AppointmentBrick { ViewInfo = meeting, Rect = new RectangleF(5, 15, 40, 30) };
            var header = new Brick { Rect = new RectangleF(0, 0, 100, 10) };
            // Added as text, header, frame, then a brick of another appointment, so grouping must
            // look past the unrelated header between text and frame.
            graphics.Add(text);
            graphics.Add(header);
            graphics.Add(frame);
            graphics.Add(new AppointmentBrick { ViewInfo = new AppointmentViewInfo() });

            // Three top-level entries: the group for the first appointment at index 0, where its
            // first brick arrived, the header at index 1, and a third one for the last brick.
            Assert.Equal(3, panel.Bricks.Count);
            Assert.Same(header, panel.Bricks[1]);
            var appointment = Assert.IsType<AppointmentPanelBrick>(panel.Bricks[0]);
            Assert.Equal(new Brick[] { text, frame }, appointment.Bricks);
            // Each added brick takes the Detail modifier set on the graphics.
            Assert.Equal(BrickModifier.Detail, text.Modifier);
            // The group takes the outer frame's rectangle (5,15,40,30), and its bricks become
            // relative to it: the text at (10,20) moves to (5,5) and the frame to the origin.
            Assert.Equal(new RectangleF(5, 15, 40, 30), appointment.GetBounds());
            Assert.Equal(new PointF(5, 5), text.Location);
            Assert.Equal(PointF.Empty, frame.Location);
        }

        class DayView : ReportDayView
        {
            /// <summary>
            /// Exposes the protected CreateFakeTimeIntervalsCore.
            /// </summary>
            public TimeIntervalCollection FakeIntervals(DateTime date) { return CreateFakeTimeIntervalsCore(date); }
        }
        class DayCells : DayViewControlBase
        {
            public DayCells(ReportDayView view) : base(view) { }
        }

        [Fact]
        public void AReportDayViewShowsItsVisibleDaysFromTheDayItIsGivenInADayControl()
        {
            var view = new DayView { VisibleDayCount = 3 };
            // The time of day is dropped: the single interval starts at midnight of the given day
            // and spans VisibleDayCount days, here three.
            var intervals = view.FakeIntervals(new DateTime(2026, 12, 14, 15, 30, 0));
            var interval = Assert.Single(intervals);
            Assert.Equal(new DateTime(2026, 12, 14), interval.Start);
            Assert.Equal(TimeSpan.FromDays(3), interval.Duration);
            Assert.IsType<ReportDayViewAppearance>(view.Appearance);
            // The control base keeps the view it was built with.
            Assert.Same(view, new DayCells(view).View);
        }

        [Fact]
        public void APredefinedReportTakesThePageSetOnItsPrintingSystemUntilItIsDisposed()
        {
            var report = new XtraSchedulerPredefinedReportBase();
            // Settings are changed on the printing system, not on the report, and the report's
            // properties follow them.
            var page = report.PrintingSystem.PageSettings;
            page.PaperKind = PaperKind.A4;
            page.Margins = new DXMargins(20, 30, 40, 50);
            page.Landscape = true;
            Assert.Equal(PaperKind.A4, report.PaperKind);
            // DXMargins takes left, right, top and bottom, so the right margin is the second
            // argument, 30.
            Assert.Equal(30, report.Margins.Right);
            Assert.True(report.Landscape);

            // After disposal the report stops following page changes and keeps the last value it
            // had.
            report.Dispose();
            page.Landscape = false;
            Assert.True(report.Landscape);
        }

        class Navigator : DateNavigatorBase
        {
            /// <summary>
            /// Captured inside Init to show that the controller already exists at that point, not
            /// only after construction.
            /// </summary>
            public DateNavigatorControllerBase ControllerAtInit;
            /// <summary>
            /// Overridden so the test can check that the navigator holds the controller type
            /// created here.
            /// </summary>
            protected override DateNavigatorControllerBase CreateController() { return new NavigatorController(); }
            protected override void Init()
            {
                base.Init();
                ControllerAtInit = Controller;
            }
        }
        class NavigatorController : DateNavigatorControllerBase { }

        [Fact]
        public void ADateNavigatorHasItsControllerWhenItInitializesAndPaintsItsMonth()
        {
            using (var navigator = new Navigator { Size = new Size(230, 170) })
            using (var bitmap = new Bitmap(230, 170))
            {
                Assert.IsType<NavigatorController>(navigator.ControllerAtInit);
                navigator.DrawToBitmap(bitmap, new Rectangle(0, 0, 230, 170));
                var colors = new HashSet<int>();
                // Samples every third pixel; more than two distinct colours shows that a month was
                // drawn and not an empty or border-only area.
                for (int x = 0; x < 230; x += 3)
                    for (int y = 0; y < 170; y += 3)
                        colors.Add(bitmap.GetPixel(x, y).ToArgb());
                Assert.True(colors.Count > 2);
            }
        }
    }
}
