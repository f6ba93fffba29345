/*
 * Reads, inserts and updates customer account movements, keeping the customer balance, the
 * settled-amount record of each movement and the debtor data in step. Insert and update take an
 * optional transaction descriptor. With none, they open their own, commit and dispose it, and on
 * failure they dispose it and rethrow. With one, the caller must commit. Debtor invalidation and
 * recalculation scheduling run under an exclusive lock keyed by company, customer and currency,
 * which a finally block releases. The read method also builds short text lines for the receipts
 * and account payments linked to the movement.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices        
    {
        /// <summary>
        /// Gets a MovimientoCuentaCliente by id.
        /// </summary>
        /// <param name="id">Record id.</param>
        /// <returns>MovimientoCuentaCliente.</returns>
        public Common.Entities.MovimientoCuentaCliente GetMovimientoCuentaCliente(int id)
        {
            // Stays null when no movement has the id, and then no related lines are built.
            global::BelreVex.Cfe.Common.Entities.MovimientoCuentaCliente mov = null;

            using (ITransactionDescriptor td = this.dalServices.GetTransactionDescriptor(false))
            {
                mov = this.dalServices.GetMovimientoCuentaCliente(td, id);
                if (mov != null)
                {
                    // Loads the links recorded against this movement, using
                    // MovimientoCuentaCliente as the reference type. Each link carries the amount
                    // that applies to this movement.
                    List<Common.Entities.MovimientoPorComprobante> movPorComp =
                        this.dalServices.GetMovimientosPorComprobante(td, mov.Id,
                            (int)Common.TipoReferencia.MovimientoCuentaCliente, true);
                    if (movPorComp != null && movPorComp.Count > 0)
                    {
                        // Created only when at least one link exists, so a movement without links
                        // keeps MovimientosRelacionados as it came from the data layer.
                        mov.MovimientosRelacionados = new List<string>();
                        foreach (MovimientoPorComprobante movpc in movPorComp)
                        {
                            // Only receipt and account-payment links produce a line; links of any
                            // other reference type are skipped.
                            switch (movpc.TipoReferencia)
                            {
                                case Common.TipoReferencia.Recibo:
                                    global::BelreVex.Cfe.Common.Entities.Recibo recibo =
                                        this.dalServices.GetRecibo(td, (int)movpc.IdReferencia);

                                    string movString = "";
                                    // Picks the most specific identifier available. A linked
                                    // collection document shows its series and number, a receipt
                                    // number other than 0 and -1 shows that number, and any other
                                    // receipt shows only date, currency and amount. For example,
                                    // Numero 15 with no collection gives "Recibo Número:15 <fecha>
                                    // <moneda> Monto:<monto>".
                                    if (recibo.IdCfeCobranza != null && recibo.IdCfeCobranza != 0)
                                    {
                                        // The amount shown is the linked amount from movpc, not
                                        // the receipt total. The month abbreviation in the date
                                        // follows the current culture.
                                        movString = "Recibo Serie:" + recibo.SerieCob + " Número:" +
                                                    recibo.NumeroCob + " " +
                                                    recibo.Fecha.ToString("dd/MMM/yyyy") + " " + recibo.Moneda +
                                                    " Monto:" + movpc.Monto;
                                    }
                                    else if (recibo.Numero != 0 && recibo.Numero != -1)
                                    {
                                        movString = "Recibo Número:" + recibo.Numero + " " +
                                                    recibo.Fecha.ToString("dd/MMM/yyyy") + " " + recibo.Moneda +
                                                    " Monto:" + movpc.Monto;
                                    }
                                    else if (recibo.Numero == -1)
                                    {
                                        movString = "Recibo " + recibo.Fecha.ToString("dd/MMM/yyyy") + " " + recibo.Moneda +
                                                    " Monto:" + movpc.Monto;
                                    }
                                    else
                                    {
                                        movString = "Recibo " + recibo.Fecha.ToString("dd/MMM/yyyy") + " " + recibo.Moneda +
                                                    " Monto:" + movpc.Monto;
                                    }

                                    mov.MovimientosRelacionados.Add(movString);
                                    break;
                                case Common.TipoReferencia.PagoACuentaCliente:
                                    global::BelreVex.Cfe.Common.Entities.PagoACuentaCliente pagoAcuenta =
                                        this.dalServices.GetPagoACuentaCliente(td, (int)movpc.IdReferencia);

                                    // A payment line shows only date, currency and linked amount,
                                    // with no number.
                                    string mStr = "Pago " + pagoAcuenta.Fecha.ToString("dd/MMM/yyyy") +
                                                  " " + pagoAcuenta.Moneda + " Monto:" + movpc.Monto;
                                    mov.MovimientosRelacionados.Add(mStr);
                                    break;
                            }
                        }
                    }
                }
            }

            return mov;
        }

        /// <summary>
        /// Inserts the movimiento cuenta cliente.
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="td">The transaction descriptor</param>
        /// <returns>inserted id.</returns>
        public int InsertMovimientoCuentaCliente(MovimientoCuentaCliente entity, ITransactionDescriptor td = null)
        {
            // Tracks whether this method owns the descriptor. Only then does it commit, dispose
            // and write the user log entry.
            bool generatedTransaction = false;

            if (td == null)
            {
                td = this.dalServices.GetTransactionDescriptor();
                generatedTransaction = true;
            }

            try
            {
            // el movimiento (fecha del movimiento no fecha del registro) debe estar despues del ultimo ajuste de saldo
            DateTime? fechaUltimoCorteSaldo = this.dalServices.GetFechaBalanceInicialCliente(td, entity.IdCliente, entity.Moneda);

            if (entity.Fecha < fechaUltimoCorteSaldo)
            {
                throw new ApplicationException(Resources.ExceptionFechaMovimientoCuentaClienteNoValida);
            }

            // entity.Id is read after this call for the settled-amount record, the log and the
            // return value.
            this.dalServices.InsertMovimientoCuentaCliente(td, entity);

            // Only a movement with a debit gets a settled-amount record. It is marked fully
            // settled when MontoDebe equals MontoSaldado, and a null MontoSaldado is stored as 0.
            if (entity.MontoDebe > 0)
            {
                // Update saldo del comprobante (factura)
                this.dalServices.InsertSaldo(td, entity.Id, entity.MontoDebe == entity.MontoSaldado, entity.MontoSaldado.GetValueOrDefault(), TipoReferencia.MovimientoCuentaCliente);
            }

            // Fecha must be set; casting a null Fecha here throws InvalidOperationException.
            this.dalServices.UpdateBalanceCuentaCliente(td, entity.IdCliente, entity.IdEmpresa, entity.Moneda, entity.MontoDebe, entity.MontoHaber, (DateTime)entity.Fecha);

            if (entity != null)
            {
                var lockManager = PosErpProcessorRequestLockManager.GetInstance();
                // The key joins company, customer and currency with no separator. For example,
                // company 3, customer 45 and currency "UYU" give "345UYU". InvalidateDebtors uses
                // the same key, so both paths wait on one lock per account.
                var lockKeyCliente = lockManager.ObtenerAccesoExclusivoDeuda(entity.IdEmpresa + "" + entity.IdCliente + "" + entity.Moneda);
                try
                {
                    // A future-dated movement only schedules recalculation from its own date, once
                    // for each flag value, and invalidates nothing now.
                    if (entity.Fecha > DateTime.Now)
                    {
                        this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda, false, (DateTime)entity.Fecha);
                        this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda, true, (DateTime)entity.Fecha);
                    }
                    else
                    {

                        // A movement dated now or earlier invalidates the debtor data for both
                        // flag values at once. It then schedules a recalculation at the first 30-,
                        // 60- or 90-day mark after its date that is still ahead.
                        this.dalServices.InvalidarDeudor(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda, false);
                        this.dalServices.InvalidarDeudor(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda, true);
                        if (((DateTime)entity.Fecha).AddDays(30) > DateTime.Now)
                        {

                            this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda,
                                false, ((DateTime)entity.Fecha).AddDays(30));
                            this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda,
                                true, ((DateTime)entity.Fecha).AddDays(30));
                        }
                        else if (((DateTime)entity.Fecha).AddDays(60) > DateTime.Now)
                        {

                            this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda,
                                false, ((DateTime)entity.Fecha).AddDays(60));
                            this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda,
                                true, ((DateTime)entity.Fecha).AddDays(60));
                        }
                        else if (((DateTime)entity.Fecha).AddDays(90) > DateTime.Now)
                        {

                            this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda,
                                false, ((DateTime)entity.Fecha).AddDays(90));
                            this.dalServices.ActualizarRecalcularAPartirDe(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda,
                                true, ((DateTime)entity.Fecha).AddDays(90));
                        }
                    }
                }
                finally
                {
                    // Runs even when a data-layer call throws, so the account lock is never left
                    // held.
                    lockManager.LiberarAccesoExclusivo(lockKeyCliente);
                }
            }

            if (generatedTransaction)
            {
                // The commit comes before the log entry, and the entry is written only when this
                // method opened the transaction. With a caller's descriptor no log is written
                // here.
                td.Transaction.Commit();
                td.Dispose();

                var loggedUser = GetSessionUser();

                global::BelreVex.Cfe.Common.Entities.Cliente cliente = global::BelreVex.Cfe.Common.Entities.Cliente.Get(entity.IdCliente, false);
                // With no session user the login recorded is "local".
                string log = loggedUser == null ? "local" : loggedUser.Login;
                string comentario = string.Format("MC#{0} {1} - ", entity.Id, entity.Descripcion) +
                                    string.Format("C#{0} {1}", cliente.Id, cliente.RazonSocial);

                ISecurityServices securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
                securityServices.InsertBitacoraUsuario(new BitacoraUsuario()
                {
                    TipoEntrada = BitacoraUsuarioTiposEntrada.GralCancelacion,
                    Comentario = comentario,
                    Usuario = log,
                    FechaEntrada = DateTime.Now,
                    RutEmpresa = loggedUser?.RutEmpresa,
                    TipoUsuario = loggedUser?.Tipo
                });
            }
            }
            catch
            {
                // Only a descriptor this method created is disposed before rethrowing; a caller's
                // descriptor is left for the caller to handle.
                if (generatedTransaction)
                {
                    td.Dispose();
                }

                throw;
            }

            return entity.Id;
        }

        /// <summary>
        /// Updates the movimiento cuenta cliente.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="td">The transaction descriptor.</param>
        public void UpdateMovimientoCuentaCliente(MovimientoCuentaCliente entity, ITransactionDescriptor td = null)
        {
            bool generatedTransaction = false;

            if (td == null)
            {
                generatedTransaction = true;
                td = this.dalServices.GetTransactionDescriptor(true);
            }


            try
            {
            // The stored row is read before the update, so the balance deltas and the change text
            // can compare old values with new ones.
            global::BelreVex.Cfe.Common.Entities.MovimientoCuentaCliente old = this.dalServices.GetMovimientoCuentaCliente(td, entity.Id);
            this.dalServices.UpdateMovimientoCuentaCliente(td, entity);

            decimal? newMontoDebe;
            decimal? newMontoHaber;

            // When company, customer or currency changes, the new amounts are added in full to the
            // new account and the old amounts are subtracted from the old account at the old date.
            // The old account's debtor data is then invalidated.
            if (old.IdEmpresa != entity.IdEmpresa || old.IdCliente != entity.IdCliente || old.Moneda != entity.Moneda)
            {
                newMontoDebe = entity.MontoDebe;
                newMontoHaber = entity.MontoHaber;
                this.dalServices.UpdateBalanceCuentaCliente(td, entity.IdCliente, entity.IdEmpresa, entity.Moneda,
                    newMontoDebe, newMontoHaber, (DateTime)entity.Fecha);
                this.dalServices.UpdateBalanceCuentaCliente(td, old.IdCliente, old.IdEmpresa, old.Moneda,
                    -old.MontoDebe,
                    -old.MontoHaber ,
                    (DateTime)old.Fecha);
                this.InvalidateDebtors(td, old.IdEmpresa, old.IdCliente, old.Moneda);
            }
            else
            {
                // On the same account only the difference is applied, with null counting as
                // absent. For example, a debit of 100 changed to 150 adds 50, 100 changed to null
                // adds -100, and null changed to 80 adds 80.
                if (old.MontoDebe == null)
                    newMontoDebe = entity.MontoDebe;
                else if(entity.MontoDebe == null)
                    newMontoDebe = -old.MontoDebe;
                else
                    newMontoDebe = entity.MontoDebe - old.MontoDebe;

                if (old.MontoHaber == null)
                    newMontoHaber = entity.MontoHaber;
                else if(entity.MontoHaber == null)
                    newMontoHaber = -old.MontoHaber;
                else
                    newMontoHaber = entity.MontoHaber - old.MontoHaber;

                this.dalServices.UpdateBalanceCuentaCliente(td, entity.IdCliente, entity.IdEmpresa, entity.Moneda, newMontoDebe, newMontoHaber, (DateTime)entity.Fecha);
            }

            // Always invalidates the current account's debtors. After an account change this is
            // the second invalidation, since the old account was handled above.
            this.InvalidateDebtors(td, entity.IdEmpresa, entity.IdCliente, entity.Moneda);

            // Update saldo del comprobante (factura)
            Tuple<bool?, decimal?> saldos = this.dalServices.GetSaldo(td, entity.Id, TipoReferencia.MovimientoCuentaCliente);

            if (saldos == null)
            {
                this.dalServices.InsertSaldo(td, entity.Id, entity.MontoDebe == entity.MontoSaldado, entity.MontoSaldado.GetValueOrDefault(), TipoReferencia.MovimientoCuentaCliente);
            }
            else
            {
                this.dalServices.UpdateSaldo(td, entity.Id, entity.MontoDebe == entity.MontoSaldado, entity.MontoSaldado.GetValueOrDefault(), TipoReferencia.MovimientoCuentaCliente);
            }

            // The log entry is written before the commit and also when the caller supplied the
            // transaction. The text appends the changed descriptions and amounts to the movement
            // and customer identifiers.
            var loggedUser = GetSessionUser();

            global::BelreVex.Cfe.Common.Entities.Cliente cliente = global::BelreVex.Cfe.Common.Entities.Cliente.Get(entity.IdCliente, false);
            string log = loggedUser == null ? "local" : loggedUser.Login;
            string comentario = string.Format("MC#{0} {1} - ", entity.Id, entity.Descripcion) +
                                string.Format("C#{0} {1}", cliente.Id, cliente.RazonSocial) +
                                this.BuildChangeDescription(old, entity);

            ISecurityServices securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
            securityServices.InsertBitacoraUsuario(new BitacoraUsuario()
            {
                TipoEntrada = BitacoraUsuarioTiposEntrada.GralCancelacion,
                Comentario = comentario,
                Usuario = log,
                FechaEntrada = DateTime.Now,
                RutEmpresa = loggedUser?.RutEmpresa,
                TipoUsuario = loggedUser?.Tipo
            });

            if (generatedTransaction)
            {
                td.Transaction.Commit();
                td.Dispose();
            }
            }
            catch
            {
                if (generatedTransaction)
                {
                    td.Dispose();
                }

                throw;
            }
        }

        /// <summary>
        /// Lists only the fields that differ, each as " old vs new;", and returns "" when none
        /// differ. A null description prints as "no-desc" and a null amount as 0, so a debit going
        /// from 100 to null reads " MontoDebe 100 vs 0;".
        /// </summary>
        private string BuildChangeDescription(MovimientoCuentaCliente oldMovimiento, MovimientoCuentaCliente updated)
        {
            string sMsg = "";

            if (oldMovimiento.Descripcion != updated.Descripcion)
                sMsg += " " + (oldMovimiento.Descripcion ?? "no-desc") + " vs " + (updated.Descripcion ?? "no-desc") + ";";

            if (oldMovimiento.MontoDebe != updated.MontoDebe)
                sMsg += string.Format(" MontoDebe {0} vs {1};", oldMovimiento.MontoDebe.GetValueOrDefault(), updated.MontoDebe.GetValueOrDefault());

            if (oldMovimiento.MontoHaber != updated.MontoHaber)
                sMsg += string.Format(" MontoHaber {0} vs {1};", oldMovimiento.MontoHaber.GetValueOrDefault(), updated.MontoHaber.GetValueOrDefault());

            return sMsg;
        }

        /// <summary>
        /// Takes the same per-account lock as the insert path, invalidates the debtor data for both
        /// flag values, and releases the lock in the finally block even if either call throws.
        /// </summary>
        private void InvalidateDebtors(ITransactionDescriptor td, int idEmpresa, long idCliente, string moneda)
        {
            var lockManager = PosErpProcessorRequestLockManager.GetInstance();
            var lockKeyCliente = lockManager.ObtenerAccesoExclusivoDeuda(idEmpresa + "" + idCliente + "" + moneda);
            try
            {
                dalServices.InvalidarDeudor(td, idEmpresa, idCliente, moneda, true);
                dalServices.InvalidarDeudor(td, idEmpresa, idCliente, moneda, false);
            }
            finally
            {
                lockManager.LiberarAccesoExclusivo(lockKeyCliente);
            }
        }
    }
}
