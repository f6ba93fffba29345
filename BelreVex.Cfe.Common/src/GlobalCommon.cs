namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Names used by LogUtils: the event-log source, and the folder and daily file (formatted with
    /// year, month and day) of the text log beside the program.
    /// </summary>
    public static class GlobalCommon
    {
        public const string LogEventName = "UCFE";

        public const string LogDirectoryName = "Logs";

        public const string LogFileName = "Ucfe_{0:D4}{1:D2}{2:D2}.log";
    }
}
