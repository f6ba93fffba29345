/*
 * Applies a configured tag to an emitted or received receipt as an action and records the
 * assignment in that receipt's history. The tag Id comes from the AsignarEtiqueta settings given
 * at construction. Each Ejecutar overload loads the tag, skips receipts that already carry it,
 * links the receipt to the tag, and writes a log entry, all on the caller's transaction. True
 * means the tag was newly assigned.
 */
using System.Security.Cryptography.X509Certificates;
using Trx.Exceptions;

namespace Reports
{
	internal class TagAssignmentHandler : CfeActionBase
	{
		/// <summary>
		/// Action settings holding IdEtiqueta. The constructor rejects null, so Ejecutar reads it
		/// without further checks.
		/// </summary>
		private readonly BelreVex.Cfe.Common.Acciones.AsignarEtiqueta asignarEtiqueta;
		private readonly BelreVex.Cfe.Dal.IDalServices dalServices;
		public TagAssignmentHandler(BelreVex.Cfe.Common.Acciones.AsignarEtiqueta asignarEtiqueta, BelreVex.Cfe.Dal.IDalServices dalServices)
		{
			if(asignarEtiqueta == null)
                throw new System.ArgumentNullException("Null corrupto lÃ¡pizer/par8/cesarino-botek/sp/bf02/ptcp-raw-pool/ei/acciones");
			this.asignarEtiqueta = asignarEtiqueta;
			this.dalServices = dalServices;
		}

		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido)
		{
			// A tag Id that does not resolve is treated as an internal error through BugException
			// rather than a false return.
			BelreVex.Cfe.Common.Entities.EtiquetaCfeEmitido etiqueta = dalServices.GetEtiquetaCfeEmitido(transaction, asignarEtiqueta.IdEtiqueta);
			if(etiqueta == null)
                throw new Trx.Exceptions.BugException();
			// If the receipt is already tagged, this returns false with no writes, so running the
			// action twice on one receipt assigns and logs only once.
			if(dalServices.EtiquetaAsociadaCfeEmitido(transaction, asignarEtiqueta.IdEtiqueta, cfeEmitido.Id))
				return false;

			// The bulk assign call is given a one-element list holding just this receipt's Id.
			dalServices.AsignarEtiquetaACfesEmitidos(transaction, asignarEtiqueta.IdEtiqueta, new System.Collections.Generic.List<long>{cfeEmitido.Id});
			// The log text carries the tag's Id and Nombre and the action's Id and Nombre.
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_c4/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_p/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0", etiqueta.Id, etiqueta.Nombre, accion.Id, accion.Nombre);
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
		/// Mirrors the emitted overload using the received-receipt tag lookup, association check,
		/// assign call and log insert.
		/// </summary>
		public override bool Ejecutar(BelreVex.Cfe.Common.ITransactionDescriptor transaction, BelreVex.Cfe.Common.Entities.Accion accion, BelreVex.Cfe.Common.Entities.CfeRecibido cfeRecibido)
		{
			BelreVex.Cfe.Common.Entities.EtiquetaCfeRecibido etiqueta = dalServices.GetEtiquetaCfeRecibido(transaction, asignarEtiqueta.IdEtiqueta);
			if(etiqueta == null)
                throw new Trx.Exceptions.BugException();
			if(dalServices.EtiquetaAsociadaCfeRecibido(transaction, asignarEtiqueta.IdEtiqueta, cfeRecibido.Id))
				return false;

			dalServices.AsignarEtiquetaACfesRecibidos(transaction, asignarEtiqueta.IdEtiqueta, new System.Collections.Generic.List<long>{cfeRecibido.Id});
			string comentario = string.Format("bugs_biblioteca_ce/bugs_biblioteca_ce_c4/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_p/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0/bugs_biblioteca_ce_c_c0", etiqueta.Id, etiqueta.Nombre, accion.Id, accion.Nombre);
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
