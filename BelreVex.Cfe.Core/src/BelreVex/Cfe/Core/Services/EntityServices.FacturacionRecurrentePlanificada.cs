/*
 * Service methods for planned recurring billing: paged queries, manual execution, log entries and
 * template inserts and updates. Each data-layer call runs inside a transaction descriptor from
 * dalServices that the using block disposes. Reads pass false and never commit. Writes commit
 * explicitly before returning. Methods that create or change records then add a log row with the
 * session user's login, or "Sistema" when there is no session user, after the commit, so those log
 * inserts fall outside the write transaction.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using System.Net.Mail;
using System.Linq.Expressions;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.FacturacionRecurrente;

namespace BelreVex.Cfe.Core.Services
{
    #region EntityServices

    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Read-only paged query. The DAL result is returned directly, and the descriptor is
        /// disposed on the way out without a commit.
        /// </summary>
        public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterPage(FacturacionRecurrentePlanificadaFilter filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetFacturacionRecurrentePlanificadaWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// Creates a pending execution of a plan for the given date. It commits the execution, then
        /// writes one log entry on the plan and one on the new execution.
        /// </summary>
        public void EjecutarFacturacionRecurrentePlanificada(int id, DateTime fecha)
        {
            // Plan and template are loaded before the transaction opens. The execution copies
            // company, mail template and name from the plan, and TipoCfe and IdCaja from the
            // template.
            var entity = FacturacionRecurrentePlanificada.Get(id);
            var plantilla = FacturacionRecurrentePlantilla.Get(entity.IdPlantillaFacturacionRecurrente);
            // Declared outside the using block so its Id is still reachable for the second log
            // entry after the transaction is disposed.
            FacturacionRecurrente entityEjecucion;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                entityEjecucion = new FacturacionRecurrente()
                {
                    Fecha = fecha,
                    Estado = EstadoFacturacionRecurrente.Pendiente,
                    IdFacturacionRecurrentePlanificada = entity.Id,
                    IdPlantillaCorreo = entity.IdPlantillaCorreo,
                    IdEmpresa = entity.IdEmpresa,
                    TipoCfe = plantilla.TipoCfe,
                    IdCaja = plantilla.IdCaja,
                    NombrePlanificadaFacturacionRecurrente = entity.Nombre
                };
                dalServices.InsertFacturacionRecurrente(td, entityEjecucion);
                // The commit happens before either log insert, so the execution stays stored even
                // if a later log insert fails.
                td.Transaction.Commit();
            }

            var usuario = GetSessionUser();
            var login = usuario == null ? "Sistema" : usuario.Login;
            new BitacoraFacturacionRecurrentePlanificada()
            {
                // The comment interpolates the execution date through its default string
                // conversion, so the text depends on the current culture.
                Comentario = $"Ejecución Manual Nro {fecha}",
                Usuario = login,
                FechaEntrada = DateTime.Now,
                IdFacturacionRecurrentePlanificada = id,
            }.Insert();
            
            // Keyed by the execution's Id read after the insert, which links this entry to the
            // record created above.
            new BitacoraFacturacionRecurrenteEjecutada()
            {
                Comentario = "Inicio",
                Usuario = login,
                FechaEntrada = DateTime.Now,
                IdFacturacionRecurrenteEjecutada = entityEjecucion.Id,
            }.Insert();
        }

        public List<BitacoraFacturacionRecurrentePlanificada> GetBitacoraParaFacturacionRecurrentePlanificada(
            int idFacturacionRecurrentePlanificada)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaFacturacionRecurrentePlanificada(td,
                    idFacturacionRecurrentePlanificada);
            }
        }

        public long InsertBitacoraFacturacionRecurrentePlanificada(BitacoraFacturacionRecurrentePlanificada entidad)
        {
            // Uses the parameterless descriptor overload, commits, then returns the key produced
            // by the DAL insert.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                long id = dalServices.InsertBitacoraFacturacionRecurrentePlanificada(td, entidad);
                td.Transaction.Commit();
                return id;
            }
        }

        public List<BitacoraFacturacionRecurrenteEjecutada> GetBitacoraParaFacturacionRecurrenteEjecutada(
            int idFacturacionRecurrenteEjecutada)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraParaFacturacionRecurrenteEjecutada(td,
                    idFacturacionRecurrenteEjecutada);
            }
        }

        public long InsertBitacoraFacturacionRecurrenteEjecutada(BitacoraFacturacionRecurrenteEjecutada entidad)
        {
            // Same commit-then-return pattern as the planned-billing log insert, applied to the
            // executed-billing log.
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                long id = dalServices.InsertBitacoraFacturacionRecurrenteEjecutada(td, entidad);
                td.Transaction.Commit();
                return id;
            }
        }

        public int InsertFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.InsertFacturacionRecurrentePlantilla(td, entity);
                td.Transaction.Commit();
            }
            var usuario = GetSessionUser();
            var login = usuario == null ? "Sistema" : usuario.Login;
            // Uses entity.Id after the insert, for both the log row and the return value. This
            // relies on the DAL insert filling the Id on the passed entity.
            new BitacoraFacturacionRecurrentePlantilla() { Comentario = "Alta", Usuario = login, FechaEntrada = DateTime.Now, IdFacturacionRecurrentePlantilla = entity.Id }.Insert();
    
            return entity.Id;
        }

        public void UpdateFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity)
        {
          
            // The stored version is read before the update so DescribeTemplateChanges can compare
            // old and new values. Reading it after the commit would yield the new values.
            var old = FacturacionRecurrentePlantilla.Get(entity.Id);
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.UpdateFacturacionRecurrentePlantilla(td, entity);
                td.Transaction.Commit();
            }

            var usuario = GetSessionUser();
            var login = usuario == null ? "Sistema" : usuario.Login;
            // The log text is "Modificación" followed by the change description built from the
            // pre-update copy.
            new BitacoraFacturacionRecurrentePlantilla() { Comentario = $"Modificación {DescribeTemplateChanges(old,entity)}", Usuario = login, FechaEntrada = DateTime.Now, IdFacturacionRecurrentePlantilla = entity.Id }.Insert();


        }
    }
    #endregion
}
