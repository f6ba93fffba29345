/*
 * Holds one log entry of a meta-order as a data contract, and reads the entries of one meta-order
 * through EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities.MercadoLibre
{
    /// <summary>
    /// One log line of a marketplace meta-order: when, by whom and what happened.
    /// </summary>
    [DataContract]
    public class BitacoraMetaOrdenMercadoLibre : EntityBase
    {
        public BitacoraMetaOrdenMercadoLibre()
        {
        }

        /// <summary>
        /// Sets only Id, and the other members keep their defaults.
        /// </summary>
        public BitacoraMetaOrdenMercadoLibre(int id)
        {
            this.Id = id;
        }

        [DataMember] public int Id { get; set; }
        [DataMember] public int IdMetaOrden { get; set; }
        [DataMember] public DateTime FechaEntrada { get; set; }
        [DataMember] public string Comentario { get; set; }
        [DataMember] public string Usuario { get; set; }

        /// <summary>
        /// Selects by IdMetaOrden, not by the entry's own Id.
        /// </summary>
        public static List<BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenByIdMetaOrden(int idMetaOrden)
        {
            return EntityServices.GetBitacoraMetaOrdenByIdMetaOrden(idMetaOrden);
        }
    }
}
