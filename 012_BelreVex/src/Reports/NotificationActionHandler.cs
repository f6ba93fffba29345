using System.Security.Cryptography.X509Certificates;
using Trx.Exceptions;

namespace Reports
{
	/// <summary>
	/// Queues a pending notification for the trigger that fired the action, then records it in the
	/// receipt's audit log.
	/// </summary>
	internal class NotificationActionHandler : CfeActionBase
	{
		private readonly BelreVex.Cfe.Dal.IDalServices dalServices;		public NotificationActionHandler(BelreVex.Cfe.Dal.IDalServices dalServices)
		{
			this.dalServices = dalServices;		}

		/// <summary>
		/// Each emitted-receipt trigger maps to the notification type of the same name.
		/// </summary>
		public bool ProcessEmitted(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlCrearCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlCrearCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlActualizarCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlActualizarCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlEnviarEmailCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlEnviarEmailCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlConsultarEstadoCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlConsultarEstadoCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlEnviarCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlEnviarCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlTransformarCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlTransformarCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlEliminarCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlEliminarCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlAnularCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlAnularCfeEmitido;
					break;

				// Any other trigger throws before anything is written, so nothing is queued or
				// logged for it.
				default:
					throw new System.InvalidOperationException();
			}

			// A new notification starts Pendiente with zero attempts. IdRegistro holds the receipt
			// Id and IdAccion links back to the action.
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
			// This reads notificacion.Id only after InsertNotificacion has run. Keep this order if
			// the insert is what assigns the key.
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_10_c0", notificacion.Id, accion.Id, accion.Nombre);
			System.DateTime fechaEntrada = System.DateTime.Now;
			long idBitacora = dalServices.InsertBitacoraCfeEmitido(transaction,
				new BelreVex.Cfe.Common.Entities.BitacoraCfeEmitido
				{
					IdCfeEmitido = cfeEmitido.Id,
					FechaEntrada = fechaEntrada,
					Usuario = "alphanumeric",
					Comentario = comentario
				}, false);
			// Once the switch is passed, this always returns true.
			return true;
		}

		/// <summary>
		/// Received-receipt triggers map to notification types in the same way. Unlisted triggers
		/// throw before any write.
		/// </summary>
		public bool ProcessReceived(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeRecibido cfeRecibido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlCrearCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlCrearCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlActualizarCfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlActualizarCfeEmitido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlActualizarCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlActualizarCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlAceptarCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlAceptarCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlRechazarCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlRechazarCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlAceptarComercialCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlAceptarComercialCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlRechazarComercialCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlRechazarComercialCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlEnviarCambioEstadoCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlEnviarCambioEstadoCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AlEnviarConfirmacionComercialCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AlEnviarConfirmacionComercialCfeRecibido;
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
			// The notification is inserted before its audit entry, whose text uses the
			// notification Id.
			dalServices.InsertNotificacion(transaction, notificacion);
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_10_c0", notificacion.Id, accion.Id, accion.Nombre);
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
