/*
 * Serializable filter combining a required company id, a RutReceptor string and a date range whose
 * bounds stay DateTime.MinValue when unset.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SobreEmitidoFilterByRutReceptor : SobreEmitidoFilter
    {
        #region Properties

        [DataMember]
        public int IdEmpresa { get; set; }
        /// <summary>
        /// A string, so unlike IdEmpresa it can be null when it reaches the consumer.
        /// </summary>
        [DataMember]
        public string RutReceptor { get; set; }
        [DataMember]
        public DateTime FechaSobreFrom { get; set; }
        [DataMember]
        public DateTime FechaSobreTo { get; set; }
        #endregion
    }
}
