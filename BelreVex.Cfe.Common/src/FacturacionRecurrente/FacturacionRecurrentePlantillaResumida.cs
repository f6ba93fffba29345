/*
 * Holds a reduced, serializable view of a recurring-invoicing template, returned in lists by
 * FacturacionRecurrentePlantilla.GetByIdEmpresa.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContract]
    public class FacturacionRecurrentePlantillaResumida
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        /// <summary>
        /// Nullable here, unlike FormaPago on the full template, so readers must handle a missing
        /// value.
        /// </summary>
        [DataMember]
        public FormaPago? FormaPago { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public string Variables { get; set; }

        [DataMember]
        public int? IdListaPrecios { get; set; }

        [DataMember]
        public FechaFacturacionRecurrente FechaComprobante { get; set; }
    }
}
