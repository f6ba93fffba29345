// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
namespace Trx.Messaging
{
    /// <summary>
    /// Writes one field of a message to a buffer and reads it back.
    /// </summary>
    public abstract class FieldFormatter
    {
        protected FieldFormatter(int fieldNumber, string description)
        {
            FieldNumber = fieldNumber;
            Description = description;
        }

        public int FieldNumber { get; private set; }

        public string Description { get; private set; }

        public abstract void Format(Field field, ref FormatterContext formatterContext);

        public abstract Field Parse(ref ParserContext parserContext);
    }

    public abstract class FieldFormatterFactory
    {
        public int FieldNumber { get; set; }

        public string Description { get; set; }

        public abstract FieldFormatter GetInstance();
    }

    /// <summary>
    /// A field whose value is bytes, written through its length manager and encoder.
    /// </summary>
    public class BinaryFieldFormatter : FieldFormatter
    {
        public BinaryFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder)
            : this(fieldNumber, lengthManager, encoder, null)
        {
        }

        public BinaryFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, string description)
            : base(fieldNumber, description)
        {
            LengthManager = lengthManager;
            Encoder = encoder;
        }

        public LengthManager LengthManager { get; private set; }

        public IDataEncoder Encoder { get; private set; }

        public override void Format(Field field, ref FormatterContext formatterContext)
        {
            byte[] data = field.GetBytes() ?? new byte[0];
            LengthManager.WriteLength(field, data.Length, Encoder.GetEncodedLength(data.Length), ref formatterContext);
            Encoder.Encode(data, ref formatterContext);
            LengthManager.WriteLengthTrailer(field, data.Length, Encoder.GetEncodedLength(data.Length), ref formatterContext);
        }

        public override Field Parse(ref ParserContext parserContext)
        {
            parserContext.DecodedLength = LengthManager.ReadLength(ref parserContext);
            byte[] data = Encoder.DecodeBytes(ref parserContext, parserContext.DecodedLength);
            LengthManager.ReadLengthTrailer(ref parserContext);
            return new BinaryField(FieldNumber, data);
        }
    }

    public class BinaryFieldFormatterFactory : FieldFormatterFactory
    {
        public LengthManagerFactory LengthManager { get; set; }

        public DataEncoderFactory Encoder { get; set; }

        public override FieldFormatter GetInstance()
        {
            return new BinaryFieldFormatter(FieldNumber, LengthManager.GetInstance(), Encoder.GetInstance(), Description);
        }
    }
}
