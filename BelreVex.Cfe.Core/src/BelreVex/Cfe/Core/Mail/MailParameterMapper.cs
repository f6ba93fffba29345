/*
 * Turns a company's stored mail-reading settings into the parameter objects of the POP3 and IMAP
 * readers. Each factory reads only its own protocol's Empresa fields and fills a default port when
 * none is stored. It also takes the SSL choice from the newer SeguridadCorreo setting before the
 * older boolean. IsMailReadingDisabled is a separate check, and neither factory calls it.
 */
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;

namespace BelreVex.Cfe.Core.Mail
{
    /// <summary>
    /// The mail reading settings of a company (Empresa.Pop3* / Imap*) as the readers take them, in
    /// the same way the portal builds them when it tests an account.
    /// </summary>
    internal static class MailParameterMapper
    {
        /// <summary>True when the company reads no mail.</summary>
        public static bool IsMailReadingDisabled(Empresa empresa)
        {
            // Only Ninguna returns true; any other reading technology, including the two IMAP
            // OAuth2 values, counts as reading mail.
            return empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.Ninguna;
        }

        public static BeePop3MailReaderParameters CreatePop3ReaderParameters(Empresa empresa)
        {
            // Whenever the newer setting has a value, it alone decides EnableSsl, and only SslTls
            // turns SSL on: Ninguna gives false even if Pop3EnableSsl is true. Without it, a null
            // Pop3EnableSsl also gives false. A missing port becomes 110.
            SeguridadCorreo? seguridad = empresa.Pop3EnableSslNuevo;
            return new BeePop3MailReaderParameters
            {
                Host = empresa.Pop3Host,
                Port = empresa.Pop3Port ?? 110,
                Username = empresa.Pop3Username,
                EncryptedPassword = empresa.Pop3Password,
                AuthenticationMethod = empresa.Pop3AuthenticationMethod,
                SeguridadConexion = seguridad,
                EnableSsl = seguridad.HasValue ? seguridad == SeguridadCorreo.SslTls : empresa.Pop3EnableSsl == true
            };
        }

        public static BeeImap4MailReaderParameters CreateImapReaderParameters(Empresa empresa)
        {
            SeguridadCorreo? seguridad = empresa.ImapEnableSslNuevo;
            // Same SSL rule as POP3, and the port falls back to 143. Each refresh token is passed
            // only when the technology is that provider's IMAP OAuth2 value, so at most one of the
            // two is set.
            return new BeeImap4MailReaderParameters
            {
                Host = empresa.ImapHost,
                Port = empresa.ImapPort ?? 143,
                Username = empresa.ImapUsername,
                EncryptedPassword = empresa.ImapPassword,
                AuthenticationMethod = empresa.ImapAuthenticationMethod,
                SeguridadConexion = seguridad,
                EnableSsl = seguridad.HasValue ? seguridad == SeguridadCorreo.SslTls : empresa.ImapEnableSsl == true,
                EncryptedGmailRefreshTokenOauth = empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.ImapGmailOauth2 ? empresa.ImapRefreshTokenOauthGmail : null,
                EncryptedMicrosoftRefreshTokenOauth = empresa.TecnologiaLecturaCorreo == TecnologiaLecturaCorreo.ImapMicrosoftOauth2 ? empresa.ImapRefreshTokenOauthMicrosoft : null
            };
        }
    }
}
