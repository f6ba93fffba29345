/*
 * ControlPresenter shows at most one of its child controls at a time and keeps that control and
 * its position in Controls in step, while ControlPresenterEditor and SelectedControlEditor let the
 * property grid pick it from a drop-down list of child names. Setting SelectedControl or
 * SelectedControlIndex drives the other through OnSelectedControlChanged and
 * OnSelectedControlIndexChanged. The equality checks in both setters stop that mutual recursion
 * once the values agree. Adding or removing children moves the selection, and each selection
 * change hides every other child and raises SelectedControlChanged.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace DevExpress.Utils.Controls {
	public class ControlPresenterEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.DropDown;
		}
		/// <summary>
		/// Returns value unchanged when there is no context, provider, presenter instance or editor
		/// service. Otherwise DropDownControl blocks until the list closes the drop-down, and the
		/// chosen control is read before the using block disposes the list; with nothing selected
		/// the result is null.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
			if (provider == null || context == null) return value;
			ControlPresenter presenter = context.Instance as ControlPresenter;
			if (presenter == null) return value;
			IWindowsFormsEditorService edSvs = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (edSvs == null) return value;
			using (SelectedControlEditor selCtrlEditor = new SelectedControlEditor(edSvs, presenter.Controls, presenter.SelectedControl)) {
				edSvs.DropDownControl(selCtrlEditor);
				return selCtrlEditor.SelectedControl;
			}
		}
	}
	/// <summary>
	/// Items are child names added in the collection's order, so SelectedIndex maps straight back
	/// to EditorControls by position.
	/// </summary>
	public class SelectedControlEditor : ListBox {
		ControlCollection controls;
		IWindowsFormsEditorService editorService;
		public SelectedControlEditor(IWindowsFormsEditorService editorService, Control.ControlCollection controls, Control selectedControl) {
			this.controls = controls;
			this.editorService = editorService;
			foreach (Control c in EditorControls) {
				this.Items.Add(c.Name);
			}
			// Items are matched by Name, so with duplicate names the first is picked, and a name
			// not found gives -1. The selection is set before the handler is attached so it does
			// not close the drop-down at once.
			this.SelectedIndex = selectedControl == null ? -1 : Items.IndexOf(selectedControl.Name);
			this.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);
		}
		/// <summary>
		/// Any selection the user makes ends the drop-down, which lets EditValue return.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(object sender, System.EventArgs e) {
			EditorService.CloseDropDown();
		}
		IWindowsFormsEditorService EditorService { get { return editorService; } }
		public ControlCollection EditorControls { get { return controls; } }
		public Control SelectedControl {
			get {
				if (SelectedIndex >= 0) {
					return EditorControls[SelectedIndex];
				}
				return null;
			}
		}
	}
	[System.ComponentModel.ToolboxItem(false)]
	public class ControlPresenter : ContainerControl {
		static readonly object selectedControlChanged = new object();
		Control selectedControl;
		int selectedControlIndex = -1;
		[Editor(typeof(ControlPresenterEditor), typeof(UITypeEditor))]
		public Control SelectedControl {
			get { return selectedControl; }
			set {
				if (SelectedControl == value)
					return;
				this.selectedControl = value;
				OnSelectedControlChanged();
			}
		}
		public int SelectedControlIndex {
			get { return selectedControlIndex; }
			set {
				if (SelectedControlIndex == value)
					return;
				// Only the upper end is clamped: with 3 children, 7 becomes 2; with no children
				// any value becomes -1.
				value = Math.Min(value, Controls.Count - 1);
				this.selectedControlIndex = value;
				OnSelectedControlIndexChanged();
			}
		}
		protected virtual void OnSelectedControlIndexChanged() {
			SelectedControl = SelectedControlIndex == -1 ? null : Controls[SelectedControlIndex];
		}
		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded(e);
			// Each added child becomes the selection, so after several additions the last one
			// added is shown.
			SelectedControl = e.Control;
		}
		protected override void OnControlRemoved(ControlEventArgs e) {
			base.OnControlRemoved(e);
			if (SelectedControl != e.Control) {
				// Removing a control ahead of the selected one shifts its position, so only the
				// stored index is refreshed; the setter is bypassed, so no event is raised.
				this.selectedControlIndex = SelectedControl == null ? -1 : Controls.IndexOf(SelectedControl);
				return;
			}
			// The selected child was removed: fall back to the first remaining child, or to none.
			SelectedControl = Controls.Count > 0 ? Controls[0] : null;
		}
		protected virtual void UpdateControlsVisibility() {
			foreach (Control ctrl in Controls) {
				ctrl.Visible = ctrl == SelectedControl;
			}
		}
		protected virtual void OnSelectedControlChanged() {
			UpdateControlsVisibility();
			// OnSelectedControlIndexChanged then finds the same control, and the SelectedControl
			// setter stops at its equality check.
			SelectedControlIndex = SelectedControl == null ? -1 : Controls.IndexOf(SelectedControl);
			RaiseSelectedControlChanged();
		}
		protected virtual void RaiseSelectedControlChanged() {
			EventHandler handler = this.Events[selectedControlChanged] as EventHandler;
			if (handler != null) handler(this, EventArgs.Empty);
		}
		[DXCategory("Events"), Description("")]
		public event System.EventHandler SelectedControlChanged {
			add { this.Events.AddHandler(selectedControlChanged, value); }
			remove { this.Events.RemoveHandler(selectedControlChanged, value); }
		}
	}
}
