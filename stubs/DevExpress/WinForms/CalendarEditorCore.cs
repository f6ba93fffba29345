// Stand-in for the parts of the DevExpress editor core that 001's month popup editor (MonthPopupEdit and its repository item) and the
// calendar's month list call, written from their callers: repository items with batched property changes, the editor
// registry, a popup editor whose popup is a borderless window, and the activator that opens an editor's popup over
// another control. The popup's content comes from the editor (CreatePopupControl); the month list's own popup form is
// in no file, so its popup opens empty and closes with no value.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository {
	/// <summary>The settings of an editor, kept apart from the editor so one item can serve several editors.</summary>
	public class RepositoryItem : Component {
		int lockUpdate;
		public object Tag { get; set; }
		public virtual string EditorTypeName { get { return string.Empty; } }
		public event EventHandler PropertiesChanged;
		public void BeginUpdate() { lockUpdate++; }
		public void EndUpdate() { if(--lockUpdate == 0) OnPropertiesChanged(); }
		public bool IsLockUpdate { get { return lockUpdate > 0; } }
		protected virtual void OnPropertiesChanged() {
			if(IsLockUpdate) return;
			if(PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty);
		}
		protected AppearanceObject CreateAppearance(string name) {
			AppearanceObject res = new AppearanceObject(name);
			res.Changed += (s, e) => OnPropertiesChanged();
			return res;
		}
		protected void DestroyAppearance(AppearanceObject appearance) { if(appearance != null) appearance.Dispose(); }
		protected virtual void DestroyAppearances() { }
		public virtual void Assign(RepositoryItem item) { Tag = item.Tag; }
		/// <summary>A new editor of the registered type, with these settings.</summary>
		public virtual BaseEdit CreateEditor() {
			BaseEdit edit = EditorRegistrationInfo.Default.Editors[EditorTypeName].CreateEditor();
			edit.Properties.Assign(this);
			return edit;
		}
		protected override void Dispose(bool disposing) {
			if(disposing) DestroyAppearances();
			base.Dispose(disposing);
		}
	}
	public class RepositoryItemPopupBase : RepositoryItem {
		public Size PopupFormSize { get; set; }
		public event ClosedEventHandler Closed;
		/// <summary>Copies the settings and the Closed handlers, so an editor made from this item reports to them.</summary>
		public override void Assign(RepositoryItem item) {
			base.Assign(item);
			RepositoryItemPopupBase source = item as RepositoryItemPopupBase;
			if(source == null) return;
			PopupFormSize = source.PopupFormSize;
			Closed = source.Closed;
		}
		protected internal virtual void RaiseClosed(object sender, ClosedEventArgs e) {
			if(Closed != null) Closed(sender, e);
		}
	}
}

namespace DevExpress.XtraEditors.Controls {
	public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);
	public class ClosedEventArgs : EventArgs {
		public ClosedEventArgs(PopupCloseMode closeMode) { CloseMode = closeMode; }
		public PopupCloseMode CloseMode { get; private set; }
	}
}

namespace DevExpress.Accessibility {
	/// <summary>The accessibility object type registered for button editors.</summary>
	public class ButtonEditAccessible : AccessibleObject { }
}

namespace DevExpress.XtraEditors.Drawing {
	/// <summary>Paints a button editor: its background in the paint appearance and its border.</summary>
	public class ButtonEditPainter : BaseControlPainter {
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			info.ViewInfo.PaintAppearance.FillRectangle(info.Cache, info.ViewInfo.Bounds);
		}
	}
}

namespace DevExpress.XtraEditors.ViewInfo {
	public class PopupBaseEditViewInfo : BaseStyleControlViewInfo {
		public PopupBaseEditViewInfo(BaseStyleControl owner) : base(owner) { }
	}
}

namespace DevExpress.XtraEditors.Registrator {
	/// <summary>What the registry knows of an editor: its name and the types that make it up.</summary>
	public class EditorClassInfo {
		public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseControlPainter painter, bool designTimeVisible, Image image, Type accessibleType) {
			Name = name; EditorType = editorType; PropertiesType = propertiesType; ViewInfoType = viewInfoType;
			Painter = painter; DesignTimeVisible = designTimeVisible; Image = image; AccessibleType = accessibleType;
		}
		public string Name { get; private set; }
		public Type EditorType { get; private set; }
		public Type PropertiesType { get; private set; }
		public Type ViewInfoType { get; private set; }
		public BaseControlPainter Painter { get; private set; }
		public bool DesignTimeVisible { get; private set; }
		public Image Image { get; private set; }
		public Type AccessibleType { get; private set; }
		public BaseEdit CreateEditor() { return (BaseEdit)Activator.CreateInstance(EditorType, true); }
		public RepositoryItem CreateRepositoryItem() { return (RepositoryItem)Activator.CreateInstance(PropertiesType, true); }
	}
	public class EditorClassInfoCollection {
		readonly Dictionary<string, EditorClassInfo> items = new Dictionary<string, EditorClassInfo>();
		/// <summary>A name registered again keeps its first registration.</summary>
		public void Add(EditorClassInfo info) { if(!items.ContainsKey(info.Name)) items.Add(info.Name, info); }
		public EditorClassInfo this[string name] { get { EditorClassInfo res; return items.TryGetValue(name, out res) ? res : null; } }
		public int Count { get { return items.Count; } }
	}
	public class EditorRegistrationInfo {
		static readonly EditorRegistrationInfo defaultInfo = new EditorRegistrationInfo();
		public static EditorRegistrationInfo Default { get { return defaultInfo; } }
		public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();
	}
}

namespace DevExpress.XtraEditors {
	using DevExpress.XtraEditors.Registrator;
	/// <summary>An editor: a control with an edit value and the repository item that holds its settings.</summary>
	[ToolboxItem(false)]
	public class BaseEdit : BaseStyleControl {
		RepositoryItem properties;
		object editValue;
		public virtual string EditorTypeName { get { return string.Empty; } }
		protected virtual RepositoryItem CreateRepositoryItem() {
			EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
			return info == null ? new RepositoryItem() : info.CreateRepositoryItem();
		}
		public RepositoryItem Properties { get { return properties ?? (properties = CreateRepositoryItem()); } }
		protected override BaseStyleControlViewInfo CreateViewInfo() {
			EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
			if(info != null && info.ViewInfoType != null) return (BaseStyleControlViewInfo)Activator.CreateInstance(info.ViewInfoType, this);
			return new BaseStyleControlViewInfo(this);
		}
		public event EventHandler EditValueChanged;
		public object EditValue {
			get { return editValue; }
			set {
				if(object.Equals(editValue, value)) return;
				editValue = value;
				if(EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
				LayoutChanged();
			}
		}
		public virtual bool EditorContainsFocus { get { return ContainsFocus; } }
		protected override void Dispose(bool disposing) {
			if(disposing && properties != null) properties.Dispose();
			base.Dispose(disposing);
		}
	}
	/// <summary>An editor with a popup: a borderless window below it that closes when it loses focus or on Escape.</summary>
	[ToolboxItem(false)]
	public class PopupBaseEdit : BaseEdit {
		Form popupForm;
		public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }
		public bool IsPopupOpen { get { return popupForm != null; } }
		protected virtual Control CreatePopupControl() { return null; }
		/// <summary>Below the editor, as wide as the popup size asks or else as the editor.</summary>
		protected internal virtual Rectangle CalcPopupFormBounds(Size size) {
			Rectangle editor = RectangleToScreen(ClientRectangle);
			return new Rectangle(editor.X, editor.Bottom, size.Width > 0 ? size.Width : editor.Width, size.Height > 0 ? size.Height : editor.Height * 7);
		}
		public virtual void ShowPopup() {
			if(IsPopupOpen) return;
			Form form = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, KeyPreview = true };
			Control content = CreatePopupControl();
			if(content != null) { content.Dock = DockStyle.Fill; form.Controls.Add(content); }
			form.Bounds = CalcPopupFormBounds(Properties.PopupFormSize);
			form.Deactivate += (s, e) => ClosePopup(PopupCloseMode.Immediate);
			form.KeyDown += (s, e) => { if(e.KeyCode == Keys.Escape) ClosePopup(PopupCloseMode.Cancel); };
			popupForm = form;
			form.Show(FindForm());
		}
		/// <summary>Closes the popup and then tells the repository item's Closed handlers.</summary>
		public virtual void ClosePopup(PopupCloseMode closeMode) {
			Form form = popupForm;
			if(form == null) return;
			popupForm = null;
			form.Close();
			form.Dispose();
			Properties.RaiseClosed(this, new ClosedEventArgs(closeMode));
		}
	}
	/// <summary>Opens the popup of an editor made from a repository item, over bounds of another control.</summary>
	public class PopupEditActivator {
		public bool UseEditValue { get; set; }
		public object EditValue { get; set; }
		public Control Owner { get; set; }
		public Rectangle OwnerFakeBounds { get; set; }
		public RepositoryItemPopupBase PopupItem { get; set; }
		public PopupBaseEdit Editor { get; private set; }
		public void ShowPopup(Rectangle bounds) {
			ClosePopup();
			PopupBaseEdit edit = (PopupBaseEdit)PopupItem.CreateEditor();
			edit.Bounds = bounds;
			edit.Visible = false;
			if(Owner != null) Owner.Controls.Add(edit);
			if(UseEditValue) edit.EditValue = EditValue;
			Editor = edit;
			edit.ShowPopup();
		}
		public void ClosePopup() {
			PopupBaseEdit edit = Editor;
			if(edit == null) return;
			Editor = null;
			if(edit.IsPopupOpen) edit.ClosePopup(PopupCloseMode.Normal);
			if(edit.Parent != null) edit.Parent.Controls.Remove(edit);
			edit.Dispose();
		}
	}
}
