using System;
using Xunit;

namespace UcfeSuite.Tests.Srv
{
    public class FormsTests
    {
        /// <summary>
        /// The test-data form's mail and Azure choices are hidden strings (StringTable), which this
        /// source does not hold: building the form stops there.
        /// </summary>
        [Fact]
        public void TestDataCollectionFormStopsAtItsHiddenChoices()
        {
            var ex = Assert.Throws<ArgumentNullException>(() => new Ucfe.TestDataCollectionForm());
            Assert.Contains("InitializeComponent", ex.StackTrace);
        }
    }
}
