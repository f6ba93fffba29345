/*
 * Serializable record tied to an IdEmpresa and an IdReciboProveedor, with a name, a description
 * and a decimal Monto. Equality and hashing depend on its Id alone.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class MedioPagoReciboProveedor : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public int IdReciboProveedor { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public string Descripcion { get; set; }
        [DataMember]
        public decimal Monto { get; set; }


        /// <summary>
        /// Compares only Id: two instances both with Id 7 are equal even if their Monto differs,
        /// and null gives false.
        /// </summary>
        public bool Equals(MedioPagoReciboProveedor other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            
            return other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
