/*
 * Type converters that let the WinForms designer serialize images as constructor calls. Each
 * converter turns an image into an InstanceDescriptor that names a constructor of the image type
 * and the arguments to pass. The generic base handles the CanConvertTo/ConvertTo plumbing for both
 * image types.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;

namespace DevExpress.Utils {
	public abstract class DPIAwareImageConverterBase<TObject> : ExpandableObjectConverter where TObject : DPIAwareImageBase {
		public DPIAwareImageConverterBase() { }
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if(destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			TObject image = value as TObject;
			// Values of another type, and other destination types, fall through to the
			// expandable-object behavior.
			if(image != null && destinationType == typeof(InstanceDescriptor))
				return CreateInstanceDescriptor(image);
			return base.ConvertTo(context, culture, value, destinationType);
		}
		protected abstract InstanceDescriptor CreateInstanceDescriptor(TObject image);
		/// <summary>
		/// Returns null when the image type has no public constructor that accepts these parameter
		/// types.
		/// </summary>
		protected ConstructorInfo GetConstructor(params Type[] typeList) { return typeof(TObject).GetConstructor(typeList); }
	}
	public class DefaultImageConverter : DPIAwareImageConverterBase<DefaultImage> {
		public DefaultImageConverter() { }
		protected override InstanceDescriptor CreateInstanceDescriptor(DefaultImage image) {
			// A default image with variants is emitted through the two-argument constructor so its
			// DPI variants are written out too; otherwise the locator-only constructor is used.
			if(image.ImageList.Any())
				return new InstanceDescriptor(GetConstructor(typeof(ImageLocatorBase), typeof(DPIAwareImage[])), new object[] { image.ImageLocator, image.ImageList.ToArray() });
			return new InstanceDescriptor(GetConstructor(typeof(ImageLocatorBase)), new object[] { image.ImageLocator });
		}
	}
	public class DPIAwareImageConverter : DPIAwareImageConverterBase<DPIAwareImage> {
		public DPIAwareImageConverter() { }
		protected override InstanceDescriptor CreateInstanceDescriptor(DPIAwareImage image) {
			ConstructorInfo constructor = GetConstructor(typeof(ImageLocatorBase), typeof(int));
			if(constructor == null) throw new Exception();
			return new InstanceDescriptor(constructor, new object[] { image.ImageLocator, image.DPI });
		}
	}
}
