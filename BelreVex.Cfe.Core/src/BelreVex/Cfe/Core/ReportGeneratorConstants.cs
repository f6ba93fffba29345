namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Names of the totals reports of ReportGenerator: the column keys a caller lists to leave a
    /// column out (the camelCase name of the totals' property the column shows, as in
    /// AddTotalesPorMandanteCells), their headings, the column types and the
    /// texts of the group rows.
    /// </summary>
    public static class ConstantsReports
    {
        public const string NumericCSharpType = "System.Decimal";
        public const string StringCSharpType = "System.String";
        public const string ColumnCabezaVacia = "";
        public const string RowCantidadString = " - Cantidad: ";
        public const string RowResumenString = "Resumen ";
        public const string RowTotalString = "Total - Cantidad: ";
        public const string RowTipoCfeString = "Tipo de CFE: ";
        public const string SinTipoTicket = "e-Ticket";
        public const string SinTipoFactura = "e-Factura";
        public const string SinTipoRemito = "e-Remito";
        public const string SinTipoGenerico = "Otros";
        public const string ColMontoNetoIvaTasaMinima = "montoNetoIvaTasaMinima";
        public const string ColMontoIvaTasaMinima = "totalIvaTasaMinima";
        public const string ColMontoNetoIvaTasaBasica = "montoNetoIvaTasaBasica";
        public const string ColMontoIvaTasaBasica = "totalIvaTasaBasica";
        public const string ColMontoTotalInternoArp = "montoExportacionYAsimilados";
        public const string ColMontoImpuestoOpciveYIvaArp = "totalMontoRetenido";
        public const string ColMontoIvaInternacionalArpYOtrosImpuestos = "totalCreditosFiscales";
        public const string ColMontoNetoIvaOtraTasa = "montoNoGravado";
        public const string ColMontoIvaOtraTasa = "montoImpuestoPercibido";
        public const string ColMontoExportacionYAsimilados = "montoIvaEnSuspenso";
        public const string ColMontoRetencionPercepcion = "montoNetoIvaOtraTasa";
        public const string ColMontoValorVentaNeto = "totalIvaOtraTasa";
        public const string ColTotalRetencionPercepcion = "montoTotal";
        public const string ColTotalCreditosFiscales = "montoNoFacturable";
        public const string ColMontoNoGravado = "montoTotalAPagar";
        public const string HeaderMontoNetoIvaTasaMinima = "Neto IVA tasa mínima";
        public const string HeaderMontoIvaTasaMinima = "IVA tasa mínima";
        public const string HeaderMontoNetoIvaTasaBasica = "Neto IVA tasa básica";
        public const string HeaderMontoIvaTasaBasica = "IVA tasa básica";
        public const string HeaderMontoTotalInternoArp = "Exportación y asimilados";
        public const string HeaderMontoImpuestoOpciveYIvaArp = "Monto retenido";
        public const string HeaderMontoIvaInternacionalArpYOtrosImpuestos = "Créditos fiscales";
        public const string HeaderMontoNetoIvaOtraTasa = "No gravado";
        public const string HeaderMontoIvaOtraTasa = "Impuesto percibido";
        public const string HeaderMontoExportacionYAsimilados = "IVA en suspenso";
        public const string HeaderMontoRetencionPercepcion = "Neto IVA otra tasa";
        public const string HeaderMontoValorVentaNeto = "IVA otra tasa";
        public const string HeaderTotalRetencionPercepcion = "Total";
        public const string HeaderTotalCreditosFiscales = "No facturable";
        public const string HeaderMontoNoGravado = "Total a pagar";
    }
}

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Font of the legends stamped on printed reports. These sources ship no font file, so the
    /// PDF built-in Helvetica stands for it, in the Windows Latin-1 encoding.
    /// </summary>
    public static class ResourcesTrx
    {
        public const string App_GlobalResources_Trx_signarTtf = iTextSharp.text.pdf.BaseFont.HELVETICA;
        public const string ENCODING_MAC_ROMAN_WINLATIN1 = iTextSharp.text.pdf.BaseFont.CP1252;
    }
}
