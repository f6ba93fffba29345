namespace BelreVex.Cfe.Common
{

    /// <summary>
    /// Numeric email notifier kinds; new values are appended.
    /// </summary>
    public enum TipoNotificacionMail
    {
        /// <summary>
        /// Notificador que notifica email a las direcciones configuradas
        /// </summary>
        Informacion = 0,

        /// <summary>
        /// Notificador que notifica email solo al usuario administrador.
        /// </summary>
        AlarmaMonitoreo = 1,

        /// <summary>
        /// Notificador que envia a los receptores los cfes emitidos con la representacion impresa en pdf
        /// </summary>
        PdfAReceptor = 2,

        /// <summary>
        /// Notificador que notifica avisos a las direcciones configuradas, el cuerpo del mensaje en formato html
        /// </summary>
        InformacionFormatoHtml = 3,

        /// <summary>
        /// Notificador que envia a el emisor cuando envia sus cfesEmitidos o sus cfesRecibidos el xml en el cuerpo del mensaje, a cada uno de los CFEs
        /// </summary>
        PdfDeEmisor = 4,
        /// <summary>
        /// Notificador que notifica email a los destinatarios de estado de cuenta
        /// </summary>
        EstadoDeCuenta = 5,
        /// <summary>
        /// Notificador que envia un mail al proveedor que un CFE del cliente esta en ucfe
        /// </summary>
        InvitacionAProveedor=6
    }
}
