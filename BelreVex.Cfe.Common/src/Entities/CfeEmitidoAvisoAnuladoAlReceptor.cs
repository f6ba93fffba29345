/*
 * Holds one record (Id, byte payload, RutReceptor, file name, send mode and optional send date)
 * for DataContract serialization, and passes loading, inserting and updating to EntityServices.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeEmitidoAvisoAnuladoAlReceptor : EntityBase
    {
        public CfeEmitidoAvisoAnuladoAlReceptor()
        {
        }

        [DataMember()]
        public long Id { get; set; }

        [DataMember()]
        public byte[] XmlComprimido { get; set; }

        [DataMember()]
        public string RutReceptor { get; set; }

        [DataMember()]
        public string NombreArchivo { get; set; }

        [DataMember()]
        public string ModoDeEnvio { get; set; }

        [DataMember()]
        public DateTime? FechaEnvio { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so DataContract serialization leaves it out.
        /// </summary>
        public string Xml { get; set; }


        /// <summary>
        /// Equality rests on Id alone: two instances with Id 7 are equal even if their other fields
        /// differ.
        /// </summary>
        public bool Equals(CfeEmitidoAvisoAnuladoAlReceptor other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Id == Id;
        }

        /// <summary>
        /// Hashes only Id, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (Id).GetHashCode();
        }

        public static CfeEmitidoAvisoAnuladoAlReceptor Get(long id)
        {
            return EntityServices.GetCfeEmitidoAvisoAnuladoAlReceptor(id);
        }

        /// <summary>
        /// Passes this instance to EntityServices to be stored.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertCfeEmitidoAvisoAnuladoAlReceptor(this);
        }

        public void Update()
        {
            EntityServices.UpdateCfeEmitidoAvisoAnuladoAlReceptor(this);
        }
    }
}
