/*
 * Web API actions for the received-CFE area that manage tags, run and follow up reconciliations,
 * keep one per-user listing setting and settle supplier documents against a credit balance. Every
 * action reads the logged-in Usuario from the ASP.NET session and logs it before working, so each
 * one needs a live session holding "UsuarioLogueado", and several also read "IdEmpresa". New
 * records take their company from the session. Actions that reach an existing record by id first
 * pass that record's company to Autorizador.autorizarEmpresa. Storage is left to the entity
 * classes' static Get, Insert, Update and query methods.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web;
using System.Web.Http.Hosting;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Xml;
using GestionCFE.Utils;
using Cylarix.GestionUcfe.Logging;
using System.Linq.Expressions;
using DevExpress.XtraExport.Helpers;
using System.Drawing.Imaging;
using System.Web.Management;

namespace GestionCFE.Controllers
{
    public partial class CfeRecibidoController : ApiController
    {

        /// <summary>
        /// Returns the first page of the company's tags together with the full match count, which
        /// GetWithFilterFirst fills through its out parameter. A null result becomes an empty rows
        /// list, so the client always gets an array.
        /// </summary>
        [AuthorizeApi(feature = Features.VISUALIZARETIQUETA)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosInicial(int tam)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Empresa={0} - Usuario={1} - Accion=Consulta lista inicial de etiquetas de CFE Recibidos", usuario.NombreFantasiaEmpresa, usuario.Login));
            int total;
            var filter = new EtiquetaCfeRecibidoFilter();
            // The unboxing cast throws if "IdEmpresa" is missing from the session, because null
            // cannot be cast to int. The tag filter is scoped to the session company, never to a
            // value sent by the client.
            filter.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            ListaVM<EtiquetaCfeRecibido> lista = new ListaVM<EtiquetaCfeRecibido>
            {
                rows = EtiquetaCfeRecibido.GetWithFilterFirst(filter, tam, out total) ?? new List<EtiquetaCfeRecibido>(),
                total = total
            };
            return lista;
        }

        /// <summary>
        /// Returns later pages of the same tag list. The page query returns no count, so total
        /// stays at its default and the count comes from the initial call.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VISUALIZARETIQUETA)]
        public ListaVM<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidos(int tam, int page)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Empresa={0} - Usuario={1} - Accion=Consulta lista de etiquetas de CFE Recibidos", usuario.NombreFantasiaEmpresa, usuario.Login));
            var filter = new EtiquetaCfeRecibidoFilter();
            filter.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            var comprobantes = new ListaVM<EtiquetaCfeRecibido>
            {
                rows = EtiquetaCfeRecibido.GetWithFilterPage(filter, tam, page) ?? new List<EtiquetaCfeRecibido>()
            };
            return comprobantes;
        }

        /// <summary>
        /// This action only needs an authenticated user, not the VISUALIZARETIQUETA feature, so the
        /// company check below is its only scoping by company.
        /// </summary>
        [System.Web.Http.Authorize]
        [ValidateJsonAntiForgeryToken]
        public EtiquetaCfeRecibido GetEtiquetaCFERecibido(int id)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("id={0} - Usuario={1} - Accion=Consulta detalle de etiqueta de CFE Recibido", id, usuario.Login));

            var etiqueta = EtiquetaCfeRecibido.Get(id);
            // The stored record supplies the company to check. The value returned is a second Get
            // of the same id, read after the check.
            Autorizador.autorizarEmpresa(etiqueta.IdEmpresa);
            return EtiquetaCfeRecibido.Get(id);
        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        [AuthorizeApi(feature = Features.VISUALIZARETIQUETA)]
        public string SaveEtiqueta(EtiquetaCfeRecibido etiqueta)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Etiqueta={0} - Empresa={1} - Usuario={2} - Accion=Nueva etiqueta",  etiqueta.Nombre, usuario.NombreFantasiaEmpresa, usuario.Login));
            // The company is overwritten from the session whatever the client posted. The reply is
            // "Id:" followed by etiqueta.Id as it stands after Insert, for example "Id:42".
            etiqueta.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
            etiqueta.Insert();
            return "Id:" + etiqueta.Id.ToString();
        }

        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.VISUALIZARETIQUETA)]
        public string UpdateEtiqueta(EtiquetaCfeRecibido etiqueta)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Etiqueta={0} - Empresa={1} - Usuario={2} - Accion=Modificacion etiqueta",  etiqueta.Nombre, usuario.NombreFantasiaEmpresa, usuario.Login));
            var etiquetaExistente = EtiquetaCfeRecibido.Get(etiqueta.Id);
            // Both the stored tag's company and the posted IdEmpresa go through the check before
            // Update, which covers the record as it is now and as it would become.
            Autorizador.autorizarEmpresa(etiquetaExistente.IdEmpresa);
            Autorizador.autorizarEmpresa(etiqueta.IdEmpresa);
            etiqueta.Update();
            return "Id:" + etiqueta.Id.ToString();
        }

        [System.Web.Http.HttpGet]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CONCILIAR)]
        [ValidateJsonAntiForgeryToken]
        public string VerificarConciliarProcess(int id)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("id={0} - Empresa={1} - Usuario={2} - Se pide verificar conciliacion",
                id, usuario.NombreFantasiaEmpresa, usuario.Login));
            // The reconciliation is loaded only to read its company for the check.
            // ConsultarResultado is then called with the same id, and its string is returned
            // unchanged.
            Autorizador.autorizarEmpresa(ConciliacionCfe.Get(id).IdEmpresa);
            return ConciliacionCfe.ConsultarResultado(id);
        }

        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CONCILIAR)]
        public void EnviarMailConciliar(WrapperConsolidar data)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Consolidacion={0} - Empresa={1} - Usuario={2} - Se envio email a {3}", data.id, usuario.NombreFantasiaEmpresa, usuario.Login, data.email));
            // The same check runs before EnviarPorMail, which is given data.email as posted, with
            // no validation here.
            Autorizador.autorizarEmpresa(ConciliacionCfe.Get(data.id).IdEmpresa);
            ConciliacionCfe.EnviarPorMail(data.id, data.email);
        }

        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.CONCILIAR)]
        public string ConciliarRecibidos(WrapperGenerarConciliacion data)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Empresa={0} - Usuario={1} - Accion=Conciliando",  usuario.NombreFantasiaEmpresa, usuario.Login));
            try
            {
                // Runs a reconciliation over the posted date range for the session company and
                // returns the new id as text, for example "15".
                var idConsolidacion = ConciliacionCfe.ConciliarCfeRecibidos(data.fechaDesde, data.fechaHasta, (int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                return idConsolidacion.ToString();
            }
            catch (System.ServiceModel.FaultException<ApplicationFault> ex)
            {
                // Only a FaultException<ApplicationFault> is turned into "Error " plus its
                // message. Any other exception leaves the action.
                Logger.Instance.Log(LogType.Error, string.Format("Accion=Error {0}", ex.Message));                
                return "Error " + ex.Message;
            }
        }

        /// <summary>
        /// Request body for ConciliarRecibidos. Both dates are bound from JSON and passed on as
        /// received.
        /// </summary>
        public class WrapperGenerarConciliacion
        {
            public DateTime fechaDesde { get; set; }
            public DateTime fechaHasta { get; set; }
        }

        /// <summary>
        /// Request body for EnviarMailConciliar: id is the reconciliation and email is where it is
        /// sent.
        /// </summary>
        public class WrapperConsolidar
        {
            public string email { get; set; }
            public int id { get; set; }
        }

        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ADMINISTRARUSUARIOS)]
        [System.Web.Http.HttpPost]
        [ValidateJsonAntiForgeryToken]
        public void SaveParametrosConfiguracionListadoRecibidos(int? tipoDeFiltro)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Empresa={0} - Usuario={1} - Accion=Actualizando parametros de conf listado de Recibidos",  usuario.NombreFantasiaEmpresa, usuario.Login));

            // Upsert of one setting per user, keyed by login and the fixed name
            // "ConfiguracionListadoReceptor". An existing row is updated; otherwise a new row is
            // inserted.
            var parametros = ParametroNvDeUsuario.Get(usuario.Login, "ConfiguracionListadoReceptor");
            if(parametros != null )
            {
                // Convert.ToString on a null int? gives an empty string, so clearing the choice
                // stores "" instead of removing the row. A value of 4 is stored as "4".
                parametros.Valor = Convert.ToString(tipoDeFiltro);
                parametros.Update();
            }
            else
            {
                // The name string used here must match the one read in
                // GetParametrosConfiguracionListadoRecibidos.
                var parm = new ParametroNvDeUsuario();
                parm.Login = usuario.Login;
                parm.Nombre = "ConfiguracionListadoReceptor";
                parm.Valor = Convert.ToString(tipoDeFiltro);
                parm.Insert();
            }
        }

        [AuthorizeApi(feature = BelreVex.Cfe.Common.Features.ADMINISTRARUSUARIOS)]
        [ValidateJsonAntiForgeryToken]
        public string GetParametrosConfiguracionListadoRecibidos()
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Empresa={0} - Usuario={1} - Accion=GetParametros de conf listado de Recibidos",  usuario.NombreFantasiaEmpresa, usuario.Login));

            // Returns the stored text exactly as saved, for example "4", or null when the user has
            // none. A read failure is logged and also gives null, so the caller cannot tell the
            // two cases apart.
            string parametroEnJson = null;
            try
            {
                var parametros = ParametroNvDeUsuario.Get(usuario.Login, "ConfiguracionListadoReceptor");
                if (parametros != null)
                {
                    parametroEnJson = parametros.Valor;
                }
                return parametroEnJson;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Getting CfePorDefectoMiRut", ex);
                return null;
            }
        }

        [ValidateJsonAntiForgeryToken]
        [System.Web.Http.HttpPost]
        [AuthorizeApi(feature = Features.SALDARCONFACTURASYSALDOINICIAL)]
        public string SaldarComprobantesYSaldoIncial(CFEEmitidosController.WrapperSaldarComprobantesYsaldoInicial info)
        {
            var usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioLogueado"];
            Logger.Instance.Log(LogType.Info, string.Format("Usuario={0} - Accion=Saldador CFEs vs Saldo Inicial", usuario.Login));
            try
            {
                // Each posted reference becomes a (document id, amount, reference type) tuple, in
                // the order received, which is the shape UtilizarSaldoAFavorProv takes.
                var comprobantes = new List<Tuple<long, decimal, BelreVex.Cfe.Common.TipoReferencia>>();
                foreach (var c in info.listaReferencias)
                {
                    comprobantes.Add(new Tuple<long, decimal, BelreVex.Cfe.Common.TipoReferencia>(c.idComprobante, c.monto, c.referencia));
                }
                // info.idCliente names the supplier. Its company is checked before the balance is
                // applied with info.moneda and info.comentario.
                var proveedor = Cliente.Get(info.idCliente, false);
                Autorizador.autorizarEmpresa(proveedor.IdEmpresa);
                proveedor.UtilizarSaldoAFavorProv(info.moneda, comprobantes, info.comentario);
                return Constants.OK_VALUE;
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the block is logged, and the client only receives
                // ERROR_VALUE.
                string error = "SaldarComprobantesYSaldoIncial";
                Logger.Instance.Log(LogType.Error, error, ex);
                return Constants.ERROR_VALUE;
            }
        }

        public class RechazoCfe
        {
            public List<RechazoCfeRecibido> motivos { get; set; }
            public List<string> values { get; set; }
        }
    }
}
