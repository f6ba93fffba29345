// Stand-in for the Trx framework (Trx.Communication.Channels.Sinks.Framing): written from this project's callers.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Trx.Buffer;

namespace Trx.Communication.Channels.Sinks.Framing
{
    /// <summary>
    /// Frames a stream: each frame is a length header followed by that many bytes. With
    /// IncludeHeaderLength the length counts the header too. A frame longer than MaxFrameLength
    /// is an error.
    /// </summary>
    public abstract class FrameLengthSink : ISink
    {
        private readonly MemoryStream _pending = new MemoryStream();

        protected FrameLengthSink(int headerLength)
        {
            HeaderLength = headerLength;
            MaxFrameLength = int.MaxValue;
        }

        public int HeaderLength { get; private set; }

        public bool IncludeHeaderLength { get; set; }

        public int MaxFrameLength { get; set; }

        protected abstract byte[] EncodeLength(int length);

        protected abstract int DecodeLength(byte[] header);

        public object Send(object message)
        {
            byte[] payload;
            if (message is IBuffer buffer)
                payload = buffer.ToArray();
            else if (message is byte[] bytes)
                payload = bytes;
            else if (message is string text)
                payload = Encoding.UTF8.GetBytes(text);
            else
                throw new ArgumentException("A frame carries a buffer, bytes or text, not " + (message == null ? "null" : message.GetType().Name) + ".");

            int length = payload.Length + (IncludeHeaderLength ? HeaderLength : 0);
            if (length > MaxFrameLength)
                throw new InvalidOperationException(string.Format("Frame length {0} exceeds the maximum {1}.", length, MaxFrameLength));
            var frame = new byte[HeaderLength + payload.Length];
            EncodeLength(length).CopyTo(frame, 0);
            payload.CopyTo(frame, HeaderLength);
            return frame;
        }

        public void Receive(object data, Action<object> next)
        {
            var bytes = (byte[])data;
            _pending.Write(bytes, 0, bytes.Length);

            byte[] pending = _pending.ToArray();
            int offset = 0;
            while (pending.Length - offset >= HeaderLength)
            {
                var header = new byte[HeaderLength];
                Array.Copy(pending, offset, header, 0, HeaderLength);
                int length = DecodeLength(header);
                if (length > MaxFrameLength)
                    throw new InvalidDataException(string.Format("Frame length {0} exceeds the maximum {1}.", length, MaxFrameLength));
                int payloadLength = length - (IncludeHeaderLength ? HeaderLength : 0);
                if (payloadLength < 0)
                    throw new InvalidDataException(string.Format("Invalid frame length {0}.", length));
                if (pending.Length - offset - HeaderLength < payloadLength)
                    break;

                var payload = new byte[payloadLength];
                Array.Copy(pending, offset + HeaderLength, payload, 0, payloadLength);
                offset += HeaderLength + payloadLength;
                next(new SingleChunkBuffer(payload));
            }

            _pending.SetLength(0);
            _pending.Write(pending, offset, pending.Length - offset);
        }

        public object Clone()
        {
            var clone = (FrameLengthSink)Activator.CreateInstance(GetType(), HeaderLength);
            clone.IncludeHeaderLength = IncludeHeaderLength;
            clone.MaxFrameLength = MaxFrameLength;
            return clone;
        }
    }

    /// <summary>The length as a binary number in network byte order (big-endian).</summary>
    public class NboFrameLengthSink : FrameLengthSink
    {
        public NboFrameLengthSink(int headerLength) : base(headerLength)
        {
        }

        protected override byte[] EncodeLength(int length)
        {
            var header = new byte[HeaderLength];
            for (int i = HeaderLength - 1; i >= 0; i--, length >>= 8)
                header[i] = (byte)length;
            if (length != 0)
                throw new InvalidOperationException("Frame length does not fit in the header.");
            return header;
        }

        protected override int DecodeLength(byte[] header)
        {
            int length = 0;
            foreach (byte b in header)
                length = (length << 8) | b;
            return length;
        }
    }

    /// <summary>The length as decimal ASCII digits, padded with zeros.</summary>
    public class StringFrameLengthSink : FrameLengthSink
    {
        public StringFrameLengthSink(int headerLength) : base(headerLength)
        {
        }

        protected override byte[] EncodeLength(int length)
        {
            string digits = length.ToString(CultureInfo.InvariantCulture).PadLeft(HeaderLength, '0');
            if (digits.Length > HeaderLength)
                throw new InvalidOperationException("Frame length does not fit in the header.");
            return Encoding.ASCII.GetBytes(digits);
        }

        protected override int DecodeLength(byte[] header)
        {
            string digits = Encoding.ASCII.GetString(header);
            int length;
            if (!int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out length))
                throw new InvalidDataException(string.Format("Invalid frame length header '{0}'.", digits));
            return length;
        }
    }
}
