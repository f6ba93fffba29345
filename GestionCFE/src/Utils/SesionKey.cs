namespace Common
{
    /// <summary>
    /// Session keys of the portal's own flags.
    /// </summary>
    public static class SesionKey
    {
        /// <summary>The logged user (Usuario); every name of this key in the portal holds this value.</summary>
        public const string Usuario = "Usuario";
        public const string PrimeraVez = "PrimeraVez";
    }
}
