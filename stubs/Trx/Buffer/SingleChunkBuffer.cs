// Stand-in for the Trx framework (Trx.Buffer): written from this project's callers.
using System;
using System.Text;

namespace Trx.Buffer
{
    /// <summary>
    /// A buffer kept in one growing byte array.
    /// </summary>
    public class SingleChunkBuffer : IBuffer
    {
        private byte[] _data = new byte[256];
        private int _readPosition;
        private int _writePosition;

        public SingleChunkBuffer()
        {
            Encoding = Encoding.UTF8;
        }

        public SingleChunkBuffer(byte[] data) : this()
        {
            Write(data);
        }

        public Encoding Encoding { get; set; }

        public int DataLength
        {
            get { return _writePosition - _readPosition; }
        }

        public void Write(byte[] data)
        {
            Write(data, 0, data.Length);
        }

        public void Write(byte[] data, int offset, int count)
        {
            if (_writePosition + count > _data.Length)
            {
                int length = DataLength;
                var grown = new byte[Math.Max(_data.Length * 2, length + count)];
                System.Buffer.BlockCopy(_data, _readPosition, grown, 0, length);
                _data = grown;
                _readPosition = 0;
                _writePosition = length;
            }
            System.Buffer.BlockCopy(data, offset, _data, _writePosition, count);
            _writePosition += count;
        }

        public void Write(bool clear, string data)
        {
            if (clear)
                Clear();
            Write(Encoding.GetBytes(data ?? string.Empty));
        }

        public byte[] Read(int count)
        {
            if (count > DataLength)
                throw new ArgumentOutOfRangeException("count", "Not enough data in the buffer.");
            var result = new byte[count];
            System.Buffer.BlockCopy(_data, _readPosition, result, 0, count);
            _readPosition += count;
            return result;
        }

        public byte[] ToArray()
        {
            var result = new byte[DataLength];
            System.Buffer.BlockCopy(_data, _readPosition, result, 0, result.Length);
            return result;
        }

        public void Clear()
        {
            _readPosition = 0;
            _writePosition = 0;
        }

        public override string ToString()
        {
            return Encoding.GetString(_data, _readPosition, DataLength);
        }
    }
}
