// Stand-in for the hidden string table of this assembly: the code hides its strings behind
// numbers and they are not decoded here. Every lookup throws, so a job whose path needs one
// stops there.
using System;

internal static class StringTable
{
    internal static string c70fa3f173d207ce877c6843fe3d7c2c4(int index)
    {
        throw new NotSupportedException("Hidden string " + index + ": not decoded in this build.");
    }

    internal static string Get(int index)
    {
        return c70fa3f173d207ce877c6843fe3d7c2c4(index);
    }

    internal static string GetString(int index)
    {
        return c70fa3f173d207ce877c6843fe3d7c2c4(index);
    }
}
