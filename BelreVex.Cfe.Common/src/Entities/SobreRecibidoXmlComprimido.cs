using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// An representation of a "SobreRecibidoXmlComprimido" entity.
    /// </summary>
    [DataContract]
    public class SobreRecibidoXmlComprimido : EntityBase
    {
        // fields
        [NonSerialized]
        private long _Id;
        [NonSerialized]
        private Byte[] _XmlComprimido;
        [NonSerialized]
        private int _IdEmpresa;
        [NonSerialized]
        private DateTime? _FechaHoraAlta;

        // constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SobreRecibidoXmlComprimido()
        {
        }

        // public properties
        [DataMember]
        public long Id { get { return _Id; } set { _Id = value; } }
        /// <summary>
        /// Holds the compressed envelope bytes as stored. Decompression is not done by this class.
        /// </summary>
        [DataMember]
        public Byte[] XmlComprimido { get { return _XmlComprimido; } set { _XmlComprimido = value; } }
        [DataMember]
        public int IdEmpresa { get { return _IdEmpresa; } set { _IdEmpresa = value; } }
        [DataMember]
        public DateTime? FechaHoraAlta { get { return _FechaHoraAlta; }set { _FechaHoraAlta = value; } }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other">A SobreRecibidoXmlComprimido object.</param>
        /// <returns><c>true</c> if this and the passed object are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(SobreRecibidoXmlComprimido other)
        {
            // A null argument is never equal.
            if (other == null)
                return false;
            if (Object.ReferenceEquals(this, other))
                return true;
            // Identity is the Id alone, so the payload, company and timestamp are ignored when
            // comparing.
            return other.Id == this.Id;
        }

        /// <summary>
        /// Returns an hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the same Id as Equals.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Gets SobreRecibidoXmlComprimido with specified id.
        /// </summary>
        /// <param name="id">Id of the SobreRecibidoXmlComprimido.</param>
        /// <returns>SobreRecibidoXmlComprimido with specified id, <c>null</c> if not found.</returns>
        public static SobreRecibidoXmlComprimido Get(long id)
        {
            // Per the documented contract, this returns null when no row has this id.
            return EntityServices.GetSobreRecibidoXmlComprimido(id);
        }

        /// <summary>
        /// Insert this SobreRecibidoXmlComprimido object.
        /// </summary>
        public void Insert()
        {
            // Unlike StockProductoSucursal.Insert, no generated Id is assigned back to this
            // instance.
            EntityServices.InsertSobreRecibidoXmlComprimido(this);
        }
    }
}
