/*
 * Per-CFE-type summary of CAE availability, used in the DetalleDisponibilidadCae list of
 * EstadoParametrosSistema. It holds four decimal availability figures, a notification level, a
 * description and a flag for a CAE expiry alert. The empty constructor leaves every value at its
 * default until the producer sets it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Monitor
{
    [DataContract]
    public class ResumenDisponibilidadCae
    {
        public ResumenDisponibilidadCae() 
        {
        }

        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        /// <summary>
        /// Decimal fields, so the availability figures need not be whole numbers.
        /// </summary>
        [DataMember]
        public decimal Disponibilidad { get; set; }

        [DataMember]
        public decimal DisponibilidadTotal { get; set; }

        [DataMember]
        public decimal DisponibilidadRangosCae { get; set; }

        [DataMember]
        public decimal DisponibilidadTotalFoliosEnRangosCae { get; set; }

        [DataMember]
        public NivelTipoDeNotificacion NivelTipoDeNotificacion { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public bool TieneAlertaVencimientoCae { get; set; }
    }
}
