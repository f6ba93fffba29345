/*
 * Retention Haber settings holding RubroRetencion and RubroCreditosFiscales for one IdEmpresa;
 * ExportacionMemoryCompras holds one instance as RetencionHaber.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ExportacionMemoryHaberRetencionCompras: EntityBase
    {
        [DataMember]
        public String RubroRetencion { get; set; }
        [DataMember]
        public String RubroCreditosFiscales { get; set; }
        [DataMember]
        public Int32 IdEmpresa { get; set; }
    }
}
