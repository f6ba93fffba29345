/*
 * Copies fields from one split text line into the CFE held by a CfeDocument, whose Cfe.Item must
 * already be set. Each method reads positional fields from index 1 onward, skips any that are
 * missing or empty, and leaves the matching property unset. ApplyCaeData builds CAE data and
 * attaches it to one of seven document kinds. AppendAddenda adds the raw line, minus its first
 * eight characters, to the addenda text. ApplyComplFiscal builds the fiscal complement, which only
 * e-tickets and e-invoices accept.
 */
using System;
using System.Globalization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using Trx.Exceptions;
using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
        /// <summary>
        /// Reads CAE_ID, DNro, HNro, expiry date, special kind and its cause from fields 1 to 6;
        /// field 0 is not read. Throws BugException before reading any field when the item is none
        /// of the seven listed kinds.
        /// </summary>
        private void ApplyCaeData(CfeDocument cfdCSV, string[] datosCSV, int linea, string texto)
        {
            if (!(cfdCSV.Cfe.Item is CFEDefTypeETck || cfdCSV.Cfe.Item is CFEDefTypeEFact || cfdCSV.Cfe.Item is CFEDefTypeERem || cfdCSV.Cfe.Item is CFEDefTypeEResg || cfdCSV.Cfe.Item is CFEDefTypeEFact_Exp || cfdCSV.Cfe.Item is CFEDefTypeERem_Exp || cfdCSV.Cfe.Item is CFEDefTypeEBoleta))
                throw new BugException();

            CAEDataType caedt = new CAEDataType();
            if (datosCSV.Length > 1 && !String.IsNullOrEmpty(datosCSV[1]))
                caedt.CAE_ID = datosCSV[1];
            if (datosCSV.Length > 2 && !String.IsNullOrEmpty(datosCSV[2]))
                caedt.DNro = datosCSV[2];
            if (datosCSV.Length > 3 && !String.IsNullOrEmpty(datosCSV[3]))
                caedt.HNro = datosCSV[3];
            // The text must match yyyyMMdd exactly under the invariant culture; ParseExact throws
            // on anything else, and nothing here catches it.
            if (datosCSV.Length > 4 && !String.IsNullOrEmpty(datosCSV[4]))
                caedt.FecVenc = DateTime.ParseExact(datosCSV[4], "yyyyMMdd", CultureInfo.InvariantCulture);
            if (datosCSV.Length > 5 && !String.IsNullOrEmpty(datosCSV[5]))
            {
                // Only these four exact tokens are recognised, compared case-sensitively, and they
                // map to Item1 through Item4. Any other non-empty value is treated as a bug, not
                // as bad data.
                if ("CAEEntre1y50".Equals(datosCSV[5]))
                    caedt.CAEEspecial = CAEDataTypeCAEEspecial.Item1;
                else if ("CAEEspecial".Equals(datosCSV[5]))
                    caedt.CAEEspecial = CAEDataTypeCAEEspecial.Item2;
                else if ("CAEFerScExtSJnoFision".Equals(datosCSV[5]))
                    caedt.CAEEspecial = CAEDataTypeCAEEspecial.Item3;
                else if ("CAEExportacionComercio".Equals(datosCSV[5]))
                    caedt.CAEEspecial = CAEDataTypeCAEEspecial.Item4;
                else
                    throw new BugException();

                // Set only after a value was chosen, so the flag stays false when field 5 is
                // absent or empty.
                caedt.CAEEspecialSpecified = true;
            }
            if (datosCSV.Length > 6 && !String.IsNullOrEmpty(datosCSV[6]))
                caedt.CausalCAEEsp = datosCSV[6];

            // The type check at the top guarantees that exactly one of these branches runs. The
            // same CAEData object is attached through whichever concrete type matched.
            if (cfdCSV.Cfe.Item is CFEDefTypeETck)
                ((CFEDefTypeETck)cfdCSV.Cfe.Item).CAEData = caedt;
            else if (cfdCSV.Cfe.Item is CFEDefTypeEFact)
                ((CFEDefTypeEFact)cfdCSV.Cfe.Item).CAEData = caedt;
            else if (cfdCSV.Cfe.Item is CFEDefTypeERem)
                ((CFEDefTypeERem)cfdCSV.Cfe.Item).CAEData = caedt;
            else if (cfdCSV.Cfe.Item is CFEDefTypeEResg)
                ((CFEDefTypeEResg)cfdCSV.Cfe.Item).CAEData = caedt;
            else if (cfdCSV.Cfe.Item is CFEDefTypeEFact_Exp)
                ((CFEDefTypeEFact_Exp)cfdCSV.Cfe.Item).CAEData = caedt;
            else if (cfdCSV.Cfe.Item is CFEDefTypeERem_Exp)
                ((CFEDefTypeERem_Exp)cfdCSV.Cfe.Item).CAEData = caedt;
            else if (cfdCSV.Cfe.Item is CFEDefTypeEBoleta)
                ((CFEDefTypeEBoleta)cfdCSV.Cfe.Item).CAEData = caedt;
        }

        /// <summary>
        /// Each call adds one line, so repeated addenda lines accumulate in the order they are
        /// read.
        /// </summary>
        private void AppendAddenda(CfeDocument cfdCSV, string[] datosCSV, int linea, string texto)
        {
            // Substring(8) throws ArgumentOutOfRangeException for text shorter than eight
            // characters. Text of exactly eight characters appends an empty line.
            cfdCSV.Addenda.AppendLine(texto.Substring(8));
        }

        private void ApplyComplFiscal(CfeDocument cfdCSV, string[] datosCSV, int linea, string texto)
        {
            CFEDefTypeETck tck = cfdCSV.Cfe.Item as CFEDefTypeETck;
            CFEDefTypeEFact fact = cfdCSV.Cfe.Item as CFEDefTypeEFact;
            CFEDefTypeERem rem = cfdCSV.Cfe.Item as CFEDefTypeERem;
            CFEDefTypeEResg resg = cfdCSV.Cfe.Item as CFEDefTypeEResg;
            CFEDefTypeEFact_Exp fact_exp = cfdCSV.Cfe.Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp rem_exp = cfdCSV.Cfe.Item as CFEDefTypeERem_Exp;
            CFEDefTypeERem_Exp eBoleta = cfdCSV.Cfe.Item as CFEDefTypeERem_Exp;
            // Any item matched by the other casts is rejected first. The check below then demands
            // a ticket or an invoice.
            if (!(rem == null && resg == null && fact_exp == null && rem_exp == null && eBoleta == null))
                throw new BugException();
            if (!(tck != null || fact != null))
                throw new BugException();

            Compl_Fiscal_DataType CF = new Compl_Fiscal_DataType();
            if (datosCSV.Length > 1 && !String.IsNullOrEmpty(datosCSV[1]))
                CF.RUCEmisor = datosCSV[1];
            if (datosCSV.Length > 2 && !String.IsNullOrEmpty(datosCSV[2]))
                switch (datosCSV[2])
                {
                    // Maps descriptive text to document codes; note that "Dni" becomes OTRO and
                    // "Pasaporte" becomes DPI.
                    case "Cedula de Identidad": CF.TipoDocMdte = DocTypemasNIE.EID; break;
                    case "Documento de Indentificación del Estado de Origen": CF.TipoDocMdte = DocTypemasNIE.DIEO; break;
                    case "Documento para Refugiado": CF.TipoDocMdte = DocTypemasNIE.DPR; break;
                    case "Documento para Solicitante de Refugio": CF.TipoDocMdte = DocTypemasNIE.DPSR; break;
                    case "Dni": CF.TipoDocMdte = DocTypemasNIE.OTRO; break;
                    case "Nie": CF.TipoDocMdte = DocTypemasNIE.NIE; break;
                    case "Pasaporte": CF.TipoDocMdte = DocTypemasNIE.DPI; break;
                    // Unlike the BugException checks, unknown text is reported as a data-quality
                    // error naming the offending value.
                    default: throw new CfeMessageException(BugException.ERROR_CALIDAD_DE_DATOS, string.Format(AppMessages.txt2xmlTipoDocumentoMockupInvalido, datosCSV[2]));
                }
            if (datosCSV.Length > 3 && !String.IsNullOrEmpty(datosCSV[3]))
                try
                {
                    // Enum.Parse matches member names case-sensitively. Any failure is rethrown as
                    // a data-quality message quoting the original text.
                    CF.Pais = (CodPaisType)Enum.Parse(typeof(CodPaisType), datosCSV[3]);
                }
                catch (Exception)
                {
                    throw new CfeMessageException(BugException.ERROR_CALIDAD_DE_DATOS, string.Format(AppMessages.txt2xmlPaisInvalido, datosCSV[3]));
                }
            if (datosCSV.Length > 4 && !String.IsNullOrEmpty(datosCSV[4]))
                CF.DocMdte = datosCSV[4];
            if (datosCSV.Length > 5 && !String.IsNullOrEmpty(datosCSV[5]))
                CF.NombreMdte = datosCSV[5];

            // The complement is wrapped in Compl_FiscalType through its Item property. The invoice
            // branch is tested first, and only one cast can be non-null.
            if (fact != null)
                fact.Compl_Fiscal = new Compl_FiscalType { Item = CF };
            else if (tck != null)
                tck.Compl_Fiscal = new Compl_FiscalType { Item = CF };
        }
    }
}
