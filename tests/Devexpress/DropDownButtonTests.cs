/*
 * Tests the split drop-down button and the popup menu it opens. One test paints a button and
 * probes pixels and hit-testing to show that the arrow part sits only at the right end, and that
 * switching DropDownArrowStyle to Show removes that separate part. Another drives simulated mouse
 * input through a subclass to show that a press on the arrow raises ArrowButtonClick and asks to
 * show the drop-down, instead of raising Click. DXPopupMenuTests checks that a click is reported
 * to the root menu even after the item moves into a submenu.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class DropDownButtonTests
    {
        /// <summary>
        /// Subclass only to reach the protected mouse handlers; a down followed by an up at the
        /// same point forms one left click.
        /// </summary>
        private class PressableDropDownButton : DropDownButton
        {
            public void ClickAt(Point point)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            }
        }

        [Fact]
        public void ASplitButtonPaintsItsArrowPartAtTheFarSideAndOnlyThatPartIsTheArrow()
        {
            using (var form = new Form())
            {
                var button = new DropDownButton { Text = "Acciones", DropDownControl = new DXPopupMenu(), Bounds = new Rectangle(0, 0, 120, 26) };
                form.Controls.Add(button);
                using (var bitmap = new Bitmap(120, 26))
                {
                    button.DrawToBitmap(bitmap, new Rectangle(0, 0, 120, 26));
                    // On a 120-wide button, (5,5) is on the main face and (112,13) is on the arrow
                    // part near the right edge, so their colours differ.
                    Assert.NotEqual(bitmap.GetPixel(5, 5), bitmap.GetPixel(112, 13));
                }
                // Hit-testing agrees with the painting: the far-right point is in the arrow part
                // and a point at x 20 is not.
                Assert.True(button.IsArrowButtonContainsPoint(new Point(112, 13)));
                Assert.False(button.IsArrowButtonContainsPoint(new Point(20, 13)));

                // With the arrow style set to Show, the button is repainted before hit-testing
                // again, and the far-right point no longer counts as a separate arrow part.
                button.DropDownArrowStyle = DropDownArrowStyle.Show;
                using (var bitmap = new Bitmap(120, 26))
                    button.DrawToBitmap(bitmap, new Rectangle(0, 0, 120, 26));
                Assert.False(button.IsArrowButtonContainsPoint(new Point(112, 13)));
            }
        }

        [Fact]
        public void ClickingTheArrowRaisesArrowButtonClickAndAsksToShowTheDropDown()
        {
            using (var form = new Form())
            {
                var button = new PressableDropDownButton { Text = "Acciones", DropDownControl = new DXPopupMenu(), Bounds = new Rectangle(0, 0, 120, 26) };
                form.Controls.Add(button);
                // The form is shown so the button is live on screen before the simulated mouse
                // input.
                form.Show();
                int arrowClicks = 0, asked = 0, clicks = 0;
                button.ArrowButtonClick += (s, e) => arrowClicks++;
                button.Click += (s, e) => clicks++;
                // Refusing the request through Allow keeps the drop-down closed, which IsOpened
                // confirms below.
                button.ShowDropDownControl += (s, e) => { asked++; e.Allow = false; };

                button.ClickAt(new Point(112, 13));
                Assert.Equal(1, arrowClicks);
                Assert.Equal(1, asked);
                // A press on the arrow part does not count as a plain Click.
                Assert.Equal(0, clicks);
                Assert.False(button.IsOpened);
            }
        }
    }

    public class DXPopupMenuTests
    {
        [Fact]
        public void AClickedItemIsReportedToItsMenuAlsoFromASubmenuItWasMovedTo()
        {
            var menu = new DXPopupMenu();
            var sub = new DXSubMenuItem("Más");
            var item = new DXMenuItem("Abrir");
            menu.Items.Add(item);
            menu.Items.Add(sub);
            DXMenuItem reported = null;
            menu.ItemClick += (s, e) => reported = e.Item;

            item.GenerateClickEvent();
            Assert.Same(item, reported);

            // Move takes the item out of the root collection and into the submenu's, leaving only
            // the submenu in the root.
            sub.Items.Move(item);
            Assert.Same(sub.Items, item.Collection);
            Assert.Equal(1, menu.Items.Count);
            reported = null;
            // The item now sits in the submenu, yet the root menu's ItemClick still receives it.
            item.GenerateClickEvent();
            Assert.Same(item, reported);
        }
    }
}
