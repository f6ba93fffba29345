/*
 * Pairs a code with its code type; both start null.
 */
namespace GestionCFE.GestionLib.Entities
{
    public class CodigoAdicionalDetalle
    {
        public string Codigo { get; set; }
        public string TipoCodigo { get; set; }
    }
}
