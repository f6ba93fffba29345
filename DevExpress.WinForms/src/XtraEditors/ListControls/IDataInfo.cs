/*
 * Exposes two getter-only member-name strings, one for values and one for display.
 */
namespace DevExpress.XtraEditors.ListControls {
	public interface IDataInfo {
		string ValueMember { get; }
		string DisplayMember { get; }
	}
} 
