namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric accounting export target.
    /// </summary>
    public enum TipoExportacionContable
    {
        Memory = 0,
        Zlibra = 1,
        Contpaq = 2,
        // Accounting export to a spreadsheet file (portal 007 ExportCSVController).
        Excel = 3,
        // The default 007 ExportacionContableController.GetFilterEmitidos takes (it never reads it).
        Emitidos = Memory,
    }
}
