/*
 * Debtor priority: normal (0, the default) or urgent (1).
 */
namespace BelreVex.Cfe.Common
{
    public enum PrioridadDeudor
    {
        Normal = 0,
        Urgente = 1
    }
}
