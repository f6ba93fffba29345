// Stand-in for the Trx framework (Trx.Messaging): written from this project's callers.
namespace Trx.Messaging
{
    /// <summary>
    /// Writes field data to a buffer and reads it back.
    /// </summary>
    public interface IDataEncoder
    {
        /// <summary>Number of bytes that dataLength bytes of data take once encoded.</summary>
        int GetEncodedLength(int dataLength);

        void Encode(byte[] data, ref FormatterContext formatterContext);

        byte[] DecodeBytes(ref ParserContext parserContext, int length);
    }

    /// <summary>
    /// Data as it is: one byte per byte.
    /// </summary>
    public class BinaryEncoder : IDataEncoder
    {
        public int GetEncodedLength(int dataLength)
        {
            return dataLength;
        }

        public void Encode(byte[] data, ref FormatterContext formatterContext)
        {
            formatterContext.Buffer.Write(data);
        }

        public byte[] DecodeBytes(ref ParserContext parserContext, int length)
        {
            return parserContext.Buffer.Read(length);
        }
    }

    public abstract class DataEncoderFactory
    {
        public abstract IDataEncoder GetInstance();
    }

    public class BinaryEncoderFactory : DataEncoderFactory
    {
        public override IDataEncoder GetInstance()
        {
            return new BinaryEncoder();
        }
    }
}
