/*
 * Log entry tied to a caja through IdCaja and exchanged as a data contract. Identity rests on Id
 * alone: Insert fills it from the value EntityServices returns, and GetByIdCaja lists a caja's
 * entries through the same services.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class BitacoraCaja : EntityBase
    {
        [DataMember]
        public long Id { get; set; }
        [DataMember]
        public int IdCaja { get; set; }
        [DataMember]
        public DateTime FechaEntrada { get; set; }
        [DataMember]
        public string Usuario { get; set; }
        [DataMember]
        public string Comentario { get; set; }

        public BitacoraCaja()
        { }

        public BitacoraCaja(long id)
        {
            Id = id;
        }

        /// <summary>
        /// Two entries are equal when they are the same instance or have the same Id, and a null
        /// argument gives false.
        /// </summary>
        public bool Equals(BitacoraCaja other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static List<BitacoraCaja> GetByIdCaja(int id)
        {
            return EntityBase.EntityServices.GetBitacoraParaCaja(id);
        }

        /// <summary>
        /// Id is replaced by the value the insert returns.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertBitacoraCaja(this);
        }
    }
}
