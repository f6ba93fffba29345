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
    }
}
