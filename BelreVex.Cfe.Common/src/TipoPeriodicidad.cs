/*
 * Period kinds: daily, weekly, or monthly, valued 0 to 2.
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoPeriodicidad
    {
        Diario = 0,
        Semanal = 1,
        Mensual = 2
    }
}
