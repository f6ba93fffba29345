namespace Cylarix.GestionUcfe.Logging
{
    /// <summary>
    /// Level of a portal log entry; Logger maps each to its log4net level.
    /// </summary>
    public enum LogType
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
