/*
 * Pairs a retention Codigo with a Rubro for one IdEmpresa; ExportacionMemoryCompras keeps a list
 * of these as RetencionDebe.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ExportacionMemoryDebeRetencionCompras : EntityBase
    {
        [DataMember]
        public Int32 Codigo { get; set; }
        [DataMember]
        public String Rubro { get; set; }
        [DataMember]
        public Int32 IdEmpresa { get; set; }
    }
}
