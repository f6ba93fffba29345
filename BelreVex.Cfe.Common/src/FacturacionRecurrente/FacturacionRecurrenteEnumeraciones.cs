/*
 * Enumerations for recurring billing: run states, states of each generated CFE, how the document
 * date is chosen, and list sort flags.
 */
namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    /// <summary>
    /// Values 0 to 11 are each used once; SinProcesar is 0, so an unassigned field reads as
    /// SinProcesar.
    /// </summary>
    public enum EstadoFacturacionRecurrente
    {
        SinProcesar = 0,
        SinValidar = 1,
        Validado = 2,
        Enviado = 3,
        Descartado = 4,
        Enviando = 5,
        Pendiente = 6,
        Creada = 7,
        Diferida = 8,
        ConfirmacionConError = 9,
        Confirmada = 10,
        Anulada = 11,
    }

    public enum EstadoFacturacionRecurrenteCfe
    {
        Generado = 0,
        ErrorAlGenerar = 1,
        Enviado = 2,
        ErrorAlEnviar = 3,
        Eliminado = 4,
        Anulada = 5,
    }

    /// <summary>
    /// Starts at 1, so the default value 0 matches none of these options.
    /// </summary>
    public enum FechaFacturacionRecurrente
    {
        DiaActual = 1,
        FechaEmision = 2,
        PrimerDiaMes = 3,
        UltimoDiaMes = 4,
        PrimerDiaMesAnterior = 5,
        UltimoDiaMesAnterior = 6,
        PrimerDiaMesSiguiente = 7
    }

    /// <summary>
    /// Each sortable column takes two adjacent bits, Asc then Dsc, from 1 up to 2048.
    /// </summary>
    [System.Flags]
    public enum FacturacionRecurrentePlanificadaOrder
    {
        NombreAsc = 1,
        NombreDsc = 2,
        NombrePlantillaFacturacionRecurrenteAsc = 4,
        NombrePlantillaFacturacionRecurrenteDsc = 8,
        NombrePlantillaCorreoAsc = 16,
        NombrePlantillaCorreoDsc = 32,
        ProximaEjecucionAsc = 64,
        ProximaEjecucionDsc = 128,
        FechaComprobanteAsc = 256,
        FechaComprobanteDsc = 512,
        NombreGrupoAsc = 1024,
        NombreGrupoDsc = 2048
    }
}
