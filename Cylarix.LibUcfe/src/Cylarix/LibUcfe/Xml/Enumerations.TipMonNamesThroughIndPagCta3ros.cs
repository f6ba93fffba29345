/*
 * Converts several enumerations in the Enumerations partial class to and from the strings used as
 * their XML values, and lists those strings. For each enumeration, a ToString method maps a member
 * to its text and throws LtInvalidValueException for anything unmapped. A FromString method runs
 * the input through WhitespaceUtils.Collapse and maps the exact resulting text back. A Names
 * method passes every declared member through the ToString method. The two switches are mirrors
 * kept by hand, so a new member needs a case in both, or its Names method will throw.
 */
using System;
using System.Collections.Specialized;
using LiquidTechnologies.Runtime.Net40;

namespace Cylarix.LibUcfe.Xml
{
    public partial class Enumerations
    {
        /// <summary>
        /// Builds the list from TipMonTypeToString, so its entries are value strings, not member
        /// names.
        /// </summary>
        public static StringCollection TipMonTypeNames()
        {
            StringCollection result = new StringCollection();
            Type type = typeof(TipMonType);
            // Enum.GetValues returns members ordered by underlying value, so the list follows that
            // order rather than the order of the switch cases.
            foreach (object value in Enum.GetValues(type))
                result.Add(TipMonTypeToString((TipMonType)value));
            return result;
        }

        /// <summary>
        /// A DocTypemasNIE cast from an integer with no member, or a member with no case here,
        /// reaches the default branch and throws instead of returning text.
        /// </summary>
        public static string DocTypemasNIEToString(DocTypemasNIE enumValue)
        {
            switch ( enumValue )
            {
                case DocTypemasNIE.n1: return "1";
                case DocTypemasNIE.n2: return "2";
                case DocTypemasNIE.n3: return "3";
                case DocTypemasNIE.n4: return "4";
                case DocTypemasNIE.n5: return "5";
                case DocTypemasNIE.n6: return "6";
                case DocTypemasNIE.n7: return "7";
                default: throw new LtInvalidValueException("DocTypemasNIE.ToValue: Invalid value enum value '" + enumValue.ToString() + "'.");
            }
        }

        /// <summary>
        /// Reverses DocTypemasNIEToString: "7" gives DocTypemasNIE.n7, and converting that back
        /// gives "7" again.
        /// </summary>
        public static Enumerations.DocTypemasNIE DocTypemasNIEFromString(string enumValue)
        {
            // Matching runs on the collapsed text, so whitespace that Collapse removes does not
            // cause a mismatch. After that, the comparison is exact and case-sensitive.
            string val2 = WhitespaceUtils.Collapse(enumValue);
            switch ( val2 )
            {
                case "1": return DocTypemasNIE.n1;
                case "2": return DocTypemasNIE.n2;
                case "3": return DocTypemasNIE.n3;
                case "4": return DocTypemasNIE.n4;
                case "5": return DocTypemasNIE.n5;
                case "6": return DocTypemasNIE.n6;
                case "7": return DocTypemasNIE.n7;
                // The message quotes the caller's original string, not the collapsed one, so
                // whitespace that was sent in shows up in the error.
                default: throw new LtInvalidValueException("DocTypemasNIE.FromString: Invalid value '" + enumValue + "'.");
            }
        }

        /// <summary>
        /// The result holds "1" through "7" for the seven mapped members, not n1 through n7.
        /// </summary>
        public static StringCollection DocTypemasNIENames()
        {
            StringCollection result = new StringCollection();
            Type type = typeof(DocTypemasNIE);
            // Each member goes through DocTypemasNIEToString, so any member without a case there
            // makes the whole call throw.
            foreach (object value in Enum.GetValues(type))
                result.Add(DocTypemasNIEToString((DocTypemasNIE)value));
            return result;
        }

        /// <summary>
        /// Only n1 and n2 are mapped, to "1" and "2". Any other value throws.
        /// </summary>
        public static string SecProfTypeToString(SecProfType enumValue)
        {
            switch ( enumValue )
            {
                case SecProfType.n1: return "1";
                case SecProfType.n2: return "2";
                default: throw new LtInvalidValueException("SecProfType.ToValue: Invalid value enum value '" + enumValue.ToString() + "'.");
            }
        }

        /// <summary>
        /// Accepts only "1" or "2" after collapsing. Any other text, including "01", throws.
        /// </summary>
        public static Enumerations.SecProfType SecProfTypeFromString(string enumValue)
        {
            string val2 = WhitespaceUtils.Collapse(enumValue);
            switch ( val2 )
            {
                case "1": return SecProfType.n1;
                case "2": return SecProfType.n2;
                default: throw new LtInvalidValueException("SecProfType.FromString: Invalid value '" + enumValue + "'.");
            }
        }

        /// <summary>
        /// Gives "1" and "2" for the two mapped SecProfType members.
        /// </summary>
        public static StringCollection SecProfTypeNames()
        {
            StringCollection result = new StringCollection();
            Type type = typeof(SecProfType);
            foreach (object value in Enum.GetValues(type))
                result.Add(SecProfTypeToString((SecProfType)value));
            return result;
        }

        /// <summary>
        /// IndicadorAgResp has a single mapped member, R, whose text is also "R".
        /// </summary>
        public static string IndicadorAgRespToString(IndicadorAgResp enumValue)
        {
            switch ( enumValue )
            {
                case IndicadorAgResp.R: return "R";
                default: throw new LtInvalidValueException("IndicadorAgResp.ToValue: Invalid value enum value '" + enumValue.ToString() + "'.");
            }
        }

        /// <summary>
        /// Only the collapsed text "R" is accepted. Lower-case "r" falls to the default branch and
        /// throws.
        /// </summary>
        public static Enumerations.IndicadorAgResp IndicadorAgRespFromString(string enumValue)
        {
            string val2 = WhitespaceUtils.Collapse(enumValue);
            switch ( val2 )
            {
                case "R": return Enumerations.IndicadorAgResp.R;
                default: throw new LtInvalidValueException("IndicadorAgResp.FromString: Invalid value '" + enumValue + "'.");
            }
        }

        /// <summary>
        /// For the one mapped member, the list holds the single entry "R".
        /// </summary>
        public static StringCollection IndicadorAgRespNames()
        {
            StringCollection result = new StringCollection();
            Type type = typeof(IndicadorAgResp);
            foreach (object value in Enum.GetValues(type))
                result.Add(IndicadorAgRespToString((IndicadorAgResp)value));
            return result;
        }

        /// <summary>
        /// Same shape as SecProfTypeToString: n1 maps to "1", n2 maps to "2", and anything else
        /// throws.
        /// </summary>
        public static string TipoDRTypeToString(TipoDRType enumValue)
        {
            switch ( enumValue )
            {
                case TipoDRType.n1: return "1";
                case TipoDRType.n2: return "2";
                default: throw new LtInvalidValueException("TipoDRType.ToValue: Invalid value enum value '" + enumValue.ToString() + "'.");
            }
        }

        /// <summary>
        /// Accepts "1" or "2" after collapsing, so " 2 " yields TipoDRType.n2.
        /// </summary>
        public static Enumerations.TipoDRType TipoDRTypeFromString(string enumValue)
        {
            string val2 = WhitespaceUtils.Collapse(enumValue);
            switch ( val2 )
            {
                case "1": return TipoDRType.n1;
                case "2": return TipoDRType.n2;
                default: throw new LtInvalidValueException("TipoDRType.FromString: Invalid value '" + enumValue + "'.");
            }
        }

        /// <summary>
        /// Lists "1" and "2" in underlying-value order.
        /// </summary>
        public static StringCollection TipoDRTypeNames()
        {
            StringCollection result = new StringCollection();
            Type type = typeof(TipoDRType);
            foreach (object value in Enum.GetValues(type))
                result.Add(TipoDRTypeToString((TipoDRType)value));
            return result;
        }

        /// <summary>
        /// The single mapped member, n1, becomes "1".
        /// </summary>
        public static string IndPagCta3rosTypeToString(IndPagCta3rosType enumValue)
        {
            switch ( enumValue )
            {
                case IndPagCta3rosType.n1: return "1";
                default: throw new LtInvalidValueException("IndPagCta3rosType.ToValue: Invalid value enum value '" + enumValue.ToString() + "'.");
            }
        }

        /// <summary>
        /// Only "1" is valid. Every other input, including an empty string, throws.
        /// </summary>
        public static Enumerations.IndPagCta3rosType IndPagCta3rosTypeFromString(string enumValue)
        {
            string val2 = WhitespaceUtils.Collapse(enumValue);
            switch ( val2 )
            {
                case "1": return Enumerations.IndPagCta3rosType.n1;
                default: throw new LtInvalidValueException("IndPagCta3rosType.FromString: Invalid value '" + enumValue + "'.");
            }
        }

        /// <summary>
        /// Holds just "1" for the single mapped member. An added enum member without a case in
        /// IndPagCta3rosTypeToString would make this throw.
        /// </summary>
        public static StringCollection IndPagCta3rosTypeNames()
        {
            StringCollection result = new StringCollection();
            Type type = typeof(IndPagCta3rosType);
            foreach (object value in Enum.GetValues(type))
                result.Add(IndPagCta3rosTypeToString((IndPagCta3rosType)value));
            return result;
        }
    }
}
