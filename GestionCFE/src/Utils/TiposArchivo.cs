namespace GestionCFE.Utils
{
    /// <summary>Media types of the files the portal hands out.</summary>
    public static class MimeTypes
    {
        public const string app_zip = "application/zip";
    }

    /// <summary>Column settings of the spreadsheet exports, by the report type ExportacionExcelController.LoadConfiguration reads them for.</summary>
    public static class TipoExportacion
    {
        public const string CfeEmitidosCabezal = "CfeEmitidosColumnasReporte";
        public const string CfneRecibidos = "CfneRecibidosColumnasReporte";
    }
}
