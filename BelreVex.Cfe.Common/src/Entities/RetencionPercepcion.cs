/*
 * Serializable code, description and rate entry whose equality and hash depend on Codigo alone.
 * BuscarRetenciones passes its pattern to EntityBase.EntityServices and returns that service's
 * list directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class RetencionPercepcion : EntityBase
    {
        #region Properties
        [DataMember]
        public int Codigo
        {
            get;

            set;
        }

        [DataMember]
        public string Descripcion
        {
            get;

            set;
        }

        [DataMember]
        public decimal Tasa
        {
            get;

            set;
        }
        #endregion

        #region Equality Members
        /// <summary>
        /// Two entries with the same Codigo but different Tasa or Descripcion compare as equal.
        /// </summary>
        public bool Equals(RetencionPercepcion other)
        {
            if (other == null) return false;
            else if (object.ReferenceEquals(this, other)) return true;
            else return other.Codigo == this.Codigo;// Si son del mismo tipo comparo Codigo
        }

        public override int GetHashCode()
        {
            return this.Codigo.GetHashCode();
        }
        #endregion

        /// <summary>
        /// The pattern is forwarded unchanged; null or empty input is not handled here.
        /// </summary>
        public static List<RetencionPercepcion> BuscarRetenciones(string pattern)
        {
            return EntityBase.EntityServices.BuscarRetencionesPercepciones(pattern);
        }
    }
}
