/*
 * Fixed Spanish texts for the licence activation window, kept as compile-time constants. Some of
 * them are format strings whose placeholders must match the arguments that callers supply.
 */
namespace App.UcfeConfiguration
{
    /// <summary>
    /// Texts of the licence activation window.
    /// </summary>
    internal static class Resource
    {
        public const string ActivarHubButton = "Activar";
        public const string ActualizarLicenciaButton = "Actualizar licencia";
        /// <summary>
        /// Four placeholders, so it needs exactly four arguments. Fewer arguments make
        /// string.Format throw.
        /// </summary>
        public const string IdLicenciaFormatString = "{0}-{1}-{2}-{3}";
        public const string IngresarLicenciaLabel = "Ingrese la licencia";
        /// <summary>
        /// This message and the next end with a space, so any text appended after them stays
        /// separated.
        /// </summary>
        public const string MensajeActivarHubOk = "La licencia se activó correctamente. ";
        public const string MensajeActualizacionLicenciaOk = "La licencia se actualizó correctamente. ";
        /// <summary>
        /// Takes one argument in {0}. Its _SinFechas counterpart below takes none.
        /// </summary>
        public const string MensajeActualizacionLicenciaOk_ConFechas = "La licencia vence el {0}.";
        public const string MensajeActualizacionLicenciaOk_SinFechas = "La licencia no tiene vencimiento.";
        public const string MensajeActualizandoLicencia = "Actualizando la licencia...";
        public const string MensajeActualizarLicencia = "La licencia está próxima a vencer, actualícela.";
        public const string MensajeAnteLicenciaLabel = "Licencia";
        public const string MensajeErrorInesperado_ContactarSoporte = "Se produjo un error inesperado, contacte a soporte.";
        public const string MensajeIngresoPorLicenciaManual = "Ingrese la licencia manualmente.";
        /// <summary>
        /// Takes two arguments: {0} comes first and {1} follows the fixed text.
        /// </summary>
        public const string MensajeLicenciaActualizadaDesdeServidorLicenciamiento = "{0} Respuesta del servidor de licencias: {1}";
        public const string MensajeLicenciaInvalida_CompletarCampos = "Complete todos los campos de la licencia.";
        public const string MensajeLicenciaInvalida_InstalacionNoEncontrada = "No se encontró la instalación en el servidor de licencias.";
        public const string MensajeLicenciaInvalida_LicenciaNoEncotrada = "No se encontró la licencia en el servidor de licencias.";
        public const string MensajeLicenciaInvalida_Reingresar = "La licencia no es válida, vuelva a ingresarla.";
        public const string MensajeLlenarCamposObligatorios = "Complete los campos obligatorios.";
        public const string MensajeModificarNumeroLicenciaDesdeServidorLicenciamiento = "Modifique el número de licencia desde el servidor de licencias.";
    }
}
