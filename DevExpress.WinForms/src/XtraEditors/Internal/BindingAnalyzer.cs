/*
 * Resolves the PropertyDescriptor that a Windows Forms Binding points at. The item property
 * collection comes from the binding's manager when it has one. Otherwise it comes from the data
 * source: a BindingSource's currency manager, an ITypedList, or the row type derived from the
 * source's type. The binding field is then looked up in that collection. If the lookup fails and
 * the binding member is a dotted path, the path is walked one segment at a time through each
 * descriptor's child properties.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using DevExpress.XtraEditors.Internal;
using DevExpress.Data;
using DevExpress.Data.Helpers;
namespace DevExpress.XtraEditors.Internal {
	internal static class BindingAnalyzer {
		#region TypedBinding
		internal static PropertyDescriptor GetProperty(Binding binding) {
			if(binding != null) {
				object o = binding.BindingMemberInfo;
				PropertyDescriptorCollection properties = GetProperties(binding);
				if(properties != null) {
					PropertyDescriptor pd = properties[binding.BindingMemberInfo.BindingField];
					if(pd == null) {
						// For example, the member "Order.Customer.Name" is resolved as Order in
						// the root collection, then Customer among its children, then Name among
						// those.
						if(HasRootPath(binding.BindingMemberInfo.BindingMember))
							pd = GetProperty(binding.BindingMemberInfo.BindingMember, properties);
					}
					return pd;
				}
			}
			return null;
		}
		static PropertyDescriptorCollection GetProperties(Binding binding) {
			PropertyDescriptorCollection properties = null;
			if(binding.BindingManagerBase != null) {
				properties = binding.BindingManagerBase.GetItemProperties();
			} else 
				if(binding.DataSource != null) {
					if(binding.DataSource is BindingSource && ((BindingSource)binding.DataSource).CurrencyManager != null) {
						properties = ((BindingSource)binding.DataSource).CurrencyManager.GetItemProperties();
					} else 
						if(binding.DataSource is ITypedList) {
							try {
								properties = ((ITypedList)binding.DataSource).GetItemProperties(new PropertyDescriptor[0]);
							} catch {
								properties = GetPropertiesByDataSourceType(binding.DataSource.GetType());
							}
						} else {
							properties = GetPropertiesByDataSourceType(binding.DataSource.GetType());
						}
				}
			return properties;
		}
		static PropertyDescriptorCollection GetPropertiesByDataSourceType(Type dataSourceType) {
			bool isTypedList = false;
			Type rowType = ListDataControllerHelper.GetRowType(dataSourceType, out isTypedList);
			// A null row type yields null, and GetProperty(Binding) then returns null as well.
			if (rowType != null)  {
				return TypeDescriptor.GetProperties(rowType);
			}
			return null;
		}
		static bool HasRootPath(string path) {
			if(string.IsNullOrEmpty(path))
				return false;
			// The test is greater than zero, so a path with a leading dot, such as ".Name", does
			// not count as having a root.
			return (path.IndexOf('.') > 0);
		}
		static string GetRootPath(ref string path) {
			if(string.IsNullOrEmpty(path))
				return null;
			int pos = path.IndexOf('.');
			if(pos > 0) {
				string rootField = path.Substring(0, pos);
				// The path is passed by ref and shrinks to the remainder: "A.B.C" returns "A" and
				// leaves "B.C".
				path = path.Substring(pos + 1);
				return rootField;
			}
			return null;
		}
		static PropertyDescriptor GetProperty(string path, PropertyDescriptorCollection properties) {
			if(string.IsNullOrEmpty(path))
				return null;
			string rootPath = GetRootPath(ref path);
			if(!string.IsNullOrEmpty(rootPath)) {
				PropertyDescriptor subDescriptor = properties[rootPath];
				if(subDescriptor != null) {
					return GetProperty(path, subDescriptor.GetChildProperties());
				} 
				// An unknown segment ends the walk with null, and no other branch is tried.
				return null;
			} else {
				return properties[path];
			}
		}
		#endregion
	}
}
