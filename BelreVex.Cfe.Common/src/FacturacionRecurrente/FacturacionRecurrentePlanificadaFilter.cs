/*
 * Criteria object passed to the filtered paged queries. IdEmpresa is a plain int, so it is always
 * sent (0 if never set), while the other members are nullable.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContract]
    public class FacturacionRecurrentePlanificadaFilter
    {
        #region Entity Variables
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public DateTime? FechaEjecucionDesde { get; set; }
        [DataMember]
        public DateTime? FechaEjecucionHasta { get; set; }
        [DataMember]
        public int? IdGrupo { get; set; }
        [DataMember]
        public bool? Habilitada { get; set; }
        /// <summary>
        /// Null when no sort order is chosen, leaving the ordering to the query service.
        /// </summary>
        [DataMember]
        public FacturacionRecurrentePlanificadaOrder? Order { get; set; }

        #endregion
    }
}
