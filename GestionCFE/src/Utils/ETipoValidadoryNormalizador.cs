namespace GestionCFE.Utils
{
    /// <summary>Codes of the company's CFE validators the validator screen posts (RaperValidador.tipo).</summary>
    public static class ETipoValidadoryNormalizador
    {
        public const int TOTALES = 1;
        public const int CABVSDET = 2;
        public const int IMPUESTOS = 3;
    }
}
