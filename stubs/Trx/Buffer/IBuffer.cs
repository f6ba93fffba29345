// Stand-in for the Trx framework (Trx.Buffer): written from this project's callers.
using System.Text;

namespace Trx.Buffer
{
    /// <summary>
    /// Bytes written at the end and read from the front, with the encoding that text fields use.
    /// </summary>
    public interface IBuffer
    {
        Encoding Encoding { get; set; }

        /// <summary>Number of bytes written and not read yet.</summary>
        int DataLength { get; }

        void Write(byte[] data);
        void Write(byte[] data, int offset, int count);

        /// <summary>Writes text in the buffer's encoding; with clear, what the buffer held is dropped first.</summary>
        void Write(bool clear, string data);

        byte[] Read(int count);

        /// <summary>The bytes not read yet, which stay in the buffer.</summary>
        byte[] ToArray();

        void Clear();
    }
}
