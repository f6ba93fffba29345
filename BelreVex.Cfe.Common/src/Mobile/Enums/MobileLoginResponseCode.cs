namespace BelreVex.Cfe.Common.Mobile.Enums
{
    /// <summary>
    /// Response code de mensaje "RespuestaComandoLogin" del WS Cfe Mobile V1.
    /// </summary>
    public enum MobileLoginResponseCode
    {
        /// <summary>
        /// Ok.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Ocurrió un error al realizar la petición.
        /// </summary>
        AnErrorOcurred = 1,

        /// <summary>
        /// Usuario o contraseña incorrectos, o
        /// usuario bloqueado.
        /// </summary>
        IncorrectPasswordOrBlockedUser = 2,

        /// <summary>
        /// La contraseña venció.
        /// </summary>
        PasswordExpired = 3,

        /// <summary>
        /// Debe cambiar su contraseña.
        /// </summary>
        ChangePasswordRequired = 4,

        /// <summary>
        /// El usuario no puede acceder a esta funcionalidad.
        /// Se requiere el resolutivo para habilitar otra función.
        /// </summary>
        IssuingPermissionNeeded = 5
    }
}
