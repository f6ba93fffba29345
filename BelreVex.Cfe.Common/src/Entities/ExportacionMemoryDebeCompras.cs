/*
 * One purchase Debe mapping, holding RubroVenta, RubroIva, RubroDeGastoPorDefecto, IndFact and
 * IdEmpresa; ExportacionMemoryCompras keeps a list of these in its Debe property.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ExportacionMemoryDebeCompras : EntityBase
    {
        [DataMember]
        public string RubroVenta { get; set; }
        [DataMember]
        public string RubroIva { get; set; }
        [DataMember]
        public string RubroDeGastoPorDefecto { get; set; }
        [DataMember]
        public int IndFact { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
