/*
 * Checks a parsed CFE against the totals stored for it in the database entity, using tolerance
 * settings taken from the point of sale. The public Validate builds those settings with
 * ConfigurarValidador and returns true at once when they are incomplete. Otherwise it picks a
 * private overload by the runtime type of cfe.Item; e-ticket and e-factura share one overload
 * because they have the same detail line shape. Each overload first checks structure (declared
 * line count and 1-based line numbering) and fails outright on any error. It then recomputes
 * category sums from detail lines and global discounts/surcharges through
 * SumItemsConIndFacturacion and Sumatoria_DRG, and compares each sum with the entity field; a
 * mismatch is appended to messages and gives false only when Rechazar is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.LibUcfe.Dal;
using Trx.Exceptions;

namespace Cylarix.LibUcfe.Validation
{
    /// <summary>
    /// Provee validaciones tomando como referencia la informacion de los comprobantes cargados en base de datos,
    /// cuando se conocen y en comparacion con los datos en el CAB y el detalle del CFE.
    /// </summary>
    public static class CabezalVsDetalleCfeValidator
    {
        /// <summary>
        /// Builds the tolerance settings from the point of sale, or returns null when validation is
        /// not configured; a null result makes the public Validate accept every document without
        /// looking at it.
        /// </summary>
        private static ParametrosCabezalVsDetalleCfeValidator ConfigurarValidador(Dal.Pos pos)
        {
            // All three of these nullable settings must be present. If any one is missing, the
            // whole validator is turned off rather than run with partial defaults.
            if (       !pos.ValidadorCvdRechazar.HasValue
                    || !pos.ValidadorCvdMaximaDesviacion.HasValue
                    || !pos.ValidadorCvdMaximaDesviacionEsImporte.HasValue)
                return null;

            // ImporteSignificativo is copied as it stands without a HasValue check, so it is the
            // one setting that does not take part in the null test above.
            var rta = new ParametrosCabezalVsDetalleCfeValidator
            {
                ImporteSignificativo = pos.ValidadorCvdImporteSignificativo,
                MaximaDesviacion = pos.ValidadorCvdMaximaDesviacion.Value,
                MaximaDesviacionEsImporte = pos.ValidadorCvdMaximaDesviacionEsImporte.Value,
                Rechazar = pos.ValidadorCvdRechazar.Value
            };

            return rta;
        }

        /// <summary>
        /// Returns false when the document must be rejected, and true otherwise. Problems are
        /// appended to messages even when the result is true, because most amount mismatches only
        /// fail the call if param.Rechazar is set. Structural errors, such as a missing or wrong
        /// line count or broken line numbering, always return false.
        /// </summary>
        public static bool Validate(CFE cfe, CfeBase cfeEntity, Dal.Pos pos, StringBuilder messages)
        {
            var param = ConfigurarValidador(pos);

            // Null settings mean the point of sale has no validator configured, so every document
            // type, remitos included, is accepted without checks.
            if (param == null)
                return true;

            // Tests the item against each supported CFE type in turn. The first cast that succeeds
            // decides the overload, and its result is returned directly.
            var eTicket = cfe.Item as CFEDefTypeETck;
            if (eTicket != null) 
                return Validate(cfeEntity, eTicket, messages, param);

            var eFactura = cfe.Item as CFEDefTypeEFact;
            if (eFactura != null) 
                return Validate(cfeEntity, eFactura, messages, param);

            var eRemito = cfe.Item as CFEDefTypeERem;
            // The e-remito overload takes no settings because it only checks line count and
            // numbering; it does no amount comparison, so Rechazar has no effect on it.
            if (eRemito != null) 
                return Validate(eRemito, messages);

            var eResguardo = cfe.Item as CFEDefTypeEResg;
            if (eResguardo != null) 
                return Validate(cfeEntity, eResguardo, messages, param);

            var eFacturaExp = cfe.Item as CFEDefTypeEFact_Exp;
            if (eFacturaExp != null) 
                return Validate(cfeEntity, eFacturaExp, messages, param);

            var eRemitoExp  = cfe.Item as CFEDefTypeERem_Exp;
            if (eRemitoExp != null) 
                return Validate(eRemitoExp, messages, cfeEntity, param);

            var eBoleta = cfe.Item as CFEDefTypeEBoleta;
            if (eBoleta != null) 
                return Validate(cfeEntity, eBoleta, messages, param);

            // Reached only when cfe.Item is none of the seven handled types. Such a document is
            // treated as a program error and is not reported through messages.
            throw new BugException();
        }

        private static bool Validate(CfeBase cfeEntity, CFEDefTypeETck cfe, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            // Passes montosBrutos as true only when IdDoc.MntBruto is specified and equals
            // IdDoc_TckMntBruto.Item1. The shared overload uses this flag to decide whether line
            // amounts are converted from gross to net or from net to gross.
            return Validate(cfeEntity, cfe.Encabezado.Totales, cfe.Detalle, cfe.DscRcgGlobal, cfe.Encabezado.IdDoc.MntBrutoSpecified && cfe.Encabezado.IdDoc.MntBruto == IdDoc_TckMntBruto.Item1, messages, cfe.MediosPago, cfe.Encabezado.Totales.MntPagar, cfe.Encabezado.Totales.RetencPercep, param);
        }

        private static bool Validate(CfeBase cfeEntity, CFEDefTypeEFact cfe, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            // Same mapping as for the e-ticket, but with the e-factura's own MntBruto enum,
            // IdDoc_FactMntBruto.Item1.
            return Validate(cfeEntity, cfe.Encabezado.Totales, cfe.Detalle, cfe.DscRcgGlobal, cfe.Encabezado.IdDoc.MntBrutoSpecified && cfe.Encabezado.IdDoc.MntBruto == IdDoc_FactMntBruto.Item1, messages, cfe.MediosPago, cfe.Encabezado.Totales.MntPagar, cfe.Encabezado.Totales.RetencPercep, param);
        }

        private static bool Validate(CfeBase cfeEntity, CFEDefTypeEFact_Exp cfe, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            // Export invoices go to the overload for Item_Det_Fact_Exp lines. That overload has no
            // gross/net flag and receives no header retention list, so it checks only line
            // structure, non-billable amounts and export totals.
            return Validate(cfeEntity, cfe.Encabezado.Totales, cfe.Detalle, cfe.DscRcgGlobal, messages, cfe.MediosPago, cfe.Encabezado.Totales.MntPagar, param);
        }

        /// <summary>
        /// Validates an e-boleta in this order: line count and numbering, per-line IndFact rules,
        /// retentions, amounts in IVA suspense, non-billable totals and finally per-item
        /// arithmetic. Any rule inside the line loop fails at once, whatever Rechazar says.
        /// </summary>
        private static bool Validate(CfeBase cfeEntity, CFEDefTypeEBoleta cfe, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            var cantItems = 0;
            // CantLinDet is text in the XML model. A value that does not parse, such as an empty
            // or non-numeric string, fails before the detail is read.
            if (!Int32.TryParse(cfe.Encabezado.Totales.CantLinDet, out cantItems))
            {
                messages.AppendLine("El CFE no provee valor para la cantidad de líneas de detalle");
                return false;
            }

            // A declared count of zero fails here even when the detail array has lines, so the
            // count comparison below is only reached with both sides positive.
            if (cfe.Detalle == null || cfe.Detalle.Length == 0 || cantItems == 0)
            {
                messages.AppendLine("El CFE no posee lineas de detalle");
                return false;
            }

            // For example, a header declaring 3 lines with 2 detail items produces the message
            // "3/2" and fails.
            if (cfe.Detalle.Length != cantItems)
            {
                messages.AppendLine(String.Format("La cantidad de líneas de detalle nro. en CAB no coincide con el nro. de detalle en XML: {0}/{1}", cantItems, cfe.Detalle.Length));
                return false;
            }

            // nroLineaEsperado counts positions from 1. The sum and code list collect per-line
            // retentions for comparison with the entity and the header after the loop.
            var nroLineaEsperado = 1;
            var sumaMntRetenido = 0M;
            var mostradosRetenidosDetalle = new List<String>();

            foreach (var det in cfe.Detalle)
            {
                int nroLinea;
                // A NroLinDet that does not parse is reported by its expected position, since the
                // line's own number is unusable.
                if (!Int32.TryParse(det.NroLinDet, out nroLinea))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE no provee valor de nro. en lista", nroLineaEsperado));
                    return false;
                }

                // Line numbers must run 1, 2, 3… in array order. Lines numbered "1","3" fail at
                // the second item with expected 2 and found 3; duplicates and reordering fail the
                // same way.
                if (nroLineaEsperado != nroLinea)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE tiene un nro. en lista incorrecto: {1}", nroLineaEsperado, nroLinea));
                    return false;
                }

                // A line marked Exento_en_Exportacion needs the header IndCompraMEReventa to be
                // specified and set to Compra or Reventa. A missing value, or any other value,
                // fails.
                if (det.IndFact == Item_Det_BoletaIndFact.Exento_en_Exportacion && (!cfe.Encabezado.IdDoc.IndCompraMEReventaSpecified || (   cfe.Encabezado.IdDoc.IndCompraMEReventa != IndCompraMEReventaType.Compra && cfe.Encabezado.IdDoc.IndCompraMEReventa != IndCompraMEReventaType.Reventa)))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza el valor 9 en IndFact, pero falta IndCompraMEReventa o usa un valor diferente a 0 y 1", nroLineaEsperado));
                    return false;
                }

                // The reverse rule: once the header declares Compra or Reventa, every line must be
                // Exento_en_Exportacion, so a single line with another IndFact fails the document.
                if (cfe.Encabezado.IdDoc.IndCompraMEReventaSpecified && (cfe.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Compra || cfe.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Reventa) && det.IndFact != Item_Det_BoletaIndFact.Exento_en_Exportacion)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE indica que es compra o reventa de monedas extrajeras, pero IndFact no usa el valor 9 exento por exportación", nroLineaEsperado));
                    return false;
                }

                // The two receptor rules apply only when a Receptor is present. With TipoDocRecep
                // equal to DocType.Item2, a line may not use Exento_en_IVA_Minimo_5.
                if (cfe.Encabezado.Receptor != null && cfe.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && det.IndFact == Item_Det_BoletaIndFact.Exento_en_IVA_Minimo_5)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza el valor 4 en IndFact, pero en Receptor.TipoDocRecep ha indicado 2 (RUC) como tipo de documento", nroLineaEsperado));
                    return false;
                }

                // With any TipoDocRecep other than DocType.Item2, the two EXT indicators are not
                // allowed. A document without Receptor skips this rule and the one above.
                if (cfe.Encabezado.Receptor != null && cfe.Encabezado.Receptor.TipoDocRecep != DocType.Item2 && (det.IndFact == Item_Det_BoletaIndFact.EXT___Tasa_Minima___IVA_a_tasa_basica || det.IndFact == Item_Det_BoletaIndFact.EXT___Tasa_Basica))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza el valor 5 o 6 en IndFact, pero en Receptor.TipoDocRecipe ha indicado un valor diferente de 2 (RUC) en el CAE", nroLineaEsperado));
                    return false;
                }

                // Gravado___Tasa_Mínima lines are allowed only when IdDoc.MntBruto is specified
                // and equals IdDoc_BoletaMntBruto.Item2. A missing MntBruto counts as a failure.
                if ((!cfe.Encabezado.IdDoc.MntBrutoSpecified || cfe.Encabezado.IdDoc.MntBruto != IdDoc_BoletaMntBruto.Item2) && det.IndFact == Item_Det_BoletaIndFact.Gravado___Tasa_Mínima)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza el valor 3 en IndFact, pero indica que el CFE va con montos brutos en IdDoc/MntBruto", nroLineaEsperado));
                    return false;
                }

                if (det.RetencPercep != null && det.RetencPercep.Length > 0)
                    foreach (var retenc in det.RetencPercep)
                    {
                        // Retention codes starting with "99" are left out of the amount sum, but
                        // they still enter the code list below when their value is positive.
                        if (!retenc.CodRet.StartsWith("99"))
                            sumaMntRetenido += retenc.ValRetPerc;

                        // Only codes with a positive value are recorded, each once. The header
                        // cross-check later therefore compares sets of codes, not per-line
                        // occurrences.
                        if (retenc.ValRetPerc > 0 && mostradosRetenidosDetalle.Find(x => x == retenc.CodRet) == null)
                            mostradosRetenidosDetalle.Add(retenc.CodRet);
                    }

                nroLineaEsperado++;
            }

            // For boletas only TotalMontoRetenido is compared. The e-resguardo and invoice
            // overloads also add TotalCreditosFiscales, and a missing entity value counts as zero.
            var totRetencion = 0M;
            if (cfeEntity.TotalMontoRetenido.HasValue)
                totRetencion += cfeEntity.TotalMontoRetenido.Value;

            // The detail sum is rounded to cents with midpoints away from zero, for example 12.345
            // becomes 12.35 and -12.345 becomes -12.35, before the tolerance comparison.
            var importeAplicativo = Math.Round(sumaMntRetenido, 2, MidpointRounding.AwayFromZero);

            if (param.ImporteSeDesvia(totRetencion, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los montos retenidos/créditos fiscales en el CAE son diferentes a los calculados desde los detalles en el XML: {0}", param));

                if (param.Rechazar)
                    return false;
            }

            // Checks the codes in both directions. Every positive header retention must appear
            // among the detail codes, and afterwards every detail code must appear among the
            // positive header codes.
            var mostradosRetenidosEnCab = new List<String>();
            if (cfe.Encabezado?.Totales?.RetencPercep != null && cfe.Encabezado.Totales.RetencPercep.Length > 0)
                foreach (var retenc in cfe.Encabezado.Totales.RetencPercep)
                {
                    if (retenc.ValRetPerc > 0)
                    {
                        if (mostradosRetenidosEnCab.Find(x => x == retenc.CodRet) == null)
                            mostradosRetenidosEnCab.Add(retenc.CodRet);

                        // When the detail recorded no codes, every positive header entry is
                        // reported; with Rechazar set, the first one ends the validation.
                        if ((mostradosRetenidosDetalle.Count == 0) || mostradosRetenidosDetalle.Find(x => x == retenc.CodRet) == null)
                        {
                            messages.AppendLine(String.Format("La retención {0} se declara en el encabezado del CAE, pero no corresponde a retenciones en los detalles", retenc.CodRet));

                            if (param.Rechazar)
                                return false;
                        }
                    }
                }

            // Runs after the header pass so the header list is complete. A code that appears only
            // in the detail is reported once per distinct code.
            if (mostradosRetenidosDetalle.Count > 0)
                foreach (var detRetenc in mostradosRetenidosDetalle)
                    if (mostradosRetenidosEnCab.Find(x => x == detRetenc) == null)
                    {
                        messages.AppendLine(String.Format("La retención {0} se declara en el detalle del CAE, pero no figura en el total", detRetenc));

                        if (param.Rechazar)
                            return false;
                    }

            //IVA
            decimal importesItem = SumItemsConIndFacturacion(cfe.Detalle, Item_Det_BoletaIndFact.Gravado___Tasa_Mínima);
            // Global discount/surcharge entries flagged Gravado_para_IVA_suspenso___13 are added
            // to the line total with their sign, so a discount lowers the computed amount.
            importesItem += Sumatoria_DRG(cfe.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Gravado_para_IVA_suspenso___13, importesItem);

            importeAplicativo = Math.Round(importesItem, 2, MidpointRounding.AwayFromZero);
                
            // The comparison runs when the entity has a value, or when the computed amount passes
            // the ImporteCalculadoMayorDesviacion test. A significant computed amount with no
            // stored value is reported as a mismatch; when neither condition holds, the check is
            // skipped.
            if (cfeEntity.MontoIvaEnSuspenso.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                var iva = cfeEntity.MontoIvaEnSuspenso.HasValue ? cfeEntity.MontoIvaEnSuspenso.Value : 0M;
                if (!cfeEntity.MontoIvaEnSuspenso.HasValue || param.ImporteSeDesvia(iva, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en totales de IVA (gravado en suspenso): {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            //No facturable
            importesItem = SumItemsConIndFacturacion(cfe.Detalle, Item_Det_BoletaIndFact.Exento_en_IVA_Minimo_5);
            // The non-billable total for boletas combines four indicators, each line group with
            // its matching global entries. Exempt IVA mínimo, both EXT rates and export-exempt
            // lines all end up in one sum compared with MontoNoGravado.
            importesItem += Sumatoria_DRG(cfe.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.No_facturable_IVA_Mínimo, importesItem);
            importesItem += SumItemsConIndFacturacion(cfe.Detalle, Item_Det_BoletaIndFact.EXT___Tasa_Minima___IVA_a_tasa_basica);
            importesItem += Sumatoria_DRG(cfe.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.EXT_Tasa_Minima, importesItem);
            importesItem += SumItemsConIndFacturacion(cfe.Detalle, Item_Det_BoletaIndFact.EXT___Tasa_Basica);
            importesItem += Sumatoria_DRG(cfe.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.EXT_Tasa_Basica, importesItem);

            importesItem += SumItemsConIndFacturacion(cfe.Detalle, Item_Det_BoletaIndFact.Exento_en_Exportacion);
            importesItem += Sumatoria_DRG(cfe.DscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.No_facturable_por_ser_Exportación, importesItem);

            importeAplicativo = Math.Round(importesItem, 2, MidpointRounding.AwayFromZero);

            if (cfeEntity.MontoNoGravado.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                var noGrav = cfeEntity.MontoNoGravado.HasValue ? cfeEntity.MontoNoGravado.Value : 0M;
                if (!cfeEntity.MontoNoGravado.HasValue || param.ImporteSeDesvia(noGrav, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en totales de no facturable {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            // The per-item arithmetic check returns true when at least one line is off. Its
            // messages stay in the output either way, and the document is rejected only if
            // Rechazar is set.
            if (ValidarMontosValorYTotalItems(cfe.Detalle, messages, param))
                if (param.Rechazar)
                    return false;

            return true;
        }

        /// <summary>
        /// Structural check only for e-remitos: count parse, non-empty detail, count match and
        /// consecutive numbering. No amounts are read.
        /// </summary>
        private static bool Validate(CFEDefTypeERem cfe, StringBuilder messages)
        {
            var cantItems = 0;
            if (!Int32.TryParse(cfe.Encabezado.Totales.CantLinDet, out cantItems))
            {
                messages.AppendLine("El CFE no provee valor para la cantidad de líneas de detalle");
                return false;
            }

            if (cfe.Detalle == null || cfe.Detalle.Length == 0 || cantItems == 0)
            {
                messages.AppendLine("El CFE no posee lineas de detalle");
                return false;
            }

            if (cfe.Detalle.Length != cantItems)
            {
                messages.AppendLine(String.Format("La cantidad de líneas de detalle nro. en CAB no coincide con el nro. de detalle en XML: {0}/{1}", cantItems, cfe.Detalle.Length));
                return false;
            }

            var nroLineaEsperado = 1;
            foreach (var det in cfe.Detalle)
            {
                int nroLinea;
                if (!Int32.TryParse(det.NroLinDet, out nroLinea))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE no provee valor de nro. en lista", nroLineaEsperado));
                    return false;
                }

                if (nroLineaEsperado != nroLinea)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE tiene un nro. en lista incorrecto: {1}", nroLineaEsperado, nroLinea));
                    return false;
                }

                nroLineaEsperado++;
            }

            return true;
        }

        /// <summary>
        /// Validates an export remito. It fails outright on structural or per-line price/indicator
        /// errors, then compares the signed item sum with MontoTotal and
        /// MontoExportacionYAsimilados, then runs the per-item arithmetic check.
        /// </summary>
        private static bool Validate(CFEDefTypeERem_Exp cfe, StringBuilder messages, CfeBase cfeEntity, ParametrosCabezalVsDetalleCfeValidator param)
        {
            var cantItems = 0;
            if (!Int32.TryParse(cfe.Encabezado.Totales.CantLinDet, out cantItems))
            {
                messages.AppendLine("El CFE no provee valor para la cantidad de líneas de detalle");
                return false;
            }

            if (cfe.Detalle == null || cfe.Detalle.Length == 0 || cantItems == 0)
            {
                messages.AppendLine("El CFE no posee lineas de detalle");
                return false;
            }

            if (cfe.Detalle.Length != cantItems)
            {
                messages.AppendLine(String.Format("La cantidad de líneas de detalle nro. en CAB no coincide con el nro. de detalle en XML: {0}/{1}", cantItems, cfe.Detalle.Length));
                return false;
            }

            var detalle = cfe.Detalle;

            var nroLineaEsperado = 1;
            foreach (var det in detalle)
            {
                int nroLinea;
                if (!Int32.TryParse(det.NroLinDet, out nroLinea))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE no provee valor de nro. en lista", nroLineaEsperado));
                    return false;
                }

                if (nroLineaEsperado != nroLinea)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE tiene un nro. en lista incorrecto: {1}", nroLineaEsperado, nroLinea));
                    return false;
                }

                // A zero unit price is allowed only when IndFact is specified and is
                // Exento___Tasa_Cero or Item_a_rebajar. A line with no IndFact and price zero
                // fails.
                if (det.PrecioUnitario == 0M && (!det.IndFactSpecified || (det.IndFact != Item_Rem_ExpIndFact.Exento___Tasa_Cero && det.IndFact != Item_Rem_ExpIndFact.Item_a_rebajar)))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza un tipo de facturación que corresponde con gravado, pero el precio unitario es cero", nroLineaEsperado));
                    return false;
                }

                // An Exento___Tasa_Cero line must have both a zero unit price and, in the next
                // rule, a zero MontoItem.
                if (det.PrecioUnitario != 0M && (det.IndFactSpecified && det.IndFact == Item_Rem_ExpIndFact.Exento___Tasa_Cero))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza un tipo de facturación que corresponde con exento, pero el precio unitario no es cero", nroLineaEsperado));
                    return false;
                }

                if (det.MontoItem != 0M && det.IndFactSpecified && det.IndFact == Item_Rem_ExpIndFact.Exento___Tasa_Cero)
                {
                    messages.AppendLine(String.Format("El item {0} declara exento, pero indica en Monto Item un valor distinto a cero", nroLineaEsperado));
                    return false;
                }


                nroLineaEsperado++;
            }

            // Items without IndFact count as positive and Item_a_rebajar items are subtracted;
            // lines with any other indicator are left out of the sum.
            var importesItem = SumItemsConIndFacturacion(detalle);
            var importeAplicativo = Math.Round(importesItem, 2, MidpointRounding.AwayFromZero);

            // The total is compared only when the entity has MontoTotal. Unlike the export-amount
            // check below, a missing stored total is never reported.
            if (cfeEntity.MontoTotal.HasValue && param.ImporteSeDesvia(cfeEntity.MontoTotal.Value, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los datos del detalle difieren en total: {0}", param));
                if (param.Rechazar)
                    return false;
            }

            importeAplicativo = Math.Round(importesItem, 2, MidpointRounding.AwayFromZero);

            // The export amount uses the same signed item sum as the total above, so both stored
            // values are expected to match the same figure.
            if (cfeEntity.MontoExportacionYAsimilados.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                var exp = cfeEntity.MontoExportacionYAsimilados.HasValue ? cfeEntity.MontoExportacionYAsimilados.Value : 0M;
                if (!cfeEntity.MontoExportacionYAsimilados.HasValue || param.ImporteSeDesvia(exp, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en totales de exportación: {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            if (ValidarMontosValorYTotalItems(detalle, messages, param))
                if (param.Rechazar)
                    return false;

            return true;
        }

        /// <summary>
        /// Returns true when at least one line is inconsistent; null or empty input returns false,
        /// meaning no problem found. Callers have already rejected an empty detail, so that branch
        /// does not decide their outcome.
        /// </summary>
        private static bool ValidarMontosValorYTotalItems(Item_Rem_Exp[] deta, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            if (deta == null || deta.Length == 0)
                return false;

            bool modificado = false;

            foreach (var det in deta)
            {
                // Non-exempt lines, including those without IndFact and Item_a_rebajar lines, are
                // checked as Cantidad × PrecioUnitario against MontoItem, with no surcharge or
                // discount terms.
                if (!det.IndFactSpecified || det.IndFact != Item_Rem_ExpIndFact.Exento___Tasa_Cero)
                {
                    var montoEsperado = det.Cantidad * det.PrecioUnitario;
                    // For example, Cantidad 3 and PrecioUnitario 1.335 give 4.005, which rounds to
                    // 4.01, and that value is then compared with MontoItem under the configured
                    // tolerance.
                    var montoAplicativo = Math.Round(montoEsperado, 2, MidpointRounding.AwayFromZero);

                    if (param.ImporteSeDesvia(det.MontoItem, montoAplicativo))
                    {
                        messages.AppendLine($"Los valores de cantidad, precio unitario y monto item están desfasados en el item {det.NroLinDet}: {param}");
                        modificado = true;
                    }
                }
                else
                {
                    if (det.MontoItem != 0)
                    {
                        messages.AppendLine($"El item {det.NroLinDet} declara exento, pero indica en Monto Item un valor distinto a cero");
                        modificado = true;
                    }
                }
            }

            return modificado;
        }
        
        /// <summary>
        /// Signed sum for export remito lines. With items 100 and 30 without IndFact and 20 marked
        /// Item_a_rebajar, the result is 100 + 30 − 20 = 110; an exempt line of any amount adds
        /// nothing.
        /// </summary>
        private static decimal SumItemsConIndFacturacion(Item_Rem_Exp[] deta)
        {
            if (deta == null || deta.Length == 0)
                return decimal.Zero;

            return   deta.Where(x => !x.IndFactSpecified).Sum(x => x.MontoItem) 
                   - deta.Where(x =>  x.IndFactSpecified && x.IndFact == Item_Rem_ExpIndFact.Item_a_rebajar).Sum(x => x.MontoItem);
        }

        /// <summary>
        /// Sums MontoItem over lines whose IndFact equals indFc; null or empty detail gives zero.
        /// The next two overloads do the same for export and boleta lines.
        /// </summary>
        private static decimal SumItemsConIndFacturacion(Item_Det_Fact[] deta, Item_Det_FactIndFact indFc)
        {
            if (deta == null || deta.Length == 0)
                return decimal.Zero;
            else
                return deta.Where(x => x.IndFact == indFc).Sum(x => x.MontoItem);
        }

        private static decimal SumItemsConIndFacturacion(Item_Det_Fact_Exp[] deta, Item_Det_Fact_ExpIndFact indFc)
        {
            if (deta == null || deta.Length == 0)
                return decimal.Zero;
            else
                return deta.Where(x => x.IndFact == indFc).Sum(x => x.MontoItem);
        }

        private static decimal SumItemsConIndFacturacion(Item_Det_Boleta[] deta, Item_Det_BoletaIndFact indFc)
        {
            if (deta == null || deta.Length == 0)
                return decimal.Zero;
            else
                return deta.Where(x => x.IndFact == indFc).Sum(x => x.MontoItem);
        }

        /// <summary>
        /// Signed sum of global discount/surcharge entries with the given indicator: entries of
        /// type D are subtracted and all others added. For example, a 50 entry of another type and
        /// a 20 D entry give 30. The acumulado argument does not enter the result, and a null or
        /// empty array gives zero.
        /// </summary>
        private static decimal Sumatoria_DRG(DscRcgGlobalDRG_Item[] drg, DscRcgGlobalDRG_ItemIndFactDR indFc, decimal acumulado)
        {
            if (drg == null || drg.Length == 0)
                return decimal.Zero;

            var suma = 0M;
            foreach (var item in drg)
                if (item.IndFactDR == indFc)
                {
                    var valor = item.ValorDR;
                    if (item.TpoMovDR == DscRcgGlobalDRG_ItemTpoMovDR.D)
                        valor *= -1M;

                    suma += valor;
                }

            return suma;
        }

        /// <summary>
        /// Per-line arithmetic for invoice and ticket lines. Entrega_gratuita lines must have a
        /// zero MontoItem; any other line is recomputed with its surcharge and discount and
        /// compared with MontoItem.
        /// </summary>
        private static bool ValidarMontosValorYTotalItems(Item_Det_Fact[] deta, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            if (deta == null || deta.Length == 0)
                return false;

            bool modificado = false;

            foreach (var det in deta)
            {
                if (det.IndFact == Item_Det_FactIndFact.Entrega_gratuita)
                {
                    if (det.MontoItem != 0)
                    {
                        messages.AppendLine($"El item {det.NroLinDet} declara exento, pero indica en Monto Item un valor distinto a cero");
                        modificado = true;
                    }
                }
                else
                {
                    // For example, 2 × 10.00 plus RecargoMnt 1.50 minus DescuentoMonto 0.75 gives
                    // 20.75. The surcharge and discount are used only when their Specified flags
                    // are set.
                    decimal montoEsperado = det.Cantidad * det.PrecioUnitario;

                    if (det.RecargoMntSpecified)
                        montoEsperado += det.RecargoMnt;

                    if (det.DescuentoMontoSpecified)
                        montoEsperado -= det.DescuentoMonto;

                    var montoAplicativo = Math.Round(montoEsperado, 2, MidpointRounding.AwayFromZero);

                    if (param.ImporteSeDesvia(det.MontoItem, montoAplicativo))
                    {
                        messages.AppendLine($"Los valores de cantidad, precio unitario, monto de items, recargo y descuento están desfasados en el item {det.NroLinDet}: {param}");
                        modificado = true;
                    }
                }
            }

            return modificado;
        }

        /// <summary>
        /// Same arithmetic as the invoice version, except that the exempt branch is chosen by
        /// Exento___Tasa_Cero.
        /// </summary>
        private static bool ValidarMontosValorYTotalItems(Item_Det_Fact_Exp[] deta, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            if (deta == null || deta.Length == 0)
                return false;

            bool modificado = false;

            foreach (var det in deta)
            {
                if (det.IndFact == Item_Det_Fact_ExpIndFact.Exento___Tasa_Cero)
                {
                    if (det.MontoItem != 0)
                    {
                        messages.AppendLine($"El item {det.NroLinDet} declara exento, pero indica en Monto Item un valor distinto a cero");
                        modificado = true;
                    }
                }
                else
                {
                    decimal montoEsperado = det.Cantidad * det.PrecioUnitario;

                    if (det.RecargoMntSpecified)
                        montoEsperado += det.RecargoMnt;

                    if (det.DescuentoMontoSpecified)
                        montoEsperado -= det.DescuentoMonto;

                    var montoAplicativo = Math.Round(montoEsperado, 2, MidpointRounding.AwayFromZero);

                    if (param.ImporteSeDesvia(det.MontoItem, montoAplicativo))
                    {
                        messages.AppendLine($"Los valores de cantidad, precio unitario, monto de items, recargo y descuento están desfasados en el item {det.NroLinDet}: {param}");
                        modificado = true;
                    }
                }
            }

            return modificado;
        }

        /// <summary>
        /// Boleta lines have no exempt branch. Every line, whatever its IndFact, is checked against
        /// quantity × price plus surcharge minus discount.
        /// </summary>
        private static bool ValidarMontosValorYTotalItems(Item_Det_Boleta[] deta, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            if (deta == null || deta.Length == 0)
                return false;

            bool modificado = false;

            foreach (var det in deta)
            {
                decimal montoEsperado = det.Cantidad * det.PrecioUnitario;

                if (det.RecargoMntSpecified)
                    montoEsperado += det.RecargoMnt;

                if (det.DescuentoMontoSpecified)
                    montoEsperado -= det.DescuentoMonto;

                var montoAplicativo = Math.Round(montoEsperado, 2, MidpointRounding.AwayFromZero);

                if (param.ImporteSeDesvia(det.MontoItem, montoAplicativo))
                {
                    messages.AppendLine($"Los valores de cantidad, precio unitario, monto de items, recargo y descuento están desfasados en el item {det.NroLinDet}: {param}");
                    modificado = true;
                }
            }

            return modificado;
        }

        /// <summary>
        /// Validates an e-resguardo: structure first, then the signed retention sum against the
        /// stored retained amount plus fiscal credits, then the two-way code cross-check between
        /// header and detail. It has no category sums or per-item arithmetic.
        /// </summary>
        private static bool Validate(CfeBase cfeEntity, CFEDefTypeEResg cfe, StringBuilder messages, ParametrosCabezalVsDetalleCfeValidator param)
        {
            var mostradosRetenidosDetalle = new List<String>();

            var cantItems = 0;
            if (!Int32.TryParse(cfe.Encabezado.Totales.CantLinDet, out cantItems))
            {
                messages.AppendLine("El CFE no provee valor para la cantidad de líneas de detalle");
                return false;
            }

            if (cfe.Detalle == null || cfe.Detalle.Length == 0 || cantItems == 0)
            {
                messages.AppendLine("El CFE no posee lineas de detalle");
                return false;
            }

            if (cfe.Detalle.Length != cantItems)
            {
                messages.AppendLine(String.Format("La cantidad de líneas de detalle nro. en CAB no coincide con el nro. de detalle en XML: {0}/{1}", cantItems, cfe.Detalle.Length));
                return false;
            }

            var nroLineaEsperado = 1;
            var sumaMntRetenido = 0M;

            foreach (var det in cfe.Detalle)
            {
                int nroLinea;
                if (!Int32.TryParse(det.NroLinDet, out nroLinea))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE no provee valor de nro. en lista", nroLineaEsperado));
                    return false;
                }

                if (nroLineaEsperado != nroLinea)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE tiene un nro. en lista incorrecto: {1}", nroLineaEsperado, nroLinea));
                    return false;
                }

                if (det.RetencPercep != null && det.RetencPercep.Length > 0)
                    foreach (var retenc in det.RetencPercep)
                    {
                        // Each retention on a line marked Declaracion is subtracted and every
                        // other line adds. For example, 100 on a normal line and 30 on a
                        // Declaracion line give 70.
                        sumaMntRetenido += det.IndFactSpecified && det.IndFact == Item_ResgIndFact.Declaracion ? -retenc.ValRetPerc : retenc.ValRetPerc;
                        // Unlike the boleta and invoice versions, codes are recorded whatever
                        // their value, so a zero or negative retention still takes part in the
                        // header cross-check.
                        if (mostradosRetenidosDetalle.Find(x => x == retenc.CodRet) == null)
                            mostradosRetenidosDetalle.Add(retenc.CodRet);
                    }

                nroLineaEsperado++;
            }

            var totRetencion = 0M;
            if (cfeEntity.TotalMontoRetenido.HasValue)
                totRetencion += cfeEntity.TotalMontoRetenido.Value;

			// Fiscal credits are added to the retained total, and the sum is compared with the
			// signed detail sum. A missing value counts as zero.
			if (cfeEntity.TotalCreditosFiscales.HasValue)
				totRetencion += cfeEntity.TotalCreditosFiscales.Value;

			var importeAplicativo = Math.Round(sumaMntRetenido, 2, MidpointRounding.AwayFromZero);

            if (param.ImporteSeDesvia(totRetencion, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los montos retenidos/créditos fiscales en el CAE son diferentes a los calculados desde los detalles en el XML: {0}", param));

                if (param.Rechazar)
                    return false;
            }

            var mostradosRetenidosEnCab = new List<String>();
            // Header entries are not filtered by a positive value here, so every header code, even
            // one with zero value, must also appear in the detail.
            if (cfe.Encabezado?.Totales?.RetencPercep != null && cfe.Encabezado.Totales.RetencPercep.Length > 0)
                foreach (var retenc in cfe.Encabezado.Totales.RetencPercep)
                {
                    if (mostradosRetenidosEnCab.Find(x => x == retenc.CodRet) == null)
                        mostradosRetenidosEnCab.Add(retenc.CodRet);

                    if ((mostradosRetenidosDetalle.Count == 0) || mostradosRetenidosDetalle.Find(x => x == retenc.CodRet) == null)
                    {
                        messages.AppendLine(String.Format("La retención {0} se declara en el encabezado del CAE, pero no corresponde a retenciones en los detalles", retenc.CodRet));

                        if (param.Rechazar)
                            return false;
                    }
                }

            if (mostradosRetenidosDetalle.Count > 0)
                foreach (var detRetenc in mostradosRetenidosDetalle)
                    if (mostradosRetenidosEnCab.Find(x => x == detRetenc) == null)
                    {
                        messages.AppendLine(String.Format("La retención {0} se declara en el detalle del CAE, pero no figura en el total", detRetenc));

                        if (param.Rechazar)
                            return false;
                    }

            return true;
        }

        /// <summary>
        /// Shared check for e-ticket and e-factura lines. It fails outright on structural and
        /// per-line errors, then compares retentions, non-billable net, the overall total, net
        /// amounts at the minimum and basic rates, non-taxed, export, perceived tax and
        /// IVA-suspense sums with the entity, and ends with per-item arithmetic.
        /// </summary>
        private static bool Validate(CfeBase cfeEntity, Totales totales, Item_Det_Fact[] detalle, DscRcgGlobalDRG_Item[] dscRcgGlobal, bool montosBrutos, StringBuilder messages, IEnumerable<MediosPagoMedioPago> mediosPago, decimal mntPagar, TotalesRetencPercep[] retencPercep, ParametrosCabezalVsDetalleCfeValidator param)
        {
            var cantItems = 0;
            if (!Int32.TryParse(totales.CantLinDet, out cantItems))
            {
                messages.AppendLine("El CFE no provee valor para la cantidad de líneas de detalle");
                return false;
            }

            if (detalle == null || detalle.Length == 0 || cantItems == 0)
            {
                messages.AppendLine("El CFE no posee lineas de detalle");
                return false;
            }

            if (detalle.Length != cantItems)
            {
                messages.AppendLine(String.Format("La cantidad de líneas de detalle nro. en CAB no coincide con el nro. de detalle en XML: {0}/{1}", cantItems, detalle.Length));
                return false;
            }

            var nroLineaEsperado = 1;
            var sumaMntRetenido = 0M;
            var mostradosRetenidosDetalle = new List<String>();

            foreach (var det in detalle)
            {
                int nroLinea;
                if (!Int32.TryParse(det.NroLinDet, out nroLinea))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE no provee valor de nro. en lista", nroLineaEsperado));
                    return false;
                }

                if (nroLineaEsperado != nroLinea)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE tiene un nro. en lista incorrecto: {1}", nroLineaEsperado, nroLinea));
                    return false;
                }

                // A zero unit price is accepted only for Entrega_gratuita lines; every other
                // indicator requires a non-zero price.
                if (det.PrecioUnitario == 0M && det.IndFact != Item_Det_FactIndFact.Entrega_gratuita)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza un tipo de facturación que corresponde con gravado, pero el precio unitario es cero", nroLineaEsperado));
                    return false;
                }

                // A line that specifies IndAgenteResp must carry at least one retention/perception
                // entry.
                if (det.IndAgenteRespSpecified && (det.RetencPercep == null || det.RetencPercep.Length == 0))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE indica agente responsable, pero no declara retenciones/percepciones", nroLineaEsperado));
                    return false;
                }

                if (det.RetencPercep != null && det.RetencPercep.Length > 0)
                    foreach (var retenc in det.RetencPercep)
                    {
                        // Every retention value is added with no code filter, unlike the boleta
                        // overload, which leaves out codes starting with "99".
                        sumaMntRetenido += retenc.ValRetPerc;

                        if (retenc.ValRetPerc > 0 && mostradosRetenidosDetalle.Find(x => x == retenc.CodRet) == null)
                            mostradosRetenidosDetalle.Add(retenc.CodRet);
                    }

                nroLineaEsperado++;
            }

            var totRetencion = 0M;
            if (cfeEntity.TotalMontoRetenido.HasValue)
                totRetencion += cfeEntity.TotalMontoRetenido.Value;

            if (cfeEntity.TotalCreditosFiscales.HasValue)
                totRetencion += cfeEntity.TotalCreditosFiscales.Value;

            var importeAplicativo = Math.Round(sumaMntRetenido, 2, MidpointRounding.AwayFromZero);

            if (param.ImporteSeDesvia(totRetencion, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los montos retenidos/créditos fiscales en el CAE son diferentes a los calculados desde los detalles en el XML: {0}", param));

                if (param.Rechazar)
                    return false;
            }

            var mostradosRetenidosEnCab = new List<String>();
            // The header retentions come in as their own argument, read by the caller from
            // Totales, and only entries with a positive value are cross-checked.
            if (retencPercep != null && retencPercep.Length > 0)
                foreach (var retenc in retencPercep)
                {
                    if (retenc.ValRetPerc > 0)
                    {
                        if (mostradosRetenidosEnCab.Find(x => x == retenc.CodRet) == null)
                            mostradosRetenidosEnCab.Add(retenc.CodRet);

                        if ((mostradosRetenidosDetalle.Count == 0) || mostradosRetenidosDetalle.Find(x => x == retenc.CodRet) == null)
                        {
                            messages.AppendLine(String.Format("La retención {0} se declara en el encabezado del CAE, pero no corresponde a retenciones en los detalles", retenc.CodRet));

                            if (param.Rechazar)
                                return false;
                        }
                    }
                }

            if (mostradosRetenidosDetalle.Count > 0)
                foreach (var detRetenc in mostradosRetenidosDetalle)
                    if (mostradosRetenidosEnCab.Find(x => x == detRetenc) == null)
                    {
                        messages.AppendLine(String.Format("La retención {0} se declara en el detalle del CAE, pero no figura en el total", detRetenc));

                        if (param.Rechazar)
                            return false;
                    }

            // Non-billable net is the No_facturable sum minus the No_facturable_negativo sum, each
            // including its global entries. For example, 200 − 50 = 150 is compared with
            // MontoNoFacturable, and a missing stored value counts as zero.
            var importesItem = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.No_facturable);
            importesItem += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.No_facturable, importesItem);

            var noFac = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.No_facturable_negativo);
            noFac += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.No_facturable_negativo, noFac);

            var noFacturable = cfeEntity.MontoNoFacturable.HasValue ? cfeEntity.MontoNoFacturable.Value : 0M;
            importeAplicativo = Math.Round(importesItem - noFac, 2, MidpointRounding.AwayFromZero);
            // This check has no significance gate. With no stored value, any computed net outside
            // the tolerance of zero is reported.
            if (param.ImporteSeDesvia(noFacturable, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los montos gravados ({1}-{2}) menos no facturable declarado {0} difieren en más que un centesimo: {3}", noFacturable, importesItem, noFac, param));
                if (param.Rechazar)
                    return false;
            }

            // Collects every category sum, each including its matching global entries, for the
            // overall total check below. The two rated sums are recomputed later for their own net
            // checks because this block scales them in place.
            importesItem = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Gravado___Tasa_Mínima);
            importesItem += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Afectado_IVA_mínima_4, importesItem);

            var ivaMinimo = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Exento_en_IVA_Minimo_5);
            ivaMinimo += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Exento_IVA_Mínimo_5, ivaMinimo);

            var ivaTasaBasica = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Gravado___Tasa_Básica);
            ivaTasaBasica += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Afectado_tasa_basica___7, ivaTasaBasica);
            var exento = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Exento___Tasa_Cero);
            exento += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Exento___Tasa_Cero_8, exento);
            var noGrav = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Gravado_IVA_suspenso);
            noGrav += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Gravado_para_IVA_suspenso, noGrav);
            var exportacion = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Exento_en_Exportacion);
            exportacion += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Exento_por_exportacion___10, exportacion);
            var impPercibido = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Impuesto_percibido);
            impPercibido += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Percibido, impPercibido);
            var ivaEnSusp = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Item_Vendido_en_suspenso_de_IVA___12);
            ivaEnSusp += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Gravado_para_IVA_suspenso___13, ivaEnSusp);

            var cumpleMontosVentaTasaMinima = true;

            // When lines are net, the two rated sums are raised to gross so they can be added into
            // a total. For example, a net 100 with IvaTasaMinima 10 becomes 100 × 1.10 = 110. A
            // missing rate on the entity throws instead of being reported.
            if (!montosBrutos)
            {
                if (!cfeEntity.IvaTasaMinima.HasValue)
                    throw new BugException();

                importesItem *= 1M + cfeEntity.IvaTasaMinima.Value / 100M;

                if (!cfeEntity.IvaTasaBasica.HasValue)
                    throw new BugException();

                ivaTasaBasica *= 1M + cfeEntity.IvaTasaBasica.Value / 100M;

                // When net lines include any Exento_en_IVA_Minimo_5 amount, the overall total
                // check is skipped.
                if (ivaMinimo != decimal.Zero)
                    cumpleMontosVentaTasaMinima = false;
            }

            if (cumpleMontosVentaTasaMinima)
            {
                // All category sums are added, rounded to cents and compared with MontoTotal. The
                // check runs only when the entity has a total, and a missing total is never
                // reported.
                importeAplicativo = Math.Round(importesItem + exento + noGrav + impPercibido + ivaEnSusp + ivaTasaBasica + exportacion + ivaMinimo, 2, MidpointRounding.AwayFromZero);
                if (cfeEntity.MontoTotal.HasValue && param.ImporteSeDesvia(cfeEntity.MontoTotal.Value, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en montos totales y suma de totales parciales: {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            // The minimum-rate sum is recomputed from scratch because the earlier copy may have
            // been scaled. Gross lines are brought back to net, for example 110 / 1.10 = 100, so
            // the result can be compared with MontoNetoIvaTasaMinima.
            importesItem = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Gravado___Tasa_Mínima);
            importesItem += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Afectado_IVA_mínima_4, importesItem);

            if (montosBrutos)
            {
                if (!cfeEntity.IvaTasaMinima.HasValue)
                    throw new BugException();

                importesItem /= 1M + cfeEntity.IvaTasaMinima.Value / 100M;
            }

            importeAplicativo = Math.Round(importesItem, 2, MidpointRounding.AwayFromZero);

            if (cfeEntity.MontoNetoIvaTasaMinima.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                if (!cfeEntity.MontoNetoIvaTasaMinima.HasValue || param.ImporteSeDesvia(cfeEntity.MontoNetoIvaTasaMinima.Value, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en gravado (tasa Mínima): {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            // Same gross-to-net handling for the basic rate, compared with MontoNetoIvaTasaBasica.
            // A missing IvaTasaBasica throws only when lines are gross.
            importesItem = SumItemsConIndFacturacion(detalle, Item_Det_FactIndFact.Gravado___Tasa_Básica);
            importesItem += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Afectado_tasa_basica___7, importesItem);

            if (montosBrutos)
            {
                if (!cfeEntity.IvaTasaBasica.HasValue)
                    throw new BugException();

                importesItem /= 1M + cfeEntity.IvaTasaBasica.Value / 100M;
            }

            importeAplicativo = Math.Round(importesItem, 2, MidpointRounding.AwayFromZero);

            if (cfeEntity.MontoNetoIvaTasaBasica.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                if (!cfeEntity.MontoNetoIvaTasaBasica.HasValue || param.ImporteSeDesvia(cfeEntity.MontoNetoIvaTasaBasica.Value, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en gravado (tasa básica): {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            // The stored non-taxed amount is compared with exempt plus the Gravado_IVA_suspenso
            // group, which was collected earlier under the name noGrav.
            importeAplicativo = Math.Round(exento + noGrav, 2, MidpointRounding.AwayFromZero);
            if (cfeEntity.MontoNoGravado.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                if (!cfeEntity.MontoNoGravado.HasValue || param.ImporteSeDesvia(cfeEntity.MontoNoGravado.Value, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en total no gravado: {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            importeAplicativo = Math.Round(exportacion, 2, MidpointRounding.AwayFromZero);
            if (cfeEntity.MontoExportacionYAsimilados.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                var exporta = cfeEntity.MontoExportacionYAsimilados.HasValue ? cfeEntity.MontoExportacionYAsimilados.Value : 0M;
                if (!cfeEntity.MontoExportacionYAsimilados.HasValue || param.ImporteSeDesvia(exporta, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en totales de exportación: {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }


            // Perceived tax and, after it, IVA-suspense amounts follow the same rule as the other
            // category checks: compare when stored, or report when the computed value is
            // significant and nothing is stored.
            importeAplicativo = Math.Round(impPercibido, 2, MidpointRounding.AwayFromZero);
            if (cfeEntity.MontoImpuestoPercibido.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                var monto = cfeEntity.MontoImpuestoPercibido.HasValue ? cfeEntity.MontoImpuestoPercibido.Value : 0M;
                if (!cfeEntity.MontoImpuestoPercibido.HasValue || param.ImporteSeDesvia(monto, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en total de impuesto percibido: {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            importeAplicativo = Math.Round(ivaEnSusp, 2, MidpointRounding.AwayFromZero);
            if (cfeEntity.MontoIvaEnSuspenso.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                if (!cfeEntity.MontoIvaEnSuspenso.HasValue || param.ImporteSeDesvia(cfeEntity.MontoIvaEnSuspenso.Value, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en totales de IVA (gravado en suspenso): {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            // Item arithmetic runs last, so all amount messages are already in the output. When
            // Rechazar is set, a bad line still rejects the document.
            if (ValidarMontosValorYTotalItems(detalle, messages, param))
                if (param.Rechazar)
                    return false;

            return true;
        }

        /// <summary>
        /// Export invoice check. It fails outright on structural or zero-price errors, then
        /// compares non-billable net, the stored total and the stored export amount with the
        /// export-exempt sums, and finally checks item arithmetic.
        /// </summary>
        private static bool Validate(CfeBase cfeEntity, Totales_Fact_Exp totales, Item_Det_Fact_Exp[] detalle, DscRcgGlobalDRG_Item[] dscRcgGlobal, StringBuilder messages, IEnumerable<MediosPagoMedioPago> mediosPago, decimal mntPagar, ParametrosCabezalVsDetalleCfeValidator param)
        {
            var cantItems = 0;
            if (!Int32.TryParse(totales.CantLinDet, out cantItems))
            {
                messages.AppendLine("El CFE no provee valor para la cantidad de líneas de detalle");
                return false;
            }

            if (detalle == null || detalle.Length == 0 || cantItems == 0)
            {
                messages.AppendLine("El CFE no posee lineas de detalle");
                return false;
            }

            if (detalle.Length != cantItems)
            {
                messages.AppendLine(String.Format("La cantidad de líneas de detalle nro. en CAB no coincide con el nro. de detalle en XML: {0}/{1}", cantItems, detalle.Length));
                return false;
            }

            var nroLineaEsperado = 1;
            foreach (var det in detalle)
            {
                int nroLinea;
                if (!Int32.TryParse(det.NroLinDet, out nroLinea))
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE no provee valor de nro. en lista", nroLineaEsperado));
                    return false;
                }

                if (nroLineaEsperado != nroLinea)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE tiene un nro. en lista incorrecto: {1}", nroLineaEsperado, nroLinea));
                    return false;
                }

                // Only Exento___Tasa_Cero lines may have a zero unit price on export invoices.
                if (det.PrecioUnitario == 0M && det.IndFact != Item_Det_Fact_ExpIndFact.Exento___Tasa_Cero)
                {
                    messages.AppendLine(String.Format("El item {0} del detalle CFE utiliza un tipo de facturación que corresponde con gravado, pero el precio unitario es cero", nroLineaEsperado));
                    return false;
                }

                nroLineaEsperado++;
            }

            // Same non-billable calculation as the shared invoice overload: No_facturable minus
            // No_facturable_negativo, each with its global entries, compared even when the stored
            // value is missing.
            var importesItem = SumItemsConIndFacturacion(detalle, Item_Det_Fact_ExpIndFact.No_facturable);
            importesItem += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.No_facturable, importesItem);

            var noFac = SumItemsConIndFacturacion(detalle, Item_Det_Fact_ExpIndFact.No_facturable_negativo);
            noFac += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.No_facturable_negativo, noFac);

            var noFacturable = cfeEntity.MontoNoFacturable.HasValue ? cfeEntity.MontoNoFacturable.Value : 0M;
            var importeAplicativo = Math.Round(importesItem - noFac, 2, MidpointRounding.AwayFromZero);
            if (param.ImporteSeDesvia(noFacturable, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los montos gravados ({1}-{2}) menos no facturable declarado {0} difieren en más que un centesimo: {3}", noFacturable, importesItem, noFac, param));
                if (param.Rechazar)
                    return false;
            }

            var exportacion = SumItemsConIndFacturacion(detalle, Item_Det_Fact_ExpIndFact.Exento_en_Exportacion);
            exportacion += Sumatoria_DRG(dscRcgGlobal, DscRcgGlobalDRG_ItemIndFactDR.Exento_por_exportacion___10, exportacion);

            importeAplicativo = Math.Round(exportacion, 2, MidpointRounding.AwayFromZero);

            // MontoTotal is compared with the export-exempt sum alone; lines with other indicators
            // are not part of this figure. The check runs only when the entity has a total.
            if (cfeEntity.MontoTotal.HasValue && param.ImporteSeDesvia(cfeEntity.MontoTotal.Value, importeAplicativo))
            {
                messages.AppendLine(String.Format("Los datos del detalle difieren en total: {0}", param));
                if (param.Rechazar)
                    return false;
            }

            importeAplicativo = Math.Round(exportacion, 2, MidpointRounding.AwayFromZero);

            if (cfeEntity.MontoExportacionYAsimilados.HasValue || param.ImporteCalculadoMayorDesviacion(importeAplicativo))
            {
                var exporta = cfeEntity.MontoExportacionYAsimilados.HasValue ? cfeEntity.MontoExportacionYAsimilados.Value : 0M;
                if (!cfeEntity.MontoExportacionYAsimilados.HasValue || param.ImporteSeDesvia(exporta, importeAplicativo))
                {
                    messages.AppendLine(String.Format("Los datos del detalle difieren en totales de exportación: {0}", param));
                    if (param.Rechazar)
                        return false;
                }
            }

            // A true result means at least one line failed its arithmetic; rejection still depends
            // on Rechazar.
            if (ValidarMontosValorYTotalItems(detalle, messages, param))
                if (param.Rechazar)
                    return false;

            return true;
        }
    }
}
