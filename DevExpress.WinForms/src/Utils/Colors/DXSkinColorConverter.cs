/*
 * Converts skin colors, whose Color.Name starts with "@", to and from strings and designer code,
 * and leaves every other color to the ColorConverter base. ConvertFrom strips optional surrounding
 * single quotes and resolves an "@name" string through DXSkinColors.GetDXSkinColor. ConvertTo
 * returns the "@" name as text, or builds an InstanceDescriptor from the matching static Color
 * property in ForeColors, FillColors or IconColors.
 */
using static DevExpress.LookAndFeel.DXSkinColors;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;

namespace DevExpress.Utils.Colors {
	public class DXSkinColorConverter : ColorConverter {
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if(value is Color) {
				Color c = (Color)value;
				if(c.Name.StartsWith("@")) {
					if(destinationType == typeof(string))
						return c.Name;
					// Designer serialization emits a reference to the matching static property
					// instead of a color literal.
					if(destinationType == typeof(InstanceDescriptor)) {
						MemberInfo mi = TryGetPropertyInfoFromDXSkinColors(c);
						if(mi != null) {
							InstanceDescriptor result = new InstanceDescriptor(mi, null);
							return result;
						}
					}
				}
			}
			// Non-skin colors, other target types and skin colors with no matching property all go
			// through the base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
		/// <summary>
		/// Matches by Name only and stops at the first hit, searching ForeColors, then FillColors,
		/// then IconColors, so an earlier class wins a duplicate name; returns null when none
		/// match.
		/// </summary>
		static MemberInfo TryGetPropertyInfoFromDXSkinColors(Color color) {
			MemberInfo mi = null;
			foreach(PropertyInfo pi in typeof(ForeColors).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
				if(pi.PropertyType == typeof(Color)) {
					if(color.Name == ((Color)pi.GetValue(null, null)).Name) {
						mi = pi;
						break;
					}
				}
			}
			if(mi == null) {
				foreach(PropertyInfo pi in typeof(FillColors).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
					if(pi.PropertyType == typeof(Color)) {
						if(color.Name == ((Color)pi.GetValue(null, null)).Name) {
							mi = pi;
							break;
						}
					}
				}
			}
			if(mi == null) {
				foreach(PropertyInfo pi in typeof(IconColors).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
					if(pi.PropertyType == typeof(Color)) {
						if(color.Name == ((Color)pi.GetValue(null, null)).Name) {
							mi = pi;
							break;
						}
					}
				}
			}
			return mi;
		}
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if(value is string) {
				var name = (string)value;
				if(name.StartsWith("'") && name.EndsWith("'"))
					name = name.TrimStart('\'').TrimEnd('\'');
				if(name.StartsWith("@")) {
					return DevExpress.LookAndFeel.DXSkinColors.GetDXSkinColor(name.TrimStart('@'));
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
