/*
 * Data contract that pairs a RubroRetencion code and a RubroCreditosFiscales code with one company
 * through IdEmpresa.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportacionMemoryDebeRetencion : EntityBase
    {
        [DataMember]
        public string RubroRetencion { get; set; }

        [DataMember]
        public string RubroCreditosFiscales { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
