namespace GestionCFE.Utils
{
    /// <summary>
    /// Session keys the login keeps across a repeated login (Usuario/Login).
    /// </summary>
    public static class Constantes
    {
        public const string ID_USUARIO = "IdUsuario";
        public const string NOMBRE = "Nombre";
        public const string DATOS_USUARIO = "DatosUsuario";
        public const string DATOS_PERSONA = "DatosPersona";
        public const string USUARIOAD = "UsuarioAD";
        public const string RUT_ASOCIADO = "RutAsociado";
        public const string NOMBRE_ASOCIADO = "NombreAsociado";
        public const string CLAVES_PS_SIN_ACTIVAR = "ClavesPsSinActivar";
        public const string NOTIFICACION_MENSAJE = "NotificacionMensaje";
        public const string NOTIFICACION_MENSAJE_RECHAZADOS = "NotificacionMensajeRechazados";

        /// <summary>The currency a document is in unless it says otherwise (Uruguayan pesos).</summary>
        public const string MONEDA_DEFECTO = "UYU";

        /// <summary>The signed-in user's session key under the name the import screens use.</summary>
        public const string Clave_Usuario_Session = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SCUSUARIO = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SESSION_USUARIO_LOGEADO = BelreVex.Cfe.Common.Constants.SessionUsuario;
        public const string SESSION_IDEMPRESA_SELECCIONADA = BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa;

        /// <summary>DGI codes of a receiver's document type (import files): RUT, identity card, and a foreigner's id (NIE).</summary>
        public const string tipoDocRUCcodigo = "2";
        public const string tipoDocCIcodigo = "3";
        public const string tipoDocNIEcodigo = "7";

        /// <summary>Answers of the recurring-billing actions: empty when there was no error, else the message.</summary>
        public const string No_hay_error = "";
        public const string Hubo_un_error = "Hubo un error";
    }
}
