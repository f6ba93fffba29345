/*
 * Serializable filter that pairs a company id and a required date range with two optional,
 * nullable conditions.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SobreEmitidoFilterByDate : SobreEmitidoFilter
    {
        #region Properties

        [DataMember]
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Not nullable: an unset bound keeps DateTime.MinValue and is serialized with that value.
        /// </summary>
        [DataMember]
        public DateTime FechaSobreFrom { get; set; }
        [DataMember]
        public DateTime FechaSobreTo { get; set; }
        [DataMember]
        public EstadoSobreEmitido? Estado { get; set; }
        [DataMember]
        public bool? EsEnvioADgi { get; set; }
        #endregion
    }
}
