/*
 * Purchase Haber settings for one company, holding Acreedores, Caja and
 * RubroDeProveedorPorDefecto; ExportacionMemoryCompras holds one instance as its Haber property.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ExportacionMemoryHaberCompras: EntityBase
    {
        [DataMember]
        public string Acreedores { get; set; }
        [DataMember]
        public string Caja { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public string RubroDeProveedorPorDefecto { get; set; }
    }
}
