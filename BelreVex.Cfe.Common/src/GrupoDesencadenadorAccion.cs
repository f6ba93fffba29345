/*
 * Splits action triggers into issued-CFE and received-CFE groups.
 */
namespace BelreVex.Cfe.Common
{
    public enum GrupoDesencadenadorAccion
    {
        CfeEmitido = 0,
        CfeRecibido = 1
    }
}
