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
        RequiereRevision = 3,
        /// <summary>Draft states the portal's CFE drafts show (007 CFEManager).</summary>
        SinValidar = 4,
        Invalido = 5,
        Valido = 6,
        Emitido = 7
    }
}
