/*
 * Exercises DevExpress animation helpers without a window. The spline curve is sampled at its
 * start, at 30% of its time, at its end and at a point in between. A bounds animation is pushed to
 * its last tick, and an animation is removed from a collection by the object it animates.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Animation;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class AnimationTests
    {
        [Fact]
        public void TheEaseOutSplineCoversMostOfTheDistanceByThirtyPercentOfTheTimeAndEndsAtTheEnd()
        {
            var spline = new SplineAnimationHelper();
            spline.Init(0, 100, 1000);

            // The third argument rounds both values to one decimal place, so CalcSpline(300) must
            // round to 87.0.
            Assert.Equal(0, spline.CalcSpline(0), 1);
            Assert.Equal(87, spline.CalcSpline(300), 1);
            Assert.Equal(100, spline.CalcSpline(1000), 1);
            // Between 30% and the end the value has to stay between 87 and 100.
            Assert.InRange(spline.CalcSpline(650), 87.0, 100.0);
        }

        private class Target : ISupportXtraAnimation, IXtraObjectWithBounds
        {
            /// <summary>
            /// No owner control is needed because the tests step the animation by hand.
            /// </summary>
            public Control OwnerControl { get { return null; } }
            public bool CanAnimate { get { return true; } }
            public Rectangle AnimatedBounds { get; set; }
            public void OnEndBoundAnimation(BoundsAnimationInfo anim) { }
        }

        [Fact]
        public void AReversedSplineBoundsAnimationStillEndsAtTheEndBounds()
        {
            var target = new Target();
            var info = new BoundsAnimationInfo(target, target, null, new Rectangle(0, 0, 10, 10), new Rectangle(100, 0, 10, 10), 100, true, true);

            // Setting the current tick to the begin tick plus the tick count puts the animation at
            // its last frame, which FrameStep writes into AnimatedBounds.
            info.CurrentTick = info.BeginTick + info.Ticks;
            info.FrameStep();

            Assert.Equal(new Rectangle(100, 0, 10, 10), target.AnimatedBounds);
        }

        [Fact]
        public void RemovingAnObjectsAnimationsDisposesThem()
        {
            var target = new Target();
            var animations = new AnimationInfoCollection();
            var info = new BoundsAnimationInfo(target, target, null, Rectangle.Empty, new Rectangle(0, 0, 10, 10), 100, false, false);
            animations.Add(info);

            // Removal is by the animated object, and it takes every animation registered for it.
            animations.Remove(target);

            Assert.Equal(0, animations.Count);
            Assert.True(info.IsDisposed);
        }
    }
}
