/*
 * Checks that ScaleUtils leaves a 10 by 10 size unscaled and reports no large fonts, as on a 96
 * DPI screen.
 */
using System.Drawing;
using DevExpress.Utils;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class ScaleUtilsTests
    {
        [Fact]
        public void AScreenAt96DpiHasNoLargeFonts()
        {
            Assert.Equal(new Size(10, 10), ScaleUtils.GetScaleSize(new Size(10, 10)));
            Assert.False(ScaleUtils.IsLargeFonts);
        }
    }
}
