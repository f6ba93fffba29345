using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// An representation of a "SobreEmitidoXmlComprimido" entity.
    /// </summary>
    [DataContract]
    public class SobreEmitidoXmlComprimido : EntityBase
    {
        // fields
        [NonSerialized]
        private long _Id;
        [NonSerialized]
        private Byte[] _XmlComprimido;
        [NonSerialized]
        private Byte[] _XmlOErrorRespuestaSobreComprimido;
        [NonSerialized]
        private Byte[] _XmlOErrorSegundaRespuestaComprimido;
        [NonSerialized]
        private DateTime? _FechaHoraSobre;
        [NonSerialized]
        private int _IdEmpresa;

        // constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SobreEmitidoXmlComprimido()
        { 
        }

        // public properties
        [DataMember]
        public long Id { get { return _Id; } set { _Id = value; } }
        /// <summary>
        /// Fields are marked NonSerialized and the properties carry DataMember, so the data
        /// contract serializer reads and writes the values only through these properties.
        /// </summary>
        [DataMember]
        public Byte[] XmlComprimido { get { return _XmlComprimido; } set { _XmlComprimido = value; } }
        [DataMember]
        public Byte[] XmlOErrorRespuestaSobreComprimido { get { return _XmlOErrorRespuestaSobreComprimido; } set { _XmlOErrorRespuestaSobreComprimido = value; } }
        [DataMember]
        public Byte[] XmlOErrorSegundaRespuestaComprimido { get { return _XmlOErrorSegundaRespuestaComprimido; } set { _XmlOErrorSegundaRespuestaComprimido = value; } }
        [DataMember]
        public DateTime? FechaHoraSobre { get { return _FechaHoraSobre; } set { _FechaHoraSobre = value; } }
        [DataMember]
        public int IdEmpresa { get { return _IdEmpresa; } set { _IdEmpresa = value; } }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other">A SobreEmitidoXmlComprimido object.</param>
        /// <returns><c>true</c> if this and the passed object are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(SobreEmitidoXmlComprimido other)
        {
            // A null argument is never equal, so callers can pass the result of Get without
            // checking it first.
            if (other == null)
                return false;
            // A reference to the same instance is equal without comparing Id.
            if (Object.ReferenceEquals(this, other))
                return true;
            // Identity is the Id alone. The compressed XML payloads and FechaHoraSobre do not take
            // part, so two unsaved instances that both have Id 0 compare equal.
            return other.Id == this.Id;
        }

        /// <summary>
        /// Returns an hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the same Id as Equals, which keeps instances with equal Ids in the
            // same hash bucket.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Gets SobreEmitidoXmlComprimido with specified id.
        /// </summary>
        /// <param name="id">Id of the SobreEmitidoXmlComprimido.</param>
        /// <returns>SobreEmitidoXmlComprimido with specified id, <c>null</c> if not found.</returns>
        public static SobreEmitidoXmlComprimido Get(long id)
        {
            // Per the documented contract, this returns null when no row has this id.
            return EntityServices.GetSobreEmitidoXmlComprimido(id);
        }

        /// <summary>
        /// Insert this SobreEmitidoXmlComprimido object.
        /// </summary>
        public void Insert()
        {
            // Unlike the inserts that return a key, this does not write an Id back into the
            // object. Any Id needed afterwards must already be set before the call.
            EntityServices.InsertSobreEmitidoXmlComprimido(this);
        }
    }
}
