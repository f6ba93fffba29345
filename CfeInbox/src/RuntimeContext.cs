namespace CfeInbox
{
    /// <summary>How this service runs: against the UCFE test platform or not (set from its settings; false by default).</summary>
    internal class RuntimeContext
    {
        private static readonly RuntimeContext current = new RuntimeContext();

        public static RuntimeContext GetCurrent() => current;

        public bool EsUcfeTest { get; set; }
    }
}
