// Stand-in for the Trx framework (Trx.Messaging.Iso8583): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Trx.Messaging.Iso8583
{
    /// <summary>
    /// The field formatters of an ISO 8583 message, by field number, and its packet header.
    /// </summary>
    public class Iso8583FormatterDefinition : FormatterDefinition
    {
        private readonly Dictionary<int, FieldFormatterFactory> _fieldsFormattersFactories = new Dictionary<int, FieldFormatterFactory>();

        public Dictionary<int, FieldFormatterFactory> FieldsFormattersFactories
        {
            get { return _fieldsFormattersFactories; }
        }

        /// <summary>Bytes, in hexadecimal, written before every message and skipped when parsing.</summary>
        public string HexadecimalPacketHeader { get; set; }
    }

    /// <summary>
    /// Formats ISO 8583 messages: packet header, the type identifier as four ASCII digits, the
    /// binary bitmap (primary, and secondary when a field above 64 is present), then the fields in
    /// order, each through its field formatter.
    /// </summary>
    public class Iso8583MessageFormatter : IMessageFormatter
    {
        private readonly Dictionary<int, FieldFormatter> _fieldFormatters = new Dictionary<int, FieldFormatter>();
        private readonly byte[] _header;

        public Iso8583MessageFormatter(Iso8583FormatterDefinition definition)
        {
            Definition = definition;
            foreach (KeyValuePair<int, FieldFormatterFactory> entry in definition.FieldsFormattersFactories)
            {
                entry.Value.FieldNumber = entry.Key;
                _fieldFormatters[entry.Key] = entry.Value.GetInstance();
            }
            _header = HexToBytes(definition.HexadecimalPacketHeader);
        }

        public Iso8583FormatterDefinition Definition { get; private set; }

        public void Format(Message message, ref FormatterContext formatterContext)
        {
            var iso = message as Iso8583Message;
            if (iso == null)
                throw new MessagingException("Only ISO 8583 messages can be formatted.");
            formatterContext.CurrentMessage = message;

            formatterContext.Buffer.Write(_header);
            formatterContext.Buffer.Write(Encoding.ASCII.GetBytes(iso.MessageTypeIdentifier.ToString("0000", CultureInfo.InvariantCulture)));

            bool secondary = iso.Fields.MaximumFieldNumber > 64;
            var bitmap = new byte[secondary ? 16 : 8];
            if (secondary)
                bitmap[0] |= 0x80;
            foreach (Field field in iso.Fields)
            {
                if (field.FieldNumber < 2 || field.FieldNumber > 128)
                    throw new MessagingException(string.Format("Field number {0} is out of the range 2 to 128.", field.FieldNumber));
                bitmap[(field.FieldNumber - 1) / 8] |= (byte)(0x80 >> ((field.FieldNumber - 1) % 8));
            }
            formatterContext.Buffer.Write(bitmap);

            foreach (Field field in iso.Fields)
                GetFieldFormatter(field.FieldNumber).Format(field, ref formatterContext);
        }

        public Message Parse(ref ParserContext parserContext)
        {
            parserContext.Buffer.Read(_header.Length);
            string mti = Encoding.ASCII.GetString(parserContext.Buffer.Read(4));
            int messageTypeIdentifier;
            if (!int.TryParse(mti, NumberStyles.None, CultureInfo.InvariantCulture, out messageTypeIdentifier))
                throw new MessagingException(string.Format("Invalid message type identifier '{0}'.", mti));

            var message = new Iso8583Message(messageTypeIdentifier) { MessageSecuritySchema = Definition.MessageSecuritySchema };
            parserContext.CurrentMessage = message;

            byte[] bitmap = parserContext.Buffer.Read(8);
            if ((bitmap[0] & 0x80) != 0)
            {
                var full = new byte[16];
                Array.Copy(bitmap, full, 8);
                Array.Copy(parserContext.Buffer.Read(8), 0, full, 8, 8);
                bitmap = full;
            }

            for (int fieldNumber = 2; fieldNumber <= bitmap.Length * 8; fieldNumber++)
                if ((bitmap[(fieldNumber - 1) / 8] & (0x80 >> ((fieldNumber - 1) % 8))) != 0)
                    message.Fields.Add(GetFieldFormatter(fieldNumber).Parse(ref parserContext));

            return message;
        }

        private FieldFormatter GetFieldFormatter(int fieldNumber)
        {
            FieldFormatter formatter;
            if (!_fieldFormatters.TryGetValue(fieldNumber, out formatter))
                throw new MessagingException(string.Format("No formatter for field {0}.", fieldNumber));
            return formatter;
        }

        private static byte[] HexToBytes(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return new byte[0];
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
