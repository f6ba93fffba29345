/*
 * Received-side counterpart of the emitted log entry: one log row linked through IdCfeRecibido and
 * identified by Id for equality and hashing. It reads entry lists and inserts new entries through
 * EntityServices, and unlike the emitted side it has no versioned lookup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class BitacoraCfeRecibido : EntityBase
    {
        public BitacoraCfeRecibido()
        {
        }

        public BitacoraCfeRecibido(Int64 id)
        {
            this.Id = id;
        }

        [DataMember]
        public Int64 Id { get; set; }
        
        [DataMember]
        public Int64 IdCfeRecibido { get; set; }

        [DataMember]
        public DateTime FechaEntrada { get; set; }

        [DataMember]
        public String Usuario { get; set; }

        [DataMember]
        public String Comentario { get; set; }
        
        public Boolean Equals(BitacoraCfeRecibido other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static List<BitacoraCfeRecibido> GetByIdCfeRecibido(Int64 id)
        {
            return EntityServices.GetBitacoraParaCfeRecibido(id);
        }
        /// <summary>
        /// Overwrites Id with the service's return value, so an Id passed to the constructor does
        /// not survive an insert.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertBitacoraCfeRecibido(this);
        }        
    }
}
