/*
 * Lets designer code serialization recreate image locators by converting them to an
 * InstanceDescriptor. The base class looks up a constructor of the locator type whose parameter
 * types fit the runtime types of the values a subclass returns. Local locators pass their key, and
 * project locators pass resource type, property name and key, in that order.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.Utils.Design;
namespace DevExpress.Utils {
	public abstract class ImageLocatorConverterBase<TLocator> : TypeConverter where TLocator : ImageLocatorBase {
		protected abstract object[] GetArgumentList(TLocator locator);
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if(destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			var locator = value as TLocator;
			if(locator != null && destinationType == typeof(InstanceDescriptor)) {
				var argList = GetArgumentList(locator);
				ConstructorInfo cInfo = typeof(TLocator).GetConstructor(argList.Select(x => x.GetType()).ToArray());
				// Throws when the locator type has no constructor matching those argument types.
				if(cInfo == null)
					throw new Exception(); 
				return new InstanceDescriptor(cInfo, argList);
			}
			// Other values or destination types fall back to TypeConverter's default handling.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	public class LocalImageLocatorConverter : ImageLocatorConverterBase<LocalImageLocator> {
		protected override object[] GetArgumentList(LocalImageLocator locator) {
			return new object[] { locator.ImageKey };
		}
	}
	public class ProjectImageLocatorConverter : ImageLocatorConverterBase<ProjectImageLocator> {
		protected override object[] GetArgumentList(ProjectImageLocator locator) {
			return new object[] { locator.ResourceType, locator.PropertyName, locator.ImageKey };
		}
	}
}
