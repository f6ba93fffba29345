// Stand-in for the Trx framework (Trx.Communication.Channels): written from this project's callers.
using System.Text;
using Trx.Messaging;

namespace Trx.Communication.Channels
{
    /// <summary>
    /// Pairs messages by the values of some of their fields (for ISO 8583, typically 11 and 41);
    /// null for a message that lacks any of them.
    /// </summary>
    public class FieldsMessagesIdentifier : IMessagesIdentifier
    {
        private readonly int[] _fields;

        public FieldsMessagesIdentifier(params int[] fields)
        {
            _fields = fields;
        }

        public object ComputeIdentifier(object message)
        {
            var msg = message as Message;
            if (msg == null)
                return null;
            var key = new StringBuilder();
            foreach (int field in _fields)
            {
                if (!msg.Fields.Contains(field))
                    return null;
                key.Append(msg.Fields[field]).Append('\u0001');
            }
            return key.ToString();
        }
    }
}
