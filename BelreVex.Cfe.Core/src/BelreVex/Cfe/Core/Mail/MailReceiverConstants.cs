namespace BelreVex.Cfe.Core
{
    /// <summary>System parameters the mail reception task reads and writes.</summary>
    internal static class NombresParametrosSistema
    {
        /// <summary>The account (XML of the reader's settings) that reads the mail of every company.</summary>
        public const string PARAM_SERVIDOR_CORREO_RECEPCION = "SERVIDOR_CORREO_RECEPCION";

        /// <summary>Id of the last mail read from that account.</summary>
        public const string PARAM_MAIL_RECIBIDO = "MAIL_RECIBIDO";
    }

    internal static class ConstantesConfiguracionSistema
    {
        /// <summary>ModoDeRecepcion of an envelope received through the web service.</summary>
        public const string TIPO_CONEXION_WS = "WS";

        public const string EXTENSION_XML = ".xml";
    }

    internal static class ConstantesBrl
    {
        public const string USUARIO_SERVICIO = "Servicio";
    }

    internal static class UcfeMailHelper
    {
        /// <summary>The signature part of a signed (S/MIME) mail, skipped among the attachments.</summary>
        public const string NombreArchivoMailFirma = "smime.p7s";
    }

    /// <summary>Texts of the reception and delivery audit log (BitacoraRecepcion).</summary>
    internal static class ConstantesBitacoraRecepcionYEntrega
    {
        public const string COMENTARIO_PROCESADA_EXITOSAMENTE = "Procesada exitosamente.";
        public const string COMENTARIO_ID_SOBRE = " Sobre: ";
        public const string COMENTARIO_NOMBRE_ARCHIVO = " - ";
        public const string COMENTARIO_EMPRESA = " ";
        public const string COMENTARIO_RUT_EMPRESA = "RUT ";
        public const string COMENTARIO_ERROR_PROCESAMIENTO_COMENZANDO = "Error procesando el archivo ";
        public const string COMENTARIO_ERROR_PROCESAMIENTO_RTA_SOBRE = "Error procesando la respuesta al sobre {0}.";
        public const string COMENTARIO_ERROR_PROCESAMIENTO_SDA_RTA_SOBRE = "Error procesando la segunda respuesta al sobre {0}.";
        public const string COMENTARIO_FINALIZO_PROCESAMIENTO_AVISO_ANULACION = "Aviso de anulación {0} procesado.";
        public const string COMENTARIO_ERROR_PROCESAMIENTO_AVISO_ANULACION = "Error procesando el aviso de anulación {0}.";
        public const string COMENTARIO_NOMBRE_ARCHIVO_NO_RECONOCIDO = "Nombre de archivo no reconocido: {0}.";
        public const string C_POST_MENSAJE_RESULTADO_AUXILIAR = " [";
        public const string FIN_RESULTADO_DATOS_WS = "]";
    }

    internal static class ConstantesComentariosBitacoraRecepcionYEntrega
    {
        public const string PROCESADO_FALLIDO_PERO_PROCESADO_NO_NOTIFICADO = "Procesado, pero no se pudo notificar al emisor por ";
        public const string IDA_WS_APLICADA_A_RECEP_APLICADA = "su servicio web (no responde)";
        public const string IDA_WS_APLICADA_A_RECEP_ACEPTADA = "su servicio web";
        public const string POST_TIPO_OPERACION_ENVIO = "";
        public const string POST_NO_NOTIFICADO = "; se notificará por correo.";
    }
}
