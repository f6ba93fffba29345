/*
 * Serializable filter, derived from CfeRecibidoFilter, that selects by a FechaEnvioErp date range.
 * It adds optional RutEmisor, Anulado and IdEtiqueta criteria and a non-nullable
 * CargarEtiquetasCfe flag.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoFilterByFechaEnvioErp : CfeRecibidoFilter
    {
        [DataMember]
        public string RutEmisor { get; set; }
        [DataMember]
        public DateTime FechaEnvioErpFrom { get; set; }
        [DataMember]
        public DateTime FechaEnvioErpTo { get; set; }
        [DataMember]
        public bool? Anulado { get; set; }
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }
        [DataMember]
        public int? IdEtiqueta { get; set; }
    }
}
