/*
 * Describes a company linked to an installation as serializable data, with trade name, legal name
 * and feature flags. Identity rests on the installation id together with the RUT, and the static
 * lookups hand their work to SecurityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class EmpresaPorInstalacionUcfe : EntityBase
    {
        [DataMember]
        public string IdInstalacionUcfe { get; set; }
        [DataMember]
        public string RutEmpresa { get; set; }
        [DataMember]
        public string NombreFantasia { get; set; }
        /// <summary>The company's name as the portal's lists show and sort it (007 EmpresaController): its trade name.</summary>
        public string Nombre { get { return NombreFantasia; } }
        [DataMember]
        public Boolean? AccesoAppMovil { get; set; }
        [DataMember]
        public string RazonSocial { get; set; }
        [DataMember]
        public bool TieneFuncionesERP { get; set; }
        [DataMember]
        public bool EnvioPlataformasPago { get; set; }
        [DataMember]
        public bool LoginConOkta { get; set; }
        #region Equals

        /// <summary>
        /// Only IdInstalacionUcfe and RutEmpresa are compared, so two instances with different
        /// names or flags still count as equal, and two with both keys null also match.
        /// </summary>
        public bool Equals(EmpresaPorInstalacionUcfe other)
        {
            if (other == null) 
                return false;

            if (ReferenceEquals(this, other)) 
                return true;

            return other.IdInstalacionUcfe == this.IdInstalacionUcfe && other.RutEmpresa == this.RutEmpresa;
        }

        /// <summary>
        /// An object of another type becomes null under the as cast, so the typed overload returns
        /// false for it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as EmpresaPorInstalacionUcfe);
        }

        /// <summary>
        /// Concatenation turns a null key into an empty string, so objects that Equals calls equal
        /// always produce the same string and hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.IdInstalacionUcfe + this.RutEmpresa).GetHashCode();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Returns whatever SecurityServices.EmpresasDeInstalacionUcfe yields for the installation
        /// id.
        /// </summary>
        public static List<EmpresaPorInstalacionUcfe> Get(string idInstalacionUcfe)
        {
            return SecurityServices.EmpresasDeInstalacionUcfe(idInstalacionUcfe);
        }

        /// <summary>
        /// The lookup is by RUT alone, with no installation id.
        /// </summary>
        public static EmpresaPorInstalacionUcfe GetByRut(string rut)
        {
            return SecurityServices.ObtenerEmpresaPorInstalacionUcfe(rut);
        }

        #endregion
    }
}
