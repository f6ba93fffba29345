/*
 * Declares a one-member interface whose getter-only Ignore flag is the whole contract.
 */
namespace DevExpress.XtraEditors.Drawing {
	public interface IChildControlsIgnoreMouseWheel {
		bool Ignore {get;}
	}
} 
