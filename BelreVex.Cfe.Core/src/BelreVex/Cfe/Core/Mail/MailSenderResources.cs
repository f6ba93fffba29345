/*
 * Keeps the mail sending task's texts as compile-time constants in one part of the partial
 * Resources class. Most are composite format strings filled by string.Format. Others are fragments
 * with leading or trailing spaces and punctuation that are meant to be concatenated. The
 * placeholder count of each string fixes how many arguments its caller must pass.
 */
namespace BelreVex.Cfe.Core.Resources
{
    /// <summary>
    /// Texts of the mail sending task (MailSenderTask): its log lines, the comments it writes to
    /// the audit logs and the names of the attachments. ServiceTaskPlantilla and
    /// ServiceTaskMensajeLibre are the key and value that mark a free-text template among a
    /// notification's parameters; ServiceTaskClienteLibre marks a company with its own printed
    /// representations.
    /// </summary>
    internal static partial class Resources
    {
        /// <summary>
        /// Texts that begin with [{0}] put their first argument in brackets at the start of the
        /// line. string.Format throws FormatException when a string has a placeholder index beyond
        /// the arguments given.
        /// </summary>
        public const string ServiceTaskLogInit0 = "[{0}] Inicio del envío de correos.";
        public const string ServiceTaskError0 = "[{0}] Error en el envío de correos.";
        public const string ServiceTaskGettingEntity0 = "[{0}] Obteniendo las empresas.";
        public const string ServiceTaskNoSeEncontraronEmpresas0 = "[{0}] No se encontraron empresas.";
        public const string ServiceTaskHasFinished0 = "[{0}] Envío de correos terminado.";
        public const string ServiceTaskInfoDisabledCompany01 = "[{0}] La empresa {1} está deshabilitada.";
        /// <summary>
        /// The date is printed from the last three arguments in reverse order: {4} first, then {3},
        /// then {2}. The :00 format pads to two digits, so 5 as {4} and 3 as {3} print 05/03/
        /// followed by {2}.
        /// </summary>
        public const string ServiceTaskError01For2LessThanPublishDate = "[{0}] La empresa {1} sale a producción el {4:00}/{3:00}/{2}: no se envían correos antes.";
        public const string ServiceTaskNotificatingCompanyClients01 = "[{0}] Notificando a los clientes de la empresa {1}.";
        public const string ServiceTaskUnexpectedEmailSendErrorToEmpresa01 = "[{0}] Error inesperado enviando los correos de la empresa {1}.";
        /// <summary>
        /// Despite the trailing 0 in the name, this takes three arguments, and the next string
        /// takes four, adding the id as {3}.
        /// </summary>
        public const string ServiceTaskInformativeMessage0 = "[{0}] Correo '{1}' enviado a {2}.";
        public const string ServiceTaskInformativeMessage0012 = "[{0}] Correo '{1}' enviado a {2} (id {3}).";
        public const string ServiceTaskQueuedEmailError0For1To2ToError3 = "[{0}] Error enviando el correo '{1}' a {2} (id {3}).";
        /// <summary>
        /// Uses {0} to {2}, with the id as {2}, while the next string puts the recipient in {2} and
        /// the id in {3}.
        /// </summary>
        public const string ServiceTaskWarningCancelMailAttachmentsType2 = "[{0}] Se cancela el correo '{1}' (id {2}): tipo de adjuntos no válido.";
        public const string ServiceTaskWarningCloseMailAttachmentType0 = "[{0}] Se cancela el correo '{1}' a {2} (id {3}): no se pudieron armar los adjuntos.";
        /// <summary>
        /// Takes five arguments, {0} to {4}, with the id last.
        /// </summary>
        public const string ServiceTaskWarningMailCannotBeSendFromAEmailSettingContactYourAdmin = "[{0}] El correo '{1}' a {2} no puede enviarse desde {3} (id {4}): revise la configuración de correo con su administrador.";
        public const string ServiceTaskAttachmentSent0 = "Adjunto del correo {0} enviado.";
        /// <summary>
        /// Unlike the texts above, there is no bracketed {0} prefix: {0} is placed inside the
        /// sentence.
        /// </summary>
        public const string ServiceTaskCanceledSendByMaximumNumberOfSubmissions = "Correo {0} cancelado por superar la cantidad máxima de envíos";
        /// <summary>
        /// These start with a space or comma, so they only read correctly when appended to other
        /// text. For instance, ServiceTaskPdf followed by ServiceTaskPdfRepresentation gives " con
        /// la representación impresa".
        /// </summary>
        public const string ServiceTaskXml = " con el XML";
        public const string ServiceTaskComa = ", ";
        public const string ServiceTaskPdf = " con ";
        public const string ServiceTaskPdfRepresentation = "la representación impresa";
        public const string ServiceTaskAttachments = " adjuntos";
        public const string ServiceTaskMissingIDParameterOn = "Falta el parámetro ID en la notificación.";
        public const string ServiceTaskCFENotFoundWithID0 = "No se encontró el CFE con id {0}.";
        public const string ServiceTaskCFEReciboNotFoundWithID0 = "No se encontró el CFE recibido con id {0}.";
        public const string ServiceTaskTheCFEWithID0DoesNotHaveARepDef = "El CFE con id {0} no tiene representación impresa definida.";
        public const string ServiceTaskErrorGeneratingPdfForNotification = "Error generando el PDF de la notificación.";
        public const string ServiceTaskErrorInNotificationOfType0WithIDocumentOf1 = "Error en la notificación de {0} del documento {1}.";
        public const string ServiceTaskCFE = "CFE";
        public const string ServiceTaskPrefixCFEC = "CFEC";
        /// <summary>
        /// A file name, not a sentence: three arguments separated by spaces, ending in the .pdf
        /// extension.
        /// </summary>
        public const string ServiceTaskEstadoCuentaCliente012 = "Estado de cuenta {0} {1} {2}.pdf";
        public const string ServiceTaskSincronization = "Sincronización";
        public const string ServiceTaskSincronizationOfCFE = "Sincronización del CFE";
        public const string ServiceTaskUnexpectedErrorOnSincronization0 = "[{0}] Error inesperado en la sincronización.";
        public const string ServiceTaskPlantilla = "Plantilla";
        public const string ServiceTaskMensajeLibre = "MensajeLibre";
        public const string ServiceTaskClienteLibre = "ClienteLibre";
        public const string ServiceTaskSendingSobreEmitidoCompanyToDGI = "[{0}] Enviando los sobres de la empresa {1}.";
        public const string ServiceTaskErrorProcessingSobresEmitidos01 = "[{0}] Error procesando los sobres emitidos de la empresa {1}.";
        public const string ServiceTaskErrorProcessingSobresRecibidos01 = "[{0}] Error procesando los sobres recibidos de la empresa {1}.";
        public const string ServiceTaskDidNotFindAReceptorForTheSobreEmitido01 = "[{0}] No se encontró el receptor del sobre emitido {1}.";
        public const string ServiceTaskNotEmitterCouldNotBeFoundToRespondToTheSobreRecibido01 = "[{0}] No se encontró el emisor para responder el sobre recibido {1}.";
        /// <summary>
        /// {0} follows "receptor" with no space, so whatever fills it must bring its own leading
        /// space. ServiceTaskPosReenvio does, giving "Sobre enviado al receptor (reenvío)."; an
        /// empty string gives "Sobre enviado al receptor.".
        /// </summary>
        public const string ServiceTaskSobreEmitidoEnviadoAlReceptorDGI02 = "Sobre enviado al receptor{0}.";
        public const string ServiceTaskPosReenvio = " (reenvío)";
        public const string ServiceTaskCfeIncorporadoEnSobreEmitido0 = "CFE incorporado en el sobre emitido {0}.";
        /// <summary>
        /// Ends with a colon and space, and ServiceTaskExport begins with a period, so text placed
        /// between the two reads as one sentence.
        /// </summary>
        public const string ServiceTaskErrorWasDetected = "Se detectó un error: ";
        public const string ServiceTaskExport = ". Envío cancelado.";
        /// <summary>
        /// The custom formats dd/MM/yyyy and HH:mm apply to date-time values, so {1} and {2} expect
        /// DateTime-like arguments; {0} is the error text.
        /// </summary>
        public const string ServiceTaskGeneroErrorWhenSendingPosibleReintentoA0 = "Error al enviar: {0}. Reintento el {1:dd/MM/yyyy} a las {2:HH:mm}.";
        /// <summary>
        /// Although the name ends in 12, only {0} and {1} appear, so two arguments are enough.
        /// </summary>
        public const string ServiceTaskNoWasExpectedStateSobreRecibido0ForSobreRecibidoForSobreWithID12 = "Estado {0} no esperado del sobre recibido {1}.";
        public const string ServiceTaskIntentForSendingFirstAnswerForSobreRecibido0WithoutFirstAwnserSaved = "Intento de enviar la primera respuesta del sobre recibido {0} sin tenerla guardada.";
        public const string ServiceTaskIntentForSendingSecondAnswerForSobreRecibido0WithoutFirstAwnserSaved = "Intento de enviar la segunda respuesta del sobre recibido {0} sin tenerla guardada.";
    }
}
