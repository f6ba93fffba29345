/*
 * A drop-down panel lists the field names of the edited flag enum value as check boxes. Checking
 * or unchecking an item sets or clears that field's bits in editValue, then recomputes every check
 * mark from the new value. A nonzero lockCheckUpdate makes the ItemCheck handler ignore the events
 * raised while the list is being filled or rechecked. Enter closes the drop-down and keeps the
 * value, while Escape restores the value captured when EditValue was set. The editor's none option
 * is special: checking it clears every other option, and unchecking it enables them all.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Utils;
namespace DevExpress.Utils.Editors {
    internal class AttributesEditorForm : Panel {
        AttributesEditor mainEditor;
        AttributesListBox listBox;
        object editValue, originalValue;
        /// <summary>
        /// Counts the updates in progress. While it is nonzero, listBox_ItemCheckEventHandler
        /// returns at once.
        /// </summary>
        int lockCheckUpdate = 0;
        internal ITypeDescriptorContext context;
        public AttributesEditorForm(AttributesEditor editor) {
            this.mainEditor = editor;
            this.BorderStyle = BorderStyle.None;
            this.Padding = new Padding(0);
            listBox = new AttributesListBox();
            listBox.BorderStyle = BorderStyle.None;
            listBox.Dock = DockStyle.Fill;
            listBox.ItemCheck += new ItemCheckEventHandler(listBox_ItemCheckEventHandler);
            mainEditor.SetupListBox(listBox);
            this.Controls.Add(listBox);
            // The initial height fits seven rows, each ItemHeight plus one pixel, plus the list's
            // vertical margin.
            this.ClientSize = new Size(0, (listBox.ItemHeight + 1) * 7 + listBox.Margin.Vertical);
        }
        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            listBox.Focus();
        }
        protected override bool ProcessDialogKey(Keys keyData) {
            if(keyData == Keys.Return) {
                this.mainEditor.edSvc.CloseDropDown();
                return true;
            }
            else if(keyData == Keys.Escape) {
                // Escape discards the changes by going back to the value captured when EditValue
                // was last set.
                this.editValue = this.originalValue;
                this.mainEditor.edSvc.CloseDropDown();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// ItemCheck fires before the check state changes, so the new state is taken from
        /// e.NewValue. The whole list is then rechecked from editValue under the lock, because one
        /// option can change several others.
        /// </summary>
        protected void listBox_ItemCheckEventHandler(object sender, ItemCheckEventArgs e) {
            if(lockCheckUpdate != 0) return;
            BeginUpdate();
            listBox.BeginUpdate();
            try {
                string optionName = listBox.Items[e.Index].ToString();
                if(e.NewValue == CheckState.Checked)
                    EnableOption(optionName);
                else
                    DisableOption(optionName);
                UpdateListBox();
            }
            finally {
                listBox.EndUpdate();
                EndUpdate();
            }
        }
        private void BeginUpdate() { lockCheckUpdate++; }
        private void EndUpdate() { lockCheckUpdate--; }
        /// <summary>
        /// Used when the none option is unchecked: every other option is enabled.
        /// </summary>
        private void SelectAll() {
            foreach(string optionName in listBox.Items) {
                if(optionName != mainEditor.noneOption)
                    EnableOption(optionName);
            }
        }
        /// <summary>
        /// Used when the none option is checked: every other option is cleared.
        /// </summary>
        private void ClearAll() {
            foreach(string optionName in listBox.Items) {
                if(optionName != mainEditor.noneOption)
                    DisableOption(optionName);
            }
        }
        private void UpdateListBox() {
            listBox.ListBoxBeginUpdate();
            try {
                for(int i = 0; i < listBox.Items.Count; i++) {
                    string optionName = listBox.Items[i].ToString();
                    listBox.SetItemChecked(i, IsOptionEnabled(optionName));
                }
            }
            finally {
                listBox.ListBoxEndUpdate();
            }
        }
        protected int GetOptionValue(string optionName) { return this.mainEditor.GetOptionValue(EditValue, optionName); }
        /// <summary>
        /// Rebuilds a value of the edited enum's type from the combined integer.
        /// </summary>
        protected void ConvertFromInt(int value) { this.editValue = Enum.ToObject(EditValue.GetType(), value); }
        protected void DisableOption(string optionName) {
            if(optionName == mainEditor.noneOption) {
                SelectAll();
                return;
            }
            // Clears the option's bits. For example, 5 (0101) with option 4 gives 1.
            ConvertFromInt((int)editValue & ~GetOptionValue(optionName));
        }
        protected void EnableOption(string optionName) {
            if(optionName == mainEditor.noneOption) {
                ClearAll();
                return;
            }
            // Sets the option's bits. For example, 1 with option 4 gives 5.
            ConvertFromInt((int)editValue | GetOptionValue(optionName));
        }
        /// <summary>
        /// The none option counts as checked only when the whole value equals its value. Any other
        /// option needs all of its bits set, so a two-bit option 6 against value 4 gives 4 &amp; 6
        /// = 4, which is not 6, and stays unchecked.
        /// </summary>
        protected bool IsOptionEnabled(string optionName) {
            int convertedEditValue = (int)editValue;
            if(optionName == mainEditor.noneOption)
                return convertedEditValue == GetOptionValue(optionName);
            else
                return (convertedEditValue & GetOptionValue(optionName)) == GetOptionValue(optionName);
        }
        /// <summary>
        /// The setter stores the value as both current and original, rebuilds the items under the
        /// lock and resizes the panel.
        /// </summary>
        public object EditValue {
            get { return editValue; }
            set {
                if(editValue == value) return;
                this.originalValue = this.editValue = value;
                listBox.Items.Clear();
                ArrayList fields = this.mainEditor.GetFields(this.context, this.editValue, this.editValue.GetType());
                BeginUpdate();
                try {
                    foreach(FieldInfo field in fields)
                        listBox.Items.Add(field.Name, IsOptionEnabled(field.Name) ? CheckState.Checked : CheckState.Unchecked);
                }
                finally { EndUpdate(); }
                // The height is capped at 15 rows, so an enum with 20 fields shows 15 and scrolls.
                int fieldCount = Math.Min(listBox.Items.Count, 15);
                ClientSize = new Size(Size.Width, (listBox.ItemHeight + 1) * fieldCount + listBox.Margin.Vertical);
            }
        }
    }
}
