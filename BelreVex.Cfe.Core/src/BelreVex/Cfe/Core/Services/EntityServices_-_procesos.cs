/*
 * Moves homologation processes through their states and writes a user log entry for each change.
 * Each transition method loads the process inside a transaction, checks its current state, sets
 * the new state, updates and commits, and may send a mail notification. After the transaction
 * block it builds a BitacoraUsuario entry and inserts it through the security services.
 * UpdateProcesoHomologacion also copies the first electronic-emitter date onto the company record.
 * Two query methods pass their filters straight to the data layer without committing.
 */
using System;

using System.ServiceModel;

using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;
using System.Collections.Generic;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
		#region PASAR PROCESO HOMOLOGACIÓN A "EN PRUEBAS"
		/// <summary>
		/// Allows the move to EnPruebas only from Postulacion or SolicitadoModificacion. Any other
		/// current state throws before anything is written.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAHomologacion1(int idProceso)
		{
			ProcesoHomologacion proceso;
			using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor())
			{
				proceso = dalServices.GetProcesoHomologacion(ctx, idProceso);

				if (proceso.Estado != EstadoProcesoHomologacion.Postulacion 
					&& proceso.Estado != EstadoProcesoHomologacion.SolicitadoModificacion)
				{
					// The same translated message id is used by every guarded transition in this
					// file, so the text does not tell callers which state was expected.
					throw new ApplicationException(Translate.GetInstance().GetString(302624));
				}

                proceso.Estado = EstadoProcesoHomologacion.EnPruebas;
				
				dalServices.UpdateProcesoHomologacion(ctx, proceso);

				// The commit comes before the notification. If the mail step throws, the state
				// change is already stored, but the log entry below is never written.
				ctx.Transaction.Commit();

				GeneradorNotificacionMail.NotificarComienzoPruebas(Logger, proceso, Empresa.Get(proceso.IdEmpresa));
			}

            // The log entry is written after the transaction is disposed. With no session user,
            // the login becomes "AUTO" and TipoUsuario stays null.
            var usuario = GetSessionUser();
			string login = usuario == null ? "AUTO" : usuario.Login;
			// The null-conditional means a company lookup that returns null gives a null Rut
			// instead of throwing.
			var rutEmpresa = Empresa.Get(proceso.IdEmpresa)?.Rut;
			// The translated template receives the process id and the comprobante description as
			// its format arguments.
			var comentario = string.Format(Translate.GetInstance().GetString(303563), proceso.Id, proceso.DescripcionComprobantes());
			var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			var bitacoraUsuario = new BitacoraUsuario
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.PasajeProcesoEstado,
				Comentario = comentario,
				Usuario = login,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rutEmpresa,
                TipoUsuario = usuario?.Tipo
			};
			securityServices.InsertBitacoraUsuario(bitacoraUsuario);

			return proceso;
		}

        /// <summary>
        /// Accepts only EnPruebas and moves it to PruebasAprobadas. Unlike the other transitions,
        /// it sends no mail notification.
        /// </summary>
        public ProcesoHomologacion PasarProcesoHomologacionAHomologacion2(int idProceso)
        {
            ProcesoHomologacion proceso;
            using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor())
            {
                proceso = dalServices.GetProcesoHomologacion(ctx, idProceso);

                if (proceso.Estado != EstadoProcesoHomologacion.EnPruebas)
                {
                    throw new ApplicationException(Translate.GetInstance().GetString(302624));
                }

                proceso.Estado = EstadoProcesoHomologacion.PruebasAprobadas;

                dalServices.UpdateProcesoHomologacion(ctx, proceso);

                ctx.Transaction.Commit();
            }

            var usuario = GetSessionUser();
			string login = usuario == null ? "AUTO" : usuario.Login;
			var rutEmpresa = Empresa.Get(proceso.IdEmpresa)?.Rut;
			var comentario = string.Format(Translate.GetInstance().GetString(303781), proceso.Id, proceso.DescripcionComprobantes());
			var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			var bitacoraUsuario = new BitacoraUsuario
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.PasajeProcesoEstado,
				Comentario = comentario,
				Usuario = login,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rutEmpresa,
				TipoUsuario = usuario?.Tipo
			};
			securityServices.InsertBitacoraUsuario(bitacoraUsuario);

			return proceso;
        }

        /// <summary>
        /// Accepts only PruebasAprobadas. It records the caller's declaration date and marks the
        /// homologation as completed.
        /// </summary>
        public ProcesoHomologacion PasarProcesoHomologacionAEmisor1(int idProceso, DateTime fechaDeclaracionCumplimiento)
        {
            ProcesoHomologacion proceso;
            using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor())
            {
                proceso = dalServices.GetProcesoHomologacion(ctx, idProceso);

                if (proceso.Estado != EstadoProcesoHomologacion.PruebasAprobadas)
                {
                    throw new ApplicationException(Translate.GetInstance().GetString(302624));
                }

                proceso.FechaDeclaracionDeCumplimiento = fechaDeclaracionCumplimiento;
                proceso.Estado = EstadoProcesoHomologacion.HomologacionCompletada;
                // UsuarioDgi and PasswordDgi are set to null on the entity before the update call,
                // and the notification then receives the entity with these fields cleared.
                proceso.UsuarioDgi = null;
                proceso.PasswordDgi = null;

                dalServices.UpdateProcesoHomologacion(ctx, proceso);

                ctx.Transaction.Commit();

                GeneradorNotificacionMail.NotificarHomologacionCompletada(Logger, proceso, Empresa.Get(proceso.IdEmpresa));
            }

            var usuario = GetSessionUser();
			string login = usuario == null ? "AUTO" : usuario.Login;
			var rutEmpresa = Empresa.Get(proceso.IdEmpresa)?.Rut;
			var comentario = string.Format(Translate.GetInstance().GetString(303983), proceso.Id, proceso.DescripcionComprobantes());
			var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			var bitacoraUsuario = new BitacoraUsuario
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.PasajeProcesoEstado,
				Comentario = comentario,
				Usuario = login,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rutEmpresa,
				TipoUsuario = usuario?.Tipo
			};
			securityServices.InsertBitacoraUsuario(bitacoraUsuario);

			return proceso;
        }

        /// <summary>
        /// Has no state guard, so a process in any state, including one already Eliminado, is set
        /// to Eliminado. Each call writes another log entry.
        /// </summary>
        public ProcesoHomologacion CancelarProcesoHomologacion(int idProceso)
        {
            ProcesoHomologacion proceso;
            using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor())
            {
                proceso = dalServices.GetProcesoHomologacion(ctx, idProceso);

                proceso.Estado = EstadoProcesoHomologacion.Eliminado;

                dalServices.UpdateProcesoHomologacion(ctx, proceso);

                ctx.Transaction.Commit();
            }

            var usuario = GetSessionUser();
			string login = usuario == null ? "AUTO" : usuario.Login;
			var rutEmpresa = Empresa.Get(proceso.IdEmpresa)?.Rut;
			var comentario = string.Format(Translate.GetInstance().GetString(304213), proceso.Id, proceso.DescripcionComprobantes());
			var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			var bitacoraUsuario = new BitacoraUsuario
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.PasajeProcesoEstado,
				Comentario = comentario,
				Usuario = login,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rutEmpresa,
				TipoUsuario = usuario?.Tipo
			};
			securityServices.InsertBitacoraUsuario(bitacoraUsuario);

			return proceso;
        }

        /// <summary>
        /// Read-only: the transaction descriptor is opened with false and never committed. All
        /// filters are passed to the data layer unchanged.
        /// </summary>
        public List<ProcesoHomologacion> GetProcesosHomologacionParaAlertas(EstadoProcesoHomologacion[] estados, DateTime? fechaPostulacion, DateTime? fechaHomologacion, DateTime? fechaProduccion, int? diasSinDeclaracionCumplimiento, bool importaFechaEnvioSiguienteAlerta)
        {
            using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor(false))
            {
                return
                    dalServices.GetProcesosHomologacionParaAlertas(ctx, estados, fechaPostulacion, fechaHomologacion, fechaProduccion,
                        diasSinDeclaracionCumplimiento, importaFechaEnvioSiguienteAlerta);
            }
        }

        /// <summary>
        /// Returns whatever the data layer gives for the given states. No state check or filtering
        /// happens here.
        /// </summary>
        public List<ProcesoHomologacion> GetProcesosHomologacionByEstados(EstadoProcesoHomologacion[] estados)
        {
            using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetProcesosHomologacionByEstados(ctx, estados);
            }
        }

        public void UpdateProcesoHomologacion(ProcesoHomologacion proceso)
        {
			ProcesoHomologacion procesoOriginal;
			using (ITransactionDescriptor ctx = dalServices.GetTransactionDescriptor())
            {
				// The stored copy is read in the same transaction before it is overwritten, so the
				// old values can be compared after the commit.
				procesoOriginal = dalServices.GetProcesoHomologacion(ctx, proceso.Id);
                dalServices.UpdateProcesoHomologacion(ctx, proceso);
                ctx.Transaction.Commit();
            }

			// Acts only when FechaEmisorElectronico goes from unset to set. Later edits of an
			// existing date leave the company untouched.
			if (!procesoOriginal.FechaEmisorElectronico.HasValue && proceso.FechaEmisorElectronico.HasValue)
			{
				var empresa = Empresa.Get(proceso.IdEmpresa);
				// An existing ResolucionDgi is never overwritten; only a null or empty value is
				// filled in.
				if (string.IsNullOrEmpty(empresa.ResolucionDgi))
				{
					// In a custom format, "/" is replaced by the current culture's date separator,
					// so the stored text depends on the server culture.
					empresa.ResolucionDgi = proceso.FechaEmisorElectronico.Value.ToString("dd/MM/yyyy");
					empresa.FechaSalidaProduccion = proceso.FechaEmisorElectronico.Value;
					// The company update runs outside the process transaction. If it fails, the
					// process change stays committed and no log entry is written.
					empresa.Update();
				}
			}

			var usuario = GetSessionUser();
			string login = usuario == null ? "AUTO" : usuario.Login;
			var rutEmpresa = Empresa.Get(proceso.IdEmpresa)?.Rut;
			// The change summary compares the original and the new process and is passed as a
			// third format argument. The entry type stays PasajeProcesoEstado even when the state
			// did not change.
			var comentario = string.Format(Translate.GetInstance().GetString(303175), proceso.Id, proceso.DescripcionComprobantes(), BuildProcesoChangeSummary(procesoOriginal, proceso));
			var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			var bitacoraUsuario = new BitacoraUsuario
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.PasajeProcesoEstado,
				Comentario = comentario,
				Usuario = login,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rutEmpresa,
				TipoUsuario = usuario?.Tipo
			};
			securityServices.InsertBitacoraUsuario(bitacoraUsuario);
		}
        #endregion
    }
}
