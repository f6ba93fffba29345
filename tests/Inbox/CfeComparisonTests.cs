/*
 * Checks the two ways sent CFE built from a UCFE export row are compared.
 * CFEConciliationPresenceComparer matches two CFE that differ only in currency, but not two with
 * different numbers. SentCFEConciliation.Equals compares field by field and records each
 * difference in MensajeErrorCsv as "display name;receiver's value;argument's value;FIN".
 */
using Cylarix.UcfeConciliacion;
using Xunit;

namespace UcfeSuite.Tests.Inbox
{
    public class CfeComparisonTests
    {
        private static SentCFEConciliation FromUcfe(string numero, string moneda)
        {
            // The RUT appears in the first column and again as the second argument. The number
            // goes in the fifth column and the currency in the eighth.
            return SentCFEConciliation.GetNewSentCFEFromUcfe(new[] { "219999990019", "", "101", "A", numero, "N", "2024-01-15 10:30:00", moneda,
                "0", "0", "0", "0", "0", "100.00", "0", "0", "22.00", "0", "122.00", "0", "0" }, "219999990019");
        }

        [Fact]
        public void SameSentCfeMatchesAndAFieldDifferenceIsReported()
        {
            var comparer = new CFEConciliationPresenceComparer(false);
            Assert.True(comparer.Equals(FromUcfe("5", "UYU"), FromUcfe("5", "USD")));
            Assert.False(comparer.Equals(FromUcfe("5", "UYU"), FromUcfe("6", "UYU")));

            var same = FromUcfe("5", "UYU");
            Assert.True(same.Equals(FromUcfe("5", "UYU")));
            // A comparison with no difference leaves MensajeErrorCsv null.
            Assert.Null(same.MensajeErrorCsv);

            var other = FromUcfe("5", "UYU");
            Assert.False(other.Equals(FromUcfe("5", "USD")));
            Assert.Contains("Tipo Moneda;UYU;USD;FIN", other.MensajeErrorCsv);
        }

        [Fact]
        public void AFieldLeftEmptyOnOneSideIsReportedAsADifference()
        {
            var sinMoneda = FromUcfe("5", "UYU");
            sinMoneda.Tipo_Moneda = null;

            Assert.False(sinMoneda.Equals(FromUcfe("5", "UYU")));
            // The receiver's null currency prints as nothing between the separators.
            Assert.Contains("Tipo Moneda;;UYU;FIN", sinMoneda.MensajeErrorCsv);
        }
    }
}
