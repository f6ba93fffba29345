namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Codes start at 1.
    /// </summary>
    public enum TipoMonedaReporte
    {
        Pesos = 1,
        MonedaOriginal = 2,
        PesosTipoDeCambioFiscal = 3,
        PorMoneda = 4,
        // Totals in US dollars: 012 ReportGenerator titles and 007 PDFController pick it.
        Dolares = 5,
    }
}
