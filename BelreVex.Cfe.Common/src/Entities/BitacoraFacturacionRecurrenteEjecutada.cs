/*
 * Log entry for an executed recurring billing run, linked through IdFacturacionRecurrenteEjecutada
 * and exchanged as a data contract. Reading and inserting both go through EntityServices, and
 * Insert stores the returned value in Id, the only field that equality and hashing use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class BitacoraFacturacionRecurrenteEjecutada : EntityBase
    {
        [DataMember]
        public long Id { get; set; }
        [DataMember]
        public int IdFacturacionRecurrenteEjecutada { get; set; }
        [DataMember]
        public DateTime FechaEntrada { get; set; }
        [DataMember]
        public string Usuario { get; set; }
        [DataMember]
        public string Comentario { get; set; }

        public BitacoraFacturacionRecurrenteEjecutada()
        { }

        public BitacoraFacturacionRecurrenteEjecutada(long id)
        {
            Id = id;
        }

        public bool Equals(BitacoraFacturacionRecurrenteEjecutada other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == Id;
        }

        /// <summary>
        /// The hash comes from Id alone, so two entries that Equals matches get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static List<BitacoraFacturacionRecurrenteEjecutada> GetByIdFacturacionRecurrenteEjecutada(int id)
        {
            return EntityBase.EntityServices.GetBitacoraParaFacturacionRecurrenteEjecutada(id);
        }

        /// <summary>
        /// Until this runs, a new entry's Id stays 0 unless the constructor set it.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertBitacoraFacturacionRecurrenteEjecutada(this);
        }
    }
}
