/*
 * Updates a customer's current account when an account-statement type voucher is processed,
 * working through dalServices under the caller's transaction descriptor td. First it resolves the
 * customer and its opening-balance date, creating an opening balance when none exists and no other
 * vouchers are pending. A collection voucher dated after that date becomes a receipt plus a user
 * log entry, and the method returns there. Otherwise the code applies credit notes, debit notes or
 * the voucher itself against referenced vouchers, per-voucher movements and the on-account
 * balance. For any resolved customer, and while holding a lock key built from company, customer
 * and currency, it then schedules debtor recalculation dates. Last, it posts a balance movement
 * for vouchers dated after the opening date.
 */
using Reports;

#region Namespaces

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;


using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;

#endregion
namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, global::BelreVex.Cfe.Common.Services.IEntityServices
    {
        #region History

        /// <summary>
        /// Runs as one pass, and td is passed to every data call. insertarSaldoACuenta controls
        /// writes to the on-account balance. cfe and rechCom are used to build the receipt, and
        /// rechCom also supplies the surplus-payment text. marcarComoAceptado makes a credit sale
        /// use UpdateSaldo instead of ApplySaldoToComprobante. The out parameter c is assigned
        /// before either return.
        /// </summary>
        public void UpdateCuentaCliente(ITransactionDescriptor td, CfeBase comprobante, global::BelreVex.Cfe.Common.TipoReferencia tipo, out global::BelreVex.Cfe.Common.Entities.Cliente c, bool insertarSaldoACuenta, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe, string rechCom, bool marcarComoAceptado = false)
        {
            // Validar si el comprobante es de tipo Estado de Cuenta
            if (!XmlUtils.EsTipoEstadoCuenta(comprobante.TipoCfe))
            {
                // Vouchers that are not account-statement types change nothing, and the customer
                // comes back as null.
                c = null;
                return;
            }

            // Obtener el cliente dependiendo del origen del comprobante
            if (tipo == TipoReferencia.CuentaPorPagerNet)
            {
                // Only the CuentaPorPagerNet reference type resolves a customer, from the issued
                // voucher. For any other type c stays null, so the opening-balance block is
                // skipped and usarComprobanteComoSaldoInicial stays false. Every later use of c.Id
                // therefore depends on this lookup.
                c = dalServices.GetClienteFromCfeEmitido(td, comprobante.Id);
            }
            else
            {
                c = null;
            }

            // Set true only when the customer has an opening-balance date strictly earlier than
            // this voucher. It later decides whether the voucher's own amount is applied and
            // whether a balance movement is posted at the end.
            bool usarComprobanteComoSaldoInicial = false;
            DateTime? fechaSaldoInicial = null;

            if (c != null)
            {
                // Null means the account has no opening balance in this currency yet. The next two
                // branches either consume the date or create one.
                fechaSaldoInicial = dalServices.GetFechaBalanceInicialCliente(td, c.Id, comprobante.TipoMoneda);

                // A collection voucher dated after the opening balance is handled entirely as a
                // receipt. Example: with an opening date of Dec 31, a voucher dated Jan 5 takes
                // this path, but one dated Dec 31 does not, because the comparison is strict. The
                // early return skips all movement, saldo and debtor-recalculation work.
                if (comprobante.Cobranza == true && c.LlevaCuentaCorriente == true && fechaSaldoInicial != null && comprobante.FechaComprobante > fechaSaldoInicial)
                {
                    // The receipt is built from the XML document, the voucher, the customer,
                    // rechCom and the opening date. Its Id is then quoted in the log comment.
                    var recibo = BuildRecibo(td, cfe, comprobante, c, rechCom, fechaSaldoInicial.Value);
                    var usuario = GetSessionUser();

                    // With no session user the entry is attributed to login "0", and both the
                    // company RUT and the user type stay null.
                    var loginSistema = usuario == null ? "0" : usuario.Login;

                    var comentarioBit = String.Format("Se creó Recibo de Cobranza {0}, para CFE {1}-{2}. ", recibo.Id, comprobante.Serie, comprobante.Numero);
                    comentarioBit += String.Format("Cliente: {0} - {1}", c.Id, c.RazonSocial);
                    // The log entry goes through the security services from the factory rather
                    // than through dalServices, so it is not written with td.
                    var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
                    var bit = new BitacoraUsuario()
                    {
                        TipoEntrada = BitacoraUsuarioTiposEntrada.CreacionReciboCobranza,
                        Comentario = comentarioBit,
                        Usuario = loginSistema,
                        FechaEntrada = DateTime.Now,
                        RutEmpresa = usuario?.RutEmpresa,
                        TipoUsuario = usuario == null ? null : (TipoUsuario?)usuario.Tipo,
                    };

                    securityServices.InsertBitacoraUsuario(bit);

                    return;
                }
                // A current-account customer with no opening date gets one here. This happens only
                // when the pending vouchers can be fully explained by this voucher.
                if (c.LlevaCuentaCorriente == true && fechaSaldoInicial == null)
                {
                    var conSaldos = false;
                    // Pending vouchers are searched from Dec 31 two years back up to now. Example:
                    // run during 2025, the window starts at 2023-12-31. The company id is set
                    // through the base filter type after the initializer.
                    var filter = new CfeEmitidoFilterPendientes() {
                        IdCliente = c.Id,
                        Moneda = comprobante.TipoMoneda,
                        FechaComprobanteDesde = new DateTime(DateTime.Now.Year - 2, 12, 31),
                        FechaComprobanteHasta = DateTime.Now,
                    };
                    ((CfeEmitidoFilter)filter).IdEmpresa = c.IdEmpresa;
                    int total = 0;
                    // Asks for at most 2 results, but only total, the full count, is used below.
                    var pendientes = dalServices.GetCfeEmitidosPendientesWithFilterFirst(td, filter, 2, out total, datosAdicionales: true);
                    var cantTotalFacturasAUsar = 0;

                    // A credit-sale voucher of type CuentaPorPagerNet that is not a credit note is
                    // expected to already count as pending itself, so one pending voucher is
                    // tolerated. Otherwise none is.
                    if (tipo == TipoReferencia.CuentaPorPagerNet && !XmlUtils.EsNotaCredito(comprobante.TipoCfe) &&
                        comprobante.FormaPago == FormaPago.CreditoAlCobro)
                        cantTotalFacturasAUsar = 1;

                    // Example: a credit sale with total 1 gives conSaldos false, and the account
                    // is initialized. A total of 2 gives true, initialization is skipped, and
                    // fechaSaldoInicial stays null for the rest of the call.
                    conSaldos = total != cantTotalFacturasAUsar;

                    if(!conSaldos)
                    {
                        // The new opening balance is dated Dec 31 of the previous year with zero
                        // amounts. Example: run in 2025, it is dated 2024-12-31.
                        DateTime targetDate = new DateTime(DateTime.Now.Year - 1, 12, 31);
                        List<long> idCfeVentasCredito = null;
                        List<long> idCfeCompraCredito = null;

                        // The voucher is included in the initialization only when three things
                        // hold: it is not a credit note, it is a credit sale or a cash debit note,
                        // and it is dated after the target date.
                        if (!XmlUtils.EsNotaCredito(comprobante.TipoCfe) && ((comprobante.FormaPago == FormaPago.CreditoAlCobro ||
                            (comprobante.FormaPago == FormaPago.ContadoAlPago && XmlUtils.EsNotaDebito(comprobante.TipoCfe))) &&
                            comprobante.FechaComprobante > targetDate))
                        {
                            // The voucher id goes into the sales list for CuentaPorPagerNet and
                            // into the purchase list for other types. The list that is not used
                            // stays null.
                            if (tipo == TipoReferencia.CuentaPorPagerNet)
                                idCfeVentasCredito = new List<long>() { comprobante.Id };
                            else
                                idCfeCompraCredito = new List<long>() { comprobante.Id };
                        }

                        // The trailing true and the null and zero arguments are passed as they
                        // stand. td is passed near the end, so this initialization shares the
                        // caller's transaction.
                        InicializarEstadoCuentaCliente(c, idCfeVentasCredito, idCfeCompraCredito, comprobante.TipoMoneda, null, null, null, targetDate, decimal.Zero, decimal.Zero, null, td, true);

                        // Adopting the target date lets the rest of this same call treat the
                        // account as already initialized.
                        fechaSaldoInicial = targetDate;
                    }
                }

                // The comparison is strict: a voucher dated exactly on the opening date counts as
                // part of the opening balance and is not applied again.
                usarComprobanteComoSaldoInicial = fechaSaldoInicial != null && comprobante.FechaComprobante > fechaSaldoInicial;
            }

            // Vouchers where Cobranza is null or false go through amount application. A collection
            // voucher that did not return early skips straight to the debtor recalculation.
            if(comprobante.Cobranza == null || comprobante.Cobranza == false)
            {
                // Credit note path. The note's amount is spread over the vouchers it references,
                // and each reference gets one movement stored in movs under its list index.
                if (XmlUtils.EsNotaCredito(comprobante.TipoCfe))
                {
                    // Only the first boolean flag differs between CuentaPorPagerNet and other
                    // reference types.
                    var cfeReferenciados = tipo == TipoReferencia.CuentaPorPagerNet ?
                        GetCfeReferenciados(td, comprobante, true, true, false) :
                        GetCfeReferenciados(td, comprobante, false, true, false);

                    // A null total counts as 0, which sends the note through the non-negative
                    // branch below.
                    decimal montoAAplicarTotal = comprobante.MontoTotalAPagar ?? 0;
                    decimal saldoACuenta = 0;
                    // Holds the first active receipt movement found on a cash reference, together
                    // with its receipt. Set instead of reducing the reference's saldo, this
                    // receipt is reduced later on.
                    MovimientoPorComprobante loQuedaAFavor = null;
                    
                    Recibo reciboAFavor = null;
                    
                    Dictionary<int, MovimientoPorComprobante> movs = new Dictionary<int, MovimientoPorComprobante>();

                    // Reassigned for every reference processed, so after the loop it holds the
                    // on-account payments cancelled for the last reference. It is then stamped on
                    // all movements.
                    decimal saldoQueFavorDeSaldos = 0;

                    //ACTUALIZO LOS SALDOS DE LOS COMPROBANTES
                    if (montoAAplicarTotal < 0)
                    {
                        // For a negative note total, each reference with a negative total gets the
                        // larger of the two negatives. Example: a note of -100 against -40 records
                        // -40, and against -150 records -100. Non-negative references get 0. The
                        // running total is not reduced in this loop.
                        for (int i = 0; i < cfeReferenciados.Count; i++)
                        {
                            CfeBase cfeRef = cfeReferenciados[i];
                            MovimientoPorComprobante mov = new MovimientoPorComprobante();
                            mov.IdReferencia = comprobante.Id;
                            mov.TipoReferencia = tipo;
                            mov.IdComprobante = cfeRef.Id;
                            mov.TipoReferenciado = tipo;

                            var montoACfe = cfeRef.MontoTotalAPagar ?? 0;

                            if (montoACfe < 0)
                            {
                                mov.Monto = montoAAplicarTotal < montoACfe ? montoACfe : montoAAplicarTotal;
                            }
                            else
                            {
                                mov.Monto = 0;
                            }

                            movs[i] = mov;
                        }

                        // When allowed, and when the note is after the opening date, the negative
                        // total is added to an existing on-account balance and floored at 0.
                        // Example: a balance of 30 plus -50 becomes 0. No balance record is
                        // created if none exists.
                        if (insertarSaldoACuenta && fechaSaldoInicial != null && comprobante.FechaComprobante > fechaSaldoInicial)
                        {
                            var saldoACuentaCliente = dalServices.GetSaldoACuentaCliente(td, c.Id, comprobante.TipoMoneda);
                            if (saldoACuentaCliente != null)
                            {
                                saldoACuentaCliente.Saldo += montoAAplicarTotal;
                                if (saldoACuentaCliente.Saldo < 0)
                                {
                                    saldoACuentaCliente.Saldo = 0;
                                }

                                dalServices.UpdateSaldoACuentaCliente(td, saldoACuentaCliente);
                            }

                            // Every movement records the full negative note total as
                            // MontoSaldoAFavor.
                            for (int i = 0; i < cfeReferenciados.Count; i++)
                            {
                                movs[i].MontoSaldoAFavor = montoAAplicarTotal;
                            }
                        }

                        // In this branch movements are always inserted, with no lookup for an
                        // existing row.
                        if (cfeReferenciados?.Count > 0)
                        {
                            for (int i = 0; i < cfeReferenciados.Count; i++)
                            {
                                dalServices.InsertMovimientoPorComprobante(td, movs[i]);
                            }
                                
                        }
                    }
                    else
                    {
                        // For a non-negative note total, each reference's capacity is worked out
                        // from its outstanding saldo. On-account payments are cancelled with what
                        // exceeds it, and the note amount is applied in list order, so earlier
                        // references are served first.
                        for (int i = 0; i < cfeReferenciados.Count; i++)
                        {
                            var cfeRef = cfeReferenciados[i];
                                
                            // A reference in another currency gets a zero-amount movement, and its
                            // saldo is not touched.
                            if(cfeRef.TipoMoneda != comprobante.TipoMoneda)
                            {
                                MovimientoPorComprobante movOtraMoneda = new MovimientoPorComprobante();
                                movOtraMoneda.IdReferencia = comprobante.Id;
                                movOtraMoneda.TipoReferencia = tipo;
                                movOtraMoneda.IdComprobante = cfeRef.Id;
                                movOtraMoneda.TipoReferenciado = tipo;
                                movOtraMoneda.Monto = 0;
                                movs[i] = movOtraMoneda;
                                continue;
                            }
                            
                            // Item2 is the outstanding saldo. It stays null for references that
                            // are annulled, that are credit notes, or that are not
                            // account-statement types, and then capacity stays 0.
                            Tuple<bool?, decimal?> saldoTuple = new Tuple<bool?, decimal?>(null, null);
                            var MovimientosPorCfe = dalServices.GetMovimientosPorComprobante(td, cfeRef.Id, (int)tipo, true);
                            decimal saldoAFavorCfeActual = 0;

                            if (!cfeRef.Anulado && XmlUtils.EsTipoEstadoCuenta(cfeRef.TipoCfe) && !XmlUtils.EsNotaCredito(cfeRef.TipoCfe))
                            {
                                // With an opening date the stored saldo is read. Without one, the
                                // saldo is rebuilt from related movements.
                                if (fechaSaldoInicial != null)
                                    saldoTuple = dalServices.GetSaldo(td, cfeRef.Id, tipo);
                                else
                                    saldoTuple = dalServices.GenerateSaldoFromMovimientosRelacionados(td, cfeRef, tipo, false);

                                var montoCfe = cfeRef == null ? 0 : cfeRef.MontoTotalAPagar.Value;
                                // A negative reference total counts as zero capacity.
                                montoCfe = montoCfe < 0 ? 0 : montoCfe;

                                if (saldoTuple?.Item2 != null)
                                {
                                    // For cash references, the first non-annulled movement from an
                                    // unnumbered receipt with no collection voucher is taken off
                                    // the saldo. That movement and its receipt are kept for the
                                    // adjustment below.
                                    if (cfeRef.FormaPago == FormaPago.ContadoAlPago && MovimientosPorCfe != null)
                                    {
                                        foreach (var movimientoRecibo in MovimientosPorCfe)
                                        {
                                            var reciboMov = dalServices.GetRecibo(td, (int)movimientoRecibo.IdReferencia);

                                            if (movimientoRecibo.TipoReferencia == TipoReferencia.Recibo && reciboMov.Numero == 0 && reciboMov.IdCfeCobranza == null)
                                            {
                                                if (reciboMov.Anulado != true)
                                                {
                                                    saldoTuple = new Tuple<bool?, decimal?>(false, saldoTuple.Item2 - movimientoRecibo.Monto);
                                                    loQuedaAFavor = movimientoRecibo;
                                                    reciboAFavor = reciboMov;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Capacity is the part of the total that is no longer
                                    // outstanding. Example: a total of 100 with a saldo of 30
                                    // gives 70. With no saldo found, the whole total counts.
                                    saldoAFavorCfeActual += montoCfe - saldoTuple.Item2.Value;
                                }
                                else
                                {
                                    saldoAFavorCfeActual += montoCfe;
                                }
                            }

                            decimal montoCfeConSaldo = saldoAFavorCfeActual;
                            // This is what the note still holds beyond this reference's capacity.
                            // Example: a note of 100 with capacity 70 leaves 30 for cancelling
                            // on-account payments.
                            decimal saldoRestanteDeLAplicacionCE = montoAAplicarTotal - saldoAFavorCfeActual;

                            decimal pagado = 0;
                            if(MovimientosPorCfe != null)
                            {
                                foreach (var movimientoPorCPago in MovimientosPorCfe)
                                {
                                    // Each on-account payment movement is compared with the
                                    // remaining amount. The part cancelled goes through
                                    // CancelarPagoACuentaCliente and is added to pagado, which
                                    // raises what this reference can take.
                                    if (movimientoPorCPago.TipoReferencia == global::BelreVex.Cfe.Common.TipoReferencia.PagoACuentaCliente && saldoRestanteDeLAplicacionCE > 0)
                                    {
                                        decimal montoCancelar = saldoRestanteDeLAplicacionCE > movimientoPorCPago.Monto ? movimientoPorCPago.Monto : saldoRestanteDeLAplicacionCE;
                                        CancelarPagoACuentaCliente(movimientoPorCPago, montoCancelar, c.Id, comprobante.TipoMoneda, cfeRef, td);
                                        pagado += montoCancelar;
                                    }
                                }
                            }

                            var posibleSumaPago = montoCfeConSaldo + pagado;
                            saldoQueFavorDeSaldos = pagado;

                            var mov = new MovimientoPorComprobante();
                            mov.IdReferencia = comprobante.Id;
                            mov.TipoReferencia = tipo;
                            mov.IdComprobante = cfeRef.Id;
                            mov.TipoReferenciado = tipo;
                            // The movement takes the smaller of the remaining note total and
                            // capacity plus cancelled payments. Example: remaining 100, capacity
                            // 70 and cancelled 20 give 90, which leaves 10 for later references.
                            mov.Monto = montoAAplicarTotal > posibleSumaPago ? posibleSumaPago : montoAAplicarTotal;

                            montoAAplicarTotal -= mov.Monto;

                            movs[i] = mov;

                            // The reference's own customer, and that customer's opening date in
                            // the reference's currency, decide what happens next. Either the
                            // applied amount changes the reference's saldo, or it only accumulates
                            // into saldoACuenta.
                            DateTime? fechaSaldoInicialParaCfe = null;
                            Cliente isClienteIniciado = null;
                            if (tipo == TipoReferencia.CuentaPorPagerNet)
                            {
                                isClienteIniciado = dalServices.GetClienteFromCfeEmitido(td, cfeRef.Id);
                            }

                            bool isClienteIniciadoConFechaPos = false;
                            if (isClienteIniciado != null && XmlUtils.EsTipoEstadoCuenta(cfeRef.TipoCfe))
                            {
                                fechaSaldoInicialParaCfe = dalServices.GetFechaBalanceInicialCliente(td, isClienteIniciado.Id, cfeRef.TipoMoneda);
                                isClienteIniciadoConFechaPos = fechaSaldoInicialParaCfe != null && cfeRef.FechaComprobante > fechaSaldoInicialParaCfe;
                            }

                            if (isClienteIniciadoConFechaPos)
                            {
                                if (cfeRef.FormaPago == FormaPago.ContadoAlPago)
                                {
                                    // Cash references take the movement's amount in one of two
                                    // ways. With no remembered receipt, the amount is capped at
                                    // total minus outstanding saldo. With a remembered receipt,
                                    // the receipt itself absorbs it.
                                    var mnto = mov.Monto;

                                    if (loQuedaAFavor == null)
                                    {
                                        var montoARestarSaldos = mnto > (cfeRef.MontoTotalAPagar ?? 0) - (saldoTuple?.Item2 ?? 0) ?
                                                                    (cfeRef.MontoTotalAPagar ?? 0) - (saldoTuple?.Item2 ?? 0) :
                                                                        mnto;

                                        ApplySaldoToComprobante(td, cfeRef, montoARestarSaldos, tipo);
                                        mnto -= montoARestarSaldos;
                                    }
                                    else
                                    {
                                        // The receipt, its movement and the customer balance are
                                        // all reduced by the same capped amount. Example: a
                                        // movement of 40 against a receipt movement of 25 reduces
                                        // all three by 25.
                                        var montoARestarSaldos = mnto > loQuedaAFavor.Monto ? loQuedaAFavor.Monto : mnto;

                                        mnto -= montoARestarSaldos;
                                        reciboAFavor.Monto -= montoARestarSaldos;

                                        dalServices.UpdateRecibo(td, reciboAFavor);

                                        loQuedaAFavor.Monto -= montoARestarSaldos;

                                        dalServices.UpdateMovimientoPorComprobante(td, loQuedaAFavor);

                                        // Posted as zero debit and negative credit at the
                                        // receipt's date, matching the reduction just made to the
                                        // receipt.
                                        dalServices.UpdateBalanceCuentaCliente(td, reciboAFavor.IdCliente, reciboAFavor.IdEmpresa,
                                            reciboAFavor.Moneda, 0, -montoARestarSaldos,
                                            reciboAFavor.Fecha);
                                    }
                                }
                                else
                                {
                                    // Credit references take the whole applied amount on their
                                    // saldo.
                                    ApplySaldoToComprobante(td, cfeRef, mov.Monto, tipo);
                                }
                            }
                            else if (fechaSaldoInicialParaCfe != null)
                            {
                                // Used when the reference's customer has an opening date that is
                                // not earlier than the reference. A positive sum later produces
                                // one related collection.
                                saldoACuenta += movs[i].Monto;
                            }
                        }

                        // A positive leftover after all references goes onto the on-account
                        // balance, and the record is created if it is missing. This needs the note
                        // to be after the opening date.
                        if (insertarSaldoACuenta && fechaSaldoInicial != null &&
                            comprobante.FechaComprobante > fechaSaldoInicial && montoAAplicarTotal > 0)
                        {
                            var saldoACuentaCliente = dalServices.GetSaldoACuentaCliente(td, c.Id, comprobante.TipoMoneda);

                            if (saldoACuentaCliente == null)
                            {
                                saldoACuentaCliente = new SaldoACuentaCliente()
                                {
                                    IdCliente = c.Id,
                                    Moneda = comprobante.TipoMoneda,
                                    Saldo = montoAAplicarTotal,
                                };

                                dalServices.InsertSaldoACuentaCliente(td, saldoACuentaCliente);
                            }
                            else
                            {
                                saldoACuentaCliente.Saldo += montoAAplicarTotal;
                                dalServices.UpdateSaldoACuentaCliente(td, saldoACuentaCliente);
                            }
                            for (int i = 0; i < cfeReferenciados.Count; i++)
                            {
                                // Example: a leftover of 10 plus 20 of cancelled payments stamps
                                // 30 as MontoSaldoAFavor on every movement.
                                movs[i].MontoSaldoAFavor = montoAAplicarTotal + saldoQueFavorDeSaldos;
                            }
                        }
                        else
                        {
                            // Without a leftover posted, the movements record only the cancelled
                            // payments.
                            for (int i = 0; i < cfeReferenciados.Count; i++)
                            {
                                movs[i].MontoSaldoAFavor = saldoQueFavorDeSaldos;
                            }
                        }

                        if (cfeReferenciados?.Count > 0)
                        {
                            for (int i = 0; i < cfeReferenciados.Count; i++)
                            {
                                // A movement with the same reference, voucher and both types is
                                // updated instead of being inserted again, so a note processed
                                // twice does not create duplicate rows.
                                var existente = dalServices.GetMovimientoPorComprobante(
                                    td,
                                    movs[i].IdReferencia,
                                    movs[i].IdComprobante,
                                    movs[i].TipoReferencia,
                                    movs[i].TipoReferenciado);

                                if (existente == null)
                                    dalServices.InsertMovimientoPorComprobante(td, movs[i]);
                                else
                                {
                                    existente.MontoSaldoAFavor = movs[i].MontoSaldoAFavor;
                                    existente.Monto = movs[i].Monto;
                                    dalServices.UpdateMovimientoPorComprobante(td, movs[i]);
                                }
                            }
                                
                        }
                        if (fechaSaldoInicial != null &&
                                comprobante.FechaComprobante > fechaSaldoInicial && saldoACuenta > decimal.Zero)
                        {
                            // The amounts gathered for references outside their customer's tracked
                            // period become a single related collection for this note's customer.
                            GenerarCobroUnicoRelacionado(td, comprobante, c, fechaSaldoInicial.Value, saldoACuenta);
                        }
                    }
                }
                else
                {
                    // Path for debit notes and ordinary vouchers. montoADescontar holds the part
                    // of a debit note offset by credit notes it references, and stays 0 for other
                    // voucher types.
                    decimal montoADescontar = 0;
                    CfeBase cfeRef = null;

                    if (XmlUtils.EsNotaDebito(comprobante.TipoCfe))
                    {
                        // Debit note: each referenced credit note is annulled for up to the
                        // remaining debit amount. The customer's on-account balance is then
                        // lowered by what that note had left in favour.
                        var cfeReferenciados = tipo == TipoReferencia.CuentaPorPagerNet ? GetCfeReferenciados(td, comprobante, true, false, false)
                                                                : GetCfeReferenciados(td, comprobante, false, false, false);
                        montoADescontar = comprobante.MontoTotalAPagar ?? 0;
                            
                        for (int i = 0; i < cfeReferenciados.Count; i++)
                        {
                            cfeRef = cfeReferenciados[i];
                            if (XmlUtils.EsNotaCredito(cfeRef.TipoCfe))
                            {
                                Cliente _cliente = null;
                                // A nonzero result skips this credit note. The call also fills
                                // _cliente and may replace cfeRef through its ref parameters.
                                if (MarcarAceptadoNEAnulada(td, cfeRef.Id, tipo, ref _cliente, ref cfeRef) != 0)
                                        continue;

                                // Example: a remaining debit of 100 against a credit note of 60
                                // uses 60. With an effective discount of 15 returned, the
                                // remaining amount becomes 100 - 60 + 15 = 55.
                                decimal montoNC = montoADescontar > cfeRef.MontoTotalAPagar ? cfeRef.MontoTotalAPagar ?? 0 : montoADescontar;
                                decimal descuentoEfectivo = AnularCfeEstadoCuenta(td, cfeRef, false, true, montoNC);
                                montoADescontar = montoADescontar - montoNC + descuentoEfectivo;

                                var movs = dalServices.GetMovimientosPorComprobante(td, cfeRef.Id, tipo == TipoReferencia.CuentaPorPagerNet ? (int)TipoReferencia.CuentaPorPagerNet : (int)TipoReferencia.CuentaPorRecibirNet, false);
                                // The amount to cancel is the first movement's MontoSaldoAFavor,
                                // or the note total when no list comes back. It is capped by the
                                // effective discount. Example: a saldo a favor of 20 and a
                                // discount of 15 cancel 15.
                                decimal montoACancelar = movs == null ? cfeRef.MontoTotalAPagar ?? 0 : movs.First()?.MontoSaldoAFavor ?? 0;
                                decimal montoACancelarFinal = montoACancelar > descuentoEfectivo ? descuentoEfectivo : montoACancelar;

                                if(montoACancelarFinal > decimal.Zero)
                                {
                                    var saldoACuentaCliente = dalServices.GetSaldoACuentaCliente(td, _cliente.Id, cfeRef.TipoMoneda);
                                    // If the reduced balance would go negative, the record is not
                                    // saved, montoADescontar is not lowered, and the loop moves
                                    // on.
                                    if (saldoACuentaCliente != null)
                                    {
                                        saldoACuentaCliente.Saldo -= montoACancelarFinal;
                                        if (saldoACuentaCliente.Saldo < 0)
                                        {
                                            continue;
                                        }

                                        dalServices.UpdateSaldoACuentaCliente(td, saldoACuentaCliente);
                                        montoADescontar -= montoACancelarFinal;
                                    }
                                }
                            }
                        }
                    }

                    // A voucher with a negative total, dated after the opening date, adds the
                    // absolute value to the on-account balance. Example: a total of -80 adds 80,
                    // and the record is created if missing. A null total compares false and skips
                    // this block.
                    if(comprobante.MontoTotalAPagar < 0 && fechaSaldoInicial != null &&
                                    comprobante.FechaComprobante > fechaSaldoInicial)
                    {
                        var saldoACuentaCliente = dalServices.GetSaldoACuentaCliente(td, c.Id, comprobante.TipoMoneda);

                        if (saldoACuentaCliente == null)
                        {
                            saldoACuentaCliente = new SaldoACuentaCliente()
                            {
                                IdCliente = c.Id,
                                Moneda = comprobante.TipoMoneda,
                                Saldo = -comprobante.MontoTotalAPagar.Value
                            };

                            dalServices.InsertSaldoACuentaCliente(td, saldoACuentaCliente);
                        }
                        else
                        {
                            saldoACuentaCliente.Saldo += -comprobante.MontoTotalAPagar.Value;
                            dalServices.UpdateSaldoACuentaCliente(td, saldoACuentaCliente);
                        }
                    }

                    // Marks that the debit-note branch applied the voucher, so the credit-sale
                    // branch below does not apply it again.
                    bool procesoND = false;
                    // Only vouchers dated after the opening date apply their own amount. Earlier
                    // vouchers belong to the opening balance.
                    if (usarComprobanteComoSaldoInicial)
                    {
                        SaldoACuentaCliente saldoAcuentaCliente = null;
                        decimal montoSobrantePago = 0;

                        // When rechCom contains the looked-up text and matches the looked-up
                        // pattern, a surplus payment is read from the first match. The pattern is
                        // applied after line breaks are removed.
                        if (!string.IsNullOrEmpty(rechCom) && rechCom.Contains(StringTable.Get(230704)))
                        {
                            var rx = new Regex(StringTable.Get(230729));
                            var mc = rx.Matches(rechCom.Replace(Environment.NewLine, ""));
                            if (mc != null && mc.Count > 0)
                            {
                                // The amount is the text between the match's first 13 characters
                                // and its last 14, parsed in invariant culture. A value that fails
                                // to parse is logged and treated as 0.
                                var s = mc[0].Value.Substring(13, mc[0].Value.Length - 14 - 13);
                                try
                                {
                                    montoSobrantePago = decimal.Parse(s, CultureInfo.InvariantCulture);
                                }
                                catch (Exception)
                                {
                                    Logger.Warn(StringTable.Get(230806) + s);
                                    montoSobrantePago = 0;
                                }

                                // The surplus drops to 0 when there is no on-account balance, or
                                // when that balance is smaller. Example: a surplus of 50 against a
                                // balance of 30 is logged and zeroed.
                                saldoAcuentaCliente = dalServices.GetSaldoACuentaCliente(td, c.Id, comprobante.TipoMoneda);
                                if (saldoAcuentaCliente == null)
                                {
                                    montoSobrantePago = 0;
                                }
                                else if (saldoAcuentaCliente.Saldo < montoSobrantePago)
                                {
                                    Logger.Warn(StringTable.Get(230885) + string.Format(StringTable.Get(231008), montoSobrantePago, saldoAcuentaCliente.Saldo));
                                    montoSobrantePago = 0;
                                }
                            }
                        }

                        if (XmlUtils.EsNotaDebito(comprobante.TipoCfe))
                        {
                            procesoND = true;
                            try
                            {
                                // The amount applied is the debit total minus the credit-note
                                // offset, plus the surplus. Example: 100 - 55 + 10 = 55. The
                                // surplus is then taken from the on-account balance and recorded
                                // as an on-account payment.
                                ApplySaldoToComprobante(td, comprobante, (comprobante.MontoTotalAPagar ?? 0) - montoADescontar + montoSobrantePago, tipo);
                                if (saldoAcuentaCliente != null)
                                {
                                    saldoAcuentaCliente.Saldo -= montoSobrantePago;
                                    dalServices.UpdateSaldoACuentaCliente(td, saldoAcuentaCliente);

                                    PagoACuentaCliente pagoACuentaCliente = new PagoACuentaCliente();
                                    pagoACuentaCliente.IdCliente = c.Id;
                                    pagoACuentaCliente.Monto = montoSobrantePago;
                                    pagoACuentaCliente.Fecha = DateTime.Now;
                                    pagoACuentaCliente.Moneda = comprobante.TipoMoneda;
                                    pagoACuentaCliente.Comentario = StringTable.Get(231097);

                                    dalServices.InsertPagoACuentaCliente(td, pagoACuentaCliente);

                                    var movimientoPorComprobante = new MovimientoPorComprobante();
                                    // The payment is inserted before the movement so that its Id
                                    // can serve as the movement's reference.
                                    movimientoPorComprobante.IdReferencia = pagoACuentaCliente.Id;
                                    movimientoPorComprobante.IdComprobante = comprobante.Id;
                                    movimientoPorComprobante.TipoReferencia = TipoReferencia.PagoACuentaCliente;
                                    movimientoPorComprobante.TipoReferenciado = tipo;
                                    movimientoPorComprobante.Monto = pagoACuentaCliente.Monto;

                                    var existente = dalServices.GetMovimientoPorComprobante(
                                        td,
                                        movimientoPorComprobante.IdReferencia,
                                        movimientoPorComprobante.IdComprobante,
                                        movimientoPorComprobante.TipoReferencia,
                                        movimientoPorComprobante.TipoReferenciado);

                                    if (existente == null)
                                        dalServices.InsertMovimientoPorComprobante(td, movimientoPorComprobante);
                                    else
                                    {
                                        existente.MontoSaldoAFavor = movimientoPorComprobante.MontoSaldoAFavor;
                                        existente.Monto = movimientoPorComprobante.Monto;
                                        dalServices.UpdateMovimientoPorComprobante(td, movimientoPorComprobante);
                                    }
                                }
                            }
                            catch (System.ApplicationException apex)
                            {
                                // If an ApplicationException is raised, the voucher is applied
                                // again without the surplus.
                                Logger.Warn(StringTable.Get(231204), apex);
                                ApplySaldoToComprobante(td, comprobante, (comprobante.MontoTotalAPagar ?? 0) - montoADescontar, tipo);
                            }
                        }

                        // Credit sales apply only the surplus as payment. A debit note already
                        // handled above is excluded by procesoND.
                        if (!procesoND && comprobante.FormaPago == FormaPago.CreditoAlCobro)
                        {
                            try
                            {
                                if (marcarComoAceptado)
                                {
                                    // With marcarComoAceptado the saldo is set directly. It is
                                    // flagged when the surplus equals the whole total, for example
                                    // a total of 100 with a surplus of 100.
                                    dalServices.UpdateSaldo(td, comprobante.Id, comprobante.MontoTotalAPagar == montoSobrantePago, decimal.Zero + montoSobrantePago, tipo);
                                }
                                else
                                    ApplySaldoToComprobante(td, comprobante, decimal.Zero + montoSobrantePago, tipo);

                                // Same balance reduction, payment and linking movement as in the
                                // debit-note branch.
                                if (saldoAcuentaCliente != null)
                                {
                                    saldoAcuentaCliente.Saldo -= montoSobrantePago;
                                    dalServices.UpdateSaldoACuentaCliente(td, saldoAcuentaCliente);

                                    PagoACuentaCliente pagoACuentaCliente = new PagoACuentaCliente();
                                    pagoACuentaCliente.IdCliente = c.Id;
                                    pagoACuentaCliente.Monto = montoSobrantePago;
                                    pagoACuentaCliente.Fecha = DateTime.Now;
                                    pagoACuentaCliente.Moneda = comprobante.TipoMoneda;
                                    pagoACuentaCliente.Comentario = StringTable.Get(231097);

                                    dalServices.InsertPagoACuentaCliente(td, pagoACuentaCliente);

                                    var movimientoPorComprobante = new MovimientoPorComprobante();
                                    movimientoPorComprobante.IdReferencia = pagoACuentaCliente.Id;
                                    movimientoPorComprobante.IdComprobante = comprobante.Id;
                                    movimientoPorComprobante.TipoReferencia = TipoReferencia.PagoACuentaCliente;
                                    movimientoPorComprobante.TipoReferenciado = tipo;
                                    movimientoPorComprobante.Monto = pagoACuentaCliente.Monto;

                                    var existente = dalServices.GetMovimientoPorComprobante(
                                        td,
                                        movimientoPorComprobante.IdReferencia,
                                        movimientoPorComprobante.IdComprobante,
                                        movimientoPorComprobante.TipoReferencia,
                                        movimientoPorComprobante.TipoReferenciado);

                                    if (existente == null)
                                        dalServices.InsertMovimientoPorComprobante(td, movimientoPorComprobante);
                                    else
                                    {
                                        existente.MontoSaldoAFavor = movimientoPorComprobante.MontoSaldoAFavor;
                                        existente.Monto = movimientoPorComprobante.Monto;
                                        dalServices.UpdateMovimientoPorComprobante(td, movimientoPorComprobante);
                                    }
                                }
                            }
                            catch (System.ApplicationException apex)
                            {
                                Logger.Warn(StringTable.Get(231204), apex);
                                // On failure the voucher gets a zero application, without the
                                // surplus.
                                ApplySaldoToComprobante(td, comprobante, decimal.Zero, tipo);
                            }
                        }
                        else if (comprobante.FormaPago == FormaPago.ContadoAlPago)
                        {
                            // Cash vouchers apply and record the surplus only when it is nonzero,
                            // and any failure is only logged.
                            if (montoSobrantePago != decimal.Zero)
                            {
                                try
                                {
                                    ApplySaldoToComprobante(td, comprobante, montoSobrantePago, tipo);
                                    if (saldoAcuentaCliente != null)
                                    {
                                        saldoAcuentaCliente.Saldo -= montoSobrantePago;
                                        dalServices.UpdateSaldoACuentaCliente(td, saldoAcuentaCliente);

                                        PagoACuentaCliente pagoACuentaCliente = new PagoACuentaCliente();
                                        pagoACuentaCliente.IdCliente = c.Id;
                                        pagoACuentaCliente.Monto = montoSobrantePago;
                                        pagoACuentaCliente.Fecha = DateTime.Now;
                                        pagoACuentaCliente.Moneda = comprobante.TipoMoneda;
                                        pagoACuentaCliente.Comentario = StringTable.Get(231097);

                                        dalServices.InsertPagoACuentaCliente(td, pagoACuentaCliente);

                                        var movimientoPorComprobante = new MovimientoPorComprobante();
                                        movimientoPorComprobante.IdReferencia = pagoACuentaCliente.Id;
                                        movimientoPorComprobante.IdComprobante = comprobante.Id;
                                        movimientoPorComprobante.TipoReferencia = TipoReferencia.PagoACuentaCliente;
                                        movimientoPorComprobante.TipoReferenciado = tipo;
                                        movimientoPorComprobante.Monto = pagoACuentaCliente.Monto;

                                        var existente = dalServices.GetMovimientoPorComprobante(
                                            td,
                                            movimientoPorComprobante.IdReferencia,
                                            movimientoPorComprobante.IdComprobante,
                                            movimientoPorComprobante.TipoReferencia,
                                            movimientoPorComprobante.TipoReferenciado);

                                        if (existente == null)
                                            dalServices.InsertMovimientoPorComprobante(td, movimientoPorComprobante);
                                        else
                                        {
                                            existente.MontoSaldoAFavor = movimientoPorComprobante.MontoSaldoAFavor;
                                            existente.Monto = movimientoPorComprobante.Monto;
                                            dalServices.UpdateMovimientoPorComprobante(td, movimientoPorComprobante);
                                        }
                                    }
                                }
                                catch (System.ApplicationException apex)
                                {
                                    Logger.Warn(StringTable.Get(231204), apex);
                                }
                            }

                            // Runs for every cash voucher reaching this branch, whether or not a
                            // surplus was found.
                            UpdateAccountBalance(td, comprobante, tipo, c.Id, StringTable.Get(231297), marcarComoAceptado);
                        }
                    }
                }

                if(c != null)
                {
                    // Recalculation runs for every resolved customer, collection vouchers
                    // included. The key joins company id, customer id and currency with a
                    // looked-up separator. It is released in the finally block even if a data call
                    // throws.
                    PosErpProcessorRequestLockManager SemaforoDeudaCd = PosErpProcessorRequestLockManager.GetInstance();
                    object ClaveSincroDeudaC = SemaforoDeudaCd.ObtenerAccesoExclusivoDeuda(
                        comprobante.IdEmpresa + StringTable.Get(60815) + c.Id + StringTable.Get(60815) + comprobante.TipoMoneda);

                    try
                    {
                        // Due-date recalculation (porVencimiento true) uses FechaVencimiento when
                        // present, and FechaComprobante otherwise.
                        if (comprobante.FechaVencimiento != null)
                        {
                            if (comprobante.FechaVencimiento > DateTime.Now)
                            {
                                // A future date schedules recalculation at that date.
                                dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaVencimiento.Value);
                            }
                            else
                            {
                                // A past date invalidates the debtor and schedules the first 30,
                                // 60 or 90-day mark still ahead. Example: a due date 40 days ago
                                // schedules day 60, 20 days ahead. A date 100 days ago schedules
                                // nothing.
                                dalServices.InvalidarDeudor(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, true);
                                if (comprobante.FechaVencimiento.Value.AddDays(30) > DateTime.Now)
                                    dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaVencimiento.Value.AddDays(30));
                                else if (comprobante.FechaVencimiento.Value.AddDays(60) > DateTime.Now)
                                    dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaVencimiento.Value.AddDays(60));
                                else if (comprobante.FechaVencimiento.Value.AddDays(90) > DateTime.Now)
                                    dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaVencimiento.Value.AddDays(90));
                            }
                        }
                        else
                        {
                            // Without a due date, the voucher date drives the due-based
                            // recalculation in the same way.
                            if (comprobante.FechaComprobante > DateTime.Now)
                            {
                                dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaComprobante);
                            }
                            else
                            {
                                dalServices.InvalidarDeudor(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, true);
                                if (comprobante.FechaComprobante.AddDays(30) > DateTime.Now)
                                    dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaComprobante.AddDays(30));
                                else if (comprobante.FechaComprobante.AddDays(60) > DateTime.Now)
                                    dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaComprobante.AddDays(60));
                                else if (comprobante.FechaComprobante.AddDays(90) > DateTime.Now)
                                    dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: true, comprobante.FechaComprobante.AddDays(90));
                            }
                        }

                        // The voucher-date recalculation (porVencimiento false) always runs,
                        // independent of the due date, with the same 30, 60 and 90-day marks.
                        if (comprobante.FechaComprobante > DateTime.Now)
                        {
                            dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: false, comprobante.FechaComprobante);
                        }
                        else
                        {
                            dalServices.InvalidarDeudor(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, false);
                            if (comprobante.FechaComprobante.AddDays(30) > DateTime.Now)
                                dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: false, comprobante.FechaComprobante.AddDays(30));
                            else if (comprobante.FechaComprobante.AddDays(60) > DateTime.Now)
                                dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: false, comprobante.FechaComprobante.AddDays(60));
                            else if (comprobante.FechaComprobante.AddDays(90) > DateTime.Now)
                                dalServices.ActualizarRecalcularAPartirDe(td, comprobante.IdEmpresa, c.Id, comprobante.TipoMoneda, porVencimiento: false, comprobante.FechaComprobante.AddDays(90));
                        }
                    }
                    finally
                    {
                        // Releasing in finally keeps an exception in the recalculation from
                        // leaving the key held.
                        SemaforoDeudaCd.LiberarAccesoExclusivo(ClaveSincroDeudaC);
                    }
                }

                // Annulled vouchers, and vouchers not after the opening date, post no movement.
                // usarComprobanteComoSaldoInicial is only true when c was resolved, so c.Id is
                // available here.
                if(usarComprobanteComoSaldoInicial && !comprobante.Anulado)
                {
                    long idCliente = c.Id;
                    MovimientoCuentaCliente movsAGenerar = null;
                    movsAGenerar = BuildCustomerAccountMovement(td, comprobante, false);

                    if (movsAGenerar != null)
                    {
                        // The built movement's debit, credit and date update the customer's
                        // running balance. Nothing is posted when the builder returns null.
                        dalServices.UpdateBalanceCuentaCliente(td, idCliente, movsAGenerar.IdEmpresa, movsAGenerar.Moneda, movsAGenerar.MontoDebe, movsAGenerar.MontoHaber, movsAGenerar.Fecha.Value);
                    }
                }
            }
        }

        #endregion

    }
}
