/*
 * Output formats for generated reports: PDF, Excel, or plain text.
 */
namespace BelreVex.Cfe.Common
{
    public enum FormatoGeneracionReporte
    {
        Pdf = 0,
        Excel = 1,
        Txt = 2
    }
}
