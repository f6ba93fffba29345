/*
 * Abstract data-contract filter base; its KnownType attributes let serializers carry the three
 * listed subclasses in its place.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [KnownType(typeof(SobreRecibidoFilterByRutEmisor))]
    [KnownType(typeof(SobreRecibidoFilterByDate))]
    [KnownType(typeof(SobreRecibidoFilterByEstado))]
    [DataContract]
    public abstract class SobreRecibidoFilter
    {

    }
}
