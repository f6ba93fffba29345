using System;
using System.Collections.Generic;

namespace CaeRanges
{
    /// <summary>
    /// Response codes (ISO 8583 field 39) of the UCFE server. Their values are not in the first
    /// commit in plain text, so this table decodes nothing: a job that needs a code stops here.
    /// </summary>
    internal static class ResponseCodes
    {
        private static Exception Hidden() => new NotSupportedException("UCFE server response codes are not available.");

        public static string APROBADA_BASICO => throw Hidden();
        public static string SIN_RANGO => throw Hidden();
        /// <summary>The codes whose responses are processed.</summary>
        public static ICollection<string> Process => throw Hidden();
    }
}
