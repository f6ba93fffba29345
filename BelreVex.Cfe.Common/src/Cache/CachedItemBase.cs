/*
 * Abstract data-contract base that stamps each instance with the local time it was constructed;
 * FechaCreacion is serialized and settable, so a deserialized copy carries the stored time.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Cache
{
    
    [DataContractAttribute]
    public abstract class CachedItemBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.DateTime fechaCreacion = System.DateTime.Now;

        [DataMemberAttribute()]
        public System.DateTime FechaCreacion
        {
            get
            {
                return fechaCreacion;
            }
            set
            {
                fechaCreacion = value;
            }
        }
    }
    
}
