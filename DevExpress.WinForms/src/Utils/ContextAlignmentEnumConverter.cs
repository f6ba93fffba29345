/*
 * Turns ContextItemAlignment values into display strings by reflection and passes every other
 * conversion to the standard enum converter.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.Utils {
	public class ContextAlignmentEnumConverter : EnumConverter {
		public ContextAlignmentEnumConverter(Type type)
			: base(type) {
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if(destinationType == typeof(string) && value is ContextItemAlignment) {
				return GetName((ContextItemAlignment)value);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		protected string GetName(ContextItemAlignment val) {
			FieldInfo[] fi = typeof(ContextItemAlignment).GetFields();
			foreach(FieldInfo info in fi) {
				// Fields carrying any BrowsableAttribute are skipped, whatever its value, and the
				// first remaining field whose value matches wins; no match yields an empty string.
				if(Attribute.IsDefined(info, typeof(BrowsableAttribute))) continue;
				if(info.FieldType != typeof(ContextItemAlignment)) continue;
				if(info.GetValue(val).Equals(val)) return info.Name;
			}
			return string.Empty;
		}
	}
}
