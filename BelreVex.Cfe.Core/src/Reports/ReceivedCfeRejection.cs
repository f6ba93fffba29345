/*
 * Commercially rejects a received CFE when a rejection action runs. It first checks that the
 * document is accepted and has no matching annulled record. It then copies the action's rejection
 * reasons onto the document, marks it rejected, annuls its indicator and supplier account entry,
 * saves the new state and reasons, and writes a journal entry, all within the given transaction.
 * The emitted-CFE overload throws, so only received documents are handled.
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;
using System;
using System.Collections.Generic;

namespace Reports
{
    class ReceivedCfeRejection : CfeActionBase
    {
        private readonly RechazarComercialmenteCfeRecibido accion;
        private readonly IDalServices dalServices;
        public ReceivedCfeRejection(RechazarComercialmenteCfeRecibido accion, IDalServices dalServices)
        {
            if (accion == null)
                throw new ArgumentNullException("accion");
            this.accion = accion;
            this.dalServices = dalServices;
        }
        public override bool Ejecutar(ITransactionDescriptor transaction, Accion accionEjecutada, CfeEmitido cfeEmitido)
        {
            throw new InvalidOperationException();
        }
        public override bool Ejecutar(ITransactionDescriptor transaction, Accion accionEjecutada, CfeRecibido cfeRecibido)
        {
            // Documents in any other state are left untouched and false is returned, so nothing is
            // written.
            if (cfeRecibido.Estado != EstadoCfeRecibido.Aceptado) return false;
            // A matching annulled record, looked up by issuer RUC, type, series, number and date,
            // also stops the rejection.
            var anulado = dalServices.GetCfeRecibidoAnuladoByNumero(transaction, cfeRecibido.RucEmisor, cfeRecibido.TipoCfe, cfeRecibido.Serie, cfeRecibido.Numero, cfeRecibido.FechaComprobante);
            if (anulado != null) return false;
            // Any existing reasons list is replaced, with capacity set to the action's reason
            // count.
            cfeRecibido.MotivosRechazo = new List<MotivoRechazoCfeRecibido>(accion.MotivosRechazo.Count);
            // Reasons are numbered in action order starting at 1, so three reasons get 1, 2 and 3.
            int numeroMotivo = 1;
            foreach (RechazoCfeRecibido rechazo in accion.MotivosRechazo)
            {
                cfeRecibido.MotivosRechazo.Add(new MotivoRechazoCfeRecibido(cfeRecibido.Id, numeroMotivo) { Motivo = rechazo.Motivo, Glosa = rechazo.Glosa, Detalle = rechazo.Detalle });
                numeroMotivo++;
            }
            // The state is set here so that the update below saves it as rejected.
            cfeRecibido.Estado = EstadoCfeRecibido.Rechazado;
            dalServices.AnularCfeIndicador(transaction, cfeRecibido.IdEmpresa, EntidadIndicador.CfeRecibido, cfeRecibido.Id, cfeRecibido.TipoCfe, false);
            decimal saldoAnulado = ServicesFactoryProvider.GetInstance().GetEntityServices().AnularCfeEstadoCuentaProveedor(transaction, cfeRecibido, TipoReferencia.CfeRecibido, false, false, null, true, null);
            dalServices.UpdateCfeRecibidoEstado(transaction, cfeRecibido);
            // This saves the reasons list built above, so it has to come after that loop.
            dalServices.InsertMotRechazoCfeRecibido(transaction, cfeRecibido);
            long idBitacora = dalServices.InsertBitacoraCfeRecibido(transaction, new BitacoraCfeRecibido() { IdCfeRecibido = cfeRecibido.Id, FechaEntrada = DateTime.Now, Usuario = "Nomina", Comentario = string.Format("\"Acción {0}: {1}, desde impactor para nominas", accionEjecutada.Id, accionEjecutada.Nombre) });
            return true;
        }
    }
}
