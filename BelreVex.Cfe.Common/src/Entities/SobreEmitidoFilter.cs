/*
 * Empty abstract base whose KnownType attributes let DataContract serialization carry the four
 * listed subclasses.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract, KnownType(typeof(SobreEmitidoFilterByEncolado)), KnownType(typeof(SobreEmitidoFilterByEstado)), KnownType(typeof(SobreEmitidoFilterByDate)), KnownType(typeof(SobreEmitidoFilterByRutReceptor))]
    public abstract class SobreEmitidoFilter
    {
    }
}
