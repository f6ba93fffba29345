/*
 * Web API actions let an administrator test a company's mail server settings and find, inspect and
 * pick signing certificates. Each action reads the session user only to log its login. Actions
 * that take an idEmpresa call Autorizador.autorizarEmpresa before reading any stored company data.
 * Sent passwords and keys follow one rule: the value c756187be61b8e6b3b85891aa4fa3fea4 means reuse
 * the stored encrypted value, and anything else is encrypted here, so ServiciosUcfe gets the
 * encrypted form. The certificate actions branch on the AlmacenCertificado store type, and
 * selectCertificado turns an index into one of those lists into a certificate URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Mail;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController: ApiController
    {

		/// <summary>
		/// Tests SMTP with a username and password. EnableSsl is true only for StartTls or SslTls,
		/// so any other SeguridadCorreo value tests an unencrypted connection.
		/// </summary>
		[HttpPost]
		[AuthorizeApi(feature = Features.Usuarios)]
		[ValidateJsonAntiForgeryToken]
		public String ProbarSmtp(WrapperCorreo props)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ProbandoSmtp props={{idEmpresa={0}, host={1}, port={2}, username={3}, seg={4}, idAdmin={5}}}", props.idEmpresa, props.host, props.port, props.username, props.seguridadConexion, u.Login));
		
			// Called before Empresa.Get, so the company's stored password is only read after this
			// check for the company.
			Autorizador.autorizarEmpresa(props.idEmpresa);

			// Either branch leaves props.pass holding an encrypted value for EncryptedPassword:
			// the stored SmtpPassword unchanged, or the freshly encrypted text the user typed.
			if(props.pass == c756187be61b8e6b3b85891aa4fa3fea4)
				props.pass = Empresa.Get(props.idEmpresa).SmtpPassword;
			else
				props.pass = Password.Encrypt(props.pass);
		

			// HttpUtility.UrlDecode returns null for a null input, so a missing mailFrom falls
			// back to the SMTP username as the sender.
			var mailFrom = HttpUtility.UrlDecode(props.mailFrom, Encoding.Default);
			if(mailFrom == null)
				mailFrom = props.username;

			ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarSmtp(new BeeSmtpMailerParameters
			            {
			                Host = props.host,
			                Port = props.port,
			                EncryptedPassword = props.pass,
			                Username = props.username,

			                TimeoutMs = props.timeout,
							SeguridadConexion=props.seguridadConexion,
			                Authenticate = props.authenticate,
			                EnableSsl = (props.seguridadConexion == SeguridadCorreo.StartTls || props.seguridadConexion == SeguridadCorreo.SslTls)
			            },
			            mailFrom,
			            props.destination, true);

			// The bool prints as "True" or "False", so a success reads like "message || True".
			// Callers must split on " || " to get both parts.
			return resultado.Mensaje + " || " + resultado.ProcesamientoExitoso;
		}

		/// <summary>
		/// OAuth variant of the SMTP test. It sends a refresh token instead of a password and sets
		/// no SeguridadConexion, EnableSsl or Authenticate, so those keep the parameter object's
		/// defaults.
		/// </summary>
		[AuthorizeApi(feature = Features.Usuarios)]
		[HttpPost]
		[ValidateJsonAntiForgeryToken]
		public String ProbarSmtpOAuthMicrosoft(WrapperCorreo props)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ProbandoSmtp props={{idEmpresa={0}, host={1}, port={2}, username={3}, idAdmin={4}}}", props.idEmpresa, props.host, props.port, props.username, u.Login));

			Autorizador.autorizarEmpresa(props.idEmpresa);

			var mailFrom = HttpUtility.UrlDecode(props.mailFrom, Encoding.Default);
			if(mailFrom == null)
				mailFrom = props.username;

			string sRefreshToken = null;
			// A token in the session is preferred over the stored one. The session holds the plain
			// token, which is encrypted here, while the stored SmtpRefreshTokenOauthMicrosoft is
			// passed as it is.
			if(System.Web.HttpContext.Current.Session[Constantes.Session_OauthRefreshToken] != null)
			{
				/* En caso de que la empresa estuviera recién configurada, su token seguro aún no está confirmado por lo que no está almacenado en la DB */
				sRefreshToken = Password.Encrypt((String) System.Web.HttpContext.Current.Session[Constantes.Session_OauthRefreshToken]);
			}
			else
			{
				sRefreshToken = Empresa.Get(props.idEmpresa).SmtpRefreshTokenOauthMicrosoft;
			}

			ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarSmtp(new BeeSmtpMailerParameters
				{
					Host = props.host,
					Port = props.port,

					EncryptedMicrosoftRefreshTokenOauth = sRefreshToken,
					Username = props.username,
					TimeoutMs = props.timeout,

				},
				mailFrom,
				props.destination, true);

			return resultado.Mensaje + " || " + resultado.ProcesamientoExitoso;
		}

		/// <summary>
		/// Tests a POP3 login with the same password rule as SMTP but uses the stored Pop3Password.
		/// It sends no sender, destination or timeout, and props.authMetod picks the authentication
		/// method.
		/// </summary>
		[AuthorizeApi(feature = Features.Usuarios)]
		[HttpPost]
		[ValidateJsonAntiForgeryToken]
		public String ProbarPop3(WrapperCorreo props)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ProbandoPop3 props={{idEmpresa={0}, host={1}, port={2}, username={3}, seg={4}, auth={5}, idAdmin={6}}}", props.idEmpresa, props.host, props.port, props.username, props.seguridadConexion, props.authMetod, u.Login));
			
			Autorizador.autorizarEmpresa(props.idEmpresa);

			// Same rule as SMTP: the constant keeps the stored Pop3Password, and any other value
			// is encrypted.
			if(props.pass == c756187be61b8e6b3b85891aa4fa3fea4)
				props.pass = Empresa.Get(props.idEmpresa).Pop3Password;
			else
				props.pass = Password.Encrypt(props.pass);

			ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarPop3(new BeePop3MailReaderParameters
			{
				Host = props.host,
				Port = props.port,
				EncryptedPassword = props.pass,
				Username = props.username,
				AuthenticationMethod = props.authMetod,
				SeguridadConexion=props.seguridadConexion,
				
				EnableSsl = (props.seguridadConexion == SeguridadCorreo.StartTls || props.seguridadConexion == SeguridadCorreo.SslTls)
			});

			return resultado.Mensaje + " || " + resultado.ProcesamientoExitoso;
		}

		/// <summary>
		/// Tests IMAP like ProbarPop3, but the constant pulls the stored ImapPassword, and the
		/// request goes to ValidarImap4.
		/// </summary>
		[AuthorizeApi(feature = Features.Usuarios)]
		[HttpPost]
		[ValidateJsonAntiForgeryToken]
		public String ProbarImap(WrapperCorreo props)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ProbandoImap props={{idEmpresa={0}, host={1}, port={2}, username={3}, seg={4}, auth={5}, idAdmin={6}}}",
				props.idEmpresa, props.host, props.port, props.username, props.seguridadConexion, props.authMetod, u.Login ));
			
			Autorizador.autorizarEmpresa(props.idEmpresa);

			if(props.pass == c756187be61b8e6b3b85891aa4fa3fea4)
				props.pass = Empresa.Get(props.idEmpresa).ImapPassword;
			else
				props.pass = Password.Encrypt(props.pass);

			ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarImap4(new BeeImap4MailReaderParameters
			{
				Host = props.host,
				Port = props.port,
				EncryptedPassword = props.pass,
				Username = props.username,
				AuthenticationMethod = props.authMetod,
				SeguridadConexion=props.seguridadConexion,

				EnableSsl = (props.seguridadConexion == SeguridadCorreo.StartTls || props.seguridadConexion == SeguridadCorreo.SslTls)
			});

			return resultado.Mensaje + " || " + resultado.ProcesamientoExitoso;
		}

		

		/// <summary>
		/// OAuth variant of the IMAP test. The token comes from the session if present, encrypted
		/// here, and otherwise from the stored ImapRefreshTokenOauthMicrosoft. Security and
		/// authentication method are left at their defaults.
		/// </summary>
		[AuthorizeApi(feature = Features.Usuarios)]
		[HttpPost]
		[ValidateJsonAntiForgeryToken]
		public String ProbarImapOAuthMicrosoft(WrapperCorreo props)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ProbandoPop3 props={{idEmpresa={0}, host={1}, port={2}, username={3}, idAdmin={4}}}",
				props.idEmpresa, props.host, props.port, props.username, u.Login ));

			Autorizador.autorizarEmpresa(props.idEmpresa);

			string sRefreshToken = null;
			if(System.Web.HttpContext.Current.Session[Constantes.Session_OauthRefreshToken] != null)
			{
				/* En caso de que la empresa estuviera recién configurada, su token seguro aún no está confirmado por lo que no está almacenado en la DB */
				sRefreshToken = Password.Encrypt((String) System.Web.HttpContext.Current.Session[Constantes.Session_OauthRefreshToken]);
			}
			else
			{
				sRefreshToken = Empresa.Get(props.idEmpresa).ImapRefreshTokenOauthMicrosoft;
			}

			ResultadoPruebaCorreo resultado = ServiciosUcfe.ValidarImap4(new BeeImap4MailReaderParameters
				{
					Host = props.host,
					Port = props.port,

					Username = props.username,
					EncryptedMicrosoftRefreshTokenOauth = sRefreshToken,
				});

			return resultado.Mensaje + " || " + resultado.ProcesamientoExitoso;
		}

		/// <summary>
		/// Returns the Cylarix container names from ServiciosUcfe as they are. No company id is
		/// involved, so no company check is made.
		/// </summary>
		[ValidateJsonAntiForgeryToken]
		[AuthorizeApi(feature = Features.Usuarios)]
		[HttpGet]
		public String[] obtenerListaContenedoresCylarix()
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("obteniendoListaContenedoresCylarix idAdmin={0}",u.Login));			
			return ServiciosUcfe.ObtenerListaContenedoresCylarix();
		}

		/// <summary>
		/// Maps indexCert to one of the four stored certificate keys: 1 ClaveCertificado, 2
		/// ClaveCertificadoAlternativo, 3 ClaveCertificadoWs, 4 ClaveCertificadoAlternativoWs. The
		/// stored value is returned as is and used as an already encrypted key.
		/// </summary>
		private string obtenerClaveCertificadoPropiedadesEmpresa(int indexCert, int idEmpresa)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("obteniendoClaveCertificado idEmpresa={0} idAdmin={1}", idEmpresa, u.Login));
			
			// Company id 0 returns "" without reading any record. An indexCert outside 1–4 also
			// ends with "" below.
			if(idEmpresa == 0) return "";

			Empresa empresa = Empresa.Get(idEmpresa);
			switch(indexCert)
			{
				case 1:      return empresa.ClaveCertificado;     
				case 2:      return empresa.ClaveCertificadoAlternativo;     
				case 3:      return empresa.ClaveCertificadoWs;     
				case 4:      return empresa.ClaveCertificadoAlternativoWs;     
			}

			return "";
		}

		/// <summary>
		/// Any exception from the service is logged and reported as false, so the client cannot
		/// tell a refusal from an error.
		/// </summary>
		[Authorize]
		[HttpGet]
		[ValidateJsonAntiForgeryToken]
		public bool PermiteImportarCertificado(String contenedorCylarix)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ValidandoPermiteImportarCertificado contenedorCylarix={0} idAdmin={1}", contenedorCylarix, u.Login));
			try
			{
				return ServiciosUcfe.ContenedorCylarixPermiteImportarCertificado(contenedorCylarix);
			}
			catch(Exception t)
			{
				Logger.Instance.Log(LogType.Error,t);
				return false; 
			}
		}

		/// <summary>
		/// Lists certificates for the first load of the page, finding the store details from the
		/// certificate URI. For a Cylarix container the URI must be non-null; for PKCS#11 both uri
		/// and clave must be. Missing input or any exception gives an empty list. Other store types
		/// look up by rut alone.
		/// </summary>
		[Authorize]
		[HttpGet]
		[ValidateJsonAntiForgeryToken]
		public List<InfoCertificado> ObtenerCertificados(string rut, int certActivo, String uri, String clave, int indexCert, int idEmpresa)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ObtenerCertificadosCertificado idEmpresa={0} uri={1} rut={2} idAdmin={3}", idEmpresa, uri, rut, u.Login));
			
			Autorizador.autorizarEmpresa(idEmpresa);
		
			if(certActivo == (int)AlmacenCertificado.ContenedorLlavesCylarix)
			{
				if(uri != null)
				{
					try
					{
						// Only the container name is taken from the URI's info. If it has none,
						// the result is an empty list.
						var infoCert = ServiciosUcfe.RecuperarInfoCertificado(rut, uri);
						if(infoCert.ContenedorCylarix != null)
						{
							return ServiciosUcfe.ObtenerCertificadosValidosContenedorCylarix(rut, infoCert.ContenedorCylarix);
						}
						return new List<InfoCertificado>();
					}
					catch(Exception t)
					{
						Logger.Instance.Log(LogType.Error,t);
						return new List<InfoCertificado>();
					}

					
				}
				return new List<InfoCertificado>();

			}
			else if(certActivo == (int)AlmacenCertificado.Pkcs11)
			{

				if(uri != null && clave != null) {

					// Sending the constant reuses the stored key picked by indexCert, for example
					// indexCert 2 gives ClaveCertificadoAlternativo. Any other key is encrypted
					// first.
					var esClaveAlternativa = clave==c756187be61b8e6b3b85891aa4fa3fea4;
					
					clave = esClaveAlternativa ?   obtenerClaveCertificadoPropiedadesEmpresa(indexCert,idEmpresa) : Password.Encrypt(clave); 

					try {
						// The encrypted key is needed both to read the URI's info and to list the
						// token's certificates. The info supplies the library path and slot.
						var infoCert = ServiciosUcfe.RecuperarInfoCertificado(rut, uri, clave);
						if(infoCert.Pkcs11Library != null)
						{							
							return ServiciosUcfe.ObtenerCertificadosValidosPkcs11(rut, infoCert.Pkcs11Library, infoCert.Pkcs11Slot, clave);
						}
						return new List<InfoCertificado>();
					}
					catch(Exception t) {
						Logger.Instance.Log(LogType.Error, t);
						return new List<InfoCertificado>();
					}
				}
				return new List<InfoCertificado>();
			}
			else
			{
				return ServiciosUcfe.ObtenerCertificadosValidos(rut);
			}
		}

		
		/// <summary>
		/// Lists certificates when the user changes a selection. It takes the container, library
		/// and slot straight from the request instead of reading them from a URI. Unlike
		/// ObtenerCertificados, an exception returns a one-item list whose Cn holds a fixed error
		/// text and whose Sn holds the exception message, so the client can show it.
		/// </summary>
		[Authorize]
		[HttpGet]
		[ValidateJsonAntiForgeryToken]
		public List<InfoCertificado> ObtenerCertificadosOnChange(string rut, int certActivo, string clave, int indexCert, int idEmpresa, string contenedorCylarix, string pkcs11Library, int? pkcs11Slot)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ObtenerCertificadosCertificadoOnChange idEmpresa={0} rut={1} contenedorCylarix={2} pkcs11Library={3} pkcs11Slot={4} idAdmin={5}", idEmpresa, rut, contenedorCylarix, pkcs11Library, pkcs11Slot, u.Login));
			
			Autorizador.autorizarEmpresa(idEmpresa);

			if(certActivo == (int)AlmacenCertificado.ContenedorLlavesCylarix)
			{
				try
				{
					if(contenedorCylarix != null)
					{
						return ServiciosUcfe.ObtenerCertificadosValidosContenedorCylarix(rut, contenedorCylarix);
					}
					return new List<InfoCertificado>();
				}
				catch(Exception t)
				{
					Logger.Instance.Log(LogType.Error,t);
					return new List<InfoCertificado>(new[]{ new InfoCertificado{ Cn = "Selección de certificado incorrecta", Sn = t.Message}});
				}
			}
			else if(certActivo == (int)AlmacenCertificado.Pkcs11)
			{

				// A null clave stays null, and the null check below then returns an empty list.
				if(clave == c756187be61b8e6b3b85891aa4fa3fea4) clave = obtenerClaveCertificadoPropiedadesEmpresa(indexCert,idEmpresa);
				else if(clave != null) clave = Password.Encrypt(clave);

				try
				{
					
					// Library, slot and key are all required. If any is null, the result is an
					// empty list rather than a service call.
					if(pkcs11Library != null && pkcs11Slot != null && clave != null)
					{
						Logger.Instance.Log(LogType.Debug,string.Format("ObtenerCertificadosValidosPkcs11 rut={0} pkcs11Library={1} pkcs11Slot={2}", rut, pkcs11Library, pkcs11Slot));
						return ServiciosUcfe.ObtenerCertificadosValidosPkcs11(rut, pkcs11Library, (int)pkcs11Slot, clave);
					}
					return new List<InfoCertificado>();
				}
				catch(Exception t) {
					Logger.Instance.Log(LogType.Error,t);
					return new List<InfoCertificado>(new[]{ new InfoCertificado{ Cn = "Selección de certificado incorrecta", Sn = t.Message}});
				}
			}
			else
			{

				return ServiciosUcfe.ObtenerCertificadosValidos(rut);
			}
		}

		/// <summary>
		/// The provider order returned here matters: selectCertificado takes dispositivo as an
		/// index into the same ObtenerListaProveedoresCsp list.
		/// </summary>
		[Authorize]
		[HttpGet]
		[ValidateJsonAntiForgeryToken]
		public List<string> ObtenerTokens()
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("ObtenerTokens idAdmin={0}",u.Login ));
			return ServiciosUcfe.ObtenerListaProveedoresCsp().ToList();
		}

		/// <summary>
		/// Returns the store type found for a URI as its int value. Any failure is logged and
		/// returns AlmacenCertificado.Ninguno.
		/// </summary>
		[ValidateJsonAntiForgeryToken]
		[Authorize]
		[HttpGet]
		public int obtenerOpcionCertificado(string uri)
		{
			try
			{
				var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
				Logger.Instance.Log(LogType.Info, String.Format("TipoAlmacenCertificado uri={0} idAdmin={1}", uri, u.Login ));
				return (int)ServiciosUcfe.TipoAlmacenCertificado(uri);
			}
			catch(Exception t)
			{
				Logger.Instance.Log(LogType.Error,t);
				return (int)AlmacenCertificado.Ninguno;
			}
		}

		/// <summary>
		/// Reads a certificate's info from its URI with the same key rule as the listing actions.
		/// Any failure is logged as "Certificado inválido" and returns null to the client.
		/// </summary>
		[ValidateJsonAntiForgeryToken]
		[Authorize]
		[HttpGet]
		public InfoCertificado obtenerInfoCertificado(string uri, string rut, string clave, int indexCert, int idEmpresa)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("RecuperarInfoCertificado uri={0} rut={1} idEmpresa={2} idAdmin={3}", uri, rut, idEmpresa, u.Login));
			
			Autorizador.autorizarEmpresa(idEmpresa);
			try
			{
				if(clave == c756187be61b8e6b3b85891aa4fa3fea4) clave = obtenerClaveCertificadoPropiedadesEmpresa(indexCert,idEmpresa);
				else if (clave != null) clave = Password.Encrypt(clave);

				return ServiciosUcfe.RecuperarInfoCertificado(rut, uri, clave);
			}
			catch(Exception t)
			{
				string errMsg = "Certificado inválido";
				Logger.Instance.Log(LogType.Error, errMsg, t);
				return null;
			}

		}

		/// <summary>
		/// Builds the URI for the certificate the user picked. cont is a zero-based position in the
		/// list that the matching listing action returns for the same inputs, so cont 0 is the
		/// first certificate shown. If the list changed between the calls, a different certificate
		/// or an index error results.
		/// </summary>
		[Authorize]
		[HttpGet]
		[ValidateJsonAntiForgeryToken]
		public string selectCertificado(string rut, int cont, int type, int? dispositivo, string contenedor, String libreria, int? numeroSlot, String clave, int indexCert, int idEmpresa)
		{
			var u = (Usuario) System.Web.HttpContext.Current.Session[Constantes.Session_Usuario];
			Logger.Instance.Log(LogType.Info, String.Format("SelectCertificado  idEmpresa={0} idAdmin={1}", idEmpresa, u.Login));
		
			Autorizador.autorizarEmpresa(idEmpresa);
			InfoCertificado infoCert;
			if(type == (int)AlmacenCertificado.Pkcs11)
			{
				// Key handling matches the listing actions, so the list is rebuilt with the same
				// encrypted key used to show it.
				if(clave == c756187be61b8e6b3b85891aa4fa3fea4) clave = obtenerClaveCertificadoPropiedadesEmpresa(indexCert,idEmpresa);
				else clave = Password.Encrypt(clave);
				
				infoCert = ServiciosUcfe.ObtenerCertificadosValidosPkcs11(rut, libreria, (int)numeroSlot, clave)[cont];
			}
			else if(type == (int) AlmacenCertificado.ContenedorLlavesCylarix)
			{
				infoCert = ServiciosUcfe.ObtenerCertificadosValidosContenedorCylarix(rut, contenedor)[cont];
			}
			else 
			{
				infoCert = ServiciosUcfe.ObtenerCertificadosValidos(rut)[cont];
				// A CSP choice takes its certificate from the rut-only list. It then adds the
				// provider, chosen by position in the ObtenerTokens list, and the container name
				// sent by the client.
				if(type == (int)AlmacenCertificado.CryptoServiceProvider)
				{
					infoCert.CspProvider = ServiciosUcfe.ObtenerListaProveedoresCsp()[(int)dispositivo];
					infoCert.CspContainer = contenedor;
				}
			}
			
			// type is cast directly to AlmacenCertificado, so the int must match an enum value the
			// service knows how to turn into a URI.
			return ServiciosUcfe.ConstruiUriCertificado((AlmacenCertificado)type, infoCert);
		}
	}

}
