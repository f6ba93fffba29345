namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Encoding settings of a WCF binding kept in UcfeSettings; ContentType is the charset of the messages.
    /// </summary>
    public class WcfBindingInfo
    {
        public string ContentType { get; set; }
    }
}
