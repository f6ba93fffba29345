using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DevExpress.XtraEditors {
    /// <summary>
    /// Implicit values are None 0, Expanding 1, Collapsing 2, ForceExpanding 3 and Expand 4. Stored
    /// or compared values depend on this order.
    /// </summary>
    public enum PanelState { 
        /// <summary>
        /// Default external value meaning that layout mode will be defined by using an alternative mechanism. 
        /// </summary>
        None,
        /// <summary>
        /// Indicates that a collapsible layout item or control is expanding
        /// </summary>
        Expanding,
        /// <summary>
        /// Indicates that a collapsible layout item or control is collapsing
        /// </summary>
        Collapsing,
        /// <summary>
        /// Forces the expanding operation
        /// </summary>
        ForceExpanding,
        /// <summary>
        /// The layout item or control is expanded initially. 
        /// </summary>
        Expand
    }
}
