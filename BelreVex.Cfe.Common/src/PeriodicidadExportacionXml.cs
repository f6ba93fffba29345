/*
 * Export periods; Diaria aliases Diario, and both are 0.
 */
namespace BelreVex.Cfe.Common
{
    public enum PeriodicidadExportacionXml
    {
        Diario = 0,
        Diaria = Diario,
        Semanal = 1,
        Mensual = 2
    }
}
