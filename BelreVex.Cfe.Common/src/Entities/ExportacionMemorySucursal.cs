/*
 * Data contract that maps a CodigoCasaDgi, for one company given by IdEmpresa, to a CodigoRubro.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportacionMemorySucursal : EntityBase
    {
        [DataMember]
        public int CodigoCasaDgi { get; set; }

        [DataMember]
        public string CodigoRubro { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
