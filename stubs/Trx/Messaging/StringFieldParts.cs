// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
namespace Trx.Messaging
{
    /// <summary>Fills a value up to a fixed length, and takes the filling off again.</summary>
    public interface IStringPadding
    {
        string Pad(string value, int totalLength);
        string RemovePad(string value);
    }

    /// <summary>Throws when a value is not acceptable for its field.</summary>
    public interface IStringValidator
    {
        void Validate(string value);
    }

    /// <summary>Changes a value on its way into the message and back.</summary>
    public interface IStringFieldValueFormatter
    {
        string Format(string value);
        string Parse(string value);
    }

    public class StringPadding : IStringPadding
    {
        public StringPadding(char padCharacter, bool leftPadding)
        {
            PadCharacter = padCharacter;
            LeftPadding = leftPadding;
        }

        public char PadCharacter { get; private set; }
        public bool LeftPadding { get; private set; }

        public string Pad(string value, int totalLength)
        {
            value = value ?? string.Empty;
            return LeftPadding ? value.PadLeft(totalLength, PadCharacter) : value.PadRight(totalLength, PadCharacter);
        }

        public string RemovePad(string value)
        {
            return LeftPadding ? value.TrimStart(PadCharacter) : value.TrimEnd(PadCharacter);
        }
    }

    public class StringPaddingFactory
    {
        public char PadCharacter { get; set; } = ' ';
        public bool LeftPadding { get; set; }

        public IStringPadding GetInstance()
        {
            return new StringPadding(PadCharacter, LeftPadding);
        }
    }

    public abstract class StringValidatorFactory
    {
        public abstract IStringValidator GetInstance();
    }
}
