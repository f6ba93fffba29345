// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
using System;
using System.Text;

namespace Trx.Messaging
{
    /// <summary>
    /// A numbered field of a message.
    /// </summary>
    public abstract class Field : ICloneable
    {
        protected Field(int fieldNumber)
        {
            FieldNumber = fieldNumber;
        }

        public int FieldNumber { get; private set; }

        public abstract object Value { get; set; }

        /// <summary>The value as bytes (text in UTF-8).</summary>
        public abstract byte[] GetBytes();

        public abstract object Clone();
    }

    public class StringField : Field
    {
        public StringField(int fieldNumber, string value) : base(fieldNumber)
        {
            FieldValue = value;
        }

        public string FieldValue { get; set; }

        public override object Value
        {
            get { return FieldValue; }
            set { FieldValue = value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : value == null ? null : value.ToString(); }
        }

        public override byte[] GetBytes()
        {
            return FieldValue == null ? null : Encoding.UTF8.GetBytes(FieldValue);
        }

        public override object Clone()
        {
            return new StringField(FieldNumber, FieldValue);
        }

        public override string ToString()
        {
            return FieldValue ?? string.Empty;
        }
    }

    public class BinaryField : Field
    {
        public BinaryField(int fieldNumber, byte[] value) : base(fieldNumber)
        {
            FieldValue = value;
        }

        public byte[] FieldValue { get; set; }

        public override object Value
        {
            get { return FieldValue; }
            set { FieldValue = value is string text ? Encoding.UTF8.GetBytes(text) : (byte[])value; }
        }

        public override byte[] GetBytes()
        {
            return FieldValue;
        }

        public override object Clone()
        {
            return new BinaryField(FieldNumber, FieldValue == null ? null : (byte[])FieldValue.Clone());
        }

        /// <summary>The bytes in hexadecimal.</summary>
        public override string ToString()
        {
            return FieldValue == null ? string.Empty : BitConverter.ToString(FieldValue).Replace("-", string.Empty);
        }
    }
}
