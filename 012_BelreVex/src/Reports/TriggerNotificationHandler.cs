using System.Security.Cryptography.X509Certificates;
using Trx.Exceptions;

namespace Reports
{
	/// <summary>
	/// Follows the same flow as NotificationActionHandler. Triggers map to the ...Creado,
	/// ...Actualizado and similar notification types, and fewer triggers are accepted.
	/// </summary>
	internal class TriggerNotificationHandler : CfeActionBase
	{
		private readonly BelreVex.Cfe.Dal.IDalServices dalServices;		public TriggerNotificationHandler(BelreVex.Cfe.Dal.IDalServices dalServices)
		{
			this.dalServices = dalServices;		}

		/// <summary>
		/// Only the create, update and email-sent triggers are accepted for emitted receipts. Any
		/// other throws before any write.
		/// </summary>
		public bool ProcessEmitted(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlCrearCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoCreado;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlActualizarCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoActualizado;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlEnviarEmailCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoEmailEnviado;
					break;

				default:
					throw new System.InvalidOperationException();
			}

			// Defaults match the other notification handler: Pendiente and zero attempts.
			BelreVex.Cfe.Common.Entities.Notificacion notificacion = new BelreVex.Cfe.Common.Entities.Notificacion
			{
				TipoNotificacion = tipoNotificacion,
				Estado = BelreVex.Cfe.Common.EstadoNotificacion.Pendiente,
				IdEmpresa = cfeEmitido.IdEmpresa,
				IdRegistro = cfeEmitido.Id,
				FechaAlta = System.DateTime.Now,
				CantidadIntentos = 0,
				IdAccion = accion.Id
			};
			dalServices.InsertNotificacion(transaction, notificacion);
			// This is built after the insert because it reads notificacion.Id.
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_20_c/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_10_c0", notificacion.Id, accion.Id, accion.Nombre);
			System.DateTime fechaEntrada = System.DateTime.Now;
			long idBitacora = dalServices.InsertBitacoraCfeEmitido(transaction,
				new BelreVex.Cfe.Common.Entities.BitacoraCfeEmitido
				{
					IdCfeEmitido = cfeEmitido.Id,
					FechaEntrada = fechaEntrada,
					Usuario = "alphanumeric",
					Comentario = comentario
				}, false);
			return true;
		}

		/// <summary>
		/// Only the create and update triggers are accepted for received receipts.
		/// </summary>
		public bool ProcessReceived(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeRecibido cfeRecibido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlCrearCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeRecibidoCreado;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlActualizarCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeRecibidoActualizado;
					break;

				default:
					throw new System.InvalidOperationException();
			}

			BelreVex.Cfe.Common.Entities.Notificacion notificacion = new BelreVex.Cfe.Common.Entities.Notificacion
			{
				TipoNotificacion = tipoNotificacion,
				Estado = BelreVex.Cfe.Common.EstadoNotificacion.Pendiente,
				IdEmpresa = cfeRecibido.IdEmpresa,
				IdRegistro = cfeRecibido.Id,
				FechaAlta = System.DateTime.Now,
				CantidadIntentos = 0,
				IdAccion = accion.Id
			};
			dalServices.InsertNotificacion(transaction, notificacion);
			// This is built after InsertNotificacion because it reads notificacion.Id.
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_20_c/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_10_c0", notificacion.Id, accion.Id, accion.Nombre);
			System.DateTime fechaEntrada = System.DateTime.Now;
			long idBitacora = dalServices.InsertBitacoraCfeRecibido(transaction,
				new BelreVex.Cfe.Common.Entities.BitacoraCfeRecibido
				{
					IdCfeRecibido = cfeRecibido.Id,
					FechaEntrada = fechaEntrada,
					Usuario = "alphanumeric",
					Comentario = comentario
				});
			return true;
		}
	}
}
