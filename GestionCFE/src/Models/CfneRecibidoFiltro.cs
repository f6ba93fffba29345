/*
 * Settable properties that carry filter values, with no validation or defaults.
 */
namespace GestionCFE.Models
{
    using System.Web;

    public class CfneRecibidoFiltro
    {
        public int Filtro { get; set; }
        /// <summary>
        /// Both date bounds stay raw strings, and nothing here parses them.
        /// </summary>
        public string DateBegin { get; set; }
        public string DateEnd { get; set; }
        public string Empresa { get; set; }
        public string NroDocumento { get; set; }
        public string RazonSocial { get; set; }
    }
}
