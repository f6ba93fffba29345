/*
 * Filter criteria for querying ExportacionXml records: the company id is a plain int, while the
 * date bounds, the type and the state are nullable.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportacionXmlFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public DateTime? FechaExportacionFrom { get; set; }

        [DataMember]
        public DateTime? FechaExportacionTo { get; set; }

        [DataMember]
        public TipoExportacionXml? Tipo { get; set; }

        [DataMember]
        public EstadoExportacionXml? Estado { get; set; }
    }
}
