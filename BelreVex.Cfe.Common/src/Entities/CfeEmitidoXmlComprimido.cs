/*
 * Holds an emitted CFE's compressed XML bytes, its company and an optional signing date, and takes
 * its identity from Id alone. Loading and inserting are handed to EntityServices.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeEmitidoXmlComprimido : EntityBase
    {
		#region Constructors

		public CfeEmitidoXmlComprimido()
		{}

		#endregion Constructors

        #region Properties
        [DataMember]
        public long Id { get; set; }
        [DataMember]
        public byte[] XmlComprimido { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public DateTime? FechaFirma { get; set; }
        #endregion

        #region Equality Members

        /// <summary>
        /// Two instances are equal when their Id values match, even if the XML bytes differ. Null
        /// gives false, and so does any other type passed to the object overload.
        /// </summary>
        public bool Equals(CfeEmitidoXmlComprimido other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.Id == Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CfeEmitidoXmlComprimido);
        }

        /// <summary>
        /// Hashes Id only, to agree with Equals, so Id must not change while the instance is a set
        /// or dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion

        #region Base methods

        public static CfeEmitidoXmlComprimido Get(long id)
        {
            return EntityServices.GetCfeEmitidoXmlComprimido(id);
        }

        public void Insert()
        {
            EntityServices.InsertCfeEmitidoXmlComprimido(this);
        }

        #endregion
    }
}
