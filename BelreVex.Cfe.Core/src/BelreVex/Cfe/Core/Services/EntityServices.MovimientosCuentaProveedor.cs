/*
 * Updates and deletes supplier account movements (purchases) inside a database transaction, then
 * writes a user audit entry describing the change. Both public methods either use the caller's
 * transaction descriptor or open, commit and dispose their own. Each one checks whether the
 * movement already has applied references, then adjusts the supplier's account balance, the
 * per-movement saldo record and the supplier's credit held on account. After those balance writes,
 * the supplier's cached debt is invalidated under an exclusive lock keyed by company, supplier and
 * currency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Core.Services.Wcf;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {

        #region Referencias comprobante proveedor

        /// <summary>
        /// Reads the stored version first so old and new amounts can be compared, refuses changes
        /// that would drop an amount below what is already applied, and pushes any debit difference
        /// into the references and the credit on account.
        /// </summary>
        public void UpdateMovimientoCuentaProveedor(MovimientoCuentaProveedor entity, ITransactionDescriptor td = null)
        {
            // localTd marks ownership: only a descriptor opened here is committed and disposed
            // here, while a caller-supplied one is left for the caller to finish.
            bool localTd = false;
            if (td == null)
            {
                localTd = true;
                td = dalServices.GetTransactionDescriptor(true);
            }

            try
            {
                // movTemp is the movement as stored before this update; its amounts give the
                // deltas and its references are loaded separately on the next line.
                var movTemp = dalServices.GetMovimientoCuentaProveedor(td, entity.Id);
                movTemp.Referencias = dalServices.GetMovimientosPorComprobanteProv(td, entity.Id, (int)TipoReferencia.CFEProveedor, false);

                //comparar si hay cambios en el saldo
                var saldo = dalServices.GetSaldoProv(td, entity.Id, TipoReferencia.CFEProveedor);
                decimal sumReferencias;
                decimal? montoSaldarN_D_Anterior = null;
                decimal? montoSaldarN_C_Anterior = null;
                // A positive stored debit selects the debit branch, otherwise a positive stored
                // credit selects the credit branch; if neither is positive, both deltas stay null.
                if (movTemp.MontoDebe > 0)
                {
                    // Delta example: stored MontoDebe 100 and new 120 gives 20, while new 80 gives
                    // -20.
                    montoSaldarN_D_Anterior = entity.MontoDebe - movTemp.MontoDebe;
                    sumReferencias = movTemp.Referencias == null ? 0 : movTemp.Referencias.Sum((r) => r.Monto);

                    // The check runs before anything is written, so a refused change leaves no
                    // partial update; e.g. references of 30 and 50 sum to 80, and a new debit of
                    // 70 throws.
                    if (entity.MontoDebe < sumReferencias) throw new ApplicationException(A.IntentoModificarCompraConAsociacionesAplicadas); //cambio de monto
                }
                else if (movTemp.MontoHaber > 0)
                {
                    montoSaldarN_C_Anterior = entity.MontoHaber - movTemp.MontoHaber;
                    // For credit movements the applied amount is the second item of the saldo
                    // tuple, or 0 when no saldo record exists.
                    sumReferencias = saldo?.Item2 ?? 0;

                    if (entity.MontoHaber < sumReferencias) throw new ApplicationException(A.IntentoModificarCompraConAsociacionesAplicadas); //cambio de monto
                }

                // The balance update that follows receives only the deltas, with null for the side
                // that was not handled.
                dalServices.UpdateMovimientoCuentaProveedor(td, entity);

                //Actualiza Balance cuenta proveedor
                dalServices.UpdateBalanceCuentaProveedor(td, entity.IdProveedor, entity.IdEmpresa, entity.Moneda, montoSaldarN_D_Anterior, montoSaldarN_C_Anterior, entity.Fecha.Value);

                // A nonzero debit delta is added in full to every reference's MontoSaldoAFavor,
                // with null counted as 0. The supplier's credit on account is then changed by the
                // same delta, or created with it if absent; both steps run only when references
                // were loaded as non-null.
                if (montoSaldarN_D_Anterior.HasValue && montoSaldarN_D_Anterior.Value != 0)
                {
                    if (movTemp.Referencias != null)
                    {
                        foreach (MovimientoPorComprobanteProv referencia in movTemp.Referencias)
                        {
                            referencia.MontoSaldoAFavor = referencia.MontoSaldoAFavor.GetValueOrDefault() + montoSaldarN_D_Anterior;
                            dalServices.UpdateMovimientoPorComprobanteProv(td, referencia);
                        }

                        //actualizar saldo
                        var saldoACuenta = dalServices.GetSaldoACuentaProveedor(td, entity.IdProveedor, entity.Moneda);
                        if (saldoACuenta != null)
                        {
                            saldoACuenta.Saldo = saldoACuenta.Saldo + montoSaldarN_D_Anterior.Value;
                            dalServices.UpdateSaldoACuentaProveedor(td, saldoACuenta, entity.IdEmpresa);
                        }
                        else
                        {
                            //crear saldo
                            dalServices.InsertSaldoACuentaProveedor(td, new SaldoACuentaProveedor() { IdProveedor = entity.IdProveedor, Moneda = entity.Moneda, Saldo = montoSaldarN_D_Anterior.Value }, entity.IdEmpresa);
                        }
                    }
                }

                // Runs after all balance writes so the invalidated debt reflects them.
                InvalidateProviderDebtLocked(td, entity.IdEmpresa, entity.IdProveedor, entity.Moneda);


                // The saldo record is flagged fully settled when MontoHaber equals MontoSaldado,
                // and its settled amount uses 0 for a null MontoSaldado.
                if (saldo == null)
                    dalServices.InsertSaldoProv(td, entity.Id, entity.MontoHaber == entity.MontoSaldado, entity.MontoSaldado.GetValueOrDefault(), TipoReferencia.CFEProveedor);
                else
                    dalServices.UpdateSaldoProv(td, entity.Id, entity.MontoHaber == entity.MontoSaldado, entity.MontoSaldado.GetValueOrDefault(), TipoReferencia.CFEProveedor);

                Usuario usuario = GetSessionUser();
                Cliente c = Cliente.Get(entity.IdProveedor, false);
                string quienPMCambio = usuario == null ? A.ServicioTransparente : usuario.Login;
                // The audit text joins the purchase description, the supplier's id and name, and
                // the field differences between the stored and new versions.
                string cambioString = string.Format(A.CompraRegistrada, entity.Id, entity.Descripcion) + string.Format(A.Proveedor, c.Id, c.RazonSocial) + DescribeChanges(movTemp, entity);

                ISecurityServices bs = ServicesFactoryProvider.GetInstance().GetSecurityServices();
                bs.InsertBitacoraUsuario(new BitacoraUsuario()
                {
                    FechaEntrada = DateTime.Now,
                    RutEmpresa = usuario?.RutEmpresa,
                    TipoEntrada = BitacoraUsuarioTiposEntrada.Accion,
                    TipoUsuario = usuario?.Tipo,
                    Comentario = cambioString,
                    Usuario = quienPMCambio
                });

                // Commit comes after the audit insert; if any earlier step throws, the finally
                // block disposes the local transaction without committing it.
                if (localTd) td.Transaction.Commit();
            }
            finally
            {
                if (localTd) td.Dispose();
            }
        }

        /// <summary>
        /// Adds text only for fields that differ: the description, with a placeholder for null, and
        /// the debit and credit amounts, with null formatted as 0. Returns an empty string when
        /// nothing changed.
        /// </summary>
        private string DescribeChanges(MovimientoCuentaProveedor mtemp, MovimientoCuentaProveedor entity)
        {
            string res = "";
            if (mtemp.Descripcion!=entity.Descripcion) res += A.DescripcionAnterior + (mtemp.Descripcion??A.NingunaDescripcion) + A.DescripcionNueva +(entity.Descripcion??A.NingunaDescripcion) + A.SaltoLinea;
            if (mtemp.MontoDebe != entity.MontoDebe) res += string.Format(A.MontoDebeAnterior, mtemp.MontoDebe.GetValueOrDefault(), entity.MontoDebe.GetValueOrDefault());
            if (mtemp.MontoHaber != entity.MontoHaber) res += string.Format(A.MontoHaberAnterior, mtemp.MontoHaber.GetValueOrDefault(), entity.MontoHaber.GetValueOrDefault());
            return res;
        }
        /// <summary>
        /// Invalidates the supplier's debt twice, once with the flag true and once false, while
        /// holding the exclusive lock.
        /// </summary>
        private void InvalidateProviderDebtLocked(ITransactionDescriptor td,int idEmpresa, long idProveedor, string moneda)
        {
            /*LOCK*/
            PosErpProcessorRequestLockManager _locktManager = PosErpProcessorRequestLockManager.GetInstance();
            // Lock key example: company 5, supplier 42 and currency USD give "5_42_USD", so only
            // work on the same company, supplier and currency is serialized.
            object lockAlmacenamiento = _locktManager.ObtenerAccesoExclusivoDeuda($"{idEmpresa}_{idProveedor}_{moneda}");
            try
            {
                dalServices.InvalidarProveedorDeuda(td, idEmpresa, idProveedor, moneda, true);
                dalServices.InvalidarProveedorDeuda(td, idEmpresa, idProveedor, moneda, false);
            }
            finally
            {
                // Released in finally so a failed invalidation does not leave the key locked.
                _locktManager.LiberarAccesoExclusivo(lockAlmacenamiento);
            }
            /*/LOCK*/
        }
        /// <summary>
        /// Returns the credit-on-account amount released by the deletion, or 0 when none was
        /// linked.
        /// </summary>
        private decimal DeleteWithBalanceAdjustment(MovimientoCuentaProveedor entity, ITransactionDescriptor td)
        {
            decimal? res=0;
            // References are examined only when something has been settled; the first blocking
            // reference throws, and annulled receipts are the only references that let deletion
            // proceed.
            if (entity.MontoSaldado>0) //revisar movimientos que tiene
            {
                List<MovimientoPorComprobanteProv> movs = dalServices.GetMovimientosPorComprobanteProv(td, entity.Id, (int)TipoReferencia.CFEProveedor, true);
                if (movs != null && movs.Count > 0)
                {
                    foreach (var mi in movs)
                    {
                        if (mi.TipoReferencia == TipoReferencia.Recibo)
                        {
                            var recibo = dalServices.GetReciboProveedor(td, (int)mi.IdReferencia);
                            if (!recibo.Anulado.GetValueOrDefault()) throw new ApplicationException(A.NoSePuedeEliminarCompraConRecibo);
                        }
                        else if (mi.TipoReferencia == TipoReferencia.CFEProveedorND || mi.TipoReferencia == TipoReferencia.CFEProveedorNC)
                        {
                            throw new ApplicationException(A.NoSePuedeEliminarCompraConSaldos);
                        }
                        else if (mi.TipoReferencia == TipoReferencia.CFEProveedor)
                        {
                            throw new ApplicationException(A.NoSePuedeEliminarCompraConSaldoAFavor);
                        }
                        else
                            throw new ApplicationException(A.NoSePuedeEliminarCompraConComprobanteDistinto);
                    }
                }
            }

            // Also refuses deletion when any reference already attached to the entity is of a type
            // other than SaldoFavorProveedor.
            if (entity.Referencias != null && entity.Referencias.Find((mov) => mov.TipoReferencia != TipoReferencia.SaldoFavorProveedor) != null)
            {
                throw new ApplicationException(A.NoSePuedeEliminarCompraSiSaldoSeRefieraASaldoAFavor);
            }

            // Looks up the link from this movement to its own credit balance, with entity.Id on
            // both sides. If found, the link is deleted and its amount is subtracted from the
            // credit on account; when no credit on account exists the amount is still returned.
            var saldoAFavor = dalServices.GetMovimientoPorComprobanteProv(td, entity.Id, entity.Id, TipoReferencia.CFEProveedor, TipoReferencia.SaldoFavorProveedor);
            if (saldoAFavor != null)
            {
                decimal saldo = saldoAFavor?.MontoSaldoAFavor ?? 0;
                dalServices.DeleteMovimientoPorComprobanteProv(td, saldoAFavor);
                var saldoACuenta = dalServices.GetSaldoACuentaProveedor(td, entity.IdProveedor, entity.Moneda);
                if (saldoACuenta != null)
                {
                    saldoACuenta.Saldo -= saldo;
                    dalServices.UpdateSaldoACuentaProveedor(td, saldoACuenta, entity.IdEmpresa);
                }
                res = saldo;
            }

            dalServices.DeleteMovimientoCuentaProveedor(td, entity);

            //Actualizo el balance de cuenta
            dalServices.UpdateBalanceCuentaProveedor(td, entity.IdProveedor, entity.IdEmpresa, entity.Moneda, -entity.MontoDebe, -entity.MontoHaber, entity.Fecha.Value);
            InvalidateProviderDebtLocked(td, entity.IdEmpresa, entity.IdProveedor, entity.Moneda);
            return res.Value;
        }

        /// <summary>
        /// The audit entry is written only after the deletion helper succeeds; when the transaction
        /// is opened here, that happens after it has been committed.
        /// </summary>
        public void DeleteMovimientoCuentaProveedor(MovimientoCuentaProveedor entity, ITransactionDescriptor td = null)
        {
            decimal montoLiberadoMovimientoAFavorDisponible = 0;
            if (td != null)
            {
                montoLiberadoMovimientoAFavorDisponible = DeleteWithBalanceAdjustment(entity, td);
            }
            else
            {
                // The using block disposes the descriptor even if the helper throws, so Commit is
                // reached only on success.
                using (td = dalServices.GetTransactionDescriptor())
                {
                    montoLiberadoMovimientoAFavorDisponible = DeleteWithBalanceAdjustment(entity, td);
                    td.Transaction.Commit();
                }
            }

            Usuario usuario = GetSessionUser();
            Cliente c = Cliente.Get(entity.IdProveedor, false);
            string quienPMCambio = usuario == null ? A.ServicioTransparente : usuario.Login;
            // The released amount and currency are appended to the log text only when the amount
            // is nonzero.
            string cambioString = string.Format(A.CompraEliminada, entity.Descripcion, c.Id, c.RazonSocial) + (montoLiberadoMovimientoAFavorDisponible!=0 ? A.ELSaldoFavorAsociadoFueLiberado +entity.Moneda + A.MontoLiberado + montoLiberadoMovimientoAFavorDisponible.ToString() + A.SaldoPuedeConsultarDepositos : "");
            ISecurityServices bs = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            bs.InsertBitacoraUsuario(new BitacoraUsuario()
            {
                FechaEntrada = DateTime.Now,
                RutEmpresa = usuario?.RutEmpresa,
                TipoEntrada = BitacoraUsuarioTiposEntrada.Accion,
                TipoUsuario = usuario?.Tipo,
                Comentario = cambioString,
                Usuario = quienPMCambio
            });
        }

        #endregion
    }
}
