/*
 * Wraps a supplier receipt for display, deriving in the constructor a typed document label, an
 * icon markup string for annulled or corrected receipts, and a display number. The parameterless
 * constructor leaves every property unset.
 */
namespace GestionCFE.Controllers
{
    using BelreVex.Cfe.Common.Entities;
    
    public class ReciboProveedorVM
    {
        public ReciboProveedorVM()
        {
        }

        public ReciboProveedorVM(ReciboProveedor r)
        {
            this.recibo = r;
            // For type 3 and document "123" this yields "RUT 123"; a null or unmapped type yields
            // " 123" with a leading space.
            this.DocProveedor = this.TipoDocumentoString(r.TipoDocumentoProveedor) + " " + r.DocumentoProveedor;
            if (r.Anulado.GetValueOrDefault())
            {
                this.Icono = "<i class='material-icons md-light md-36' title='Este recibo esta Anulado' data-id='" + r.Id.ToString() + "' data-rel='" + (r.IdCfeCobranza.HasValue ? r.IdCfeCobranza.ToString() : "") + "' >block</i>";
            }
            else
            {
                // This writes back into the wrapped receipt, so a null Anulado becomes false.
                r.Anulado = false;
            }
            // Checked after annulment, so a corrected receipt's icon replaces the annulled one.
            if (r.IdCorregido.HasValue)
            {
                this.Icono = "<i class='material-icons md-light md-36' title='Este recibo fue corregido' data-id='" + r.Id.ToString() + "'>autorenew</i>";
            }
            this.TipoMoneda = r.Moneda;
            // With series "A" and NumeroCob 15 this gives "A - 15"; with no series, the plain
            // Numero.
            this.NumeroVM = ((!string.IsNullOrEmpty((r.SerieCob)) 
                        ? (r.SerieCob + " - " + r.NumeroCob.ToString()) : r.Numero.ToString()));        }

        public ReciboProveedor recibo { get; set; }

        public string DocProveedor { get; set; }

        public string TipoMoneda { get; set; }

        public string Icono { get; set; }

        public string TipoCambio { get; set; }

        public string NumeroVM { get; set; }

        public string SerieNumeroCorregido { get; set; }

        public string SerieNumeroCorreccion { get; set; }

        /// <summary>
        /// Null and any code outside 2 to 6 give an empty string.
        /// </summary>
        private string TipoDocumentoString(int? tipoDocumento)
        {
            if (tipoDocumento.HasValue)
            {
                switch (tipoDocumento)
                {
                    case 2: return "CI";
                    case 3: return "RUT";
                    case 4: return "Pasaporte";
                    case 5: return "CC";
                    case 6: return "Otros";
                    default: return "";
                }
            }
            else
                return "";
        }
    }
}
