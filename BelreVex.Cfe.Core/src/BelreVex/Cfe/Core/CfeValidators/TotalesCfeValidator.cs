/*
 * Checks that a CFE entity's VAT rates and totals agree with the system parameters, with the
 * retention and perception lines in its XML, and with each other. Validate first compares the
 * basic and minimum VAT rates, then compares the XML retention lines against the entity's retained
 * and fiscal-credit amounts, then rebuilds a subtotal from the entity's amount fields and checks
 * MontoTotal and then MontoTotalAPagar against it. Every problem is appended to the shared
 * StringBuilder, and parametros.Rechazar decides whether it makes the result false. A retention or
 * MontoTotal deviation ends validation immediately, even when it is not rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.CfeValidators
{
    public class TotalesCfeValidator : ICfeValidator
    {
        /// <summary>
        /// Used by the short Validate overload; callers can replace it through the public setter to
        /// change tolerance and rejection behaviour.
        /// </summary>
        public ParametrosTotalesCfeValidator ParametrosPorDefecto { get; set; }
        /// <summary>
        /// Read only by ObligatorioCopss; Validate fetches the singleton again itself.
        /// </summary>
        private readonly ParametrosManager _parametrosManager = ParametrosManager.GetInstance();

        public TotalesCfeValidator()
        {
            ParametrosPorDefecto = new ParametrosTotalesCfeValidator();
        }

        /// <summary>
        /// Runs the full check with the default parameters and cfeRecibido left false.
        /// </summary>
        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, CFE cfe, string xml, StringBuilder messages)
        {
            return Validate(empresa, sucursal, caja, cfeEntity, cfe, xml, messages, ParametrosPorDefecto);
        }

        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, CFE cfe, string xml, StringBuilder messages, ParametrosTotalesCfeValidator parametros, bool cfeRecibido = false)
        {
            /// Valido que el IVA sea el que está en parámetros
            var parametros0 = ParametrosManager.GetInstance().GetParametros();
            // A null rate on the entity skips the comparison; when Rechazar is off, the message is
            // kept and checking continues.
            if (cfeEntity.IvaTasaBasica != null && parametros0.IvaTasaBasica != cfeEntity.IvaTasaBasica)
            {
                messages.Append("El IVA basico del CFE no coincide con el IVA del sistema " + parametros0.IvaTasaBasica);
                if (parametros.Rechazar)
                    return false;
            }
            if (cfeEntity.IvaTasaMinima != null && parametros0.IvaTasaMinima != cfeEntity.IvaTasaMinima)
            {
                messages.Append("El IVA de interés del CFE no coincide con el IVA del sistema " + parametros0.IvaTasaMinima);
                if (parametros.Rechazar)
                    return false;
            }
            /// Sumo las retenciones y percepciones que vienen en el xml
            var montoRetenciones = 0M;
            // Each as-cast yields null unless Item has that runtime type, so only the matching
            // branch adds amounts; montoRetenciones stays 0 when no lines are present.
            var resg = (cfe?.Item as CFEDefTypeEResg);
            if (resg?.Encabezado?.Totales?.RetencPercep != null && resg.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (var rpv in resg.Encabezado.Totales.RetencPercep)
                    montoRetenciones += rpv.ValRetPerc;
            }
            var eboleta = (cfe?.Item as CFEDefTypeEBoleta);
            if (eboleta?.Encabezado?.Totales?.RetencPercep != null && eboleta.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (var rpv in eboleta.Encabezado.Totales.RetencPercep)
                {
                    // For e-boletas, lines whose CodRet starts with "111" are left out of the XML
                    // sum, while the other document types add every line.
                    if (!rpv.CodRet.StartsWith("111"))
                        montoRetenciones += rpv.ValRetPerc;
                }
            }
            var etck = (cfe?.Item as CFEDefTypeETck);
            if (etck?.Encabezado?.Totales?.RetencPercep != null && etck.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (var rpv in etck.Encabezado.Totales.RetencPercep)
                    montoRetenciones += rpv.ValRetPerc;
            }
            var efact = (cfe?.Item as CFEDefTypeEFact);
            if (efact?.Encabezado?.Totales?.RetencPercep != null && efact.Encabezado.Totales.RetencPercep.Length > 0)
            {
                foreach (var rpv in efact.Encabezado.Totales.RetencPercep)
                    montoRetenciones += rpv.ValRetPerc;
            }
            /// Calculo las retenciones y percepciones que vienen en la entidado
            var importeRetenciones = 0M;
            // The entity side is retained plus fiscal credits, with a null field counting as zero.
            if (cfeEntity.TotalMontoRetenido != null)
                importeRetenciones += cfeEntity.TotalMontoRetenido.Value;
            if (cfeEntity.TotalCreditosFiscales != null)
                importeRetenciones += cfeEntity.TotalCreditosFiscales.Value;

            /// Creo si hay una diferencia entre ambas la anoto
            var montoRetencionesRedondeado = Math.Round(montoRetenciones, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(importeRetenciones, montoRetencionesRedondeado))
            {
                // The parameter object is formatted into the message through its ToString, and
                // this branch returns whatever Rechazar says, so the total checks below never run.
                messages.AppendLine(string.Format("Monto Total Retenciones del CFE ({0})", parametros));
                if (parametros.Rechazar)
                    return false;
                else
                    return true;
            }
            /// Si es RESG ya se chequeo en RetencionesYPercepcionesValidator
            if (resg != null)
                return true;
            /// Sumo los montos de los distintos tipos de IVA y otros
            var subtotal = 0M;
            // hasIvaAmounts becomes true if any summed field is non-zero; null fields add nothing
            // and leave the flag unchanged. Example: MontoNetoIvaTasaBasica 100,
            // TotalIvaTasaBasica 22 and MontoNoGravado 5 give a subtotal of 127.
            var hasIvaAmounts = false;

            if (cfeEntity.MontoNoGravado != null)
            {
                hasIvaAmounts = (cfeEntity.MontoNoGravado.Value != 0);
                subtotal += cfeEntity.MontoNoGravado.Value;
            }
            if (cfeEntity.MontoExportacionYAsimilados != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.MontoExportacionYAsimilados.Value != 0);
                subtotal += cfeEntity.MontoExportacionYAsimilados.Value;
            }
            if (cfeEntity.MontoImpuestoPercibido != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.MontoImpuestoPercibido.Value != 0);
                subtotal += cfeEntity.MontoImpuestoPercibido.Value;
            }
            if (cfeEntity.MontoIvaEnSuspenso != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.MontoIvaEnSuspenso.Value != 0);
                subtotal += cfeEntity.MontoIvaEnSuspenso.Value;
            }
            if (cfeEntity.MontoNetoIvaTasaMinima != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.MontoNetoIvaTasaMinima.Value != 0);
                subtotal += cfeEntity.MontoNetoIvaTasaMinima.Value;
            }
            if (cfeEntity.MontoNetoIvaTasaBasica != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.MontoNetoIvaTasaBasica.Value != 0);
                subtotal += cfeEntity.MontoNetoIvaTasaBasica.Value;
            }
            if (cfeEntity.MontoNetoIvaOtraTasa != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.MontoNetoIvaOtraTasa.Value != 0);
                subtotal += cfeEntity.MontoNetoIvaOtraTasa.Value;
            }
            if (cfeEntity.TotalIvaTasaMinima != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.TotalIvaTasaMinima.Value != 0);
                subtotal += cfeEntity.TotalIvaTasaMinima.Value;
            }
            if (cfeEntity.TotalIvaTasaBasica != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.TotalIvaTasaBasica.Value != 0);
                subtotal += cfeEntity.TotalIvaTasaBasica.Value;
            }
            if (cfeEntity.TotalIvaOtraTasa != null)
            {
                hasIvaAmounts = hasIvaAmounts || (cfeEntity.TotalIvaOtraTasa.Value != 0);
                subtotal += cfeEntity.TotalIvaOtraTasa.Value;
            }
            /// Verifico que el MontoTotal del CFE sea igual a la cuenta anterior
            if (cfeEntity.MontoTotal == null)
            {
                // A missing MontoTotal fails only when some amount is non-zero and Rechazar is
                // set; otherwise the CFE passes with no further checks.
                if (hasIvaAmounts)
                {
                    messages.Append("El CFE tiene informados importes en IVA pero no tiene informado el monto total");
                    if (parametros.Rechazar)
                        return false;
                }
                return true;
            }
            // The declared MontoTotal must match the rebuilt subtotal within the parameter
            // tolerance; as with retentions, a deviation returns right away.
            if (parametros.ImporteSeDesvia(cfeEntity.MontoTotal.Value, subtotal))
            {
                messages.Append(string.Format("El monto total del CFE ({0})", parametros));
                if (parametros.Rechazar)
                    return false;
                else
                    return true;
            }

            if (cfeEntity.MontoTotalAPagar == null)
            {
                if (hasIvaAmounts)
                {
                    // Items of type CFEDefTypeERem_Exp may omit MontoTotalAPagar even when they
                    // carry amounts.
                    var eremexp = (cfe?.Item as CFEDefTypeERem_Exp);
                    if (eremexp == null)
                    {
                        messages.Append("El CFE tiene informados importes en IVA pero no tiene informado el monto total a pagar");
                        if (parametros.Rechazar)
                            return false;
                    }
                }
                return true;
            }

            // The amount to pay starts from the subtotal already matched against MontoTotal and
            // adds the non-billable amount.
            var montoTotalAPagar = subtotal;
            /// Cálculo lo que es a pagar sumándole los montos no facturables
            if (cfeEntity.MontoNoFacturable != null)
                montoTotalAPagar += cfeEntity.MontoNoFacturable.Value;
            /// Si son boletas en las que el total incluye las que son retenciones las tengo que restar
            if (cfeEntity.TotalMontoRetenido != null)
            {
                // The retained amount is subtracted only for an e-boleta whose MntBruto is
                // specified and equal to Item1; every other case adds it. Example: subtotal 127,
                // non-billable 3, retained 10 gives 140, or 120 for such a boleta.
                if (eboleta?.Encabezado?.IdDoc != null && eboleta.Encabezado.IdDoc.MntBrutoSpecified && eboleta.Encabezado.IdDoc.MntBruto == IdDoc_BoletaMntBruto.Item1)
                    montoTotalAPagar -= cfeEntity.TotalMontoRetenido.Value;
                else
                    montoTotalAPagar += cfeEntity.TotalMontoRetenido.Value;
            }

            // A computed amount of zero or less with a declared amount of exactly zero passes, for
            // example when subtracted retentions exceed the subtotal.
            if (montoTotalAPagar <= 0 && cfeEntity.MontoTotalAPagar.Value == 0)
                return true;

            /// Verifico que el total a pagar del CFE sea igual a la cuenta anterior
            if (parametros.ImporteSeDesvia(cfeEntity.MontoTotalAPagar.Value, montoTotalAPagar))
            {
                // This deviation does not return early, so when Rechazar is off it falls through
                // to the final true.
                messages.Append(string.Format("El monto total a pagar del CFE ({0})", parametros));
                if (parametros.Rechazar)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Converts MontoTotalAPagar, with null read as 0, to pesos and then to UI units, and
        /// reports whether it exceeds MontoEnUiParaMediosPago. Example: 2000 at exchange rate 40
        /// gives 80000 pesos, and a UI value of 5 gives 16000 UI.
        /// </summary>
        private bool ObligatorioCopss(CfeBase cfeEntity, ValorUi valorUi)
        {
            var montoEnPesos = cfeEntity.MontoTotalAPagar.GetValueOrDefault();
            // A null TipoMoneda is treated like UYU, so no conversion is applied.
            if (cfeEntity.TipoMoneda != null && cfeEntity.TipoMoneda != "UYU")
            {
                // A foreign currency without an exchange rate cannot be converted and is treated
                // as over the threshold.
                if (!cfeEntity.TipoCambio.HasValue)
                    return true;
                montoEnPesos *= cfeEntity.TipoCambio.Value;
            }
            // A UI value of zero gives 0 UI instead of dividing by zero, so the result is false
            // unless the threshold is negative.
            var montoEnUi = valorUi.Valor == 0 ? 0 : montoEnPesos / valorUi.Valor;
            return montoEnUi > _parametrosManager.GetParametros().MontoEnUiParaMediosPago;
        }
    }
}
