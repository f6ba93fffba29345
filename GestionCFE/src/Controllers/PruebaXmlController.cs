/*
 * Handles CFE document submissions from the web UI. An uploaded file or posted text is decoded,
 * and text beginning with MSGMA is first run through Txt2Xml; the result is then sent to UCFE as a
 * type-350 requirement, returned as converted text, or checked as a received envelope. The
 * submitting actions depend on CodTerminalComercioPruebaXml having already stored the branch id
 * and terminal code in session, and a successful submission clears both keys. Replies are JSON
 * objects, and failures inside each action's outer try are logged and returned as JSON instead of
 * being thrown.
 */
namespace GestionCFE.Controllers
{
    using System;
    using System.IO;
    using System.Text;
    using System.Web;
    using System.Web.Mvc;

    using Trx.Messaging.Iso8583;

    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common.Inbox;

    using Cylarix.GestionUcfe.Logging;
    using Cylarix.Ucfe.Inbox;

    using GestionCFE.Utils;

    [ExceptionHandling]
    [SessionExpireFilter]
    public class PruebaXmlController : Controller
    {
        [Authorize]
		[HttpPost]
        public ActionResult ProcesarXml(string qqfile)
        {
			// The logged-in user comes from the ASP.NET session, and its Login is used both for
			// the access log and in the UCFE call.
			Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, string.Format("Acceso: PruebaXml.ProcesarXml. Usuario: {0}", usuario.Login));
			// The branch id is the string stored by CodTerminalComercioPruebaXml. This lookup and
			// the company authorization run before the try, so their exceptions leave the action
			// instead of becoming a JSON reply.
			var sucursal = Sucursal.Get(int.Parse((string)Session["pruebaXml.sucursal"]));
			Autorizador.autorizarEmpresa(sucursal.IdEmpresa);

			try
            {
                Stream stream;

                // The document can be a multipart upload, of which only the first file is taken,
                // or the raw request body.
                if (Request.Files.Count > 0)
                {
                    HttpPostedFileBase file = Request.Files[0];
                    stream = file.InputStream;
                }
                else
                {
                    stream = Request.InputStream;
                }

                // The buffer is sized from the stream length and filled with a single Read call.
                byte[] fileBytes = new byte[stream.Length];
                stream.Read(fileBytes, 0, fileBytes.Length);

                // ISO-8859-1 maps every byte to exactly one character, so decoding succeeds
                // whatever bytes were uploaded.
                var cfeXmlOTexto = Encoding.GetEncoding("ISO-8859-1").GetString(fileBytes);

                bool esTxt = false;
                // Si es un archivo .txt, lo pasamos a XML antes de procesar.
                try
                {
                    // The prefix check ignores case, so text such as "msgma..." is also converted;
                    // anything else is sent unchanged.
                    if (cfeXmlOTexto.ToUpper().StartsWith("MSGMA"))
                    {
                        var convertidor = new Txt2Xml();
                        // The text is placed in field 60 of the message, Preprocesar rewrites that
                        // field, and the rewritten value replaces the text.
                        var isoMsg = new Iso8583Message(310);
                        isoMsg.Fields.Add(60, cfeXmlOTexto);
                        convertidor.Preprocesar(isoMsg);
                        cfeXmlOTexto = isoMsg.Fields[60].Value.ToString();
                        esTxt = true;
                    }
                }
                catch (Exception ex)
                {
                    // A conversion failure returns its message directly, without logging and
                    // without contacting UCFE.
                    return this.Json(new { error = true, mje = ex.Message }, JsonRequestBehavior.AllowGet);
                }
                    
                var requerimiento = new RequerimientoParaUcfe
                {
                    TipoMensaje = 350,
                    CodTerminal = (string)Session["pruebaXml.terminal"],
                    CodComercio = sucursal.CodigoComercio,
                    CfeXmlOTexto = cfeXmlOTexto
                };

                // The call runs synchronously with the user's login, and its response supplies
                // CodRta and MensajeRta.
                var respuesta = ServiciosUcfe.SometerRequerimientoUcfeGestion(30000, requerimiento, usuario.Login);

				// The keys are cleared only after the call returns, so the next submission needs
				// CodTerminalComercioPruebaXml to run again. If the call throws, both keys stay
				// set.
				Session["pruebaXml.sucursal"] = null;
				Session["pruebaXml.terminal"] = null;

                // For converted text answered with CodRta "0", a fixed message replaces
                // MensajeRta. Plain XML answered with "0" shows the service's own message.
                return this.Json(new { error = true, codRta = respuesta.CodRta, desMensajeRta = esTxt && respuesta.CodRta == "0" ? "Para los .txt siempre debe venir así" : respuesta.MensajeRta }, JsonRequestBehavior.AllowGet);
                
            }
            catch (Exception exg)
            {
                // The outer catch logs the generic message and sends the exception's own text to
                // the client in mje.
                string mje = "Error al preparar la operación. No se ha enviado a UCFE";
                Logger.Instance.Log(LogType.Error, mje, exg);
                return this.Json(new { error = false, mje = exg.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        
		/// <summary>
		/// Both values are stored as raw strings with no checks, so a non-numeric branch fails only
		/// later, in the int.Parse of a submitting action.
		/// </summary>
		[HttpGet]
		public void CodTerminalComercioPruebaXml(string sucursal, string terminal)
		{
			Session["pruebaXml.sucursal"] = sucursal;
			Session["pruebaXml.terminal"] = terminal;
		}
		
        /// <summary>
        /// Same flow as ProcesarXml, but the document comes from a posted form field rather than
        /// from bytes.
        /// </summary>
        [Authorize]
		[HttpPost]
        public ActionResult ProcesarXmlTexto(string xmlTexto)
        {
			Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, string.Format("Acceso: PruebaXml.ProcesarXmlTexto. Usuario: {0}", usuario.Login));
			var sucursal = Sucursal.Get(int.Parse((string)Session["pruebaXml.sucursal"]));
			Autorizador.autorizarEmpresa(sucursal.IdEmpresa);

			try
            {
                bool esTxt = false;
                // Si es un archivo .txt, lo pasamos a XML antes de procesar.
                try
                {
                    // A null xmlTexto throws here, and the inner catch answers it with the
                    // exception message.
                    if (xmlTexto.ToUpper().StartsWith("MSGMA"))
                    {
                        var convertidor = new Txt2Xml();
                        var isoMsg = new Iso8583Message(310);
                        isoMsg.Fields.Add(60, xmlTexto);
                        convertidor.Preprocesar(isoMsg);
                        xmlTexto = isoMsg.Fields[60].Value.ToString();
                        esTxt = true;
                    }
                }
                catch (Exception ex)
                {
                    return this.Json(new { error = true, mje = ex.Message }, JsonRequestBehavior.AllowGet);
                }
                    
                // por problemas de encoding ahora convertimos &lt; y &gt; en < y >
                xmlTexto = xmlTexto.Replace("&lt;", "<").Replace("&gt;", ">");

                // The unescaping runs after conversion, so converted output is unescaped as well.
                // Only &lt; and &gt; change; other entities such as &amp; are left as they are.
                var requerimiento = new RequerimientoParaUcfe
                {
                    TipoMensaje = 350,
                    CodTerminal = (string)Session["pruebaXml.terminal"],
                    CodComercio = sucursal.CodigoComercio,
                    CfeXmlOTexto = xmlTexto
                };

                var respuesta = ServiciosUcfe.SometerRequerimientoUcfeGestion(30000, requerimiento, usuario.Login);

				Session["pruebaXml.sucursal"] = null;
				Session["pruebaXml.terminal"] = null;

                return this.Json(new { error = true, codRta = respuesta.CodRta, desMensajeRta = esTxt && respuesta.CodRta == "0" ? "Para los .txt siempre debe venir así" : respuesta.MensajeRta }, JsonRequestBehavior.AllowGet);
                
            }
            catch (Exception exg)
            {
                string mje = "Error al preparar la operación. No se ha enviado a UCFE";
                Logger.Instance.Log(LogType.Error, mje, exg);
                return this.Json(new { error = false, mje = exg.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Converts an uploaded text file and returns the result without submitting it. It uses no
        /// session branch or company authorization and always attempts conversion, with no MSGMA
        /// check.
        /// </summary>
        [Authorize]
		[HttpPost]
        public ActionResult ProcesarTxt(string qqfile)
        {
			Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, string.Format("Acceso: PruebaXml.ProcesarTxt. Usuario: {0}", usuario.Login));

			try
            {
                Stream stream;

                if (Request.Files.Count > 0)
                {
                    HttpPostedFileBase file = Request.Files[0];
                    stream = file.InputStream;
                }
                else
                {
                    stream = Request.InputStream;
                }

                byte[] fileBytes = new byte[stream.Length];
                int bytesRead = stream.Read(fileBytes, 0, fileBytes.Length);

                var cfeXmlOTexto = Encoding.GetEncoding("ISO-8859-1").GetString(fileBytes);

                try
                {
                    var convertidor = new Txt2Xml();
                    var isoMsg = new Iso8583Message(310);
                    isoMsg.Fields.Add(60, cfeXmlOTexto);
                    convertidor.Preprocesar(isoMsg);
                    cfeXmlOTexto = isoMsg.Fields[60].Value.ToString();
                }
                catch (Exception ex)
                {
                    return this.Json(new { error = true, mje = ex.Message }, JsonRequestBehavior.AllowGet);
                }

                // The fixed codRta "3" is returned together with the converted text in
                // desMensajeRta.
                return this.Json(new { error = true, codRta = "3", desMensajeRta = cfeXmlOTexto }, JsonRequestBehavior.AllowGet);
                
            }
            catch (Exception exg)
            {
                string mje = "Error al preparar la operación";
                Logger.Instance.Log(LogType.Error, mje, exg);
                return this.Json(new { error = false, mje = exg.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        
        /// <summary>
        /// Text-field counterpart of ProcesarTxt. Unlike ProcesarXmlTexto, it does not unescape
        /// &amp;lt; or &amp;gt;.
        /// </summary>
        [Authorize]
		[HttpPost]
        public ActionResult ProcesarTXTdesdeTexto(string xmlTexto)
        {
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, string.Format("Acceso: PruebaXml.ProcesarTXTdesdeTexto. Usuario: {0}", usuario.Login));


			try
			{
				try
				{
					var convertidor = new Txt2Xml();
					var isoMsg = new Iso8583Message(310);
					isoMsg.Fields.Add(60, xmlTexto);
					convertidor.Preprocesar(isoMsg);
					xmlTexto = isoMsg.Fields[60].Value.ToString();
				}
				catch (Exception ex)
				{
					return this.Json(new { error = true, mje = ex.Message }, JsonRequestBehavior.AllowGet);
				}

				return this.Json(new { error = true, codRta = "3", desMensajeRta = xmlTexto }, JsonRequestBehavior.AllowGet);
			}
			catch (Exception exg)
			{
				var mje = "Error al preparar la operación";
				Logger.Instance.Log(LogType.Error, mje, exg);
				return this.Json(new { error = false, mje = exg.Message }, JsonRequestBehavior.AllowGet);
			}
		}
        /// <summary>
        /// Checks an uploaded document through SobreRecibido.ValidarSobreRecibido instead of
        /// submitting it to UCFE, and returns the validator's result in mje.
        /// </summary>
        [Authorize]
		[HttpPost]
		public ActionResult ProcesarXmlCFERecibido(string qqfile)
		{
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, string.Format("Acceso: PruebaXml.ProcesarXmlCFERecibido. Usuario: {0}", usuario.Login));
			try
			{
				Stream stream;
				// When the body is posted raw, fileName stays null and the validator receives
				// null.
				string fileName = null;

				if (Request.Files.Count > 0)
				{
					HttpPostedFileBase file = Request.Files[0];
					fileName = file.FileName;
					stream = file.InputStream;
				}
				else
				{
					stream = Request.InputStream;
				}

				byte[] fileBytes = new byte[stream.Length];
				int bytesRead = stream.Read(fileBytes, 0, fileBytes.Length);

				var cfeXmlOTexto = Encoding.GetEncoding("ISO-8859-1").GetString(fileBytes);

				int? idSucursalReceptora = null;
				// Administrators pass a null branch, while other users take DS.SucursalActual from
				// session. A missing value makes the unboxing cast throw, and the outer catch
				// turns that into a JSON reply.
				if (usuario.Tipo != TipoUsuario.Administrador) {
					// Todo usuario que no es administrador está asociado a una sucursal
					idSucursalReceptora = (int)base.HttpContext.Session["DS.SucursalActual"];
				}
					
				var xmlSobreRecibido = SobreRecibido.ValidarSobreRecibido(idSucursalReceptora, fileName, cfeXmlOTexto);

				return this.Json(new { error = true, mje = xmlSobreRecibido }, JsonRequestBehavior.AllowGet);

			}
			catch (Exception exg)
			{
				var mje = "Error al preparar la operación";
				Logger.Instance.Log(LogType.Error, mje, exg);
				return this.Json(new { error = false, mje = exg.Message }, JsonRequestBehavior.AllowGet);
			}
		}
        
        /// <summary>
        /// Text-field counterpart of ProcesarXmlCFERecibido; the same branch rule applies to
        /// non-administrators.
        /// </summary>
        [Authorize]
		[HttpPost]
		public ActionResult ProcesarXmlTextoCFERecibido(string xmlTexto)
		{
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, string.Format("Acceso: PruebaXml.ProcesarXmlTextoCFERecibido. Usuario: {0}", usuario.Login));
			try
			{
				int? idSucursalReceptora = null;
				if (usuario.Tipo != TipoUsuario.Administrador) {
					// Todo usuario que no es administrador está asociado a una sucursal
					idSucursalReceptora = (int)base.HttpContext.Session["DS.SucursalActual"];
				}

				// por problemas de encoding ahora convertimos &lt; y &gt; en < y >
				xmlTexto = xmlTexto.Replace("&lt;", "<").Replace("&gt;", ">");

				// With no upload there is no file name, so a fixed name is passed to the validator
				// instead.
				var xmlSobreRecibido = SobreRecibido.ValidarSobreRecibido(idSucursalReceptora, "SobreRecibido_20160609_02_0.xml", xmlTexto);

				return this.Json(new { error = true, mje = xmlSobreRecibido }, JsonRequestBehavior.AllowGet);

			}
			catch (Exception exg)
			{
				// As in the other actions, the log gets the generic message and the exception text
				// goes to the client.
				var mje = "Error al preparar la operación";
				Logger.Instance.Log(LogType.Error, mje, exg);
				return this.Json(new { error = false, mje = exg.Message }, JsonRequestBehavior.AllowGet);
			}
		}
    }
}
