/*
 * Data-contract record of a company with Rut, RazonSocial, a Tipo, and a FechaAltaBaja date
 * qualified by TipoFecha. Every property is a DataMember, and only the constructor inherited from
 * EntityBase is added.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities.Sumpays
{
    [DataContract]
    public class EmpresaWs : EntityBase
    {
        #region Constructores
        public EmpresaWs() : base() { }
        #endregion

        #region Properties
        [DataMember]
        public string Rut { get; set; }

        [DataMember]
        public string RazonSocial { get; set; }

        [DataMember]
        public EmpresaWsType Tipo { get; set; }

        [DataMember]
        public DateTime FechaAltaBaja { get; set; }

        [DataMember]
        public FechaAltaBajaType TipoFecha { get; set; }
        #endregion
    }
}
