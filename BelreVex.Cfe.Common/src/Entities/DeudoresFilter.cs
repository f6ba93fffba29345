/*
 * Carries debtor-specific search criteria on top of the inherited client filter. Its nullable
 * members can be left without a value, and its properties are marked for data-contract
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    public class DeudoresFilter : ClientesFilter
    {
        public DeudoresFilter()
            : base() { }
        [DataMember] public string Moneda { get; set; }
        [DataMember] public int? Antiguedad { get; set; }
        [DataMember] public string AsignadoA { get; set; }
        /// <summary>
        /// Together with the next property this forms a next-contact date range whose two ends can
        /// each be set or left empty.
        /// </summary>
        [DataMember] public DateTime? FechaProximoContactoDesde { get; set; }
        [DataMember] public DateTime? FechaProximoContactoHasta { get; set; }
        [DataMember] public PrioridadDeudor? Prioridad { get; set; }
        [DataMember] public DeudoresOrder? Order { get; set; }
        [DataMember] public bool PorVencimiento { get; set; }
    }
}
