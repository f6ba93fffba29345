// Stand-in for the value conversions and whitespace rules of the LiquidTechnologies.Runtime.Net40
// XML runtime (not served by any registry): written from the generated CFE model, which names the
// same kinds under several spellings.
using System.Text.RegularExpressions;

namespace LiquidTechnologies.Runtime.Net40
{
    public static class WhitespaceUtils
    {
        public enum WhitespaceRule
        {
            Preserve, PRESERVE = Preserve, NoCollapse = Preserve,
            Replace, ReplaceOnly = Replace,
            Collapse, COLLAPSE = Collapse, CollapseAlways = Collapse
        }

        public static string Preserve(string value) { return value; }

        /// <summary>Tabs and line breaks become spaces.</summary>
        public static string Replace(string value)
        {
            return value == null ? null : Regex.Replace(value, "[\t\r\n]", " ");
        }

        /// <summary>As Replace, then runs of spaces become one and the ends are trimmed.</summary>
        public static string Collapse(string value)
        {
            return value == null ? null : Regex.Replace(value, "[ \t\r\n]+", " ").Trim();
        }

        public static string Apply(string value, WhitespaceRule rule)
        {
            switch (rule)
            {
                case WhitespaceRule.Replace: return Replace(value);
                case WhitespaceRule.Collapse: return Collapse(value);
                default: return value;
            }
        }
    }

    public static class Conversions
    {
        /// <summary>How a primitive value is read and written. The text of a value comes from its
        /// .NET type (string, decimal, BigInteger, XmlDateTime), so the spellings only name it.</summary>
        public enum ConversionType
        {
            None, _NONE = None, type_none = None, NoConversion = None, NO_CONVERSION = None,
            Default = None, DefaultConversionType = None, Automatic = None,
            String, type_string = String, xsd_String = String, Xml_String = String, CsString = String,
            DefaultString = String, XsdStandardString = String, ST = String, StringToStringCh1 = String,
            STRING_REGEXP_PRESERVEWHITESPACE = String,
            Integer, type_integer = Integer, xsd_Integer = Integer, INTEGER = Integer, Int = Integer,
            XsdIntegerString = Integer, Xml_LongInteger = Integer, PosInteger = Integer,
            type_positiveInteger = Integer,
            BigInteger, CsBigInteger = BigInteger, LargeInteger = BigInteger, UnboundInteger = BigInteger,
            UnlimitedInteger = BigInteger, StringToBigInteger = BigInteger, BI = BigInteger,
            Decimal, type_decimal = Decimal, StringToBigDecimalWithMaxFractionDigits = Decimal,
            FixedDecimal_15_1 = Decimal, FixedDecimal_15_2 = Decimal, D = Decimal,
            Date, type_date = Date, xsd_Date = Date, XsdDate = Date, XSD_DATE = Date, XmlDateTime = Date
        }

        public static string stringFromString(string value, WhitespaceUtils.WhitespaceRule rule)
        {
            return WhitespaceUtils.Apply(value, rule);
        }
    }

    /// <summary>The facets of a simple type; "" or "-1" means the facet is not given.</summary>
    public class PrimitiveRestrictions
    {
        public PrimitiveRestrictions(string pattern, string minLength, string maxLength, string minInclusive,
            string maxInclusive, string minExclusive, string maxExclusive, string totalDigits)
        {
            Pattern = pattern;
            MinLength = minLength;
            MaxLength = maxLength;
            MinInclusive = minInclusive;
            MaxInclusive = maxInclusive;
            MinExclusive = minExclusive;
            MaxExclusive = maxExclusive;
            TotalDigits = totalDigits;
        }

        public string Pattern { get; private set; }
        public string MinLength { get; private set; }
        public string MaxLength { get; private set; }
        public string MinInclusive { get; private set; }
        public string MaxInclusive { get; private set; }
        public string MinExclusive { get; private set; }
        public string MaxExclusive { get; private set; }
        public string TotalDigits { get; private set; }
    }
}
