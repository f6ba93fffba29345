/*
 * Runs DevExpress' AttributesEditor on an AnchorStyles value with a test editor service. The
 * service's DropDownControl takes the CheckedListBox the editor shows, checks one item by its text
 * and returns, after which EditValue gives the combined value. Checking Left on Top gives Top and
 * Left together; checking None on that result gives None.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.Utils.Editors;
using Xunit;

namespace UcfeSuite.Tests.Devexpress
{
    public class AttributesEditorTests
    {
        private class DropDownService : IWindowsFormsEditorService, IServiceProvider
        {
            private readonly string check;
            public DropDownService(string check) { this.check = check; }
            /// <summary>
            /// The editor asks the provider for the editor service, so the object returns itself
            /// for that type and null for any other.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void DropDownControl(Control control)
            {
                // The checked list is taken as the first child of the control the editor drops
                // down.
                var list = (CheckedListBox)control.Controls[0];
                // The item is found by its display text, such as Left or None.
                list.SetItemChecked(list.Items.IndexOf(check), true);
            }
            public void CloseDropDown() { }
            /// <summary>
            /// Returns None, since the flag editor only uses the drop-down.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
        }

        [Fact]
        public void CheckingAFlagAddsItToTheValueAndCheckingNoneClearsEveryFlag()
        {
            var editor = new AttributesEditor();

            object added = editor.EditValue(null, new DropDownService("Left"), AnchorStyles.Top);
            Assert.Equal(AnchorStyles.Top | AnchorStyles.Left, added);

            object cleared = editor.EditValue(null, new DropDownService("None"), added);
            Assert.Equal(AnchorStyles.None, cleared);
        }
    }
}
