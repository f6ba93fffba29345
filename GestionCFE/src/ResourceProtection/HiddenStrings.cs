using System;

namespace A
{
    /// <summary>
    /// Stand-in for the portal's hidden string table accessor (CFEManager). The code hides these
    /// strings from a reader; this build decodes none, so each call throws and the job that needs
    /// a hidden string stops there.
    /// </summary>
    internal static class c142a59d0f7d92c2cadb5dcc260248a34
    {
        internal static string c70fa3f173d207ce877c6843fe3d7c2c4(int index)
        {
            throw new NotSupportedException("Hidden string " + index + ": not decoded in this build.");
        }
    }
}
