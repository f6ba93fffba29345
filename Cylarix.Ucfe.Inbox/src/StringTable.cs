using System;

namespace Cylarix.Ucfe.Inbox
{
    /// <summary>
    /// The table of hidden strings that Txt2Xml reads by position. The table is not part of the
    /// sources and nothing is decoded here: every read fails, naming the position asked for.
    /// </summary>
    internal static class StringTable
    {
        internal static string ReadString(int posicion)
        {
            throw new NotSupportedException(string.Format("Hidden string {0} of Cylarix.Ucfe.Inbox is not available.", posicion));
        }
    }
}
