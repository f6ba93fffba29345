/*
 * Loads a bitmap from a static property, public or not, on a resource type, and reads it by
 * reflection on every load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace DevExpress.Utils {
	[TypeConverter(typeof(ProjectImageLocatorConverter))]
	public class ProjectImageLocator : ImageLocatorBase {
		readonly Type resourceType;
		readonly string propertyName;
		public ProjectImageLocator(Type resourceType, string propertyName, string imageKey) : base(imageKey) {
			this.resourceType = resourceType;
			this.propertyName = propertyName;
		}
		protected override bool IsLocalCore { get { return false; } }
		protected override Image LoadImageCore(IDPIAwareImage awareImage) {
			// A missing property yields null rather than an error; a property value that is not an
			// Image makes the cast throw.
			var info = ResourceType.GetProperty(PropertyName,
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			return (Image)info?.GetValue(null, null);
		}
		public Type ResourceType { get { return resourceType; } }
		public string PropertyName { get { return propertyName; } }
	}
}
