// Stand-in for the hidden, numbered string table that EntityServices_-_procesos reads as
// Translate.GetInstance().GetString(n): the code hides these texts and they are not decoded here.
// Every lookup throws, so a job whose path needs one stops there.
using System;

namespace BelreVex.Cfe.Core.Services
{
    internal sealed class Translate
    {
        private static readonly Translate instance = new Translate();

        internal static Translate GetInstance()
        {
            return instance;
        }

        internal string GetString(int index)
        {
            throw new NotSupportedException("Hidden string " + index + ": not decoded in this build.");
        }
    }
}
