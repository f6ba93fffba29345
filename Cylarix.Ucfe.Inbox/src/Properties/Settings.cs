namespace Cylarix.Ucfe.Inbox.Properties
{
    /// <summary>
    /// Settings of the TXT conversion.
    /// </summary>
    internal sealed class Settings
    {
        internal static Settings Instance { get; } = new Settings();

        /// <summary>
        /// The error code given to a field of the text that has a wrong value.
        /// </summary>
        internal string Format1(int linea, string texto)
        {
            return "214";
        }
    }
}
