/*
 * Carries the criteria for PeriodoContableExportable's paged queries: an int IdEmpresa, which is 0
 * if unset, and an optional Fecha.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class PeriodoContableExportableFilter
    {
        public PeriodoContableExportableFilter()
        {
        }

        #region Properties
     
        [DataMember]
        public int IdEmpresa { get; set; } 

        [DataMember]
        public DateTime? Fecha { get; set; }

        #endregion
    }
}
