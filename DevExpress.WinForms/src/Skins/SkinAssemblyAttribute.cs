/*
 * Declares four parameterless marker attributes that can be applied only at assembly level. They
 * carry no data, so any meaning comes from code that checks whether they are present.
 */
using System;
using System.Reflection;
namespace DevExpress.Skins {
	[AttributeUsage(AttributeTargets.Assembly)]
	public class SkinAssemblyAttribute: Attribute {
		public SkinAssemblyAttribute(): base() { }
	}
	[AttributeUsage(AttributeTargets.Assembly)]
	public class BonusSkinsAssemblyAttribute: Attribute {
		public BonusSkinsAssemblyAttribute() : base() {}
	}
	[AttributeUsage(AttributeTargets.Assembly)]
	public class SkinsAssemblyAttribute: Attribute {
		public SkinsAssemblyAttribute()
			: base() {
		}
	}
	[AttributeUsage(AttributeTargets.Assembly)]
	public class TouchSkinsAssemblyAttribute: Attribute {
		public TouchSkinsAssemblyAttribute()
			: base() {
		}
	}
}
