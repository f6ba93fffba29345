/*
 * Data-contract entity for one log entry linked to an emitted CFE through IdCfeEmitido, holding
 * the entry date, the user and a comment. Its Id drives equality and hashing and is set either by
 * the constructor or by Insert. The static methods fetch entry lists for a given emitted CFE
 * through EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class BitacoraCfeEmitido : EntityBase
    {
        public BitacoraCfeEmitido()
        {
        }

        public BitacoraCfeEmitido(Int64 id)
        {
            this.Id = id;
        }

        [DataMember]
        public Int64 Id { get; set; }
        
        [DataMember]
        public Int64 IdCfeEmitido { get; set; }

        [DataMember]
        public DateTime FechaEntrada { get; set; }

        [DataMember]
        public String Usuario { get; set; }

        [DataMember]
        public String Comentario { get; set; }
        
        public Boolean Equals(BitacoraCfeEmitido other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == this.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static List<BitacoraCfeEmitido> GetByIdCfeEmitido(Int64 id)
        {
            return EntityServices.GetBitacoraParaCfeEmitido(id);
        }

        /// <summary>
        /// Takes the same Int64 id as GetByIdCfeEmitido but calls the service's versioned lookup
        /// instead.
        /// </summary>
        public static List<BitacoraCfeEmitido> GetByIdCfeEmitidoVersionado(Int64 id)
        {
            return EntityServices.GetBitacoraParaCfeEmitidoVersionado(id);
        }

        /// <summary>
        /// Id becomes whatever the insert call returns, replacing any value given to the
        /// constructor.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertBitacoraCfeEmitido(this);
        }
    }
}
