/*
 * Plain data holder with no logic: for one company, identified by IdEmpresa, it keeps sixteen
 * chain heads, one for each event the chains react to. The events include an emitted CFE accepted
 * or rejected by DGI or the receiver, a received CFE and its cancellation, commercial acceptance
 * or rejection, and tags assigned or removed on emitted or received CFE.
 */
using BelreVex.Cfe.Common.Entities;

namespace Reports
{
    /// <summary>
    /// The action chains of one company, one per trigger: each holds the head of its chain,
    /// linked through Accion.SiguienteAccion (see ActionRegistry).
    /// </summary>
    internal class CompanyActions
    {
        /// <summary>
        /// Key that ties these chains to their company.
        /// </summary>
        public int IdEmpresa { get; set; }
        public Accion CfeEmitidoRechazadoDgi { get; set; }
        public Accion CfeEmitidoRechazadoReceptor { get; set; }
        public Accion CfeRecibido { get; set; }
        public Accion AnulacionCfeRecibido { get; set; }
        public Accion AceptacionComercialCfeRecibido { get; set; }
        public Accion AceptacionComercialGestionCfeRecibido { get; set; }
        public Accion CfeEmitido { get; set; }
        public Accion CfeEmitidoGestion { get; set; }
        public Accion RechazoComercialCfeRecibido { get; set; }
        public Accion RechazoComercialCfeRecibidoGestion { get; set; }
        public Accion CfeEmitidoAceptadoDgi { get; set; }
        public Accion CfeEmitidoAceptadoReceptor { get; set; }
        public Accion CfeEmitidoEtiquetaAsignada { get; set; }
        public Accion CfeEmitidoEtiquetaRemovida { get; set; }
        public Accion CfeRecibidoEtiquetaAsignada { get; set; }
        public Accion CfeRecibidoEtiquetaRemovida { get; set; }
    }
}
