namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Log texts of the server's tasks.
    /// </summary>
    public static class MessagesDefinitions
    {
        public static class Core
        {
            public const string MonitorTask_ServiceToExecute = "[{0}] Monitoreo: ejecutando el servicio.";
            public const string MonitorTask_ServiceOperational = "[{0}] Monitoreo: el servicio está operativo.";
        }
    }
}
