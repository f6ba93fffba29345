/*
 * Serializable filter with a required, non-nullable Estado, which keeps the enum's zero value if
 * never set, and an optional company id.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SobreEmitidoFilterByEstado : SobreEmitidoFilter
    {
        #region Properties

        [DataMember]
        public EstadoSobreEmitido Estado { get; set; }
        [DataMember]
        public int? IdEmpresa { get; set; }
        #endregion
    }
}
