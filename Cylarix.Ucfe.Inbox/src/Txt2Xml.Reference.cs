/*
 * Builds one document reference from the fields of a single text record and attaches it to the
 * document being assembled. AddReference first finds which of seven concrete document types
 * request.Cfe.Item holds, then reads fields 1 through 10 of campos into a new
 * ReferenciaReferencia. Last, it appends that reference to the matching type's Referencia array.
 * Each call adds exactly one reference, so several reference records in a row add references in
 * record order. A wrong document type, an unknown type code or a bad currency code throws before
 * the document is changed.
 */
using System;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using Trx.Exceptions;
using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
	public partial class Txt2Xml : IPreprocesadorRequerimiento
	{       
        /// <summary>
        /// campos holds the already split fields of one record; index 0 is never read here. linea
        /// is passed on only so that number parsing errors can name the line. Any exception thrown
        /// in the parsing steps leaves request untouched, because the reference is attached only at
        /// the very end.
        /// </summary>
        private void AddReference(CfeDocument request, string[] campos, int linea, string texto)
        {
            // Each as-cast yields null unless Item is that type. The append chain at the end uses
            // the first non-null one in this same order.
            CFEDefTypeETck eTck = request.Cfe.Item as CFEDefTypeETck;
            CFEDefTypeEFact eFact = request.Cfe.Item as CFEDefTypeEFact;
            CFEDefTypeERem eRem = request.Cfe.Item as CFEDefTypeERem;
            CFEDefTypeEResg eResg = request.Cfe.Item as CFEDefTypeEResg;
            CFEDefTypeEFact_Exp eFactExp = request.Cfe.Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp eRemExp = request.Cfe.Item as CFEDefTypeERem_Exp;
            CFEDefTypeEBoleta eBoleta = request.Cfe.Item as CFEDefTypeEBoleta;
            // This guard runs before any field is read, so a document kind outside these seven
            // never gets a partly built reference.
            if (eTck == null && eFact == null && eRem == null
                    && eResg == null && eFactExp == null && eRemExp == null
                    && eBoleta == null)
                throw new BugException();

            // referencia
            ReferenciaReferencia referencia = new ReferenciaReferencia();
            // Every field is optional. Checking Length first lets a record with trailing fields
            // left off (for example only four fields) skip the rest without an index error. An
            // empty string counts the same as a missing field and leaves the property at its
            // default.
            if (campos.Length > 1 && !string.IsNullOrEmpty(campos[1]))
                referencia.NroLinRef = campos[1];
            // Only the presence of text is tested, not its value. Both "1" and "X" set IndGlobal
            // to Item1 and mark it specified.
            if (campos.Length > 2 && !string.IsNullOrEmpty(campos[2]))
            {
                referencia.IndGlobal = ReferenciaReferenciaIndGlobal.Item1;
                referencia.IndGlobalSpecified = true;
            }
            if (campos.Length > 3 && !string.IsNullOrEmpty(campos[3]))
            {
                // Each comparison is an exact, case-sensitive string match against a table entry,
                // and the first match wins. A non-empty code that matches none of the entries ends
                // in BugException, so the record adds no reference.
                if (StringTable.ReadString(1093).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item101;
                else if (StringTable.ReadString(1100).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item102;
                else if (StringTable.ReadString(1107).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item103;
                else if (StringTable.ReadString(1177).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item111;
                else if (StringTable.ReadString(1184).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item112;
                else if (StringTable.ReadString(1191).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item113;
                else if (StringTable.ReadString(1114).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item131;
                else if (StringTable.ReadString(1121).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item132;
                else if (StringTable.ReadString(1128).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item133;
                else if (StringTable.ReadString(1198).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item141;
                else if (StringTable.ReadString(1205).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item142;
                else if (StringTable.ReadString(1212).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item143;
                else if (StringTable.ReadString(1261).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item181;
                else if (StringTable.ReadString(1275).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item182;
                else if (StringTable.ReadString(1289).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item121;
                else if (StringTable.ReadString(1296).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item122;
                else if (StringTable.ReadString(1303).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item123;
                else if (StringTable.ReadString(1331).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item124;
                else if (StringTable.ReadString(1135).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item201;
                else if (StringTable.ReadString(1142).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item202;
                else if (StringTable.ReadString(1149).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item203;
                else if (StringTable.ReadString(1219).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item211;
                else if (StringTable.ReadString(1226).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item212;
                else if (StringTable.ReadString(1233).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item213;
                else if (StringTable.ReadString(1156).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item231;
                else if (StringTable.ReadString(1163).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item232;
                else if (StringTable.ReadString(1170).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item233;
                else if (StringTable.ReadString(1240).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item241;
                else if (StringTable.ReadString(1247).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item242;
                else if (StringTable.ReadString(1254).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item243;
                else if (StringTable.ReadString(1268).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item281;
                else if (StringTable.ReadString(1282).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item282;
                else if (StringTable.ReadString(1310).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item221;
                else if (StringTable.ReadString(1317).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item222;
                else if (StringTable.ReadString(1324).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item223;
                else if (StringTable.ReadString(1338).Equals(campos[3]))
                    referencia.TpoDocRef = CFEType.Item224;
                else
                    throw new BugException();
                // This flag is reached only after a successful match. As a result, TpoDocRef is
                // marked as present only when a known code was given.
                referencia.TpoDocRefSpecified = true;
            }
            // Serie, NroCFERef and RazonRef are copied verbatim, with no trimming, length or
            // format check.
            if (campos.Length > 4 && !string.IsNullOrEmpty(campos[4]))
                referencia.Serie = campos[4];
            if (campos.Length > 5 && !string.IsNullOrEmpty(campos[5]))
                referencia.NroCFERef = campos[5];
            if (campos.Length > 6 && !string.IsNullOrEmpty(campos[6]))
                referencia.RazonRef = campos[6];
            if (campos.Length > 7 && !string.IsNullOrEmpty(campos[7]))
            {
                // The date must match the table's format exactly under the invariant culture. A
                // FormatException from a mismatch is not caught here, unlike the currency code
                // below, so it leaves this method as is.
                referencia.FechaCFEref = DateTime.ParseExact(campos[7], StringTable.ReadString(2850), System.Globalization.CultureInfo.InvariantCulture);
                referencia.FechaCFErefSpecified = true;
            }
            if (campos.Length > 8 && !string.IsNullOrEmpty(campos[8]))
            {
                // The amount is parsed by ParseDecimal, unrounded; linea only goes into the error message when
                // the text is not a number.
                decimal val = ParseDecimal(campos[8], linea);
                referencia.MntCFEref = val;
                // Setting the Specified flag together with the value keeps an amount of zero
                // distinct from an absent amount.
                referencia.MntCFErefSpecified = true;
            }
            if (campos.Length > 9 && !string.IsNullOrEmpty(campos[9]))
            {
                TipMonType eval;
                try
                {
                    // Enum.Parse matches member names case-sensitively and also accepts numeric
                    // text. Numeric text is converted even when no member has that value, so "999"
                    // yields (TipMonType)999 without an error.
                    eval = (TipMonType) Enum.Parse(typeof(TipMonType), campos[9]);
                }
                catch (Exception)
                {
                    // Any failure from Enum.Parse, such as an unknown name or text that is only
                    // whitespace, is turned into a CfeMessageException. The message quotes the raw
                    // field so the user can see the bad code.
                    throw new CfeMessageException(StringTable.ReadString(214), string.Format("Referencia. Código de moneda incorrecto: {0}.", campos[9]));
                }
                referencia.TpoMonedaRef = eval;
                referencia.TpoMonedaRefSpecified = true;
            }
            if (campos.Length > 10 && !string.IsNullOrEmpty(campos[10]))
            {
                // The exchange rate is parsed like the amount, with linea only for the error
                // message.
                decimal val = ParseDecimal(campos[10], linea);
                referencia.TpoCambioRef = val;
                // As with the amount, the exchange rate is stored unrounded and marked specified
                // only when a value was given.
                referencia.TpoCambioRefSpecified = true;
            }

            // Concat followed by ToArray builds a new array on each call. Earlier references keep
            // their positions and the new one goes last. For example, two reference records give
            // an array of length 2 in record order, and a null array simply becomes a one-element
            // array.
            if (eTck != null)
            {
                if (eTck.Referencia != null)
                    eTck.Referencia = eTck.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eTck.Referencia = new ReferenciaReferencia[] { referencia };
            }
            else if (eFact != null)
            {
                // This uses the same append pattern as for tickets, for the invoice document type.
                if (eFact.Referencia != null)
                    eFact.Referencia = eFact.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eFact.Referencia = new ReferenciaReferencia[] { referencia };
            }
            else if (eRem != null)
            {
                // This uses the same append pattern, for the remittance document type.
                if (eRem.Referencia != null)
                    eRem.Referencia = eRem.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eRem.Referencia = new ReferenciaReferencia[] { referencia };
            }
            else if (eResg != null)
            {
                // This uses the same append pattern, for the receipt document type.
                if (eResg.Referencia != null)
                    eResg.Referencia = eResg.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eResg.Referencia = new ReferenciaReferencia[] { referencia };
            }
            else if (eFactExp != null)
            {
                // This uses the same append pattern, for the export invoice document type.
                if (eFactExp.Referencia != null)
                    eFactExp.Referencia = eFactExp.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eFactExp.Referencia = new ReferenciaReferencia[] { referencia };
            }
            else if (eRemExp != null)
            {
                // This uses the same append pattern, for the export remittance document type.
                if (eRemExp.Referencia != null)
                    eRemExp.Referencia = eRemExp.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eRemExp.Referencia = new ReferenciaReferencia[] { referencia };
            }
            else if (eBoleta != null)
            {
                // The guard at the top ensures at least one cast succeeded, and the else-if chain
                // picks only the first. So exactly one branch runs and the reference is added
                // exactly once.
                if (eBoleta.Referencia != null)
                    eBoleta.Referencia = eBoleta.Referencia.Concat(new ReferenciaReferencia[] { referencia }).ToArray();
                else
                    eBoleta.Referencia = new ReferenciaReferencia[] { referencia };
            }
        }
	}
}
