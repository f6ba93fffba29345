namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric code of the home screen.
    /// </summary>
    public enum PantallaInicialGestion
    {
        MiCuenta = 0,
        ResumenDeEstado = 1,
        CFE = 2,
        Resguardo = 3
    }

    /// <summary>
    /// Valor a utilizar en pantallas de busquedas por fecha para el calculo de valor por defecto de fecha
    /// </summary>
    public enum ParametricaValorUi
    {
        PastDay = 0,
        LastDayPreviousMonth = 1,
        LastDayPreviousYear = 2,
        FirstDayActualYear = 3
    }
}
