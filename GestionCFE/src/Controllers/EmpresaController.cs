/*
 * Web API actions for a single company. They check whether a RUT is already registered, call
 * ConsultarRutDgi with the company's certificate and map the XML reply into an Empresa or a start
 * date, manage logo and printed-representation templates through PrintingServiceClient, and read
 * or save the user security policy. Most actions read the session "Usuario" for logging and call
 * Autorizador.autorizarEmpresa before they load or change company data. Logo upload is a two-step
 * flow: an earlier request must leave a string in session "Imagen", and ImportLogo consumes and
 * then clears it.
 */
using System;
using System.Linq;
using GestionCFE.Models;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using System.Web.Http;
using Cylarix.GestionUcfe.Logging;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Formatting;
using System.Xml.Linq;
using System.Configuration;
using RenlaNor.Client.Common;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    [GestionCFE.Utils.SessionExpireFilter]
    [GestionCFE.Utils.ExceptionHandling]
    public partial class EmpresaController : ApiController
    {
        private const int DIAS_ANTES_VENCE_CERT = 5;
        private const int MESES_ANTES_VENCE_CERT = 2;
        private const int DIAS_ANTES_VENCE_PASS = 6;        
       
        /// <summary>
        /// Read from the msgr app setting each time a controller instance is created; it is null
        /// when the key is absent.
        /// </summary>
        private string msgr = ConfigurationManager.AppSettings["msgr"];

        /// <summary>
        /// Fallback that ObtenerLogoColorReportes uses for both the main color and the letter color
        /// when the printing service returns null for either.
        /// </summary>
        private const string coloRepliacionPorDefecto = "DarkBlue";

        public EmpresaController()
        {
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        public string RutEmpresaDisponible(String rut)
        {
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.RutEmpresaDisponible(rut: {0}) iniciado por '{1}'", rut, user.Login));
            // When the session holds a "ClienteId", the lookup goes through
            // EmpresaPorInstalacionUcfe; otherwise it uses Empresa. Both results are cast to
            // EntityBase so the conditional has a single type.
            var e = System.Web.HttpContext.Current.Session["ClienteId"] != null? (EntityBase) EmpresaPorInstalacionUcfe.GetByRut(rut) : (EntityBase)Empresa.Get(rut);
            // Returns the text "true" when a company with this RUT is found, and "false"
            // otherwise.
            if(e != null)
                return "true";
            return "false";
        }      

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.Empresas)]
        [HttpGet]
        public Tuple<Empresa, string> ConsultaRutDGI(String rut, String passCertificado, String uriCertificado)
        {
            // Every branch returns this same instance, so on failure or when there is no
            // certificate the caller gets an empty Empresa plus a message. A success carries an
            // empty message.
            Empresa e = new Empresa();
            if (uriCertificado != null)
            {
                try
                {
                    var informe = BelreVex.Cfe.Common.Entities.Empresa.ConsultarRutDgi(uriCertificado, passCertificado, rut, null, false);
                    // A null reply gives the same shape as a success, an empty Empresa with an
                    // empty message, so the caller cannot tell the two apart.
                    if (informe != null)
                    {
                        var docDgi = XDocument.Parse(informe);
                        XNamespace ns = docDgi.Root.GetDefaultNamespace();

                        var docRoot = docDgi.Root;
                        // Element(...) returns null for a missing element, so reading .Value
                        // throws. The catch below turns that into the returned message.
                        e.Rut = docRoot.Element(ns + "rutEmpresa").Value;
                        e.RazonSocial = docRoot.Element(ns + "razonSocialEFactura").Value;
                        e.NombreFantasia = docRoot.Element(ns + "nombreFantasia").Value;
                        // From here docRoot points at domFiscal, so the address lookups and the
                        // domElectronicos loop below are all relative to that element.
                        docRoot = docRoot.Element(ns + "domCalles").Element(ns + "domFiscal");
                        // int.Parse throws on non-numeric text, which ends up as the returned
                        // message.
                        e.CodigoCasaDgiPorDefecto = int.Parse(docRoot.Element(ns + "codigoCasa").Value);
                        // The literal text "null" in sufijoPuerta is treated as no suffix. For
                        // example, street "Calle A", door "1234" and suffix "null" give "Calle A
                        // 1234", while suffix "B" gives "Calle A 1234 B".
                        e.DomicilioFiscal = docRoot.Element(ns + "nombreCalle").Value + ' ' + docRoot.Element(ns + "codigoPuerta").Value + (docRoot.Element(ns + "sufijoPuerta").Value != "null" ? " " + docRoot.Element(ns + "sufijoPuerta").Value : "");
                        e.DomicilioConstituido = e.DomicilioFiscal;
                        foreach (XElement elem in docRoot.Element(ns + "domElectronicos").Elements(ns + "domElectronico"))
                        {
                            if (elem.Element(ns + "tipoDomicilio") != null && elem.Element(ns + "tipoDomicilio").Value.Contains("TELEFONO"))
                            {
                                // The first two phone entries fill Telefono1 and Telefono2; any
                                // further phone entries are ignored.
                                if (e.Telefono1 == null)
                                    e.Telefono1 = elem.Element(ns + "valorDomicilio").Value;
                                else if (e.Telefono2 == null)
                                    e.Telefono2 = elem.Element(ns + "valorDomicilio").Value;
                            }

                            if (elem.Element(ns + "tipoDomicilio") != null && elem.Element(ns + "tipoDomicilio").Value.Contains("CORREO"))
                            {
                                // Each CORREO entry overwrites Email, so the last one in the list
                                // wins.
                                e.Email = elem.Element(ns + "valorDomicilio").Value;
                            }
                        }
                        return new Tuple<Empresa, string>(e, "");
                    }
                    else return new Tuple<Empresa, string>(e, "");
                }
                catch (Exception ex)
                {
                    return new Tuple<Empresa, string>(e, ex.Message);
                }
            }
            else
            {
                return new Tuple<Empresa, string>(e, "Empresa no posee certificado asociado, verifique el rut ingresado");
            }
        }

        [HttpGet]
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        public string ConsultaFechaInicioActividad()
        {
            try
            {
                // If "EmpresaId" is missing from the session, this cast throws. The catch logs the
                // error and returns null.
                int id = (int)System.Web.HttpContext.Current.Session["EmpresaId"];
                var empresa = Empresa.Get(id);

                if (String.IsNullOrWhiteSpace(empresa.UriCertificado))
                {
                    Logger.Instance.Log(LogType.Info, "No se encontro certificado.");
                    return null;
                }
                // The company's own Rut is passed in both RUT arguments, and true as the last
                // flag, unlike the call in ConsultaRutDgi.
                var informe = BelreVex.Cfe.Common.Entities.Empresa.ConsultarRutDgi(empresa.UriCertificado, empresa.ClaveCertificado, empresa.Rut, empresa.Rut, true);
                if (informe == null)
                {
                    Logger.Instance.Log(LogType.Info, "Informe vacío.");
                    return null;
                }
                // Replies starting with these tags are error payloads rather than a registry
                // document. They are logged and the method returns null instead of trying to parse
                // them.
                if (informe.StartsWith("<Error") || informe.StartsWith("<InOut"))
                {
                    Logger.Instance.Log(LogType.Info, informe);
                    return null;
                }
                // A reply starting with <rutEmpresa> is likewise only logged and yields null, with
                // no attempt to read a date from it.
                if (informe.StartsWith("<rutEmpresa>"))
                {
                    Logger.Instance.Log(LogType.Info, informe);
                    return null;
                }
                var docDgi = XDocument.Parse(informe);
                XNamespace ns = docDgi.Root.GetDefaultNamespace();

                var docRoot = docDgi.Root;
                // Returns the element's raw text without parsing it as a date; if the element is
                // missing, the exception is caught and null is returned.
                return docRoot.Element(ns + "fechaInicioActividades").Value;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, String.Format("Ocurrió un error al obtener la fecha de inicio de actividades."), ex);
                return null;
            }
        }        

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpPost]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.Empresas)]
        public string GuardarLogo(int id)
        {
            try
            {
                // ImportLogo returns "" on success, so an empty string here means success and any
                // other text is the error message.
                return ImportLogo(id);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }        

        public static string ImportLogo(int id)
        {
            try
            {
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.ImportLogo(Id: {0}) iniciado por '{1}'", id, user.Login));
                Autorizador.autorizarEmpresa(id);
                var emp = Empresa.Get(id);
                // "Imagen" must already have been put in the session by an earlier upload.
                // Clearing it after saving means a repeated call without a new upload fails.
                if (System.Web.HttpContext.Current.Session["Imagen"] != null)
                {
                    PrintingServiceClient printingClient = new PrintingServiceClient(emp.Id);
                    printingClient.GuardarLogo((string)System.Web.HttpContext.Current.Session["Imagen"], emp.Rut);
                    System.Web.HttpContext.Current.Session["Imagen"] = null;
                }
                else
                {
                    // Thrown inside the try, so the catch below logs it and replaces it with the
                    // generic message.
                    throw new Exception("Problema al subir el archivo, posiblemente exceda el tamaño máximo de subida");
                }
                return "";
            }
            catch (Exception e)
            {
                var error = "Error al guardar el logo.";
                Logger.Instance.Log(LogType.Error, error, e);
                // The original exception is only logged; the caller sees just the generic text.
                throw new Exception(error);
            }
        }

        public static string EliminarLogo(int id)
        {
            try
            {
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.EliminarLogo(Id: {0}) iniciado por '{1}'", id, user.Login));
                Autorizador.autorizarEmpresa(id);
                // Same authorize-then-load sequence as ImportLogo. Failures are logged and
                // rethrown as a generic message.
                var emp = Empresa.Get(id);
                PrintingServiceClient printingClient = new PrintingServiceClient(emp.Id);
                printingClient.EliminarLogo(emp.Rut);
                return "";
            }
            catch (Exception e)
            {
                var error = "Error al eliminar el logo.";
                Logger.Instance.Log(LogType.Error, error, e);
                throw new Exception(error);
            }
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.Empresas)]
        [HttpGet]
        public string DeleteTemplateRepImpresa(string nombreReporte, string rutEmpresa)
        {
            try
            {
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.DeleteTemplateRepImpresa(nombreReporte:{0}, rutEmpresa:{1}) iniciado por '{2}' de '{3}'", nombreReporte, user.NombreFantasiaEmpresa, user.Login, rutEmpresa));
                // The company is found by RUT first so that authorization can be checked by its
                // Id. An unknown RUT makes empresa null, which throws and is reported through the
                // catch.
                Empresa empresa = Empresa.Get(rutEmpresa);
                Autorizador.autorizarEmpresa(empresa.Id);

                // Only UsuarioClienteAdministracion users may delete. Others get an "Error: "
                // string instead of an exception.
                if (user.Tipo != TipoUsuario.UsuarioClienteAdministracion)
                {
                    var error = "No tiene autorización para eliminar la representación impresa del cliente";
                    Logger.Instance.Log(LogType.Error, "No tiene autorización para eliminar la representación impresa del cliente");
                    return "Error: " + error;
                }

                var printingClient = new PrintingServiceClient(empresa.Id);
                printingClient.EliminarRepresentacionImpresa(rutEmpresa, nombreReporte);
                // The list is read again after the deletion, so the "OK" response carries the
                // remaining customized representations, appended directly after "OK".
                var representaciones = printingClient.RepresentacionesPersonalizadas(rutEmpresa);
                var bitacora = new BitacoraUsuario
                {
                    Comentario = "Se eliminó la personalización de representación impresa \"" + nombreReporte + "\" a la empresa " +
                                 empresa.NombreFantasia + ".",
                    FechaEntrada = DateTime.Now,
                    RutEmpresa = rutEmpresa,
                    TipoEntrada = BitacoraUsuarioTiposEntrada.EliminarRepresentacionImpreso,
                    TipoUsuario = user.Tipo,
                    Usuario = user.Login
                };
                // The audit entry is written only after the deletion call has returned without
                // throwing.
                bitacora.Insert();
                return "OK" + representaciones;
            }
            catch (Exception e)
            {
                var mensajeError = "Error al eliminar reportes.";
                Logger.Instance.Log(LogType.Error, mensajeError, e);
                // Callers detect failure by the "Error: " prefix, which is used both here and in
                // the authorization branch.
                return "Error: " + mensajeError;
            }
        }
        
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        [System.Web.Http.Authorize]
        public string ObtenerLogoColorReportes(int id)
        {
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.ObtenerLogoColorReportes(id:{0}) iniciado por '{1}'", id, user.Login));
            Autorizador.autorizarEmpresa(id);
            var emp = Empresa.Get(id);
            var printinCli = new PrintingServiceClient(emp.Id);
            var logo = printinCli.ObtenerLogo(emp.Rut);
            var color = printinCli.ObtenerColor(emp.Rut);
            var repre = printinCli.RepresentacionesPersonalizadas(emp.Rut);
            var colorLetra = printinCli.ObtenerColorLetra(emp.Rut);
            // The reply is four fields joined by "|": color, representations, logo data URI,
            // letter color. For example, color null, representations "R1", logo "xyz" and letter
            // color "White" give "DarkBlue|R1|data:image/jpeg;base64,xyz|White".
            string resp = color ?? EmpresaController.coloRepliacionPorDefecto;
            resp += "|";
            resp = resp + (repre ?? "");
            resp += "|";
            // The logo text is wrapped as a JPEG data URI; a missing logo leaves the third field
            // empty.
            resp += logo == null ? "" : String.Format("data:image/jpeg;base64,{0}", logo);
            resp += "|";
            resp = resp + (colorLetra ?? EmpresaController.coloRepliacionPorDefecto);
            return resp;
        }

        [HttpGet]
        [System.Web.Http.Authorize]
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        public WrapperRangosReportes ObtenerReportesYRangos(int id)
        {
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.ObtenerLogoColorReportes(id:{0}) iniciado por '{1}'", id, user.Login));
            Autorizador.autorizarEmpresa(id);
            var emp = Empresa.Get(id);
            var printinCli = new PrintingServiceClient(emp.Id);
            var repre = printinCli.RepresentacionesPersonalizadas(emp.Rut);
            // The representations become "" when null, and the CAE ranges are copied unchanged
            // from the stored company.
            WrapperRangosReportes obj = new WrapperRangosReportes
            {
                Reportes = repre ?? "",
                RangoCae101 = emp.RangoCae101,
                RangoCae111 = emp.RangoCae111,
                RangoCae181 = emp.RangoCae181,
                RangoCae182 = emp.RangoCae182,
                RangoCae121 = emp.RangoCae121,
                RangoCae124 = emp.RangoCae124,
                RangoCae131 = emp.RangoCae131,
                RangoCae141 = emp.RangoCae141,
                RangoCae151 = emp.RangoCae151
            };
            return obj;
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.Empresas)]
        public PoliticaSeguridadUsuario GetPoliticaSeguridad(string entidad)
        {
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.GetPoliticaSeguridad(entidad: {0}) iniciado por '{1}'", entidad, user.Login));
            // entidad is parsed as an int, so non-numeric input throws FormatException before
            // authorization runs.
            Autorizador.autorizarEmpresa(int.Parse(entidad));
            Empresa empresa = Empresa.Get(int.Parse(entidad));
            // A company with no linked policy gets a new object marked SinPolitica instead of
            // null.
            if (empresa.IdPoliticaSeguridadUsuario != null)
                return PoliticaSeguridadUsuario.Get(empresa.IdPoliticaSeguridadUsuario.Value);
            return new PoliticaSeguridadUsuario() { OrigenPoliticaSeguridadUsuario = OrigenPoliticaSeguridadUsuario.SinPolitica };
        }

        [HttpGet]
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.Empresas)]
        public PoliticaSeguridadUsuario ImportPoliticaSeguridad(string entidad)
        {
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.ImportPoliticaSeguridad(entidad: {0}) iniciado por '{1}'", entidad, user.Login));
            Autorizador.autorizarEmpresa(int.Parse(entidad));
            // entidad is used only for the authorization check. The system-wide policy is returned
            // and nothing is stored for the company.
            return ServiciosUcfe.ObtenerPoliticaSeguridadUsuarioSistema();
            
        }

        [HttpPost]
        [GestionCFE.Utils.AuthorizeApi(feature = Features.Empresas)]
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        public String SavePoliticaSeguridad(PoliticaSeguridadUsuarioVM politica)
        {
            try
            {
                Usuario user = (Usuario)System.Web.HttpContext.Current.Session["Usuario"];
                Logger.Instance.Log(LogType.Info, String.Format("EmpresaController.SavePoliticaSeguridad(politica: {0}) iniciado por '{1}'", politica.Entidad, user.Login));
                Autorizador.autorizarEmpresa(int.Parse(politica.Entidad));
                Empresa empresa = Empresa.Get(int.Parse(politica.Entidad));
                // Persisting the policy is left to the Empresa entity. The method returns "" on
                // success and the raw exception message on failure, unlike the logo methods, which
                // hide it behind a generic text.
                empresa.ActualizarPoliticaSeguridadUsuario(politica.Politica);
                return "";
            }
            catch (Exception ex)
            {
                var error = "Error al guardar la política de seguridad.";
                Logger.Instance.Log(LogType.Error, error, ex);
                return ex.Message;
            }
           
        }
        
        
    }

}
