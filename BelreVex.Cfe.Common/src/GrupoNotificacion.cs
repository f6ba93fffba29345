/*
 * Splits notifications into issued-CFE (0) and received-CFE (1) groups.
 */
namespace BelreVex.Cfe.Common
{
    public enum GrupoNotificacion
    {
        CfeEmitido = 0,
        CfeRecibido = 1
    }
}
