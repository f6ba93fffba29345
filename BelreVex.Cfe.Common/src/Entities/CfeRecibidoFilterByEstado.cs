/*
 * Holds the criteria for a state-based search of received CFEs on top of the CfeRecibidoFilter
 * fields. It carries data only, and CfeRecibido passes it straight to EntityServices in the
 * GetWithFilterByEstado pair and the matching Exportar overload.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeRecibidoFilterByEstado : CfeRecibidoFilter
    {
        #region Constructors

        public CfeRecibidoFilterByEstado() : base() { }

        #endregion

        #region Properties

        /// <summary>
        /// Not nullable, so a filter left unset still carries the enum's default value.
        /// </summary>
        [DataMember]
        public EstadoCfeRecibido Estado { get; set; }

        [DataMember]
        public EstadoCfeRecibido? EstadoAlternativo { get; set; }

        [DataMember]
        public String RutEmisor { get; set; }

        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        [DataMember]
        public Boolean? Cobranza { get; set; }

        [DataMember]
        public String Serie { get; set; }

        [DataMember]
        public Int32? NumeroDesde { get; set; }

        [DataMember]
        public Int32? NumeroHasta { get; set; }

        [DataMember]
        public FormaPago? FormaPago { get; set; }

        [DataMember]
        public Boolean CargarEtiquetasCfe { get; set; }
        [DataMember]
        public int? IdEtiqueta { get; set; }
        #endregion
    }
}
