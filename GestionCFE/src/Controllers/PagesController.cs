/*
 * Upload endpoints for a web app, each returning JSON with a valor success flag and a porciones
 * payload. Each action takes one file from the request: the first multipart file if there is one,
 * otherwise the raw request body, with the name taken from the qqfile parameter where a name is
 * needed. The whole stream goes into a byte array, is decoded where needed, and is passed to a
 * domain service; the result becomes the JSON reply. Every action reads the session "Usuario" for
 * its log line, the logo actions leave base64 images in session for later requests, and two
 * actions share ProcesarListasPruebas.
 */
using log4net;
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using BelreVex.Cfe.Common;
using System.ServiceModel;
using BelreVex.Cfe.Common.Services.Wcf;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using BelreVex.Cfe.Common.Homologacion;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    [OutputCache(Duration=1)]
    public partial class PagesController : Controller
    {
        /// <summary>
        /// Holds no state; each action works only from the request and the session.
        /// </summary>
        public PagesController()
		  {
		  }

		  // Metodo que sube el certificado digital al servidor y lo guarda en el direcotrio de los certificados.
		  // Devuelve el resultado si se guardo o no el certificado
		  // La entrada del metodo es un archivo con el certificado.

      [AuthorizeUser(feature = Features.Empresas)]
      [HttpPost]
		  public ActionResult UploadCertificate(string password, string rutEmpresa, string contenedor, bool esContenedor) {
        // Assigned only on success, as the certificate's Cn, Sn and expiry joined by " ### ",
        // which the client splits into its parts.
        string cnSn;
	      try {
          // When the RUT matches a stored company, the caller must be authorized for it before
          // importing. A RUT with no match skips this check and the raw RUT still goes to the
          // import.
          var e = Empresa.Get(rutEmpresa);
          if (e != null) {
            Autorizador.autorizarEmpresa(e.Id);
          }
          // Cast without a null check, so a missing session user throws here and the catch below
          // turns that into valor false.
          var usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se cargó certificado para la empresa: {0}, por el usuario {1}", rutEmpresa, usuario.Login));
          Stream stream;
          string fileName;
          // A multipart post carries the file in Request.Files; otherwise the body is the file and
          // its name arrives as the qqfile parameter.
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
            fileName = file.FileName;
          }
          else
          {
            stream = Request.InputStream;
            fileName = Request.Params["qqfile"];
          }

          // The buffer is sized from stream.Length, so the stream must report its length; the
          // bytes are read with a single Read call.
          byte[] certBytes = new byte[stream.Length];
          stream.Read(certBytes, 0, certBytes.Length);
          InfoCertificado infCertificado;
          // esContenedor chooses the target: the container named by contenedor, or
          // ImportarCertificadoEnWks, which takes no container.
          if (esContenedor)
          {
            infCertificado = ServiciosUcfe.ImportarCertificadoEnContenedorCylarix(contenedor, certBytes, fileName, password, rutEmpresa);
          }
          else {
            infCertificado = ServiciosUcfe.ImportarCertificadoEnWks(certBytes, fileName, password, rutEmpresa);
          }
          // ValidTo is nullable and read through .Value; the expiry is written as day/month/year
          // followed by 24-hour hour:minute.
          cnSn = infCertificado.Cn + " ### " + infCertificado.Sn + " ### " + infCertificado.ValidTo.Value.ToString("dd/MM/yyyy HH:mm");
          return Json(new { valor = true, porciones = cnSn });
	      }
	      catch (Exception e) {
          // Every exception type is caught here, so the client always gets JSON, with the
          // exception's message as porciones.
          var msg = "Se produjo un error al subir el certificado";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, e);
          return Json(new { valor = false, porciones = e.Message });
        }
		  }

      /// <summary>
      /// Same logo preview flow as LogoImport, but it needs only an authenticated user, not the
      /// Empresas feature.
      /// </summary>
      [Authorize]
      [HttpPost]
      public ActionResult GuardarLogoBarra()
      {
        try
        {
          var usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se cargó logo para la empresa: {0}, por el usuario {1}", usuario.NombreFantasiaEmpresa, usuario.Login));

          Stream stream = Request.InputStream;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
          } else
          {
            stream = Request.InputStream;
          }

          byte[] logoBytes = new byte[stream.Length];
          int status = stream.Read(logoBytes, 0, logoBytes.Length);
          // The bytes become a base64 PNG data URI inside a bordered div, 150 pixels high, which
          // the client can insert as a preview.
          string resultado = string.Format("<div style='border-style: solid; border-width: 3px;'><img src=\"data:image/png;base64, {0}\" height=\"150\"/></div>", Convert.ToBase64String(logoBytes));
          // The base64 text stays in session under LogoSerialization for a later request to use;
          // each new upload replaces it.
          System.Web.HttpContext.Current.Session["LogoSerialization"] = Convert.ToBase64String(logoBytes);

          return Json(new { valor = true, porciones = resultado });
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al subir archivo";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }

      /// <summary>
      /// The upload is decoded as UTF-8 and the whole text goes to ProcesarArchivoEmisoresDgi; the
      /// success text is fixed.
      /// </summary>
      [AuthorizeUser(feature = Features.EmisoresReceptores)]
      [HttpPost]
      public ActionResult UploadListEmisorReceptor(string qqfile)
      {
        try
        {
          var usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se cargó lista de Emisor/Receptor, por el usuario {0}", usuario.Login));

          Stream stream = Request.InputStream;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
          }
          else
          {
            stream = Request.InputStream;
          }

          byte[] codigosBytes = new byte[stream.Length];
          int status = stream.Read(codigosBytes, 0, codigosBytes.Length);
          string resultado = Encoding.UTF8.GetString(codigosBytes);

          BelreVex.Cfe.Common.Entities.EmisorReceptor.ProcesarArchivoEmisoresDgi(resultado);

          return Json(new { valor = true, porciones = "Se actualizaron los códigos ciudades" });
        }
        catch (Exception ex)
        {
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, ex.Message, ex);
          return Json(new { valor = false, porciones = "Ocurrió un problema al procesar el archivo: " + ex.Message });
        }
      }

      /// <summary>
      /// Reads an uploaded envelope file, UTF-8 decoded, and hands its name and content to
      /// SobreRecibido.ProcesarSobreRecibido.
      /// </summary>
      [AuthorizeUser(feature = Features.SobresRecibidos)]
      [HttpPost]
      public ActionResult ProcSobreRecibodo(string qqfile)
      {
        try
        {
          var usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se recibió archivo de sobre por el usuario {0}", usuario.Login));

          Stream stream = Request.InputStream;
          string fileNameStr;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
            fileNameStr = file.FileName;
          }
          else
          {
            stream = Request.InputStream;
            fileNameStr = Request.Params["qqfile"];
          }

          byte[] contentBytes = new byte[stream.Length];
          int status = stream.Read(contentBytes, 0, contentBytes.Length);
          string contenido = Encoding.UTF8.GetString(contentBytes);

          // The company comes from session EmpresaId, not from the request; the unboxing cast
          // needs that key to hold an int.
          var resultado = SobreRecibido.ProcesarSobreRecibido(Empresa.Get((int)(base.Session["EmpresaId"])), fileNameStr, contenido);
          // On success the reply carries the envelope date in short-date format plus its Id and
          // RucEmisor so the client can open it; otherwise the service's Mensaje is returned.
          if (resultado.ProcesamientoExitoso)
          {
            return Json(new { valor = true, porciones = string.Format("Se leyó correctamente el sobre {0:d}", resultado.SobreRecibido.FechaHoraSobre), id = resultado.SobreRecibido.Id, ruc = resultado.SobreRecibido.RucEmisor });
          } else
          {
            return Json(new { valor = false, porciones = resultado.Mensaje});
          }
          
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al subir archivo";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }

      /// <summary>
      /// Test-list files are decoded as ISO-8859-1, one character per byte, unlike the UTF-8 used
      /// by the other text uploads.
      /// </summary>
      [Authorize]
      [HttpPost]
      public ActionResult ProcArchivoPostulacion(string qqfile)
      {
        try
        {
          var usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se cargó archivo con ListasPruebas por el usuario {0}", usuario.Login));

          Stream stream = Request.InputStream;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
          }
          else
          {
            stream = Request.InputStream;
          }

          byte[] casosBytes = new byte[stream.Length];
          stream.Read(casosBytes, 0, casosBytes.Length);
          // With ISO-8859-1 each byte maps to exactly one character, so an accented byte in a
          // Latin-1 file keeps its letter.
          string resultadoTxt = Encoding.GetEncoding("iso-8859-1").GetString(casosBytes);
          return this.ProcesarListasPruebas(resultadoTxt);
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al procesar el texto con listas";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }

      /// <summary>
      /// Shared by the file and text paths. The text is parsed into five lists, and the format
      /// counts as wrong only when all five are null. If any one is present, all five are returned,
      /// and absent ones serialize as null.
      /// </summary>
      private ActionResult ProcesarListasPruebas(string casos)
      {
        var lp = GeneradorCasosTest.ParsearDatosPruebas(casos);
        if (lp.Articulos == null && lp.Cedulas == null
          && lp.Ruts == null && lp.Retenciones == null
          && lp.ReceptoresExt == null)
        {
          return Json(new { valor = false, porciones = "El archivo de casos no tiene el formato adecuado" });
        }
        return Json(new
        {
          valor = true,
          articulos = lp.Articulos,
          ruts = lp.Ruts,
          cedulas = lp.Cedulas,
          receptores = lp.ReceptoresExt,
          retenciones = lp.Retenciones
        });
      }

      /// <summary>
      /// Same parsing as ProcArchivoPostulacion, but the text is posted directly instead of as a
      /// file.
      /// </summary>
      [Authorize]
      [HttpPost]
      public ActionResult ProcesarTextoListas(string texto)
      {
        try
        {
          var usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se cargó listas de texto por el usuario {0}", usuario.Login));

          return this.ProcesarListasPruebas(texto);
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al procesar el texto con listas";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }

      /// <summary>
      /// Parses an uploaded CAE from UTF-8 text without storing it. It returns the view model, the
      /// raw text as archivo so a later request can send it back, and the company's branches.
      /// </summary>
      [AuthorizeUser(feature = Features.CAEs)]
      [HttpPost]
      public ActionResult CAEImport()
      {
        try
        {
          Usuario usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("La empresa {0} Se cargó CAE por el usuario {1}", usuario.NombreFantasiaEmpresa, usuario.Login));

          Stream stream = Request.InputStream;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
          }
          else
          {
            stream = Request.InputStream;
          }

          byte[] caeBytes = new byte[stream.Length];
          int status = stream.Read(caeBytes, 0, caeBytes.Length);
          string cae = Encoding.UTF8.GetString(caeBytes);

          var entC = Cae.Get(cae);

          CaeVM dCAE = new CaeVM(entC);
          // EntregadoHasta is preset to the start of the range; for a range starting at 1,
          // EntregadoHasta becomes 1.
          dCAE.EntregadoHasta = dCAE.NumeroDesde;
          // Branches are looked up by the company id carried inside the CAE, not by the session
          // company.
          var sucursales = Sucursal.GetByEmpresa((int?)dCAE.IdEmpresa, null);
          return Json(new { valor = true, cae = dCAE, archivo = cae, sucursales });
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al subir archivo";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }

      /// <summary>
      /// Compares an uploaded file against emitted CFEs and returns the number of matches as
      /// nroMatching.
      /// </summary>
      [AuthorizeUser(feature = Features.ConciliacionEmitidos)]
      [HttpPost]
      public ActionResult ConciliarEmitidos()
      {
        try
        {
          Usuario usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("La empresa {0} hizo conciliación por el usuario {1}", usuario.NombreFantasiaEmpresa, usuario.Login));

          Stream stream = Request.InputStream;
          // Stays empty for a raw-body upload, because only multipart files carry a name here.
          var filename = "";
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
            filename = file.FileName;
          }
          else
          {
            stream = Request.InputStream;
          }

          byte[] fileBytes = new byte[stream.Length];
          int status = stream.Read(fileBytes, 0, fileBytes.Length);
          string fileContent = Encoding.UTF8.GetString(fileBytes);

          // Uses the filter that the emitted-CFE list last stored in session; the cast gives null
          // if it was never set.
          var filter = (CfeEmitidoFilter)HttpContext.Session["CfeEmitidosFilter"];
          int nroMatching =  ConciliacionCfe.ConciliarCfe(filter, fileContent, filename);
          return Json(new { valor = true, nroMatching });
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al conciliar el archivo con los CFE emitidos";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }


      /// <summary>
      /// Requires the Empresas feature and writes to the same LogoSerialization key as
      /// GuardarLogoBarra, so whichever upload ran last is the one kept in session.
      /// </summary>
      [AuthorizeUser(feature = Features.Empresas)]
      [HttpPost]
      public ActionResult LogoImport()
      {
        try
        {
          Usuario usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("Se cargó logo para la empresa: {0}, por el usuario {1}", usuario.NombreFantasiaEmpresa, usuario.Login));

          Stream stream = Request.InputStream;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
          }
          else
          {
            stream = Request.InputStream;
          }

          byte[] logoBytes = new byte[stream.Length];
          stream.Read(logoBytes, 0, logoBytes.Length);
          string resultado = string.Format("<div style='border-style: solid; border-width: 3px;'><img src=\"data:image/png;base64, {0}\" height=\"150\"/></div>", Convert.ToBase64String(logoBytes));
          System.Web.HttpContext.Current.Session["LogoSerialization"] = Convert.ToBase64String(logoBytes);

          return Json(new { valor = true, porciones = resultado });
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al subir archivo";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }

      /// <summary>
      /// Branch logo flow; it needs the Sucursales feature and keeps its image under a separate
      /// session key.
      /// </summary>
      [AuthorizeUser(feature = Features.Sucursales)]
      [HttpPost]
      public ActionResult LogoSucursalImport()
      {
        try
        {
          Usuario usuario = (Usuario)HttpContext.Session["Usuario"];
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Info, String.Format("La empresa {0} Se cargó CAE por el usuario {1}", usuario.NombreFantasiaEmpresa, usuario.Login));

          Stream stream = Request.InputStream;
          if (Request.Files.Count > 0)
          {
            var file = Request.Files[0];
            stream = file.InputStream;
          }
          else
          {
            stream = Request.InputStream;
          }

          byte[] logoBytes = new byte[stream.Length];
          stream.Read(logoBytes, 0, logoBytes.Length);
          string resultado = string.Format("<div style='border-style: solid; border-width: 3px;'><img src=\"data:image/png;base64, {0}\" height=\"150\"/></div>", Convert.ToBase64String(logoBytes));
          // The key is spelled LogoSurcursalSerialization, and any reader must use that exact
          // spelling; keeping it apart from LogoSerialization stops a branch logo from replacing
          // the company logo.
          System.Web.HttpContext.Current.Session["LogoSurcursalSerialization"] = Convert.ToBase64String(logoBytes);

          return Json(new { valor = true, porciones = resultado });
        }
        catch (FaultException<ApplicationFault> ex)
        {
          var msg = "Se produjo un error al subir archivo";
          Cylarix.GestionUcfe.Logging.Logger.Instance.Log(LogType.Error, msg, ex);
          return Json(new { valor = false, porciones = ex.Message });
        }
      }
    }
}
