using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;

using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;

namespace BelreVex.Cfe.Core.Mail
{
    /// <summary>
    /// Sends the server's mails through <see cref="BeeSmtpMailer"/> with the SMTP settings of a
    /// company or of the system, and checks mail addresses.
    /// </summary>
    public class UtilitariosMail
    {
        /// <summary>An access token and the refresh token an OAuth provider answers with.</summary>
        public class TokenOAuth
        {
            public string AccessToken { get; set; }
            public string RefreshToken { get; set; }
        }

        public static bool SintaxisDireccionEmailEsValida(string direccion)
        {
            if (string.IsNullOrWhiteSpace(direccion))
                return false;
            try
            {
                return new MailAddress(direccion.Trim()).Address == direccion.Trim();
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>The valid addresses of a comma- or semicolon-separated list, joined by commas.</summary>
        public static string ObtenerListaDeDireccionesEmailValidas(string direcciones)
        {
            var validas = new List<string>();
            foreach (var direccion in (direcciones ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                if (SintaxisDireccionEmailEsValida(direccion))
                    validas.Add(direccion.Trim());
            return string.Join(",", validas);
        }

        /// <summary>
        /// The Google sign-in service is not rebuilt here: a mail account set up with an OAuth
        /// refresh token fails its connection with this error.
        /// </summary>
        public static Task<TokenOAuth> RefeshTokenAsync(string refreshToken)
        {
            throw new NotSupportedException("OAuth sign-in (Google) is not available in this build.");
        }

        /// <summary>Same as <see cref="RefeshTokenAsync"/> for Microsoft accounts: access and refresh token.</summary>
        public static Tuple<string, string> RefeshTokenMicrosoft(string refreshToken)
        {
            throw new NotSupportedException("OAuth sign-in (Microsoft) is not available in this build.");
        }

        /// <summary>Sends with the company's SMTP settings.</summary>
        public MailerOperationResult EnviarMail(Empresa empresa, UcfeMailMessage mensaje, ILogger logger, string nombreServicio)
        {
            var parametros = new BeeSmtpMailerParameters
            {
                Host = empresa.SmtpHost,
                Port = empresa.SmtpPort ?? 25,
                TimeoutMs = empresa.SmtpTimeoutMs ?? 100000,
                EnableSsl = empresa.SmtpEnableSslNuevo.HasValue ? empresa.SmtpEnableSslNuevo.Value != SeguridadCorreo.Ninguna : empresa.SmtpEnableSsl ?? false,
                SeguridadConexion = empresa.SmtpEnableSslNuevo,
                Authenticate = empresa.SmtpAuthentication ?? false,
                Username = empresa.SmtpUsername,
                EncryptedPassword = empresa.SmtpPassword,
                EncryptedGmailRefreshTokenOauth = empresa.SmtpRefreshTokenOauthGmail,
                EncryptedMicrosoftRefreshTokenOauth = empresa.SmtpRefreshTokenOauthMicrosoft
            };
            return Enviar(parametros, mensaje, logger, nombreServicio, empresa.Rut);
        }

        /// <summary>Sends with the system's SMTP settings.</summary>
        public static MailerOperationResult EnviarMail(Parametros sistema, UcfeMailMessage mensaje, ILogger logger, string nombreServicio)
        {
            var parametros = new BeeSmtpMailerParameters
            {
                Host = sistema.SmtpHost,
                Port = sistema.SmtpPort ?? 25,
                TimeoutMs = sistema.SmtpTimeoutMs ?? 100000,
                EnableSsl = sistema.SmtpEnableSsl,
                Authenticate = sistema.SmtpAuthentication,
                Username = sistema.SmtpUsername,
                EncryptedPassword = sistema.SmtpPassword
            };
            return Enviar(parametros, mensaje, logger, nombreServicio, null);
        }

        private static MailerOperationResult Enviar(BeeSmtpMailerParameters parametros, UcfeMailMessage mensaje, ILogger logger, string nombreServicio, string rutEmpresa)
        {
            using (var mailer = new BeeSmtpMailer(logger, nombreServicio, rutEmpresa))
            {
                var resultado = mailer.Connect(parametros);
                if (!resultado.Ok)
                    return resultado;
                var envio = mailer.Send(mensaje);
                envio.CambioRefreshToken = resultado.CambioRefreshToken;
                return envio;
            }
        }
    }
}
