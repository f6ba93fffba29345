namespace GestionCFE.Utils
{
    /// <summary>
    /// Level of the password-expiry alert kept in the user's AlertaPasswordProximoVencimiento
    /// parameter (UsuarioController): more than 10 days left, 10 or less, 5 or less, 1 or less;
    /// numbered like the server's EstadoAlertaCambioClave steps.
    /// </summary>
    public enum AlertasPasswordProximoVencimiento
    {
        Minima = 0,
        Media = 1,
        Alta = 2,
        Critico = 3
    }
}
