namespace GestionCFE.Utils
{
    /// <summary>Regular expressions the portal builds file names with.</summary>
    public static class RegularExpressionsUtil
    {
        /// <summary>Any character that is not a letter, a digit or a hyphen.</summary>
        public const string NoAlphanumericNoGuion = "[^a-zA-Z0-9-]";
    }
}
