/*
 * Turns a receipt entity into display fields for a grid row: a customer document label, HTML
 * status badges and a display number. The constructor does all the work in one pass and keeps a
 * reference to the same entity in recibo. It also writes back to that entity, setting a null or
 * false Anulado to false.
 */
using DevExpress.Export;
using DevExpress.Web.Mvc;
using GestionCFE.Utils;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public class ReciboVM
    {
        public Recibo recibo { get; set; }
        public string DocCliente { get; set; }
        public string TipoMoneda { get; set; }
        public string Icono { get; set; }
        public bool EsElectronico { get; set; }
        public int TipoCfeReciboElectronico { get; set; }
        public int IdSucursal { get; set; }
        public string Terminal { get; set; }
        public string TipoCambio { get; set; }
        public string NumeroVM { get; set; }
        public string SerieNumeroCorregido { get; set; }
        public string SerieNumeroCorreccion { get; set; }
        
        public ReciboVM()
        {

        }
        public ReciboVM(Recibo r)
        {
            recibo = r;

            // An unknown or null document type gives an empty label, so the result then starts
            // with a space: a null type with document 1234 gives " 1234".
            DocCliente = DocClienteDescrip(r.TipoDocumentoCliente) + " " + r.DocumentoCliente;

            Icono = "";
            // The annulled badge also gets a C badge when IdCfeCobranza has a value, and its
            // data-fw-idrecibo attribute carries the receipt id to the click handler.
            if (r.Anulado.GetValueOrDefault())
                Icono = Icono + "<span class=\"no - cursor icon - badge \" data-fw-idrecibo=\"" + r.Id.ToString() + "\" onclick=\"gestionReciboAnulado($(this))\" >" + (r.IdCfeCobranza.HasValue ? "<span class=\"icon icon-badge status status-success\">C</span>" : "") + "<span class=\"icon icon-badge status status-danger\">A</span></span>";
            else
                r.Anulado = false;

            if (r.IdCorregido.HasValue)
                Icono = Icono + "<span class=\"no - cursor icon - badge \" onclick=\"gestionReciboCorregido($(this))\" data-fw-idrecibo=\"" + r.Id.ToString() + "\"><span class=\"icon icon-badge status status-success\">R</span></span>";

            if (r.PagadoConPos.GetValueOrDefault())
            {
                Icono = Icono + "<span class=\"no - cursor icon - badge \" data-fw-idrecibo=\"" + r.Id.ToString() + "\"><i class=\"icon - badge icon material-icons status clickable status-info\">&#xE3AE;</i></span>";
            }

            TipoMoneda = r.Moneda;
            
            // With a collection series the number reads "A-15" for SerieCob A and NumeroCob 15; a
            // null or empty series falls back to Numero alone.
            NumeroVM = string.IsNullOrEmpty(r.SerieCob) ? r.Numero.ToString() : (r.SerieCob + "-" + r.NumeroCob.ToString());
        }

        /// <summary>
        /// Maps a document type code to its short label; null and any code outside the five listed
        /// cases give an empty string.
        /// </summary>
        private string DocClienteDescrip(int? d)
        {
            if (d != null)
            {
                switch ((int)d)
                {
                    case (int)TiposDocumentoCliente.IDEN:
                        return "CI";
                    case (int)TiposDocumentoCliente.PASPT:
                        return "Pasap.";
                    case (int)TiposDocumentoCliente.OTROS:
                        return "Otro";
                    case (int)TiposDocumentoCliente.RUCEM:
                        return "RUT";
                    case (int)TiposDocumentoCliente.RUCBP:
                        return "BPS";
                    default:
                        return "";
                }
            }
            return "";
        }
    }
}
