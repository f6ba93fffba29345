namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Combined values are sums of the single ones, e.g. 1 + 2 = 3, but 5, 6, 7 and 8 do not follow
    /// that rule.
    /// </summary>
    public enum TipoExportacionXml
    {
        CfeEmitidos = 1,
        CfeRecibidos = 2,
        CfeEmitidosRecibidos = 3,
        Reportes = 4,

        /// <summary>
        /// Tipos que se exportan juntos
        /// </summary>
        CfeEmitidosReportes = 5,
        CfeRecibidosReportes = 6,

        Todo = 7,

        StockProductos = 8,
        ReporteStock = 9,
        ReporteVentaPorArticulos = 10,
        None = 11,
        ExportCfeToGenericForm = 12,
        Compras = 13,
        Gastos = 14,
        Proveedores = 15,
        Aliado = 16,
        Familia = 17,
        Producto = 18,
        Stock = 19,
        // File formats of a CFE export as the portal (007 ExportacionCFEPlanificadaVm/RecienteVm) lists them: XML, CSV, CSV e-Factura, for SAE.Línea, for BillerPos, CSV e-Factura specific.
        cfe = 20,
        cfe_csv = 21,
        csv_efactura = 22,
        ce_sae = 23,
        ce_biller = 24,
        cfe_csv_efactura = 25,
    }
}
