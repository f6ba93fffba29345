/*
 * Implements IStringDecryptor by returning CryptoHelper.DecryptToString applied to the given
 * string.
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Core;

namespace Reports
{
    internal class StringDecryptor : IStringDecryptor
    {
        public string DecryptString(string dataString) => CryptoHelper.DecryptToString(dataString);
    }
}
