using System;

namespace DevExpress.Utils.Drawing
{
    //
    // Summary:
    //     Lists the available members of the DevExpress.Utils.Drawing.ObjectState enumeration.
    [Flags]
    public enum ObjectState
    {
        //
        // Summary:
        //     The normal object state.
        Normal = 0,
        //
        // Summary:
        //     The Hot object state.
        Hot = 1,
        //
        // Summary:
        //     The Pressed object state.
        Pressed = 2,
        //
        // Summary:
        //     The Disabled object state.
        Disabled = 4,
        //
        // Summary:
        //     The Selected object state.
        Selected = 8
    }
}
