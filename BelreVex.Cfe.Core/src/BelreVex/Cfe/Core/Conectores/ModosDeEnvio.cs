namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// How an issued envelope reaches its receptor (SobreEmitido.ModoDeEnvio): through the
    /// receptor's web service, by mail with the PDF, by FTP, or not at all (no address known).
    /// </summary>
    public static class ModosDeEnvio
    {
        public const string WebService = "WebService";
        public const string Pdf = "Mail";
        public const string Ftp = "Ftp";
        public const string Null = "Ninguno";
    }

    /// <summary>Comments of the issued envelopes' audit log.</summary>
    public static class BitacoraSobreEmitidoComentarios
    {
        public const string Ensobrado = "Sobre generado.";
    }
}
