/*
 * Maintains a customer's or supplier's current-account ledger in one currency: deleting a customer
 * movement, building account statements over a date range, and summarising what is still unpaid.
 * Deletion first undoes any settlement backed by the customer's on-account balance, then removes
 * the movement, reverses its effect on the stored balance and invalidates debtor data, all in one
 * transaction descriptor that is either the caller's or created and committed here. Both statement
 * builders follow the same steps. They check the requested start against the account's
 * opening-balance date, pick a month-end stored balance, and roll it forward with the movements up
 * to the day before the start. They then add that total as a synthetic prior-period row. The
 * pending-payment methods read through a descriptor created with false and return at most one
 * synthetic summary row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Reverses a customer movement and returns the sum of on-account amounts given back to the
        /// customer's SaldoACuentaCliente, which is zero when nothing was settled (MontoSaldado
        /// null or not positive). A receipt that is not annulled blocks deletion, and an annulled
        /// one is ignored. Each SaldoACuentaCliente link is undone by crediting its Monto back and
        /// deleting both the on-account payment and the link. Any other reference type throws,
        /// possibly after earlier links in the loop were already undone within td.
        /// </summary>
        private decimal UnpayMovimientoCuentaCliente(MovimientoCuentaCliente mc, ITransactionDescriptor td)
        {
            decimal idPago = 0;
            if (mc.MontoSaldado != null && mc.MontoSaldado > 0)
            {
                var movimientosPorComprobante = dalServices.GetMovimientosPorComprobante(td, mc.Id,
                    5, true);
                if (movimientosPorComprobante != null && movimientosPorComprobante.Count > 0)
                {
                    foreach (var movim in movimientosPorComprobante)
                    {
                        if (movim.TipoReferencia == TipoReferencia.Recibo)
                        {
                            var recibo = dalServices.GetRecibo(td, (int) movim.IdReferencia);
                            if (recibo.Anulado != true)
                            {
                                throw new ApplicationException(
                                    "No es posible eliminar un saldo a cuenta con documentos pagados");
                            }
                        }
                        else if (movim.TipoReferencia == TipoReferencia.SaldoACuentaCliente)
                        {
                            var saldoACuenta = dalServices.GetSaldoACuentaCliente(td, mc.IdCliente, mc.Moneda);
                            // Example: an on-account Saldo of 200 and a link of Monto 50 give
                            // Saldo 250, and idPago grows by 50.
                            saldoACuenta.Saldo += movim.Monto;
                            idPago += movim.Monto;
                            dalServices.UpdateSaldoACuentaCliente(td, saldoACuenta);
                            dalServices.DeletePagoACuentaCliente(td, movim.IdReferencia);
                            dalServices.DeleteMovimientoPorComprobante(td, movim);
                        }
                        else
                        {
                            throw new ApplicationException("Tipo de movimiento no implementado.");
                        }
                    }
                }
            }

            // The movement itself is deleted only after its settlements are undone. The stored
            // balance is then moved by the negated debit and credit at the movement's date, so
            // MontoDebe 300 subtracts 300 from the debit side. Fecha must be set, because it is
            // cast to DateTime.
            dalServices.DeleteMovimientoCuentaCliente(td, mc);

            dalServices.UpdateBalanceCuentaCliente(td, mc.IdCliente, mc.IdEmpresa, mc.Moneda,
                mc.MontoDebe != null ? -mc.MontoDebe : null,
                mc.MontoHaber != null ? -mc.MontoHaber : null, ((DateTime) mc.Fecha));

            InvalidateDebtors(td, mc.IdEmpresa, mc.IdCliente, mc.Moneda);

            return idPago;
        }

        /// <summary>
        /// With a caller's td the work joins that transaction and is not committed here. Without
        /// one, a new descriptor is created and committed only if UnpayMovimientoCuentaCliente
        /// returns without throwing. The user-log entry is written afterwards through the security
        /// services, outside td.
        /// </summary>
        public void DeleteMovimientoCuentaCliente(MovimientoCuentaCliente entity, ITransactionDescriptor td = null)
        {
            decimal idPago = 0;

            if (td != null)
            {
                idPago = UnpayMovimientoCuentaCliente(entity, td);
            }
            else
            {
                using (td = dalServices.GetTransactionDescriptor())
                {
                    idPago = UnpayMovimientoCuentaCliente(entity, td);
                    td.Transaction.Commit();
                }
            }

            var usuario = GetSessionUser();
            var cliente = Cliente.Get(entity.IdCliente, false);

            string login = usuario == null ? "" : usuario.Login;
            // The restoration clause is appended only when some on-account amount came back. Login
            // is empty when there is no session user.
            string comentario = $@"Comprobante interno eliminado: {entity.Descripcion}, cliente: {cliente.Id} {cliente.RazonSocial}" +
                                (idPago != decimal.Zero
                                    ? $@", y se restauró el saldo disponible de la cuenta {entity.Moneda} por {idPago}"
                                    : "");
            ISecurityServices securitySvc = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            securitySvc.InsertBitacoraUsuario(new BitacoraUsuario
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.DeleteEntityTxt,
                Comentario = comentario,
                Usuario = login,
                FechaEntrada = DateTime.Now,
                RutEmpresa = (usuario != null) ? usuario.RutEmpresa : null,
                TipoUsuario = (usuario != null) ? usuario.Tipo : (TipoUsuario?) null
            });
        }

        /// <summary>
        /// Returns the customer's movements from fechaDesde to fechaHasta ordered by Fecha, plus a
        /// synthetic 'Balance período anterior' row unless fechaDesde is the opening-balance date
        /// itself. Throws when the account has no opening-balance date in this currency, or when
        /// fechaDesde is earlier than it. Runs in its own transaction, committed before returning.
        /// </summary>
        public List<MovimientoCuentaCliente> GetEstadoCuentaCliente(long idCliente, int idEmpresa, string moneda,
            DateTime fechaDesde, DateTime fechaHasta)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                DateTime? fechaInicial = dalServices.GetFechaBalanceInicialCliente(td, idCliente, moneda);

                if (fechaInicial == null)
                {
                    throw new ApplicationException("Cliente sin movimientos en cuenta " + moneda);
                }

                if (fechaDesde < fechaInicial)
                {
                    throw new ApplicationException(
                        "No es posible visualizar movimientos desde una fecha anterior a la de balance inicial.");
                }

                // The starting point is the last day of the month before fechaDesde: a mid-March
                // fechaDesde gives the last day of February, 28 or 29 depending on the year.
                DateTime fechaBalance =
                    new DateTime(fechaDesde.AddMonths(-1).Year, fechaDesde.AddMonths(-1).Month,
                        DateTime.DaysInMonth(fechaDesde.AddMonths(-1).Year, fechaDesde.AddMonths(-1).Month));
                DateTime trimerBalanceMesActual = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                //si es de mes anterior hasta actual hay que mover al mes anterior en modulo el balance
                if (fechaBalance >= trimerBalanceMesActual)
                {
                    // Reached only when fechaDesde falls in a month after the current one, because
                    // only then is the computed month-end not before the first of this month. The
                    // balance date is pulled back to the last day of the previous month counted
                    // from today.
                    fechaBalance = new DateTime(trimerBalanceMesActual.AddMonths(-1).Year,
                        trimerBalanceMesActual.AddMonths(-1).Month,
                        DateTime.DaysInMonth(trimerBalanceMesActual.AddMonths(-1).Year,
                            trimerBalanceMesActual.AddMonths(-1).Month));
                }
                else if (fechaDesde == fechaInicial)
                {
                    // Starting exactly on the opening date uses that date as the balance date.
                    fechaBalance = (DateTime) fechaInicial;
                }


                // When no stored balance exists, or it ends before fechaBalance, the stale value
                // goes to UpdateCustomerBalances and its result is used instead. Item1 and Item2
                // act as the debit and credit totals, and Item3 as the balance date.
                var balance = dalServices.GetUltimoBalanceCuentaCliente(td, idCliente, idEmpresa, moneda, fechaBalance);
                if ((balance == null) || (balance.Item3 < fechaBalance))
                {
                    balance = UpdateCustomerBalances(td, idCliente, idEmpresa, moneda, balance, fechaBalance);
                }

                // Movements after the balance date up to the day before fechaDesde are added on
                // top, so the opening figures cover everything before fechaDesde. Example: a
                // stored balance of debit 1000 and credit 400, plus debit 100 in the following
                // days, gives initialBalance 1100 and 400.
                var mesParcial = SumCustomerMovements(td, idCliente, idEmpresa, moneda,
                    balance.Item3.AddDays(1), fechaDesde.AddDays(-1));

                var initialBalance = new Tuple<decimal, decimal>(balance.Item1.GetValueOrDefault() + mesParcial.Item1,
                    balance.Item2.GetValueOrDefault() + mesParcial.Item2);

                List<MovimientoCuentaCliente> ret = null;
                // On the opening date, that day's movements are read directly and no prior-period
                // row is added.
                if (fechaDesde == fechaInicial)
                {
                    ret = dalServices.GetMovimientosCliente(td, idCliente, moneda, fechaDesde,
                        fechaDesde);

                    ret.AddRange(GetClientAccountMovements(td, idCliente, moneda, fechaDesde.AddDays(1),
                        fechaHasta, true));
                }
                else
                {
                    ret = GetClientAccountMovements(td, idCliente, moneda, fechaDesde, fechaHasta, true);
                    // The prior-period row carries only the net side: 1100 debit against 400
                    // credit gives MontoDebe 700 and MontoHaber null, and equal totals leave both
                    // null. It is dated the day before fechaDesde, so the sort below places it
                    // ahead of the range.
                    ret.Add(new MovimientoCuentaCliente
                    {
                        IdCliente = idCliente,
                        Moneda = moneda,
                        Descripcion = "Balance período anterior",
                        Fecha = new DateTime(fechaDesde.AddDays(-1).Year, fechaDesde.AddDays(-1).Month,
                            fechaDesde.AddDays(-1).Day),
                        MontoDebe = (initialBalance.Item1 - initialBalance.Item2 > 0)
                            ? initialBalance.Item1 - initialBalance.Item2
                            : (decimal?) null,
                        MontoHaber = (initialBalance.Item2 - initialBalance.Item1 > 0)
                            ? initialBalance.Item2 - initialBalance.Item1
                            : (decimal?) null
                    });
                }

                ret = ret.OrderBy(m => m.Fecha).ToList();
                td.Transaction.Commit();
                return ret;
            }
        }

        /// <summary>
        /// Supplier counterpart of GetEstadoCuentaCliente, with the same date rules, balance
        /// roll-forward and prior-period row, using the supplier balance, sum and movement
        /// services.
        /// </summary>
        public List<MovimientoCuentaProveedor> GetEstadoCuentaProveedor(long idProveedor, int idEmpresa, string moneda,
            DateTime fechaDesde, DateTime fechaHasta)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                DateTime? fechaInicial = dalServices.GetFechaBalanceInicialProveedor(td, idProveedor, moneda);

                if (fechaInicial == null)
                {
                    throw new ApplicationException("Proveedor sin movimientos en cuenta " + moneda);
                }

                if (fechaDesde < fechaInicial)
                {
                    throw new ApplicationException(
                        "No es posible visualizar movimientos desde una fecha anterior a la de posición inicial.");
                }

                DateTime fechaBalance =
                    new DateTime(fechaDesde.AddMonths(-1).Year, fechaDesde.AddMonths(-1).Month,
                        DateTime.DaysInMonth(fechaDesde.AddMonths(-1).Year, fechaDesde.AddMonths(-1).Month));
                DateTime trimerBalanceMesActual = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

                //si es de mes anterior hasta actual hay que mover al mes anterior en modulo el balance
                if (fechaBalance >= trimerBalanceMesActual)
                {
                    fechaBalance = new DateTime(trimerBalanceMesActual.AddMonths(-1).Year,
                        trimerBalanceMesActual.AddMonths(-1).Month,
                        DateTime.DaysInMonth(trimerBalanceMesActual.AddMonths(-1).Year,
                            trimerBalanceMesActual.AddMonths(-1).Month));
                }
                else if (fechaDesde == fechaInicial)
                {
                    fechaBalance = (DateTime) fechaInicial;
                }

                var balance = dalServices.GetUltimoBalanceCuentaProveedor(td, idProveedor, idEmpresa, moneda, fechaBalance);
                if ((balance == null) || (balance.Item3 < fechaBalance))
                {
                    balance = UpdateSupplierBalances(td, idProveedor, idEmpresa, moneda, balance,
                        fechaBalance);
                }

                var mesParcial =
                    SumSupplierMovements(td, idProveedor, idEmpresa, moneda, balance.Item3.AddDays(1),
                        fechaDesde.AddDays(-1));
                var initialBalance = new Tuple<decimal, decimal>(balance.Item1.GetValueOrDefault() + mesParcial.Item1,
                    balance.Item2.GetValueOrDefault() + mesParcial.Item2);

                List<MovimientoCuentaProveedor> ret = null;
                if (fechaDesde == fechaInicial)
                {
                    ret = dalServices.GetMovimientosProveedor(td, idProveedor, moneda, fechaDesde,
                        fechaDesde);

                    ret.AddRange(GetSupplierAccountMovements(td, idProveedor, moneda,
                        fechaDesde.AddDays(1),
                        fechaHasta, true));
                }
                else
                {
                    ret = GetSupplierAccountMovements(td, idProveedor, moneda, fechaDesde, fechaHasta, true);

                    ret.Add(new MovimientoCuentaProveedor
                    {
                        IdProveedor = idProveedor,
                        Moneda = moneda,
                        Descripcion = "Balance período anterior",
                        Fecha = new DateTime(fechaDesde.AddDays(-1).Year, fechaDesde.AddDays(-1).Month,
                            fechaDesde.AddDays(-1).Day),
                        MontoDebe = (initialBalance.Item1 - initialBalance.Item2 > 0)
                            ? initialBalance.Item1 - initialBalance.Item2
                            : (decimal?) null,
                        MontoHaber = (initialBalance.Item2 - initialBalance.Item1 > 0)
                            ? initialBalance.Item2 - initialBalance.Item1
                            : (decimal?) null
                    });
                }

                ret = ret.OrderBy(m => m.Fecha).ToList();
                td.Transaction.Commit();
                return ret;
            }
        }

        /// <summary>
        /// Computes the unpaid part of every pending debit (MontoDebe minus MontoSaldado), less
        /// pending credits and the credits dated fecha. Returns a one-row list only when the result
        /// is positive, and null otherwise rather than an empty list.
        /// </summary>
        public List<MovimientoCuentaCliente> GetMovimientosPendientesDePago(long idCliente, DateTime fecha,
            string moneda)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                List<MovimientoCuentaCliente> ret = null;
                var saldoAnterior = dalServices.GetMovimientosPendientesDePago(td, idCliente, fecha, moneda);
                // Only the movements dated fecha are taken; only their credits are used below.
                var movimientosDelDia = dalServices.GetMovimientosCliente(td, idCliente, moneda, fecha, fecha);
                decimal movHaber = 0;
                decimal movDebe = 0;
                if (saldoAnterior != null)
                {
                    for (int i = 0; i < saldoAnterior.Count; i++)
                    {
                        var mov = saldoAnterior[i];
                        movDebe += mov.MontoDebe.GetValueOrDefault() - mov.MontoSaldado.GetValueOrDefault();
                        movHaber += mov.MontoHaber.GetValueOrDefault();
                    }
                }

                if (movimientosDelDia != null)
                {
                    for (int i = 0; i < movimientosDelDia.Count; i++)
                    {
                        var mov = movimientosDelDia[i];
                        movHaber += mov.MontoHaber.GetValueOrDefault();
                    }
                }

                // Example: pending debit 1000 with 300 settled, pending credit 200 and credit of
                // 100 on fecha give 700 - 300 = 400 as MontoDebe, on a row dated
                // DateTime.MinValue.
                if (movDebe - movHaber > 0)
                {
                    ret = new List<MovimientoCuentaCliente>();
                    var mov = new MovimientoCuentaCliente
                    {
                        MontoSaldado = 0,
                        MontoDebe = movDebe - movHaber,
                        Descripcion = "Saldo comprobantes anteriores",
                        IdCliente = idCliente,
                        Moneda = moneda,
                        Fecha = DateTime.MinValue
                    };
                    ret.Add(mov);
                }

                return ret;
            }
        }

        /// <summary>
        /// Supplier counterpart that measures the opposite side: unpaid credits (MontoHaber minus
        /// MontoSaldado) less debits, without reading the day's movements. A positive net is still
        /// stored in MontoDebe of the single row, and null is returned otherwise. Example: credit
        /// 500 with 100 settled against debit 150 gives 250.
        /// </summary>
        public List<MovimientoCuentaProveedor> GetMovimientosPendientesDePagoProveedor(long idProveedor, DateTime fecha,
            string moneda)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                List<MovimientoCuentaProveedor> ret = null;
                var saldoAnterior = dalServices.GetMovimientosPendientesDePagoProveedor(td, idProveedor, fecha, moneda);
                decimal movHaber = 0;
                decimal movDebe = 0;
                if (saldoAnterior != null)
                {
                    for (int i = 0; i < saldoAnterior.Count; i++)
                    {
                        var mov = saldoAnterior[i];
                        movDebe += mov.MontoDebe.GetValueOrDefault();
                        movHaber += mov.MontoHaber.GetValueOrDefault() - mov.MontoSaldado.GetValueOrDefault();
                    }
                }


                if (movHaber - movDebe > 0)
                {
                    ret = new List<MovimientoCuentaProveedor>();
                    var mov = new MovimientoCuentaProveedor
                    {
                        MontoSaldado = 0,
                        MontoDebe = movHaber - movDebe,
                        Descripcion = "Saldo comprobantes anteriores",
                        IdProveedor = idProveedor,
                        Moneda = moneda,
                        Fecha = DateTime.MinValue
                    };
                    ret.Add(mov);
                }

                return ret;
            }
        }
    }
}
