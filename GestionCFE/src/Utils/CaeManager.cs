namespace GestionCFE.Utils
{
    /// <summary>
    /// The portal's view of the CAE numbering (CFEEmitidosController): the prefixes that the
    /// descriptions of account references put before a bill's series and number. No other file of
    /// the project holds them; these are the e-Ticket and e-Factura names the portal shows.
    /// </summary>
    public class CaeManager
    {
        public static readonly CaeManager instance = new CaeManager();

        private static readonly string[] prefijosFactura = { "e-Ticket ", "e-Factura " };

        public string[] GetBillTaxPrefix()
        {
            return prefijosFactura;
        }
    }
}
