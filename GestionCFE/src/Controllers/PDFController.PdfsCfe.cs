/*
 * Builds PDF printed representations of issued and received CFE documents for the web dashboard.
 * Each action loads documents by id, calls Autorizador.autorizarEmpresa for the document's company
 * and passes report parameters to GenerarReporteImpresa. The issued-document list and single-id
 * actions choose print options from the company or branch and pick a format string through
 * ObtenerFormatoCorrespondiente. That string sets the ticket, cuenta-ajena and path-prefix
 * arguments. Single-document actions return the PDF as a file or as Base64 and set a title through
 * SetearTituloHeaderZip. The list actions zip several PDFs into Session["archivoPDF"] and return
 * "success" or "fail".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using GestionCFE.Utils;
using log4net;
using Trx;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Mvc;
using System.Web;

namespace GestionCFE.Controllers {
    public partial class PDFController : Controller {

        //Obtiene CFE por id de ultimo cfe emitido por nro de caja
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(features = new[] { Features.DashboardReportesCfesFacturaEmitida, Features.DashboardReportesCfesTicketEmitida })]
        public object GetPdfUltimoCFEEmitido(int id, string paramCliente, string __RequestVerificationToken) {
            // This runs before the try, so an exception while reading the session user or logging
            // is not turned into a response by GetErrorCode.
            Usuario usuario = (Usuario)HttpContext.Session[SessionKeys.Usuario];
            Logger.Instance.Log(LogType.Info,
                                string.Format("Called GetPdfUltimoCFEEmitido: id:{0}, paramCliente:{1}, login:{2}.", id,
                                              paramCliente, usuario.Login));

            try {
                // obtengo el xml y lo transformo en pdf
                CfeEmitido cfeemitido = CfeEmitido.Get(id);
                // The company check runs before any report data is read; if it throws, the catch
                // returns GetErrorCode's result instead of a PDF.
                Autorizador.autorizarEmpresa(cfeemitido.IdEmpresa);

                var parametros = new ParametrosBaseGenRepImpresa();
                parametros.Xml = cfeemitido.Xml;
                // An empty adenda is passed as null rather than as an empty string.
                parametros.Adenda = !string.IsNullOrEmpty(cfeemitido.Adenda) ? cfeemitido.Adenda : null;
                // IdCaja.Value throws when the document has no cash register; that exception also
                // ends in GetErrorCode.
                parametros.CodigoComercio = Sucursal.Get(Caja.Get(cfeemitido.IdCaja.Value).IdSucursal).CodigoComercio;
                // paramCliente is a list of key=value pairs separated by ';'. For example,
                // "copias=2;moneda=UYU" adds two entries. A piece with no '=' makes
                // parametroValor[1] throw, and the catch handles it. Text after a second '=' in a
                // piece is dropped.
                if (paramCliente != null && paramCliente != "") {
                    parametros.Parametros = new NameValueCollection();
                    string[] parametrosDocumento = paramCliente.Split(';');
                    foreach (var p in parametrosDocumento) {
                        string[] parametroValor = p.Split('=');
                        // NameValueCollection.Add keeps repeated keys and joins their values
                        // instead of replacing them.
                        parametros.Parametros.Add(parametroValor[0], parametroValor[1]);
                    }
                }

                var empresa = Empresa.Get(cfeemitido.IdEmpresa);
                // Without print options on the company, the logo is not centered.
                parametros.LogoCentrado = empresa.OpcionesRepImpresa != null
                                              ? empresa.OpcionesRepImpresa.LogoCentrado
                                              : false;
                
                parametros.CodigoSeguridad = cfeemitido.CodigoSeguridad();
                parametros.UrlPublicacionCfeDgi = BelreVex.Cfe.Common.Entities.Parametros.Get().UrlPublicacionCfeDgi;
                parametros.ResolucionDgi = ObtenerResolucionDgi(empresa, (int)cfeemitido.TipoCfe);
                parametros.SitioPublicacion = empresa.SitioPublicacion;
                parametros.FormateoDecimales = empresa.FormateoDecimales;
                // An empty path and false ticket and cuenta-ajena flags are passed here, unlike
                // the other issued actions, which derive these from the format string.
                byte[] pdfEnBytes = GenerarReporteImpresa(cfeemitido.IdEmpresa, "", parametros, false, false);

                // Despite its name, rut holds the receiver's RznSocRecep, or an empty string when
                // the document has no receiver.
                string rut = cfeemitido.Receptor != null ? cfeemitido.Receptor.RznSocRecep : "";
                // A null Cobranza counts as false. With Cobranza true, an EFactura title starts
                // "EFactura-C".
                string cobranza = cfeemitido.Cobranza.GetValueOrDefault() ? "-C" : "";
                SetearTituloHeaderZip((cfeemitido.TipoCfe.ToString() + cobranza), cfeemitido.Serie,
                                    cfeemitido.Numero.ToString(), "", rut);

                return File(pdfEnBytes, "application/pdf");
            }
            catch (Exception ex) {
                // The return type is object so that either the File result or GetErrorCode's value
                // can be returned.
                return GetErrorCode(ex);
            }
        }

        //Obtiene varios CFE por id
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(feature = Features.DashboardReportesCfesFacturaEmitida)]
        public string GetPdfsCFEEmitidos(string listaId, string __RequestVerificationToken) {
            try {
                Usuario usuario = (Usuario)HttpContext.Session[SessionKeys.Usuario];
                Logger.Instance.Log(LogType.Info,
                                    string.Format("Called GetPdfsCFEEmitidos: listaId:{0}, login:{1}.", listaId, usuario.Login));

                // Ids are separated by '|'. For example, "12|15|" yields "12", "15" and an empty
                // piece that is skipped. A non-numeric piece makes int.Parse throw, and the action
                // returns "fail".
                string[] cfes = listaId.Split('|');

                // obtengo la lista de xml y los transformo en pdf 
                var listaPdfEnBytes = new List<byte[]>();
                // This list stays parallel to listaPdfEnBytes. Both are appended together, so
                // index i in the zip loop pairs each PDF with its document.
                var nombreArchPdf = new List<CfeEmitido>();
                CfeEmitido cfeemitido;
                Empresa empresaUsuario = null;

                // For non-administrators, the print options always come from the user's own
                // company, not from the document's company.
                if (usuario.Tipo != TipoUsuario.Administrador) {
                    empresaUsuario = Empresa.Get(usuario.RutEmpresa);
                }

                var sucursales = new Dictionary<int, Sucursal>();
                foreach (string idCfeEmitido in cfes) {
                    if (idCfeEmitido != "") {
                        cfeemitido = CfeEmitido.Get(int.Parse(idCfeEmitido));
                        Autorizador.autorizarEmpresa(cfeemitido.IdEmpresa);
                        // Types above 200 are skipped. Annulled documents are also skipped unless
                        // RechazadoPorDgi is true, and a null value counts as not rejected.
                        // Skipped ids add nothing to either list.
                        if ((int)cfeemitido.TipoCfe > 200 ||
                            (cfeemitido.Anulado && cfeemitido.RechazadoPorDgi != true)) {
                            continue;
                        }

                        // Administrators have no company of their own. The company of each
                        // printable document is then used for that document's print options.
                        if (empresaUsuario == null || usuario.Tipo == TipoUsuario.Administrador)
                            empresaUsuario = Empresa.Get(cfeemitido.IdEmpresa);

                        // Company options are the default. The branch of the document's cash
                        // register overrides them when it has its own options.
                        var opciones = empresaUsuario.OpcionesRepImpresa;
                        Sucursal sucursal = null;
                        if (cfeemitido.IdCaja.HasValue) {
                            // Branches are cached per cash-register id, so several documents from
                            // the same register load Caja and Sucursal once.
                            if (!sucursales.ContainsKey(cfeemitido.IdCaja.Value))
                                sucursales.Add(cfeemitido.IdCaja.Value,
                                               Sucursal.Get(Caja.Get(cfeemitido.IdCaja.Value).IdSucursal));
                            sucursal = sucursales[cfeemitido.IdCaja.Value];
                            if (sucursal.OpcionesRepImpresa != null)
                                opciones = sucursal.OpcionesRepImpresa;
                        }
                        string rutaCfeEmitido = "";
                        bool ticket = false;
                        bool ctaAj = false;
                        bool esCobranza = cfeemitido.Cobranza == true;
                        // The flags are found by case-insensitive substring tests on the format
                        // string. With a null or empty format, all three stay at their defaults.
                        var formato = ObtenerFormatoCorrespondiente(opciones, cfeemitido.TipoCfe, esCobranza);
                        if (!string.IsNullOrEmpty(formato)) {
                            ticket = formato.ToUpper().Contains("TICKET");
                            ctaAj = formato.ToUpper().Contains("CTAAJ");
                            // For the format "TICKET;PATHPREFIJO=plantillas", ticket is true and
                            // rutaCfeEmitido becomes "plantillas". The text after the first '=' of
                            // the matching piece is taken, and a piece with no '=' throws.
                            if (formato.ToUpper().Contains("PATHPREFIJO"))
                                rutaCfeEmitido = formato.Split(';').First(x => x.ToUpper().Contains("PATHPREFIJO")).Split('=')[1];
                        }

                        // The chosen company and branch are passed to ObtenerParametrosRepImpresa,
                        // so they affect the parameters as well as the format.
                        listaPdfEnBytes.Add(GenerarReporteImpresa(cfeemitido.IdEmpresa, rutaCfeEmitido, cfeemitido.ObtenerParametrosRepImpresa(empresaUsuario, sucursal), ctaAj, ticket));
                        nombreArchPdf.Add(cfeemitido);
                    }
                }

                string rut = "";

                // The stream is not disposed here because it is stored in the session for a later
                // request; Position is reset so it is read from the start.
                MemoryStream salida = new MemoryStream();
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile()) {
                    int i = 0;
                    foreach (var pdfEnBytes in listaPdfEnBytes) {
                        // Entry names are the receiver name plus " - ", then type, optional "-C",
                        // series and number. For example, receiver "Receptor SA", EFactura, series
                        // "A", number 15 gives "Receptor SA - EFacturaA15.pdf".
                        rut = (nombreArchPdf[i].Receptor != null) ? nombreArchPdf[i].Receptor.RznSocRecep + " - " : "";
                        // Only the receiver part is stripped of characters; the rest of the name
                        // is used as it is.
                        rut = removerCaracteresArchivo(rut);
                        string cobranza = nombreArchPdf[i].Cobranza.GetValueOrDefault() ? "-C" : "";

                        var c = zip.AddEntry(rut + nombreArchPdf[i].TipoCfe + cobranza + nombreArchPdf[i].Serie +
                                         nombreArchPdf[i].Numero + ".pdf", pdfEnBytes);
                        i++;
                    }
                    zip.Save(salida);

                    salida.Position = 0;
                    Session["archivoPDF"] = salida;

                    // If every id was skipped, an empty zip is still stored and "success" is
                    // returned.
                    return "success";
                }
            }
            catch (Exception ex) {
                // Any failure, including a failed authorization or parse, logs the error and
                // returns "fail" without updating the session.
                string mensaje = "Error al obtener los PDF";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                return "fail";
            }
        }
        
        //Obtiene CFE por id
        [ValidateAntiForgeryTokenPDF]
        [AuthorizeUser(features = new[] { Features.DashboardReportesCfesFacturaEmitida, Features.ConsultaExtensaFacturaEmitida })]
        public string GetPdfCFEEmitidoById(int id, string __RequestVerificationToken) {
            try {
                Usuario usuario = (Usuario)HttpContext.Session[SessionKeys.Usuario];
                Logger.Instance.Log(LogType.Info, string.Format("Called GetPdfCFEEmitidoById: id:{0}, login:{1}.", id, usuario.Login));

                CfeEmitido cfeemitido;
                Empresa empresaUsuario = null;

                if (usuario.Tipo != TipoUsuario.Administrador) {
                    empresaUsuario = Empresa.Get(usuario.RutEmpresa);
                }

                // Only one document is handled here, so the dictionary holds at most that
                // document's branch.
                var sucursales = new Dictionary<int, Sucursal>();
                cfeemitido = CfeEmitido.Get(id);
                Autorizador.autorizarEmpresa(cfeemitido.IdEmpresa);
                // A skipped type or annulled document returns null, while errors return "".
                // Callers can tell the two cases apart.
                if ((int)cfeemitido.TipoCfe > 200 ||
                    (cfeemitido.Anulado && cfeemitido.RechazadoPorDgi != true))
                    return null;

                // Administrators get the document's company here.
                if (empresaUsuario == null)
                    empresaUsuario = Empresa.Get(cfeemitido.IdEmpresa);

                var opciones = empresaUsuario.OpcionesRepImpresa;
                Sucursal sucursal = null;
                if (cfeemitido.IdCaja.HasValue) {
                    if (!sucursales.ContainsKey(cfeemitido.IdCaja.Value))
                        sucursales.Add(cfeemitido.IdCaja.Value, Sucursal.Get(Caja.Get(cfeemitido.IdCaja.Value).IdSucursal));
                    sucursal = sucursales[cfeemitido.IdCaja.Value];
                    if (sucursal.OpcionesRepImpresa != null)
                        opciones = sucursal.OpcionesRepImpresa;
                }
                string rutaCfeEmitido = "";
                bool ticket = false;
                bool ctaAj = false;
                bool esCobranza = cfeemitido.Cobranza == true;
                var formato = ObtenerFormatoCorrespondiente(opciones, cfeemitido.TipoCfe, esCobranza);
                if (!string.IsNullOrEmpty(formato)) {
                    ticket = formato.ToUpper().Contains("TICKET");
                    ctaAj = formato.ToUpper().Contains("CTAAJ");
                    if (formato.ToUpper().Contains("PATHPREFIJO"))
                        rutaCfeEmitido = formato.Split(';').First(x => x.ToUpper().Contains("PATHPREFIJO")).Split('=')[1];
                }
                try {
                    // ObtenerParametrosRepImpresa is called without company or branch, so those
                    // only affect format selection in this action.
                    var result = GenerarReporteImpresa(cfeemitido.IdEmpresa, rutaCfeEmitido, cfeemitido.ObtenerParametrosRepImpresa(), ctaAj, ticket);
                    string rut = cfeemitido.Receptor != null ? cfeemitido.Receptor.RznSocRecep : "";
                    string cobranza = esCobranza ? "-C" : "";
                    SetearTituloHeaderZip(cfeemitido.TipoCfe.ToString()+cobranza, cfeemitido.Serie,
                        cfeemitido.Numero.ToString(), "", rut);
                    // The PDF is returned as Base64 text, not as a file response.
                    return System.Convert.ToBase64String(result);
                }
                catch (Exception ex) {
                    // Errors from report generation are logged with their own message and give an
                    // empty string, the same as the outer catch.
                    Logger.Instance.Log(LogType.Error, ex.Message, ex);
                    return "";
                }
            } catch (Exception ex) {
                string mensaje = "Error al obtener los PDF";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                return "";
            }
        }

        /// <summary>
        /// Only the characters | \ / : " ' &lt; and &gt; are removed; others, such as '*' or '?',
        /// stay. For example, "A/B: C" becomes "AB C".
        /// </summary>
        private string removerCaracteresArchivo(string nombre) {
            nombre = nombre.Replace("|", "");
            nombre = nombre.Replace(@"\", "");
            nombre = nombre.Replace("/", "");
            nombre = nombre.Replace(":", "");
            nombre = nombre.Replace(@"""", "");
            nombre = nombre.Replace("'", "");
            nombre = nombre.Replace("<", "");
            nombre = nombre.Replace(">", "");

            return nombre;
        }

        private string ObtenerFormatoCorrespondiente(OpcionesRepresentacionImpresa opRepImpresa, CfeTypes tipoDeComprobante, bool esCobranza) {
            // Null options give a null format, so callers keep their default flags and an empty
            // path.
            if (opRepImpresa == null)
                return null;
            // Without PorCfe, one Formato applies to every document type.
            if (opRepImpresa.PorCfe) {
                switch (tipoDeComprobante) {
                    case CfeTypes.EFactura:
                        // Cobranza only changes the format for EFactura and ETicket. Their credit
                        // and debit notes always use the plain format.
                        if (esCobranza) {
                            return opRepImpresa.FormatoFacturaCobranza;
                        }
                        else {
                            return opRepImpresa.FormatoFactura;
                        }
                    case CfeTypes.NotaCreditoEFactura:
                    case CfeTypes.NotaDebitoEFactura:
                        return opRepImpresa.FormatoFactura;
                    case CfeTypes.ETicket:
                        if (esCobranza)
                            return opRepImpresa.FormatoTicketCobranza;
                        else {
                            return opRepImpresa.FormatoTicket;
                        }
                    case CfeTypes.NotaCreditoETicket:
                    case CfeTypes.NotaDebitoETicket:
                        return opRepImpresa.FormatoTicket;
                    case CfeTypes.EFacturaCtaAjena:
                    case CfeTypes.NotaCreditoEFacturaCtaAjena:
                    case CfeTypes.NotaDebitoEFacturaCtaAjena:
                        return opRepImpresa.FormatoFacturaCtaAj;
                    case CfeTypes.ETicketCtaAjena:
                    case CfeTypes.NotaCreditoETicketCtaAjena:
                    case CfeTypes.NotaDebitoETicketCtaAjena:
                        return opRepImpresa.FormatoTicketCtaAj;
                    case CfeTypes.EFacturaExp:
                    case CfeTypes.NotaCreditoEFacturaExp:
                    case CfeTypes.NotaDebitoEFacturaExp:
                        return opRepImpresa.FormatoFacturaExp;
                    case CfeTypes.EBoletaEntrada:
                    case CfeTypes.NotaCreditoEBoletaEntrada:
                    case CfeTypes.NotaDebitoEBoletaEntrada:
                        return opRepImpresa.FormatoBoleta;
                    case CfeTypes.ERemito:
                        return opRepImpresa.FormatoRemito;
                    case CfeTypes.ERemitoExp:
                        return opRepImpresa.FormatoRemitoExp;
                    case CfeTypes.EResguardo:
                        return opRepImpresa.FormatoResguardo;
                    // Types not listed, such as the contingency variants, get a null format.
                    default:
                        return null;
                }
            }
            return opRepImpresa.Formato;
        }

        //Obtiene varios CFE por id
        [AuthorizeUser(feature = Features.DashboardReportesCfesFacturaRecibida)]
        [ValidateAntiForgeryTokenPDF]
        public string GetPdfsCFERecibidos(string listaId, string __RequestVerificationToken) {
            try {
                Usuario usuario = (Usuario)HttpContext.Session[SessionKeys.Usuario];
                Logger.Instance.Log(LogType.Info, string.Format("Called GetPdfsCFERecibidos: listaId:{0}, login:{1}.", listaId, usuario.Login));

                string[] cfes = listaId.Split('|');

                // obtengo la lista de xml y los transformo en pdf 
                var listaPdfEnBytes = new List<byte[]>();
                var nombreArchPdf = new List<CfeRecibido>();
                // Declared outside the loop, cfeRecibido is non-null afterwards if at least one id
                // was loaded, even when its type was then skipped.
                CfeRecibido cfeRecibido = null;
                
                foreach (string idCfeRecibido in cfes) {
                    if (idCfeRecibido != "") {
                        cfeRecibido = CfeRecibido.Get(int.Parse(idCfeRecibido));
                        Autorizador.autorizarEmpresa(cfeRecibido.IdEmpresa);
                        // Unlike the issued-document list, only the type limit is checked here;
                        // annulled documents are not filtered.
                        if ((int)cfeRecibido.TipoCfe > 200) {
                            continue;
                        }
                            
                        string archXML = "";
                        // Export types, including their contingency variants, pass
                        // "exportacion.xml" as the path argument; all other types pass an empty
                        // string.
                        if (cfeRecibido.TipoCfe == CfeTypes.EFacturaExp ||
                            cfeRecibido.TipoCfe == CfeTypes.EFacturaExpContingencia ||
                            cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExp
                            || cfeRecibido.TipoCfe == CfeTypes.NotaCreditoEFacturaExpContingencia
                            || cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExp
                            || cfeRecibido.TipoCfe == CfeTypes.NotaDebitoEFacturaExpContingencia)
                            archXML = "exportacion.xml";

                        listaPdfEnBytes.Add(GenerarReporteImpresa(cfeRecibido.IdEmpresa, archXML, cfeRecibido.ObtenerParametrosRepImpresa(), false, false));
                        nombreArchPdf.Add(cfeRecibido);
                    }
                }

                // The prefix comes from the session's RutUsuario and is the same for every entry
                // in the zip.
                string rut = (cfeRecibido != null && (string)System.Web.HttpContext.Current.Session[SessionKeys.RutUsuario] != "") ? (string)System.Web.HttpContext.Current.Session[SessionKeys.RutUsuario] + " - " : "";

                MemoryStream salida = new MemoryStream();
                
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile()) {
                    int i = 0;
                    foreach (var pdfEnBytes in listaPdfEnBytes) {
                        var nombre = rut + nombreArchPdf[i].NombreFantasiaRucEmisor + " - " + nombreArchPdf[i].TipoCfe.ToString() +  ((nombreArchPdf[i].Cobranza.GetValueOrDefault()) ? "-C" : "") + nombreArchPdf[i].Serie + nombreArchPdf[i].Numero;
                        nombre = removerCaracteresArchivo(nombre);
                        // Repeated names get a counter. Two documents named "X" become "X.pdf" and
                        // "X - 2.pdf". A third matches both entries and becomes "X - 3.pdf". A
                        // longer name that contains the base also counts, so "...A1" matches
                        // "...A12.pdf".
                        var cant = zip.Entries.Where(entry => entry.FileName.Contains(nombre)).ToList().Count;
                        if (cant > 0) {
                            nombre = nombre + " - " + (cant + 1);
                        }
                        nombre = nombre + ".pdf";
                        var c = zip.AddEntry(nombre, pdfEnBytes);
                        i++;
                    }
                    zip.Save(salida);
                    salida.Position = 0;
                    // The zip replaces any earlier Session["archivoPDF"] value, including one
                    // stored by the issued-document list.
                    Session["archivoPDF"] = salida;

                    return "success";
                }
            }
            catch (Exception ex) {
                string mensaje = "Error al obtener los PDF";
                Logger.Instance.Log(LogType.Error, mensaje, ex);
                // On any error the session keeps its previous archive, and "fail" is returned.
                return "fail";
            }
        }
    }
}
