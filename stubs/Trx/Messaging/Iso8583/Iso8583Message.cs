// Stand-in for the Trx framework (Trx.Messaging.Iso8583): written from this project's callers.
using System;

namespace Trx.Messaging.Iso8583
{
    /// <summary>
    /// An ISO 8583 message: a message type identifier and numbered fields (1 to 128).
    /// </summary>
    public class Iso8583Message : Message
    {
        public Iso8583Message()
        {
        }

        public Iso8583Message(int messageTypeIdentifier)
        {
            MessageTypeIdentifier = messageTypeIdentifier;
        }

        public int MessageTypeIdentifier { get; set; }

        /// <summary>True when the function digit (the third one) of the type is even, as in 0200 or 0800.</summary>
        private bool IsRequest()
        {
            return (MessageTypeIdentifier / 10) % 2 == 0;
        }

        /// <summary>
        /// Turns a request type into its response type by the ISO 8583 rule: 0200 becomes 0210,
        /// 0800 becomes 0810.
        /// </summary>
        public void SetResponseMessageTypeIdentifier()
        {
            if (!IsRequest())
                throw new InvalidOperationException(string.Format(
                    "The message type identifier {0:0000} is not a request.", MessageTypeIdentifier));
            MessageTypeIdentifier += 10;
        }

        protected override string Header()
        {
            return "MTI " + MessageTypeIdentifier.ToString("0000");
        }
    }
}
