/*
 * Declares an IUnknown-based COM interface, bound by GUID, that reports whether a top-level window
 * is on the current virtual desktop.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing.Helpers
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("a5cd92ff-29be-454c-8d04-d82879fb3f1b")]
    public interface IVirtualDesktopManager
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT as the IntPtr instead of throwing; the answer comes
        /// back in the out int.
        /// </summary>
        [PreserveSig]
        IntPtr IsWindowOnCurrentVirtualDesktop(IntPtr topLevelWindow, out int onCurrentDesktop);
    }
}
