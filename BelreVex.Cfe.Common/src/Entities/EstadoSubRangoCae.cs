/*
 * States of a CAE sub-range: issued, voided, or not reported.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public enum EstadoSubRangoCae
    {
        Emitido = 0,
        Anulado = 1,
        NoInformado = 2
    }
}
