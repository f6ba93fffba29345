namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric states of a stored CFE before issue.
    /// </summary>
    public enum EstadoCfeAlmacenado
    {
        Ninguno = 0,
        RequiereAprobacionParaEmision = 1,
        ListoParaEmitir = 2,
        RequiereRevision = 3
    }
}
