/*
 * Reconciliation states: pending, generated, generated with errors, or failed.
 */
namespace BelreVex.Cfe.Common
{

    public enum EstadoConciliacionCfe
    {
        Pendiente = 0,
        Generada = 1,
        GeneradaConErrores = 2,
        ErrorAlGenerar = 3
    }
}
