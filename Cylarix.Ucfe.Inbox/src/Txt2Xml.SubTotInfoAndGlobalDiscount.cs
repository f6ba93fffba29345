/*
 * Turns subtotal records and global discount or surcharge records of the TXT format into items and
 * appends them to the CFE being built. Each handler reads fields by position and skips absent or
 * empty ones. Amounts go through ParseDecimal and coded values through ParseEnum. The item then
 * lands in the array of whichever document kind cfe.Cfe.Item holds. Arrays grow through Append, so
 * items keep the order of their lines. A kind without the section ends in a BugException, and an
 * unparsable code ends in a CfeMessageException with code 214 naming the line.
 */
using System;
using System.Linq;

using BelreVex.Cfe.Common.Xml.Types;
using Trx.Exceptions;
using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml
    {
        /// <summary>
        /// Appends one subtotal (fields 1 to 4: number, text, order, amount) to the document.
        /// Empty or absent fields stay unset.
        /// </summary>
        private void AddSubTotInfo(CfeDocument cfe, string[] campos, int linea, string texto)
        {
            // Field 0 is the record identifier, so data starts at index 1. A short line leaves its
            // trailing properties unset instead of throwing.
            var sti = new SubTotInfoSTI_Item();
            if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1])) sti.NroSTI = campos[1];
            if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2])) sti.GlosaSTI = campos[2];
            if (campos.Length > 3 && !string.IsNullOrEmpty(campos[3])) sti.OrdenSTI = campos[3];
            // Only the amount is converted. Number, text and order are stored as the raw text.
            if (campos.Length > 4 && !string.IsNullOrEmpty(campos[4])) sti.ValSubtotSTI = ParseDecimal(campos[4], linea);

            // Each document kind has its own class, so the target array is chosen by pattern
            // matching on the runtime type of Item. A null Item matches no case and falls to the
            // default branch.
            switch (cfe.Cfe.Item)
            {
                // Example: a ticket that already holds one subtotal gets a new two-element array,
                // with the old item first and sti second.
                case CFEDefTypeETck e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                case CFEDefTypeEFact e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                case CFEDefTypeERem e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                case CFEDefTypeEResg e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                case CFEDefTypeEFact_Exp e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                case CFEDefTypeERem_Exp e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                case CFEDefTypeEBoleta e: e.SubTotInfo = Append(e.SubTotInfo, sti); break;
                // Reached for any Item type not listed above, for example a null Item.
                default: throw new BugException();
            }
        }

        /// <summary>
        /// Appends one global discount or surcharge (fields 1 to 7: line number, movement type,
        /// kind, code, text, value, billing indicator) to a ticket, invoice, export invoice or
        /// boleta. Coded fields take the name or number of the schema value.
        /// </summary>
        private void AddGlobalDiscountRecharge(CfeDocument cfe, string[] campos, int linea, string texto)
        {
            // Uses the same positional scheme as AddSubTotInfo, with seven data fields at indexes
            // 1 to 7.
            var drg = new DscRcgGlobalDRG_Item();
            if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1])) drg.NroLinDR = campos[1];
            // ParseEnum is case-sensitive and takes a member name or its number as text.
            if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2])) drg.TpoMovDR = ParseEnum<DscRcgGlobalDRG_ItemTpoMovDR>(campos[2], linea);
            if (campos.Length > 3 && !string.IsNullOrEmpty(campos[3])) drg.TpoDR = ParseEnum<TipoDRType>(campos[3], linea);
            if (campos.Length > 4 && !string.IsNullOrEmpty(campos[4])) drg.CodDR = campos[4];
            if (campos.Length > 5 && !string.IsNullOrEmpty(campos[5])) drg.GlosaDR = campos[5];
            // ValorDR is the only numeric field. CodDR and GlosaDR are kept as text.
            if (campos.Length > 6 && !string.IsNullOrEmpty(campos[6])) drg.ValorDR = ParseDecimal(campos[6], linea);
            if (campos.Length > 7 && !string.IsNullOrEmpty(campos[7])) drg.IndFactDR = ParseEnum<DscRcgGlobalDRG_ItemIndFactDR>(campos[7], linea);

            // Only four kinds are listed. ERem, EResg and ERem_Exp accept subtotals above but fall
            // to the default branch here.
            switch (cfe.Cfe.Item)
            {
                case CFEDefTypeETck e: e.DscRcgGlobal = Append(e.DscRcgGlobal, drg); break;
                case CFEDefTypeEFact e: e.DscRcgGlobal = Append(e.DscRcgGlobal, drg); break;
                case CFEDefTypeEFact_Exp e: e.DscRcgGlobal = Append(e.DscRcgGlobal, drg); break;
                case CFEDefTypeEBoleta e: e.DscRcgGlobal = Append(e.DscRcgGlobal, drg); break;
                default: throw new BugException();
            }
        }

        private static T ParseEnum<T>(string texto, int linea)
        {
            try
            {
                // Enum.Parse throws ArgumentException for text that is no member name. Numeric
                // text is returned as that number, even when no member has that value.
                return (T)Enum.Parse(typeof(T), texto);
            }
            catch (ArgumentException)
            {
                // The failure is reported with code 214, for example "Linea 12: valor 'X'
                // incorrecto.".
                throw new BelreVex.Cfe.Common.CfeMessageException("214", string.Format("Linea {0}: valor '{1}' incorrecto.", linea, texto));
            }
        }

        /// <summary>
        /// Returns a new array and leaves the given one as it was, treating null as empty. Example:
        /// null plus a gives [a], and [a, b] plus c gives [a, b, c].
        /// </summary>
        private static T[] Append<T>(T[] lista, T item)
        {
            return lista == null ? new[] { item } : lista.Concat(new[] { item }).ToArray();
        }
    }
}
