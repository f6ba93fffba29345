namespace GestionCFE.Utils
{
    /// <summary>
    /// Stand-in for the portal's hidden string table that CFEEmitidosController reads (session
    /// keys, log and error texts). The code hides these strings from a reader; this build decodes
    /// none: every entry is null, so a job that needs one of these texts stops there.
    /// </summary>
    internal static class ResourceStrings
    {
        public static string Get(int id) { return null; }
    }
}
