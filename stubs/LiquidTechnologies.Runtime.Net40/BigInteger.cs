// Stand-in for the BigInteger of the LiquidTechnologies.Runtime.Net40 XML runtime (not served by
// any registry): the xs:integer values of the generated CFE model, held in a decimal (28 digits).
using System;
using System.Globalization;

namespace LiquidTechnologies.Runtime.Net40
{
    public class BigInteger
    {
        private readonly decimal _value;

        public BigInteger(long value) { _value = value; }

        private BigInteger(decimal value) { _value = decimal.Truncate(value); }

        public static BigInteger Parse(string value)
        {
            return new BigInteger(decimal.Parse(value.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
        }

        public int IntValue { get { return (int)_value; } }

        public static implicit operator BigInteger(long value) { return new BigInteger(value); }
        public static explicit operator decimal(BigInteger value) { return value._value; }
        public override string ToString() { return _value.ToString("0", CultureInfo.InvariantCulture); }
    }
}
