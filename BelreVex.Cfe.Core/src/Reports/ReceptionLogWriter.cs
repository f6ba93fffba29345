using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// Registra en bitácora el procesamiento de un sobre recibido y de sus CFE.
    /// </summary>
    internal static class ReceptionLogWriter
    {
        /// <summary>
        /// Escribe la bitácora del sobre recibido y de los CFE que contiene.
        /// </summary>
        /// <param name="dalServices">Servicios de acceso a datos.</param>
        /// <param name="transactionDescriptor">Descriptor de la transacción.</param>
        /// <param name="sobreRecibido">Sobre recibido.</param>
        /// <param name="aceptado">Indica si el sobre fue aceptado.</param>
        /// <param name="parcialmente">Indica si la aceptación fue parcial.</param>
        /// <param name="manual">Indica si el procesamiento fue manual.</param>
        public static void WriteReceptionLog(IDalServices dalServices, ITransactionDescriptor transactionDescriptor, SobreRecibido sobreRecibido, bool aceptado, bool parcialmente, bool manual = false)
        {
            string comentario;
            var sufijo = manual ? " (manual)" : "";
            // The partial flag only matters when the envelope is accepted; a rejection ignores it.
            if (aceptado && parcialmente)
                comentario = "Sobre aceptado parcialmente" + sufijo;
            else if (aceptado)
                comentario = "Sobre aceptado" + sufijo;
            else
                comentario = "Sobre rechazado" + sufijo;

            // One timestamp is shared by the envelope entry and all its CFE entries.
            var fechaEntrada = DateTime.Now;
            dalServices.InsertBitacoraSobreRecibido(transactionDescriptor, new BitacoraSobreRecibido
            {
                IdSobreRecibido = sobreRecibido.Id,
                FechaEntrada = fechaEntrada,
                Usuario = "Sistema",
                Comentario = comentario
            });

            List<CfeRecibido> cfesRecibidos = dalServices.GetCfeRecibidoBySobreRecibido(transactionDescriptor, sobreRecibido.Id, false, false);
            // With no CFE list, only the envelope entry is written.
            if (cfesRecibidos == null)
                return;

            foreach (var cfeRecibido in cfesRecibidos)
            {
                // On full acceptance every CFE is logged; otherwise only CFEs already in state
                // Aceptado or Rechazado get an entry.
                if ((aceptado && !parcialmente) || cfeRecibido.Estado == EstadoCfeRecibido.Aceptado || cfeRecibido.Estado == EstadoCfeRecibido.Rechazado)
                {
                    dalServices.InsertBitacoraCfeRecibido(transactionDescriptor, new BitacoraCfeRecibido
                    {
                        IdCfeRecibido = ((CfeBase)cfeRecibido).Id,
                        FechaEntrada = fechaEntrada,
                        Usuario = "Sistema",
                        Comentario = string.Format("{0} (sobre {1}, emisor {2})", comentario, sobreRecibido.Id, sobreRecibido.IdEmisor)
                    });
                }
            }
        }
    }
}
