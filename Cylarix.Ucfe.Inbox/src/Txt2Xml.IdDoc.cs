/*
 * Builds the identification header of an electronic tax document model from one record that has
 * already been split into positional text fields. A first switch turns the type code into one of
 * seven document families and installs a new body object of that family, with an empty header, in
 * CFE.Cfe.Item. A second switch stores the typed TipoCFE value. The remaining steps then handle
 * one field at a time. Each step finds the family again by testing seven casts of that body object
 * for null, writes only where the family has the element, and checks coded values against short
 * fixed sets. The type-code steps must run first, because every later step relies on the casts
 * they make possible, and an exception at any point leaves CFE partly filled.
 */
using System;

namespace Cylarix.Ucfe.Inbox
{
    using CfeModel;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Xml.Types;
    using IdDoc_BoletaFmaPago = BelreVex.Cfe.Common.Xml.Types.IdDoc_BoletaFmaPago;
    using IdDoc_BoletaMntBruto = BelreVex.Cfe.Common.Xml.Types.IdDoc_BoletaMntBruto;
    using IdDoc_BoletaTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_BoletaTipoCFE;
    using IdDoc_FactFmaPago = BelreVex.Cfe.Common.Xml.Types.IdDoc_FactFmaPago;
    using IdDoc_FactMntBruto = BelreVex.Cfe.Common.Xml.Types.IdDoc_FactMntBruto;
    using IdDoc_FactTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_FactTipoCFE;
    using IdDoc_Fact_ExpMntBruto = BelreVex.Cfe.Common.Xml.Types.IdDoc_Fact_ExpMntBruto;
    using IdDoc_Fact_ExpTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_Fact_ExpTipoCFE;
    using IdDoc_ResgTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_ResgTipoCFE;
    using IdDoc_RemTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_RemTipoCFE;
    using IdDoc_Rem_ExpTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_Rem_ExpTipoCFE;
    using IdDoc_TckFmaPago = BelreVex.Cfe.Common.Xml.Types.IdDoc_TckFmaPago;
    using IdDoc_TckMntBruto = BelreVex.Cfe.Common.Xml.Types.IdDoc_TckMntBruto;
    using IdDoc_TckTipoCFE = BelreVex.Cfe.Common.Xml.Types.IdDoc_TckTipoCFE;
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
        /// <summary>
        /// Fills the IdDoc header of CFE from one split text record. Field 2 picks the document
        /// family; fields 3 to 27 fill the header by fixed position. For every optional field, a
        /// missing index (the array is too short) and an empty string are treated the same way: the
        /// field is skipped and the header keeps its default. A field that does not apply to the
        /// chosen family is ignored silently. Coded values outside the accepted set raise
        /// CfeMessageException. Dates go through ParseDate, which quotes linea in its errors. The texto parameter
        /// is not read here. CFE.Cfe.Item is replaced, so any previous content of the document body
        /// is discarded.
        /// </summary>
        void FillCfeFromFields(CfeDocument CFE, string[] CamposArray, int linea, string texto)
        {
            // These locals receive the new body object in the same assignment that stores it in
            // CFE.Cfe.Item. The field steps further down read the family from the separate cast
            // variables declared after the first switch.
            CFEDefTypeETck CFEetck = null;
            CFEDefTypeEFact CFEefact = null;
            CFEDefTypeERem CFEerem = null;
            CFEDefTypeEResg CFEeresg = null;
            CFEDefTypeEFact_Exp CFEefact_exp = null;
            CFEDefTypeERem_Exp CFErem_exp = null;
            CFEDefTypeEBoleta CFEeboleta = null;


            // Only field 2 is required; fields 0 and 1 are not read by this method. A record with
            // fewer than three fields, or with an empty type code, stops here before CFE is
            // touched.
            if (CamposArray.Length < 3 || string.IsNullOrEmpty(CamposArray[2]))
            {
                // Because this throw happens first, CFE.Cfe.Item still holds whatever it held
                // before the call when the type code is missing.
                throw new CfeMessageException("error", "CFE sin tipo de documento.");
            }

            // Codes are matched as exact, case-sensitive strings with no trimming. A plain numeric
            // code selects the ticket, invoice or resguardo family, the R suffix selects the
            // remito family, and the E suffix selects one of the three families in the last
            // groups. The suffix picks the family and plays no other role.
            switch (CamposArray[2])
            {
                // Ticket-family codes. "181" lands here, while "181R" lands in the remito family,
                // so the same number can reach two families depending on the suffix.
                case "101":
                case "102":
                case "103":
                case "104":
                case "111":
                case "112":
                case "131":
                case "141":
                case "151":
                case "152":
                case "153":
                case "181":
                    {
                        // Every family is built the same way, as a body with a fresh Encabezado
                        // and a fresh IdDoc whose properties all start at their defaults. CFE.Cfe
                        // must already exist; if it is null, this assignment throws
                        // NullReferenceException.
                        CFE.Cfe.Item = CFEetck = new CFEDefTypeETck { Encabezado = new CFEDefTypeETckEncabezado { IdDoc = new IdDoc_Tck { } } };
                        break;
                    }
                // Invoice-family codes, all in the 2xx range, none with a suffix.
                case "201":
                case "202":
                case "203":
                case "211":
                case "212":
                case "213":
                case "222":
                case "223":
                case "231":
                case "241":
                case "242":
                case "243":
                    {
                        // Any earlier body in CFE.Cfe.Item is dropped here, so calling this method
                        // twice on the same CFE keeps only the header from the second record.
                        CFE.Cfe.Item = CFEefact = new CFEDefTypeEFact { Encabezado = new CFEDefTypeEFactEncabezado { IdDoc = new IdDoc_Fact { } } };
                        break;
                    }
                // The R suffix marks the remito family. Its TipoCFE enum has no suffix, so "182R"
                // later becomes Item182.
                case "181R":
                case "182R":
                    {
                        CFE.Cfe.Item = CFEerem = new CFEDefTypeERem { Encabezado = new CFEDefTypeERemEncabezado { IdDoc = new IdDoc_Rem { } } };
                        break;
                    }
                // Codes 118 and 119 without a suffix go to the resguardo family.
                case "118":
                case "119":
                    {
                        CFE.Cfe.Item = CFEeresg = new CFEDefTypeEResg { Encabezado = new CFEDefTypeEResgEncabezado { IdDoc = new IdDoc_Resg { } } };
                        break;
                    }
                // Six E-suffixed codes go to the export-invoice family. Without the suffix, "111"
                // and "112" would land in the ticket family instead.
                case "111E":
                case "112E":
                case "113E":
                case "121E":
                case "122E":
                case "123E":
                    {
                        CFE.Cfe.Item = CFEefact_exp = new CFEDefTypeEFact_Exp { Encabezado = new CFEDefTypeEFact_ExpEncabezado { IdDoc = new IdDoc_Fact_Exp { } } };
                        break;
                    }
                // Only 182E and 183E reach the export-remito family. 181E is not listed and falls
                // to the default error.
                case "182E":
                case "183E":
                    {
                        CFE.Cfe.Item = CFErem_exp = new CFEDefTypeERem_Exp { Encabezado = new CFEDefTypeERem_ExpEncabezado { IdDoc = new IdDoc_Rem_Exp { } } };
                        break;
                    }
                // The E-suffixed 13x codes select the family that uses the Boleta header types.
                case "132E":
                case "133E":
                case "134E":
                case "135E":
                case "136E":
                case "137E":
                    {
                        CFE.Cfe.Item = CFEeboleta = new CFEDefTypeEBoleta { Encabezado = new CFEDefTypeEBoletaEncabezado { IdDoc = new IdDoc_Boleta { } } };
                        break;
                    }

                // This branch catches any code not listed above, including one with surrounding
                // spaces such as " 101" or a lowercase suffix such as "181r". The message repeats
                // the rejected code as it was received.
                default:
                    {
                        throw new CfeMessageException("error", string.Format("CFE con tipo de documento {0}, no presente en CfeLikeDgi", CamposArray[2]));
                    }
            }

            // The new body object comes out of one of these casts as non-null; the others are
            // null. From here on, every field step chooses its target by testing these variables
            // in a fixed if/else order.
            CFEDefTypeETck CFEetck2 = CFE.Cfe.Item as CFEDefTypeETck;
            CFEDefTypeEFact CFEefact2 = CFE.Cfe.Item as CFEDefTypeEFact;
            CFEDefTypeERem CFEerem2 = CFE.Cfe.Item as CFEDefTypeERem;
            CFEDefTypeEResg CFEeresg2 = CFE.Cfe.Item as CFEDefTypeEResg;
            CFEDefTypeEFact_Exp CFEefact_exp2 = CFE.Cfe.Item as CFEDefTypeEFact_Exp;
            CFEDefTypeERem_Exp CFErem_exp2 = CFE.Cfe.Item as CFEDefTypeERem_Exp;
            CFEDefTypeEBoleta CFEeboleta2 = CFE.Cfe.Item as CFEDefTypeEBoleta;

            // Reaching this point with every cast null means Item holds an object of none of the
            // seven types. That is reported as an internal BugException rather than as an input
            // error, since the first switch already vetted the code.
            if (CFEetck2 == null && CFEefact2 == null && CFEerem2 == null && CFEeresg2 == null && CFEefact_exp2 == null && CFErem_exp2 == null && CFEeboleta2 == null)
            {
                throw new Trx.Exceptions.BugException();
            }

            // This second switch lists exactly the codes accepted by the first switch, so it needs
            // no default branch. The code string maps to the family's own TipoCFE enum member with
            // the suffix dropped.
            switch (CamposArray[2])
            {
                case "101":
                    {
                        // Encabezado and IdDoc were created a few lines earlier, so this check
                        // fails only when the two switches disagree about which family a code
                        // belongs to. For example, if "101" were moved to another family above but
                        // left here, CFEetck2 would be null and BugException would be thrown.
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item101;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "102":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item102;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "103":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item103;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "104":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item104;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "111":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item111;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "112":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item112;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "131":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item131;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "141":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item141;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "151":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item151;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "152":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item152;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "153":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item153;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "181":
                    {
                        if (CFEetck2 != null && CFEetck2.Encabezado != null && CFEetck2.Encabezado.IdDoc != null)
                        {
                            CFEetck2.Encabezado.IdDoc.TipoCFE = IdDoc_TckTipoCFE.Item181;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                // Invoice codes use IdDoc_FactTipoCFE. The enum member is named after the code, so
                // "201" becomes Item201.
                case "201":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item201;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "202":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item202;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "203":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item203;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "211":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item211;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "212":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item212;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "213":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item213;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "222":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item222;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "223":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item223;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "231":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item231;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "241":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item241;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "242":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item242;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "243":
                    {
                        if (CFEefact2 != null && CFEefact2.Encabezado != null && CFEefact2.Encabezado.IdDoc != null)
                        {
                            CFEefact2.Encabezado.IdDoc.TipoCFE = IdDoc_FactTipoCFE.Item243;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                // Example: "181R" yields IdDoc_RemTipoCFE.Item181 on a remito body, while plain
                // "181" yields IdDoc_TckTipoCFE.Item181 on a ticket body. The same number lands on
                // two different header types.
                case "181R":
                    {
                        if (CFEerem2 != null && CFEerem2.Encabezado != null && CFEerem2.Encabezado.IdDoc != null)
                        {
                            CFEerem2.Encabezado.IdDoc.TipoCFE = IdDoc_RemTipoCFE.Item181;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "182R":
                    {
                        if (CFEerem2 != null && CFEerem2.Encabezado != null && CFEerem2.Encabezado.IdDoc != null)
                        {
                            CFEerem2.Encabezado.IdDoc.TipoCFE = IdDoc_RemTipoCFE.Item182;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                // The resguardo header has its own TipoCFE enum, limited to Item118 and Item119.
                case "118":
                    {
                        if (CFEeresg2 != null && CFEeresg2.Encabezado != null && CFEeresg2.Encabezado.IdDoc != null)
                        {
                            CFEeresg2.Encabezado.IdDoc.TipoCFE = IdDoc_ResgTipoCFE.Item118;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "119":
                    {
                        if (CFEeresg2 != null && CFEeresg2.Encabezado != null && CFEeresg2.Encabezado.IdDoc != null)
                        {
                            CFEeresg2.Encabezado.IdDoc.TipoCFE = IdDoc_ResgTipoCFE.Item119;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                // Example: "111E" sets IdDoc_Fact_ExpTipoCFE.Item111. The numeric part matches the
                // ticket code "111", but the object and the enum type differ.
                case "111E":
                    {
                        if (CFEefact_exp2 != null && CFEefact_exp2.Encabezado != null && CFEefact_exp2.Encabezado.IdDoc != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_ExpTipoCFE.Item111;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "112E":
                    {
                        if (CFEefact_exp2 != null && CFEefact_exp2.Encabezado != null && CFEefact_exp2.Encabezado.IdDoc != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_ExpTipoCFE.Item112;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "113E":
                    {
                        if (CFEefact_exp2 != null && CFEefact_exp2.Encabezado != null && CFEefact_exp2.Encabezado.IdDoc != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_ExpTipoCFE.Item113;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "121E":
                    {
                        if (CFEefact_exp2 != null && CFEefact_exp2.Encabezado != null && CFEefact_exp2.Encabezado.IdDoc != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_ExpTipoCFE.Item121;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "122E":
                    {
                        if (CFEefact_exp2 != null && CFEefact_exp2.Encabezado != null && CFEefact_exp2.Encabezado.IdDoc != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_ExpTipoCFE.Item122;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "123E":
                    {
                        if (CFEefact_exp2 != null && CFEefact_exp2.Encabezado != null && CFEefact_exp2.Encabezado.IdDoc != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Fact_ExpTipoCFE.Item123;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                // "182E" and "182R" both end up as Item182, but of different enum types on
                // different body classes.
                case "182E":
                    {
                        if (CFErem_exp2 != null && CFErem_exp2.Encabezado != null && CFErem_exp2.Encabezado.IdDoc != null)
                        {
                            CFErem_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Rem_ExpTipoCFE.Item182;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "183E":
                    {
                        if (CFErem_exp2 != null && CFErem_exp2.Encabezado != null && CFErem_exp2.Encabezado.IdDoc != null)
                        {
                            CFErem_exp2.Encabezado.IdDoc.TipoCFE = IdDoc_Rem_ExpTipoCFE.Item183;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                // The 13x E codes set IdDoc_BoletaTipoCFE with the suffix dropped, so "132E"
                // becomes Item132.
                case "132E":
                    {
                        if (CFEeboleta2 != null && CFEeboleta2.Encabezado != null && CFEeboleta2.Encabezado.IdDoc != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.TipoCFE = IdDoc_BoletaTipoCFE.Item132;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "133E":
                    {
                        if (CFEeboleta2 != null && CFEeboleta2.Encabezado != null && CFEeboleta2.Encabezado.IdDoc != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.TipoCFE = IdDoc_BoletaTipoCFE.Item133;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "134E":
                    {
                        if (CFEeboleta2 != null && CFEeboleta2.Encabezado != null && CFEeboleta2.Encabezado.IdDoc != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.TipoCFE = IdDoc_BoletaTipoCFE.Item134;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "135E":
                    {
                        if (CFEeboleta2 != null && CFEeboleta2.Encabezado != null && CFEeboleta2.Encabezado.IdDoc != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.TipoCFE = IdDoc_BoletaTipoCFE.Item135;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "136E":
                    {
                        if (CFEeboleta2 != null && CFEeboleta2.Encabezado != null && CFEeboleta2.Encabezado.IdDoc != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.TipoCFE = IdDoc_BoletaTipoCFE.Item136;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
                case "137E":
                    {
                        if (CFEeboleta2 != null && CFEeboleta2.Encabezado != null && CFEeboleta2.Encabezado.IdDoc != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.TipoCFE = IdDoc_BoletaTipoCFE.Item137;
                        }
                        else
                        {
                            throw new Trx.Exceptions.BugException();
                        }
                        break;
                    }
            }

            // Field 3 is copied as raw text with no length or character check, and every family
            // receives it.
            if (CamposArray.Length > 3 && !string.IsNullOrEmpty(CamposArray[3]))
            {
                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
                else if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
                else if (CFEeresg2 != null)
                {
                    CFEeresg2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
                else if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
                else
                {
                    // This final else is reached only when the six casts tested before it are all
                    // null. The guard above then ensures CFErem_exp2 is the non-null one, so this
                    // dereference has a target.
                    CFErem_exp2.Encabezado.IdDoc.Serie = CamposArray[3];
                }
            }

            // Field 4 is stored as text rather than parsed as a number, so "0001" keeps its
            // leading zeros and non-digit text is accepted unchanged.
            if (CamposArray.Length > 4 && !string.IsNullOrEmpty(CamposArray[4]))
            {
                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
                else if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
                else if (CFEeresg2 != null)
                {
                    CFEeresg2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
                else if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
                else
                {
                    CFErem_exp2.Encabezado.IdDoc.Nro = CamposArray[4];
                }
            }

            if (CamposArray.Length > 5 && !string.IsNullOrEmpty(CamposArray[5]))
            {
                // Whatever exception ParseDate raises for text that is not a yyyyMMdd date
                // propagates from here. By that point the type code, series and number have
                // already been written into CFE.
                DateTime date = ParseDate(CamposArray[5], linea);

                // The issue date is written for all seven families. Unlike the other dates in this
                // method, no matching Specified flag is set alongside it.
                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.FchEmis = date;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.FchEmis = date;
                }
                else if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.FchEmis = date;
                }
                else if (CFEeresg2 != null)
                {
                    CFEeresg2.Encabezado.IdDoc.FchEmis = date;
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.FchEmis = date;
                }

                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.FchEmis = date;
                }
                else if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.FchEmis = date;
                }
            }

            // Field 6 is read only for the two remito families. For any other family the value is
            // skipped without validation, so even an invalid code there raises no error.
            if (CamposArray.Length > 6 && !string.IsNullOrEmpty(CamposArray[6]))
            {
                if (CFEerem2 != null || CFErem_exp2 != null)
                {
                    // Only "1" and "3" are accepted, and both remito families share the
                    // TipoTrasladoType enum. Any other text, such as "2", throws with the received
                    // value in the message.
                    switch (CamposArray[6])
                    {
                        case "1":
                            if (CFEerem2 != null)
                            {
                                CFEerem2.Encabezado.IdDoc.TipoTraslado = TipoTrasladoType.Item1;
                            }
                            else
                            {
                                CFErem_exp2.Encabezado.IdDoc.TipoTraslado = TipoTrasladoType.Item1;
                            }
                            break;

                        case "3":
                            if (CFEerem2 != null)
                            {
                                CFEerem2.Encabezado.IdDoc.TipoTraslado = TipoTrasladoType.Item3;
                            }
                            else
                            {
                                CFErem_exp2.Encabezado.IdDoc.TipoTraslado = TipoTrasladoType.Item3;
                            }
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.TipoTraslado con Valor {0}", CamposArray[6]));
                    }
                }
            }

            // ParseDate runs before the family is known. A field 7 that ParseDate rejects
            // therefore fails the whole record even for remito or resguardo documents, which do
            // not keep the value.
            if (CamposArray.Length > 7 && !string.IsNullOrEmpty(CamposArray[7]))
            {
                DateTime date = ParseDate(CamposArray[7], linea);

                // The start of the period is kept only for the ticket, invoice, export-invoice and
                // Boleta families. Setting PeriodoDesdeSpecified marks the optional value as
                // present.
                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.PeriodoDesde = date;
                    CFEetck2.Encabezado.IdDoc.PeriodoDesdeSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.PeriodoDesde = date;
                    CFEefact2.Encabezado.IdDoc.PeriodoDesdeSpecified = true;
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.PeriodoDesde = date;
                    CFEefact_exp2.Encabezado.IdDoc.PeriodoDesdeSpecified = true;
                }
                else if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.PeriodoDesde = date;
                    CFEeboleta2.Encabezado.IdDoc.PeriodoDesdeSpecified = true;
                }
            }

            // As with field 7, field 8 is parsed before the family is checked. Nothing here
            // compares it with PeriodoDesde, so an end date earlier than the start date is
            // accepted.
            if (CamposArray.Length > 8 && !string.IsNullOrEmpty(CamposArray[8]))
            {
                DateTime date = ParseDate(CamposArray[8], linea);
                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.PeriodoHasta = date;
                    CFEetck2.Encabezado.IdDoc.PeriodoHastaSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.PeriodoHasta = date;
                    CFEefact2.Encabezado.IdDoc.PeriodoHastaSpecified = true;
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.PeriodoHasta = date;
                    CFEefact_exp2.Encabezado.IdDoc.PeriodoHastaSpecified = true;
                }
                else if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.PeriodoHasta = date;
                    CFEeboleta2.Encabezado.IdDoc.PeriodoHastaSpecified = true;
                }
            }

            // Field 9 is handled for the same four families that take the period dates. The family
            // test comes first, so for remito and resguardo documents the text is neither checked
            // nor stored.
            if (CamposArray.Length > 9 && !string.IsNullOrEmpty(CamposArray[9]))
            {
                if (CFEetck2 != null)
                {
                    // Each family has its own MntBruto enum, but all four accept exactly "0", "1"
                    // and "2" and map them to the member with the same digit.
                    switch (CamposArray[9])
                    {
                        case "1":
                            CFEetck2.Encabezado.IdDoc.MntBruto = IdDoc_TckMntBruto.Item1;
                            break;

                        case "0":
                            CFEetck2.Encabezado.IdDoc.MntBruto = IdDoc_TckMntBruto.Item0;
                            break;

                        case "2":
                            CFEetck2.Encabezado.IdDoc.MntBruto = IdDoc_TckMntBruto.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.MntBruto con Valor {0}", CamposArray[9]));
                    }

                    // The Specified flag is set only after a valid value has been stored. An
                    // invalid value throws before the flag changes.
                    CFEetck2.Encabezado.IdDoc.MntBrutoSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    switch (CamposArray[9])
                    {
                        case "1":
                            CFEefact2.Encabezado.IdDoc.MntBruto = IdDoc_FactMntBruto.Item1;
                            break;

                        case "0":
                            CFEefact2.Encabezado.IdDoc.MntBruto = IdDoc_FactMntBruto.Item0;
                            break;

                        case "2":
                            CFEefact2.Encabezado.IdDoc.MntBruto = IdDoc_FactMntBruto.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.MntBruto con Valor {0}", CamposArray[9]));
                    }

                    CFEefact2.Encabezado.IdDoc.MntBrutoSpecified = true;
                }
                else if (CFEefact_exp2 != null)
                {
                    switch (CamposArray[9])
                    {
                        case "1":
                            CFEefact_exp2.Encabezado.IdDoc.MntBruto = IdDoc_Fact_ExpMntBruto.Item1;
                            break;

                        case "0":
                            CFEefact_exp2.Encabezado.IdDoc.MntBruto = IdDoc_Fact_ExpMntBruto.Item0;
                            break;

                        case "2":
                            CFEefact_exp2.Encabezado.IdDoc.MntBruto = IdDoc_Fact_ExpMntBruto.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.MntBruto con Valor {0}", CamposArray[9]));
                    }
                    CFEefact_exp2.Encabezado.IdDoc.MntBrutoSpecified = true;
                }
                else if (CFEeboleta2 != null)
                {
                    switch (CamposArray[9])
                    {
                        case "1":
                            CFEeboleta2.Encabezado.IdDoc.MntBruto = IdDoc_BoletaMntBruto.Item1;
                            break;

                        case "0":
                            CFEeboleta2.Encabezado.IdDoc.MntBruto = IdDoc_BoletaMntBruto.Item0;
                            break;

                        case "2":
                            CFEeboleta2.Encabezado.IdDoc.MntBruto = IdDoc_BoletaMntBruto.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.MntBruto con Valor {0}", CamposArray[9]));
                    }
                    CFEeboleta2.Encabezado.IdDoc.MntBrutoSpecified = true;
                }
            }

            // Field 10 accepts "1" or "2" for the ticket, invoice, export-invoice and Boleta
            // families. No Specified flag is set for FmaPago in any branch.
            if (CamposArray.Length > 10 && !string.IsNullOrEmpty(CamposArray[10]))
            {
                if (CFEetck2 != null)
                {
                    switch (CamposArray[10])
                    {
                        case "1":
                            CFEetck2.Encabezado.IdDoc.FmaPago = IdDoc_TckFmaPago.Item1;
                            break;

                        case "2":
                            CFEetck2.Encabezado.IdDoc.FmaPago = IdDoc_TckFmaPago.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.FmaPago con Valor {0}", CamposArray[10]));
                    }
                }
                else if (CFEefact2 != null)
                {
                    switch (CamposArray[10])
                    {
                        case "1":
                            CFEefact2.Encabezado.IdDoc.FmaPago = IdDoc_FactFmaPago.Item1;
                            break;

                        case "2":
                            CFEefact2.Encabezado.IdDoc.FmaPago = IdDoc_FactFmaPago.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.FmaPago con Valor {0}", CamposArray[10]));
                    }
                }
                else if (CFEefact_exp2 != null)
                {
                    switch (CamposArray[10])
                    {
                        case "1":
                            CFEefact_exp2.Encabezado.IdDoc.FmaPago = IdDoc_Fact_ExpFmaPago.Item1;
                            break;

                        case "2":
                            CFEefact_exp2.Encabezado.IdDoc.FmaPago = IdDoc_Fact_ExpFmaPago.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.FmaPago con Valor {0}", CamposArray[10]));
                    }
                }
                else if (CFEeboleta2 != null)
                {
                    switch (CamposArray[10])
                    {
                        case "1":
                            CFEeboleta2.Encabezado.IdDoc.FmaPago = IdDoc_BoletaFmaPago.Item1;
                            break;

                        case "2":
                            CFEeboleta2.Encabezado.IdDoc.FmaPago = IdDoc_BoletaFmaPago.Item2;
                            break;

                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.FmaPago con Valor {0}", CamposArray[10]));
                    }
                }
            }

            // The due date follows the same rule as the period dates: ParseDate runs for every
            // family, but the value is kept only for the ticket, invoice, export-invoice and
            // Boleta families.
            if (CamposArray.Length > 11 && !string.IsNullOrEmpty(CamposArray[11]))
            {
                DateTime date = ParseDate(CamposArray[11], linea);

                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.FchVenc = date;
                    CFEetck2.Encabezado.IdDoc.FchVencSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.FchVenc = date;
                    CFEefact2.Encabezado.IdDoc.FchVencSpecified = true;
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.FchVenc = date;
                    CFEefact_exp2.Encabezado.IdDoc.FchVencSpecified = true;
                }
                else if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.FchVenc = date;
                    CFEeboleta2.Encabezado.IdDoc.FchVencSpecified = true;
                }
            }

            // Field 12 is stored as raw text and only on the two export families. Every other
            // family ignores it.
            if (CamposArray.Length > 12 && !string.IsNullOrEmpty(CamposArray[12]))
            {
                if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.ClauVenta = CamposArray[12];
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.ClauVenta = CamposArray[12];
                }
            }

            // Int32.Parse uses the current culture and integer style, so "12" becomes 12 and " -3"
            // becomes -3. Text such as "1,000" or "x" raises FormatException, and a value beyond
            // the Int32 range raises OverflowException. Neither is turned into a
            // CfeMessageException. The parse runs only inside a family branch, so bad text is
            // ignored for families that do not take the field.
            if (CamposArray.Length > 13 && !string.IsNullOrEmpty(CamposArray[13]))
            {
                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.ModVenta = Int32.Parse(CamposArray[13]);
                    CFEetck2.Encabezado.IdDoc.ModVentaSpecified = true;
                }
                // These first two tests are separate if statements rather than an else-if chain.
                // Since each cast targets a different body class, at most one branch receives the
                // new object.
                if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.ModVenta = Int32.Parse(CamposArray[13]);
                    CFEefact2.Encabezado.IdDoc.ModVentaSpecified = true;
                }
                if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.ModVenta = Int32.Parse(CamposArray[13]);
                    CFEefact_exp2.Encabezado.IdDoc.ModVentaSpecified = true;
                }
                else if (CFErem_exp2 != null)
                {
                    // The export-remito branch stores ModVenta but sets no Specified flag.
                    CFErem_exp2.Encabezado.IdDoc.ModVenta = Int32.Parse(CamposArray[13]);
                }
            }

            // Field 14 is parsed with Int32.Parse only for the two export families, with the same
            // exceptions as ModVenta on bad text. No Specified flag is set.
            if (CamposArray.Length > 14 && !string.IsNullOrEmpty(CamposArray[14]))
            {
                if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.ViaTransp = Int32.Parse(CamposArray[14]);
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.ViaTransp = Int32.Parse(CamposArray[14]);
                }
            }

            // Additional document text goes to all seven families as separate if tests. The value
            // is stored without trimming or length limits.
            if (CamposArray.Length > 15 && !string.IsNullOrEmpty(CamposArray[15]))
            {
                if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }

                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }

                if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }

                if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }

                if (CFEeresg2 != null)
                {
                    CFEeresg2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }

                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }

                if (CFEeboleta2 != null)
                {
                    CFEeboleta2.Encabezado.IdDoc.InfoAdicionalDoc = CamposArray[15];
                }
            }

            // The value is checked before the family is, so anything other than "1" throws even
            // for families that would ignore it. Field 6 behaves differently: it is checked only
            // for the remito families.
            if (CamposArray.Length > 16 && !string.IsNullOrEmpty(CamposArray[16]))
            {
                IndPropiedadType IndPropiedad;

                switch (CamposArray[16])
                {
                    case "1":
                        IndPropiedad = IndPropiedadType.Item1;

                        break;

                    default:
                        throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.IndPropiedad con Valor {0}", CamposArray[16]));
                }

                // Only the two remito families keep IndPropiedad, each with its Specified flag
                // set.
                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.IndPropiedad = IndPropiedad;
                    CFEerem2.Encabezado.IdDoc.IndPropiedadSpecified = true;
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.IndPropiedad = IndPropiedad;
                    CFErem_exp2.Encabezado.IdDoc.IndPropiedadSpecified = true;
                }
            }

            // Field 17 accepts the digits "1" to "6" and maps each to the DocType member of the
            // same digit. Like field 16, it is validated for every family but stored only on
            // remito bodies.
            if (CamposArray.Length > 17 && !string.IsNullOrEmpty(CamposArray[17]))
            {
                DocType TipoDocProp;

                switch (CamposArray[17])
                {
                    case "2":
                        TipoDocProp = DocType.Item2;
                        break;

                    case "3":
                        TipoDocProp = DocType.Item3;
                        break;

                    case "4":
                        TipoDocProp = DocType.Item4;
                        break;

                    case "5":
                        TipoDocProp = DocType.Item5;
                        break;

                    case "6":
                        TipoDocProp = DocType.Item6;
                        break;

                    case "1":
                        TipoDocProp = DocType.Item1;
                        break;

                    default:
                        throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.TipoDocProp con Valor {0}", CamposArray[17]));
                }

                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.TipoDocProp = TipoDocProp;
                    CFEerem2.Encabezado.IdDoc.TipoDocPropSpecified = true;
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.TipoDocProp = TipoDocProp;
                    CFErem_exp2.Encabezado.IdDoc.TipoDocPropSpecified = true;
                }
            }

            // The country code is parsed for every family, but it is stored only on remito and
            // export-remito bodies.
            if (CamposArray.Length > 18 && !string.IsNullOrEmpty(CamposArray[18]))
            {
                CodPaisType CodPaisProp;

                try
                {
                    Type CodPaisTypeenumType = typeof(CodPaisType);

                    // The third argument false makes the name match case-sensitive. Enum.Parse
                    // also accepts a numeric string and returns that number cast to CodPaisType,
                    // even when no member has that value.
                    CodPaisProp = (CodPaisType)Enum.Parse(CodPaisTypeenumType, CamposArray[18], false);
                }
                catch (Exception)
                {
                    // Every failure from Enum.Parse, whatever its exception type, is reported as a
                    // single CfeMessageException that quotes the field.
                    throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.CodPaisProp con Valor {0}", CamposArray[18]));
                }

                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.CodPaisProp = CodPaisProp;
                    CFEerem2.Encabezado.IdDoc.CodPaisPropSpecified = true;
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.CodPaisProp = CodPaisProp;
                    CFErem_exp2.Encabezado.IdDoc.CodPaisPropSpecified = true;
                }
            }

            // Item is an XML choice element. ItemElementName records which element Item stands
            // for, and the remito and export-remito headers use different choice enums for it.
            if (CamposArray.Length > 19 && !string.IsNullOrEmpty(CamposArray[19]))
            {
                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.Item = CamposArray[19];
                    CFEerem2.Encabezado.IdDoc.ItemElementName = ItemChoiceType1.DocCobroPropRUC;
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.Item = CamposArray[19];
                    CFErem_exp2.Encabezado.IdDoc.ItemElementName = ItemChoiceType2.DocCobroPropRUC;
                }
            }

            // Fields 19 and 20 write the same Item and ItemElementName. If both are present, field
            // 20 wins: with "A" in field 19 and "B" in field 20, the header ends with Item "B"
            // tagged DocCobroPropOtro.
            if (CamposArray.Length > 20 && !string.IsNullOrEmpty(CamposArray[20]))
            {
                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.Item = CamposArray[20];
                    CFEerem2.Encabezado.IdDoc.ItemElementName = ItemChoiceType1.DocCobroPropOtro;
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.Item = CamposArray[20];
                    CFErem_exp2.Encabezado.IdDoc.ItemElementName = ItemChoiceType2.DocCobroPropOtro;
                }
            }

            // Field 21 is copied as raw text, and only to the two remito families.
            if (CamposArray.Length > 21 && !string.IsNullOrEmpty(CamposArray[21]))
            {
                if (CFEerem2 != null)
                {
                    CFEerem2.Encabezado.IdDoc.RznSocProp = CamposArray[21];
                }
                else if (CFErem_exp2 != null)
                {
                    CFErem_exp2.Encabezado.IdDoc.RznSocProp = CamposArray[21];
                }
            }

            // Only "1" is accepted for field 22, and the check applies to every family. The value
            // is then stored only on ticket, invoice and export-invoice headers.
            if (CamposArray.Length > 22 && !string.IsNullOrEmpty(CamposArray[22]))
            {
                IndIVAalDiaType IVAalDia;

                switch (CamposArray[22])
                {
                    case "1":
                        IVAalDia = IndIVAalDiaType.Item1;
                        break;
                    default:
                        throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.IVAalDia con Valor {0}", CamposArray[22]));
                }

                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.IVAalDia = IVAalDia;
                    CFEetck2.Encabezado.IdDoc.IVAalDiaSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.IVAalDia = IVAalDia;
                    CFEefact2.Encabezado.IdDoc.IVAalDiaSpecified = true;
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.IVAalDia = IVAalDia;
                    CFEefact_exp2.Encabezado.IdDoc.IVAalDiaSpecified = true;
                }
            }

            // SecProf is the one coded field stored for all seven families. Each family is covered
            // by an explicit branch inside both accepted values.
            if (CamposArray.Length > 23 && !string.IsNullOrEmpty(CamposArray[23]))
            {
                switch (CamposArray[23])
                {
                    case "1":
                        if (CFEetck2 != null)
                        {
                            CFEetck2.Encabezado.IdDoc.SecProf = SecProfType.Item1;
                            CFEetck2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEefact2 != null)
                        {
                            CFEefact2.Encabezado.IdDoc.SecProf = SecProfType.Item1;
                            CFEefact2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEefact_exp2 != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.SecProf = SecProfType.Item1;
                            CFEefact_exp2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEeresg2 != null)
                        {
                            CFEeresg2.Encabezado.IdDoc.SecProf = SecProfType.Item1;
                            CFEeresg2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFErem_exp2 != null)
                        {
                            CFErem_exp2.Encabezado.IdDoc.SecProf = SecProfType.Item1;
                            CFErem_exp2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEerem2 != null)
                        {
                            CFEerem2.Encabezado.IdDoc.SecProf = SecProfType.Item1;

                            CFEerem2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEeboleta2 != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.SecProf = SecProfType.Item1;

                            CFEeboleta2.Encabezado.IdDoc.SecProfSpecified = true;
                        }

                        break;

                    // The "0" branch repeats the same seven-family chain as "1", with Item0
                    // instead of Item1.
                    case "0":
                        if (CFEetck2 != null)
                        {
                            CFEetck2.Encabezado.IdDoc.SecProf = SecProfType.Item0;
                            CFEetck2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEefact2 != null)
                        {
                            CFEefact2.Encabezado.IdDoc.SecProf = SecProfType.Item0;
                            CFEefact2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEefact_exp2 != null)
                        {
                            CFEefact_exp2.Encabezado.IdDoc.SecProf = SecProfType.Item0;
                            CFEefact_exp2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEeresg2 != null)
                        {
                            CFEeresg2.Encabezado.IdDoc.SecProf = SecProfType.Item0;

                            CFEeresg2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFErem_exp2 != null)
                        {
                            CFErem_exp2.Encabezado.IdDoc.SecProf = SecProfType.Item0;
                            CFErem_exp2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEerem2 != null)
                        {
                            CFEerem2.Encabezado.IdDoc.SecProf = SecProfType.Item0;

                            CFEerem2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        else if (CFEeboleta2 != null)
                        {
                            CFEeboleta2.Encabezado.IdDoc.SecProf = SecProfType.Item0;
                            CFEeboleta2.Encabezado.IdDoc.SecProfSpecified = true;
                        }
                        break;

                    default:
                        // Any value other than "0" or "1" in field 23 throws, whatever the family.
                        throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.SecProf con Valor {0}", CamposArray[23]));
                }
            }

            // Field 24 accepts only "1", validates it for every family, and stores it on the
            // ticket, invoice and export-invoice families.
            if (CamposArray.Length > 24 && !string.IsNullOrEmpty(CamposArray[24]))
            {
                IndPagCta3rosType IndPagCta3ros;

                switch (CamposArray[24])
                {
                    case "1":
                        IndPagCta3ros = IndPagCta3rosType.Item1;
                        break;

                    default:
                        throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.IndPagCta3ros con Valor {0}", CamposArray[24]));
                }

                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.IndPagCta3ros = IndPagCta3ros;
                    CFEetck2.Encabezado.IdDoc.IndPagCta3rosSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.IndPagCta3ros = IndPagCta3ros;
                    CFEefact2.Encabezado.IdDoc.IndPagCta3rosSpecified = true;
                }
                else if (CFEefact_exp2 != null)
                {
                    CFEefact_exp2.Encabezado.IdDoc.IndPagCta3ros = IndPagCta3ros;
                    CFEefact_exp2.Encabezado.IdDoc.IndPagCta3rosSpecified = true;
                }
            }

            // Field 25 accepts only "0" and is stored only on ticket and invoice headers. It is
            // still validated for every family, so "1" fails a remito record as well.
            if (CamposArray.Length > 25 && !string.IsNullOrEmpty(CamposArray[25]))
            {
                IndCobPropiaType IndCobPropia;

                switch (CamposArray[25])
                {
                    case "0":
                        IndCobPropia = IndCobPropiaType.Item0;
                        break;

                    default:
                        throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.IndCobPropia con Valor {0}", CamposArray[25]));
                }

                if (CFEetck2 != null)
                {
                    CFEetck2.Encabezado.IdDoc.IndCobPropia = IndCobPropia;
                    CFEetck2.Encabezado.IdDoc.IndCobPropiaSpecified = true;
                }
                else if (CFEefact2 != null)
                {
                    CFEefact2.Encabezado.IdDoc.IndCobPropia = IndCobPropia;
                    CFEefact2.Encabezado.IdDoc.IndCobPropiaSpecified = true;
                }
            }

            // Here ParseDate runs only inside the resguardo test. Unlike fields 7, 8 and 11, a
            // field 26 that ParseDate would reject is silently ignored for every other family.
            if (CamposArray.Length > 26 && !string.IsNullOrEmpty(CamposArray[26]))
            {
                if (CFEeresg2 != null)
                {
                    DateTime date = ParseDate(CamposArray[26], linea);

                    CFEeresg2.Encabezado.IdDoc.FchValor = date;
                    CFEeresg2.Encabezado.IdDoc.FchValorSpecified = true;
                }
            }

            // Field 27 is validated only for the Boleta family, so any other family ignores
            // whatever text it holds. This is the last field this method reads; anything beyond it
            // is left for other code.
            if (CamposArray.Length > 27 && !string.IsNullOrEmpty(CamposArray[27]))
            {
                if (CFEeboleta2 != null)
                {
                    IndCompraMEReventaType IndCompraMEReventa;

                    // Only "0" is accepted; any other value on a Boleta record throws before the
                    // header is changed.
                    switch (CamposArray[27])
                    {
                        case "0":
                            IndCompraMEReventa = IndCompraMEReventaType.Item0;
                            break;
                        default:
                            throw new CfeMessageException("error", string.Format("CFE.Xml.Encabezado.IdDoc.IndCobPropia con Valor {0}", CamposArray[27]));
                    }

                    // The value and its Specified flag are set together, so the optional element
                    // is marked present only when a valid value is stored.
                    CFEeboleta2.Encabezado.IdDoc.IndCompraMEReventa = IndCompraMEReventa;
                    CFEeboleta2.Encabezado.IdDoc.IndCompraMEReventaSpecified = true;
                }
            }
        }
    }
}
