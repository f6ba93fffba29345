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
    }
}
