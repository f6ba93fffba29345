// Stand-in for the Gma.QrCodeNet library (not served): the members the suite calls. Encoding is
// handed on to the QRCoder package.
using System.Collections;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }

    /// <summary>
    /// The modules of a QR symbol, without quiet zone; true is dark.
    /// </summary>
    public class BitMatrix
    {
        private readonly bool[,] _modules;

        public BitMatrix(bool[,] modules)
        {
            _modules = modules;
        }

        public int Width => _modules.GetLength(0);

        public int Height => _modules.GetLength(1);

        public bool this[int i, int j] => _modules[i, j];
    }

    public class QrCode
    {
        public QrCode()
        {
        }

        public QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }

        /// <summary>
        /// Null when nothing was encoded.
        /// </summary>
        public BitMatrix Matrix { get; private set; }
    }

    public class QrEncoder
    {
        private const int QuietZone = 4;
        private readonly ErrorCorrectionLevel _level;

        public QrEncoder(ErrorCorrectionLevel level)
        {
            _level = level;
        }

        public QrCode Encode(string content)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)(int)_level))
            {
                // QRCoder's matrix carries a quiet zone of four modules on each side.
                var size = data.ModuleMatrix.Count - 2 * QuietZone;
                var modules = new bool[size, size];
                for (var y = 0; y < size; y++)
                {
                    BitArray row = data.ModuleMatrix[y + QuietZone];
                    for (var x = 0; x < size; x++)
                        modules[x, y] = row[x + QuietZone];
                }
                return new QrCode(new BitMatrix(modules));
            }
        }

        public bool TryEncode(string content, out QrCode qrCode)
        {
            try
            {
                qrCode = Encode(content);
                return true;
            }
            catch (System.Exception)
            {
                qrCode = new QrCode();
                return false;
            }
        }
    }
}
