// Stand-in for the Trx framework (Trx.Messaging.Errors): written from this project's callers,
// which send the code of an error as a three-digit response code.
namespace Trx.Messaging.Errors
{
    public enum MessageErrors
    {
        /// <summary>Processing failed for a reason the message does not explain: ISO 8583's "system malfunction".</summary>
        UnexpectedError = 96
    }
}
