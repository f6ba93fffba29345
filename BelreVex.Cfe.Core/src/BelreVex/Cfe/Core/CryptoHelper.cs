using System.Text;
using Reports;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Encodes and decodes the secrets stored in parameters and entities (passwords, OAuth
    /// secrets, inbox keys): CryptoHelper3.EncryptString's Rijndael encryption, and its inverse.
    /// </summary>
    internal static class CryptoHelper
    {
        public static string EncryptString(string str)
        {
            return CryptoHelper3.EncryptString(str);
        }

        public static string DecryptToString(string encrypted)
        {
            return Encoding.UTF8.GetString(DecryptBytes(encrypted));
        }

        public static byte[] DecryptBytes(string encrypted)
        {
            return CryptoHelper3.DecodeFrom64(encrypted);
        }
    }
}
