/*
 * Base for an appearance group that owns AppearanceObject instances and reports their changes
 * through one Changed event. Appearances built by CreateAppearance forward their own Changed
 * events to OnChanged. OnChanged raises Changed only while the update counter is zero, so a
 * BeginUpdate/EndUpdate pair turns many changes into one notification. Reset runs the subclass's
 * OnResetCore inside such a pair. The loading state comes from the owner, and property filtering
 * goes through an overridable hook.
 */
using System;
using System.ComponentModel;
namespace DevExpress.Utils {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class BaseOwnerAppearance : IDisposable, IAppearanceOwner, ISupportAppearanceObjectPropertiesFilter {
		protected abstract void OnResetCore();	   
		[ 
#pragma warning disable 1591
		DescriptionAttribute("")]
#pragma warning restore 1591
		public event EventHandler Changed;
		public BaseOwnerAppearance(IAppearanceOwner owner) {
			this.owner = owner;
			this.lockUpdate = 0;
		}
		/// <summary>
		/// With no owner the group never reports itself as loading.
		/// </summary>
		bool IAppearanceOwner.IsLoading { get { return owner != null && owner.IsLoading; } }
		protected virtual AppearanceObject CreateAppearance() {
			AppearanceObject res = new AppearanceObject(this, true);
			res.Changed += new EventHandler(OnApperanceChanged);
			return res;
		}
		protected virtual void DestroyAppearance(AppearanceObject appearance) {
			if(appearance == null) return;
			// Unhooks before disposing, so the disposed appearance can no longer trigger OnChanged
			// here.
			appearance.Changed -= new EventHandler(OnApperanceChanged);
			appearance.Dispose();
		}
		public virtual void Dispose() {
			Changed = null;
		}
		public virtual void BeginUpdate() {
			lockUpdate++;
		}
		public virtual void EndUpdate() {
			// Calls must pair with BeginUpdate: only the call that brings the counter back to zero
			// raises Changed, once for all changes made in between.
			if(--lockUpdate == 0) {
				OnChanged();
			}
		}
		public virtual void Reset() {
			this.BeginUpdate();
			try {
				OnResetCore();
			}
			finally {
				this.EndUpdate();
			}
		}
		protected virtual void OnChanged() {
			if(lockUpdate != 0) return;
			if(Changed != null) Changed(this, EventArgs.Empty);
		}
		protected void OnApperanceChanged(object sender, EventArgs e) {
			this.OnChanged();
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerialize() {
			var properties = TypeDescriptor.GetProperties(this);
			foreach (PropertyDescriptor property in properties) {
				if (property.SerializationVisibility != DesignerSerializationVisibility.Hidden)
					if (property.ShouldSerializeValue(this))
						return true;
			}
			return false;
		}
		#region ISupportAppearanceObjectPropertiesFilter implementation
		PropertyDescriptorCollection ISupportAppearanceObjectPropertiesFilter.FilterPropertyDescriptorCollection(ITypeDescriptorContext context, PropertyDescriptorCollection properties) {
			return this.FilterDescriptorCollectionCore(context, properties);
		}
		protected virtual PropertyDescriptorCollection FilterDescriptorCollectionCore(ITypeDescriptorContext context, PropertyDescriptorCollection properties) {
			return properties;
		}
		#endregion
		protected IAppearanceOwner OwnerCore { get { return owner; } }
		IAppearanceOwner owner;
		protected int lockUpdate;
	}
}
