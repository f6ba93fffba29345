/*
 * Holds a received Cfe's compressed XML bytes for one company. Identity is the Id alone, and
 * loading and saving are delegated to EntityServices through Get and Insert.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoXmlComprimido : EntityBase
    {
        [DataMember]
        public long Id { get; set; }
        
        [DataMember]
        public byte[] XmlComprimido { get; set; }
        
        [DataMember]
        public int IdEmpresa { get; set; }
        
        [DataMember]
        public DateTime? FechaHoraAltaSobre { get; set; }
        
        /// <summary>
        /// Compares Id only, so two instances with different bytes but the same Id are equal.
        /// </summary>
        public bool Equals(CfeRecibidoXmlComprimido other)
        {
            if (other == null) return false;
            else if (ReferenceEquals(this, other)) return true;
            else return other.Id == Id;   
        }
        
        /// <summary>
        /// Hashes Id alone, which keeps it consistent with the Id-based Equals above.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        
        public static CfeRecibidoXmlComprimido Get(long id)
        {
            return EntityServices.GetCfeRecibidoXmlComprimido(id);
        }
        
        /// <summary>
        /// Unlike CfneRecibido.Insert, nothing returned by the service is written back to Id.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertCfeRecibidoXmlComprimido(this);
        }
    }
}
