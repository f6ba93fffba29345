/*
 * How often a summary mail goes out: daily, weekly, monthly, or on alerts.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public enum FrecuenciaCorreoResumen
    {
        TodosLosDias = 0,
        Semanal = 1,
        Mensual = 2,
        AnteAlertas = 3,
    }
}
