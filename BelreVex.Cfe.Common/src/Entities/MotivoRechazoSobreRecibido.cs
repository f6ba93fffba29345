/*
 * Holds one rejection reason for a received item as a data-contract record: IdSobreRecibido and
 * Ordinal are fixed at construction and have private setters, while Motivo, Glosa and Detalle are
 * filled in afterwards.
 */
using System.Runtime.Serialization;
namespace BelreVex.Cfe.Common.Entities {
    [DataContract()]
    public class MotivoRechazoSobreRecibido {
        public MotivoRechazoSobreRecibido(long idSobreRecibido, int ordinal) {
            this.IdSobreRecibido = idSobreRecibido;
            this.Ordinal = ordinal;
        }

        [DataMember()]
        public long IdSobreRecibido { get; private set; }

        [DataMember()]
        public int Ordinal { get; private set; }

        [DataMember()]
        public string Motivo { get; set; }

        [DataMember()]
        public string Glosa { get; set; }

        [DataMember()]
        public string Detalle { get; set; }
    }
}
