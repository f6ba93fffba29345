using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Clase para filtrar cfes emitidos por fecha comprobante
    /// </summary>
    [DataContract]
    public class CfeEmitidoFilterByFechaComprobante : CfeEmitidoFilter
    {

        /// <summary>
        /// Fecha comprobante desde
        /// </summary>
        [DataMember]
        public DateTime FechaComprobanteFrom { get; set; }


        /// <summary>
        /// Fecha comprobante hasta
        /// </summary>
        [DataMember]
        public DateTime FechaComprobanteTo { get; set; }

        /// <summary>
        /// Tipo de cfe
        /// </summary>
        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        /// <summary>
        /// Cfe de cobranza
        /// </summary>
        [DataMember]
        public bool? Cobranza { get; set; }

        /// <summary>
        /// Cfes anulados
        /// </summary>
        [DataMember]
        public bool? Anulado { get; set; }

        /// <summary>
        /// Rechazado por DGI
        /// </summary>
        [DataMember]
        public bool? RechazadoPorDgi { get; set; }

        /// <summary>
        /// Observado por DGI
        /// </summary>
        [DataMember]
        public bool? ObservadoPorDgi { get; set; }

        /// <summary>
        /// Rechazado por el receptor
        /// </summary>
        [DataMember]
        public bool? RechazadoPorReceptor { get; set; }

        /// <summary>
        /// Id caja
        /// </summary>
        [DataMember]
        public int? IdCaja { get; set; }

        /// <summary>
        /// Id sucursal
        /// </summary>
        [DataMember]
        public int? IdSucursal { get; set; }

        /// <summary>
        /// Indica si se cargan las etiquetas de los cfes en los resultados del filtro
        /// </summary>
        [DataMember]
        public bool CargarEtiquetasCfe { get; set; }

        /// <summary>
        /// Id etiqueta
        /// </summary>
        [DataMember]
        public int? IdEtiqueta { get; set; }

        /// <summary>
        /// Importe mayor a
        /// </summary>
        [DataMember]
        public decimal? ImporteMayorA { get; set; }

        /// <summary>
        /// Importe menor a
        /// </summary>
        [DataMember]
        public decimal? ImporteMenorA { get; set; }

        /// <summary>
        /// Rut de la empresa adquirente de los servicios de pago 
        /// </summary>
        [DataMember]
        public string RutEmpresa { get; set; }

        /// <summary>
        /// Código de terminal asignado por el plataformista
        /// </summary>
        [DataMember]
        public string CodigoTerminal { get; set; }

        /// <summary>
        /// Código de comercio asignado por el plataformista
        /// </summary>
        [DataMember]
        public string CodigoComercio { get; set; }

        /// <summary>
        /// Indica si aplica solo a recibos con pago a terceros
        /// </summary>
        [DataMember]
        public bool? PagoTerceros { get; set; }

        /// <summary>
        /// Usuario
        /// </summary>
        [DataMember]
        public string Usuario { get; set; }
    }
}
