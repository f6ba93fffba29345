/*
 * Builds a message type 210 request that carries only the trace, terminal and branch, and reads a
 * key from field 64 of the reply. The key text is copied character by character into a
 * SecureString, which is returned as the parsed result.
 */
using System.Diagnostics;

namespace CaeRanges
{
    class SecureKeyRequest : CaeRangeRequestBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int trace;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string terminal;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sucursal;

        public int Trace
        {
            get { return trace; }
            set { trace = value; }
        }

        public string Terminal
        {
            get { return terminal; }
            set { terminal = value; }
        }

        public string Sucursal
        {
            get { return sucursal; }
            set { sucursal = value; }
        }

        public override int[] RequestedFieldNumbers
        {
            get
            {
                // Overrides the base list of response fields; field 64 carries the key.
                return new int[] { 11, 39, 41, 42, 64 };
            }
        }

        public override Trx.Messaging.Iso8583.Iso8583Message CreateRequestMessage()
        {
            Trx.Messaging.Iso8583.Iso8583Message message = new Trx.Messaging.Iso8583.Iso8583Message(210);
            message.Fields.Add(11, Trace.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Both values are trimmed, and a null Terminal or Sucursal throws here.
            message.Fields.Add(41, Terminal.Trim());
            message.Fields.Add(42, Sucursal.Trim());
            return message;
        }

        public override object ParseResponse(Trx.Messaging.Iso8583.Iso8583Message message)
        {
            // A missing field 64 raises an ApplicationException that includes the message text.
            if (message.Fields[64] == null)
                throw new System.ApplicationException(StringTable.Get(26412) + message);

            string keyText = message.Fields[64].ToString();

            System.Security.SecureString secureKey = new System.Security.SecureString();
            foreach (char character in keyText)
                secureKey.AppendChar(character);

            return secureKey;
        }
    }
}
