namespace BelreVex.Cfe.Common.Parametros
{
    /// <summary>
    /// Names of the per-user and per-company settings of the issued-CFE grid
    /// (CFEEmitidosController stores the chosen columns under this name).
    /// </summary>
    public static class GrillaCfe
    {
        public const string ColumnasAMostrarEnGrilla = "ColumnasAMostrarEnGrilla";
    }
}
