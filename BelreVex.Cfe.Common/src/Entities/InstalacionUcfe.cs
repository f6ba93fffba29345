/*
 * Represents an installation record whose identity is its Id string alone. Equals and GetHashCode
 * both look only at Id, so two instances with the same Id but different descriptions compare
 * equal. The static Get fetches an instance by id through the SecurityServices exposed by
 * EntityBase.
 */
using System.Xml.Serialization;

using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class InstalacionUcfe : EntityBase
    {
        public InstalacionUcfe()
        {
        }

        #region propiedades

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string InformacionConexion { get; set; }

        #endregion

        #region metodos

        /// <summary>
        /// Compares by Id only; two instances whose Id is null also compare equal, because string
        /// == treats two nulls as equal.
        /// </summary>
        public bool Equals(InstalacionUcfe other)
        {
            if (other == null)
                return false;

            if (object.ReferenceEquals(this, other))
                return true;

            return other.Id == this.Id;
        }

        /// <summary>
        /// Id must be set before the object is hashed, for example as a dictionary key, because a
        /// null Id makes this call throw NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// The lookup itself is done by EntityBase.SecurityServices; this method only forwards the
        /// id and returns that result.
        /// </summary>
        public static InstalacionUcfe Get(string idInstalacionUcfe)
        {
            return EntityBase.SecurityServices.GetInstalacionUcfe(idInstalacionUcfe);
        }

        #endregion
    }
}
