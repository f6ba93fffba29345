// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
using System;
using System.Globalization;
using System.Text;

namespace Trx.Messaging
{
    /// <summary>
    /// Writes and reads the length of a field value.
    /// </summary>
    public abstract class LengthManager
    {
        public abstract void WriteLength(Field field, int dataLength, int encodedLength, ref FormatterContext formatterContext);

        /// <summary>Written after the value; nothing unless a length manager needs a trailer.</summary>
        public virtual void WriteLengthTrailer(Field field, int dataLength, int encodedLength, ref FormatterContext formatterContext)
        {
        }

        public abstract int ReadLength(ref ParserContext parserContext);

        public virtual void ReadLengthTrailer(ref ParserContext parserContext)
        {
        }
    }

    /// <summary>
    /// Every value has the same length, which is not written.
    /// </summary>
    public class FixedLengthManager : LengthManager
    {
        public FixedLengthManager(int length)
        {
            Length = length;
        }

        public int Length { get; private set; }

        public override void WriteLength(Field field, int dataLength, int encodedLength, ref FormatterContext formatterContext)
        {
            if (dataLength != Length)
                throw new MessagingException(string.Format("Field {0}: length {1} differs from the fixed length {2}.",
                    field.FieldNumber, dataLength, Length));
        }

        public override int ReadLength(ref ParserContext parserContext)
        {
            return Length;
        }
    }

    /// <summary>
    /// The length is written before the value in LengthDigits decimal ASCII digits (LLVAR, LLLVAR...).
    /// </summary>
    public class VariableLengthManager : LengthManager
    {
        public VariableLengthManager(int minimumLength, int maximumLength)
        {
            MinimumLength = minimumLength;
            MaximumLength = maximumLength;
            LengthDigits = maximumLength.ToString(CultureInfo.InvariantCulture).Length;
        }

        public int MinimumLength { get; private set; }
        public int MaximumLength { get; private set; }
        public int LengthDigits { get; private set; }

        public override void WriteLength(Field field, int dataLength, int encodedLength, ref FormatterContext formatterContext)
        {
            if (dataLength < MinimumLength || dataLength > MaximumLength)
                throw new MessagingException(string.Format("Field {0}: length {1} is out of range [{2}, {3}].",
                    field.FieldNumber, dataLength, MinimumLength, MaximumLength));
            formatterContext.Buffer.Write(Encoding.ASCII.GetBytes(
                dataLength.ToString(CultureInfo.InvariantCulture).PadLeft(LengthDigits, '0')));
        }

        public override int ReadLength(ref ParserContext parserContext)
        {
            string digits = Encoding.ASCII.GetString(parserContext.Buffer.Read(LengthDigits));
            int length;
            if (!int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out length)
                || length < MinimumLength || length > MaximumLength)
                throw new MessagingException(string.Format("Invalid field length '{0}'.", digits));
            return length;
        }
    }

    public abstract class LengthManagerFactory
    {
        public abstract LengthManager GetInstance();
    }

    public class FixedLengthManagerFactory : LengthManagerFactory
    {
        public int Length { get; set; }

        public override LengthManager GetInstance()
        {
            return new FixedLengthManager(Length);
        }
    }

    public class VariableLengthManagerFactory : LengthManagerFactory
    {
        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }

        public override LengthManager GetInstance()
        {
            return new VariableLengthManager(MinimumLength, MaximumLength);
        }
    }

    [Serializable]
    public class MessagingException : Exception
    {
        public MessagingException(string message) : base(message)
        {
        }

        public MessagingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
