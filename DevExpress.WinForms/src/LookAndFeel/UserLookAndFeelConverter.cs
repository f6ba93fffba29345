/*
 * Lets a UserLookAndFeel expand in a property grid. When its owner control is a
 * DefaultLookAndFeel, the converter hides UseDefaultLookAndFeel and all non-browsable properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
namespace DevExpress.LookAndFeel {
    public class UserLookAndFeelConverter : ExpandableObjectConverter {
        static readonly string UseDefaultLookAndFeelProperty = "UseDefaultLookAndFeel";
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object _value, Attribute[] attributes) {
            PropertyDescriptorCollection pd = base.GetProperties(context, _value, attributes);
            UserLookAndFeel lf = _value as UserLookAndFeel;
            // Any other owner, or a value that is not a UserLookAndFeel, gets the base collection
            // unfiltered.
            if(lf == null || !(lf.OwnerControl is DefaultLookAndFeel)) return pd;
            ArrayList props = new ArrayList();
            foreach(PropertyDescriptor p in pd) {
                // The browsable check applies only on this filtered path.
                if(p.IsBrowsable && !object.Equals(p.Name, UseDefaultLookAndFeelProperty)) 
                    props.Add(p);
            }
            pd = new PropertyDescriptorCollection(props.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
            return pd;
        }
        /// <summary>
        /// Returning true makes the designer call GetProperties, which lets the value expand.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) { return true; }
    }
}
