/*
 * Drives the DevExpress context-button classes through a small WinForms control that implements
 * ISupportContextItems, paints with ContextItemCollectionPainter and passes mouse events to a
 * ContextItemCollectionHandler. Tests paint the host into a bitmap and sample pixels to see where
 * a button is drawn, and read the laid-out rectangles from the view info. Other tests check that
 * Clone on options and on item collections keeps opacities, glyph skinning and trackbar ranges and
 * values.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class ContextButtonTests
    {
        // A control showing context buttons, as a control of the library's user does.
        private class Host : Control, ISupportContextItems
        {
            /// <summary>
            /// The view info lays out Items with Options for this control, and the handler works on
            /// that same view info, so layout, painting and hit-testing share one state.
            /// </summary>
            public readonly ContextItemCollection Items = new ContextItemCollection();
            /// <summary>
            /// Animation is off, so a change in visibility shows in the very next paint without a
            /// fade.
            /// </summary>
            public readonly ContextItemCollectionOptions Options = new ContextItemCollectionOptions { AnimationType = ContextAnimationType.None };
            public readonly ContextItemCollectionViewInfo ViewInfo;
            public readonly ContextItemCollectionHandler Handler;
            public Host()
            {
                // Every coordinate in the tests is measured against this 120 by 60 client area.
                Bounds = new Rectangle(0, 0, 120, 60);
                BackColor = Color.White;
                ViewInfo = new ContextItemCollectionViewInfo(Items, Options, this);
                Handler = new ContextItemCollectionHandler(ViewInfo);
            }
            protected override void OnPaint(PaintEventArgs e)
            {
                using (var cache = new GraphicsCache(e.Graphics))
                    new ContextItemCollectionPainter().Draw(new ContextItemCollectionInfoArgs(ViewInfo, cache, ClientRectangle));
            }
            Control ISupportContextItems.Control { get { return this; } }
            /// <summary>
            /// The display, draw and activation bounds are all the whole client area, so items lay
            /// out across the full control and the pointer counts as inside anywhere in it.
            /// </summary>
            Rectangle ISupportContextItems.DisplayBounds { get { return ClientRectangle; } }
            Rectangle ISupportContextItems.DrawBounds { get { return ClientRectangle; } }
            Rectangle ISupportContextItems.ActivationBounds { get { return ClientRectangle; } }
            bool ISupportContextItems.DesignMode { get { return false; } }
            /// <summary>
            /// Redraw requests turn into Invalidate calls, which only take effect on the next
            /// paint.
            /// </summary>
            void ISupportContextItems.Redraw() { Invalidate(); }
            void ISupportContextItems.Redraw(Rectangle rect) { Invalidate(rect); }
            void ISupportContextItems.Update() { Update(); }
            /// <summary>
            /// DrawToBitmap runs the paint code into an off-screen bitmap, so pixels can be read
            /// without showing a form.
            /// </summary>
            public Bitmap Paint()
            {
                var bitmap = new Bitmap(Width, Height);
                DrawToBitmap(bitmap, ClientRectangle);
                return bitmap;
            }
        }

        /// <summary>
        /// A solid 16 by 16 glyph whose colour is easy to spot in a sampled pixel.
        /// </summary>
        private static Bitmap Square(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void AVisibleButtonIsLaidOutInItsPanelPaintedThereAndAClickOnItRaisesItsClick()
        {
            using (var host = new Host())
            {
                // Visible keeps the button drawn without hovering, and TopFar places it at the
                // right end of the top panel.
                var button = new ContextButton { Glyph = Square(Color.Red), Visibility = ContextItemVisibility.Visible, Alignment = ContextItemAlignment.TopFar };
                host.Items.Add(button);
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                using (var bitmap = host.Paint())
                {
                    // Top panel, far end, inside the 5-pixel padding: x 99..114, y 5..20; drawn at the normal opacity.
                    Color glyph = bitmap.GetPixel(106, 12);
                    Assert.True(glyph.R > 200 && glyph.G < 128, glyph.ToString());
                    // A pixel at the near end of the same row stays white, so only the button's
                    // area is painted.
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(10, 12).ToArgb());
                }
                // X is 120 minus the 5-pixel padding minus the 16-pixel glyph: 120 - 5 - 16 = 99.
                Assert.Equal(new Rectangle(99, 5, 16, 16), host.ViewInfo.Items[0].Bounds);

                // The first press and release both land on the button and make a click; the second
                // press starts on it but is released at (10, 40), outside it, so clicks ends at 1.
                host.Handler.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 106, 12, 0));
                host.Handler.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 106, 12, 0));
                host.Handler.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 106, 12, 0));
                host.Handler.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 10, 40, 0));
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void AnAutomaticButtonShowsOnlyWhileThePointerIsOverTheControlAndACaptionIsCenteredAboveTheBottomPanel()
        {
            using (var host = new Host())
            {
                // No Visibility is set, so this button keeps the automatic mode that the test
                // checks: hidden until the pointer is over the control.
                host.Items.Add(new ContextButton { Glyph = Square(Color.Blue), Alignment = ContextItemAlignment.BottomNear });
                host.Items.Add(new ContextButton { Caption = "Ver", Alignment = ContextItemAlignment.Center, Visibility = ContextItemVisibility.Visible });

                // Before any mouse move, the spot where the bottom-near glyph will sit is still
                // white.
                using (var bitmap = host.Paint())
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(12, 47).ToArgb());

                // A move to (60, 30) puts the pointer inside the activation bounds, and the next
                // paint shows the automatic button.
                host.Handler.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 60, 30, 0));
                using (var bitmap = host.Paint())
                {
                    // The bottom-near glyph spans x 5..20 and y 39..54, since 60 - 5 - 16 = 39, so
                    // (12, 47) falls inside it.
                    Color glyph = bitmap.GetPixel(12, 47);
                    Assert.True(glyph.B > 200 && glyph.R < 128, glyph.ToString());
                }
                Rectangle caption = host.ViewInfo.Items[1].Bounds;
                // Centered between the top of the control and the bottom panel (26 pixels high).
                Assert.InRange(caption.X + caption.Width / 2, 59, 61);
                // The space above the bottom panel is 60 - 26 = 34 pixels high, with its middle at
                // 17; horizontally the middle is 120 / 2 = 60, and each range allows one pixel of
                // rounding.
                Assert.InRange(caption.Y + caption.Height / 2, 16, 18);
            }
        }

        [Fact]
        public void ACopyOfTheOptionsKeepsTheirOpacitiesAndGlyphSkinning()
        {
            // Four distinct values let each copied property be checked on its own.
            var options = new ContextItemCollectionOptions { NormalStateOpacity = 0.5f, HoverStateOpacity = 0.9f, DisabledStateOpacity = 0.2f, AllowGlyphSkinning = true };

            ContextItemCollectionOptions copy = options.Clone();

            Assert.Equal(0.5f, copy.NormalStateOpacity);
            Assert.Equal(0.9f, copy.HoverStateOpacity);
            Assert.Equal(0.2f, copy.DisabledStateOpacity);
            Assert.True(copy.AllowGlyphSkinning);
        }

        [Fact]
        public void TheMiddleMarkTurnedOnInANarrowedRangeIsRecenteredAndACopyOfTheItemsKeepsIt()
        {
            var items = new ContextItemCollection();
            var zoom = new TrackBarContextButton { Minimum = 200, Maximum = 400 };
            items.Add(zoom);

            // The default Middle, 100, lies below the narrowed range.
            zoom.AllowUseMiddleValue = true;
            // With the flag on, Middle moves into the narrowed range at its centre: (200 + 400) /
            // 2 = 300.
            Assert.Equal(300, zoom.Middle);

            zoom.Middle = 350;
            // Cloning the collection copies its items, so the first item of the copy must keep
            // both the flag and the Middle of 350 set afterwards.
            var copy = (TrackBarContextButton)((ContextItemCollection)items.Clone())[0];
            Assert.True(copy.AllowUseMiddleValue);
            Assert.Equal(350, copy.Middle);
        }

        [Fact]
        public void ACopyOfATrackBarKeepsAValueAboveTheDefaultMaximum()
        {
            var items = new ContextItemCollection();
            // Object initializers assign in the order written, so Maximum 1000 is in place before
            // Value 800 is set; the copy must also end with 800, above the default maximum.
            items.Add(new TrackBarContextButton { Maximum = 1000, Value = 800 });

            var copy = (TrackBarContextButton)((ContextItemCollection)items.Clone())[0];
            Assert.Equal(800, copy.Value);
        }

        [Fact]
        public void ACopyOfATrackBarKeepsAMinimumAboveTheDefaultMaximum()
        {
            var items = new ContextItemCollection();
            // In the same way, Minimum 600 is set after Maximum 1000, and the copy has to keep 600
            // even though it lies above the default maximum.
            items.Add(new TrackBarContextButton { Maximum = 1000, Minimum = 600 });

            var copy = (TrackBarContextButton)((ContextItemCollection)items.Clone())[0];
            Assert.Equal(600, copy.Minimum);
        }
    }
}
