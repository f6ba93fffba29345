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
    }
}
