/*
 * Changes one issued invoice's fiscal exchange rate, and saves or reads back the user's last
 * chosen listing filter. Every endpoint reads the logged-in user from the session first. The
 * exchange-rate change loads the invoice only to check its company against the user's access, then
 * writes the new rate by invoice id. The filter pair shares one user parameter name: saving
 * updates the row if one exists or inserts it otherwise, and reading returns the stored text or
 * null. The nested classes hold only public properties, and WrapperTipoCambioFiscal is the request
 * body of the exchange-rate endpoint.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.WebPages;

using Newtonsoft.Json;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

using DevExpress.Data.Filtering;

using GestionCFE.Utils;
using System.Net.Http.Formatting;
using System.Web.Http.Results;
using System.Transactions;
using System.Web.Routing;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Cylarix;
using Cylarix.LibUcfe;
using System.ServiceModel;

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {
        /// <summary>User parameter holding the user's saved CFE search filters.</summary>
        private const string NOMBRE_PARAMETRO_DEFINICION_FILTROS_CFES = "DEFINICION_FILTROS_CFES";

        // -----------------------------------------------------------------------------------------------------------------
        // Con este webservice se permite cambiar el tipo de cambio en el grupo de monedas Fiscal
        // -----------------------------------------------------------------------------------------------------------------
        [ValidateJsonAntiForgeryToken, AuthorizeApi(feature = Features.ConsultaCfeEmitidos)] // 01.000.151
        [System.Web.Http.HttpPost]
        public string CambiarTipoCambioFiscalCfe(WrapperTipoCambioFiscal request)
        {
            string resultado = "";

            // Any failure in this block, whatever its cause, including a missing session user, is
            // logged and answered as 404 Not Found.
            try
            {
                Usuario usuario = (Usuario)HttpContext.Current.Session[ApplicationConstants.User];
                CfeEmitido cfe = CfeEmitido.Get(request.idCfe, false, false);

                Logger.Instance.Log(LogType.Info, $"CambiarTipoCambioFiscal idCFE: {request.idCfe} tipoCambio { request.tipoCambioFiscal} Usuario: {usuario.Login}");

                // The rate is written only if this check returns without throwing, so the update
                // always follows it.
                Autorizador.autorizarEmpresa(cfe.IdEmpresa);

                CfeEmitido.ActualizarTipoCambioFiscal(request.idCfe, request.tipoCambioFiscal);
            }
            catch (Exception ex)
            {
                resultado = "No se pudo encontrar el CFE";
                Logger.Instance.Log(LogType.Error, resultado, ex);

                throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
            }

            // On success the response is the empty string, because the message set in the catch is
            // never returned and the catch always throws.
            return resultado;
        }

        public class WrapperTipoCambioFiscal
        {
            public long idCfe { get; set; }
            /// <summary>
            /// Nullable, and passed to the update as it arrives.
            /// </summary>
            public decimal? tipoCambioFiscal { get; set; }
        }
        
        public class WrapperConsolidar
        {
            public string archivo { get; set; }
            public string email { get; set; }
            public int id { get; set; }
        }

        public class WrapperPlataforma
        {
            public long idCFE { get; set; }
            public int idPlataforma { get; set; }
        }

        public class WrapperSaldarComprobante
        {
            public long idCFE { get; set; }
            public decimal monto { get; set; }
            public string comentario { get; set; }
        }

        public class WrapperSaldarComprobantesYsaldoInicial
        {
            public string moneda { get; set; }
            public List<WrapperReferencias> listaReferencias { get; set; }
            public int idCliente { get; set; }
            public string comentario { get; set; }

        }

        public class WrapperReferencias
        {
            public long idComprobante { get; set; }
            public decimal monto { get; set; }
            public TipoReferencia referencia { get; set; }

        }

        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ConsultaCfeEmitidos)] // 01.000.151
        [System.Web.Http.HttpPost]
        public void SaveParametrosConfiguracionListadoEmitidos(int? tipoDeFiltro)
        {
            // There is no try here, so a missing session user or a failed read, update or insert
            // reaches the caller.
            Usuario usuario = (Usuario)HttpContext.Current.Session[ApplicationConstants.User];
            Logger.Instance.Log(LogType.Info, $"SaveParametrosConfiguracionListadoEmitidos Empresa: {usuario.NombreFantasiaEmpresa} Usuario: {usuario.Login}");

            // The row is keyed by login and the constant name, so each user keeps a single saved
            // filter value.
            ParametroNvDeUsuario parametroNvDeUsuario = ParametroNvDeUsuario.Get(usuario.Login, NOMBRE_PARAMETRO_DEFINICION_FILTROS_CFES);
            if(parametroNvDeUsuario != null)
            {
                // A null tipoDeFiltro converts to the empty string, so clearing the choice stores
                // an empty value instead of removing the row.
                parametroNvDeUsuario.Valor = Convert.ToString(tipoDeFiltro);
                parametroNvDeUsuario.Update();
            }
            else
            {
                ParametroNvDeUsuario parametroNvUsuario = new ParametroNvDeUsuario();
                parametroNvUsuario.Login = usuario.Login;
                parametroNvUsuario.Nombre = NOMBRE_PARAMETRO_DEFINICION_FILTROS_CFES;
                parametroNvUsuario.Valor = Convert.ToString(tipoDeFiltro);
                parametroNvUsuario.Insert();
            }
        }

        [ValidateJsonAntiForgeryToken, AuthorizeApi(feature = Features.ConsultaCfeEmitidos)] // 01.000.151
        public string GetParametrosConfiguracionListadoEmitidos()
        {
            Usuario usuario = (Usuario)HttpContext.Current.Session[ApplicationConstants.User];
            Logger.Instance.Log(LogType.Info, $"GetParametrosConfiguracionListadoEmitidos Empresa: {usuario.NombreFantasiaEmpresa} Usuario: {usuario.Login}");

            string ultimoParametroSeleccionado = null;
            // Only the lookup is guarded, because a missing session user has already thrown in the
            // log line above.
            try
            {
                ParametroNvDeUsuario parametroNvUsuario = ParametroNvDeUsuario.Get(usuario.Login, NOMBRE_PARAMETRO_DEFINICION_FILTROS_CFES);
                if (parametroNvUsuario != null)
                {
                    ultimoParametroSeleccionado = parametroNvUsuario.Valor;
                }

                return ultimoParametroSeleccionado;
            }
            catch(Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "Error al intentar obtener el ultimo filtro seleccionado", ex);
                // A failure reads the same as "nothing saved": the caller gets null in both cases.
                return null;
            }
        }
    }
}
