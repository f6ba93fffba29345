using System;
using System.Text;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Encodes and decodes the secrets stored in parameters and entities (passwords, OAuth
    /// secrets, inbox keys), in the same encoding as CryptoHelper3.EncryptString.
    /// </summary>
    internal static class CryptoHelper
    {
        public static string EncryptString(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        public static string DecryptToString(string encrypted)
        {
            return Encoding.UTF8.GetString(DecryptBytes(encrypted));
        }

        public static byte[] DecryptBytes(string encrypted)
        {
            return Convert.FromBase64String(encrypted);
        }
    }
}
