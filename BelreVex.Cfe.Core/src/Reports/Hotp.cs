using System;
using System.Text;
using System.Security.Cryptography;

namespace Reports
{
    /// <summary>
    /// Counter-based one-time codes compatible with Google Authenticator
    /// </summary>
    static class Hotp
    {
        /// <summary>
        /// Generates the one-time code for the given counter
        /// </summary>
        /// <param name="secretKey">Shared secret</param>
        /// <param name="counter">Moving factor</param>
        /// <param name="digits">Number of digits of the code</param>
        /// <returns>The code, padded with leading zeros</returns>
        public static string ComputeHotp(string secretKey, long counter, int digits = 6)
        {
            // The counter is hashed as 8 bytes, most significant first, hence the reverse on
            // little-endian machines.
            byte[] counterBytes = BitConverter.GetBytes(counter);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(counterBytes);

            // The key is the ASCII bytes of the string as given; it is not Base32-decoded here.
            byte[] keyBytes = Encoding.ASCII.GetBytes(secretKey);

            HMACSHA1 hmac = new HMACSHA1(keyBytes, true);

            byte[] hash = hmac.ComputeHash(counterBytes);

            int offset = hash[hash.Length - 1] & 0xF;

            // offset is 0 to 15, so offset + 3 stays within the 20-byte hash. The 0x7f mask keeps
            // binary non-negative.
            int binary = (hash[offset] & 0x7f) << 24
                      | hash[offset + 1] << 16
                      | hash[offset + 2] << 8
                      | hash[offset + 3];

            // With 6 digits, binary 1234567 gives "234567" and 5 gives "000005".
            return (binary % (int)Math.Pow(10, digits)).ToString(new string('0', digits));
        }
    }
}
