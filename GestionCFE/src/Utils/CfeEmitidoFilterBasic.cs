namespace GestionCFE
{
    /// <summary>The hour bounds a CFE search form sends when the user sets none: the whole day.</summary>
    public static class CfeEmitidoFilterBasic
    {
        public const string HoraDesdeDefault = "00:00";
        public const string HoraHastaDefault = "23:59";
    }
}
