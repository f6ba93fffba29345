namespace GestionCFE.Utils
{
    /// <summary>Names of the user parameters (ParametroNvDeUsuario) the receipt screen keeps: the last payment method chosen.</summary>
    public static class ParametroUsuario
    {
        public const string MEDIO_PAGO = "MedioPago";
    }
}
