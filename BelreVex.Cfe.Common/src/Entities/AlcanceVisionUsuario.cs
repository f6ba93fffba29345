/*
 * Data-contract entity for one user's visibility settings within one company, keyed by the pair
 * RutEmpresa and Login, with flags for emitted and received scope. Instance methods pass that pair
 * to SecurityServices and get back lists of Int32 ids for labels and branches. Static methods take
 * only a login and return lists of records rather than plain ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class AlcanceVisionUsuario : EntityBase
    {
        public AlcanceVisionUsuario()
        {
        }

        [DataMember]
        public String RutEmpresa { get; set; }

        [DataMember]
        public String Login { get; set; }

        [DataMember]
        public Boolean TieneAlcanceEmitidos { get; set; }

        [DataMember]
        public Boolean TieneAlcanceRecibidos { get; set; }

        /// <summary>
        /// Equal when both RutEmpresa and Login match, ignoring the two scope flags, so instances
        /// that differ only in those flags count as equal.
        /// </summary>
        public Boolean Equals(AlcanceVisionUsuario other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.RutEmpresa == this.RutEmpresa     
                && other.Login == this.Login;
        }

        /// <summary>
        /// Hashes the two key fields joined into one string, which stays consistent with Equals.
        /// Distinct pairs can collide: RutEmpresa "A" with Login "BC" and "AB" with "C" both hash
        /// "ABC". A null field joins as an empty string.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.RutEmpresa + this.Login).GetHashCode();
        }

        /// <summary>
        /// The lookup key is the current RutEmpresa and Login, read at call time, and the next two
        /// instance methods use the same pair.
        /// </summary>
        public List<Int32> AlcanceVisionEtiquetaCfeEmitidos()
        {
            return SecurityServices.ObtenerAlcanceVisionEtiquetaCfeEmitidos(this.RutEmpresa, this.Login);
        }

        public List<Int32> AlcanceVisionEtiquetaCfeRecibidos()
        {
            return SecurityServices.ObtenerAlcanceVisionEtiquetaCfeRecibidos(this.RutEmpresa, this.Login);
        }

        public List<Int32> AlcanceVisionSucursal()
        {
            return SecurityServices.ObtenerAlcanceVisionSucursal(this.RutEmpresa, this.Login);           
        }

        public static List<AlcanceVisionSucursal> AlcanceVisionSucursalGlobal(String login)
        {
            return SecurityServices.ObtenerAlcanceVisionSucursalGlobal(login);
        }

        public static List<AlcanceVisionEtiqueta> AlcanceVisionEtiquetasCfeEmitidosGlobal(String login)
        {
            return SecurityServices.ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(login);
        }

        public static List<AlcanceVisionEtiqueta> AlcanceVisionEtiquetasCfeRecibidosGlobal(String login)
        {
            return SecurityServices.ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(login);
        }
    }
}
