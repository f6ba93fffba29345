/*
 * Declares an IUnknown-based interface identified by GUID, with one method that returns an int
 * result.
 */
using DevExpress.Utils.Drawing.Helpers;
using System;
using System.Runtime.InteropServices;

namespace DevExpress.Utils.TouchHelpers {
    [Guid("41C81592-514C-48BD-A22E-E6AF638521A6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInputPanelConfiguration {
        int EnableFocusTracking();
    }
}
