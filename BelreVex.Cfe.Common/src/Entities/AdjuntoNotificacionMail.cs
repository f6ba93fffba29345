using System;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Entidad para los anexos del mail
    /// </summary>
    public class AdjuntoNotificacionMail : EntityBase
    {
        /// <summary>
        /// Unlike the other entities, this class and its properties carry no data contract
        /// attributes. NonSerialized affects only formatter-based serialization.
        /// </summary>
        [NonSerialized]
        private int _Id;
        [NonSerialized]
        private int _IdNotificacionMail;
        [NonSerialized]
        private string _Name;
        [NonSerialized]
        private byte[] _Content;

        /// <summary>
        /// Constructor
        /// </summary>
        public AdjuntoNotificacionMail()
        {
        }

        #region Propiedades

        public int Id { get { return _Id; } set { _Id = value; } }
        public int IdNotificacionMail { get { return _IdNotificacionMail; } set { _IdNotificacionMail = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }
        public byte[] Content { get { return _Content; } set { _Content = value; } }

        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="other">A AdjuntoNotificacionMail object.</param>
        /// <returns><c>true</c> if this and the passed object are equal; otherwise, <c>false</c>.</returns>
        public bool Equals(AdjuntoNotificacionMail other)
        {
            // A null argument is never equal.
            if (other == null)
                return false;
            if (Object.ReferenceEquals(this, other))
                return true;
            // Identity is the Id alone. Name and Content are ignored, so two attachments with
            // identical bytes but different Ids differ.
            return other.Id == this.Id;
        }

        /// <summary>
        /// Returns an hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // The int Id is returned directly as the hash. This agrees with Equals because both
            // use Id alone.
            return Id;
        }
        #endregion

    }

}
