/*
 * Extends a menu item with multi-column layout settings: an OptionsMultiColumn object created on
 * first access with this item as its owner, and a three-state MultiColumn switch. The owner
 * callback those options call is empty here, so changing an option triggers nothing in this item.
 */
using System.ComponentModel;
using DevExpress.Utils.Menu;
namespace DevExpress.Utils.Menu {
	public class DXMenuHeaderItem : DXMenuItem, IOptionsMultiColumnOwner {
		OptionsMultiColumn optionsMultiColumn;
		void ResetOptionsMultiColumn() { this.OptionsMultiColumn.Reset(); }
		/// <summary>
		/// The designer calls this to decide whether to write the nested options; it defers to the
		/// options object, which may be created just to answer.
		/// </summary>
		bool ShouldSerializeOptionsMultiColumn() { return this.OptionsMultiColumn.ShouldSerializeCore(); }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public OptionsMultiColumn OptionsMultiColumn {
			get {
				if(optionsMultiColumn == null) {
					optionsMultiColumn = new OptionsMultiColumn(this);
				}
				return optionsMultiColumn;
			}
		}
		DefaultBoolean multiColumn = DefaultBoolean.Default;
		[DefaultValue(DefaultBoolean.Default)]
		public DefaultBoolean MultiColumn {
			get { return multiColumn; }
			set {
				if(MultiColumn == value) return;
				multiColumn = value;
			}
		}
		#region IOptionsMultiColumnOwner Members
		void IOptionsMultiColumnOwner.OnChanged() {
		}
		#endregion
	}
}
