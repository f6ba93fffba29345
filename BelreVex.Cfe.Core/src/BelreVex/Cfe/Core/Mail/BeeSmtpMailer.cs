/*
 * Sends mail through the MailBee SMTP component and keeps one Smtp instance per mailer between
 * calls. Connect disposes any earlier instance, builds a new one and registers one server that
 * authenticates by password, by a Gmail OAuth2 refresh token or by a Microsoft OAuth2 refresh
 * token. If the refresh token changed, Connect hands the new one back to the caller. Send turns a
 * UcfeMailMessage into a MIME message, sends it with that instance and logs the outcome. Connect
 * must succeed before Send, and every failure path in both methods closes the instance, so the
 * next send needs a new Connect. Errors come back inside MailerOperationResult and are not thrown.
 */
using System;
using System.Threading.Tasks;
using System.Text;
using System.Globalization;

using MailBee;
using MailBee.Mime;
using MailBee.Security;
using MailBee.SmtpMail;

using Reports;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Mail;

namespace BelreVex.Cfe.Core.Mail
{
	//*******************************************************************************
	public class BeeSmtpMailer : IDisposable
	{
		//*******************************************************************************
		public BeeSmtpMailer(ILogger logger, string serviceName, string rutEmpresa = null)
		{
			// Logger and a non-empty service name are required; rutEmpresa is optional and
			// defaults to null.
			if (logger == null)
				throw new ArgumentNullException("logger");

			if (string.IsNullOrEmpty(serviceName))
				throw new ArgumentNullException("serviceName");

			RutEmpresa = rutEmpresa;
			_logger = logger;
			_serviceName = serviceName;
		}

		//*******************************************************************************
		private Smtp _smtp;
		private string _rutEmpresa;

		public string RutEmpresa { get => _rutEmpresa; set => _rutEmpresa = value; }

		private readonly ILogger _logger;
		private readonly string _serviceName;

		//*******************************************************************************
		public void Dispose()
		{
			Close();
		}

		public bool IsConnected()
		{
			// True only when Connect has created an instance and the library reports it connected;
			// false once Close has cleared it.
			return _smtp != null && _smtp.IsConnected;
		}

		//*******************************************************************************
		public MailerOperationResult Connect(BeeSmtpMailerParameters parameters)
		{
			try
			{
				// Reconnecting disposes the previous instance first, so two never coexist.
				if (_smtp != null)
				{
					Close();
				}

				_smtp = new Smtp("mailbee.net");


				SmtpServer server;

				string nuevoRefreshToken = null;

				// Which encrypted token is present picks the mode. With neither, the host is used
				// with an optional username and password. If both are set, the Gmail token wins;
				// otherwise the Microsoft token is used.
				if (string.IsNullOrEmpty(parameters.EncryptedGmailRefreshTokenOauth) && string.IsNullOrEmpty(parameters.EncryptedMicrosoftRefreshTokenOauth))
				{
					//Mecanismo de autenticacion tradicional server:port usuario y contrasenia
					if (parameters.Authenticate)
						server = _smtp.SmtpServers.Add(parameters.Host, parameters.Username, CryptoHelper.DecryptToString(parameters.EncryptedPassword));
					else
						server = _smtp.SmtpServers.Add(parameters.Host);

					// Without EnableSsl the server keeps the library's default mode. With it,
					// SslTls opens TLS on connect, while StartTls, no value or any other value
					// upgrades with STARTTLS.
					if (parameters.EnableSsl)
					{
						if(parameters.SeguridadConexion.HasValue && parameters.SeguridadConexion.Value == SeguridadCorreo.StartTls)
							server.SslMode = SslStartupMode.UseStartTls;
						else if (parameters.SeguridadConexion.HasValue && parameters.SeguridadConexion.Value == SeguridadCorreo.SslTls)
							server.SslMode = SslStartupMode.OnConnect;
						else 
							server.SslMode = SslStartupMode.UseStartTls;
					}
				}
				else if (!string.IsNullOrEmpty(parameters.EncryptedGmailRefreshTokenOauth))
				{
					//Mecanismo de autenticacion GMAIL por medio de refreshToken con OAuth2 (https://developers.google.com/identity/sign-in/web/reference)

					//Se obtiene el AccessToken a partir del RefreshToken
					string gmailRefreshToken = CryptoHelper.DecryptToString(parameters.EncryptedGmailRefreshTokenOauth);

					// The async refresh runs on the thread pool and this call blocks for its
					// result, which keeps Connect synchronous.
					var res = Task.Run(async () => await UtilitariosMail.RefeshTokenAsync(gmailRefreshToken)).Result;

					// The provider may rotate the refresh token. Only a different token is
					// returned through CambioRefreshToken so the caller can store it; otherwise
					// that field stays null.
					if (res.RefreshToken != gmailRefreshToken)
						nuevoRefreshToken = res.RefreshToken;

					var smtpCredential = MailBee.OAuth2.GetXOAuthKeyStatic(parameters.Username, res.AccessToken);
					server = _smtp.SmtpServers.Add(parameters.Host, null, smtpCredential, AuthenticationMethods.SaslOAuth2);
				}
				else
				{
					string mensagingApiRefreshToken = CryptoHelper.DecryptToString(parameters.EncryptedMicrosoftRefreshTokenOauth);

					// Item1 is used as the access token and Item2 as the possibly rotated refresh
					// token.
					var res = UtilitariosMail.RefeshTokenMicrosoft(mensagingApiRefreshToken);

					if (res.Item2 != mensagingApiRefreshToken)
						nuevoRefreshToken = res.Item2;

					var smtpCredential = MailBee.OAuth2.GetXOAuthKeyStatic(parameters.Username, res.Item1);
					server = _smtp.SmtpServers.Add(parameters.Host, null, smtpCredential, AuthenticationMethods.SaslOAuth2);
				}

				// Port, HELO domain and timeout apply to whichever authentication branch created
				// the server.
				server.Port = parameters.Port;

				server.HelloDomain = "gub.uy";
				server.Timeout = parameters.TimeoutMs;

				var response = new MailerOperationResult();
				response.Ok = true;
				response.CambioRefreshToken = nuevoRefreshToken;

				return response;
			}
			catch (Exception ex)
			{
				// Any failure here, including token refresh or decryption, closes the instance and
				// returns a result with Ok unset and the exception message.
				_logger.Error(_serviceName, ex);
				Close();
				return new MailerOperationResult() { ErrorDescription = ex.Message };
			}
		}

		private MailMessage GenerarMailMessage(UcfeMailMessage mailMessage)
		{
			var mimeMsgToSend = new MailMessage()
			{
				From = { AsString = mailMessage.From }
			};

			if (!string.IsNullOrEmpty(mailMessage.Cc))
				mimeMsgToSend.Cc.AddFromString(mailMessage.Cc);

			mimeMsgToSend.To.AddFromString(mailMessage.To);

			if (!string.IsNullOrEmpty(mailMessage.Subject))
				mimeMsgToSend.Subject = mailMessage.Subject;

			if (!string.IsNullOrEmpty(mailMessage.Body))
			{
				if (mailMessage.BodyIsHtml)
					mimeMsgToSend.BodyHtmlText = mailMessage.Body;
				else
					mimeMsgToSend.BodyPlainText = mailMessage.Body;
			}

			if (mailMessage.Attachments != null && mailMessage.Attachments.Count > 0)
			{
				foreach (var att in mailMessage.Attachments)
				{
					mimeMsgToSend.Attachments.Add(att.Content, att.FileName, null, att.ContentType);
				}
			}

			return mimeMsgToSend;
		}

		private string GetAttachmentsDescription(UcfeMailMessage mailMessage)
		{
			string attachments = null;

			if (mailMessage.Attachments != null && mailMessage.Attachments.Count > 0)
			{
				var sAttachments = new StringBuilder("{ ");
				// The flag means "an item has already been written", so the separator goes before
				// every item but the first. For example, two files give "{ a.pdf (10 bytes), b.xml
				// (1 byte) }".
				bool first = false;
				foreach (var attachment in mailMessage.Attachments)
				{
					if (first) sAttachments.Append(", ");
					sAttachments
						.Append(attachment.FileName)
						.Append(string.Format(" ({0} byte{1})", attachment.Content.Length, attachment.Content.Length == 1 ? string.Empty : "s"))
						;
					first = true;
				}
				sAttachments.Append(" }");

				attachments = sAttachments.ToString();
			}
			// With no attachments the log shows "none".
			return attachments ?? "none";
		}

		//*******************************************************************************
		public MailerOperationResult Send(UcfeMailMessage mailMessage)
		{
			try
			{
				var start = DateTime.UtcNow;

				using (var mimeMsgToSend = GenerarMailMessage(mailMessage))
				{
					_smtp.Message = mimeMsgToSend;
					_smtp.Send();
				}

				_logger.Info(string.Format("Email sent - {0}, {1:N0} ms, from: {2}, to: {3}, subject: {4}, attachments: {5}, Cc: {6}",
					_serviceName,
					(DateTime.UtcNow - start).TotalMilliseconds.ToString((IFormatProvider)CultureInfo.InvariantCulture),
					mailMessage.From,
					mailMessage.To,
					mailMessage.Subject,
					GetAttachmentsDescription(mailMessage),
					mailMessage.Cc ?? "(sin Cc)"));

				return new MailerOperationResult() { Ok = true };
			}
			catch (MailBeeSmtpNegativeResponseException negativeEx)
			{                
				// The trailing note is added only for permanent (non-transient) rejections.
				string res = string.Format("Error Email sent - {0}, Error:{1}, from: {2}, to: {3}, subject: {4}, attachments: {5}, Cc: {6} {7}",
					_serviceName, 
					negativeEx.Message,
					mailMessage.From,
					mailMessage.To,
					mailMessage.Subject,
					GetAttachmentsDescription(mailMessage),
					mailMessage.Cc ?? "(sin Cc)",
                    negativeEx.IsTransientError ? string.Empty : " -> La cuenta de correo bloqueo el envio del mensaje"
					);

				// The rejection is logged at Info level, and the instance is closed, so the next
				// message needs a new Connect.
				_logger.Info(res);
				Close();

				var response = new MailerOperationResult()
				{
					ErrorDescription = negativeEx.Message,
					EsErrorTransitorio = negativeEx.IsTransientError,
					EsErrorTransitorioGmail = (negativeEx.IsTransientError && res.Contains("too many requests")) || res.Contains("exception while V2 authentication")
				};

				return response;
			}
			catch (MailBeeConnectionException connectionEx)
			{
				// Connection failures are always marked transient so the caller can retry.
				_logger.Info(_serviceName, connectionEx);
				Close();
				return new MailerOperationResult() { ErrorDescription = connectionEx.Message, EsErrorTransitorio = true };
			}
			catch (MailBeeException ex)
			{
				// Other MailBee errors and any other exception are logged as errors and close the
				// instance, leaving EsErrorTransitorio false.
				_logger.Error(_serviceName, ex);
				Close();
				return new MailerOperationResult() { ErrorDescription = ex.Message };
			}
			catch (Exception ex)
			{
				_logger.Error(_serviceName, ex);
				Close();
				return new MailerOperationResult() { ErrorDescription = ex.Message };
			}
		}

		private void Close()
		{
			// Exceptions from Dispose are swallowed; in that case _smtp keeps its reference.
			if (_smtp != null)
			{
				try
				{
					_smtp.Dispose();
					_smtp = null;
				}
				catch
				{
					// do nothing
				}
			}
		}
	}
}
