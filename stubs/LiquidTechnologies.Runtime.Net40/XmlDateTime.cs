// Stand-in for the XmlDateTime of the LiquidTechnologies.Runtime.Net40 XML runtime (not served by
// any registry): an xs:date value that is empty until it is set.
using System;
using System.Globalization;

namespace LiquidTechnologies.Runtime.Net40
{
    public class XmlDateTime : ICloneable
    {
        public enum DateType { Date, XsdDate = Date, XSD_DATE = Date }

        private DateTime? _value;

        public XmlDateTime(DateType type) { Type = type; }

        public XmlDateTime(DateTime value) { Type = DateType.Date; _value = value.Date; }

        public DateType Type { get; private set; }

        /// <summary>False until a date is set: a mandatory date never set is a missing element.</summary>
        public bool IsSet { get { return _value.HasValue; } }

        public void SetDate(short year, byte month, byte day) { _value = new DateTime(year, month, day); }

        public void SetDate(DateTime value) { _value = value.Date; }

        public void SetDateTime(DateTime value) { _value = value.Date; }

        public void SetDateTime(XmlDateTime value, DateType type)
        {
            Type = type;
            _value = value == null ? null : value._value;
        }

        public DateTime ToDateTime()
        {
            if (!_value.HasValue) throw new LtInvalidStateException("The date has not been set.");
            return _value.Value;
        }

        public object Clone()
        {
            XmlDateTime copy = new XmlDateTime(Type);
            copy._value = _value;
            return copy;
        }

        public override string ToString()
        {
            return _value.HasValue ? _value.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
        }
    }
}
