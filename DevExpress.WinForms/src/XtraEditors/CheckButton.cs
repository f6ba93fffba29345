/*
 * Turns a push button into a toggle: releasing the left mouse button, releasing Space or pressing
 * the mnemonic key flips Checked, and the pressed look follows Checked through DownCore and
 * UpdateButtonState. Buttons that share a parent and the same non-negative GroupIndex act like
 * radio buttons. Checking one clears the others through their fields, leaves TabStop only on the
 * checked one, and raises CheckedChanged for each sibling that was cleared. AllowAllUnchecked
 * decides whether a group's last checked button may be unchecked, and setting it copies the value
 * onto the other group members.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors.ViewInfo;
using System.ComponentModel;
namespace DevExpress.XtraEditors {
	public class CheckButton : SimpleButton {
		/// <summary>
		/// Key for the CheckedChanged handler in the inherited Events list, created once in the
		/// static constructor and shared by every CheckButton.
		/// </summary>
		static object checkedChanged;
		static CheckButton() {
			checkedChanged = new object();
		}
		bool isChecked, allowAllUnchecked;
		int groupIndex;
		[DXCategory(CategoryName.Events), Description("")]
		public event System.EventHandler CheckedChanged {
			add { Events.AddHandler(checkedChanged, value); }
			remove { Events.RemoveHandler(checkedChanged, value); }
		}
		public CheckButton() {
			isChecked = allowAllUnchecked = false;
			groupIndex = -1;
		}
		public CheckButton(bool check) : this() {
			isChecked = check;
		}
		[SmartTagProperty("Allow All Unchecked", ""), DefaultValue(false), DXCategory(CategoryName.Behavior), Description("")]
		public virtual bool AllowAllUnchecked { 
			get { return allowAllUnchecked; }
			set {
				if(AllowAllUnchecked == value) return;
				allowAllUnchecked = value;
				// Copies the value to the current group siblings so the group shares one rule;
				// changing GroupIndex later does not sync this flag.
				if(GroupIndex != -1) SetAllowAllUnchecked(value);
			}
		}
		[DefaultValue(-1), DXCategory(CategoryName.Behavior), Description("")]
		public virtual int GroupIndex {
			get { return groupIndex; }
			set {
				if(GroupIndex == value) return;
				groupIndex = value;
				LayoutChanged();
			}
		}
		[DefaultValue(false), DXCategory(CategoryName.Appearance), Description("")]
		public virtual bool Checked {
			get { return isChecked; }
			set {
				if(Checked == value) return;
				// Example: in a group without AllowAllUnchecked, setting Checked to false on the
				// checked button returns with no change and no event, so one button stays checked;
				// setting it to true clears the siblings first.
				if(IsGrouped) {
					if(!AllowAllUnchecked) {
						if(!value)
							return;
						isChecked = value;
						UnToggleAll();
					}
					else {
						isChecked = value;
						if(value)
							UnToggleAll();
					}
				}
				isChecked = value;
				UpdateButtonState();
				RaiseCheckedChanged();
			}
		}
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			// A button checked before its handle existed gets its pressed look once the handle is
			// made.
			if(Checked) UpdateButtonState();
		}
		protected virtual void UpdateButtonState() {
			UpdatePressedState(Checked);
		}
		protected bool IsGrouped { get { return GroupIndex > -1; } }
		protected internal override bool DownCore { get { return Checked; } }
		public virtual void Toggle() {
			Checked = !Checked;
		}
		protected virtual void UnToggleAll() {
			if(Parent != null && IsGrouped)
				foreach(Control c in Parent.Controls) {
					CheckButton b = c as CheckButton;
					if(b == null || b.GroupIndex != GroupIndex) continue;
					// Only the button being checked keeps TabStop, so tabbing into the group lands
					// on its checked member.
					b.TabStop = b == this;
					if(b == this) continue;
					bool res = b.isChecked;
					// Writes the field rather than Checked, so the sibling skips its own group
					// logic and the rule that forbids unchecking; its event fires only if it
					// really was checked.
					b.isChecked = false;
					b.UpdateButtonState();
					if(res) b.RaiseCheckedChanged();
				}
		}
		protected void SetAllowAllUnchecked(bool value) {
			if(Parent != null && IsGrouped)
				foreach(Control c in Parent.Controls) {
					CheckButton b = c as CheckButton;
					if(b == null || b.GroupIndex != GroupIndex || b == this) continue;
					b.allowAllUnchecked = value;
				}
		}
		protected virtual void RaiseCheckedChanged() {
			System.EventHandler handler = (System.EventHandler)Events[checkedChanged];
			if(handler != null) handler(this, System.EventArgs.Empty);
		}
		protected override void OnCreateControl() {
			base.OnCreateControl();
			if(IsGrouped) TabStop = Checked;
		}
		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);
			if(e.Handled) return;
			if(e.KeyData == Keys.Space && !GetValidationCanceled()) Toggle();
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			// The click test is evaluated before the base handler runs, so the toggle decision
			// uses the state at the moment of release.
			bool click = e.Button == MouseButtons.Left && ShouldProcessMouseClick(e);
			base.OnMouseUp(e);
			if(click) Toggle();
		}
		protected override bool ProcessMnemonic(char charCode) {
			if(IsMnemonic(charCode, Text) && CanSelect) {
				// Focus moves only when this button's form is the active form or that form's
				// active MDI child; the toggle happens only if the button then has focus, and the
				// mnemonic counts as handled either way.
				if(Form.ActiveForm == FindForm() ||
					(Form.ActiveForm != null && Form.ActiveForm.ActiveMdiChild == FindForm()))
					Select();
				if(Focused && !GetValidationCanceled()) Toggle();
				return true;
			}
			return false;
		}
		protected override BaseStyleControlViewInfo CreateViewInfo() {
			return new CheckButtonViewInfo(this);
		}
	}
}
