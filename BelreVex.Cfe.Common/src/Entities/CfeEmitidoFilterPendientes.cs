using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Clase para filtrar cfes emitidos pendientes
    /// </summary>
    [DataContract]
    public class CfeEmitidoFilterPendientes : CfeEmitidoFilter
    {
        /// <summary>
        /// Fecha de comprobante desde
        /// </summary>
        [DataMember]
        public DateTime FechaComprobanteDesde { get; set; }

        /// <summary>
        /// Fecha de comprobante hasta
        /// </summary>
        [DataMember]
        public DateTime FechaComprobanteHasta { get; set; }

        /// <summary>
        /// Indica si se cargan las etiquetas de los cfes en los resultados del filtro
        /// </summary>
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }

        /// <summary>
        /// Tipo de cfe
        /// </summary>
        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        /// <summary>
        /// Moneda en que fue emitido
        /// </summary>
        [DataMember]
        public string Moneda { get; set; }

        /// <summary>
        /// Id etiqueta
        /// </summary>
        [DataMember]
        public int? IdEtiqueta { get; set; }

        /// <summary>
        /// Estado de la transacción en la plataforma de pago
        /// </summary>
        [DataMember]
        public EstadoPlataformaPago? EstadoPlataformaPago { get; set; }

        /// <summary>
        /// Recibo emitido
        /// </summary>
        [DataMember]
        public bool? ReciboEmitido { get; set; }

        /// <summary>
        /// Pendiente de cobro
        /// </summary>
        [DataMember]
        public bool? PendienteDeCobro { get; set; }

        /// <summary>
        /// Id de cliente
        /// </summary>
        [DataMember]
        public long? IdCliente { get; set; }

        /// <summary>
        /// Vencidos
        /// </summary>
        [DataMember]
        public bool? Vencidos { get; set; }
    }
}
