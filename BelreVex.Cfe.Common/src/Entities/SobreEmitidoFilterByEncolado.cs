/*
 * Serializable filter with an optional, nullable company id and a required EsEnvioADgi flag that
 * defaults to false when unset.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SobreEmitidoFilterByEncolado : SobreEmitidoFilter
    {
        #region Properties

        [DataMember]
        public int? IdEmpresa { get; set; }
        [DataMember]
        public bool EsEnvioADgi { get; set; }
        #endregion
    }
}
