/*
 * Two enums with implicit values from zero: EmpresaWsType (Alta, Baja) and FechaAltaBajaType,
 * whose eight members mix date fields and status names.
 */
namespace BelreVex.Cfe.Common.Entities.Sumpays
{
    public enum EmpresaWsType
    {
        Alta,
        Baja
    }
    public enum FechaAltaBajaType
    {
        FechaHabilitacion,
        FechaInicioEmisor,
        FechaDeshabilitacion,
        FechaCambioADistribuidor,
        ACTIVA,
        DEALTA_BAJA,
        FECHAANTIGUA,
        PERIODODESECHADO
    }
}
