/*
 * Mail sending: plain SMTP, or SMTP with Gmail or Microsoft OAuth2.
 */
namespace BelreVex.Cfe.Common
{
    public enum TecnologiaEnvioCorreo
    {
        Smtp = 0,
        SmtpGmailOauth2 = 1,
        SmtpMicrosoftOauth2 = 2
    }
}
