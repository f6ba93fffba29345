using System;
using System.IO;

namespace A
{
    /// <summary>
    /// Stand-in for the decoder of the assembly's hidden resources and strings. The code hides
    /// them from a reader; this project decodes none, so each call throws and the job that needs
    /// a hidden string stops there.
    /// </summary>
    internal static class c517f9473555605ca397fdae786fe0f3b
    {
        internal static byte[] cb81c4119a9183f0770084bf800d17f04(long key, Stream stream)
        {
            throw new NotSupportedException("Hidden resource: not decoded in this build.");
        }
    }

    /// <summary>
    /// Stand-in for the hidden string table accessor: decodes nothing (see above).
    /// </summary>
    internal static class c142a59d0f7d92c2cadb5dcc260248a34
    {
        internal static string c70fa3f173d207ce877c6843fe3d7c2c4(int index)
        {
            throw new NotSupportedException("Hidden string " + index + ": not decoded in this build.");
        }
    }
}
