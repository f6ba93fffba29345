/*
 * Builds a supplier receipt (ReciboProveedor) for a received CFE and spreads its total over the
 * documents the CFE references. The loop over references shares four running values. montoCfe is
 * the part of the total not yet applied. montoAImputarAEstadoCuenta accumulates what is owed on
 * older references. arrReferencias can grow while it is being walked. Two movement lists are
 * gathered from a receipt that is being corrected. Each qualifying reference either gets a
 * movement on the receipt, adjusts an earlier receipt through dalServices, or adds to the balance
 * amount. After the loop, that balance amount is settled against the supplier's opening-balance
 * movements. The gathered lists then go to ProcesarEjecucionSaldoFavorCorreccion, and any
 * corrected receipt is linked back.
 */
#region Headers

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Newtonsoft.Json;
using Polly;
using Polly.Fallback;
using Cylarix.LibUcfe;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

using BelreVex.Cfe.Core.Services.Wcf;


using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;

using Ent = BelreVex.Cfe.Common.Entities;
using DgiTypes = BelreVex.Cfe.Common.Xml.Types;



using Ionic.Zip;

// Consultas DGI







#endregion

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Lógica del servicio para la gestión de las piezas
    /// de información del negocio.
    /// </summary>
    public partial class EntityServices : BaseServices, IEntityServices
    {
        #region Private methods
        /// <summary>
        /// Returns an unsaved-looking receipt whose Referencias holds the
        /// MovimientoPorComprobanteProv entries produced below. compRelacionada.MontoTotalAPagar
        /// must have a value, or the initializer throws InvalidOperationException. compRelacionada
        /// must also be a CfeRecibido once any reference qualifies, because of the cast in the
        /// lookup below. informacionProveedorErp supplies the supplier id, company and document
        /// used to match references.
        /// </summary>
        private Ent.ReciboProveedor CreateReciboProveedor(ITransactionDescriptor trxDesc, DgiTypes.CFE cfe, Ent.CfeBase compRelacionada, Cliente informacionProveedorErp, DateTime fechaOperacion)
        {
            // Callers that already hold the parsed CFE pass it in. Otherwise it is rebuilt from
            // the XML stored on compRelacionada.
            if (cfe == null)
            {
                var serializer = new XmlSerializer(typeof(DgiTypes.CFE));
                cfe = (DgiTypes.CFE)
                    Deserializar(compRelacionada.Xml, serializer);
            }
            // Monto is the full CFE total, whatever part of it ends up spread over references.
            // Numero stays 0 and IdCfeCobranza ties the receipt to the source CFE.
            Ent.ReciboProveedor comprobante = new Ent.ReciboProveedor()
            {
                IdEmpresa = compRelacionada.IdEmpresa,
                IdProveedor = informacionProveedorErp.Id,
                Numero = 0,
                Monto = compRelacionada.MontoTotalAPagar.Value,
                IdCfeCobranza = compRelacionada.Id,
                Moneda = compRelacionada.TipoMoneda,
                Fecha = compRelacionada.FechaComprobante
            };
            ReferenciaReferencia[] referencias = null;
            MediosPagoMedioPago[] mediosPago = null;
            // Only e-Factura and e-Ticket bodies are read for references. For any other Item type
            // referencias stays null, so the whole distribution block is skipped.
            DgiTypes.CFEDefTypeEFact cfeEFact = cfe.Item as DgiTypes.CFEDefTypeEFact;
            if (cfeEFact != null)
            {
                referencias = cfeEFact.Referencia;
                mediosPago = cfeEFact.MediosPago;
            }
            else
            {
                DgiTypes.CFEDefTypeETck cfeETicket = cfe.Item as DgiTypes.CFEDefTypeETck;
                if (cfeETicket != null)
                {
                    referencias = cfeETicket.Referencia;
                    mediosPago = cfeETicket.MediosPago;
                }
            }

            // Copied into a List because the loop appends the references of corrected CFEs to it.
            List<ReferenciaReferencia> arrReferencias = null;
            List<MovimientoPorComprobanteProv> movsReferenciasCFEOriginal = null;
            List<MovimientoPorComprobanteProv> movsReferenciasCFEEjecutSaldoCuenta = null;

            if (referencias != null)
                arrReferencias = new List<ReferenciaReferencia>(referencias);

            ReciboProveedor reciboCorreccionCreado = null;

            if (arrReferencias != null)
            {
                // montoCfe keeps the sign of the total: positive for a debit, negative for a
                // supplier credit. Each applied movement moves it toward zero.
                Decimal montoCfe = compRelacionada.MontoTotalAPagar.Value;
                Boolean esCreditoProv = compRelacionada.MontoTotalAPagar.Value < 0;
                // Collects the pending amount of references dated on or before fechaOperacion.
                // These get no movement of their own and are settled in one step after the loop.
                Decimal montoAImputarAEstadoCuenta = 0;                

                Int32 ctrRefList = 0;
                // A while loop that re-reads Count is used instead of foreach because AddRange
                // below grows the list mid-walk. That would make foreach throw, and the appended
                // references would be skipped. Here they are processed in the same pass.
                while (ctrRefList < arrReferencias.Count)
                {
                    // Drops the first four characters of the enum member's name and parses the
                    // rest as an int. A member named Item111 gives 111. A non-numeric remainder
                    // throws FormatException.
                    CfeTypes? tpoDocRefClean = arrReferencias[ctrRefList].TpoDocRefSpecified ?
                        (CfeTypes?)Int32.Parse(arrReferencias[ctrRefList].TpoDocRef.ToString().Substring(4)) : null;
                    // A reference qualifies only if it is not flagged global with Item0, its type
                    // is a non-credit-note type that affects the account statement, and both Serie
                    // and NroCFERef are filled in.
                    if ((
                        !arrReferencias[ctrRefList].IndGlobalSpecified || arrReferencias[ctrRefList].IndGlobal != ReferenciaReferenciaIndGlobal.Item0) &&
                            (tpoDocRefClean.HasValue && XmlUtils.EsTipoEstadoCuenta(tpoDocRefClean.Value) && !XmlUtils.EsNotaCredito(tpoDocRefClean.Value) &&
                                !String.IsNullOrEmpty(arrReferencias[ctrRefList].Serie) && !String.IsNullOrEmpty(arrReferencias[ctrRefList].NroCFERef)))
                    {   // Se contemplan facturas y notas de débito, que afectan el saldo de cuenta, que no sean de contado y que tengan referencias completas
                        // NroCFERef goes through int.Parse, so a non-numeric number throws here
                        // rather than skipping the reference.
                        CfeRecibido cfeRecibidoRef = dalServices.GetCfeRecibidoByTipoSerieNumero(trxDesc, compRelacionada.IdEmpresa, ((CfeRecibido)compRelacionada).RucEmisor, tpoDocRefClean.Value, arrReferencias[ctrRefList].Serie, int.Parse(arrReferencias[ctrRefList].NroCFERef), false, false, false);
                        // When the referenced CFE is in another currency, no amount can be applied
                        // across currencies. The link is recorded with Monto 0, and montoCfe is
                        // left untouched.
                        if (cfeRecibidoRef != null && cfeRecibidoRef.TipoMoneda != compRelacionada.TipoMoneda)
                        {
                            MovimientoPorComprobanteProv movRef = new MovimientoPorComprobanteProv();
                            movRef.IdReferencia = compRelacionada.Id;
                            movRef.TipoReferencia = TipoReferencia.ReciboProv;
                            movRef.IdComprobante = cfeRecibidoRef.Id;
                            movRef.TipoReferenciado = TipoReferencia.CfeRecibido;
                            movRef.Monto = 0;
                            if (comprobante.Referencias == null)
                                comprobante.Referencias = new List<MovimientoPorComprobanteProv>();
                            comprobante.Referencias.Add(movRef);
                        }
                        else
                        {
                            // Handles a supplier credit that references a CFE flagged as cobranza.
                            // The receipt created for that CFE is being corrected, so its
                            // movements and references are gathered instead of applying an amount.
                            if (cfeRecibidoRef != null && compRelacionada.MontoTotalAPagar < 0 && cfeRecibidoRef.Cobranza == true)
                            {
                                CfeRecibido cfeRecibidoConCobranzaAsociada = dalServices.GetCfeRecibido(trxDesc, cfeRecibidoRef.Id, false, true, false);
                                XmlSerializer serializer = new XmlSerializer(typeof(DgiTypes.CFE));
                                DgiTypes.CFE cfeCorregido = (DgiTypes.CFE)Deserializar(cfeRecibidoConCobranzaAsociada.Xml, serializer);

                                ReciboProveedor reciboCorregidoPorCedenteCobranza = dalServices.GetReciboProveedorByIdCfeCobranza(trxDesc, cfeRecibidoRef.Id);
                                if (reciboCorregidoPorCedenteCobranza != null)
                                {
                                    // Movements created when using a balance in favour go to
                                    // movsReferenciasCFEOriginal, and all others to
                                    // movsReferenciasCFEEjecutSaldoCuenta. Both are consumed only
                                    // after the loop.
                                    List<MovimientoPorComprobanteProv> movsRefAAfectar = dalServices.GetMovimientosPorComprobanteProv(trxDesc, reciboCorregidoPorCedenteCobranza.Id, (Int32)TipoReferencia.ReciboProv, false);
                                    if (movsRefAAfectar != null && movsRefAAfectar.Count > 0)
                                    {
                                        foreach (MovimientoPorComprobanteProv movRefAfectado in movsRefAAfectar)
                                        {
                                            if (movRefAfectado.CreadoAlUtilizarSaldoAFavor)
                                            {
                                                if (movsReferenciasCFEOriginal == null) { movsReferenciasCFEOriginal = new List<MovimientoPorComprobanteProv>(); }
                                                movsReferenciasCFEOriginal.Add(movRefAfectado);
                                            }
                                            else
                                            {
                                                if (movsReferenciasCFEEjecutSaldoCuenta == null) { movsReferenciasCFEEjecutSaldoCuenta = new List<MovimientoPorComprobanteProv>(); }
                                                movsReferenciasCFEEjecutSaldoCuenta.Add(movRefAfectado);
                                            }
                                        }
                                    }

                                }

                                // The corrected CFE's own references are appended so the while
                                // loop also evaluates them against this receipt.
                                DgiTypes.CFEDefTypeEFact tempCfeEFactAgregarReferencias = cfeCorregido.Item as DgiTypes.CFEDefTypeEFact;
                                if (tempCfeEFactAgregarReferencias != null && tempCfeEFactAgregarReferencias.Referencia != null)
                                    arrReferencias.AddRange(tempCfeEFactAgregarReferencias.Referencia);
                                else
                                {
                                    DgiTypes.CFEDefTypeETck tempCfeTicketAgregarReferencias = cfeCorregido.Item as DgiTypes.CFEDefTypeETck;
                                    if (tempCfeTicketAgregarReferencias != null && tempCfeTicketAgregarReferencias.Referencia != null)
                                        arrReferencias.AddRange(tempCfeTicketAgregarReferencias.Referencia);
                                }

                                // Reassigned for every cobranza reference met, so the result of
                                // the last such lookup is the one linked back at the end.
                                reciboCorreccionCreado = dalServices.GetReciboProveedorByIdCfeCobranza(trxDesc, cfeRecibidoConCobranzaAsociada.Id);
                                if (reciboCorreccionCreado != null)
                                {
                                    comprobante.Descripcion = "Correccion de " + reciboCorreccionCreado.SerieCob + " " + reciboCorreccionCreado.NumeroCob.ToString();
                                    comprobante.IdCorreccion = reciboCorreccionCreado.Id;
                                }
                            }
                            else if (cfeRecibidoRef != null && cfeRecibidoRef.Cobranza != true &&
                                !cfeRecibidoRef.IdReporteCfeAnulado.HasValue && cfeRecibidoRef.Estado != EstadoCfeRecibido.Anulado &&
                                    TipoDocumentoUgd.RUC == informacionProveedorErp.TipoDocumento && cfeRecibidoRef.RucEmisor == informacionProveedorErp.NroDocumento)
                            {   // La referencia es una factura que no es cobranza o que está relacionada a la que es pero es la original.
                                // A reference dated after the operation is applied directly, with
                                // a movement on this receipt. An earlier one only feeds
                                // montoAImputarAEstadoCuenta in the else branch.
                                if (cfeRecibidoRef.FechaComprobante > fechaOperacion)
                                {
                                    // Item1 is a flag and Item2 the amount already applied to the
                                    // referenced CFE. A null tuple is treated as nothing applied.
                                    Tuple<Boolean?, Decimal?> movEstadoCuentaRef = dalServices.GetSaldoProv(trxDesc, cfeRecibidoRef.Id, TipoReferencia.CfeRecibido);
                                    MovimientoPorComprobanteProv movReferenciaAplicada = null;
                                    ReciboProveedor reciboConReferenciaAplicada = null; // El recibo que se había aplicado a la factura de cobranza, y ahora tiene un documento de corrección.

                                    // Como si es una nota de crédito el monto del CFE modificativos es negativo, el "!" al comienzo
                                    if (!esCreditoProv && (cfeRecibidoRef.FormaPago == FormaPago.Contado || (movEstadoCuentaRef != null && movEstadoCuentaRef.Item1.Value)))
                                    {
                                        // Looks for an earlier receipt, with Numero 0, no cobranza
                                        // and not annulled, that was applied to this reference.
                                        // The first match is taken over, and the applied amount is
                                        // recomputed without its movement.
                                        List<MovimientoPorComprobanteProv> movsCfeRecibidoRef = dalServices.GetMovimientosPorComprobanteProv(trxDesc, cfeRecibidoRef.Id, (Int32)TipoReferencia.CfeRecibido, true);
                                        if (movsCfeRecibidoRef != null)
                                        {
                                            foreach (MovimientoPorComprobanteProv temQueTal in movsCfeRecibidoRef)
                                            {
                                                ReciboProveedor reciboAsociadoConCFE = dalServices.GetReciboProveedor(trxDesc, (Int32)temQueTal.IdReferencia);
                                                if (temQueTal.TipoReferencia == TipoReferencia.ReciboProv && reciboAsociadoConCFE.Numero == 0 && reciboAsociadoConCFE.IdCfeCobranza == null &&
                                                    (reciboAsociadoConCFE.Anulado == false || reciboAsociadoConCFE.Anulado == null))
                                                {
                                                    // Replaces the applied total with the old one minus
                                                    // that movement's amount. The flag is set to false,
                                                    // or the total becomes 0 if no tuple existed.
                                                    movEstadoCuentaRef = new Tuple<Boolean?, Decimal?>(false, movEstadoCuentaRef == null ? (Decimal?)0 : movEstadoCuentaRef.Item2 - temQueTal.Monto);
                                                    movReferenciaAplicada = temQueTal;
                                                    reciboConReferenciaAplicada = reciboAsociadoConCFE;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    MovimientoPorComprobanteProv movRef = null;
                                    // Como si es una nota de crédito el monto del CFE modificativos es negativo, el "!" al comienzo
                                    if (!esCreditoProv)
                                    {
                                        // Applies the lesser of what is left of the total and what
                                        // is still pending on the reference. With total 1000,
                                        // applied 300 and montoCfe 500, pending is 700 and 500 is
                                        // applied. With montoCfe 900, 700 is applied and 200
                                        // remains.
                                        Decimal montoPendienteReferencia = cfeRecibidoRef.MontoTotalAPagar.Value - (movEstadoCuentaRef == null ? 0 : movEstadoCuentaRef.Item2.Value);
                                        Decimal montoAAplicarARef = montoCfe > montoPendienteReferencia ? montoPendienteReferencia : montoCfe;

                                        movRef = new MovimientoPorComprobanteProv()
                                        { Monto = montoAAplicarARef, TipoReferenciado = TipoReferencia.CfeRecibido, TipoReferencia = TipoReferencia.ReciboProv, IdComprobante = cfeRecibidoRef.Id };
                                    }
                                    else
                                    {
                                        Decimal montoAplicadoRef = movEstadoCuentaRef == null ? 0 : movEstadoCuentaRef.Item2.Value;
                                        // For a credit, at most the amount already applied can be
                                        // reversed. With montoCfe -500 and applied 300, Monto is
                                        // -300 and montoCfe ends at -200. With applied 800, Monto
                                        // is -500.
                                        Decimal montoAAplicarARef = montoCfe * -1 > montoAplicadoRef ? montoAplicadoRef * -1 : montoCfe;
                                        
                                        movRef = new MovimientoPorComprobanteProv()
                                        { Monto = montoAAplicarARef, TipoReferenciado = TipoReferencia.CfeRecibido, TipoReferencia = TipoReferencia.ReciboProv, IdComprobante = cfeRecibidoRef.Id };
                                    }
                                    // The reduced remainder limits later references and the
                                    // balance step after the loop.
                                    montoCfe = montoCfe - movRef.Monto;
                                    if (comprobante.Referencias == null)
                                        comprobante.Referencias = new List<MovimientoPorComprobanteProv>();
                                    comprobante.Referencias.Add(movRef);

                                    // When an earlier receipt held this reference, its Monto and
                                    // movement shrink by the newly applied amount. With a movement
                                    // of 1000 and movRef 400, both become 600. The reference's
                                    // saldo and the supplier balance are then updated to match.
                                    if (movReferenciaAplicada != null)
                                    {
                                        reciboConReferenciaAplicada.Monto -= movRef.Monto;
                                        dalServices.UpdateReciboProveedor(trxDesc, reciboConReferenciaAplicada);

                                        movReferenciaAplicada.Monto -= movRef.Monto;
                                        dalServices.UpdateMovimientoPorComprobanteProv(trxDesc, movReferenciaAplicada);

                                        dalServices.UpdateSaldoProv(trxDesc, cfeRecibidoRef.Id, false, cfeRecibidoRef.MontoTotalAPagar.Value - movRef.Monto, TipoReferencia.CfeRecibido);
                                        dalServices.UpdateBalanceCuentaProveedor(trxDesc, reciboConReferenciaAplicada.IdProveedor, reciboConReferenciaAplicada.IdEmpresa,
                                            reciboConReferenciaAplicada.Moneda, -movRef.Monto, 0, reciboConReferenciaAplicada.Fecha);
                                    }
                                }
                                else
                                {
                                    // Si el CFE Modificativo es anterior a la fecha de la modificacion a la factura original, no se modifica el Saldo,
                                    // sino que se guarda en una variable latente para luego, al generar la ND, se guarde el monto de saldo comprometido segun la referencia
                                    Tuple<Boolean?, Decimal?> estadoActSaldoRef = dalServices.GenerateSaldoFromMovimientosRelacionadosProv(trxDesc, cfeRecibidoRef, TipoReferencia.CfeRecibido, false);
                                    // Como si es una nota de crédito el monto del CFE modificativos es negativo, el "!" al comienzo
                                    if (!esCreditoProv)
                                        montoAImputarAEstadoCuenta += cfeRecibidoRef.MontoTotalAPagar.Value - (estadoActSaldoRef == null ? 0 : estadoActSaldoRef.Item2.Value);
                                    else
                                        montoAImputarAEstadoCuenta -= cfeRecibidoRef.MontoTotalAPagar.Value - (estadoActSaldoRef == null ? 0 : estadoActSaldoRef.Item2.Value);
                                }
                            }
                        }
                    }

                    // Advances for every reference, qualifying or not, including those appended
                    // during this pass.
                    ctrRefList++;
                }
                // The balance amount is capped at what is left of the total. With montoCfe 200 and
                // 500 accumulated, 200 is used. Opening-balance movements dated exactly
                // fechaOperacion in the CFE's currency are then looked up.
                if (montoCfe > 0 && montoAImputarAEstadoCuenta > 0)
                {
                    montoAImputarAEstadoCuenta = montoCfe > montoAImputarAEstadoCuenta ? montoAImputarAEstadoCuenta : montoCfe;
                    // Miro si hay algun movimiento de Saldo Inicial que pueda aceptar el monto.
                    List<MovimientoCuentaProveedor> movsSaldoIniMaxMonto = dalServices.GetMovimientosProveedor(trxDesc, informacionProveedorErp.Id,
                        compRelacionada.TipoMoneda, fechaOperacion, fechaOperacion);
                    Decimal montoFaltaPorAplicar = montoAImputarAEstadoCuenta;

                    if (movsSaldoIniMaxMonto != null)
                    {

                        foreach (MovimientoCuentaProveedor movsaldoIni in movsSaldoIniMaxMonto)
                        {
                            Tuple<Boolean?, Decimal?> estadoMovSaldoIni = dalServices.GetSaldoProv(trxDesc, movsaldoIni.Id, TipoReferencia.Ingreso);
                            // The pending part of each movement is its MontoHaber less what its
                            // saldo says is already applied. Missing values count as 0.
                            Decimal montoPendienteSaldoIni = movsaldoIni.MontoHaber.GetValueOrDefault() - (estadoMovSaldoIni == null ? 0 : estadoMovSaldoIni.Item2.GetValueOrDefault());

                            // Pending amounts are consumed until the cap is covered. With a cap of
                            // 200 and movements pending 150 then 100, the loop stops after the
                            // second movement at -50.
                            montoFaltaPorAplicar -= montoPendienteSaldoIni;

                            if (montoFaltaPorAplicar <= 0)
                                break;
                        }

                        // Como si es una nota de crédito el monto del CFE modificativos es negativo, el "!" al comienzo
                        if (montoFaltaPorAplicar > 0 && !esCreditoProv)
                        {
                            // Any uncovered remainder becomes a new opening-balance movement with
                            // that amount as MontoHaber. A cap of 200 against 150 pending inserts
                            // 50.
                            MovimientoCuentaProveedor movCuentaProv = new MovimientoCuentaProveedor()
                            {
                                Anulado = false,
                                Descripcion = "Movimiento de Ingreso por Saldo Inicial : " + compRelacionada.Serie + " " + compRelacionada.Numero.ToString(),
                                Fecha = fechaOperacion,
                                IdProveedor = informacionProveedorErp.Id,
                                IdEmpresa = informacionProveedorErp.IdEmpresa,
                                Moneda = compRelacionada.TipoMoneda,
                                MontoDebe = 0,
                                MontoHaber = montoFaltaPorAplicar
                            };

                            Int32 trySaveMovimientoCuenta = InsertMovimientoCuentaProveedor(movCuentaProv, trxDesc);
                        }

                        // En esta primera parte solo se debe manejar el Movimiento por Comprobante (Ingreso es solo DEBE);
                        MovimientoPorComprobanteProv movCuentaSaldoInicial = new MovimientoPorComprobanteProv()
                        { Monto = montoAImputarAEstadoCuenta, TipoReferenciado = TipoReferencia.Ingreso, TipoReferencia = TipoReferencia.ReciboProv };
                        // The Ingreso movement carries the whole capped amount and no
                        // IdComprobante. It is added only when the movement lookup returned a
                        // list; a null list leaves the amount unrecorded.
                        if (comprobante.Referencias == null)
                            comprobante.Referencias = new List<MovimientoPorComprobanteProv>();
                        comprobante.Referencias.Add(movCuentaSaldoInicial);
                    }
                }
                else if (montoCfe < 0 && montoAImputarAEstadoCuenta < 0)
                {
                    // Si es un crédito el reciboProveedor, al entrar con un monto negativo tiene que quedar negativo
                    montoAImputarAEstadoCuenta = montoCfe < montoAImputarAEstadoCuenta ? montoAImputarAEstadoCuenta : montoCfe;
                    // For credits both values are negative, so the larger one (smaller magnitude)
                    // is kept. With montoCfe -300 and -500 accumulated, the cap is -300.
                    List<MovimientoCuentaProveedor> movsSaldoIniMaxMonto = dalServices.GetMovimientosProveedor(trxDesc, informacionProveedorErp.Id,
                        compRelacionada.TipoMoneda, fechaOperacion, fechaOperacion);
                    Decimal montoFaltaPorAplicar = montoAImputarAEstadoCuenta;

                    if (movsSaldoIniMaxMonto != null)
                    {

                        foreach (MovimientoCuentaProveedor movsaldoIni in movsSaldoIniMaxMonto)
                        {
                            Tuple<Boolean?, Decimal?> estadoMovSaldoIni = dalServices.GetSaldoProv(trxDesc, movsaldoIni.Id, TipoReferencia.Ingreso);
                            // Here the applied amount from each movement's saldo is added, not its
                            // MontoHaber. The walk stops once the negative remainder reaches zero.
                            montoFaltaPorAplicar += estadoMovSaldoIni == null ? 0 : estadoMovSaldoIni.Item2.GetValueOrDefault();

                            if (montoFaltaPorAplicar >= 0)
                                break;
                        }

                        if (montoFaltaPorAplicar < 0 && esCreditoProv)
                        {
                            // The uncovered negative remainder is written as both MontoSaldado and
                            // MontoHaber.
                            MovimientoCuentaProveedor movCuentaProv = new MovimientoCuentaProveedor()
                            {
                                Anulado = false,
                                Descripcion = "Movimiento de Ingreso por Saldo Inicial : " + compRelacionada.Serie + " " + compRelacionada.Numero.ToString(),
                                Fecha = fechaOperacion,
                                IdProveedor = informacionProveedorErp.Id,
                                IdEmpresa = informacionProveedorErp.IdEmpresa,
                                Moneda = compRelacionada.TipoMoneda,
                                MontoDebe = 0,
                                MontoSaldado = montoFaltaPorAplicar,
                                MontoHaber = montoFaltaPorAplicar
                            };

                            Int32 trySaveMovimientoCuenta = InsertMovimientoCuentaProveedor(movCuentaProv, trxDesc);
                        }

                        // En esta primera parte solo se debe manejar el Movimiento por Comprobante (Ingreso es solo DEBE);
                        MovimientoPorComprobanteProv movCuentaSaldoInicial = new MovimientoPorComprobanteProv()
                        { Monto = montoAImputarAEstadoCuenta, TipoReferenciado = TipoReferencia.Ingreso, TipoReferencia = TipoReferencia.ReciboProv };
                        if (comprobante.Referencias == null)
                            comprobante.Referencias = new List<MovimientoPorComprobanteProv>();
                        comprobante.Referencias.Add(movCuentaSaldoInicial);
                    }
                }
            }

            // Runs even when no references were read. Either list may be null if no cobranza
            // correction was met.
            ProcesarEjecucionSaldoFavorCorreccion(trxDesc, comprobante, movsReferenciasCFEOriginal, movsReferenciasCFEEjecutSaldoCuenta);

            // IdCorreccion is set only together with reciboCorreccionCreado. The corrected receipt
            // gets this receipt's Id as IdCorregido and is saved.
            if (comprobante.IdCorreccion.HasValue)
            {
                reciboCorreccionCreado.IdCorregido = comprobante.Id;
                dalServices.UpdateReciboProveedor(trxDesc, reciboCorreccionCreado);
            }

            return comprobante;
        }        
        #endregion
    }
}
