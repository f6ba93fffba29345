/*
 * Exposes one visibility flag. EditorBrowsable(Never) hides the interface from editor code
 * completion.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.Win
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IPopupOwnerVisibilityProvider
    {
        bool Visible { get; }
    }
}
