// Stand-in for the DevExpress design-time editor of flags-enum properties (DevExpress.Utils.Editors.AttributesEditor and
// its list box) that 001's AttributesEditorForm drops down in a property grid. The editor lists the enum's fields with a
// check box each and hands the edited value back. Built into DevExpress.WinForms.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DevExpress.Utils.Editors
{
    /// <summary>Edits a flags enum value in a drop-down of checked fields.</summary>
    public class AttributesEditor : UITypeEditor
    {
        internal IWindowsFormsEditorService edSvc;
        internal string noneOption = "None";
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.DropDown; }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null || value == null) return value;
            AttributesEditorForm form = new AttributesEditorForm(this);
            form.context = context;
            form.EditValue = value;
            edSvc.DropDownControl(form);
            return form.EditValue;
        }
        public virtual void SetupListBox(AttributesListBox listBox) { listBox.CheckOnClick = true; }
        /// <summary>The named values of the enum type.</summary>
        public virtual ArrayList GetFields(ITypeDescriptorContext context, object value, Type type)
        {
            return new ArrayList(type.GetFields(BindingFlags.Public | BindingFlags.Static));
        }
        public virtual int GetOptionValue(object value, string optionName)
        {
            return Convert.ToInt32(Enum.Parse(value.GetType(), optionName));
        }
    }
    /// <summary>The checked list of an AttributesEditor; its updates are bracketed so checks are set in one pass.</summary>
    public class AttributesListBox : CheckedListBox
    {
        public void ListBoxBeginUpdate() { BeginUpdate(); }
        public void ListBoxEndUpdate() { EndUpdate(); }
    }
}
