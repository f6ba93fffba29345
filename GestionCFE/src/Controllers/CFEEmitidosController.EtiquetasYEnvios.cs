/*
 * Web API actions for issued CFEs: managing their labels, emailing a CFE as a PDF, paging the CFEs
 * of a sobre, sending a CFE to a payment platform, querying or cancelling that send, and returning
 * a CFE's XML or adenda. Each action reads the session entries "LogguedUser" and, in some actions,
 * "idEmpresa". The company-scoped actions then pass a company id to Autorizador.autorizarEmpresa
 * before acting or returning data. Most ids arrive from the client, so the company that is checked
 * is usually read from the stored entity rather than taken from the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using Cylarix.GestionUcfe.Logging;

using GestionCFE.Utils;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public List<EtiquetaCfeEmitido> GetEtiquetasNoArchivadasCFEEmitidos()
        {
            // The session entry is cast directly, so if the session has no user the cast yields
            // null and the log line below throws a NullReferenceException.
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"{logguedUser.NombreFantasiaEmpresa} - Usuario: {logguedUser.Login} - Listar etiquetas de CFEs emitidos");

            // The company comes from the session and not from a parameter. The "?." makes a null
            // result from GetParaEmpresa return null to the client rather than an empty list. Only
            // labels with Archivada false are kept.
            return EtiquetaCfeEmitido.GetParaEmpresa((int)HttpContext.Current.Session["idEmpresa"])?
                .Where(x => !x.Archivada)
                .ToList();
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.EtiquetasCFEEmitidos)]
        public ListaVM<EtiquetaCfeEmitido> GetEtiquetasCFEEmitidos(int tam, int page)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"{logguedUser.NombreFantasiaEmpresa} - Usuario: {logguedUser.Login} - Listar etiquetas de CFEs emitidos");

            // Only IdEmpresa is set on the filter, so paging covers every label of the session's
            // company.
            EtiquetaCfeEmitidoFilter filtro = new EtiquetaCfeEmitidoFilter();
            filtro.IdEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

            ListaVM<EtiquetaCfeEmitido> res = new ListaVM<EtiquetaCfeEmitido>();
            // A null page becomes an empty list, so the client always receives a rows array. total
            // is not filled here.
            res.rows = EtiquetaCfeEmitido.GetWithFilterPage(filtro, tam, page) ?? new List<EtiquetaCfeEmitido>();
            return res;
        }

        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public EtiquetaCfeEmitido GetEtiquetaCFEEmitido(int id)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"Obtener etiqueta CFEEmitido Id: {id} - Usuario: {logguedUser.Login}");
            // An unknown id returns null without running the company check. The check runs only
            // when a label was found.
            EtiquetaCfeEmitido etiqueta = EtiquetaCfeEmitido.Get(id);
            if (etiqueta != null)
                Autorizador.autorizarEmpresa(etiqueta.IdEmpresa);
            return etiqueta;
        }

        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.EtiquetasCFEEmitidos)]
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public string SaveEtiqueta(EtiquetaCfeEmitido etiqueta)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info,
                $"Agregar etiqueta de comprobantes\n- Nombre: {etiqueta.Nombre}\n- {logguedUser.NombreFantasiaEmpresa} - Usuario: {logguedUser.Login}");
            // IdEmpresa from the request body is overwritten with the session company before
            // inserting.
            etiqueta.IdEmpresa = (int)HttpContext.Current.Session["idEmpresa"];
            etiqueta.Insert();
            // Id is read after Insert, so the reply carries the new id with no separator, e.g.
            // "Ok42".
            return "Ok" + etiqueta.Id.ToString();
        }

        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.EtiquetasCFEEmitidos)]
        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        public string UpdateEtiqueta(EtiquetaCfeEmitido etiqueta)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info,
                $"Modificar etiqueta de comprobantes\n- Nombre: {etiqueta.Nombre}\n- {logguedUser.NombreFantasiaEmpresa} - Usuario: {logguedUser.Login}");

            // Two checks run: one on the company of the stored label and one on the company sent
            // in the body. A body claiming another company goes through the check too, rather than
            // only the stored record.
            Autorizador.autorizarEmpresa(EtiquetaCfeEmitido.Get(etiqueta.Id).IdEmpresa);
            Autorizador.autorizarEmpresa(etiqueta.IdEmpresa);
            etiqueta.Update();
            return "Ok" + etiqueta.Id.ToString();
        }

        [AuthorizeApi(features = new[] {
                BelreVex.Cfe.Common.Features.CentroEmisor,
                BelreVex.Cfe.Common.Features.Comunicacion,
                BelreVex.Cfe.Common.Features.CFEEmitidos,
                BelreVex.Cfe.Common.Features.DownloadCFEsCAEs,
                BelreVex.Cfe.Common.Features.EnviarRemitosConductor,
                BelreVex.Cfe.Common.Features.DataFiscalPdf,
                BelreVex.Cfe.Common.Features.AlterUsers,
                BelreVex.Cfe.Common.Features.VendedoresExternos
        })]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public bool SendMailPDF(int idEmpresa, int idCfe, int tipo, string serie, int numero, string mail, string idPlantilla, string formato, bool adenda, bool codigo, bool ingles)
        {
            try
            {
                Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
                Logger.Instance.Log(LogType.Info,
                    $"Enviar PDF por mail" +
                    $"\n- Empresa: {idEmpresa}" +
                    $"\n- Tipo: {tipo}" +
                    $"\n- Serie: {serie}" +
                    $"\n- Numero: {numero}" +
                    $"\n- Mail: {mail}" +
                    $"\n- Formato: {formato}" +
                    $"\n- Adenda: {adenda}" +
                    $"\n- Codigo: {codigo}" +
                    $"\n- {logguedUser.Login}");

                // Both checks sit inside the try. If they fail by throwing, the failure is logged
                // and the action returns false instead of propagating.
                Autorizador.autorizarEmpresa(idEmpresa);
                Autorizador.autorizarEmpresa(CfeEmitido.Get(idCfe).IdEmpresa);

                string op = mail + "-";
                if (!string.IsNullOrEmpty(idPlantilla) &&
                    idPlantilla != "DEFAULT" &&
                    idPlantilla.ToUpper() != "LOGO EMPRESA")
                    op += $"|IDPLANTILLA|{idPlantilla}|PLANTILLA|";

                // A null formato throws here and ends in the catch, returning false. In this
                // branch adenda and ingles are ignored.
                if (formato.StartsWith("ROLLO"))
                {
                    op += "|PDF|ROLLO";
                    // Substring(5) is empty only when formato is exactly "ROLLO". That value is
                    // the only case in this branch where the codigo flag adds "|BARCODE".
                    if (formato.Substring(5) == "")
                    {
                        if (codigo)
                            op += "|BARCODE";
                    }
                    else
                    {
                        // Substring(6) skips "ROLLO" plus one separator character, so
                        // "ROLLO_EPSON" gives "|PDF|ROLLO|IMPRESORA|EPSON".
                        op += "|IMPRESORA|" + formato.Substring(6);
                    }
                }
                else if (formato == "PDF_ROLLO")
                {
                    if (codigo && ingles)
                    {
                        // For example, codigo, ingles and adenda all true give
                        // "|PDF|ROLLO|BARCODE|ENGLISH|ADDENDUM".
                        op += "|PDF|ROLLO|BARCODE|ENGLISH";
                        if (adenda)
                            op += "|ADDENDUM";
                    }
                    else if (ingles)
                    {
                        // For example, ingles and adenda true with codigo false give
                        // "|PDF|ROLLO|ENGLISH|ADDENDUM".
                        op += "|PDF|ROLLO|ENGLISH";
                        if (adenda)
                            op += "|ADDENDUM";
                    }
                    else if (codigo)
                    {
                        op += "|PDF|ROLLO|BARCODE";
                        if (adenda)
                            op += "|ADDENDUM";
                    }
                    else if (adenda)
                        op += "|PDF|ROLLO|ADDENDUM";
                    else
                        op += "|PDF|ROLLO";
                }
                else if (formato != "PDF_A4")
                {
                    // "PDF_A4" adds no format option at all. Any other value is passed through as
                    // is, e.g. "A5" gives "|PDF|A5".
                    op += "|PDF|" + formato;
                }

                // Only the CFE id, the mail and the built option string are supplied; the other
                // two arguments are null.
                CfeEmitido.EnviarPdfEmailReceptor(idCfe, null, mail, null, op);
                return true;
            }
            catch (Exception e)
            {
                // Every failure, from the session, authorization, option building or sending,
                // collapses into a false reply. The cause is kept only in the log.
                Logger.Instance.Log(LogType.Error, "Exception al enviar el mail con el xml", e);
                return false;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[]
        {
            BelreVex.Cfe.Common.Features.CentroEmisor,
            BelreVex.Cfe.Common.Features.Comunicacion,
            BelreVex.Cfe.Common.Features.CFEEmitidos,
            BelreVex.Cfe.Common.Features.DownloadCFEsCAEs,
            BelreVex.Cfe.Common.Features.EnviarRemitosConductor,
            BelreVex.Cfe.Common.Features.DataFiscalPdf,
            BelreVex.Cfe.Common.Features.AlterUsers,
            BelreVex.Cfe.Common.Features.VendedoresExternos
        })]
        public CfeEmitidoReceptor GetCfeEmitidoReceptor(int id)
        {
            // The company check runs outside the try, so its exceptions propagate unchanged. Only
            // a failure of CfeEmitidoReceptor.Get becomes a 404.
            Autorizador.autorizarEmpresa(CfeEmitido.Get(id).IdEmpresa);
            try
            {
                return CfeEmitidoReceptor.Get(id);
            }
            catch (Exception e)
            {
                string msgError = $"Excepcion al recuperar CFE receptor por Id: {id}";
                Logger.Instance.Log(LogType.Error, msgError, e);
                throw new HttpResponseException(Request.CreateResponse(System.Net.HttpStatusCode.NotFound));
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] { BelreVex.Cfe.Common.Features.CFEEmitidos, BelreVex.Cfe.Common.Features.DownloadCFEsCAEs, BelreVex.Cfe.Common.Features.EnviarRemitosConductor })]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidoPorSobreInicial(int tam, int idSobre, bool CargarMensajes = true)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"Obtener CFE Emitido por sobre inicial. IdSobre: {idSobre}. Usuario: {logguedUser.Login}");

            // Access is checked against the company that owns the sobre, not against the session
            // company.
            Autorizador.autorizarEmpresa(SobreEmitido.Get(idSobre).IdEmpresa);
            int cantTotalCfes;
            // Unlike GetCfeEmitidoPorSobre, this call also returns the total number of CFEs in the
            // sobre through the out parameter. That total is set on the result so the client can
            // size its pager.
            List<CfeEmitido> objs = CfeEmitido.GetByIdSobreEmitidoFirst(idSobre, tam, out cantTotalCfes);

            ListaVM<CfeEmitidoVM> res = new ListaVM<CfeEmitidoVM>();
            res.total = cantTotalCfes;

            res.rows = new List<CfeEmitidoVM>();
            // A null list leaves rows empty rather than null. CargarMensajes is forwarded so each
            // view model can skip loading its messages.
            objs?.ForEach(c => res.rows.Add(new CfeEmitidoVM(c, cargarMensajes: CargarMensajes)));

            return res;
        }

        [AuthorizeApi(features = new[] { BelreVex.Cfe.Common.Features.CFEEmitidos, BelreVex.Cfe.Common.Features.DownloadCFEsCAEs, BelreVex.Cfe.Common.Features.EnviarRemitosConductor })]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<CfeEmitidoVM> GetCfeEmitidoPorSobre(int tam, int page, int idSobre, bool CargarMensajes = true)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"Obtener CFE Emitido por Sobre. IdSobre: {idSobre}. Pagina: {page}. Usuario: {logguedUser.Login}");

            Autorizador.autorizarEmpresa(SobreEmitido.Get(idSobre).IdEmpresa);
            // No total is filled here. Only the rows of the requested page are returned.
            List<CfeEmitido> objs = CfeEmitido.GetByIdSobreEmitidoPage(idSobre, tam, page);

            ListaVM<CfeEmitidoVM> res = new ListaVM<CfeEmitidoVM>();
            res.rows = new List<CfeEmitidoVM>();
            objs?.ForEach(c => res.rows.Add(new CfeEmitidoVM(c, cargarMensajes: CargarMensajes)));

            return res;
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.PlataformaDePago)]
        public string EnviarPlataformaPago(WrapperPlataforma pl)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"Enviar CFE a Plataforma de Pago. IdPlataforma: {pl.idPlataforma}. IdCFE: {pl.idCFE}. Usuario: {logguedUser.Login}");
            Autorizador.autorizarEmpresa(CfeEmitido.Get(pl.idCFE).IdEmpresa);
            try
            {
                // The integer platform id is cast straight to TipoPlataformaPago.
                CfeEmitido.EnviarAPlataformaDePago(pl.idCFE, (BelreVex.Cfe.Common.TipoPlataformaPago)pl.idPlataforma);
                // The reply is "Ok" on success or a fixed error message on failure. The exception
                // itself goes only to the log.
                return "Ok";
            }
            catch (Exception ex)
            {
                string msgError = "Excepcion al encolar CFE emitido en plataforma de pago";
                Logger.Instance.Log(LogType.Error, msgError, ex);
                return "Ocurrió un error al intentar encolar el CFE";
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.PlataformaDePago)]
        public string ConsultarEstadoPlataformaPago(long id, int plataforma)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"Consultar estado en Plataforma de Pago. IdPlataforma: {plataforma}. IdCFE: {id}. Usuario: {logguedUser.Login}");
            Autorizador.autorizarEmpresa(CfeEmitido.Get(id).IdEmpresa);
            try
            {
                BelreVex.Cfe.Common.EstadoPlataformaPago r = CfeEmitido.ConsultarCfeEmitidoAPlataformaDePago(id, (BelreVex.Cfe.Common.TipoPlataformaPago)plataforma);
                // On success the reply is "Ok." followed by the state's enum name.
                return "Ok." + r.ToString();
            }
            catch (Exception ex)
            {
                string msgError = "Excepcion al consultar el estado del CFE emitido en plataforma de pago";
                Logger.Instance.Log(LogType.Error, msgError, ex);
                // Failures return the exception's message text as the reply, not a fixed string.
                return ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [HttpPost]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.PlataformaDePago)]
        public string CancelarEnvioPlataformaPago(WrapperPlataforma pl)
        {
            Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
            Logger.Instance.Log(LogType.Info, $"Cancelar información en Plataforma de Pago. IdPlataforma: {pl.idPlataforma}. IdCFE: {pl.idCFE}. Usuario: {logguedUser.Login}");
            Autorizador.autorizarEmpresa(CfeEmitido.Get(pl.idCFE).IdEmpresa);
            try
            {
                CfeEmitido.CancelarEnvioCfeEmitidoAPlataformaDePago(pl.idCFE, (BelreVex.Cfe.Common.TipoPlataformaPago)pl.idPlataforma);
                return "Ok";
            }
            catch (Exception ex)
            {
                string msgError = "Excepcion al cancelar envio de CFE emitido en plataforma de pago";
                Logger.Instance.Log(LogType.Error, msgError, ex);
                // As in ConsultarEstadoPlataformaPago, the client receives the exception message.
                return ex.Message;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new[] {
                BelreVex.Cfe.Common.Features.CentroEmisor,
                BelreVex.Cfe.Common.Features.Comunicacion,
                BelreVex.Cfe.Common.Features.CFEEmitidos,
                BelreVex.Cfe.Common.Features.DownloadCFEsCAEs,
                BelreVex.Cfe.Common.Features.EnviarRemitosConductor,
                BelreVex.Cfe.Common.Features.DataFiscalPdf,
                BelreVex.Cfe.Common.Features.AlterUsers,
                BelreVex.Cfe.Common.Features.VendedoresExternos
        })]
        public string GetXMLorAdenda(int id, int tipo)
        {
            string xml = "";
            try
            {
                Usuario logguedUser = (Usuario)HttpContext.Current.Session["LogguedUser"];
                CfeEmitido cfeEmitido;
                // tipo 1 selects the XML. Any other value, including 0 or negative numbers,
                // selects the adenda. The two Get calls pass opposite flag pairs.
                if (tipo == 1)
                {
                    Logger.Instance.Log(LogType.Info, $"Obtener CFE Emitido XML. Id: {id}. Usuario: {logguedUser.Login}");
                    cfeEmitido = CfeEmitido.Get(id, false, true);
                    xml = cfeEmitido.Xml;
                }
                else
                {
                    Logger.Instance.Log(LogType.Info, $"Obtener CFE Emitido Adenda. Id: {id}. Usuario: {logguedUser.Login}");
                    cfeEmitido = CfeEmitido.Get(id, true, false);
                    xml = cfeEmitido.Adenda;
                }

                // The company check runs after the CFE is loaded but before its content is
                // returned. Because it is inside the try, an authorization failure or a null CFE
                // ends as a 404.
                Autorizador.autorizarEmpresa(cfeEmitido.IdEmpresa);

            }
            catch (Exception e)
            {
                string msgError = $"Get XML del CFE. Id: {id}. Tipo: {tipo}";
                Logger.Instance.Log(LogType.Error, msgError, e);
                throw new HttpResponseException(Request.CreateResponse(System.Net.HttpStatusCode.NotFound));
            }

            return xml;
        }

    }
}
