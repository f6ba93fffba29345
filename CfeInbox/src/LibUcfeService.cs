/*
 * Holds the fixed Spanish texts that the inbox loops write to the log, plus the channel name and
 * the work-file suffix they use.
 */
namespace LibUcfe
{
    /// <summary>Texts of the inbox loops (log lines, channel name, work-file names).</summary>
    internal static class Messages
    {
        public const string InboxStart = "Bandeja de entrada iniciada";
        public const string InboxStop = "Bandeja de entrada detenida";
        public const string ConvertingCfeInCfeRes = "Convirtiendo el CFE recibido";
        public const string InvalidMessageInQueue = "Mensaje inválido en la cola";
        public const string StartUcfe = "UCFE";
        public const string SendingCfeRes = "Enviando la respuesta del CFE";
        public const string ExceptionWhenReadingFromInboxDbFmt = "Error leyendo de la base de datos de la bandeja de entrada";
        public const string InboxCanalMySQLChannelName = "InboxMySql";
        /// <summary>
        /// Appended to a request file's full path while it is processed; the file loop backs up
        /// this name when processing fails after the rename.
        /// </summary>
        public const string TmpFileExtension = ".tmp";
        /// <summary>
        /// The file loop passes the request file's name as {0} when it logs a processing error.
        /// </summary>
        public const string NotProcessingFileCannotLockFmt = "No se procesa el archivo {0}: no se lo puede bloquear";
        /// <summary>
        /// Joins its two values with a dot.
        /// </summary>
        public const string SubNameProcessedErrorFileSufixFmt = "{0}.{1}";
        public const string BackupFileSuccessNameFmt = "Archivo {0} respaldado";
        public const string BackupFileSuccessErrorNameFmt = "No se pudo respaldar el archivo {0}";
        public const string BackupFileFailedErrorNameFmt = "No se pudo archivar el archivo {0}";
        public const string TipoMensajeIsNotNumber = "El tipo de mensaje '{0}' no es un número";
    }
}
