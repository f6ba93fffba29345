/*
 * Turns a fired action into a queued pull notification for an emitted or received receipt, then
 * writes a history entry pointing at it. Each Ejecutar overload first maps the action's trigger
 * type to a notification type and throws InvalidOperationException for any trigger outside its own
 * set, so emitted triggers are refused by the received overload and the reverse. Both overloads
 * insert the notification and then the log entry through dalServices on the caller's transaction,
 * and return true once both inserts complete.
 */
using System.Security.Cryptography.X509Certificates;
using Trx.Exceptions;

namespace Reports
{
	internal class NotificationActionHandler : CfeActionBase
	{
		/// <summary>
		/// Data-access service shared by both overloads; every read and write goes through it with
		/// the transaction that is passed in.
		/// </summary>
		private readonly BelreVex.Cfe.Dal.IDalServices dalServices;		public NotificationActionHandler(BelreVex.Cfe.Dal.IDalServices dalServices)
		{
			this.dalServices = dalServices;		}

		/// <summary>
		/// Each emitted-receipt trigger maps to the pull notification type of the same name.
		/// </summary>
		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			// The default branch throws before any notification or log row is written, so an
			// unsupported trigger leaves the transaction untouched by this handler.
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoRechazadoDgiPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoRechazadoReceptorPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoGestion:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoGestionPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoAceptadoDgi:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoAceptadoDgiPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoAceptadoReceptor:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoAceptadoReceptorPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoEtiquetaAsignada:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoEtiquetaAsignadaPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeEmitidoEtiquetaRemovida:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeEmitidoEtiquetaRemovidaPull;
					break;

				default:
					throw new System.InvalidOperationException();
			}

			// A new notification starts EnCola with zero attempts. IdRegistro holds the receipt
			// Id and IdAccion links back to the action.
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
			// The log comment is built after this insert and reads notificacion.Id, so the insert
			// has to come first.
			dalServices.InsertNotificacion(transaction, notificacion);
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_40_p/bugs_biblioteca_ce_29o_40_p_c_PrintDialog/bugs_biblioteca_ce_29o_10_c0", notificacion.Id, accion.Id, accion.Nombre);
			// Taken from a separate DateTime.Now call, so the log time can trail the
			// notification's FechaAlta slightly.
			System.DateTime fechaEntrada = System.DateTime.Now;
			// The emitted-receipt log insert takes an extra false argument that the
			// received-receipt path does not pass.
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
		/// Same flow as the emitted overload, but against received receipts: the trigger is mapped
		/// to its Pull type, the notification is queued, and a BitacoraCfeRecibido entry is added.
		/// </summary>
		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeRecibido cfeRecibido)
		{
			BelreVex.Cfe.Common.TipoNotificacion tipoNotificacion;
			// Eight received triggers are accepted. For example, AnulacionCfeRecibido becomes
			// AnulacionCfeRecibidoPull, while any emitted trigger lands in default and throws.
			switch (accion.TipoDesencadenador)
			{
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeRecibidoPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AnulacionCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AnulacionCfeRecibidoPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AceptacionComercialCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AceptacionComercialCfeRecibidoPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.AceptacionComercialGestionCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.AceptacionComercialGestionCfeRecibidoPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.RechazoComercialCfeRecibido:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.RechazoComercialCfeRecibidoPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.RechazoComercialCfeRecibidoGestion:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.RechazoComercialCfeRecibidoGestionPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeRecibidoEtiquetaAsignada:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeRecibidoEtiquetaAsignadaPull;
					break;
				case BelreVex.Cfe.Common.TipoDesencadenadorAccion.CfeRecibidoEtiquetaRemovida:
					tipoNotificacion = BelreVex.Cfe.Common.TipoNotificacion.CfeRecibidoEtiquetaRemovidaPull;
					break;

				default:
					throw new System.InvalidOperationException();
			}

			// Built with the same queued state and zero attempts as the emitted case, keyed to the
			// received receipt's company and Id.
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
			// Formatted after InsertNotificacion, so notificacion.Id is read after the insert,
			// along with the action's Id and Nombre.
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
