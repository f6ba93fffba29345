/*
 * Serializable payment-method entity for receipts: loading and inserting are handed to
 * EntityServices, and identity rests on Id alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class MedioPagoRecibo : EntityBase
    {
        #region Properties
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public decimal Monto { get; set; }
        #endregion

        #region Constructors
        public MedioPagoRecibo()
        {
        }
        #endregion

        #region IEquatable
        /// <summary>
        /// Two instances with the same Id are equal even if Nombre, Descripcion or Monto differ; a
        /// null argument gives false.
        /// </summary>
        public bool Equals(MedioPagoRecibo other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return (other.Id == Id);
        }

        /// <summary>
        /// Hashing only Id keeps hash codes in step with the Id-based Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        #endregion

        #region Public static methods
        public static List<MedioPagoRecibo> GetMediosPagoRecibo(int idEmpresa)
        {
            return EntityServices.GetMediosPago(idEmpresa);
        }
        #endregion

        #region Instance methods
        public void Insert()
        {
            // Id is replaced by the value EntityServices returns, so equality and hash code change
            // after this call.
            Id = EntityServices.InsertMedioPago(this);
        }
        #endregion
    }
}
