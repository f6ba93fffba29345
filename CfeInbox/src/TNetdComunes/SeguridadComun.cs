namespace TNetdComunes
{
    /// <summary>
    /// How a certificate setting (UriCertificado) names its source, and the issuers whose
    /// certificates are offered from the Windows stores.
    /// </summary>
    internal static class SeguridadComun
    {
        /// <summary>Certificate of the Windows store, by serial number: FILESTOREWIN=serial.</summary>
        public const string PREFIJO_FILESTOREWIN = "FILESTOREWIN";
        /// <summary>The newest certificate found in the stores: ZENRIDEX=YES.</summary>
        public const string PREFIJO_ZENRIDEX = "ZENRIDEX";
        /// <summary>Certificate file at a path or address: URI:path (four characters).</summary>
        public const string PREFIJO_TEXTO = "URI:";
        /// <summary>PFX certificate of a brand: SECURITYDATAPFX=serial|brand[|password].</summary>
        public const string PREFIJO_SECURITYDATAPFX = "SECURITYDATAPFX";
        public const string SECURITY_DATA_NAME = "SECURITY DATA";
        public const string EG540_NAME = "EG540";
    }
}
