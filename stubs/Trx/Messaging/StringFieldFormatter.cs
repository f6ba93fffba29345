// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
namespace Trx.Messaging
{
    /// <summary>
    /// A field whose value is text, written in the buffer's encoding: length, value, length trailer.
    /// The value formatter, padding and validator are optional.
    /// </summary>
    public class StringFieldFormatter : FieldFormatter
    {
        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder)
            : this(fieldNumber, lengthManager, encoder, null, null, null, null)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, string description)
            : this(fieldNumber, lengthManager, encoder, null, null, null, description)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding)
            : this(fieldNumber, lengthManager, encoder, padding, null, null, null)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, string description)
            : this(fieldNumber, lengthManager, encoder, padding, null, null, description)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringValidator validator)
            : this(fieldNumber, lengthManager, encoder, null, validator, null, null)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringValidator validator, string description)
            : this(fieldNumber, lengthManager, encoder, null, validator, null, description)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, IStringValidator validator)
            : this(fieldNumber, lengthManager, encoder, padding, validator, null, null)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, IStringValidator validator, IStringFieldValueFormatter valueFormatter)
            : this(fieldNumber, lengthManager, encoder, padding, validator, valueFormatter, null)
        {
        }

        public StringFieldFormatter(int fieldNumber, LengthManager lengthManager, IDataEncoder encoder, IStringPadding padding, IStringValidator validator, IStringFieldValueFormatter valueFormatter, string description)
            : base(fieldNumber, description)
        {
            LengthManager = lengthManager;
            Encoder = encoder;
            Padding = padding;
            Validator = validator;
            ValueFormatter = valueFormatter;
        }

        public LengthManager LengthManager { get; private set; }
        public IDataEncoder Encoder { get; private set; }
        public IStringPadding Padding { get; private set; }
        public IStringValidator Validator { get; private set; }
        public IStringFieldValueFormatter ValueFormatter { get; private set; }

        public override void Format(Field field, ref FormatterContext formatterContext)
        {
            string value = field.ToString();
            if (ValueFormatter != null)
                value = ValueFormatter.Format(value);
            var fixedLength = LengthManager as FixedLengthManager;
            if (Padding != null && fixedLength != null)
                value = Padding.Pad(value, fixedLength.Length);
            if (Validator != null)
                Validator.Validate(value);
            InternalFormat(field, ref formatterContext, value);
        }

        protected virtual void InternalFormat(Field field, ref FormatterContext formatterContext, string fieldValue)
        {
            byte[] data = formatterContext.Buffer.Encoding.GetBytes(fieldValue);
            LengthManager.WriteLength(field, data.Length, Encoder.GetEncodedLength(data.Length), ref formatterContext);
            Encoder.Encode(data, ref formatterContext);
            LengthManager.WriteLengthTrailer(field, data.Length, Encoder.GetEncodedLength(data.Length), ref formatterContext);
        }

        public override Field Parse(ref ParserContext parserContext)
        {
            parserContext.DecodedLength = LengthManager.ReadLength(ref parserContext);
            string value = InternalParse(ref parserContext);
            LengthManager.ReadLengthTrailer(ref parserContext);
            if (Padding != null)
                value = Padding.RemovePad(value);
            if (Validator != null)
                Validator.Validate(value);
            if (ValueFormatter != null)
                value = ValueFormatter.Parse(value);
            return new StringField(FieldNumber, value);
        }

        /// <summary>Reads the value; parserContext.DecodedLength holds its length.</summary>
        protected virtual string InternalParse(ref ParserContext parserContext)
        {
            return parserContext.Buffer.Encoding.GetString(Encoder.DecodeBytes(ref parserContext, parserContext.DecodedLength));
        }
    }

    public class StringFieldFormatterFactory : FieldFormatterFactory
    {
        public DataEncoderFactory Encoder { get; set; }
        public LengthManagerFactory LengthManager { get; set; }
        public StringPaddingFactory Padding { get; set; }
        public StringValidatorFactory Validator { get; set; }

        public override FieldFormatter GetInstance()
        {
            return new StringFieldFormatter(FieldNumber, LengthManager.GetInstance(), Encoder.GetInstance(),
                Padding == null ? null : Padding.GetInstance(), Validator == null ? null : Validator.GetInstance(),
                null, Description);
        }
    }
}
