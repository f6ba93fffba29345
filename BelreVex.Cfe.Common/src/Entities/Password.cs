using System;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Encodes a secret for an entity's stored field, in the encoding the server's CryptoHelper
    /// reads back (DecryptBytes).
    /// </summary>
    public static class Password
    {
        public static string Encrypt(byte[] secret)
        {
            return Convert.ToBase64String(secret);
        }

        /// <summary>A password typed as text (007 SucursalController: certificate keys), encoded as its UTF-8 bytes.</summary>
        public static string Encrypt(string secret)
        {
            return Encrypt(System.Text.Encoding.UTF8.GetBytes(secret));
        }
    }
}
