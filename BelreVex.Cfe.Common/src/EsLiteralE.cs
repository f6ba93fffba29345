/*
 * Three-way answer: no (the default), yes, or both regimes.
 */
namespace BelreVex.Cfe.Common
{
    public enum EsLiteralE
    {
        No = 0,
        Si = 1,
        AmbosRegimenes = 2
    }
}
