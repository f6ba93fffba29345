using Reports;

using System;
using System.Runtime.Caching;
using System.Security.Cryptography;

namespace Reports
{
    /// <summary>
    /// Time-based codes: the counter passed to Hotp is the number of whole time steps since an
    /// epoch.
    /// </summary>
    static class Totp
    {
        public static readonly DateTime UnixEpoch;
        static readonly MemoryCache UsedCodes;

        static Totp()
        {
            // UTC, so subtracting it from DateTime.UtcNow gives true elapsed seconds. DateTime
            // subtraction ignores Kind, so times passed in must be UTC too.
            UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            UsedCodes = new MemoryCache(StringTable.Get(182639), null);
        }

        /// <summary>
        /// Calculate the Google Authenticator TAN value
        /// </summary>
        /// <param name="secretKey">Secret key for the personal device holder</param>
        /// <returns></returns>
        public static string ComputeTotp(string secretKey)
        {
            return ComputeTotp(secretKey, GetTimeStep(), 6);
        }

        public static string ComputeTotp(string secretKey, DateTime epoch, int stepSeconds)
        {
            long timeStep = GetTimeStep(DateTime.UtcNow, epoch, stepSeconds);
            // The digit count is fixed at 6 here, whatever the step length.
            return ComputeTotp(secretKey, timeStep, 6); //! Truncate with 6 digits code
        }

        /// <summary>
        /// Calculates the code for the given time
        /// </summary>
        /// <param name="secretKey">Secret key for the personal device holder</param>
        /// <param name="time">Moment the code is computed for</param>
        /// <param name="epoch">Start of the time steps</param>
        /// <param name="stepSeconds">Length of a time step in seconds</param>
        /// <param name="digits">Number of digits of the code</param>
        public static string ComputeTotp(string secretKey, DateTime time, DateTime epoch, int stepSeconds, int digits)
        {
            long timeStep = GetTimeStep(time, epoch, stepSeconds);
            return ComputeTotp(secretKey, timeStep, digits);
        }

        /// <summary>
        /// Calculates the code for the given time step
        /// </summary>
        /// <param name="secretKey">Secret key for the personal device holder</param>
        /// <param name="timeStep">Number of time steps since the epoch</param>
        /// <param name="digits">Number of digits of the code</param>
        static string ComputeTotp(string secretKey, long timeStep, int digits = 6)
        {
            return Hotp.ComputeHotp(secretKey, timeStep, digits);
        }

        /// <summary>
        /// Number of 30-second steps elapsed since the Unix epoch
        /// </summary>
        /// <returns></returns>
        static long GetTimeStep()
        {
            return GetTimeStep(DateTime.UtcNow, UnixEpoch, 30);
        }

        static long GetTimeStep(DateTime time, DateTime epoch, int stepSeconds)
        {
            // Seconds are truncated before the integer division: 89 seconds with 30-second steps
            // is step 2. A stepSeconds of 0 throws DivideByZeroException.
            return (long)(time - epoch).TotalSeconds / stepSeconds;
        }

        /// <summary>
        /// Validate the entered PIN with a calculated TAN value with the secret key and a time drift
        /// </summary>
        /// <param name="secretKey">Secret key for the personal device holder</param>
        /// <param name="code">Entered PIN</param>
        /// <param name="driftInterval">Time offset int ticks as clock drift, defaults to 1 (one minute since TAN changes in 30 seconds) in both directions</param>
        /// <returns></returns>
        public static bool Verify(string secretKey, string code, int driftInterval = 1)
        {
            string cacheKey = string.Format(StringTable.Get(182492), secretKey, code);
            // A secret and code pair already accepted throws instead of returning false, and this
            // check runs before the code is validated.
            if (UsedCodes.Contains(cacheKey, null)) throw new ApplicationException(StringTable.Get(182507));
            bool isValid = code == ComputeTotp(secretKey);
            // With the default driftInterval of 1, steps t - 1, t and t + 1 are accepted, about 90
            // seconds in all. A value of 0 or less accepts only the current step.
            for (int step = 1; step <= driftInterval; step++)
            {
                if (code == ComputeTotp(secretKey, GetTimeStep() + step)) { isValid = true; }
                if (code == ComputeTotp(secretKey, GetTimeStep() - step)) { isValid = true; }
            }
            // Adicionando na cache
            if (isValid)
            {
                // The entry expires after two minutes without access, which covers the 90-second
                // window of the default drift.
                bool added = UsedCodes.Add(cacheKey, cacheKey, new CacheItemPolicy() { SlidingExpiration = TimeSpan.FromMinutes(2) }, null); //! 2 minutos
            }
            return isValid;
        }
    }
}
