/*
 * Checks two scheduler pieces by their visible behaviour. The first is a time region's change
 * notifications, including what happens when its resource-id collection is replaced. The second is
 * how the coordinate converter mirrors rectangles and points for right-to-left layout. Each test
 * builds its own objects, so the tests share no state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class SchedulerTests
    {
        [Fact]
        public void ATimeRegionTellsEachChangeOnceAndFollowsOnlyItsCurrentResourceIds()
        {
            var region = new TimeRegion();
            // Every PropertyChanged name is recorded in order, so the list exposes both duplicate
            // and missing notifications.
            var changes = new List<string>();
            ((INotifyPropertyChanged)region).PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            var start = new DateTime(2026, 12, 14, 9, 0, 0);
            region.Start = start;
            // Assigning the same value again must raise nothing: a list holding only "Start"
            // proves the repeat was ignored.
            region.Start = start;
            Assert.Equal(new[] { "Start" }, changes);

            // The default collection is cast to its concrete type so Add can be called on it; a
            // change inside it must surface as a ResourceIds notification on the region.
            var first = (ResourceIdCollection)region.ResourceIds;
            first.Add(1);
            Assert.Equal("ResourceIds", changes[changes.Count - 1]);

            var second = new ResourceIdCollection();
            region.ResourceIds = second;
            int count = changes.Count;
            // Once replaced, the old collection is no longer followed, so adding to it leaves the
            // count unchanged; the new collection raises exactly one more notification.
            first.Add(2);
            Assert.Equal(count, changes.Count);
            second.Add(3);
            Assert.Equal(count + 1, changes.Count);
        }

        [Fact]
        public void RightToLeftMirrorsAboutTheOwnersCenterAndLeftToRightKeepsTheCoordinates()
        {
            var owner = new Rectangle(10, 0, 100, 50);
            var item = new Rectangle(20, 5, 30, 10);

            var rtl = SchedulerCoordConverter.CreateCoordConverter(true);
            // The X is mirrored about the owner as owner.Left + owner.Right - item.Right = 10 +
            // 110 - 50 = 70, while Y and size stay the same; a point mirrors as 10 + 110 - 30 =
            // 90.
            Assert.Equal(new Rectangle(70, 5, 30, 10), rtl.Transform(owner, item));
            Assert.Equal(new Point(90, 7), rtl.Transform(owner, new Point(30, 7)));

            var ltr = SchedulerCoordConverter.CreateCoordConverter(false);
            Assert.Equal(item, ltr.Transform(owner, item));
        }
    }
}
