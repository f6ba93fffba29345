/*
 * Monitoring entry severity, rising from informative (0) through warning to serious event.
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoEntradaDeMonitoreo
    {
        Informativo = 0,
        Advertencia = 1,
        EventoGrave = 2
    }
}
