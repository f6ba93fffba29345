/*
 * Builds a homologation test document from a case identifier. LlenarCasoPrueba compares the string
 * against a fixed series of case constants and, on the first match, gets a new
 * Cylarix.LibUcfe.Xml.CFE from a builder chosen for that document family. It may then override a
 * few header fields directly and runs one or two case-specific fill methods on that same object.
 * The third-party account (Cuenta Ajena) branches also call an adjustment step with the company
 * once filling is done. Each branch returns at once, so only one recipe runs per call, and an
 * identifier that matches no constant ends in a BugException.
 */
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Entities;
using Trx.Exceptions;

using log4net;
using System.Data.SqlClient;
using Trx.Messaging;
using System.Resources;
using System.ServiceModel;
using System.Security.Cryptography;
using System.ServiceModel.Web;
using System.Xml;

namespace BelreVex.Cfe.Common.Homologacion
{
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// Matching uses string ==, which is ordinal and case-sensitive, and the first equal
        /// constant wins, so if two constants shared a value the later branch could never be
        /// reached. A null casoPrueba equals no non-null constant and falls through to the
        /// exception. emp goes only to the builders and to the AdjuntarAjustes calls; the fill
        /// methods receive just the cfe. filiales is read only by the CasoEFactura1 branch.
        /// </summary>
        internal static Cylarix.LibUcfe.Xml.CFE LlenarCasoPrueba(Empresa emp, string casoPrueba, bool filiales = false)
        {
            // Each branch assigns this from a builder before touching any field, so every fill
            // method works on a document created during this call.
            Cylarix.LibUcfe.Xml.CFE cfe;

            #region Comprobante ETicket
            // The eTicket cases each pair the same builder with a different single fill method;
            // only case 2 adds a header override.
            if (casoPrueba == CasoETicket1)
            {
                cfe = CrearCfe(emp);
                LlenarCasoPruebaETck1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoETicket2)
            {
                cfe = CrearCfe(emp);
                // The payment form is set after the builder and before the fill method, which
                // therefore sees n1. If the fill method assigns FmaPago itself, its value replaces
                // this one. This line also requires CrearCfe to leave ETck non-null; otherwise it
                // throws a NullReferenceException.
                cfe.ETck.Encabezado.IdDoc.FmaPago = IdDoc_Tck_FmaPago.n1;
                LlenarCasoPruebaETck5(cfe);
                return cfe;
            }

            if (casoPrueba == CasoETicket3)
            {
                cfe = CrearCfe(emp);
                LlenarCasoPruebaETck7(cfe);
                return cfe;
            }

            if (casoPrueba == CasoETicket4)
            {
                cfe = CrearCfe(emp);
                LlenarCasoPruebaETck13(cfe);
                return cfe;
            }

            #endregion

            #region Comprobante Nota de Credito Electrónico de eTicket a eTicket
            // The credit-note cases run two fill methods in sequence on one object. Where both set
            // the same field, the second call's value is the one kept, so swapping the calls can
            // change the resulting document.
            if (casoPrueba == CasoNcETicket1)
            {
                cfe = CrearCfeNotaCredito(emp);
                cfe.ETck.Encabezado.IdDoc.FmaPago = IdDoc_Tck_FmaPago.n1;
                // This runs before LlenarCasoPruebaNotaCreditoETck1, even though its number is
                // higher; keep the order when editing.
                LlenarCasoPruebaNotaCreditoETck6(cfe);
                LlenarCasoPruebaNotaCreditoETck1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoNcETicket2)
            {
                cfe = CrearCfeNotaCredito(emp);
                // Here too the higher-numbered fill runs first (9 before 8). The same
                // last-writer-wins rule applies to any field both calls set.
                LlenarCasoPruebaNotaCreditoETck9(cfe);
                LlenarCasoPruebaNotaCreditoETck8(cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Credito Electrónico de eTicket a eTicket

            #region Comprobante Nota de Débito electrónico de eTicket a eTicket

            // The debit-note cases follow the credit-note pattern, with a dedicated builder and
            // two fill calls whose order decides overlapping fields.
            if (casoPrueba == CasoNdETicket1)
            {
                cfe = CrearCfeNotaDebito(emp);
                LlenarCasoPruebaNotaDebitoETicket1(cfe);
                LlenarCasoPruebaNotaDebitoETicket4(cfe);
                return cfe;
            }

            if (casoPrueba == CasoNdETicket2)
            {
                cfe = CrearCfeNotaDebito(emp);
                LlenarCasoPruebaNotaDebitoETicket2(cfe);
                LlenarCasoPruebaNotaDebitoETicket5(cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Débito electrónico de eTicket a eTicket

            #region Consumo Individual ETicket
            // The individual-consumption cases use their own builder and a single fill method,
            // with no header overrides.
            if (casoPrueba == CasoETicketCon)
            {
                cfe = CrearConsumo(emp);
                LlenarCasoPruebaEConsumo1(cfe);
                return cfe;
            }
            #endregion

            #region Comprobante EFactura
            if (casoPrueba == CasoEFactura1)
            {
                // This is the only branch that forwards the caller's filiales flag; the other
                // EFactura branches hard-code false.
                cfe = CrearCfeEFactura(emp, filiales);
                LlenarCasoPruebaEFact1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFactura2)
            {
                // Passing false here fixes the builder's behaviour for this case, whatever the
                // caller asked for.
                cfe = CrearCfeEFactura(emp, false);
                // The payment form goes on the EFact header, not ETck, so the builder must
                // populate EFact for this assignment to succeed.
                cfe.EFact.Encabezado.IdDoc.FmaPago = IdDoc_Fact_FmaPago.n1;
                LlenarCasoPruebaEFact8(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFactura3)
            {
                cfe = CrearCfeEFactura(emp, false);
                LlenarCasoPruebaEFactRetRet(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFactura4)
            {
                cfe = CrearCfeEFactura(emp, false);
                LlenarCasoPruebaEFactComPse(cfe);
                return cfe;
            }

            #endregion

            #region Comprobante Nota de Credito Electrónico EFactura a EFactura
            // As with the eTicket credit notes, the payment form is fixed before two fill calls,
            // and the second fill call (EFact1) may overwrite fields set by the first.
            if (casoPrueba == CasoNcEFactura1)
            {
                cfe = CrearCfeNotaCreditoEFactura(emp);
                cfe.EFact.Encabezado.IdDoc.FmaPago = IdDoc_Fact_FmaPago.n1;
                LlenarCasoPruebaNotaCreditoEFact8(cfe);
                LlenarCasoPruebaNotaCreditoEFact1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoNcEFactura2)
            {
                cfe = CrearCfeNotaCreditoEFactura(emp);
                // EFact13 runs before EFact11, so where both set the same field, EFact11 prevails.
                LlenarCasoPruebaNotaCreditoEFact13(cfe);
                LlenarCasoPruebaNotaCreditoEFact11(cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Credito Electrónico EFactura a EFactura

            #region Comprobante Nota de Débito electrónico de EFactura a EFactura

            // In the first debit case the fills run in ascending order (1 then 8), and in the
            // second in 10 then 13. In each case the later call decides any shared field.
            if (casoPrueba == CasoNdEFactura1)
            {
                cfe = CrearCfeNotaDebitoEFactura(emp);
                LlenarCasoPruebaNotaDebitoEFactura1(cfe);
                LlenarCasoPruebaNotaDebitoEFactura8(cfe);
                return cfe;
            }

            if (casoPrueba == CasoNdEFactura2)
            {
                cfe = CrearCfeNotaDebitoEFactura(emp);
                LlenarCasoPruebaNotaDebitoEFactura10(cfe);
                LlenarCasoPruebaNotaDebitoEFactura13(cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Débito electrónico de EFactura a EFactura

            #region Consumo Individual EFactura
            if (casoPrueba == CasoEFacturaCon)
            {
                // This branch uses a dedicated consumption builder and no header override.
                cfe = CrearConsumoEFactura(emp);
                LlenarCasoPruebaEConsumo5(cfe);
                return cfe;
            }
            #endregion

            #region Comprobante ERemito
            // The first two remittance cases share CrearCfeERemito, and cases 3 and 4 switch to
            // CrearCfeERemitoAccPer. Within each pair, only the fill method differs.
            if (casoPrueba == CasoERemito1)
            {
                cfe = CrearCfeERemito(emp);
                LlenarCasoPruebaERem1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoERemito2)
            {
                cfe = CrearCfeERemito(emp);
                LlenarCasoPruebaERemCad4(cfe);
                return cfe;
            }

            if (casoPrueba == CasoERemito3)
            {
                // This builder differs from the one used for cases 1 and 2, so any header these
                // cases depend on comes from CrearCfeERemitoAccPer.
                cfe = CrearCfeERemitoAccPer(emp);
                LlenarCasoPruebaERemAccPer1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoERemito4)
            {
                cfe = CrearCfeERemitoAccPer(emp);
                LlenarCasoPruebaERemAccPer2(cfe);
                return cfe;
            }

            #endregion

            #region Consumo Individual ERemito
            if (casoPrueba == CasoERemitoCon)
            {
                cfe = CrearConsumoERemito(emp);
                LlenarCasoPruebaEConsumo6(cfe);
                return cfe;
            }
            #endregion
            #region Comprobante EResguardo
            // Cases 1 to 3 share CrearCfeEResguardo and differ only in the fill method. Case 4
            // uses a separate builder together with a matching fill.
            if (casoPrueba == CasoEResguardo1)
            {
                cfe = CrearCfeEResguardo(emp);
                LlenarCasoPruebaERetRet(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEResguardo2)
            {
                cfe = CrearCfeEResguardo(emp);
                LlenarCasoPruebaERetRetFP(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEResguardo3)
            {
                cfe = CrearCfeEResguardo(emp);
                LlenarCasoPruebaERetItem(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEResguardo4)
            {
                // Changing this builder back to CrearCfeEResguardo would give
                // LlenarCasoPruebaERetRet2 a document built by the other recipe.
                cfe = CrearCfeEResguardoRet2(emp);
                LlenarCasoPruebaERetRet2(cfe);
                return cfe;
            }

            #endregion

            #region Consumo Individual EResguardo
            if (casoPrueba == CasoEResguardoCon)
            {
                cfe = CrearConsumoEResguardo(emp);
                LlenarCasoPruebaEConsumo7(cfe);
                return cfe;
            }
            #endregion
            #region Comprobante Factura de Exportación
            // The export-invoice cases write header fields on EFact_Exp. They therefore depend on
            // CrearCfeFacExp populating that member rather than ETck or EFact.
            if (casoPrueba == CasoEFacturaExp1)
            {
                cfe = CrearCfeFacExp(emp);
                LlenarCasoPruebaEFacturaExp1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFacturaExp2)
            {
                cfe = CrearCfeFacExp(emp);
                // Payment form and transport route are both set before the two fills, so
                // LlenarCasoPruebaEFacturaExp4 and LlenarCasoPruebaEFacturaExp7 see these values
                // unless they assign the fields themselves.
                cfe.EFact_Exp.Encabezado.IdDoc.FmaPago = IdDoc_Fact_Exp_FmaPago.n1;
                cfe.EFact_Exp.Encabezado.IdDoc.ViaTransp = ViaTranspType.n1;
                LlenarCasoPruebaEFacturaExp4(cfe);
                LlenarCasoPruebaEFacturaExp7(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFacturaExp3)
            {
                cfe = CrearCfeFacExp(emp);
                // This case takes the enum member n2 for the route, where case 2 uses n1. Only the
                // fill method and this value set the two cases apart.
                cfe.EFact_Exp.Encabezado.IdDoc.ViaTransp = ViaTranspType.n2;
                LlenarCasoPruebaEFacturaExpVetPer(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFacturaExp4)
            {
                cfe = CrearCfeFacExp(emp);
                // Two fills, with LlenarCasoPruebaEFacturaExpComPer running last, so its values
                // stand wherever the two overlap.
                LlenarCasoPruebaEFacturaExpCom(cfe);
                LlenarCasoPruebaEFacturaExpComPer(cfe);
                return cfe;
            }



            #endregion

            #region Comprobante Nota de Credito Electrónico Factura de Exportación a Factura de Exportación
            if (casoPrueba == CasoNcEFacturaExp1)
            {
                cfe = CrearCfeNotaCreditoExp(emp);
                // Sale mode is fixed before filling in both export credit-note cases. Case 2 also
                // sets the transport route to n3.
                cfe.EFact_Exp.Encabezado.IdDoc.ModVenta = ModVentaType.n1;
                LlenarCasoPruebaNotaCreditoEFacturaExp1(cfe);
                LlenarCasoPruebaNotaCreditoEFacturaExp2(cfe);
                return cfe;
            }

            if (casoPrueba == CasoNcEFacturaExp2)
            {
                cfe = CrearCfeNotaCreditoExp(emp);
                cfe.EFact_Exp.Encabezado.IdDoc.ViaTransp = ViaTranspType.n3;
                cfe.EFact_Exp.Encabezado.IdDoc.ModVenta = ModVentaType.n1;
                // Fill order here is 6 then 7; the later call decides any shared field.
                LlenarCasoPruebaNotaCreditoEFacturaExp6(cfe);
                LlenarCasoPruebaNotaCreditoEFacturaExp7(cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Credito Electrónico Factura de Exportación a Factura de Exportación

            #region Comprobante Nota de Débito electrónico de Factura de Exportación a Factura de Exportación

            // Both export debit-note cases set ModVenta to n1 before their two fills. Apart from
            // that, they differ only in which pair of fill methods runs.
            if (casoPrueba == CasoNdEFacturaExp1)
            {
                cfe = CrearCfeNotaDebitoExp(emp);
                cfe.EFact_Exp.Encabezado.IdDoc.ModVenta = ModVentaType.n1;
                LlenarCasoPruebaNotaDebitoEFacturaExp1(cfe);
                LlenarCasoPruebaNotaDebitoEFacturaExp3(cfe);
                return cfe;
            }

            if (casoPrueba == CasoNdEFacturaExp2)
            {
                cfe = CrearCfeNotaDebitoExp(emp);
                cfe.EFact_Exp.Encabezado.IdDoc.ModVenta = ModVentaType.n1;
                LlenarCasoPruebaNotaDebitoEFacturaExp6(cfe);
                LlenarCasoPruebaNotaDebitoEFacturaExp8(cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Débito electrónico de Factura de Exportación a Factura de Exportación

            #region Consumo Individual Factura de Exportación
            if (casoPrueba == CasoEFacturaExpCon)
            {
                // This is the only consumption branch whose builder name starts with
                // ConsumoIndividual instead of Crear; it is still expected to leave
                // EFact_Exp-compatible data for LlenarCasoPruebaEConsumo8.
                cfe = ConsumoIndividualEFacturaExp(emp);
                LlenarCasoPruebaEConsumo8(cfe);
                return cfe;
            }
            #endregion

            #region Comprobante ERemitoExp
            if (casoPrueba == CasoERemitoExp1)
            {
                cfe = CrearCfeRemitoExp(emp);
                // The export-remittance header lives on ERem_Exp, so CrearCfeRemitoExp must
                // populate that member for this assignment to succeed.
                cfe.ERem_Exp.Encabezado.IdDoc.ViaTransp = ViaTranspType.n1;
                LlenarCasoPruebaERemitoExp4(cfe);
                return cfe;
            }

            if (casoPrueba == CasoERemitoExp2)
            {
                cfe = CrearCfeRemitoExp(emp);
                LlenarCasoPruebaERemitoExp5(cfe);
                return cfe;
            }

            if (casoPrueba == CasoERemitoExp3)
            {
                cfe = CrearCfeRemitoExp(emp);
                // Cases 3 and 4 set the same sale clause (Item2) and sale mode (n2) and differ
                // only in the fill method that follows.
                cfe.ERem_Exp.Encabezado.IdDoc.ClauVenta = ClauVentaType.Item2;
                cfe.ERem_Exp.Encabezado.IdDoc.ModVenta = ModVentaType.n2;
                LlenarCasoPruebaERemitoExpComPerCom(cfe);
                return cfe;
            }

            if (casoPrueba == CasoERemitoExp4)
            {
                cfe = CrearCfeRemitoExp(emp);
                cfe.ERem_Exp.Encabezado.IdDoc.ClauVenta = ClauVentaType.Item2;
                cfe.ERem_Exp.Encabezado.IdDoc.ModVenta = ModVentaType.n2;
                LlenarCasoPruebaERemitoExpComPerAyB(cfe);
                return cfe;
            }

            #endregion

            #region Consumo Individual ERemitoExp
            if (casoPrueba == CasoERemitoExpCon)
            {
                // Uses its own consumption builder with a single fill, like the other Consumo
                // branches.
                cfe = ConsumoIndividualERemitoExp(emp);
                LlenarCasoPruebaEConsumo9(cfe);
                return cfe;
            }
            #endregion

            #region Comprobante ETicket Cta Aj
            // Every Cuenta Ajena eTicket branch ends with AdjuntarAjustesETicketCtaAj(emp, cfe)
            // after all fills. The adjustment therefore always sees the fully filled document, and
            // moving it earlier would let later fill calls overwrite whatever it sets.
            if (casoPrueba == CasoETicketCtaAj1)
            {
                cfe = CrearCfeCtaAj(emp);
                LlenarCasoPruebaETckCtaAj1(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoETicketCtaAj2)
            {
                cfe = CrearCfeCtaAj(emp);
                // This mirrors CasoETicket2: the payment form is set before the fill, but with the
                // Cuenta Ajena builder.
                cfe.ETck.Encabezado.IdDoc.FmaPago = IdDoc_Tck_FmaPago.n1;
                LlenarCasoPruebaETckCtaAj5(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoETicketCtaAj3)
            {
                cfe = CrearCfeCtaAj(emp);
                LlenarCasoPruebaETckCtaAj7(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoETicketCtaAj4)
            {
                cfe = CrearCfeCtaAj(emp);
                LlenarCasoPruebaETckCtaAj13(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            #endregion

            #region Comprobante Nota de Credito Electrónico de eTicket a eTicket Cuenta Ajena
            if (casoPrueba == CasoNcETicketCtaAj1)
            {
                // This mirrors the plain eTicket credit-note case 1, then adds the adjustment
                // step. Fill order is 6 then 1, then the adjustment.
                cfe = CrearCfeCtaAjNotaCredito(emp);
                cfe.ETck.Encabezado.IdDoc.FmaPago = IdDoc_Tck_FmaPago.n1;
                LlenarCasoPruebaNotaCreditoETckCtaAj6(cfe);
                LlenarCasoPruebaNotaCreditoETckCtaAj1(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoNcETicketCtaAj2)
            {
                cfe = CrearCfeCtaAjNotaCredito(emp);
                // Fill order is 9 then 8, then the adjustment, matching the plain credit-note case
                // 2.
                LlenarCasoPruebaNotaCreditoETckCtaAj9(cfe);
                LlenarCasoPruebaNotaCreditoETckCtaAj8(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Credito Electrónico de eTicket a eTicket Cuenta Ajena

            #region Comprobante Nota de Débito electrónico de eTicket a eTicket Cuenta Ajena

            if (casoPrueba == CasoNdETicketCtaAj1)
            {
                // Debit notes follow the same sequence: builder, two fills in fixed order, then
                // AdjuntarAjustesETicketCtaAj.
                cfe = CrearCfeCtaAjNotaDebito(emp);
                LlenarCasoPruebaNotaDebitoETicketCtaAj1(cfe);
                LlenarCasoPruebaNotaDebitoETicketCtaAj4(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoNdETicketCtaAj2)
            {
                cfe = CrearCfeCtaAjNotaDebito(emp);
                LlenarCasoPruebaNotaDebitoETicketCtaAj2(cfe);
                LlenarCasoPruebaNotaDebitoETicketCtaAj5(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Débito electrónico de eTicket a eTicket Cuenta Ajena

            #region ConsumoIndividual ETicket Cta Aj
            if (casoPrueba == CasoETicketCtaAjCon)
            {
                // The Cuenta Ajena consumption case uses its own builder. Like the other branches
                // in this group, it still gets the eTicket adjustment step last.
                cfe = ConsumoIndividualETicketCtaAj(emp);
                LlenarCasoPruebaEConsumoCtaAj1(cfe);
                AdjuntarAjustesETicketCtaAj(emp, cfe);
                return cfe;
            }

            #endregion

            #region Comprobante EFact Cta Aj
            // The EFactura Cuenta Ajena branches call AdjuntarAjustesEFacturaCtaAj instead of the
            // eTicket variant. Each one calls it after its fills.
            if (casoPrueba == CasoEFacturaCtaAj1)
            {
                cfe = CrearCfeEFacturaCtaAj(emp);
                LlenarCasoPruebaEFacturaCtaAj1(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFacturaCtaAj2)
            {
                cfe = CrearCfeEFacturaCtaAj(emp);
                // The payment form is set on EFact before filling, as in CasoEFactura2, but with
                // the Cuenta Ajena builder.
                cfe.EFact.Encabezado.IdDoc.FmaPago = IdDoc_Fact_FmaPago.n1;
                LlenarCasoPruebaEFacturaCtaAj8(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFacturaCtaAj3)
            {
                cfe = CrearCfeEFacturaCtaAj(emp);
                LlenarCasoPruebaEFacturaCtaAjRetRet(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoEFacturaCtaAj4)
            {
                cfe = CrearCfeEFacturaCtaAj(emp);
                LlenarCasoPruebaEFacturaCtaAjComPse(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            #endregion

            #region Comprobante Nota de Credito Electrónico EFact a EFact Cuenta Ajena
            if (casoPrueba == CasoNcEFacturaCtaAj1)
            {
                // This mirrors CasoNcEFactura1: payment form, fill 8, fill 1, then the adjustment.
                cfe = CrearCfeEFacturaCtaAjNotaCredito(emp);
                cfe.EFact.Encabezado.IdDoc.FmaPago = IdDoc_Fact_FmaPago.n1;
                LlenarCasoPruebaNotaCreditoEFacturaCtaAj8(cfe);
                LlenarCasoPruebaNotaCreditoEFacturaCtaAj1(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoNcEFacturaCtaAj2)
            {
                cfe = CrearCfeEFacturaCtaAjNotaCredito(emp);
                // Fill order is 13 then 11, followed by the adjustment, as in CasoNcEFactura2 plus
                // the final step.
                LlenarCasoPruebaNotaCreditoEFacturaCtaAj13(cfe);
                LlenarCasoPruebaNotaCreditoEFacturaCtaAj11(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Credito Electrónico EFact a EFact Cuenta Ajena

            #region Comprobante Nota de Débito electrónico de EFact a EFact Cuenta Ajena
            if (casoPrueba == CasoNdEFacturaCtaAj1)
            {
                // The debit-note pair uses 1 then 8 and 11 then 13. In both,
                // AdjuntarAjustesEFacturaCtaAj runs after the second fill.
                cfe = CrearCfeEFacturaCtaAjNotaDebito(emp);
                LlenarCasoPruebaNotaDebitoEFacturaCtaAj1(cfe);
                LlenarCasoPruebaNotaDebitoEFacturaCtaAj8(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            if (casoPrueba == CasoNdEFacturaCtaAj2)
            {
                cfe = CrearCfeEFacturaCtaAjNotaDebito(emp);
                LlenarCasoPruebaNotaDebitoEFacturaCtaAj11(cfe);
                LlenarCasoPruebaNotaDebitoEFacturaCtaAj13(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            #endregion Comprobante Nota de Débito electrónico de EFact a EFact Cuenta Ajena

            #region ConsumoIndividual EFact Cta Aj
            if (casoPrueba == CasoEFacturaCtaAjCon)
            {
                // The consumption case for this group also finishes with the EFactura adjustment
                // step.
                cfe = ConsumoIndividualEFacturaCtaAj(emp);
                LlenarCasoPruebaEConsumoCtaAj5(cfe);
                AdjuntarAjustesEFacturaCtaAj(emp, cfe);
                return cfe;
            }

            #endregion

            #region EBoleta de Compra
            // Cases 1, 2 and 4 share CrearCfeEBoletaCompra, and case 3 uses
            // CrearCfeEBoletaCompraExtAus. None of these branches sets a header field directly.
            if (casoPrueba == CasoEBoletaCompra1)
            {
                cfe = CrearCfeEBoletaCompra(emp);
                LlenarCasoPruebaEBC1(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEBoletaCompra2)
            {
                cfe = CrearCfeEBoletaCompra(emp);
                LlenarCasoPruebaEBCCap(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEBoletaCompra3)
            {
                // Only this purchase-receipt case uses the ExtAus builder; its fill method is
                // paired with it.
                cfe = CrearCfeEBoletaCompraExtAus(emp);
                LlenarCasoPruebaEBCExtAus(cfe);
                return cfe;
            }

            if (casoPrueba == CasoEBoletaCompra4)
            {
                cfe = CrearCfeEBoletaCompra(emp);
                LlenarCasoPruebaEBCSreRetPerc(cfe);
                return cfe;
            }

            #endregion EBoleta de Compra

            #region Comprobante Nota de Credito Electrónico EBoletaCompra a EBoletaCompra
            if (casoPrueba == CasoNcEBoletaCompra1)
            {
                cfe = CrearCfeEBoletaCompraExtAus(emp);
                // The credit and debit notes for purchase receipts reuse the purchase-receipt
                // builders. They then replace TipoCFE with n152 here and n153 below, so the
                // document type is decided by this assignment and not by the builder.
                cfe.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n152;
                LlenarCasoPruebaNCEBC1(cfe);
                // The second argument is passed as given to the reference-filling method. It
                // varies by branch (3, 4, 3, 1), so each case hands over its own value.
                LlenarCasoPruebaNCEBCRefDocCFE(cfe, 3);
                return cfe;
            }

            if (casoPrueba == CasoNcEBoletaCompra2)
            {
                cfe = CrearCfeEBoletaCompra(emp);
                cfe.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n152;
                // Same builder as CasoEBoletaCompra2, with the type switched to n152 and a
                // different reference argument (4).
                LlenarCasoPruebaNCEBCCap(cfe);
                LlenarCasoPruebaNCEBCRefDocCFE(cfe, 4);
                return cfe;
            }

            #endregion Comprobante Nota de Credito Electrónico EBoletaCompra a EBoletaCompra

            #region Comprobante Nota de Débito electrónico de EBoletaCompra a EBoletaCompra

            if (casoPrueba == CasoNdEBoletaCompra1)
            {
                cfe = CrearCfeEBoletaCompraExtAus(emp);
                // The debit notes set TipoCFE to n153. They still call
                // LlenarCasoPruebaNCEBCRefDocCFE, the same reference helper the credit notes use.
                cfe.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n153;
                LlenarCasoPruebaNDEBC1(cfe);
                LlenarCasoPruebaNCEBCRefDocCFE(cfe, 3);
                return cfe;
            }

            if (casoPrueba == CasoNdEBoletaCompra2)
            {
                cfe = CrearCfeEBoletaCompra(emp);
                cfe.EBoleta.Encabezado.IdDoc.TipoCFE = IdDoc_Boleta_TipoCFE.n153;
                LlenarCasoPruebaNDEBCCap(cfe);
                // The reference helper runs after the fill method here as in every
                // purchase-receipt note branch, so its assignments win over any overlapping field
                // the fill method set.
                LlenarCasoPruebaNCEBCRefDocCFE(cfe, 1);
                return cfe;
            }

            #endregion Comprobante Nota de Débito electrónico de EBoletaCompra a EBoletaCompra

            #region Consumo Individual EBoletaCompra
            if (casoPrueba == CasoEBoletaCompraCon)
            {
                // Purchase-receipt consumption has its own builder and fill method, with no type
                // override or reference call.
                cfe = ConsumoIndividualEBoletaCompra(emp);
                LlenarCasoPruebaEConsumoEBC1(cfe);
                return cfe;
            }
            #endregion

            // This is reached only when casoPrueba matched none of the constants above, including
            // when it is null. No partially built document is returned.
            throw new BugException();
        }
    }
}
