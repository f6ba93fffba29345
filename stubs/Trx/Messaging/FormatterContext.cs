// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
using Trx.Buffer;

namespace Trx.Messaging
{
    /// <summary>
    /// Where a message is being formatted to.
    /// </summary>
    public class FormatterContext
    {
        public FormatterContext(IBuffer buffer)
        {
            Buffer = buffer;
        }

        public IBuffer Buffer { get; private set; }

        public Message CurrentMessage { get; set; }
    }

    /// <summary>
    /// Where a message is being parsed from, and the length of the field value being read.
    /// </summary>
    public class ParserContext
    {
        public ParserContext(IBuffer buffer)
        {
            Buffer = buffer;
        }

        public IBuffer Buffer { get; private set; }

        public Message CurrentMessage { get; set; }

        /// <summary>Length of the value of the field being parsed, as read by its length manager.</summary>
        public int DecodedLength { get; set; }
    }
}
