/*
 * Serves the XML of reports and envelopes as file downloads, either as raw XML or packed into a
 * zip with their response files. Each action reads the session user, logs the request, loads the
 * entity with its XML, and checks access to the entity's company. It then writes the strings as
 * UTF-8 bytes into a response. Zip actions build the archive in a MemoryStream, rewind it, and
 * hand it to MVC. Every failure is logged and rethrown to the class-level filters.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// These filters run around every action below, so the actions themselves only log and rethrow
    /// instead of turning errors into responses.
    /// </summary>
    [SessionExpireFilter, ExceptionHandling]
    public class ExportXMLController : Controller
    {
        /// <summary>
        /// Empty parameterless constructor; it holds no state, so each action depends only on the
        /// session and its id argument.
        /// </summary>
        public ExportXMLController()
        {
        }

        /// <summary>
        /// Holding either of the two listed features is the condition for access to this action,
        /// which shares its access rule with DownloadXMLReporteSolo.
        /// </summary>
        [AuthorizeUser(features = new Features[] { Features.EmitidosPorFechaPeriodo, Features.EmitidosPorFechaTodos })]
        public FileStreamResult DownloadXMLReporte(int id)
        {
            try
            {
                // Assumes the session filter has already ensured a logged-in user; the cast and
                // u.Login are used without a null check.
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("ENTR - DownloadXMLReporte {0}, Usuario:{1}", id, u.Login));

                // The second argument is passed as true here and in DownloadXMLReporteSolo, before
                // v.Xml is read.
                VersionReporte v = VersionReporte.Get(id, true);
                // The company is taken from the parent report, not from the version, and the check
                // runs before any XML is put into the response.
                Utils.Autorizador.autorizarEmpresa(Reporte.Get(v.IdReporte, false).IdEmpresa);

                // Created outside the using block so it outlives the ZipFile; FileStreamResult
                // writes it out after the action returns and disposes it then.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();

                using (var zip = new Ionic.Zip.ZipFile())
                {
                    // GetBytes writes UTF-8 without a byte-order mark, so the entry holds exactly
                    // the encoded XML text.
                    var entry = zip.AddEntry(v.NombreArchivoEnvio, System.Text.Encoding.UTF8.GetBytes(v.Xml));
                    // The response entry is added only when the version has one, so the archive
                    // holds one or two entries.
                    if (v.TieneArchivoRespuesta)
                    {
                        entry = zip.AddEntry(v.NombreArchivoRespuesta, System.Text.Encoding.UTF8.GetBytes(v.XmlOErrorRespuesta));
                    }
                    zip.Save(stream);
                    // Save leaves the position at the end, and FileStreamResult copies from the
                    // current position, so without this rewind the download would be empty.
                    stream.Position = 0L;

                    // The download name appends .zip to the send file name, e.g. "abc.xml" becomes
                    // "abc.xml.zip".
                    return File(stream, "application/zip", v.NombreArchivoEnvio + ".zip");
                }
            }
            catch (Exception ex)
            {
                string msgError = "Error DownloadXMLReporte";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                // A bare throw keeps the original stack trace for the ExceptionHandling filter.
                throw;
            }
        }



        [AuthorizeUser(feature = Features.SobresEmitidosDelDiaDescargar)]
        public FileStreamResult DownloadXMLReportesDia()
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("BEGIN - DownloadXMLReportesDia, Usuario:{0}", u.Login));

                // Wraps the query result only to hold its rows; the count reported through
                // sobresEncontrados is not used afterwards.
                Utils.ListaVM<SobreEmitido> lista = new Utils.ListaVM<SobreEmitido>();
                int sobresEncontrados = 0;
                SobreEmitidoFilterByDate filter = new SobreEmitidoFilterByDate();
                EmpresaController empresaController = new EmpresaController();
                // The company comes from the current user's own company, so no separate company
                // check is made in this action.
                filter.IdEmpresa = empresaController.GetEmpresaUsuario().Id;
                // These two criteria are passed as null, and both dates are set to the current
                // moment for today's query.
                filter.EsEnvioADgi = null;
                filter.Estado = null;
                filter.FechaSobreFrom = DateTime.Now;
                filter.FechaSobreTo = DateTime.Now;

                // Rows can come back null, which the loop below guards against.
                lista.rows = SobreEmitido.GetWithFilterByDateFirst(filter, 90, out sobresEncontrados);

                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    if (lista.rows != null)
                    {
                        foreach (var sobre in lista.rows)
                        {
                            // Each row is loaded again by id, one query per envelope, to get its
                            // XML for the archive.
                            SobreEmitido sobreFull = SobreEmitido.Get(sobre.Id, true, false);
                            // Envelopes without a send file are skipped, so an empty or
                            // all-skipped list still yields a valid zip with no entries.
                            if (sobreFull.TieneArchivoEnvio)
                            {
                                // Entry names must be unique within the archive, so two envelopes
                                // sharing a send file name would make AddEntry throw.
                                var entry = zip.AddEntry(sobreFull.NombreArchivoEnvio, System.Text.Encoding.UTF8.GetBytes(sobreFull.Xml));
                            }
                        }
                    }


                    zip.Save(stream);
                    stream.Position = 0L;


                }

                // Unlike the other zip actions, this return is after the using block; the ZipFile
                // is already disposed, but the stream it saved into stays open.
                return File(stream, "application/zip", "sobresHoy.zip");


            }
            catch (Exception ex)
            {
                string msgError = "Error DownloadXMLGetAllReportesDia";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the bare XML with no zip and no response file.
        /// </summary>
        [AuthorizeUser(features = new Features[] { Features.EmitidosPorFechaPeriodo, Features.EmitidosPorFechaTodos })]
        public FileContentResult DownloadXMLReporteSolo(int id)
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("ENTR - DownloadXMLReporteSolo {0}, Usuario:{1}", id, u.Login));

                VersionReporte v = VersionReporte.Get(id, true);
                Utils.Autorizador.autorizarEmpresa(Reporte.Get(v.IdReporte, false).IdEmpresa);

                string xml = v.Xml;
                // The file name is the send file name as is, with no extension added.
                return File(System.Text.Encoding.UTF8.GetBytes(xml), "application/xml", v.NombreArchivoEnvio);
            }
            catch (Exception ex)
            {
                string msgError = "Error DownloadXMLReporteSolo";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                throw;
            }
        }

        /// <summary>
        /// Up to three entries: the send file plus the first and second responses, each added only
        /// if present.
        /// </summary>
        [AuthorizeUser(feature = Features.SobresEmitidosVerDetalle)]
        public FileStreamResult DownloadXMLSobreEmitido(int id)
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("ENTR - DownloadXMLSobreEmitido {0}, Usuario:{1}", id, u.Login));

                SobreEmitido sobre = SobreEmitido.Get(id, true, false);
                Utils.Autorizador.autorizarEmpresa(sobre.IdEmpresa);

                System.IO.MemoryStream stream = new System.IO.MemoryStream();

                using (var zip = new Ionic.Zip.ZipFile())
                {
                    

                    if (sobre.TieneArchivoEnvio)
                    {
                        var entry = zip.AddEntry(sobre.NombreArchivoEnvio, System.Text.Encoding.UTF8.GetBytes(sobre.Xml));
                    }
                    if (sobre.TieneArchivoPrimeraRespuesta)
                    {
                        // The first-response entry takes its text from XmlOErrorRespuestaSobre.
                        var entry = zip.AddEntry(sobre.NombreArchivoPrimeraRespuesta, System.Text.Encoding.UTF8.GetBytes(sobre.XmlOErrorRespuestaSobre));
                    }
                    if (sobre.TieneArchivoSegundaRespuesta)
                        zip.AddEntry(sobre.NombreArchivoSegundaRespuesta, System.Text.Encoding.UTF8.GetBytes(sobre.XmlOErrorSegundaRespuesta));

                    zip.Save(stream);
                    stream.Position = 0L;

                    // If the envelope has no send file, the archive may hold only responses, yet
                    // it is still named after NombreArchivoEnvio.
                    return File(stream, "application/zip", sobre.NombreArchivoEnvio + ".zip");
                }
            }
            catch (Exception ex)
            {
                string msgError = "Error DownloadXMLSobreEmitido";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                throw;
            }
        }

        [AuthorizeUser(feature = Features.SobresEmitidosVerDetalle)]
        public object DownloadXMLSobreEmitidoSolo(int id)
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("ENTR - DownloadXMLSobreEmitidoSolo {0}, Usuario:{1}", id, u.Login));

                SobreEmitido sobre = SobreEmitido.Get(id, true, false);
                Utils.Autorizador.autorizarEmpresa(sobre.IdEmpresa);

                // Starts empty so an envelope without a send file yields a zero-byte XML download
                // instead of failing on a missing body.
                string xml = "";
                if (sobre.TieneArchivoEnvio)
                {
                    xml = sobre.Xml;
                }
                return File(System.Text.Encoding.UTF8.GetBytes(xml), "application/xml", sobre.NombreArchivoEnvio);
            }
            catch (Exception ex)
            {
                string msgError = "Error DownloadXMLSobreEmitidoSolo";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                throw;
            }
        }

        /// <summary>
        /// Same layout as the emitted-envelope zip, but the response text comes from the received
        /// envelope's own properties.
        /// </summary>
        [AuthorizeUser(feature = Features.SobresRecibidosVerDetalle)]
        public FileStreamResult DownloadXMLSobreRecibido(int id)
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("ENTR - DownloadXMLSobreRecibido {0}, Usuario:{1}", id, u.Login));

                SobreRecibido sobre = SobreRecibido.Get(id, true, false);
                Utils.Autorizador.autorizarEmpresa(sobre.IdEmpresa);

                System.IO.MemoryStream stream = new System.IO.MemoryStream();

                using (var zip = new Ionic.Zip.ZipFile())
                {
                    if (sobre.TieneArchivoEnvio)
                    {
                        var entry = zip.AddEntry(sobre.NombreArchivoEnvio, System.Text.Encoding.UTF8.GetBytes(sobre.Xml));
                    }
                    if (sobre.TieneArchivoPrimeraRespuesta)
                    {
                        // Received envelopes use XmlRespuestaSobre and XmlSegundaRespuesta for the
                        // response entries.
                        var entry = zip.AddEntry(sobre.NombreArchivoPrimeraRespuesta, System.Text.Encoding.UTF8.GetBytes(sobre.XmlRespuestaSobre));
                    }

                    if (sobre.TieneArchivoSegundaRespuesta)
                    {
                        var entry = zip.AddEntry(sobre.NombreArchivoSegundaRespuesta, System.Text.Encoding.UTF8.GetBytes(sobre.XmlSegundaRespuesta));
                    }

                    zip.Save(stream);
                    stream.Position = 0L;

                    // Named after the send file name plus .zip, as in the other zip actions.
                    return File(stream, "application/zip", sobre.NombreArchivoEnvio + ".zip");
                }
            }
            catch (Exception ex)
            {
                string msgError = "Error DownloadXMLSobreRecibido";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                throw;
            }
        }
        [AuthorizeUser(feature = Features.SobresRecibidosVerDetalle)]
        public FileContentResult DownloadXMLSobreRecibidoSolo(int id)
        {
            try
            {
                Usuario u = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
                // The log text here reads DownloadXMLSobreEmitidoSolo, so entries for this action
                // appear under that name in the info log.
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("ENTR - DownloadXMLSobreEmitidoSolo {0}, Usuario:{1}", id, u.Login));

                SobreRecibido sobre = SobreRecibido.Get(id, true, false);
                Utils.Autorizador.autorizarEmpresa(sobre.IdEmpresa);

                // As in the emitted variant, a missing send file yields an empty body under the
                // send file name.
                string xml = "";
                if (sobre.TieneArchivoEnvio)
                {
                    xml = sobre.Xml;
                }
                return File(System.Text.Encoding.UTF8.GetBytes(xml), "application/xml", sobre.NombreArchivoEnvio);
            }
            catch (Exception ex)
            {
                // The error log, unlike the entry log above, names this action.
                string msgError = "Error DownloadXMLSobreRecibidoSolo";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, msgError, ex);
                throw;
            }
        }


    }
}
