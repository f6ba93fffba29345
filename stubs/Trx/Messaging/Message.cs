// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
using System;
using System.Text;

namespace Trx.Messaging
{
    /// <summary>
    /// A message made of numbered fields.
    /// </summary>
    public class Message : ICloneable
    {
        private FieldCollection _fields = new FieldCollection();

        public FieldCollection Fields
        {
            get { return _fields; }
        }

        /// <summary>The field with that number, or null when the message has none.</summary>
        public Field this[int fieldNumber]
        {
            get { return _fields[fieldNumber]; }
        }

        /// <summary>Which fields are sensitive, so that they are masked when the message is shown.</summary>
        public MessageSecuritySchema MessageSecuritySchema { get; set; }

        public virtual object Clone()
        {
            var clone = (Message)MemberwiseClone();
            clone._fields = new FieldCollection();
            foreach (Field field in Fields)
                clone._fields.Add((Field)field.Clone());
            return clone;
        }

        protected virtual string Header()
        {
            return GetType().Name;
        }

        public override string ToString()
        {
            var sb = new StringBuilder(Header());
            foreach (Field field in Fields)
            {
                sb.AppendLine();
                sb.Append("  [").Append(field.FieldNumber.ToString("000")).Append("] ");
                sb.Append(MessageSecuritySchema != null && MessageSecuritySchema.IsSensitive(field.FieldNumber)
                    ? "***" : field.ToString());
            }
            return sb.ToString();
        }
    }
}
