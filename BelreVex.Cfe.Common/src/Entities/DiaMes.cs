/*
 * First or last day of a month; values start at 1, so 0 is neither.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public enum DiaMes
    {
        PrimerDiaMes = 1,
        UltimoDiaMes = 2
    }
}
