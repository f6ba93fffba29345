namespace Reports
{
    /// <summary>Names of the remote (distributed) signing client.</summary>
    internal static class UcfeTimbrado_DcConstants
    {
        /// <summary>Prefix of the common name each remote signing session is known by.</summary>
        public const string DC_SIGN_CLIENT_APP_NAME_CN_VALUE = "CN=UcfeTimbradoDc-";
    }
}
