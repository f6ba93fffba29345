/*
 * Plain settable holder with no logic: an origin CFE type number, default indicator, currency and
 * payment-form codes, and default flags for IVA handling, rounding and service export.
 */
namespace GestionCFE.GestionLib.Entities
{
    public class CamposRecuperarRemito
    {
        public CamposRecuperarRemito()
        {
        }

        public int TipoCfeOrigen { get; set; }
        public int IndicadorDefecto { get; set; }
        public int MonedaDefecto { get; set; }
        public bool LineasIVAIncluidoDefecto { get; set; }
        public int FormaDePagoDefecto { get; set; }
        public bool NoIVAAlDiaDefecto { get; set; }
        public bool RedondeoDefecto { get; set; }
        public bool ExportacionServiciosDefecto { get; set; }
    }
}
