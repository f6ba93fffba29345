/*
 * Serves the listing of received CFEs that are pending with the ERP, and lets users tag or untag
 * them. Each search method builds a CfeRecibidoFilterByEstado for the session's company that
 * accepts either of two states, DebeSerEnviadoAlErp or EnviadoAlErpSeEsperaRespuesta. It then
 * queries either a first page with a total count or a later page, and wraps each row in a
 * CfeRecibidoVM together with the company's tag list. GetCfeRecibidoPendientes decodes the CFE
 * type code and dispatches on Filtro. The session must hold "Usuario" and "IdEmpresa" before any
 * of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using F = BelreVex.Cfe.Common.Features;

namespace GestionCFE.Controllers
{
    public partial class CfeRecibidoController : ApiController
    {
        /// <summary>
        /// First-page search by payment method; GetWithFilterByEstadoFirst returns the first tam
        /// rows and reports the full match count through its out parameter, which becomes
        /// cfes.total.
        /// </summary>
        private ListaVM<CfeRecibidoVM> BuscarPorFormaDePagoPrimeraPagina(int tam, string rut, int? formapago, int? idEtiqueta, int? orden)
        {
            // The session user is read here only to name the company and login in the log line.
            Usuario objUser = ((Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, "Filtrado CFE Recibidos de la Empresa: " + objUser.NombreFantasiaEmpresa + ". " + "Rut: " + rut + ". Forma de pago: " + formapago + ". Etiqueta: " + Convert.ToString(idEtiqueta) + " Usuario Login: " + objUser.Login);
            // The two state fields widen the filter to CFEs in either state; formapago and orden
            // are cast from int to their enums, and a null argument stays null.
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado()
            {
                Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"],
                RutEmisor = rut,
                FormaPago = formapago != null ? (FormaPago?)formapago.Value : null,
                CargarEtiquetasCfe = true,
                IdEtiqueta = idEtiqueta,
                Order = orden == null ? null : (CfeRecibidoOrder?)orden.Value
            };
            ListaVM<CfeRecibidoVM> cfes = new ListaVM<CfeRecibidoVM>();
            int tRecords = 0;
            var cfesServer = CfeRecibido.GetWithFilterByEstadoFirst(filtro, tam, out tRecords);

            // rows is created before the null check so a null query result still yields an empty
            // list rather than a null rows field.
            cfes.rows = new List<CfeRecibidoVM>();
            if (cfesServer != null)
            {
                // The company's tags are loaded once per call and handed to every view model built
                // from this page.
                var etiquetasDisponibles = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                cfesServer.ForEach(r => cfes.rows.Add(new CfeRecibidoVM(r, etiquetasDisponibles)));
            }

            // The total comes from the out parameter and is set even when cfesServer is null.
            cfes.total = tRecords;
            return cfes;
        }

        /// <summary>
        /// First-page search by document number; the parameter order differs from
        /// BuscarPorFormaDePagoPrimeraPagina, with rut placed after numero.
        /// </summary>
        private ListaVM<CfeRecibidoVM> BuscarPorNumeroPrimeraPagina(int tam, int? tipoCfe, string serie, int? numero, string rut, int? idEtiqueta, int? orden, bool? cobranza)
        {
            Usuario objUser = ((Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, "Filtrado CFE Recibidos de la Empresa: " + objUser.NombreFantasiaEmpresa + ". " + "Serie: " + serie + ". Numero: " + Convert.ToString(numero) + ". Tipo CFE: " + Convert.ToString(tipoCfe) + ". Rut: " + rut + ". Etiqueta: " + Convert.ToString(idEtiqueta) + " Usuario Login: " + objUser.Login);
            // NumeroDesde and NumeroHasta both take numero, collapsing the range to one exact
            // number; with numero null, both bounds are null.
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado()
            {
                Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"],
                TipoCfe = tipoCfe == null ? null : (CfeTypes?)tipoCfe.Value,
                Cobranza = cobranza,
                Serie = serie,
                NumeroDesde = numero,
                NumeroHasta = numero,
                RutEmisor = rut,
                CargarEtiquetasCfe = true,
                IdEtiqueta = idEtiqueta,
                Order = orden == null ? null : (CfeRecibidoOrder?)orden.Value
            };
            ListaVM<CfeRecibidoVM> cfes = new ListaVM<CfeRecibidoVM>();
            int tRecords = 0;
            var cfesServer = CfeRecibido.GetWithFilterByEstadoFirst(filtro, tam, out tRecords);

            cfes.rows = new List<CfeRecibidoVM>();
            if (cfesServer != null)
            {
                var etiquetasDisponibles = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                cfesServer.ForEach(r => cfes.rows.Add(new CfeRecibidoVM(r, etiquetasDisponibles)));
            }

            cfes.total = tRecords;
            return cfes;
        }

        /* Filtro = 1*/
        private ListaVM<CfeRecibidoVM> BuscarPorNumero(int tam, int page, int? tipoCfe, string serie, int? numero, string rut, int? idEtiqueta, int? orden, bool? cobranza)
        {
            // Later-page counterpart of BuscarPorNumeroPrimeraPagina with the same filter,
            // selected by Filtro 1.
            Usuario objUser = ((Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, "Filtrado CFE Recibidos de la Empresa: " + objUser.NombreFantasiaEmpresa + ". " + "Serie: " + serie + ". Numero: " + Convert.ToString(numero) + ". Tipo CFE: " + Convert.ToString(tipoCfe) + ". Rut: " + rut + ". Etiqueta: " + Convert.ToString(idEtiqueta) + " Pagina: " + page.ToString() + " Usuario Login: " + objUser.Login);
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado()
            {
                Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"],
                TipoCfe = tipoCfe == null ? null : (CfeTypes?)tipoCfe.Value,
                Cobranza = cobranza,
                Serie = serie,
                NumeroDesde = numero,
                NumeroHasta = numero,
                RutEmisor = rut,
                CargarEtiquetasCfe = true,
                IdEtiqueta = idEtiqueta,
                Order = orden == null ? null : (CfeRecibidoOrder?) orden.Value
            };
            ListaVM<CfeRecibidoVM> cfes = new ListaVM<CfeRecibidoVM>();
            // GetWithFilterByEstadoPage takes a page index and has no count output, so this method
            // never assigns cfes.total.
            var cfesServer = CfeRecibido.GetWithFilterByEstadoPage(filtro, tam, page);

            cfes.rows = new List<CfeRecibidoVM>();
            if (cfesServer != null)
            {
                var etiquetasDisponibles = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                cfesServer.ForEach(r => cfes.rows.Add(new CfeRecibidoVM(r, etiquetasDisponibles)));
            }

            return cfes;
        }

        /* Filtro = 2*/
        private ListaVM<CfeRecibidoVM> BuscarPorFormaDePago(int tam, int page, int? formapago, string rut, int? idEtiqueta, int? orden)
        {
            // Later-page counterpart of BuscarPorFormaDePagoPrimeraPagina with the same filter,
            // selected by Filtro 2; cfes.total is likewise not assigned.
            Usuario objUser = ((Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, "Filtrado CFE Recibidos de la Empresa: " + objUser.NombreFantasiaEmpresa + ". " + "Forma de pago: " + formapago + ". Rut: " + rut + ". Etiqueta: " + Convert.ToString(idEtiqueta) + " Pagina: " + page.ToString() + " Usuario Login: " + objUser.Login);
            CfeRecibidoFilterByEstado filtro = new CfeRecibidoFilterByEstado()
            {
                Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"],
                FormaPago = formapago != null ? (FormaPago?)formapago.Value : null,
                RutEmisor = rut,
                CargarEtiquetasCfe = true,
                IdEtiqueta = idEtiqueta,
                Order = orden == null ? null : (CfeRecibidoOrder?)orden.Value
            };
            ListaVM<CfeRecibidoVM> cfes = new ListaVM<CfeRecibidoVM>();
            var cfesServer = CfeRecibido.GetWithFilterByEstadoPage(filtro, tam, page);
            cfes.rows = new List<CfeRecibidoVM>();
            if (cfesServer != null)
            {
                var etiquetasDisponibles = EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"]);
                cfesServer.ForEach(r => cfes.rows.Add(new CfeRecibidoVM(r, etiquetasDisponibles)));
            }
            return cfes;
        }

        /// <summary>
        /// Pending-CFE listing endpoint, restricted to the ListarCfeRecibidos feature and guarded
        /// by the JSON anti-forgery check.
        /// </summary>
        [AuthorizeApi(feature = F.ListarCfeRecibidos)]
        [Utils.ValidateJsonAntiForgeryTokenAttribute]
        public ListaVM<CfeRecibidoVM> GetCfeRecibidoPendientes(int tam, int page, int Filtro, int? TipoCfe, string Serie, int? Numero, string Rut, int? FormaPago, DateTime? FechaDocumentoDesde, DateTime? FechaDocumentoHasta, int? Etiqueta, int? Orden)
        {
            // cobranza remains null when TipoCfe is null, so the type and collection filters
            // receive null.
            bool? cobranza = null;
            // Type codes above 1000 carry an extra trailing digit that marks the collection
            // variant; for example, 1110 becomes 111 by integer division with cobranza true, while
            // 111 keeps its value with cobranza false. A value of exactly 1000 matches neither
            // branch and is passed on unchanged with cobranza null.
            if (TipoCfe != null && TipoCfe > 1000)
            {
                TipoCfe = TipoCfe / 10;
                cobranza = true;
            }
            else if (TipoCfe != null && TipoCfe < 1000)
                cobranza = false;


            // Only Filtro 1 uses TipoCfe, Serie, Numero and cobranza; Filtro 2 uses FormaPago;
            // Filtro 4 uses the document date range. Filtro 3 and any unlisted value fall through
            // to ObtenerComunGetByEstadoPage.
            switch (Filtro)
            {
                case 1:// Buscar por numero exacto
                    return BuscarPorNumero(tam, page, TipoCfe, Serie, Numero, Rut, Etiqueta, Orden, cobranza);
                case 2: //buscar por forma de pago
                    return BuscarPorFormaDePago(tam, page, FormaPago, Rut, Etiqueta, Orden);
                case 4:
                    return ObtenerComunGetByFechaComprobantePage(tam, page, Rut, FechaDocumentoDesde, FechaDocumentoHasta, Etiqueta, Orden);
                case 5:
                    return ObtenerComunGetListaInicialPage(tam, page, Etiqueta, Orden);
                default:
                    return ObtenerComunGetByEstadoPage(tam, page, Etiqueta, Orden);
            }
        }

        /// <summary>
        /// Tagging endpoint, restricted to the EtiquetarCfeRecibidos feature; etiquetar true
        /// assigns the tag to every listed CFE, and false removes it.
        /// </summary>
        [HttpGet]
        [Utils.ValidateJsonAntiForgeryTokenAttribute]
        [AuthorizeApi(feature = F.EtiquetarCfeRecibidos)]
        public void EtiquetarCfe(string etiqueta, string idCfes, bool etiquetar)
        {
            Usuario objUser = ((Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info,"Parametros ingresados: idCfes = " + idCfes + " - Etiqueta = " + etiqueta + " - Etiquetar = " + etiquetar + " - Usuario Login: " + objUser.Login);

            // idCfes is a pipe-separated list in which empty entries are dropped, so "12||15|"
            // yields [12, 15]; a non-numeric entry makes Convert.ToInt64 throw before any
            // authorization or change happens.
            var cfes = idCfes.Split('|').Where(x => x != "").Select(x => Convert.ToInt64(x)).ToList();
            // Each CFE's owning company is passed to the authorizer before any tag change, so one
            // CFE from another company is checked up front rather than partway through the update.
            foreach (var idCfe in cfes)
                Autorizador.autorizarEmpresa(CfeRecibido.Get(idCfe, false, false).IdEmpresa);
            // The tag id is the text after the first character of etiqueta; for example, "t42"
            // gives 42. The tag's company is authorized as well, and all of these checks run
            // before the assign or remove call.
            Autorizador.autorizarEmpresa(EtiquetaCfeRecibido.Get(int.Parse(etiqueta.Substring(1))).IdEmpresa);
            if (etiquetar)
                EtiquetaCfeRecibido.AsignarEtiquetaACfesRecibidos(int.Parse(etiqueta.Substring(1)), cfes);
            else
                EtiquetaCfeRecibido.RemoverEtiquetaDeCfesRecibidos(int.Parse(etiqueta.Substring(1)), cfes);
        }

        /// <summary>
        /// Returns the session company's tags that are not archived; if GetParaEmpresa returns
        /// null, the null-conditional makes the result null instead of throwing.
        /// </summary>
        [ValidateJsonAntiForgeryTokenAttribute]
        [Authorize]
        public List<EtiquetaCfeRecibido> GetEtiquetasNoArchivadasCFERecibidos()
        {
            Usuario objUser = ((Usuario)HttpContext.Current.Session["Usuario"]);
            Logger.Instance.Log(LogType.Info, "Etiquetas No Archivadas CFE Recibidos Empresa: " + objUser.NombreFantasiaEmpresa + " - Usuario Login: " + objUser.Login);

            return EtiquetaCfeRecibido.GetParaEmpresa((int)System.Web.HttpContext.Current.Session["IdEmpresa"])?.
                Where(e => !e.Archivada)?.ToList();
        }
    }
}
