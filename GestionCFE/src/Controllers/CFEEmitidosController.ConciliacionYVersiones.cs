/*
 * Maps CFE types to additional-document file names and serves the reconciliation and
 * version-history actions for emitted CFEs. ObtenerDocumentosAdicionales chooses a prefix string
 * per type and passes it, with the cleaned name list, to generarListaArchivosSegunPattern, which
 * matches and trims the names. ConciliarEmitidos starts a ConciliacionCfe run from the filter held
 * in session. VerificarConciliarProcess and EnviarMailConciliar then read or mail a run by id
 * after checking its company. The version actions load a CfeEmitido version, authorize its company
 * and return the version list, view model, receptor or XML; single-version failures become 404,
 * while a failed version list comes back empty.
 */
using A;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;
using GestionCFE.Controllers;
using Cylarix.GestionUcfe.Logging;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {
        /// <summary>
        /// Returns the additional-document names that match the CFE type. An empty or all-blank
        /// list gives an empty result, or one empty string when patt_esNotaCreditoCassoc is set,
        /// which matches the placeholder generarListaArchivosSegunPattern adds for notes with no
        /// match.
        /// </summary>
        private static List<string> ObtenerDocumentosAdicionales(CfeTypes patt_tipoCfe, int patt_idCfe, bool patt_esNotaCreditoCassoc, bool patt_esTicket, string patt_docAdicionales)
        {
            string vt_esTkt = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86654);
            if (patt_esNotaCreditoCassoc) vt_esTkt = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86672);

            // Blank entries are dropped, so input such as ",," counts as empty.
            string[] vt_docAdicionales = patt_docAdicionales.Split(',').Where(a => !string.IsNullOrWhiteSpace(a)).ToArray();
            if (!vt_docAdicionales.Any())
            {
                if (patt_esNotaCreditoCassoc) { return new List<string>() { "" }; }

                return new List<string>();
            }
            // Each case passes one lookup string as the filename prefix. EFactura and ETicket
            // choose between two by patt_esTicket, several note types share a key (92300, 92319,
            // 92336, 92355), and any unlisted type returns null.
            switch (patt_tipoCfe)
            {
                case CfeTypes.EFactura:
                    if (patt_esTicket)
                    {
                        return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86663), vt_docAdicionales, patt_esNotaCreditoCassoc);
                    }
                    else
                    {
                        return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86632), vt_docAdicionales, patt_esNotaCreditoCassoc);
                    }

                case CfeTypes.ETicket:
                    if (patt_esTicket)
                    {
                        return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86720), vt_docAdicionales, patt_esNotaCreditoCassoc);
                    }
                    else
                    {
                        return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86702), vt_docAdicionales, patt_esNotaCreditoCassoc);
                    }
                case CfeTypes.ERemito:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86729), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.EResguardo:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86743), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaCreditoEFactura:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92300), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaDebitoEFactura:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92300), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaCreditoETicket:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92319), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaDebitoETicket:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92319), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.EFacturaExp:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86759), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaCreditoEFacturaExp:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92336), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaDebitoEFacturaExp:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92336), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.ERemitoExp:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86775), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.ETicketCtaAjena:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86709), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaCreditoETicketCtaAjena:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92319), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaDebitoETicketCtaAjena:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92319), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.EFacturaCtaAjena:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86641), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92300), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaDebitoEFacturaCtaAjena:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92300), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.EBoletaEntrada:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(86805), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaCreditoEBoletaEntrada:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92355), vt_docAdicionales, patt_esNotaCreditoCassoc);
                case CfeTypes.NotaDebitoEBoletaEntrada:
                    return generarListaArchivosSegunPattern(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92355), vt_docAdicionales, patt_esNotaCreditoCassoc);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Matches document names against a prefix in up to two passes and strips each match down
        /// to a bare name. When the prefix contains the 92378 string, it is split on ',' and the
        /// first pass keeps names containing both parts. If nothing survives, the second pass
        /// matches on the first part alone, or on the whole prefix, and skips names containing the
        /// 92378 string.
        /// </summary>
        private static List<string> generarListaArchivosSegunPattern(string patt_prefijoTipoCfe, string[] patt_docAdicionales, bool patt_esNotaCreditoCassoc)
        {
            String[] q = null;
            string oArchivo = "";
            List<string> listaDocAdicionales = new List<string>();
            // Blanks are filtered again here, so the method also works on arrays that did not come
            // through ObtenerDocumentosAdicionales.
            patt_docAdicionales = patt_docAdicionales.Where(a => !string.IsNullOrWhiteSpace(a)).ToArray();
            if (patt_prefijoTipoCfe.Contains(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92378)))
            {
                q = patt_prefijoTipoCfe.Split(',');
                foreach (var vf in patt_docAdicionales)
                {

                    // A composite prefix needs both parts present, each anywhere within the name.
                    if (vf.Contains(q[0]) && vf.Contains(q[1]))
                    {
                        // The name loses the 92387 string followed by the prefix part, then its
                        // last extension. An empty remainder becomes the 88867 string unless
                        // patt_esNotaCreditoCassoc is set, in which case the empty string itself
                        // is kept.
                        oArchivo = vf.Replace(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92387) + q[0], "");
                        string patt_extension = Path.GetExtension(oArchivo);
                        oArchivo = oArchivo.Substring(0, oArchivo.Length - patt_extension.Length);
                        if (oArchivo == "" && !patt_esNotaCreditoCassoc) oArchivo = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(88867);
                        // Remainders containing the 92402 string are dropped unless the prefix
                        // part also contains it.
                        if (oArchivo.Contains(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92402)) && !q[0].Contains(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92402)))
                        {
                            continue;
                        }
                        listaDocAdicionales.Add(oArchivo);
                    }
                }
            }
            if (listaDocAdicionales.Count == 0)
            {
                // Second pass: for a composite prefix only its first part is used, so a type can
                // still match names that lack the second part.
                if (q != null) patt_prefijoTipoCfe = q[0];

                foreach (var vf in patt_docAdicionales)
                {

                    if (vf.Contains(patt_prefijoTipoCfe) && !vf.Contains(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92378)))
                    {
                        oArchivo = vf.Replace(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92387) + patt_prefijoTipoCfe, "");
                        string patt_extension = Path.GetExtension(oArchivo);
                        oArchivo = oArchivo.Substring(0, oArchivo.Length - patt_extension.Length);
                        if (oArchivo == "" && !patt_esNotaCreditoCassoc) oArchivo = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(88867);
                        if (oArchivo.Contains(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92402)) && !patt_prefijoTipoCfe.Contains(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92402)))
                        {
                            continue;
                        }
                        listaDocAdicionales.Add(oArchivo);
                    }
                }
            }

            // For notes an empty result becomes one empty string, so callers passing
            // patt_esNotaCreditoCassoc never receive an empty list from here.
            if (listaDocAdicionales.Count == 0 & patt_esNotaCreditoCassoc)
            {
                listaDocAdicionales.Add("");
            }
            return listaDocAdicionales;
        }

        /// <summary>
        /// Unlike the other two reconciliation actions, this one takes no run id; what gets
        /// reconciled is set by the session filter and the uploaded file.
        /// </summary>
        [AuthorizeApi(feature = Features.IntercambioElectronico)]
        [HttpPostAttribute]
        [ValidateJsonAntiForgeryToken]
        public int ConciliarEmitidos(WrapperConsolidar data)
        {
            // The Usuario from session key 29260 is used in these actions only for the log line.
            Usuario user = (Usuario)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(29260)];
            Logger.Instance.Log(LogType.Info, string.Format(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92407), user.NombreFantasiaEmpresa, user.Login));
            // The reconciliation runs over the CfeEmitidoFilter stored in session under key 79741,
            // with the uploaded data.archivo and an empty third argument; the int from
            // ConciliarCfe is returned as is.
            CfeEmitidoFilter filtro = (CfeEmitidoFilter)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(79741)];
            return ConciliacionCfe.ConciliarCfe(filtro, data.archivo, "");
        }



        [AuthorizeApi(feature = Features.IntercambioElectronico)]
        [HttpGetAttribute]
        [ValidateJsonAntiForgeryToken]
        public string VerificarConciliarProcess(int id)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(29260)];
            Logger.Instance.Log(LogType.Info, string.Format(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92518), id, user.NombreFantasiaEmpresa, user.Login));
            // The run is loaded only to authorize its company before its result is read.
            Autorizador.autorizarEmpresa(ConciliacionCfe.Get(id).IdEmpresa);
            return ConciliacionCfe.ConsultarResultado(id);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPostAttribute]
        [AuthorizeApi(feature = Features.IntercambioElectronico)]
        public void EnviarMailConciliar(WrapperConsolidar data)
        {
            Usuario user = (Usuario)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(29260)];
            Logger.Instance.Log(LogType.Info, string.Format(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92710), data.id, user.NombreFantasiaEmpresa, user.Login, data.email));
            // Same company check as VerificarConciliarProcess, applied before the result is sent
            // to data.email.
            Autorizador.autorizarEmpresa(ConciliacionCfe.Get(data.id).IdEmpresa);
            ConciliacionCfe.EnviarPorMail(data.id, data.email);
        }

        /// <summary>
        /// Returns the versions of one voucher as a ListaVM with rows and total, guarded by the
        /// standard Authorize attribute rather than a feature check. Any exception from the lookups
        /// or the company check is logged, and the empty ListaVM created below is returned instead
        /// of an error status.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        [System.Web.Http.HttpGetAttribute]
        public ListaVM<VersionCFC> GetVersionesCfeEmitidos(long idCfe)
        {
            ListaVM<VersionCFC> objs = new ListaVM<VersionCFC>();
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(29260)];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(92924), idCfe, user.Login));
                CfeEmitido cfeBase = CfeEmitido.Get(idCfe, false, false, false, false);
                GestionCFE.Utils.Autorizador.autorizarEmpresa(cfeBase.IdEmpresa);
                // Versions are fetched with the company of the base voucher, not a session
                // company.
                var objsTmp = CfeEmitido.GetVersionesCFC(cfeBase.IdEmpresa, idCfe);
                objs.rows = objsTmp;
                objs.total = objsTmp.Count;
            }
            catch (Exception ex)
            {
                string mensaje = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(93023);
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
            }
            return objs;
        }

        /// <summary>
        /// Builds the view model of one voucher version together with its log entries and related
        /// customer-account movements.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [HttpGetAttribute]
        [AuthorizeApi(features = new Features[] { Features.VisualizadorCfeEmitidos, Features.BuscarCfeEmitidos, Features.ConsultaNCF, Features.Inicio })]
        public CfeEmitidoVM GetVersionCfeEmitido(int id)
        {
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(29260)];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(93148), id, user.Login));
                // The version's company is checked before the view model or any movement is built.
                CfeEmitido cfeEmitido = CfeEmitido.GetCfeEmitidoVersionado(id, false, false);
                GestionCFE.Utils.Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);
                CfeEmitidoVM viewModel = new CfeEmitidoVM(cfeEmitido, null, false, true);
                viewModel.Bitacora = BitacoraCfeEmitido.GetByIdCfeEmitidoVersionado(id);
                var listaMovs = new List<MovimientoCuentaCliente>();
                MovimientoCuentaCliente filaMov = new MovimientoCuentaCliente();
                // Movements are collected only when TieneMovsRelacionados is true; null or false
                // leaves the list empty.
                if (cfeEmitido.TieneMovsRelacionados.HasValue && cfeEmitido.TieneMovsRelacionados.Value)
                {
                    var movimientos = MovimientoCuentaCliente.GetMovimientosRelacionados(TipoReferencia.CfeEmitido, cfeEmitido.Id);

                    foreach (var movimiento in movimientos)
                    {
                        // Each related movement is shown as a credit: MontoHaber takes the Monto
                        // of the first non-null entry in Item2, or 0 if there is none, and
                        // MontoDebe is zeroed. When Item2 is null, MontoHaber stays as loaded.
                        filaMov = movimiento.Item1;
                        if (movimiento.Item2 != null)
                        {
                            var objparaMontoHaber = movimiento.Item2.Find(x => x != null);
                            filaMov.MontoHaber = objparaMontoHaber != null ? objparaMontoHaber.Monto : 0;
                        }
                        filaMov.MontoDebe = 0;
                        listaMovs.Add(filaMov);
                    }

                    // Reference movements are appended after the direct ones, skipping any whose
                    // description already appears in the list.
                    List<MovimientoCuentaCliente> refsMovimiento = ReferenciaCfe.GetReferenciasComoMovimientosRelacionados(cfeEmitido.IdEmpresa, cfeEmitido.Id, TipoReferencia.CfeEmitido);
                    if (refsMovimiento != null && refsMovimiento.Count > 0)
                    {
                        foreach (var item in refsMovimiento)
                        {
                            // The compared text is what lies between '<<-' and the next '>', with
                            // ' - ' and '. -' both rewritten to ' -&'. E.g. "x <<-Factura A - 12>
                            // y" gives "Factura A -&12"; without a match the text is empty.
                            var match = new Regex(@"\<<-(.*?)\>").Match(item.Descripcion);
                            var descrip = match.Groups[1].Value;
                            descrip = descrip.Replace(" - ", " -&");
                            descrip = descrip.Replace(". -", " -&");
                            if (listaMovs.Find(x => x.Descripcion == descrip) == null)
                            {
                                listaMovs.Add(item);
                            }
                        }
                    }
                }

                viewModel.MovimientosRelacionados = listaMovs;

                return viewModel;
            }
            catch (Exception ex)
            {
                string mensaje = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(93263);
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                // Any failure in lookup, authorization or building is logged and answered as 404
                // Not Found.
                throw new HttpResponseException(Request.CreateResponse(System.Net.HttpStatusCode.NotFound));
            }
        }

        /// <summary>
        /// Loads the version only to authorize its company, then returns the receptor stored for
        /// the same version id; failures become 404, and nothing is logged on success.
        /// </summary>
        [AuthorizeApi(feature = Features.VisualizadorCfeEmitidos)]
        [ValidateJsonAntiForgeryToken]
        public CfeEmitidoReceptor GetCfeEmitidoReceptorVersionado(int id)
        {
            try
            {
                CfeEmitido cfeEmitido = CfeEmitido.GetCfeEmitidoVersionado(id, false, false);
                GestionCFE.Utils.Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);
                return CfeEmitidoReceptor.GetVersionado(id);
            }
            catch (Exception ex)
            {
                string mensaje = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(88988);
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                throw new HttpResponseException(Request.CreateResponse(System.Net.HttpStatusCode.NotFound));
            }


        }

        /// <summary>
        /// The XML is read before the company check but returned only after the check passes; a
        /// failure in either becomes 404.
        /// </summary>
        [AuthorizeApi(feature = Features.VisualizadorCfeEmitidos)]
        [ValidateJsonAntiForgeryToken]
        public string GetXMLVersionado(int id)
        {
            string xml = "";
            try
            {
                Usuario user = (Usuario)HttpContext.Current.Session[c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(29260)];
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format(c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(93403), id, user.Login));

                // The third argument is true here and false in the other version loads of this
                // file, and only this action reads Xml.
                CfeEmitido cfe = CfeEmitido.GetCfeEmitidoVersionado(id, false, true);
                xml = cfe.Xml;
                //autorizo la operación para ver la pantalla de detalles
                GestionCFE.Utils.Autorizador.autorizarEmpresa(cfe.IdEmpresa);

            }
            catch (Exception ex)
            {
                string mensaje = c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(93535);
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, mensaje, ex);
                throw new HttpResponseException(Request.CreateResponse(System.Net.HttpStatusCode.NotFound));
            }
            return xml;
        }




    }
}
