/*
 * Data contract that maps a TipoMoneda, for one company given by IdEmpresa, to a CodigoAsiento and
 * a CodigoRubro.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportacionMemoryMoneda : EntityBase
    {
        [DataMember]
        public string TipoMoneda { get; set; }

        [DataMember]
        public int CodigoAsiento { get; set; }

        [DataMember]
        public string CodigoRubro { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
