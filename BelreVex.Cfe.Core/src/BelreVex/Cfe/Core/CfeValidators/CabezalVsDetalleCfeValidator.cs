/*
 * Cross-checks the header totals of an electronic fiscal document against its detail lines and its
 * global DscRcgGlobal entries. Validate picks a routine from the runtime type of cfe.Item. Each
 * routine first checks that the header line count parses, is nonzero and equals the number of
 * detail lines, and that the lines are numbered 1, 2, 3 in array order. Most routines then sum
 * line amounts by IndFact, add the matching global entries, round to two decimals and compare the
 * result with amounts stored on cfeEntity using the tolerance methods of the parameters object.
 * Structural failures append a message and return false at once. Amount and code mismatches append
 * a message and return false only when parametros.Rechazar is set; otherwise checking goes on, so
 * one StringBuilder can collect several messages from a single call.
 */
using Trx.Exceptions;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelreVex.Cfe.Core.CfeValidators
{
    /// <summary>
    /// Holds no state besides ParametrosPorDefecto. Every running total, code list and line counter
    /// is a local of the routine handling the current call.
    /// </summary>
    public class CabezalVsDetalleCfeValidator : ICfeValidator
    {
        /// <summary>
        /// Parameter set used by the interface overload of Validate. A caller can replace it, and
        /// later calls through that overload then use the replacement.
        /// </summary>
        public ParametrosCabezalVsDetalleCfeValidator ParametrosPorDefecto { get; set; }

        /// <summary>
        /// Creates a default parameter set so that the interface overload has tolerances and a
        /// Rechazar setting without extra setup by the caller.
        /// </summary>
        public CabezalVsDetalleCfeValidator()
        {
            ParametrosPorDefecto = new ParametrosCabezalVsDetalleCfeValidator();
        }
        /// <summary>
        /// ICfeValidator entry point. It forwards every argument unchanged and adds
        /// ParametrosPorDefecto as the parameter set.
        /// </summary>
        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, Common.Xml.Types.CFE cfe, string xml, StringBuilder messages)
        {
            return Validate(empresa, sucursal, caja, cfeEntity, cfe, xml, messages, ParametrosPorDefecto);
        }
        /// <summary>
        /// Chooses the routine from the runtime type of cfe.Item. Tickets and invoices share one
        /// path because both carry Item_Det_Fact lines. Validate_Rem gets neither cfeEntity nor the
        /// parameters, so remitos only go through structural checks, and those always reject on
        /// failure.
        /// </summary>
        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, Common.Xml.Types.CFE cfe, string xml, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (cfe.Item is CFEDefTypeETck t)
                return Validate_Tck(cfeEntity, t, messages, parametros);
            if (cfe.Item is CFEDefTypeEFact f)
                return Validate_Fact(cfeEntity, f, messages, parametros);
            if (cfe.Item is CFEDefTypeERem e)
                return Validate_Rem(e, messages);
            if (cfe.Item is CFEDefTypeEResg r)
                return Validate_Resg(cfeEntity, r, messages, parametros);
            if (cfe.Item is CFEDefTypeEFact_Exp e1)
                return Validate_Fact_Exp(cfeEntity, e1, messages, parametros);
            if (cfe.Item is CFEDefTypeERem_Exp e2)
                return Validate_Rem_Exp(e2, messages, cfeEntity, parametros);
            if (cfe.Item is CFEDefTypeEBoleta e3)
                return Validate_Boleta(cfeEntity, e3, messages, parametros);
            // Reached when cfe.Item is null or is none of the seven listed types. A new document
            // type needs its own branch above, or it ends here with BugException.
            throw new BugException();
        }
        private bool Validate_Tck(CfeBase cfeEntity, CFEDefTypeETck obj, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            // The ticket's detail and global entries are handed to the shared Validate_Totales
            // unchanged.
            Item_Det_Fact[] detalle = obj.Detalle;
            DscRcgGlobalDRG_Item[] descuentosRecargosGlobales = obj.DscRcgGlobal;
            // True only when MntBruto is present and equals Item1. Validate_Totales then treats
            // the amounts in buckets 1 and 2 as including their rates and divides them back to net
            // figures.
            bool esImporteBrutoAplicacionIVATasaBasica = obj.Encabezado.IdDoc.MntBrutoSpecified && obj.Encabezado.IdDoc.MntBruto == Common.Xml.Types.IdDoc_TckMntBruto.Item1;
            // The header totals supply CantLinDet and the list of header retentions that is
            // cross-checked against the codes found on the lines.
            return Validate_Totales(cfeEntity, obj.Encabezado.Totales, detalle, descuentosRecargosGlobales, esImporteBrutoAplicacionIVATasaBasica, messages, obj.MediosPago, obj.Encabezado.Totales.MntPagar, obj.Encabezado.Totales.RetencPercep, parametros);
        }
        private bool Validate_Fact(CfeBase cfeEntity, CFEDefTypeEFact obj, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            Item_Det_Fact[] detalle = obj.Detalle;
            DscRcgGlobalDRG_Item[] descuentosRecargosGlobales = obj.DscRcgGlobal;
            // Same test as for tickets, using the invoice's own MntBruto enum; the result drives
            // the same gross-to-net handling in Validate_Totales.
            bool esImporteBrutoAplicacionIVATasaBasica = obj.Encabezado.IdDoc.MntBrutoSpecified && obj.Encabezado.IdDoc.MntBruto == Common.Xml.Types.IdDoc_FactMntBruto.Item1;
            return Validate_Totales(cfeEntity, obj.Encabezado.Totales, detalle, descuentosRecargosGlobales, esImporteBrutoAplicacionIVATasaBasica, messages, obj.MediosPago, obj.Encabezado.Totales.MntPagar, obj.Encabezado.Totales.RetencPercep, parametros);
        }
        private bool Validate_Fact_Exp(CfeBase cfeEntity, CFEDefTypeEFact_Exp obj, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            // Export invoices have no MntBruto flag and no header retentions. Validate_Totales_Exp
            // uses the export set of IndFact values instead.
            return Validate_Totales_Exp(cfeEntity, obj.Encabezado.Totales, obj.Detalle, obj.DscRcgGlobal, messages, obj.MediosPago, obj.Encabezado.Totales.MntPagar, parametros);
        }
        private bool Validate_Boleta(CfeBase cfeEntity, CFEDefTypeEBoleta obj, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            // CantLinDet arrives as text. A value that does not parse as int fails at once,
            // whatever Rechazar is set to.
            if (!int.TryParse(obj.Encabezado.Totales.CantLinDet, out int cantLinDetTot))
            {
                messages.AppendLine(StringTable.Get(346634));
                return false;
            }
            // A null or empty detail, or a declared count of zero, is a structural failure. The
            // null test has to come first so that Length is never read on null.
            if (obj.Detalle == null || obj.Detalle.Length == 0 || cantLinDetTot == 0)
            {
                messages.AppendLine(StringTable.Get(346784));
                return false;
            }
            // Example: CantLinDet "3" with two detail lines fails here, and the message receives
            // both 3 and 2.
            if (obj.Detalle.Length != cantLinDetTot)
            {
                messages.AppendLine(string.Format(StringTable.Get(346869), cantLinDetTot, obj.Detalle.Length));
                return false;
            }
            // count is the line number expected next. It starts at 1 and goes up once per line, so
            // NroLinDet must run 1, 2, 3 in array order with no gaps or repeats.
            int count = 1;
            // The detail retention sum and the list of mandatory codes are both filled inside the
            // loop and compared with the header after it.
            decimal retencionPercepcionDetalle = 0;
            decimal retencionPercepcionDRG = 0;
            List<string> lstCodRetPercObligatorios = new List<string>();
            List<string> lstCodRetPercEnRetPercep;
            foreach (Item_Det_Boleta item in obj.Detalle)
            {
                if (!int.TryParse(item.NroLinDet, out int nroLinDet))
                {
                    messages.AppendLine(string.Format(StringTable.Get(347009), count));
                    return false;
                }
                // Example: lines numbered "1" and "3". The first line passes; on the second, count
                // 2 meets 3 and the routine returns false.
                if (count != nroLinDet)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347173), count, nroLinDet));
                    return false;
                }
                // A line with IndFact Item7 is accepted only when the header IndCompraMEReventa is
                // present and equals Item0 or Item1.
                if (item.IndFact == Item_Det_BoletaIndFact.Item7)
                {
                    if (!obj.Encabezado.IdDoc.IndCompraMEReventaSpecified || (obj.Encabezado.IdDoc.IndCompraMEReventa != Common.Xml.Types.IndCompraMEReventaType.Item0 && obj.Encabezado.IdDoc.IndCompraMEReventa != Common.Xml.Types.IndCompraMEReventaType.Item1))
                    {
                        messages.AppendLine(string.Format(StringTable.Get(347343), count));
                        return false;
                    }
                }
                // Converse of the check above: once IndCompraMEReventa is Item0 or Item1, every
                // line must be Item7. A mix of Item7 and other lines is rejected either way.
                if (obj.Encabezado.IdDoc.IndCompraMEReventaSpecified && (obj.Encabezado.IdDoc.IndCompraMEReventa == Common.Xml.Types.IndCompraMEReventaType.Item0 || obj.Encabezado.IdDoc.IndCompraMEReventa == Common.Xml.Types.IndCompraMEReventaType.Item1) && item.IndFact != Item_Det_BoletaIndFact.Item7)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347575), count));
                    return false;
                }
                // These checks run only when a receptor is present. Without one, lines of Item4,
                // Item5 and Item6 pass whatever the document type of the receptor would have been.
                if (obj.Encabezado.Receptor != null)
                {
                    //Cuando IndFact = 4 Docrecep debe ser distinto de 1
                    if (obj.Encabezado.Receptor.TipoDocRecep == Common.Xml.Types.DocType.Item1 && item.IndFact == Item_Det_BoletaIndFact.Item4)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(347823), count));
                        return false;
                    }
                    //Cuando IndFact = 5 o 6 Docrecep debe ser igual a 1
                    if (obj.Encabezado.Receptor.TipoDocRecep != Common.Xml.Types.DocType.Item1 && (item.IndFact == Item_Det_BoletaIndFact.Item5 || item.IndFact == Item_Det_BoletaIndFact.Item6))
                    {
                        messages.AppendLine(string.Format(StringTable.Get(348031), count));
                        return false;
                    }
                }
                // Item3 lines are accepted only when the header MntBruto is present and equals
                // Item1.
                if ((!obj.Encabezado.IdDoc.MntBrutoSpecified || obj.Encabezado.IdDoc.MntBruto != Common.Xml.Types.IdDoc_BoletaMntBruto.Item1) && item.IndFact == Item_Det_BoletaIndFact.Item3)
                {
                    messages.AppendLine(string.Format(StringTable.Get(348273), count));
                    return false;
                }
                if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                {
                    foreach (RetPerc ret in item.RetencPercep)
                    {
                        // Codes that begin with the prefix returned by StringTable.Get(348511)
                        // stay out of the sum compared with TotalMontoRetenido. They still join
                        // the mandatory list below when their value is positive.
                        if (!ret.CodRet.StartsWith(StringTable.Get(348511)))
                            retencionPercepcionDetalle += ret.ValRetPerc;
                        // List.Find returns null for a missing string, so each code is stored
                        // once. Only a positive value makes a code mandatory in the header.
                        if (ret.ValRetPerc > 0 && lstCodRetPercObligatorios.Find(c => c == ret.CodRet) == null)
                            lstCodRetPercObligatorios.Add(ret.CodRet);
                    }
                }
                count++;
            }
            // Only TotalMontoRetenido forms the header side for boletas. A missing value counts as
            // zero, so line retentions are still compared when the header total is absent.
            retencionPercepcionDRG = 0;
            if (cfeEntity.TotalMontoRetenido != null)
                retencionPercepcionDRG += cfeEntity.TotalMontoRetenido.Value;
            // The detail sum is rounded to two decimals with ties away from zero before the
            // comparison; 12.345 becomes 12.35.
            var montoImpuestoPercibido = Math.Round(retencionPercepcionDetalle, 2, MidpointRounding.AwayFromZero);
            // On a deviation the message is written, and the routine stops only when Rechazar is
            // set. Otherwise the code cross-checks below still run.
            if (parametros.ImporteSeDesvia(retencionPercepcionDRG, montoImpuestoPercibido))
            {
                messages.AppendLine(string.Format(StringTable.Get(348520), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            lstCodRetPercEnRetPercep = new List<string>();
            // Each header retention with a positive value must match a code collected from the
            // lines. Header entries of zero or less are neither listed nor checked.
            if (obj.Encabezado.Totales?.RetencPercep != null && obj.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (Totales_BoletaRetencPercep ret in obj.Encabezado.Totales.RetencPercep)
                {
                    if (ret.ValRetPerc > 0)
                    {
                        if (lstCodRetPercEnRetPercep.Find(c => c == ret.CodRet) == null)
                            lstCodRetPercEnRetPercep.Add(ret.CodRet);
                        // The Count == 0 test makes every positive header code fail when no line
                        // carried a positive retention.
                        if (lstCodRetPercObligatorios.Count == 0 || lstCodRetPercObligatorios.Find(c => c == ret.CodRet) == null)
                        {
                            messages.AppendLine(string.Format(StringTable.Get(348639), ret.CodRet));
                            if (parametros.Rechazar)
                                return false;
                        }
                    }
                }
            }
            // Reverse direction: every mandatory line code must also appear among the positive
            // header retentions. Example: lines carry codes A and B while the header lists only A,
            // so B is reported.
            if (lstCodRetPercObligatorios.Count > 0)
            {
                foreach (string codRetPerc in lstCodRetPercObligatorios)
                {
                    if (lstCodRetPercEnRetPercep.Find(c => c == codRetPerc) == null)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(348795), codRetPerc));
                        if (parametros.Rechazar)
                            return false;
                    }
                }
            }
            Item_Det_Boleta[] detalle = obj.Detalle;
            // Item3 line amounts plus global entries of Item8 are rounded and compared with
            // MontoIvaEnSuspenso. When that header value is absent,
            // ImporteCalculadoMayorDesviacion receives the computed amount alone.
            var montoTotalC3 = Math.Round(Sum(detalle, Item_Det_BoletaIndFact.Item3)
                                            + Sum(obj.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Item8, Sum(detalle, Item_Det_BoletaIndFact.Item3)), 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoIvaEnSuspenso.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC3))
                    || (cfeEntity.MontoIvaEnSuspenso.HasValue && parametros.ImporteSeDesvia(cfeEntity.MontoIvaEnSuspenso.Value, montoTotalC3)))
            {
                messages.AppendLine(string.Format(StringTable.Get(348969), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            // Lines of Item4, Item5, Item6 and Item7 plus their global counterparts Item9, Item10,
            // Item11 and Item13 form one figure. It is checked against MontoNoGravado, and the
            // absent-value rule above applies here too.
            var montoTotalC4 = Math.Round(Sum(detalle, Item_Det_BoletaIndFact.Item4)
                                            + Sum(obj.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Item9, Sum(detalle, Item_Det_BoletaIndFact.Item4))
                                            + Sum(detalle, Item_Det_BoletaIndFact.Item5)
                                            + Sum(obj.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Item10, Sum(detalle, Item_Det_BoletaIndFact.Item5))
                                            + Sum(detalle, Item_Det_BoletaIndFact.Item6)
                                            + Sum(obj.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Item11, Sum(detalle, Item_Det_BoletaIndFact.Item6))
                                            + Sum(detalle, Item_Det_BoletaIndFact.Item7)
                                            + Sum(obj.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Item13, Sum(detalle, Item_Det_BoletaIndFact.Item7)), 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoNoGravado.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC4))
                    || (cfeEntity.MontoNoGravado.HasValue && parametros.ImporteSeDesvia(cfeEntity.MontoNoGravado.Value, montoTotalC4)))
            {
                messages.AppendLine(string.Format(StringTable.Get(349115), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            // Validar_Item_Det_Boleta returns true when it wrote at least one line message. That
            // leads to rejection only with Rechazar set, and all line messages are written before
            // this decision is taken.
            if (Validar_Item_Det_Boleta(detalle, messages, parametros))
                if (parametros.Rechazar)
                    return false;
            return true;
        }
        /// <summary>
        /// Remitos only get structural checks: a parsable, nonzero line count equal to the detail
        /// length, and sequential numbering. No amounts are compared, and every failure returns
        /// false.
        /// </summary>
        private bool Validate_Rem(CFEDefTypeERem obj, StringBuilder messages)
        {
            if (!int.TryParse(obj.Encabezado.Totales.CantLinDet, out int cantLinDetTot))
            {
                messages.AppendLine(StringTable.Get(346634));
                return false;
            }
            if (obj.Detalle == null || obj.Detalle.Length == 0 || cantLinDetTot == 0)
            {
                messages.AppendLine(StringTable.Get(346784));
                return false;
            }
            if (obj.Detalle.Length != cantLinDetTot)
            {
                messages.AppendLine(string.Format(StringTable.Get(346869), cantLinDetTot, obj.Detalle.Length));
                return false;
            }
            int count = 1;
            foreach (Item_Rem item in obj.Detalle)
            {
                if (!int.TryParse(item.NroLinDet, out int nroLinDet))
                {
                    messages.AppendLine(string.Format(StringTable.Get(347009), count));
                    return false;
                }
                if (count != nroLinDet)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347173), count, nroLinDet));
                    return false;
                }
                count++;
            }
            return true;
        }
        /// <summary>
        /// Runs the same structural checks as Validate_Rem, then applies price and indicator rules
        /// per line, and finally compares the summed MontoItem with MontoTotal and
        /// MontoExportacionYAsimilados.
        /// </summary>
        private bool Validate_Rem_Exp(CFEDefTypeERem_Exp obj, StringBuilder messages, CfeBase cfeEntity, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (!int.TryParse(obj.Encabezado.Totales.CantLinDet, out int cantLinDetTot))
            {
                messages.AppendLine(StringTable.Get(346634));
                return false;
            }
            if (obj.Detalle == null || obj.Detalle.Length == 0 || cantLinDetTot == 0)
            {
                messages.AppendLine(StringTable.Get(346784));
                return false;
            }
            if (obj.Detalle.Length != cantLinDetTot)
            {
                messages.AppendLine(string.Format(StringTable.Get(346869), cantLinDetTot, obj.Detalle.Length));
                return false;
            }
            int count = 1;
            foreach (Item_Rem_Exp item in obj.Detalle)
            {
                if (!int.TryParse(item.NroLinDet, out int nroLinDet))
                {
                    messages.AppendLine(string.Format(StringTable.Get(347009), count));
                    return false;
                }
                if (count != nroLinDet)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347173), count, nroLinDet));
                    return false;
                }
                // A zero unit price is allowed only when IndFact is present and is Item0 or Item1.
                // A line with no IndFact and a zero price fails.
                if (item.PrecioUnitario == 0 && (!item.IndFactSpecified || (item.IndFact != Item_Rem_ExpIndFact.Item0 && item.IndFact != Item_Rem_ExpIndFact.Item1)))
                {
                    messages.AppendLine(string.Format(StringTable.Get(349238), count));
                    return false;
                }
                // Item0 lines must have a zero price here and a zero MontoItem in the next check,
                // so either nonzero value rejects the line.
                if (item.PrecioUnitario != 0 && item.IndFactSpecified && item.IndFact == Item_Rem_ExpIndFact.Item0)
                {
                    messages.AppendLine(string.Format(StringTable.Get(349452), count));
                    return false;
                }
                if (item.MontoItem != 0 && item.IndFactSpecified && item.IndFact == Item_Rem_ExpIndFact.Item0)
                {
                    messages.AppendLine(string.Format(StringTable.Get(349612), count));
                    return false;
                }
                count++;
            }
            // Lines without IndFact are added, Item1 lines are subtracted and Item0 lines are left
            // out. Example: 100 on an unmarked line and 30 on an Item1 line give 70.
            decimal sumaMontosItems = Sum(obj.Detalle);
            var montoTotalB2 = Math.Round(sumaMontosItems, 2, MidpointRounding.AwayFromZero);
            // MontoTotal is compared only when present. The check below also runs when
            // MontoExportacionYAsimilados is absent, through ImporteCalculadoMayorDesviacion.
            if (cfeEntity.MontoTotal != null && parametros.ImporteSeDesvia(cfeEntity.MontoTotal.Value, montoTotalB2))
            {
                messages.AppendLine(string.Format(StringTable.Get(349832), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            var montoTotalB3 = Math.Round(sumaMontosItems, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoExportacionYAsimilados.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalB3))
                    || (cfeEntity.MontoExportacionYAsimilados != null && parametros.ImporteSeDesvia(cfeEntity.MontoExportacionYAsimilados.Value, montoTotalB3)))
            {
                messages.AppendLine(string.Format(StringTable.Get(349945), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            // This resolves to the Item_Rem_Exp overload, which compares Cantidad times
            // PrecioUnitario with MontoItem and applies no recargo or descuento.
            if (Validar_Item_Det_Fact_Exp(obj.Detalle, messages, parametros))
                if (parametros.Rechazar)
                    return false;
            return true;
        }
        /// <summary>
        /// Resguardos have no per-line amount checks here. After the structural checks, only the
        /// retention sums and the retention codes are compared with the header.
        /// </summary>
        private bool Validate_Resg(CfeBase cfeEntity, CFEDefTypeEResg obj, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            // Unlike the ticket, invoice and boleta paths, every code found on a line becomes
            // mandatory, whatever its value.
            List<string> lstCodRetPercObligatorios = new List<string>();
            if (!int.TryParse(obj.Encabezado.Totales.CantLinDet, out int cantLinDetTot))
            {
                messages.AppendLine(StringTable.Get(346634));
                return false;
            }
            if (obj.Detalle == null || obj.Detalle.Length == 0 || cantLinDetTot == 0)
            {
                messages.AppendLine(StringTable.Get(346784));
                return false;
            }
            if (obj.Detalle.Length != cantLinDetTot)
            {
                messages.AppendLine(string.Format(StringTable.Get(346869), cantLinDetTot, obj.Detalle.Length));
                return false;
            }
            int count = 1;
            decimal retencionPercepcionDetalle = 0;
            decimal retencionPercepcionDRG = 0;
            foreach (Item_Resg item in obj.Detalle)
            {
                if (!int.TryParse(item.NroLinDet, out int nroLinDet))
                {
                    messages.AppendLine(string.Format(StringTable.Get(347009), count));
                    return false;
                }
                if (count != nroLinDet)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347173), count, nroLinDet));
                    return false;
                }
                if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                {
                    foreach (RetPerc_Resg ret in item.RetencPercep)
                    {
                        // Lines with IndFact Item0 subtract their retentions and all other lines
                        // add them. Example: 50 on a normal line and 20 on an Item0 line give 30.
                        retencionPercepcionDetalle += (item.IndFactSpecified && item.IndFact == Item_ResgIndFact.Item0) ? -ret.ValRetPerc : ret.ValRetPerc;
                        if (lstCodRetPercObligatorios.Find(c => c == ret.CodRet) == null)
                            lstCodRetPercObligatorios.Add(ret.CodRet);
                    }
                }
                count++;
            }
            // The header side is TotalMontoRetenido plus TotalCreditosFiscales, each counting as
            // zero when absent. Example: 25 retained and 5 in credits are compared with a detail
            // sum of 30.
            retencionPercepcionDRG = 0;
            if (cfeEntity.TotalMontoRetenido != null)
                retencionPercepcionDRG += cfeEntity.TotalMontoRetenido.Value;
            if (cfeEntity.TotalCreditosFiscales != null)
                retencionPercepcionDRG += cfeEntity.TotalCreditosFiscales.Value;
            var montoImpuestoPercibido = Math.Round(retencionPercepcionDetalle, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(retencionPercepcionDRG, montoImpuestoPercibido))
            {
                messages.AppendLine(string.Format(StringTable.Get(348520), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            List<string> lstCodRetPercEnRetPercep = new List<string>();
            // Every header entry is listed and checked here, including entries of zero value, and
            // each must match a line code.
            if (obj.Encabezado?.Totales?.RetencPercep != null && obj.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (Totales_ResgRetencPercep ret in obj.Encabezado.Totales.RetencPercep)
                {
                    if (lstCodRetPercEnRetPercep.Find(c => c == ret.CodRet) == null)
                        lstCodRetPercEnRetPercep.Add(ret.CodRet);
                    if (lstCodRetPercObligatorios.Count == 0 || lstCodRetPercObligatorios.Find(c => c == ret.CodRet) == null)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(348639), ret.CodRet));
                        if (parametros.Rechazar)
                            return false;
                    }
                }
            }
            // Reverse direction: every code seen on a line must appear in the header retentions,
            // or the code is reported.
            if (lstCodRetPercObligatorios.Count > 0)
            {
                foreach (string codRetPerc in lstCodRetPercObligatorios)
                {
                    if (lstCodRetPercEnRetPercep.Find(c => c == codRetPerc) == null)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(348795), codRetPerc));
                        if (parametros.Rechazar)
                            return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Shared by tickets and invoices. It runs the structural checks, the line price rules and
        /// the retention cross-checks, then rebuilds each header amount from line buckets by
        /// IndFact plus the matching global entries, and ends with the per-line arithmetic check.
        /// </summary>
        private bool Validate_Totales(CfeBase cfeEntity, Totales cab, Item_Det_Fact[] detalle, DscRcgGlobalDRG_Item[] descuentosRecargosGlobales, bool esImporteBrutoAplicacionIVATasaBasica, StringBuilder messages, IEnumerable<MediosPagoMedioPago> mediosPago, decimal montoPagar, TotalesRetencPercep[] retenciones, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (!int.TryParse(cab.CantLinDet, out int cantLinDetTot))
            {
                messages.AppendLine(StringTable.Get(346634));
                return false;
            }
            if (detalle == null || detalle.Length == 0 || cantLinDetTot == 0)
            {
                messages.AppendLine(StringTable.Get(346784));
                return false;
            }
            if (detalle.Length != cantLinDetTot)
            {
                messages.AppendLine(string.Format(StringTable.Get(346869), cantLinDetTot, detalle.Length));
                return false;
            }
            int count = 1;
            decimal retencionPercepcionDetalle = 0;
            decimal retencionPercepcionDRG = 0;
            List<string> lstCodRetPercObligatorios = new List<string>();

            foreach (Item_Det_Fact item in detalle)
            {
                if (!int.TryParse(item.NroLinDet, out int nroLinDet))
                {
                    messages.AppendLine(string.Format(StringTable.Get(347009), count));
                    return false;
                }
                if (count != nroLinDet)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347173), count, nroLinDet));
                    return false;
                }
                // A zero unit price pairs only with Item4: Item4 lines must have a zero price, and
                // every other line must have a nonzero one.
                if (item.PrecioUnitario == 0 && item.IndFact != Item_Det_FactIndFact.Item4)
                {
                    messages.AppendLine(string.Format(StringTable.Get(350109), count));
                    return false;
                }
                if (item.PrecioUnitario != 0 && item.IndFact == Item_Det_FactIndFact.Item4)
                {
                    messages.AppendLine(string.Format(StringTable.Get(349452), count));
                    return false;
                }
                // A line that declares IndAgenteResp must list at least one retention.
                if (item.IndAgenteRespSpecified && (item.RetencPercep == null || item.RetencPercep.Length == 0))
                {
                    messages.AppendLine(string.Format(StringTable.Get(350315), count));
                    return false;
                }
                if (item.RetencPercep != null && item.RetencPercep.Length > 0)
                {
                    foreach (RetPerc ret in item.RetencPercep)
                    {
                        // All values are summed, including zero and negative ones, but only
                        // positive ones make their code mandatory in the header.
                        retencionPercepcionDetalle += ret.ValRetPerc;
                        if (ret.ValRetPerc > 0 && lstCodRetPercObligatorios.Find(c => c == ret.CodRet) == null)
                            lstCodRetPercObligatorios.Add(ret.CodRet);
                    }
                }
                count++;
            }
            // Header side: TotalMontoRetenido plus TotalCreditosFiscales, each counting as zero
            // when absent.
            retencionPercepcionDRG = 0;
            if (cfeEntity.TotalMontoRetenido != null)
                retencionPercepcionDRG += cfeEntity.TotalMontoRetenido.Value;
            if (cfeEntity.TotalCreditosFiscales != null)
                retencionPercepcionDRG += cfeEntity.TotalCreditosFiscales.Value;
            var montoImpuestoPercibido = Math.Round(retencionPercepcionDetalle, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(retencionPercepcionDRG, montoImpuestoPercibido))
            {
                messages.AppendLine(string.Format(StringTable.Get(348520), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            List<string> lstCodRetPercEnRetPercep = new List<string>();
            // Only header retentions with a positive value are listed and checked against the
            // codes collected from the lines.
            if (retenciones != null && retenciones.Length > 0)
            {
                foreach (TotalesRetencPercep ret in retenciones)
                {
                    if (ret.ValRetPerc > 0)
                    {
                        if (lstCodRetPercEnRetPercep.Find(c => c == ret.CodRet) == null)
                            lstCodRetPercEnRetPercep.Add(ret.CodRet);
                        if (lstCodRetPercObligatorios.Count == 0 || lstCodRetPercObligatorios.Find(c => c == ret.CodRet) == null)
                        {
                            messages.AppendLine(string.Format(StringTable.Get(348639), ret.CodRet));
                            if (parametros.Rechazar)
                                return false;
                        }
                    }
                }
            }
            // Reverse direction: each code made mandatory by a line must appear among the positive
            // header retentions.
            if (lstCodRetPercObligatorios.Count > 0)
            {
                foreach (string codRetPerc in lstCodRetPercObligatorios)
                {
                    if (lstCodRetPercEnRetPercep.Find(c => c == codRetPerc) == null)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(348795), codRetPerc));
                        if (parametros.Rechazar)
                            return false;
                    }
                }
            }
            // Item5 lines with global Item4, minus Item6 lines with global Item5, must match
            // MontoNoFacturable, which counts as zero when absent, so this check always runs.
            // Example: 40 minus 15 expects 25.
            decimal montoTotalC5 = Sum(detalle, Item_Det_FactIndFact.Item5) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item4, Sum(detalle, Item_Det_FactIndFact.Item5));
            decimal montoTotalC6 = Sum(detalle, Item_Det_FactIndFact.Item6) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item5, Sum(detalle, Item_Det_FactIndFact.Item6));
            decimal montoTotalParcialD5 = cfeEntity.MontoNoFacturable != null ? cfeEntity.MontoNoFacturable.Value : 0;
            var montoTotalD5 = Math.Round(montoTotalC5 - montoTotalC6, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(montoTotalParcialD5, montoTotalD5))
            {
                messages.AppendLine(string.Format(StringTable.Get(350507), montoTotalParcialD5, montoTotalC5, montoTotalC6, parametros));
                if (parametros.Rechazar)
                    return false;
            }
            //Campo: MntBruto
            decimal mntBruto0 = Sum(detalle, Item_Det_FactIndFact.Item0) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item0, Sum(detalle, Item_Det_FactIndFact.Item0));
            decimal mntBruto1 = Sum(detalle, Item_Det_FactIndFact.Item1) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item1, Sum(detalle, Item_Det_FactIndFact.Item1));
            decimal mntBruto2 = Sum(detalle, Item_Det_FactIndFact.Item2) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item2, Sum(detalle, Item_Det_FactIndFact.Item2));
            decimal mntBruto3 = Sum(detalle, Item_Det_FactIndFact.Item3) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item3, Sum(detalle, Item_Det_FactIndFact.Item3));
            decimal mntBruto7 = Sum(detalle, Item_Det_FactIndFact.Item7) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item6, Sum(detalle, Item_Det_FactIndFact.Item7));
            decimal mntBruto8 = Sum(detalle, Item_Det_FactIndFact.Item8) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item7, Sum(detalle, Item_Det_FactIndFact.Item8));
            decimal mntBruto9 = Sum(detalle, Item_Det_FactIndFact.Item9) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item8, Sum(detalle, Item_Det_FactIndFact.Item9));
            decimal mntBruto10 = Sum(detalle, Item_Det_FactIndFact.Item10) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item12, Sum(detalle, Item_Det_FactIndFact.Item10));

            // Stays true unless the amounts are net and bucket 3 is nonzero. In that case the
            // MntTotal comparison below is skipped, while the other field checks still run.
            bool isInProof = true;
            decimal montoTotalC8;
            // For net amounts, buckets 1 and 2 are scaled up by their rates so that the total is
            // comparable; 100 at a rate of 22 becomes 122. A missing rate throws BugException even
            // when its bucket is empty.
            if (!esImporteBrutoAplicacionIVATasaBasica)
            {
                if (!cfeEntity.IvaTasaMinima.HasValue)
                    throw new BugException();
                mntBruto1 = mntBruto1 * (1 + cfeEntity.IvaTasaMinima.Value / 100);
                if (!cfeEntity.IvaTasaBasica.HasValue)
                    throw new BugException();
                mntBruto2 = mntBruto2 * (1 + cfeEntity.IvaTasaBasica.Value / 100);
                if (mntBruto3 != 0)
                    isInProof = false;
            }
            if (isInProof)
            {
                // The total is the sum of all eight buckets, with buckets 1 and 2 in gross form.
                // MontoTotal is compared only when it is present.
                montoTotalC8 = Math.Round(mntBruto0 + mntBruto7 + mntBruto8 + mntBruto9 + mntBruto10 + mntBruto1 + mntBruto2 + mntBruto3, 2, MidpointRounding.AwayFromZero);
                //Campo: MntTotal
                if (cfeEntity.MontoTotal != null && parametros.ImporteSeDesvia(cfeEntity.MontoTotal.Value, montoTotalC8))
                {
                    messages.AppendLine(string.Format(StringTable.Get(350717), parametros));
                    if (parametros.Rechazar)
                        return false;
                }
            }
            //Campo: MntNetoIVATasaMin
            mntBruto1 = Sum(detalle, Item_Det_FactIndFact.Item1) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item1, Sum(detalle, Item_Det_FactIndFact.Item1));
            if (esImporteBrutoAplicacionIVATasaBasica)
            {
                if (!cfeEntity.IvaTasaMinima.HasValue)
                    throw new BugException();
                mntBruto1 = mntBruto1 / (1 + cfeEntity.IvaTasaMinima.Value / 100);
            }
            montoTotalC8 = Math.Round(mntBruto1, 2, MidpointRounding.AwayFromZero);
            // When MontoNetoIvaTasaMinima is absent, the computed amount alone goes to
            // ImporteCalculadoMayorDesviacion. The same two-way pattern repeats for each field
            // below.
            if ((!cfeEntity.MontoNetoIvaTasaMinima.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC8))
                    || (cfeEntity.MontoNetoIvaTasaMinima != null && parametros.ImporteSeDesvia(cfeEntity.MontoNetoIvaTasaMinima.Value, montoTotalC8)))
            {
                messages.AppendLine(string.Format(StringTable.Get(350921), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            //Campo: MntNetoIVATasaBasica
            mntBruto2 = Sum(detalle, Item_Det_FactIndFact.Item2) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item2, Sum(detalle, Item_Det_FactIndFact.Item2));
            if (esImporteBrutoAplicacionIVATasaBasica)
            {
                if (!cfeEntity.IvaTasaBasica.HasValue)
                    throw new BugException();
                mntBruto2 = mntBruto2 / (1 + cfeEntity.IvaTasaBasica.Value / 100);
            }
            montoTotalC8 = Math.Round(mntBruto2, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoNetoIvaTasaBasica.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC8))
                    || (cfeEntity.MontoNetoIvaTasaBasica != null && parametros.ImporteSeDesvia(cfeEntity.MontoNetoIvaTasaBasica.Value, montoTotalC8)))
            {
                messages.AppendLine(string.Format(StringTable.Get(351055), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            //Campo: MntNoGrv
            montoTotalC8 = Math.Round(mntBruto0 + mntBruto10, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoNoGravado.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC8))
                    || (cfeEntity.MontoNoGravado != null && parametros.ImporteSeDesvia(cfeEntity.MontoNoGravado.Value, montoTotalC8)))
            {
                messages.AppendLine(string.Format(StringTable.Get(351189), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            //Campo: MntExpoyAsim
            montoTotalC8 = Math.Round(mntBruto7, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoExportacionYAsimilados.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC8))
                    || (cfeEntity.MontoExportacionYAsimilados != null && parametros.ImporteSeDesvia(cfeEntity.MontoExportacionYAsimilados.Value, montoTotalC8)))
            {
                messages.AppendLine(string.Format(StringTable.Get(349945), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            //Campo: MntImpPercib
            montoTotalC8 = Math.Round(mntBruto8, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoImpuestoPercibido.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC8))
                    || (cfeEntity.MontoImpuestoPercibido != null && parametros.ImporteSeDesvia(cfeEntity.MontoImpuestoPercibido.Value, montoTotalC8)))
            {
                messages.AppendLine(string.Format(StringTable.Get(351325), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            // Bucket 9 is compared with MontoIvaEnSuspenso.
            montoTotalC8 = Math.Round(mntBruto9, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoIvaEnSuspenso.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoTotalC8))
                    || (cfeEntity.MontoIvaEnSuspenso != null && parametros.ImporteSeDesvia(cfeEntity.MontoIvaEnSuspenso.Value, montoTotalC8)))
            {
                messages.AppendLine(string.Format(StringTable.Get(348969), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            // A true result means at least one line failed its own arithmetic. The method returns
            // false only when Rechazar is set.
            if (Validar_Item_Det_Fact(detalle, messages, parametros))
                if (parametros.Rechazar)
                    return false;
            return true;
        }
        /// <summary>
        /// Export version of Validate_Totales. There are no rates and no retentions; zero price
        /// pairs with Item0, and only the non-billable and export buckets are rebuilt.
        /// </summary>
        private bool Validate_Totales_Exp(CfeBase cfeEntity, Totales_Fact_Exp cab, Item_Det_Fact_Exp[] detalle, DscRcgGlobalDRG_Item[] descuentosRecargosGlobales, StringBuilder messages, IEnumerable<MediosPagoMedioPago> mediosPago, decimal montoPagar, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (!int.TryParse(cab.CantLinDet, out int cantLinDetTot))
            {
                messages.AppendLine(StringTable.Get(346634));
                return false;
            }
            if (detalle == null || detalle.Length == 0 || cantLinDetTot == 0)
            {
                messages.AppendLine(StringTable.Get(346784));
                return false;
            }
            if (detalle.Length != cantLinDetTot)
            {
                messages.AppendLine(string.Format(StringTable.Get(346869), cantLinDetTot, detalle.Length));
                return false;
            }
            int count = 1;
            foreach (Item_Det_Fact_Exp item in detalle)
            {
                if (!int.TryParse(item.NroLinDet, out int nroLinDet))
                {
                    messages.AppendLine(string.Format(StringTable.Get(347009), count));
                    return false;
                }
                if (count != nroLinDet)
                {
                    messages.AppendLine(string.Format(StringTable.Get(347173), count, nroLinDet));
                    return false;
                }
                // A zero unit price is allowed only on Item0 lines, and Item0 lines must have a
                // zero price.
                if (item.PrecioUnitario == 0 && item.IndFact != Item_Det_Fact_ExpIndFact.Item0)
                {
                    messages.AppendLine(string.Format(StringTable.Get(350109), count));
                    return false;
                }
                if (item.PrecioUnitario != 0 && item.IndFact == Item_Det_Fact_ExpIndFact.Item0)
                {
                    messages.AppendLine(string.Format(StringTable.Get(349452), count));
                    return false;
                }
                count++;
            }
            // Item1 lines with global Item4, minus Item2 lines with global Item5, must match
            // MontoNoFacturable, which counts as zero when absent.
            decimal montoNoFacturablePositivo = Sum(detalle, Item_Det_Fact_ExpIndFact.Item1) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item4, Sum(detalle, Item_Det_Fact_ExpIndFact.Item1));
            decimal montoNoFacturableNegativo = Sum(detalle, Item_Det_Fact_ExpIndFact.Item2) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item5, Sum(detalle, Item_Det_Fact_ExpIndFact.Item2));
            decimal montoNoFacturable = cfeEntity.MontoNoFacturable != null ? cfeEntity.MontoNoFacturable.Value : 0;
            var montoNoFacturableCalculado = Math.Round(montoNoFacturablePositivo - montoNoFacturableNegativo, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(montoNoFacturable, montoNoFacturableCalculado))
            {
                messages.AppendLine(string.Format(StringTable.Get(350507), montoNoFacturable, montoNoFacturablePositivo, montoNoFacturableNegativo, parametros));
                if (parametros.Rechazar)
                    return false;
            }
            // Item3 lines plus global Item6 give the expected value for both MntTotal and
            // MntExpoyAsim. No other bucket counts towards MntTotal on export invoices.
            decimal montoExportacion = Sum(detalle, Item_Det_Fact_ExpIndFact.Item3) + Sum(descuentosRecargosGlobales, DscRcgGlobalDRG_ItemIndFactDR.Item6, Sum(detalle, Item_Det_Fact_ExpIndFact.Item3));
            var montoTotal = Math.Round(montoExportacion, 2, MidpointRounding.AwayFromZero);
            //Campo: MntTotal
            if (cfeEntity.MontoTotal != null && parametros.ImporteSeDesvia(cfeEntity.MontoTotal.Value, montoTotal))
            {
                messages.AppendLine(string.Format(StringTable.Get(349832), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            //Campo: MntExpoyAsim
            var montoExpoyAsim = Math.Round(montoExportacion, 2, MidpointRounding.AwayFromZero);
            if ((!cfeEntity.MontoExportacionYAsimilados.HasValue && parametros.ImporteCalculadoMayorDesviacion(montoExpoyAsim))
                    || (cfeEntity.MontoExportacionYAsimilados != null && parametros.ImporteSeDesvia(cfeEntity.MontoExportacionYAsimilados.Value, montoExpoyAsim)))
            {
                messages.AppendLine(string.Format(StringTable.Get(349945), parametros));
                if (parametros.Rechazar)
                    return false;
            }
            if (Validar_Item_Det_Fact_Exp(detalle, messages, parametros))
                if (parametros.Rechazar)
                    return false;
            return true;
        }
        /// <summary>
        /// Adds ValorDR for every entry whose IndFactDR matches, negating entries with TpoMovDR
        /// Item0. A null or empty list gives 0. Example: an Item0 entry of 10 and another entry of
        /// 4 give -6.
        /// </summary>
        private decimal Sum(DscRcgGlobalDRG_Item[] desdsRcgosGlobales, DscRcgGlobalDRG_ItemIndFactDR indFactRef, decimal acumulado)
        {
            if (desdsRcgosGlobales == null || desdsRcgosGlobales.Length == 0)
                return 0;
            decimal sum = 0;
            foreach (DscRcgGlobalDRG_Item desdsRcgoGlobal in desdsRcgosGlobales)
                if (desdsRcgoGlobal.IndFactDR == indFactRef)
                {
                    decimal suma = desdsRcgoGlobal.ValorDR;
                    if (desdsRcgoGlobal.TpoMovDR == DscRcgGlobalDRG_ItemTpoMovDR.Item0)
                        suma = suma * -1;
                    sum += suma;
                }
            return sum;
        }
        /// <summary>
        /// Lines without IndFact are added, Item1 lines are subtracted and Item0 lines are ignored.
        /// A null or empty array gives 0.
        /// </summary>
        private decimal Sum(Item_Rem_Exp[] items)
        {
            if (items == null || items.Length == 0)
                return 0;
            return items.Where(i => !i.IndFactSpecified).Sum(i => i.MontoItem) 
                    - items.Where(i => i.IndFactSpecified && i.IndFact == Item_Rem_ExpIndFact.Item1).Sum(i => i.MontoItem);
        }
        /// <summary>
        /// Sums MontoItem over the lines whose IndFact matches. A null or empty array, or no
        /// matching line, gives 0.
        /// </summary>
        private decimal Sum(Item_Det_Fact[] items, Item_Det_FactIndFact indFact)
        {
            if (items == null || items.Length == 0)
                return 0;
            return items.Where(i => i.IndFact == indFact).Sum(i => i.MontoItem);
        }
        /// <summary>
        /// Same as above, for export invoice lines.
        /// </summary>
        private decimal Sum(Item_Det_Fact_Exp[] items, Item_Det_Fact_ExpIndFact indFact)
        {
            if (items == null || items.Length == 0)
                return 0;
            return items.Where(i => i.IndFact == indFact).Sum(i => i.MontoItem);
        }
        /// <summary>
        /// Same as above, for boleta lines.
        /// </summary>
        private decimal Sum(Item_Det_Boleta[] items, Item_Det_BoletaIndFact indFact)
        {
            if (items == null || items.Length == 0)
                return 0;
            return items.Where(i => i.IndFact == indFact).Sum(i => i.MontoItem);
        }
        /// <summary>
        /// Checks each line's stated MontoItem against its own arithmetic. It never stops early, so
        /// every bad line gets a message; the return value tells the caller whether any message was
        /// written.
        /// </summary>
        private bool Validar_Item_Det_Fact(Item_Det_Fact[] items, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (items == null || items.Length == 0)
                return false;
            bool mensaje = false;
            foreach (Item_Det_Fact item in items)
            {
                // Item4 lines carry no arithmetic. They must have a zero MontoItem and are then
                // skipped.
                if (item.IndFact == Item_Det_FactIndFact.Item4)
                {
                    if (item.MontoItem != 0)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(349612), item.NroLinDet));
                        mensaje = true;
                        continue;
                    }
                    continue;
                }
                // Quantity times price, plus a recargo and minus a descuento when present.
                // Example: 3 × 1.255 + 0.10 − 0.50 = 3.365, which rounds half away from zero to
                // 3.37.
                decimal montoItemCalculado = item.Cantidad * item.PrecioUnitario;
                if (item.RecargoMntSpecified)
                    montoItemCalculado += item.RecargoMnt;
                if (item.DescuentoMontoSpecified)
                    montoItemCalculado -= item.DescuentoMonto;
                decimal montoItemRedondeado = Math.Round(montoItemCalculado, 2, MidpointRounding.AwayFromZero);
                if (parametros.ImporteSeDesvia(item.MontoItem, montoItemRedondeado))
                {
                    // The message receives NroLinDet as written on the line, not the loop
                    // position.
                    messages.AppendLine(string.Format(StringTable.Get(351477), item.NroLinDet, parametros));
                    mensaje = true;
                }
            }
            return mensaje;
        }
        /// <summary>
        /// Export invoice version of the line check. Item0 lines must have a zero MontoItem and are
        /// left out of the arithmetic.
        /// </summary>
        private bool Validar_Item_Det_Fact_Exp(Item_Det_Fact_Exp[] items, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (items == null || items.Length == 0)
                return false;
            bool mensaje = false;
            foreach (Item_Det_Fact_Exp item in items)
            {
                if (item.IndFact == Item_Det_Fact_ExpIndFact.Item0)
                {
                    if (item.MontoItem != 0)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(349612), item.NroLinDet));
                        mensaje = true;
                        continue;
                    }
                    continue;
                }
                // Same arithmetic as for invoice lines: quantity times price, plus recargo and
                // minus descuento when present, rounded to two decimals.
                decimal montoItemCalculado = item.Cantidad * item.PrecioUnitario;
                if (item.RecargoMntSpecified)
                    montoItemCalculado += item.RecargoMnt;
                if (item.DescuentoMontoSpecified)
                    montoItemCalculado -= item.DescuentoMonto;
                decimal montoItemRedondeado = Math.Round(montoItemCalculado, 2, MidpointRounding.AwayFromZero);
                if (parametros.ImporteSeDesvia(item.MontoItem, montoItemRedondeado))
                {
                    messages.AppendLine(string.Format(StringTable.Get(351477), item.NroLinDet, parametros));
                    mensaje = true;
                }
            }
            return mensaje;
        }
        /// <summary>
        /// Overload for export remito lines. Only lines whose IndFact is present and equals Item0
        /// are exempt from the arithmetic, and those must have a zero MontoItem.
        /// </summary>
        private bool Validar_Item_Det_Fact_Exp(Item_Rem_Exp[] items, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (items == null || items.Length == 0)
                return false;
            bool mensaje = false;
            foreach (Item_Rem_Exp item in items)
            {
                if (item.IndFactSpecified && item.IndFact == Item_Rem_ExpIndFact.Item0)
                {
                    if (item.MontoItem != 0)
                    {
                        messages.AppendLine(string.Format(StringTable.Get(349612), item.NroLinDet));
                        mensaje = true;
                        continue;
                    }
                    continue;
                }
                // No recargo or descuento is applied: the expected amount is Cantidad times
                // PrecioUnitario rounded; 2 × 10.005 = 20.01.
                decimal montoItemCalculado = item.Cantidad * item.PrecioUnitario;
                decimal montoItemRedondeado = Math.Round(montoItemCalculado, 2, MidpointRounding.AwayFromZero);
                if (parametros.ImporteSeDesvia(item.MontoItem, montoItemRedondeado))
                {
                    // Uses its own message, 351759, instead of the one shared by the invoice and
                    // boleta line checks.
                    messages.AppendLine(string.Format(StringTable.Get(351759), item.NroLinDet, parametros));
                    mensaje = true;
                }
            }
            return mensaje;
        }
        /// <summary>
        /// Boleta version of the line check. No IndFact value exempts a line, so every line's
        /// MontoItem is compared with its computed amount.
        /// </summary>
        private bool Validar_Item_Det_Boleta(Item_Det_Boleta[] items, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator parametros)
        {
            if (items == null || items.Length == 0)
                return false;
            bool mensaje = false;
            foreach (Item_Det_Boleta item in items)
            {
                // Quantity times price, plus a recargo and minus a descuento when present, rounded
                // to two decimals with ties away from zero.
                decimal montoItemCalculado = item.Cantidad * item.PrecioUnitario;
                if (item.RecargoMntSpecified)
                    montoItemCalculado += item.RecargoMnt;
                if (item.DescuentoMontoSpecified)
                    montoItemCalculado -= item.DescuentoMonto;
                decimal montoItemRedondeado = Math.Round(montoItemCalculado, 2, MidpointRounding.AwayFromZero);
                if (parametros.ImporteSeDesvia(item.MontoItem, montoItemRedondeado))
                {
                    messages.AppendLine(string.Format(StringTable.Get(351477), item.NroLinDet, parametros));
                    mensaje = true;
                }
            }
            return mensaje;
        }
    }
}
