/*
 * Saves a receipt inside the caller's transaction and spreads its amount over the customer's
 * accounts. It validates the date and number, then inserts the receipt or reuses an annulled one
 * for the same cobranza. It then walks recibo.Referencias: CfeEmitido amounts go to that CFE's
 * saldo through ApplySaldoToComprobante, and INVOICE amounts are spread over pending debit
 * movements. Every other reference is stored as a link from the receipt. Any gap between
 * recibo.Monto and the references' total goes to the on-account balance. Payment methods, the
 * account balance, period invalidation and debtor invalidation follow. Nothing is committed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Returns recibo.Id as it stands after the insert, or, when an annulled cobranza receipt
        /// is reused, that receipt's Id.
        /// </summary>
        private int SaveRecibo(ITransactionDescriptor td, Recibo recibo)
        {
            DateTime? fechaBalanceCliente = dalServices.GetFechaBalanceInicialCliente(td, recibo.IdCliente, recibo.Moneda);
            // The receipt must be dated strictly after the customer's initial balance date for its
            // currency, so the balance date itself is rejected. With no balance date there is no
            // restriction.
            if (fechaBalanceCliente != null && recibo.Fecha <= fechaBalanceCliente)
            {
                throw new ApplicationException("Fecha de recibo es anterior o igual a la fecha de balance inicial");
            }

            // Numbers 0 and -1 skip the duplicate check. Any other number clashes only with a
            // receipt of the same company that is not annulled.
            if (recibo.Numero != 0 && recibo.Numero != -1)
            {
                var reciboCarga = dalServices.GetReciboByNumero(td, recibo.Numero, recibo.IdEmpresa);
                if (reciboCarga != null && (reciboCarga.Anulado == null || reciboCarga.Anulado == false))
                {
                    throw new ApplicationException("Número de recibo " + recibo.Numero);
                }
            }

            // A cobranza has at most one live receipt. If none is stored the receipt is inserted,
            // an annulled one is overwritten keeping its Id, and a live one is rejected.
            if (recibo.IdCfeCobranza != null)
            {
                var  reciboCarga = dalServices.GetReciboByIdCfeCobranza(td, recibo.IdCfeCobranza.Value);
                if (reciboCarga == null)
                {
                    dalServices.InsertRecibo(td, recibo);
                }
                else
                {
                    bool? anulado = reciboCarga.Anulado; 
                    if (anulado.GetValueOrDefault() == true)
                    {
                        recibo.Id = reciboCarga.Id;
                        dalServices.UpdateRecibo(td, recibo);
                    }
                    else
                    {
                        throw new ApplicationException("Cobranza ya se encuentra cargada en el sistema.");
                    }
                }
            }
            else
            {
                dalServices.InsertRecibo(td, recibo);
            }

            var movComprobantes = new Dictionary<int, MovimientoPorComprobante>();

            var totalAPagar = 0.0m;

            if (recibo.Referencias != null)
            {
                // The total is summed before the loop below lowers INVOICE amounts, so it stays
                // the requested total used for the saldo-a-favor difference.
                totalAPagar = recibo.Referencias.Sum(m => m.Monto);

                var fechaBalanceInicial = dalServices.GetFechaBalanceInicialCliente(td, recibo.IdCliente, recibo.Moneda);

                for (int i = 0; i < recibo.Referencias.Count; i++)
                {
                    var movCuenta = recibo.Referencias[i];

                    // Non-INVOICE references become links from this receipt (RECIBO, recibo.Id).
                    // INVOICE references are left alone because their rows are created per
                    // movement below.
                    if (movCuenta.TipoReferenciado != TipoReferencia.INVOICE)
                    {
                        movCuenta.IdReferencia = recibo.Id;
                        movCuenta.TipoReferencia = TipoReferencia.RECIBO;
                    }

                    // Keyed by position so that the saldo-a-favor loop and the insert loop further
                    // down find the same entry.
                    movComprobantes[i] = movCuenta;

                    // Saldos change only when a balance date exists, the receipt is after it and
                    // the receipt is not annulled. Otherwise references are stored without
                    // touching any saldo, and unsupported types are not rejected.
                    if (fechaBalanceInicial != null && recibo.Fecha > fechaBalanceInicial && (recibo.Anulado == null || recibo.Anulado == false))
                    {
                        if (movCuenta.TipoReferenciado == TipoReferencia.CfeEmitido)
                        {
                            var cfeEmitidoReferenciado= dalServices.GetCfeEmitido(td, movCuenta.IdComprobante, false, false);

                            ApplySaldoToComprobante(td, cfeEmitidoReferenciado, movCuenta.Monto, TipoReferencia.CfeEmitido);
                        }
                        else if (movCuenta.TipoReferenciado == TipoReferencia.INVOICE)
                        {
                            fechaBalanceCliente = dalServices.GetFechaBalanceInicialCliente(td, recibo.IdCliente, recibo.Moneda);
                            // The outer condition already required a balance date, so Value is
                            // present. Movements run from that date up to the receipt date.
                            DateTime fechaInicial = fechaBalanceCliente.Value;
                            List<MovimientoCuentaCliente> movimientos = dalServices.GetMovimientosCliente(td, recibo.IdCliente, recibo.Moneda, fechaInicial, recibo.Fecha) ?? new List<MovimientoCuentaCliente>();

                            // When the payment is positive, totalHaber totals every credit (MontoHaber)
                            // in the range, and that total is used up against the oldest pending
                            // invoices first. For example, an invoice with debit 100 and applied
                            // saldo 20 leaves 80 pending. With totalHaber at 50, only 30 stays payable
                            // and totalHaber falls to -30, so later invoices are not reduced.
                            decimal totalHaber = 0;
                            int j = 0;

                            if (movCuenta.Monto > 0)
                            {
                                j = 0;
                                while (j < movimientos.Count)
                                {
                                    if (movimientos[j].MontoHaber != null)
                                    {
                                        totalHaber += movimientos[j].MontoHaber.GetValueOrDefault();
                                    }
                                    j++;
                                }
                            }

                            j = 0;

                            // This walks the customer's movements in the order returned and stops
                            // once the whole reference amount has been applied or the movements run out.
                            while (movCuenta.Monto != 0 && j < movimientos.Count)
                            {
                                var movimientoCuentaCliente = movimientos[j];
                                Tuple<bool?, decimal?> saldo = null;
                                // Only movements with a positive debit get a saldo. Item1 is the
                                // fully-paid flag that UpdateSaldo writes below, and Item2 is the
                                // amount already applied.
                                if (movimientos[j].MontoDebe != null && movimientos[j].MontoDebe.Value > 0)
                                {
                                    saldo = dalServices.GetSaldo(td, movimientoCuentaCliente.Id, TipoReferencia.INVOICE);
                                }

                                if (movCuenta.Monto > 0 && saldo != null && saldo.Item1 == false)
                                {
                                    // Example: debit 100, saldo 20, totalHaber 0 and a reference
                                    // of 50 give pendiente 80. That yields a row of 50, a saldo of
                                    // 70 with the flag still false, and Monto 0, which ends the
                                    // walk. If totalHaber drives pendiente negative, the row
                                    // amount is not positive and nothing is written.
                                    decimal pendiente = movimientoCuentaCliente.MontoDebe.Value - saldo.Item2.Value;
                                    if (totalHaber > 0)
                                    {
                                        decimal pendienteOriginal = pendiente;
                                        pendiente -= totalHaber;
                                        totalHaber -= pendienteOriginal;
                                    }

                                    var movimientoPorComprobante = new MovimientoPorComprobante
                                    {
                                        TipoReferencia = TipoReferencia.RECIBO,
                                        IdReferencia = recibo.Id,
                                        TipoReferenciado = TipoReferencia.INVOICE,
                                        IdComprobante = movimientoCuentaCliente.Id,
                                        Monto = movCuenta.Monto > pendiente ? pendiente : movCuenta.Monto,
                                    };

                                    if (recibo.Monto != totalAPagar)
                                    {
                                        movimientoPorComprobante.MontoSaldoAFavor = recibo.Monto - totalAPagar;
                                    }

                                    if (movimientoPorComprobante.Monto > 0)
                                    {
                                        dalServices.InsertMovimientoPorComprobante(td, movimientoPorComprobante);
                                        decimal saldoActualizado = saldo.Item2.Value + movimientoPorComprobante.Monto;

                                        // The new saldo may not exceed the debit, and reaching it
                                        // exactly sets the flag to true.
                                        if (saldoActualizado > movimientoCuentaCliente.MontoDebe)
                                        {
                                            throw new ApplicationException("El saldo " + saldoActualizado.ToString() + " supera el monto del movimiento " + movimientoCuentaCliente.Id.ToString());
                                        }

                                        dalServices.UpdateSaldo(td, movimientoCuentaCliente.Id, saldoActualizado == movimientoCuentaCliente.MontoDebe, saldoActualizado, TipoReferencia.INVOICE);
                                        movCuenta.Monto = movCuenta.Monto - movimientoPorComprobante.Monto;
                                    }
                                }
                                else if (movCuenta.Monto < 0 && saldo != null && saldo.Item2 != null && saldo.Item2.Value > 0)
                                {
                                    // A negative reference reverses earlier applications. With -30
                                    // against saldo 70, the row is -30 and saldo drops to 40.
                                    // Against saldo 20, the row is -20, saldo becomes 0 and the
                                    // remaining -10 moves on to the next movement. The flag is
                                    // always set to false.
                                    decimal montoSaldo = saldo.Item2.Value;

                                    var movimientoPorComprobante = new MovimientoPorComprobante
                                    {
                                        TipoReferencia = TipoReferencia.RECIBO,
                                        IdReferencia = recibo.Id,
                                        TipoReferenciado = TipoReferencia.INVOICE,
                                        IdComprobante = movimientoCuentaCliente.Id,
                                        Monto = montoSaldo > movCuenta.Monto * -1 ? movCuenta.Monto : montoSaldo * -1,
                                    };

                                    if (recibo.Monto != totalAPagar)
                                    {
                                        movimientoPorComprobante.MontoSaldoAFavor = recibo.Monto - totalAPagar;
                                    }

                                    if (movimientoPorComprobante.Monto < 0)
                                    {
                                        dalServices.InsertMovimientoPorComprobante(td, movimientoPorComprobante);
                                        decimal nuevoSaldo = saldo.Item2.Value + movimientoPorComprobante.Monto;

                                        dalServices.UpdateSaldo(td, movimientoCuentaCliente.Id, false, nuevoSaldo, TipoReferencia.INVOICE);
                                        movCuenta.Monto = movCuenta.Monto - movimientoPorComprobante.Monto;
                                    }
                                }
                                j++;
                            }
                        }
                        else
                        {
                            // Reached only inside the balance condition, for types other than
                            // CfeEmitido and INVOICE.
                            throw new ApplicationException("Este tipo de referencia no está permitido");
                        }
                    }
                }
            }

            // The difference is added to the on-account balance and never stored below zero. A
            // receipt of 150 against references of 100 adds 50, while 80 against 100 takes 20 off
            // an existing balance, stopping at 0.
            if (recibo.Monto != totalAPagar)
            {
                var saldoACuentaCliente = dalServices.GetSaldoACuentaCliente(td, recibo.IdCliente, recibo.Moneda);

                if (saldoACuentaCliente == null)
                {
                    saldoACuentaCliente = new SaldoACuentaCliente();
                    saldoACuentaCliente.IdCliente = recibo.IdCliente;
                    saldoACuentaCliente.Moneda = recibo.Moneda;
                    saldoACuentaCliente.Saldo = recibo.Monto - totalAPagar;
                    if (saldoACuentaCliente.Saldo < 0)
                        saldoACuentaCliente.Saldo = 0;

                    dalServices.InsertSaldoACuentaCliente(td, saldoACuentaCliente);
                }
                else
                {
                    saldoACuentaCliente.Saldo += recibo.Monto - totalAPagar;
                    if (saldoACuentaCliente.Saldo < 0)
                        saldoACuentaCliente.Saldo = 0;

                    dalServices.UpdateSaldoACuentaCliente(td, saldoACuentaCliente);
                }

                if (recibo.Referencias != null)
                {
                    for (int i = 0; i < recibo.Referencias.Count; i++)
                    {
                        // Non-INVOICE links also record that difference as MontoSaldoAFavor.
                        if (movComprobantes[i].TipoReferenciado != TipoReferencia.INVOICE)
                            movComprobantes[i].MontoSaldoAFavor = recibo.Monto - totalAPagar;
                    }
                }
            }



            // Non-INVOICE links are inserted, or updated when a row with the same receipt,
            // comprobante and types exists. Any update sets actualizacionMovComprobantes, which
            // skips inserting the payment methods.
            var actualizacionMovComprobantes = false;

            if (recibo.Referencias != null && recibo.Referencias.Count > 0)
            {
                for (int i = 0; i < recibo.Referencias.Count; i++)
                {
                    var mov = movComprobantes[i];
                    if (movComprobantes[i].TipoReferenciado != TipoReferencia.INVOICE)
                    {
                        var movimientoPorComprobanteToUpdate =dalServices.GetMovimientoPorComprobante(td, mov.IdReferencia, mov.IdComprobante, mov.TipoReferencia, mov.TipoReferenciado);
                        if (movimientoPorComprobanteToUpdate == null)
                            dalServices.InsertMovimientoPorComprobante(td, mov);
                        else
                        {
                            actualizacionMovComprobantes = true;
                            movimientoPorComprobanteToUpdate.MontoSaldoAFavor = mov.MontoSaldoAFavor;
                            movimientoPorComprobanteToUpdate.Monto = mov.Monto;
                            dalServices.UpdateMovimientoPorComprobante(td, mov);
                        }
                    }
                }
            }

            // Payment methods are required unless the receipt comes from a cobranza.
            if (recibo.MediosPago == null && recibo.IdCfeCobranza == null)
            {
                throw new ApplicationException("Medios de pago recibo no puede ser null.");
            }
            if (recibo.MediosPago != null && actualizacionMovComprobantes == false )
            {
                foreach (var medioPago in recibo.MediosPago)
                {
                    var medioPagoPorRecibo = medioPago;
                    dalServices.InsertMedioPagoPorRecibo(td, medioPagoPorRecibo, recibo.Id);
                } 
            }

            if (recibo.Anulado == null || recibo.Anulado == false)
            {
                // Annulled receipts leave the customer balance unchanged. Otherwise 0 and the
                // receipt amount are posted at the receipt date.
                dalServices.UpdateBalanceCuentaCliente(td, recibo.IdCliente, recibo.IdEmpresa, recibo.Moneda, 0m, recibo.Monto, recibo.Fecha);
            }


            // This compares the year and month of the receipt date with those of the current date.
            if (recibo.Fecha.Year < DateTime.Now.Year || (recibo.Fecha.Year == DateTime.Now.Year && recibo.Fecha.Month < DateTime.Now.Month))
            {
                // The label is SerieCob-NumeroCob for a cobranza, "SN" for number -1, "REC -1" for
                // number 0 without a cobranza, and otherwise the number itself.
                var contents = recibo.Numero != 0 || recibo.IdCfeCobranza != null ? recibo.IdCfeCobranza == null ? recibo.Numero != -1 ? recibo.Numero.ToString() : "SN" : recibo.SerieCob + "-" + recibo.NumeroCob : "REC -1";
                var dsf = string.Format("Recibo número {0} con fecha {1}", contents, recibo.Fecha);
                InvalidarPeriodoContable(td, recibo.Fecha, recibo.IdEmpresa, InvalidacionPeriodoContable.ReporteContable, dsf);
            }

            // Debtor data for the customer and currency is invalidated for every saved receipt,
            // annulled or not.
            InvalidateDebtors(td, recibo.IdEmpresa, recibo.IdCliente, recibo.Moneda);

            return recibo.Id;
        }

        /// <summary>
        /// Adds montoReferencia to a CFE's stored saldo, inserting the row when none exists
        /// (daSehkish marks that case). With a total m of zero or more, a sum equal to m stores m
        /// with the flag true, and a sum above m throws as already paid. A negative m stores 0 with
        /// the flag true. Anything else is stored with the flag false. Example: m 100, saldo 60 and
        /// 40 complete the CFE, while 50 would reach 110 and throw.
        /// </summary>
        private void ApplySaldoToComprobante(ITransactionDescriptor td, CfeBase cfe, decimal montoReferencia, TipoReferencia tipoReferencia)
        {
            bool anulado = false;
            decimal m = cfe.MontoTotalAPagar.Value;
            bool daSehkish = false;
            var saldo = dalServices.GetSaldo(td, cfe.Id, tipoReferencia);

            if (saldo == null)
            {
                saldo = new Tuple<bool?, decimal?>(false, 0);
                daSehkish = true;
            }

            decimal montoSum = saldo.Item2.GetValueOrDefault() + montoReferencia;


            if (m >= 0 && m <= montoSum)
            {
                if (montoSum > m)
                        throw new ApplicationException("CFE " + cfe.TipoCfe.ToString() + " " + cfe.Serie + "-" + cfe.Numero.ToString() + " por monto " + cfe.TipoMoneda + " " + montoSum.ToString() + " esta totalmente pagado.");

                anulado = true;
                montoSum = m;
            }
            else if (m < new decimal(0))
            {
                anulado = true;
                montoSum = new decimal();
            }

            if (daSehkish)
                dalServices.InsertSaldo(td, cfe.Id, anulado, montoSum, tipoReferencia);
            else
                dalServices.UpdateSaldo(td, cfe.Id, anulado, montoSum, tipoReferencia);
        }
    }
}
