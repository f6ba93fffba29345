/*
 * How a UCFE client is updated: manually (0) or automatically (1).
 */
namespace BelreVex.Cfe.Common
{
    public enum TipoActualizacionUcfeCliente
    {
        Manual = 0,
        Automatica = 1
    }
}
