/*
 * Carries one discount or surcharge line as plain settable properties; Codigo is nullable, so it
 * may be left unset.
 */
namespace GestionCFE.GestionLib.Entities
{
    public class DescuentoRecargo
    {
        public DescuentoRecargo() 
        {
        }

        public int NroLinea { get; set; }
        public char TipoMovimiento { get; set; }
        public int TipoDescuento { get; set; }
        public int? Codigo { get; set; }
        public string Glosa { get; set; }
        public decimal Valor { get; set; }
        public int IndicadorFacturacion { get; set; }
    }
}
