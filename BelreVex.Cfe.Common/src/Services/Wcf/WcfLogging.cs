namespace WcfLogging
{
    /// <summary>
    /// Name and namespace of the SOAP header that carries the per-call trace token, so the
    /// client's and the service's log lines of one call can be matched.
    /// </summary>
    public static class AddTraceTokenMessageInspector
    {
        public const string TraceTokenHeaderName = "TraceToken";

        public const string TraceTokenHeaderNamespace = "urn:ucfe:wcf:trace";
    }

    /// <summary>
    /// Log texts of the trace-token behavior.
    /// </summary>
    public static class Resources
    {
        public static class Mensajes
        {
            public const string MensajeServiciosWcfEnviandoTokenTrazaDebug = "Enviando {0} con token de traza {1}";

            public const string MensajeServiciosWcfMensajeRespuestaDebug = "Respuesta recibida para el token de traza {0}";
        }
    }
}
