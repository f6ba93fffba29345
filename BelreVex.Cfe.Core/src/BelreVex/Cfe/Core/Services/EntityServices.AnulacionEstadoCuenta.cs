/*
 * Reverses the customer-account effects of voiding an emitted electronic fiscal document (CFE) and
 * returns the amount still to be credited to the customer. Nothing is done unless ERP functions
 * are enabled and the document's customer has an opening-balance date in the document's currency.
 * A collection document voids its linked receipt. A credit note (other than an e-boleta) is first
 * netted against the debit notes that reference it, then gives back the balance it had applied to
 * other documents and to movements from before the opening date, and lowers the customer's
 * on-account balance. Other billing documents reverse their charge and return to the customer any
 * credit applied against them by receipts, documents, advances or withholdings. Every read and
 * write goes through dalServices under one transaction descriptor, and only the credit-note path
 * can return a nonzero amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Transactions;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IdentityModel.Tokens;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.html;
using iTextSharp.text.html.simpleparser;

using DevExpress.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraReports.UI;

using Ionic.Zip;


using Trx.Logging;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

using BelreVex.Cfe.Common.Mail;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

using Newtonsoft.Json;
using BelreVex.Cfe.Dal.SqlServer;
using HtmlAgilityPack;
using System.Text.Encodings.Web;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        #region Anular Estado de Cuenta

        /// <summary>
        /// Returns the part of a voided credit note that could not be absorbed by debit notes,
        /// referenced documents or pre-opening balances. Every other path returns 0. When
        /// montoAnularPorDebito is given, it replaces the document total as the starting amount and
        /// the debit-note netting is skipped. porNotaDebito marks a call made while handling a
        /// debit note: it only changes the log text and stops the customer's on-account balance and
        /// account movements from being touched.
        /// </summary>
        public decimal AnularCfeEstadoCuenta(ITransactionDescriptor td, CfeBase comprobante, bool testing = false, bool porNotaDebito = false, decimal? montoAnularPorDebito = null)
        {
            #region Test
            // In testing mode the caller's descriptor is replaced by a fresh one, which is
            // committed just before returning. This commit is not reached by the early return for
            // a customer without an opening date.
            if (testing)
            {
                td = dalServices.GetTransactionDescriptor(true);
            }
            #endregion

            // Stays 0 on every path except the credit-note one, so collection documents, invoices
            // and debit notes always return 0.
            decimal montoACuenta = 0;

            // When ERP functions are disabled, no account data is read or written and the method
            // returns 0.
            if (ServiciosUcfe.TieneFuncionesErp())
            {
                Cliente cliente = null;
                // The customer is looked up through the emitted document's id, so a document with
                // no linked customer leaves cliente null.
                cliente = dalServices.GetClienteFromCfeEmitido(td, comprobante.Id);
                DateTime? fechaInicial = null;
                if (cliente != null && comprobante.TipoMoneda != null)
                {
                    fechaInicial = dalServices.GetFechaBalanceInicialCliente(td, cliente.Id, comprobante.TipoMoneda);
                }

                // fechaInicial is set only when both the customer and the currency are present.
                // Past this return, cliente and comprobante.TipoMoneda are therefore non-null, and
                // the later cliente.Id accesses rely on that.
                if (!fechaInicial.HasValue)
                {
                    return montoACuenta;
                }

                // A null Cobranza counts as false, so such documents take the credit-note or
                // invoice path.
                if (comprobante.Cobranza.HasValue && comprobante.Cobranza.Value)
                {
                    //anular recibo relacionado con comprobante por su identificador
                    Recibo recibo = dalServices.GetReciboByIdCfeCobranza(td, comprobante.Id);
                    // Voiding the receipt is delegated to AnularRecibo. A collection document with
                    // no receipt found leaves the accounts untouched.
                    if (recibo != null) AnularRecibo(recibo, td);
                }
                else
                {
                    List<MovimientoPorComprobante> movimientos = null;
                    // E-boleta credit notes fall through to the else branch, where the type filter
                    // on e-boletas then excludes them as well, so they change nothing.
                    if (XmlUtils.EsNotaCredito(comprobante.TipoCfe) && !XmlUtils.EsEBoleta(comprobante.TipoCfe))
                    {
                        bool montoCalculadoPorDebitos = false;
                        // Netting against debit notes runs only when the caller did not supply the
                        // amount to void.
                        if (!montoAnularPorDebito.HasValue)
                        {
                            #region Find Comprobantes Asociados

                            // Finds the emitted documents that reference this credit note by type,
                            // series and number. Only non-annulled debit notes among them count.
                            List<CfeEmitido> debitos = dalServices.GetCfeEmitidoReferenciaByTipoSerieNumero(td, comprobante.TipoCfe, comprobante.Serie, comprobante.Numero);
                            if (debitos != null && debitos.Count > 0)
                            {
                                decimal montoAjusteFacFiscal = 0;
                                foreach (var debito in debitos)
                                {
                                    // Annulled debit notes and any non-debit reference are
                                    // skipped, so they add nothing to the adjustment total.
                                    if (!XmlUtils.EsNotaDebito(debito.TipoCfe) || debito.Anulado) continue;
                                    montoAjusteFacFiscal += debito.MontoTotalAPagar ?? 0;

                                    //buscar saldo de la nota de debito
                                    var montoReferencia = (comprobante.MontoTotalAPagar ?? 0) >= (debito.MontoTotalAPagar ?? 0) ? (debito.MontoTotalAPagar ?? 0) : (comprobante.MontoTotalAPagar ?? 0);
                                    // The debit note's balance is lowered by the smaller of the
                                    // two totals. Example: a 1000 credit note against a 300 debit
                                    // note lowers the debit note by 300. When the balance is
                                    // smaller than that amount, the balance is left unchanged, but
                                    // the debit total still counts in the adjustment.
                                    var saldo = dalServices.GetSaldo(td, debito.Id, TipoReferencia.CfeEmitido);
                                    if (saldo != null && saldo.Item2 != null && (decimal)saldo.Item2 >= montoReferencia)
                                    {
                                        var montoSaldo = (decimal)saldo.Item2 - montoReferencia;
                                        // The flag passed is true only when the new balance equals
                                        // the debit note's full total, which can happen only if
                                        // montoReferencia is 0.
                                        dalServices.UpdateSaldo(td, debito.Id, (debito.MontoTotalAPagar == montoSaldo), (decimal)montoSaldo, TipoReferencia.CfeEmitido);
                                    }

                                }

                                // Credit beyond all non-annulled debit notes stays on account,
                                // floored at 0. Example: a 1000 credit note with one 300 debit
                                // note leaves 700. This is reached only when the reference list is
                                // non-empty, which also sets montoCalculadoPorDebitos.
                                montoACuenta = comprobante.MontoTotalAPagar > montoAjusteFacFiscal ? (comprobante.MontoTotalAPagar.Value - montoAjusteFacFiscal) : 0;
                                montoCalculadoPorDebitos = true;
                            }

                            #endregion
                        }

                        // Loads the movements in which this credit note's amount was applied to
                        // other documents. Their balances are given back in the loop below.
                        movimientos = dalServices.GetMovimientosPorComprobante(td, comprobante.Id, 0, false);
                        #region Find Movimientos Relacionados

                        // Ends up holding the MontoSaldoAFavor of the last movement in the list,
                        // or the remainder of the recovery step when one is left. It is the amount
                        // later taken off the customer's on-account balance.
                        decimal montoNoUsado = 0;//saldo a favor no usado en facturas anteriores de clientes
                        decimal montoSaldoFavorViejo = 0;
                        //información de montos de ajuste sobre comprobantes relacionados
                        if (montoACuenta == 0 && !montoCalculadoPorDebitos)
                        {
                            // When debit notes already absorbed the whole note, montoACuenta stays
                            // 0 and no default is applied. Otherwise the supplied amount wins over
                            // the document total, with 0 when both are null.
                            var montoTotal = montoAnularPorDebito ?? comprobante.MontoTotalAPagar ?? 0;
                            montoACuenta = montoTotal;
                        }

                        if (movimientos != null)
                        {

                            #region Nota de Crédito
                            foreach (var movimiento in movimientos)
                            {
                                // Assigned before the date and annulment checks, so skipped
                                // movements also overwrite it.
                                montoNoUsado = movimiento.MontoSaldoAFavor ?? 0;

                                var comprobanteEmitido = CfeEmitido.Get(movimiento.IdComprobante, false, false, false, false);
                                var comprobanteBase = comprobanteEmitido;
                                // Documents dated on or before the opening date are not adjusted
                                // one by one. Their amounts are pooled in montoSaldoFavorViejo and
                                // recovered from the opening-date account movements below.
                                if (fechaInicial != null && comprobanteBase.FechaComprobante <= fechaInicial)
                                {
                                    montoSaldoFavorViejo = montoSaldoFavorViejo + movimiento.Monto;
                                    continue;
                                }
                                // Annulled documents and those observed by DGI keep their balance
                                // and consume none of the amount.
                                if (comprobanteBase.Anulado || comprobanteEmitido.ObservadoPorDgi == true)
                                {
                                    continue;
                                }
                                var saldoAjuste = dalServices.GetSaldo(td, movimiento.IdComprobante, TipoReferencia.CfeEmitido);
                                if (saldoAjuste != null && saldoAjuste.Item2 != null)
                                {
                                    // Each document absorbs at most its current balance. Example:
                                    // 700 to place against a balance of 500 sets the balance to 0
                                    // and leaves 200 for the next document. A balance of 0 skips
                                    // the update.
                                    var montoAjuste = montoACuenta <= (decimal)saldoAjuste.Item2 ? montoACuenta : (decimal)saldoAjuste.Item2;
                                    if (montoAjuste > 0)
                                    {
                                        Trx.Logging.LogManager.GetLogger().Debug("El comprobante " + movimiento.IdComprobante + " se le ajusta su saldo debido a la " + (porNotaDebito ? "nota de debito": "nota de credito") +" con identificador " + comprobante.Id + " con saldo " + (porNotaDebito ? "ajustado":"en cero") + " a " + saldoAjuste.Item2 + ", a " + montoAjuste);
                                        // The false flag is passed on every adjustment made in
                                        // this loop, whatever the resulting balance.
                                        dalServices.UpdateSaldo(td, movimiento.IdComprobante, false, (decimal) saldoAjuste.Item2 - montoAjuste, TipoReferencia.CfeEmitido);
                                        montoACuenta = montoACuenta - montoAjuste;
                                    }
                                }
                            }

                            #region recuperar saldo a favor no usado por facturas anteriores
                            // The fechaInicial check always passes here because of the early
                            // return. Only a positive pooled amount triggers the recovery.
                            if (fechaInicial != null && montoSaldoFavorViejo > 0)
                            {
                                // Recovery is capped by what is still on account. Example: 200 on
                                // account and 150 pooled gives montoRecuperar 150 and leaves
                                // montoACuenta at 50.
                                decimal montoRecuperar = montoACuenta > montoSaldoFavorViejo ? montoSaldoFavorViejo : montoACuenta;
                                montoACuenta = montoACuenta - montoRecuperar;
                                // The opening date is passed as both range bounds, so only the
                                // customer's movements in this currency on that date are returned.
                                var movimientosCliente = dalServices.GetMovimientosCliente(td, cliente.Id, comprobante.TipoMoneda, (DateTime)fechaInicial, (DateTime)fechaInicial);
                                if (movimientosCliente != null)
                                {
                                    foreach (var movimiento in movimientosCliente)
                                    {
                                        // A movement whose description names this document's
                                        // series and number is shrunk or deleted directly. Any
                                        // other movement only has its tracked balance lowered.
                                        if (movimiento.Descripcion.Contains("Facturación Electrónica " + comprobante.Serie + " " + comprobante.Numero.ToString()))
                                        {

                                            // Example: recovering 150 against a 100 opening charge
                                            // deletes the movement and leaves 50 for the next one.
                                            // Recovering 40 instead would lower the charge to 60
                                            // and stop the recovery.
                                            if (montoRecuperar >= (decimal)movimiento.MontoDebe)
                                            {
                                                DeleteMovimientoCuentaCliente(movimiento, td);
                                                montoRecuperar = montoRecuperar - (decimal)movimiento.MontoDebe;
                                            }
                                            else if (montoRecuperar != 0)
                                            {
                                                // Once montoRecuperar reaches 0, the else-if guard
                                                // keeps later matching movements untouched.
                                                movimiento.MontoDebe = movimiento.MontoDebe - montoRecuperar;
                                                UpdateMovimientoCuentaCliente(movimiento, td);
                                                montoRecuperar = 0;
                                            }

                                        }
                                        else
                                        {
                                            // The balance is read with TipoReferencia.Cta because
                                            // these are account movements, not emitted documents.
                                            var saldo = dalServices.GetSaldo(td, movimiento.Id, TipoReferencia.Cta);
                                            if (saldo != null && saldo.Item2 != null)
                                            {
                                                var montoAjuste = montoRecuperar <= (decimal)saldo.Item2 ? montoRecuperar : (decimal)saldo.Item2;
                                                if (montoAjuste != 0)
                                                {
                                                    // Example: recovering 50 from a balance of 80 leaves
                                                    // 30. The flag is true when the new balance equals
                                                    // the movement's full MontoDebe.
                                                    dalServices.UpdateSaldo(td, movimiento.Id, (decimal)saldo.Item2 - montoAjuste == movimiento.MontoDebe, (decimal)saldo.Item2 - montoAjuste, TipoReferencia.Cta);
                                                    montoRecuperar = montoRecuperar - montoAjuste;
                                                }
                                            }
                                        }
                                    }

                                    // Recovery that found no movement to absorb it replaces
                                    // montoNoUsado, so it is taken off the on-account balance
                                    // below.
                                    if (montoRecuperar > 0)
                                    {
                                        montoNoUsado = montoRecuperar;
                                    }
                                }
                            }

                            #endregion

                            #endregion
                            #endregion

                            // Runs only when the movement list was returned, since cliente is
                            // always non-null at this point.
                            if (cliente != null) InvalidateDebtors(td, comprobante.IdEmpresa, cliente.Id, comprobante.TipoMoneda);
                        }
                        else
                        {
                            // With no movement list, the whole note total is treated as unused
                            // credit.
                            montoNoUsado = comprobante.MontoTotalAPagar ?? 0;
                        }

                        // Skipped for debit-note calls and when nothing is unused.
                        if (cliente != null && !porNotaDebito && montoNoUsado > 0)
                        {
                            var saldoCliente = dalServices.GetSaldoACuentaCliente(td, cliente.Id, comprobante.TipoMoneda);
                            if (saldoCliente != null)
                            {
                                saldoCliente.Saldo = saldoCliente.Saldo - montoNoUsado;
                                // The on-account balance never goes negative. Example: a balance
                                // of 80 minus 120 unused credit stores 0. Without an existing
                                // balance row, nothing is written.
                                if (saldoCliente.Saldo < 0) saldoCliente.Saldo = 0;
                                dalServices.UpdateSaldoACuentaCliente(td, saldoCliente);
                            }
                        }

                        // True when the document is dated after the opening date. Notes from
                        // before the opening are already reflected in the opening balance.
                        bool noAnuladaAntesDeLaApertura = (fechaInicial != null && comprobante.FechaComprobante > fechaInicial);

                        //actualizar movimientos de cuentas de cliente
                        if (noAnuladaAntesDeLaApertura && cliente != null && !porNotaDebito)
                        {
                            // The negated total goes in the second amount position, the same
                            // position used when a receipt is reversed, while invoices are
                            // reversed in the first position.
                            dalServices.UpdateBalanceCuentaCliente(td, cliente.Id, comprobante.IdEmpresa, comprobante.TipoMoneda, 0, -1 * comprobante.MontoTotalAPagar, comprobante.FechaComprobante);
                        }
                    }
                    else
                    {
                        // Remitos, resguardos (including export and contingency variants) and
                        // e-boletas move no customer balance, so their voiding changes nothing
                        // here.
                        if (comprobante.TipoCfe != CfeTypes.ERemito && comprobante.TipoCfe != CfeTypes.ERemitoContingencia && comprobante.TipoCfe != CfeTypes.ERemitoExp && comprobante.TipoCfe != CfeTypes.ERemitoExpContingencia && comprobante.TipoCfe != CfeTypes.EResguardo && comprobante.TipoCfe != CfeTypes.EResguardoContingencia && !XmlUtils.EsEBoleta(comprobante.TipoCfe))
                        {
                            if (cliente != null)
                            {

                                // Reverses the document's charge on the customer account at its
                                // own date, using the first amount position.
                                dalServices.UpdateBalanceCuentaCliente(td, cliente.Id, comprobante.IdEmpresa, comprobante.TipoMoneda, -1 * comprobante.MontoTotalAPagar, 0, comprobante.FechaComprobante);

                                if (XmlUtils.EsNotaDebito(comprobante.TipoCfe))
                                {
                                    // The loop below acts only on non-annulled credit notes among
                                    // the returned documents, even though the variable is named
                                    // debito.
                                    List<CfeBase> debitos = GetCfeReferenciados(td, comprobante, true, false, false);
                                    if (debitos != null)
                                    {
                                        foreach (CfeBase debito in debitos)
                                        {
                                            if (XmlUtils.EsNotaCredito(debito.TipoCfe) && !debito.Anulado)
                                            {
                                                // The credited amount is the smaller of the two
                                                // totals when both are known. Example: a 500 credit
                                                // note linked to a 300 debit note adds 300. When
                                                // either total is null, the credit note's own total
                                                // is used.
                                                var montoNotaCredito = debito.MontoTotalAPagar > comprobante.MontoTotalAPagar && debito.MontoTotalAPagar != null && comprobante.MontoTotalAPagar != null ? comprobante.MontoTotalAPagar : debito.MontoTotalAPagar;
                                                SaldoACuentaCliente saldoCliente =
                                                    dalServices.GetSaldoACuentaCliente(td, cliente.Id, comprobante.TipoMoneda);
                                                // Creates the customer's on-account balance when
                                                // none exists for this currency, instead of adding
                                                // to it.
                                                if (saldoCliente == null)
                                                {
                                                    saldoCliente = new SaldoACuentaCliente()
                                                    {
                                                        IdCliente = cliente.Id,
                                                        Moneda = comprobante.TipoMoneda,
                                                        Saldo = montoNotaCredito ?? 0
                                                    };
                                                    dalServices.InsertSaldoACuentaCliente(td, saldoCliente);
                                                }
                                                else
                                                {
                                                    saldoCliente.Saldo += (montoNotaCredito ?? 0);
                                                    dalServices.UpdateSaldoACuentaCliente(td, saldoCliente);
                                                }
                                            }
                                        }
                                    }
                                }

                                #region actualizar los movimientos relacionados a saldo a favor en nota de debito
                                // The true argument loads the other side of the link: receipts,
                                // documents, advances and withholdings that were applied against
                                // this document.
                                movimientos = dalServices.GetMovimientosPorComprobante(td, comprobante.Id, 0, true);
                                if (movimientos != null)
                                {
                                    for (int i = 0; i < movimientos.Count; i++)
                                    {
                                        if (movimientos[i].TipoReferencia == TipoReferencia.Recibo)
                                        {
                                            Recibo recibo = dalServices.GetRecibo(td, (int)movimientos[i].IdReferencia);
                                            // A receipt numbered 0 is voided outright and its
                                            // amount reversed on the account. A numbered receipt
                                            // instead has the applied amount returned to the
                                            // customer as on-account credit.
                                            if (recibo.Numero == 0)
                                            {
                                                dalServices.AnularRecibo(td, recibo);
                                                dalServices.UpdateBalanceCuentaCliente(td, recibo.IdCliente, recibo.IdEmpresa, recibo.Moneda, 0, -1 * recibo.Monto, recibo.Fecha);
                                            }
                                            else
                                            {
                                                // The customer's on-account balance grows by the
                                                // amount the receipt had applied to this document.
                                                SaldoACuentaCliente saldo =
                                                    dalServices.GetSaldoACuentaCliente(td, cliente.Id, comprobante.TipoMoneda);
                                                if (saldo == null)
                                                {
                                                    saldo = new SaldoACuentaCliente()
                                                    {
                                                        IdCliente = cliente.Id,
                                                        Moneda = comprobante.TipoMoneda,
                                                        Saldo = movimientos[i].Monto
                                                    };
                                                    dalServices.InsertSaldoACuentaCliente(td, saldo);
                                                }
                                                else
                                                {
                                                    saldo.Saldo += movimientos[i].Monto;
                                                    dalServices.UpdateSaldoACuentaCliente(td, saldo);
                                                }
                                                // Every reference of the receipt gets the same
                                                // applied amount added to its MontoSaldoAFavor,
                                                // whatever the reference.
                                                for (int j = 0; j < recibo.Referencias.Count; j++)
                                                {
                                                    recibo.Referencias[j].MontoSaldoAFavor =
                                                        (recibo.Referencias[j].MontoSaldoAFavor ?? 0) + movimientos[i].Monto;
                                                    dalServices.UpdateMovimientoPorComprobante(td, recibo.Referencias[j]);
                                                }
                                            }
                                        }
                                        else if (movimientos[i].TipoReferencia == TipoReferencia.CfeEmitido)
                                        {
                                            // Starts with the full applied amount. Non-annulled
                                            // debit notes referencing the applying document are
                                            // taken off it below.
                                            decimal montoRestar = movimientos[i].Monto;
                                            var debito = CfeEmitido.Get(movimientos[i].IdReferencia, false, false, false, false);
                                            var debitos = dalServices.GetCfeEmitidoReferenciaByTipoSerieNumero(td, debito.TipoCfe, debito.Serie, debito.Numero);

                                            if (debitos != null && debitos.Count > 0)
                                            {
                                                decimal montoIgualarADebitos;
                                                montoIgualarADebitos = 0;
                                                foreach (var debit in debitos)
                                                {
                                                    if (!XmlUtils.EsNotaDebito(debit.TipoCfe) || debit.Anulado) continue;
                                                    montoIgualarADebitos += debit.MontoTotalAPagar ?? 0;
                                                    // Recomputed from the running sum, so after the loop
                                                    // it equals the applied amount minus all qualifying
                                                    // debit notes. Example: 400 applied with debit notes
                                                    // of 100 and 150 gives 150.
                                                    montoRestar = movimientos[i].Monto - montoIgualarADebitos;
                                                    
                                                }
                                            }

                                            // Credit that the debit notes fully absorbed (0 or
                                            // less) is not returned to the customer.
                                            if (montoRestar > 0)
                                            {
                                                //devolver ajustes
                                                #region devolver ajustes
                                                List<MovimientoPorComprobante> ajustes = dalServices.GetMovimientosPorComprobante(td, movimientos[i].IdReferencia, 0, false);
                                                
                                                SaldoACuentaCliente saldo =
                                                    dalServices.GetSaldoACuentaCliente(td, cliente.Id, comprobante.TipoMoneda);
                                                if (saldo == null)
                                                {
                                                    saldo = new SaldoACuentaCliente()
                                                    {
                                                        IdCliente = cliente.Id,
                                                        Moneda = comprobante.TipoMoneda,
                                                        Saldo = montoRestar
                                                    };
                                                    dalServices.InsertSaldoACuentaCliente(td, saldo);
                                                }
                                                else
                                                {
                                                    saldo.Saldo += montoRestar;
                                                    dalServices.UpdateSaldoACuentaCliente(td, saldo);
                                                }
                                                // The ajustes null check is part of the loop
                                                // condition, so a missing list skips the
                                                // per-movement updates while the on-account balance
                                                // is still raised.
                                                for (int j = 0; ajustes != null && j < ajustes.Count; j++)
                                                {
                                                    ajustes[j].MontoSaldoAFavor =
                                                        (ajustes[j].MontoSaldoAFavor ?? 0) + montoRestar;
                                                    dalServices.UpdateMovimientoPorComprobante(td, ajustes[j]);
                                                }
                                                #endregion
                                            }
                                        }
                                        else if (movimientos[i].TipoReferencia == TipoReferencia.AnticipoCliente)
                                        {
                                            // Customer advances are handed to
                                            // CancelarPagoACuentaCliente with the movement's full
                                            // amount.
                                            CancelarPagoACuentaCliente(movimientos[i], movimientos[i].Monto,
                                                cliente.Id, comprobante.TipoMoneda, comprobante, td);
                                        }
                                        else if (movimientos[i].TipoReferencia == TipoReferencia.Resguardo)
                                        {
                                            // A withholding has the applied amount added to each
                                            // of its references and to the customer's on-account
                                            // balance, creating that balance if it is missing.
                                            ResguardoRecibido resguardo = dalServices.GetResguardoRecibido(td, (int)movimientos[i].IdReferencia);
                                            for (int j = 0; j < resguardo.Referencias.Count; j++)
                                            {
                                                resguardo.Referencias[j].MontoSaldoAFavor =
                                                    (resguardo.Referencias[j].MontoSaldoAFavor ?? 0) + movimientos[i].Monto;
                                                dalServices.UpdateMovimientoPorComprobante(td, resguardo.Referencias[j]);
                                            }
                                            SaldoACuentaCliente saldo =
                                                dalServices.GetSaldoACuentaCliente(td, cliente.Id, comprobante.TipoMoneda);
                                            if (saldo == null)
                                            {
                                                saldo = new SaldoACuentaCliente()
                                                {
                                                    IdCliente = cliente.Id,
                                                    Moneda = comprobante.TipoMoneda,
                                                    Saldo = movimientos[i].Monto
                                                };
                                                dalServices.InsertSaldoACuentaCliente(td, saldo);
                                            }
                                            else
                                            {
                                                saldo.Saldo += movimientos[i].Monto;
                                                dalServices.UpdateSaldoACuentaCliente(td, saldo);
                                            }
                                        }
                                    }
                                }
                                #endregion

                                //actualizar saldo a favor de cliente
                                #region actualizar saldo a favor de cliente
                                if ((comprobante.MontoTotalAPagar ?? 0) < 0 && comprobante.FechaComprobante > fechaInicial)
                                {
                                    // Applies only to documents with a negative total dated after
                                    // the opening date. fechaInicial is always set here, so the
                                    // comparison never meets a null date.
                                    SaldoACuentaCliente saldoCliente =
                                        dalServices.GetSaldoACuentaCliente(td, cliente.Id, comprobante.TipoMoneda);
                                    if (saldoCliente != null)
                                    {
                                        // The multiplication binds before ??, so the absolute
                                        // value of the negative total is subtracted. Example: a
                                        // total of -200 lowers a 500 balance to 300, and a 150
                                        // balance is floored at 0.
                                        saldoCliente.Saldo = saldoCliente.Saldo - (-1 * comprobante.MontoTotalAPagar ?? 0);
                                        if (saldoCliente.Saldo < 0) saldoCliente.Saldo = 0;
                                        dalServices.UpdateSaldoACuentaCliente(td, saldoCliente);
                                    }
                                }
                                #endregion

                                // The document's tracked balance is reset to its full total with
                                // the flag set, but only when a balance row exists.
                                var saldoCfe = dalServices.GetSaldo(td, comprobante.Id, TipoReferencia.CfeEmitido);
                                if (saldoCfe != null && saldoCfe.Item2 != null)
                                {
                                    dalServices.UpdateSaldo(td, comprobante.Id, true, (decimal) comprobante.MontoTotalAPagar, TipoReferencia.CfeEmitido);
                                }
                                // Debtor data for this company, customer and currency is
                                // invalidated after the balances have changed.
                                InvalidateDebtors(td, comprobante.IdEmpresa, cliente.Id, comprobante.TipoMoneda);

                            }
                        }
                    }
                    
                }
            }

            #region Test

            // Commits only the transaction this method created in testing mode. In normal use,
            // committing is left to the owner of td.
            if (testing)
            {
                td.Transaction.Commit();
            }

            #endregion

            // After the early-return guard, this is 0 for every path except the credit-note one.
            return montoACuenta;
        }
        #endregion
    }
}
