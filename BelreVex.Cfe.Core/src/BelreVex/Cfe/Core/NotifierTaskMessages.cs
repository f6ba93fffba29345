/*
 * Keeps the notifier task's texts as constants, including its log lines, the audit comments for
 * issued CFEs and the POS/ERP processor's annulment answers. Lines that begin with [{0}] put their
 * first argument in brackets. Several texts start with a space or lack a closing period, so they
 * are fragments that are joined to other text rather than used alone.
 */
namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Texts of the notifier task (NotifierTask): its log lines and the comments it writes to the
    /// issued CFEs' audit log; and of the POS/ERP processor's annulment answers.
    /// </summary>
    internal static class Messages
    {
        /// <summary>
        /// Has the same value as ConstantesBrl.USUARIO_SERVICIO.
        /// </summary>
        public const string Service = "Servicio";
        public const string Service0DoWorkBegin = "[{0}] Inicio del envío de notificaciones.";
        public const string Service0Info_the_process_finished = "[{0}] Envío de notificaciones terminado.";
        public const string Service0ErrorNotificador = "[{0}] Error en el envío de notificaciones.";
        /// <summary>
        /// {0} is filled with the name of the type that was looked up.
        /// </summary>
        public const string NotifierTask_El_tipo__0__no_es_de_tipo_INotificador = "El tipo {0} no es un notificador (INotificador).";
        public const string NotifierTask_Error_creando_objeto_notificador__0_ = "Error creando el notificador {0}.";
        /// <summary>
        /// Takes two arguments: the parameter name as {0} and the notifier type as {1}.
        /// </summary>
        public const string NotifierTask_Error_desencriptando_el_valor_del_parametro__0__de_un_notificador_de_tipo__1_ = "Error desencriptando el valor del parámetro {0} de un notificador de tipo {1}.";
        public const string NotifierTask_No_se_encontro_el_cfeEmitido_0 = "No se encontró el CFE emitido {0}.";
        public const string BugException_No_se_encontro_el_cfe_emitido_anulado_cuyo_id_es0 = "No se encontró el CFE emitido anulado cuyo id es {0}.";
        /// <summary>
        /// Three arguments: {0}, then {1} and {2} joined by a hyphen with no spaces.
        /// </summary>
        public const string BugException_No_se_encontro_el_sobre_emitido_donde_se_envio_el_CFEcon0_1_2 = "No se encontró el sobre emitido donde se envió el CFE {0} {1}-{2}.";
        public const string EmailReceptor = "Correo del receptor";
        public const string WebServiceReceptor = "Servicio web del receptor";
        public const string WS_Ok = "Aviso de anulación enviado por el servicio web del receptor.";
        /// <summary>
        /// {0} identifies the notice and {1} the channel it went through; EmailReceptor and
        /// WebServiceReceptor are texts that fit that second slot.
        /// </summary>
        public const string Enviado_por_mail_al_receptor_a_traves_de_0_1 = "Aviso de anulación {0} enviado al receptor por {1}.";
        public const string CfeEmitidoAviso_NO_tiene_email_ni_webService = "El receptor no tiene correo ni servicio web.";
        public const string CfeEmitidoAviso_NO_tiene_email_ni_webService_configurado_en_el_sistema = "El receptor no tiene correo ni servicio web configurado en el sistema.";
        /// <summary>
        /// Has no closing period, while the next three texts begin with a space, so they read as
        /// its continuations.
        /// </summary>
        public const string CfeEmitidoAviso_No_se_puedo_acceder_al_webService = "No se pudo acceder al servicio web del receptor";
        /// <summary>
        /// Opens a bracket it does not close, so a closing "]" has to be appended after the error
        /// text; the null variant below is already closed and ends with a period.
        /// </summary>
        public const string _el_error_técnico_fue_ = " [el error técnico fue: ";
        public const string _el_error_técnico_fue_null = " [sin error técnico].";
        public const string Se_enviara_por_mail_en_el_proximo_intento = " Se enviará por correo en el próximo intento.";
        // Texts of the POS/ERP processor's answers to an annulment request (PosErpProcessor.Voids).
        public const string DE_Solicitud_POS_ERP = "Anulado a solicitud del POS/ERP.";
        /// <summary>
        /// The remaining texts are whole sentences, each ending with its own period.
        /// </summary>
        public const string AnulacionDenegada = "Anulación denegada.";
        public const string CfeNoExistente = "El CFE no existe.";
        public const string NoExisteElCfe = "No existe el CFE.";
        /// <summary>
        /// The messages name fields by number, 2, 3 and 5, in the wording shown.
        /// </summary>
        public const string EL_Campo_2_La_Serie_Y_VenticuatroByteHexadecimalesValido = "El campo 2 debe tener la serie o un identificador de 24 bytes hexadecimales válido.";
        public const string EL_Campo_3_El_TipoCfe_V1 = "El campo 3 debe tener un tipo de CFE válido.";
        public const string CampoEnElCampo5_NumeroInvalido = "El número del campo 5 no es válido.";
        public const string ElCfeYaFueAnuladoPorNotasDeDebitoYCredito = "El CFE ya fue anulado por notas de débito y crédito.";
        public const string CfeFueAceptadoPorLaDgiPorLoTantoNoPuedeAnularseSinComprobanteFiscal = "El CFE fue aceptado por la DGI, por lo tanto no puede anularse sin un comprobante fiscal.";
        public const string CaeSePuedenAnularComprobantesUnicamenteEnLaCajaAsociada = "Solo se pueden anular comprobantes en la caja asociada al CAE.";
        public const string ErrorFechaFirma = "La fecha de firma no es válida.";
    }
}
