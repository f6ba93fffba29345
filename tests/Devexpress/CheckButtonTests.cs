/*
 * Checks two rules of grouped check buttons. Within one GroupIndex, checking a button unchecks its
 * peers, leaves other groups alone and paints it differently from an unchecked peer. A group also
 * refuses to become all-unchecked unless AllowAllUnchecked is set. Each test puts its buttons in a
 * disposable Form so they share a parent container.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class CheckButtonTests
    {
        [Fact]
        public void CheckingAGroupedButtonUnchecksTheOthersAndPaintsItPressed()
        {
            using (var form = new Form())
            {
                var first = new CheckButton { Text = "Uno", GroupIndex = 1, Checked = true, Bounds = new Rectangle(0, 0, 80, 24) };
                var second = new CheckButton { Text = "Dos", GroupIndex = 1, Bounds = new Rectangle(90, 0, 80, 24) };
                var other = new CheckButton { Text = "Tres", GroupIndex = 2, Checked = true, Bounds = new Rectangle(180, 0, 80, 24) };
                form.Controls.AddRange(new Control[] { first, second, other });

                // Setting Checked on the second button is the only change made; the first button
                // must be cleared by the group, while the button in group 2 keeps its check.
                second.Checked = true;

                Assert.False(first.Checked);
                Assert.True(other.Checked);
                using (var up = new Bitmap(80, 24))
                using (var down = new Bitmap(80, 24))
                {
                    first.DrawToBitmap(up, new Rectangle(0, 0, 80, 24));
                    second.DrawToBitmap(down, new Rectangle(0, 0, 80, 24));
                    // Point (5,5) lies inside the face of both 80x24 buttons, so a pressed and an
                    // unpressed rendering must differ there.
                    Assert.NotEqual(up.GetPixel(5, 5), down.GetPixel(5, 5));
                }
            }
        }

        [Fact]
        public void AGroupKeepsOneButtonCheckedUnlessAllUncheckedIsAllowed()
        {
            using (var form = new Form())
            {
                var only = new CheckButton { GroupIndex = 1, Checked = true };
                form.Controls.Add(only);

                // As the only checked member of group 1, the button rejects being unchecked.
                only.Checked = false;
                Assert.True(only.Checked);

                // Once all-unchecked is allowed, the same assignment takes effect.
                only.AllowAllUnchecked = true;
                only.Checked = false;
                Assert.False(only.Checked);
            }
        }
    }
}
