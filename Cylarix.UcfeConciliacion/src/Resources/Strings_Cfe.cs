using System.Resources;

namespace BelreVex.Cfe.Common.Resources
{
    /// <summary>
    /// Texts of the account movements (payments on account, supplier payments, return notes), read
    /// from Strings_Cfe.resx.
    /// </summary>
    public static class Strings_Cfe
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("BelreVex.Cfe.Common.Resources.Strings_Cfe", typeof(Strings_Cfe).Assembly);

        public static string MovimientoCliente_Pago_a_cuenta => resourceManager.GetString("MovimientoCliente_Pago_a_cuenta");
        public static string MovimientoProveedorGenerica => resourceManager.GetString("MovimientoProveedorGenerica");
        public static string NotaDevolucion => resourceManager.GetString("NotaDevolucion");
        public static string PagoAProveedor => resourceManager.GetString("PagoAProveedor");
    }
}
