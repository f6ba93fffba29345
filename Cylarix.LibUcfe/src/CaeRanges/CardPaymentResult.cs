/*
 * Holds whether a card payment reply succeeded, plus its message text.
 */
namespace CaeRanges
{
    internal class CardPaymentResult
    {
        public bool Ok { get; set; }

        public string Mensaje { get; set; }
    }
}
