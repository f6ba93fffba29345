namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Fixed texts of the library (its resource strings), in Spanish like the rest of its texts.
    /// </summary>
    public static class Literales
    {
        /// <summary>
        /// "Yes" as a setting's value, compared upper-case.
        /// </summary>
        public const string Si = "SI";

        public const string ModelNullOrEmpty = "El modelo no puede ser nulo ni vacío.";

        /// <summary>
        /// Default mail authentication method and SSL protocol: let the mail library choose.
        /// </summary>
        public const string Bien595 = "Auto";
    }

    internal static class Texts
    {
        public const string TipoCfeDesconocido = "Tipo de CFE desconocido.";
    }

    internal static class TextoFijos
    {
        public const string Proveedor = "Proveedor";
        public const string TipoDocumento = "Tipo de documento";
        public const string NroDocumento = "Nro. de documento";
    }

    /// <summary>
    /// Titles of the events a user can choose to see on the start page.
    /// </summary>
    internal static class StringsHandlerLogica
    {
        public const string Evento_ReporteRechazadoPorDgi_TituloRecepcion = "Reporte diario rechazado por DGI";
        public const string Evento_CFEDuplicado_Titulo = "CFE duplicado";
        public const string Evento_CFEConFirmaInvalida_Titulo = "CFE con firma inválida";
        public const string Evento_CFEConEstructuraInvalida_Titulo = "CFE con estructura inválida";
        public const string Evento_CFEConRUTEmisorIncorrecto_Titulo = "CFE con RUT emisor incorrecto";
        public const string Evento_CFEObservadoPorValidadores_Titulo = "CFE observado por validadores";
        public const string Evento_CfeQueNoPasaControlesDeValidadores_Titulo = "CFE que no pasa los controles de validadores";
        public const string Evento_CFERechazadoPorDGI_Titulo = "CFE rechazado por DGI";
        public const string Evento_CfeRechazadoPorReceptor_Titulo = "CFE rechazado por el receptor";
        public const string Evento_SobreRechazadoPorDGI_Titulo = "Sobre rechazado por DGI";
        public const string Evento_SobreRechazadoPorReceptor_Titulo = "Sobre rechazado por el receptor";
        public const string Evento_SobreQuedoEnEstadoError_Titulo = "Sobre en estado de error";
        public const string Evento_EjecucionconErrorProcesoActualizacionSegundoPlano_Titulo = "Proceso de actualización en segundo plano con error";
        public const string Evento_NoHayEventosHabilitados_Titulo = "No hay eventos habilitados";
    }
}
