// Stand-in for the SecureBlackbox start-up calls the suite makes (charset conversion and the HTTP
// retrievers of CRLs, OCSP answers and certificates). Not the vendor's code: certificates are
// checked through System.Security.Cryptography, which fetches these itself, so there is nothing
// to register.
namespace SBChSConv
{
    public static class __Global
    {
        /// <summary>
        /// Name of the charset for an alias; the empty alias is the default, UTF-8.
        /// </summary>
        public static string GetCharsetNameByAlias(string alias)
        {
            return string.IsNullOrEmpty(alias) ? "utf-8" : System.Text.Encoding.GetEncoding(alias).WebName;
        }
    }
}

namespace SBHTTPCRL
{
    public static class __Global
    {
        public static void RegisterHTTPCRLRetrieverFactory()
        {
        }
    }
}

namespace SBHTTPOCSPClient
{
    public static class __Global
    {
        public static void RegisterHTTPOCSPClientFactory()
        {
        }
    }
}

namespace SBHTTPCertRetriever
{
    public static class __Global
    {
        public static void RegisterHTTPCertificateRetrieverFactory()
        {
        }
    }
}
