/*
 * Adds one code entry to the last detail line of a document being built from delimited text,
 * picking the detail model from the runtime type of cfe.Cfe.Item. A resguardo document, or any
 * type outside the six handled ones, raises BugException. Each supported branch builds its own
 * entry type, copies the code fields, and grows the line's CodItem array by one.
 */
using System.Linq;
using System.ComponentModel;

using Trx.Exceptions;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;

using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
        /// <summary>
        /// Appends one code entry (code type from fields[1], code from fields[2]) to the last
        /// detail line already added for this document, so the line it belongs to must be parsed
        /// first. The linea and texto parameters are not read here.
        /// </summary>
        private void AppendCodItems(CfeDocument cfe, string[] fields, int linea, string texto)
        {
            // Each `as` cast yields null unless Item is of that type, so the checks below can
            // branch on whichever variable is non-null.
            CFEDefTypeETck cfeETck = cfe.Cfe.Item as CFEDefTypeETck;
            CFEDefTypeEFact cfeEFact = cfe.Cfe.Item as CFEDefTypeEFact;
            CFEDefTypeERem cfeERem = cfe.Cfe.Item as CFEDefTypeERem;
            CFEDefTypeEResg cfeEResg = cfe.Cfe.Item as CFEDefTypeEResg;
            CFEDefTypeEFact_Exp cfeEXFact = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp cfeEXRem = cfe.Cfe.Item as CFEDefTypeERem_Exp;
            CFEDefTypeEBoleta cfeEBoleta = cfe.Cfe.Item as CFEDefTypeEBoleta;

            // Resguardo is rejected on its own, before the general check below.
            if (cfeEResg != null)
                throw new BugException();

            // Reaching this point with none of the six matched means Item is an unhandled type,
            // which is treated as a bug.
            if (cfeETck == null && cfeEFact == null && cfeERem == null &&
                cfeEXFact == null && cfeEXRem == null && cfeEBoleta == null)
                throw new BugException();
                
            // Tickets and facturas share the Item_Det_FactCodItem model and the DetFact
            // collection, so one branch serves both.
            if (cfeETck != null || cfeEFact != null) {
                Item_Det_FactCodItem aux = new Item_Det_FactCodItem();
                // A field that is missing (the array is too short) or empty leaves the property at
                // its default rather than setting an empty string; for example, fields of length 2
                // set only TpoCod.
                if (fields.Length>1 && !string.IsNullOrEmpty(fields[1])) aux.TpoCod = fields[1];
                if (fields.Length>2 && !string.IsNullOrEmpty(fields[2])) aux.Cod = fields[2];
    
                // Last() on an empty detail collection would throw, so a detail line must already
                // exist. Concat and ToArray build a new array one element longer: an existing
                // array of 2 entries becomes 3, with aux last. A null array becomes a one-element
                // array instead.
                if (cfe.DetFact.Last().CodItem != null)
                    cfe.DetFact.Last().CodItem =
                        cfe.DetFact.Last().CodItem.Concat(new BindingList<Item_Det_FactCodItem> { aux }).ToArray();
                else
                    cfe.DetFact.Last().CodItem = new Item_Det_FactCodItem[1] { aux };
                // Returning here stops the later type checks from running.
                return;
            }
            
            // Remitos keep their details in DetRem and use Item_RemCodItem, but append the same
            // way.
            if (cfeERem != null) {
                Item_RemCodItem aux = new Item_RemCodItem();
                if (fields.Length>1 && !string.IsNullOrEmpty(fields[1])) aux.TpoCod = fields[1];
                if (fields.Length>2 && !string.IsNullOrEmpty(fields[2])) aux.Cod = fields[2];
    
                if (cfe.DetRem.Last().CodItem != null)
                    cfe.DetRem.Last().CodItem =
                        cfe.DetRem.Last().CodItem.Concat(new BindingList<Item_RemCodItem> { aux }).ToArray();
                else
                    cfe.DetRem.Last().CodItem = new Item_RemCodItem[1] { aux };
                return;
            }
            
            // Export facturas use DetFactExp with their own entry type.
            if (cfeEXFact != null) {
                Item_Det_Fact_ExpCodItem aux = new Item_Det_Fact_ExpCodItem();
                if (fields.Length>1 && !string.IsNullOrEmpty(fields[1])) aux.TpoCod = fields[1];
                if (fields.Length>2 && !string.IsNullOrEmpty(fields[2])) aux.Cod = fields[2];
    
                if (cfe.DetFactExp.Last().CodItem != null)
                    cfe.DetFactExp.Last().CodItem =
                        cfe.DetFactExp.Last().CodItem.Concat(new BindingList<Item_Det_Fact_ExpCodItem> { aux }).ToArray();
                else
                    cfe.DetFactExp.Last().CodItem = new Item_Det_Fact_ExpCodItem[1] { aux };
                return;
            }

            // Export remitos use DetRemExp.
            if (cfeEXRem != null) {
                Item_Rem_ExpCodItem aux = new Item_Rem_ExpCodItem();
                if (fields.Length>1 && !string.IsNullOrEmpty(fields[1])) aux.TpoCod = fields[1];
                if (fields.Length>2 && !string.IsNullOrEmpty(fields[2])) aux.Cod = fields[2];
    
                if (cfe.DetRemExp.Last().CodItem != null)
                    cfe.DetRemExp.Last().CodItem =
                        cfe.DetRemExp.Last().CodItem.Concat(new BindingList<Item_Rem_ExpCodItem> { aux }).ToArray();
                else
                    cfe.DetRemExp.Last().CodItem = new Item_Rem_ExpCodItem[1] { aux };
                return;
            }

            // Boletas use DetBoleta and Item_Det_BoletaCodItem.
            if (cfeEBoleta != null) {
                Item_Det_BoletaCodItem aux = new Item_Det_BoletaCodItem();
                if (fields.Length>1 && !string.IsNullOrEmpty(fields[1])) aux.TpoCod = fields[1];
                if (fields.Length>2 && !string.IsNullOrEmpty(fields[2])) aux.Cod = fields[2];
    
                if (cfe.DetBoleta.Last().CodItem != null)
                    cfe.DetBoleta.Last().CodItem =
                        cfe.DetBoleta.Last().CodItem.Concat(new BindingList<Item_Det_BoletaCodItem> { aux }).ToArray();
                else
                    cfe.DetBoleta.Last().CodItem = new Item_Det_BoletaCodItem[1] { aux };
                // Every type that passes the checks above matches one of the five branches, each
                // of which returns.
                return;
            }
        }
    }
}
