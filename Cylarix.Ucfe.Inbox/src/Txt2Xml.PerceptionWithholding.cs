/*
 * Turns one parsed text line carrying a withholding or perception record into an entry on the
 * totals of the CFE document being built. The document's item is cast to each known document type,
 * export types and unrecognised types are rejected with a BugException, and the entry class
 * matching the type is filled. Field 1 gives the code and field 2 the amount, parsed with the line
 * number for error reporting. Entries accumulate across calls, one per input line, in line order.
 */
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using System.Linq;
using System.Xml.Serialization;
using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
    	/// <summary>
    	/// Appends one withholding or perception entry (code, amount) to the totals of the document
    	/// held in cfe.
    	/// </summary>
    	private void ApplyPerceptionWithholding(CfeDocument cfe, string[] campos, int linea, string texto)
        {
            // Each cast yields null unless Item is of that type, so the null checks below choose
            // the branch.
            var eTck = (cfe.Cfe.Item as CFEDefTypeETck);
            var eFact = (cfe.Cfe.Item as CFEDefTypeEFact);
            var eRem = (cfe.Cfe.Item as CFEDefTypeERem);
            var eResg = (cfe.Cfe.Item as CFEDefTypeEResg);
            var eFact_Exp = (cfe.Cfe.Item as CFEDefTypeEFact_Exp);
            var eRem_Exp = (cfe.Cfe.Item as CFEDefTypeERem_Exp);
            var eBoleta = (cfe.Cfe.Item as CFEDefTypeEBoleta);
            // Export invoices and export remittances are treated as an internal error rather than
            // bad input.
            if (eFact_Exp != null || eRem_Exp != null) throw new BugException();
            // An item of none of the listed types is likewise an internal error.
            if (eTck == null && eFact == null && eRem == null && eResg == null && eBoleta == null) throw new BugException();
            if (eResg != null)
            {
                Totales_ResgRetencPercep aux = new Totales_ResgRetencPercep();
                // Missing or empty fields leave the property unset, so a line split into only two
                // fields sets CodRet but not ValRetPerc; campos[0] is not read here.
                if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1])) aux.CodRet = campos[1];
                if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2])) aux.ValRetPerc = this.ParseDecimal(campos[2], linea);
                // Arrays cannot grow, so the first call creates a one-element array and each later
                // call replaces it with a copy one longer, e.g. two lines give [first, second].
                if (eResg.Encabezado.Totales.RetencPercep == null) eResg.Encabezado.Totales.RetencPercep = new Totales_ResgRetencPercep[] { aux };
                else eResg.Encabezado.Totales.RetencPercep = eResg.Encabezado.Totales.RetencPercep.Concat(new Totales_ResgRetencPercep[] { aux }).ToArray();
            }
            else if(eBoleta != null)
            {
                Totales_BoletaRetencPercep aux = new Totales_BoletaRetencPercep();
                if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1])) aux.CodRet = campos[1];
                if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2])) aux.ValRetPerc = this.ParseDecimal(campos[2], linea);
                if (eBoleta.Encabezado.Totales.RetencPercep == null) eBoleta.Encabezado.Totales.RetencPercep = new Totales_BoletaRetencPercep[] { aux };
                else eBoleta.Encabezado.Totales.RetencPercep = eBoleta.Encabezado.Totales.RetencPercep.Concat(new Totales_BoletaRetencPercep[] { aux }).ToArray();                
            }
            else
            {
                // Tickets and invoices share this entry type, so one entry is built before
                // choosing where to attach it.
                TotalesRetencPercep aux = new TotalesRetencPercep();
                if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1])) aux.CodRet = campos[1];
                if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2])) aux.ValRetPerc = this.ParseDecimal(campos[2], linea);
                // The entry goes onto the ticket or invoice totals, whichever cast succeeded.
                if (eTck != null)
                {
                    if (eTck.Encabezado.Totales.RetencPercep == null) eTck.Encabezado.Totales.RetencPercep = new TotalesRetencPercep[] { aux };
                    else eTck.Encabezado.Totales.RetencPercep = eTck.Encabezado.Totales.RetencPercep.Concat(new TotalesRetencPercep[] { aux }).ToArray();
                } else if(eFact != null)
                {
                    if (eFact.Encabezado.Totales.RetencPercep == null) eFact.Encabezado.Totales.RetencPercep = new TotalesRetencPercep[] { aux };
                    else eFact.Encabezado.Totales.RetencPercep = eFact.Encabezado.Totales.RetencPercep.Concat(new TotalesRetencPercep[] { aux }).ToArray();
                }
            }
        }
    }
}
