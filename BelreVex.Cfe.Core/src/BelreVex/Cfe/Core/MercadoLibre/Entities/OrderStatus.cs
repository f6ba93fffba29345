/*
 * Keeps order status values as string constants, so code compares against one shared set of
 * literals.
 */
namespace BelreVex.Cfe.Core.MercadoLibre.Entities
{
    /// <summary>
    /// Const values are copied into each calling assembly at compile time, so editing one needs
    /// those callers rebuilt.
    /// </summary>
    public static class OrderStatus
    {
        public const string Confirmed = "confirmed";

        public const string PaymentRequired = "payment_required";

        public const string PaymentInProcess = "payment_in_process";

        public const string PartiallyPaid = "partially_paid";

        public const string Paid = "paid";

        public const string PartiallyRefunded = "partially_refunded";

        public const string PendingCancel = "pending_cancel";

        public const string Cancelled = "cancelled";
    }
}
