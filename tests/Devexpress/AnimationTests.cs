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

            Assert.Equal(0, spline.CalcSpline(0), 1);
            Assert.Equal(87, spline.CalcSpline(300), 1);
            Assert.Equal(100, spline.CalcSpline(1000), 1);
            Assert.InRange(spline.CalcSpline(650), 87.0, 100.0);
        }
    }
}
