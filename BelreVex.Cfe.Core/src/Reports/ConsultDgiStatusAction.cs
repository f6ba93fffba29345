/*
 * Handles the action that refreshes a received CFE's state with DGI. The entity services do the
 * lookup for the company that owns the CFE. The data services write the new state back only when
 * the out flag says so, and a log entry is written either way. Emitted CFEs are not supported.
 */
using System;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;


namespace Reports
{
    class ConsultDgiStatusAction : CfeActionBase
    {
        #region Private Members

        /// <summary>
        /// Acceso a comandos a base
        /// </summary>
        readonly IDalServices DalSer;

        readonly IEntityServices EntitySer;

        #endregion

        #region Constructors

        public ConsultDgiStatusAction(IDalServices dalSer, IEntityServices entitySer)
        {
            DalSer = dalSer;
            EntitySer = entitySer;
        }


        #endregion

        #region Override Methods


        /// <summary>
        /// Se ejecuta para un cfe emitido.
        /// </summary>
        public override bool Ejecutar(ITransactionDescriptor td, Accion acc, CfeEmitido cfe)
        {
            // Emitted CFEs have no DGI state query here; any call with one throws.
            throw new InvalidOperationException();
        }


        /// <summary>
        /// Se ejecuta para un cfe recibido.
        /// </summary>
        public override bool Ejecutar(ITransactionDescriptor td, Accion acc, CfeRecibido cfe)
        {
            bool actualizoEnDgi;
            // The company is loaded by cfe.IdEmpresa and handed to the entity services, and the
            // out flag alone decides whether the CFE row is written back.
            EntitySer.ActualizarEstadoEnDgiCfeRecibido(cfe, DalSer.GetEmpresa(td, cfe.IdEmpresa), out actualizoEnDgi);
            if(actualizoEnDgi)
                DalSer.UpdateCfeRecibidoEstadoEnDgi(td, cfe);
            // The log entry is added even when the flag was false, and the method returns true
            // whenever no call threw.
            DalSer.InsertBitacoraCfeRecibido(td, new BitacoraCfeRecibido
            {
                IdCfeRecibido = cfe.Id,
                FechaEntrada = DateTime.Now,
                Usuario = "sys",
                Comentario = string.Format("Accion con id {0} y nombre {1} se ejecuto exitosamente.", acc.Id, acc.Nombre)
            });
            return true;
        }


        #endregion
    }
}
