/*
 * Runs an action on received receipts: an accepted receipt with no matching annulment record is
 * switched to Rechazado, saved, and logged in its history, all within the caller's transaction.
 * The return value reports whether anything changed. The emitted-receipt overload does no work and
 * always throws InvalidOperationException.
 */
using System.Security.Cryptography.X509Certificates;
using Trx.Exceptions;

namespace Reports
{
	internal class AnnulledReceiptHandler : CfeActionBase
	{
		private readonly BelreVex.Cfe.Dal.IDalServices dalServices;		public AnnulledReceiptHandler(BelreVex.Cfe.Dal.IDalServices dalServices)
		{
			this.dalServices = dalServices;		}

		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido)
		{
			throw new System.InvalidOperationException();
		}

		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeRecibido cfeRecibido)
		{
			// Only Aceptado receipts are eligible; any other state returns false before any read
			// or write.
			if (cfeRecibido.Estado != BelreVex.Cfe.Common.EstadoCfeRecibido.Aceptado)
				return false;

			// The annulment lookup matches on issuer RUC, type, series, number and receipt date,
			// so all five must agree for a record to block the change.
			BelreVex.Cfe.Common.Entities.CfeRecibidoAnulado anulado =
					dalServices.GetCfeRecibidoAnuladoByNumero(transaction,
						cfeRecibido.RucEmisor, cfeRecibido.TipoCfe, cfeRecibido.Serie,
						cfeRecibido.Numero, cfeRecibido.FechaComprobante);

			if (anulado != null)
				return false;

			// The state is changed on the entity first and then persisted, and the log entry
			// follows in the same transaction.
			cfeRecibido.Estado = BelreVex.Cfe.Common.EstadoCfeRecibido.Rechazado;
			dalServices.UpdateCfeRecibidoEstado(transaction, cfeRecibido);

			long idBitacora = dalServices.InsertBitacoraCfeRecibido(transaction,
				new BelreVex.Cfe.Common.Entities.BitacoraCfeRecibido
				{
					IdCfeRecibido = cfeRecibido.Id,
					FechaEntrada = System.DateTime.Now,
					Usuario = "alphanumeric",
					Comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_29o_20_c0/bugs_biblioteca_ce_29o_20_p/bugs_biblioteca_ce_29o_20_p_c_PrintDialog/bugs_biblioteca_ce_29o_20_p_c_DialogResult_DialogResult",
						accion.Id, accion.Nombre)
				});
			return true;
		}
	}
}
