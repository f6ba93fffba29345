/*
 * Builds the files for an accounting-period export download. Two private overloads turn compressed
 * export payloads into .txt file results, and a public action writes a plain-text Codigo.txt that
 * lists selected file names in a fixed order. The ZIP action bundles the file results held in
 * session with that text file. Earlier requests must fill the session keys ListaArchivos,
 * ListaArchivosParaCodigoTxt, FechaManual and PeriodoSeleccionado (and optionally
 * fechaLiquidacion), and the ZIP action clears both list keys afterwards, so a repeated call
 * without refilling them ends in its catch block and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using Ionic.Zip;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Utils;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using System.Web.Http;
using System.Runtime.Caching;

namespace GestionCFE.Controllers
{
    public partial class ExportCSVController : Controller
    {
        /// <summary>
        /// Session key under which the logged-in Usuario is stored; both public actions read it
        /// before entering their try blocks.
        /// </summary>
        private const string USUARIO_SESION = global::Common.SesionKey.Usuario;
        /// <summary>
        /// The payload is zlib-decompressed, the resulting text is Base64-decoded, and those bytes
        /// become the file body, named with ".txt" appended.
        /// </summary>
        private FileStreamResult getContenidoTXT(byte[] listaDeArchivos, String nombreArchivo)
        {
            var bstream = new MemoryStream(Convert.FromBase64String(ZlibUtils.ZlibCodecDecompress(listaDeArchivos)));
            // The null check lets this helper run when no response object is available; the cookie
            // is then simply not sent.
            if (Response != null)
            {
                // HttpOnly is off so page script can read this cookie.
                var cookie = new HttpCookie("fileDownload", "true") { HttpOnly = false };
                Response.Cookies.Add(cookie);
            }
            return File(bstream, "application/octet-stream", nombreArchivo + ".txt");
        }
        private FileStreamResult getContenidoTXT(ResultadoExportacion resultadoExportacion, String nombreArchivo)
        {
            // Blocks until the export finishes; the cast throws InvalidCastException if the
            // finished result is not the compressed Excel type.
            var resultadoSincronico = (ResultadoExportacionComprimidaExcel)Exportacion.EsperarPorExportacionFinalizada(resultadoExportacion);
            var bstream = new MemoryStream(resultadoSincronico.Descomprimir());
            if (Response != null)
            {
                var cookie = new HttpCookie("fileDownload", "true") { HttpOnly = false };
                Response.Cookies.Add(cookie);
            }
            return File(bstream, "application/octet-stream", nombreArchivo + ".txt");
        }

        [AuthorizeApi(feature = Features.EXPORTACION)]
        public FileStreamResult getContenidoTXT(List<string> listaDeArchivos)
        {
            // If the session holds no user, the Login access below throws outside the try block,
            // so the null-returning catch does not handle it.
            Usuario usrInSession = (Usuario)System.Web.HttpContext.Current.Session[USUARIO_SESION];
            Logger.Instance.Log(LogType.Info, string.Format("Recibiendo pedido de exportación de comprobantes de usuario '{0}'",usrInSession.Login));

            try
            {
                List<string> ListaUrl = listaDeArchivos;
                // Output is built section by section in the order of the checks below, not in the
                // order of the incoming list; each written name ends with CRLF and is followed by
                // blank lines.
                String CodigoTxt="";

                // Matching is by substring, and Find returns the first matching entry, so if
                // several entries contain the same marker only the earliest is written.
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_ARRENDATARIO")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_ARRENDATARIO"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }                               
                // The beneficiary section is followed by three blank lines rather than one.
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_BENEFICIARIO")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_BENEFICIARIO"))) + "\r\n";
                    CodigoTxt += "\r\n";
                    CodigoTxt += "\r\n";
                    CodigoTxt += "\r\n";
                }                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_COMPRADOR")))
                {
                    // "TICKET_CONADI_ANULACIONES" also contains "TICKET_CONADI", so this Find
                    // skips the cancellations entry; the order of the incoming list does not
                    // decide which name is written here.
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_COMPRADOR")).Exists(x => x.Contains("TICKET_CONADI") && !x.Contains("TICKET_CONADI_ANULACIONES")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_COMPRADOR")).Find(x => x.Contains("TICKET_CONADI") && !x.Contains("TICKET_CONADI_ANULACIONES"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                    // The cancellations entry is written after the plain ticket entry; either one
                    // may be absent, and then only the other appears.
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_COMPRADOR")).Exists(x => x.Contains("TICKET_CONADI_ANULACIONES")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_COMPRADOR")).Find(x => x.Contains("TICKET_CONADI_ANULACIONES"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                }               
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_ANULACION")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_ANULACION"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_DESGLOSEIVA")))
                {                
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_DESGLOSEIVA"))) + "\r\n";
					CodigoTxt += "\r\n";
				}                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_DETALLECFEENTREGAVENTA")))
                {
                    // Same two-way split as the buyer section: the plain ticket entry first, then
                    // the cancellations entry.
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_DETALLECFEENTREGAVENTA")).Exists(x => x.Contains("TICKET_CONADI") && !x.Contains("TICKET_CONADI_ANULACIONES")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_DETALLECFEENTREGAVENTA")).Find(x => x.Contains("TICKET_CONADI") && !x.Contains("TICKET_CONADI_ANULACIONES"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_DETALLECFEENTREGAVENTA")).Exists(x => x.Contains("TICKET_CONADI_ANULACIONES")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_DETALLECFEENTREGAVENTA")).Find(x => x.Contains("TICKET_CONADI_ANULACIONES"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                }            
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_DIV_RECIBO")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_DIV_RECIBO"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_EXPLUGAR")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_EXPLUGAR"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")))
                {
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")).Exists(x => x.Contains("TICKET_CONADI") && !x.Contains("TICKET_CONADI_ANULACIONES")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")).Find(x => x.Contains("TICKET_CONADI") && !x.Contains("TICKET_CONADI_ANULACIONES"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")).Exists(x => x.Contains("TICKET_CONADI_ANULACIONES")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")).Find(x => x.Contains("TICKET_CONADI_ANULACIONES"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                    // This third check is independent of the two above, so an entry containing
                    // both "TICKET_CONADI" and "FACTURACION" is written twice.
                    if (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")).Exists(x => x.Contains("FACTURACION")))
                    {
                        CodigoTxt += (ListaUrl.FindAll(y => y.Contains("NOMBRE_ARCHIVO_DBF_FACTURAELECTRONICA")).Find(x => x.Contains("FACTURACION"))) + "\r\n";
                        CodigoTxt += "\r\n";
                    }
                }
                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_FACTURAEXPORTACION_ADENDA")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_FACTURAEXPORTACION_ADENDA"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_IMPORTE_PESOS")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_IMPORTE_PESOS"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }                
                if (ListaUrl.Exists(x => x.Contains("NOMBRE_ARCHIVO_DBF_SERIEDEF")))
                {
                    CodigoTxt += (ListaUrl.Find(x => x.Contains("NOMBRE_ARCHIVO_DBF_SERIEDEF"))) + "\r\n";
                    CodigoTxt += "\r\n";
                }
                // GetBytes emits no byte-order mark; if no marker matched, the result is a
                // zero-byte Codigo.txt.
                byte[] myBytes = System.Text.Encoding.UTF8.GetBytes(CodigoTxt);

                var streamCodigo = new MemoryStream(myBytes);
                return File(streamCodigo, "text/plain", "Codigo.txt");
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al procesar el pedido de exportación", ex);
                // Callers must handle null; the ZIP action uses it to leave Codigo.txt out.
                return null;
            }
        }

        /// <summary>
        /// GET action that packs the file results collected earlier in session, plus Codigo.txt,
        /// into one ZIP and updates the period's alert and export state.
        /// </summary>
        [AuthorizeApi(feature = Features.EXPORTACION)]
        [System.Web.Http.HttpGet]
        public FileStreamResult getExportacionPeriodosZIP(Int32 id, Boolean alertar, Boolean modificarFechaExport)
        {
            Usuario usrInSession = (Usuario)System.Web.HttpContext.Current.Session[USUARIO_SESION];
            Logger.Instance.Log(LogType.Info, string.Format("Recibiendo pedido de exportación de comprobantes de periodo '{0}' por usuario '{1}'", id, usrInSession.Login));

            try
            {
                // The list is taken by reference from session, so the Add below also changes the
                // object stored there until the key is cleared.
                var listaArchivos = (List<FileStreamResult>)System.Web.HttpContext.Current.Session["ListaArchivos"];
                // A missing ListaArchivosParaCodigoTxt key passes null, which fails inside
                // getContenidoTXT's try block and yields null instead of an exception.
                var codigoTxt = this.getContenidoTXT((List<string>)System.Web.HttpContext.Current.Session["ListaArchivosParaCodigoTxt"]);

                if (codigoTxt != null)
                {
                    listaArchivos.Add(codigoTxt);
                }
                var zipResultStream = new MemoryStream();

                using (ZipFile zip = new ZipFile())
                {
                    foreach (var file in listaArchivos)
                    {
                        // Each entry is named by the result's FileDownloadName and its content
                        // comes from that result's stream.
                        ZipEntry files = zip.AddEntry(file.FileDownloadName,file.FileStream);
                    }
                   
                    zip.Save(zipResultStream);
                    // Save leaves the position at the end, so without rewinding the response would
                    // stream zero bytes.
                    zipResultStream.Position = 0;
                    // Clearing both lists before the period updates means they are gone even if a
                    // later step throws.
                    System.Web.HttpContext.Current.Session["ListaArchivos"] = null;
                    System.Web.HttpContext.Current.Session["ListaArchivosParaCodigoTxt"] = null;

                    // The alert mark is set only when requested; a false flag leaves any existing
                    // mark as it is.
                    if (alertar)
                        PeriodoContableExportable.MarcarParaAlertar(id,alertar);

                    DateTime fechaExport = DateTime.Now;
                    // The period is marked exported only when both fechaLiquidacion is in session
                    // and modificarFechaExport is true; otherwise fechaExport keeps DateTime.Now
                    // and is not used.
                    if (System.Web.HttpContext.Current.Session["fechaLiquidacion"] != null && modificarFechaExport)
                    {
                        fechaExport = (DateTime)System.Web.HttpContext.Current.Session["fechaLiquidacion"];
                        PeriodoContableExportable.MarcarComoExportado(id, fechaExport);
                    }
                    // Unboxing a missing FechaManual throws and sends control to the catch, but
                    // any alert or export mark made above has already been saved.
                    var fecha = (DateTime)System.Web.HttpContext.Current.Session["FechaManual"];
                    // No space is placed between "Periodo" and the PeriodoSeleccionado value, and
                    // the date is formatted as year, month, day, hour, minute and second joined by
                    // hyphens.
                    return File(zipResultStream, "application/zip", "Comprobantes Periodo"+ (string)System.Web.HttpContext.Current.Session["PeriodoSeleccionado"] + " - Fecha Liquidacion " + fecha.ToString("yyyy-MM-dd-HH-mm-ss") + ".zip");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al procesar el pedido de exportación", ex);
                // Both lists are cleared on failure as well, so the next export starts from empty
                // session state.
                System.Web.HttpContext.Current.Session["ListaArchivos"] = null;
                System.Web.HttpContext.Current.Session["ListaArchivosParaCodigoTxt"] = null;

                return null;
            }
        }
    }
}
