/*
 * Converts optional text values into nullable integers, treating missing input or the literal word
 * NULL as no value instead of failing.
 */
using System;

namespace GestionCFE.GestionLib.Commons
{
    /// <summary>
    /// Classe que agrupa as funções utilitárias em comum.
    /// </summary>
    public class CommonUtils
    {
        public CommonUtils()
        {
        }

        public static Nullable<Int32> GetIntOrNull(string stringValue) 
        {
            Nullable<Int32> valueInt = null;
            // Null, empty, or text that trims and uppercases to NULL gives null, so " null "
            // yields null; whitespace-only text passes this check.
            if (!String.IsNullOrEmpty(stringValue) && !"NULL".Equals(stringValue.Trim().ToUpper()))
            {
                // Surrounding spaces are accepted, so " 42 " gives 42, but "abc" or "   " throws
                // FormatException and values beyond Int32 range throw OverflowException.
                valueInt = Convert.ToInt32(stringValue);
            }
            return valueInt;
        }
    }
}
