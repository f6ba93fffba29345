// Stand-in for the Trx framework (Trx.Security): written from this project's callers, which only
// hold a provider (ConfiguracionPosCfe.ServerConnectionSslCertProvider, SmtpBeePop3MailChannel).
namespace Trx.Security
{
    /// <summary>
    /// Supplies the certificate of a secured connection.
    /// </summary>
    public interface ICertificateProvider
    {
    }
}
