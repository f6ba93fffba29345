/*
 * For an action run on an emitted or a received CFE, maps the action's trigger to a notification
 * type, queues one notification row and then writes an audit entry on that receipt that cites the
 * new notification's Id. Both writes use the transaction passed in by the caller, and the trigger
 * check comes first, so an unmapped trigger leaves both untouched. Each successful call returns
 * true.
 */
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
		/// <summary>
		/// The constructor does not check dalServices for null, so a null one only fails at the
		/// first DAL call inside Ejecutar.
		/// </summary>
		private readonly BelreVex.Cfe.Dal.IDalServices dalServices;		public TriggerNotificationHandler(BelreVex.Cfe.Dal.IDalServices dalServices)
		{
			this.dalServices = dalServices;		}

		/// <summary>
		/// Only the rejection and issue triggers (each with its notice type) are accepted for emitted receipts. Any
		/// other throws before any write.
		/// </summary>
		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			// Example: an action with trigger CfeEmitidoRechazadoReceptor queues
			// AvisoCfeEmitidoRechazadoPorReceptor, while a received-receipt trigger such as
			// CfeRecibido reaching this overload falls to default.
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AvisoCfeEmitidoRechazadoPorDgi;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AvisoCfeEmitidoRechazadoPorReceptor;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AvisoCfeEmitido;
					break;

				default:
					throw new System.InvalidOperationException();
			}

			// Defaults match the other notification handler: EnCola and zero attempts.
			BelreVex.Cfe.Common.Entities.Notificacion notificacion = new BelreVex.Cfe.Common.Entities.Notificacion
			{
				TipoNotificacion = tipoNotificacion,
				Estado = BelreVex.Cfe.Common.EstadoNotificacion.EnCola,
				IdEmpresa = cfeEmitido.IdEmpresa,
				IdRegistro = cfeEmitido.Id,
				FechaAlta = System.DateTime.Now,
				CantidadIntentos = 0,
				IdAccion = accion.Id
			};
			// The notification is inserted before the audit entry so that its Id exists when the
			// comment is formatted.
			dalServices.InsertNotificacion(transaction, notificacion);
			// This is built after the insert because it reads notificacion.Id.
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_20_c/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_10_c0", notificacion.Id, accion.Id, accion.Nombre);
			// DateTime.Now is read again here, so FechaEntrada can be slightly later than the
			// notification's FechaAlta.
			System.DateTime fechaEntrada = System.DateTime.Now;
			// The emitted-receipt insert takes an extra false argument that the received-receipt
			// insert below does not.
			long idBitacora = dalServices.InsertBitacoraCfeEmitido(transaction,
				new BelreVex.Cfe.Common.Entities.BitacoraCfeEmitido
				{
					IdCfeEmitido = cfeEmitido.Id,
					FechaEntrada = fechaEntrada,
					Usuario = "alphanumeric",
					Comentario = comentario
				}, false);
			// This method makes no check for an earlier notification, so running the same action
			// again queues another notification and writes another audit entry.
			return true;
		}

		/// <summary>
		/// Only the receipt and annulment triggers are accepted for received receipts.
		/// </summary>
		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeRecibido cfeRecibido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			// Example: AnulacionCfeRecibido maps to AvisoCfeRecibidoAnulado, and an
			// emitted-receipt trigger such as CfeEmitido throws here.
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AvisoCfeRecibido;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AnulacionCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AvisoCfeRecibidoAnulado;
					break;

				default:
					throw new System.InvalidOperationException();
			}

			// IdEmpresa and IdRegistro come from the received receipt, and IdAccion ties the row
			// to the action that triggered it.
			BelreVex.Cfe.Common.Entities.Notificacion notificacion = new BelreVex.Cfe.Common.Entities.Notificacion
			{
				TipoNotificacion = tipoNotificacion,
				Estado = BelreVex.Cfe.Common.EstadoNotificacion.EnCola,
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
			// As in the emitted case, the audit entry carries a fixed Usuario value instead of a
			// caller identity.
			long idBitacora = dalServices.InsertBitacoraCfeRecibido(transaction,
				new BelreVex.Cfe.Common.Entities.BitacoraCfeRecibido
				{
					IdCfeRecibido = cfeRecibido.Id,
					FechaEntrada = fechaEntrada,
					Usuario = "alphanumeric",
					Comentario = comentario
				});
			// This is reached only after both inserts have returned.
			return true;
		}
	}
}
