/*
 * Web API actions for company administration. They decide whether switching company needs a new
 * ADS login, query a DGI code for a RUT with the company's certificate, list distributors, store a
 * per-user homologation flag, list printed representations and build the subscription status
 * returned as SGSWrapper. GetStatusSGS loads subscriptions, picks one, asks SGS.SGSStatus, saves
 * the resulting SgsInfo text as a company parameter, then calls FillSgsWrapperResult, which runs
 * GetLimiteDePlan and ObtenerAtributosDeReporteSumpays. State is shared through the session:
 * Usuario, UserKey, TokenKey, IdEmpresaAutorizada, AccesoIrContingencias, PlanesPermitenCupon and
 * ErrorPlanSuperaLimite.
 */
using System;
using Sumpays;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web;
using GestionCFE.Utils;
using System.Xml.Linq;
using static GestionCFE.Utils.Sumpays;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController : System.Web.Http.ApiController
    {

        /// <summary>
        /// Returns true only when the target company uses ADS and the current company either does
        /// not use ADS or differs in domain path or domain name. If both use ADS with the same path
        /// and name, the existing login carries over and false is returned. A target that does not
        /// exist or does not use ADS gives false.
        /// </summary>
        [AuthorizeAttribute]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public bool ADSParaCambiarEmpresa(string currentEmpresaRut, string empresaRut)
        {
            Empresa emp = Empresa.Get(currentEmpresaRut);
            Empresa newEmp = Empresa.Get(empresaRut);
            if ((emp.TipoAutenticacionUsuarios == TipoAutenticacionUsuarios.ADS) && (newEmp != null) && (newEmp.TipoAutenticacionUsuarios == TipoAutenticacionUsuarios.ADS))
            {
                if ((emp.PathDominioAds == newEmp.PathDominioAds) && (emp.NombreDominioAds == newEmp.NombreDominioAds))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if ((newEmp != null) && (newEmp.TipoAutenticacionUsuarios == TipoAutenticacionUsuarios.ADS))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a pair whose key is the DGI code and whose value is a message for the user. On
        /// every error path the key is null and the value holds the text to show; on success the
        /// value is empty.
        /// </summary>
        [AuthorizeApi(feature = Features.EMPRESA_ADMINISTRACION_C)]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public KeyValuePair<string, string> ConsultarCodigoDGI(string rut)
        {
            string result = null;

            Empresa emp = Empresa.Get(rut);

            int idEmpresa;
            if (System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"] != null)
                idEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"];
            else
                idEmpresa = emp.Id;

            // Authorization is checked against the looked-up company before its certificate is
            // used for the query.
            GestionCFE.Utils.Autorizador.autorizarEmpresa(emp.Id);

            if (string.IsNullOrWhiteSpace(emp.UriCertificado))
            {
                return new KeyValuePair<string, string>(result, "No ha cargado el certificado de la empresa para realizar la consulta.");
            }
            else
            {
                // Signs the query with the company's own certificate, key and RUT, while the rut
                // argument is the RUT being queried.
                string xmlResponse = Empresa.ConsultarRutDgi(emp.UriCertificado, emp.ClaveCertificado, emp.Rut, rut, true);
                if (String.IsNullOrEmpty(xmlResponse))
                {
                    return new KeyValuePair<string, string>(result, "No se obtuvo respuesta de servicio de consulta.");
                }
                else if ((xmlResponse.StartsWith("<Rut>")) || (xmlResponse.StartsWith(Cylarix.Ucfe.Core.UcfeMessages.RespuestaConsultaRut.InitTag)))
                    return new KeyValuePair<string, string>(result, xmlResponse.Replace("=", ";"));
                else if (xmlResponse.StartsWith("<errNodo>")) return new KeyValuePair<string, string>(result, xmlResponse.Replace("=", ";") + "\n\nVuelva a intentar en unos minutos.");
                else
                {
                    // Any other response is parsed as XML and read along retORespuestaACERoot,
                    // getCapsResponse, Codigo under the root's default namespace. Element returns
                    // null for a missing name, so a response without this path throws here instead
                    // of producing a message.
                    XDocument xDoc = XDocument.Parse(xmlResponse);
                    XNamespace xmlns = xDoc.Root.GetDefaultNamespace();
                    XElement dgiResponse = xDoc.Root;
                    string codigoDGI = dgiResponse.Element(xmlns + "retORespuestaACERoot").Element(xmlns + "getCapsResponse").Element(xmlns + "Codigo").Value;

                    return new KeyValuePair<string, string>(codigoDGI, "");
                }
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when no distributors exist, so callers must check
        /// for null. Each item pairs a distributor Id with its Nombre.
        /// </summary>
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeAttribute]
        public List<Tuple<int, string>> GetDistribuidores()
        {
            List<Distribuidor> distribuidores = Distribuidor.GetDistribuidores();
            List<Tuple<int, string>> result = null;

            if ((distribuidores != null) && (distribuidores.Count > 0))
            {
                result = new List<Tuple<int, string>>();
                foreach (var d in distribuidores)
                {
                    Tuple<int, string> tupDistribuidor = new Tuple<int, string>(d.Id, d.Nombre);
                    result.Add(tupDistribuidor);
                }

            }

            return result;
        }

        /// <summary>
        /// Inserts or updates the per-user parameter EstadoHomologacionVisible with the given
        /// value. Errors from Insert or Update are logged and swallowed, so the caller gets no
        /// failure signal; the lookup before the try is not covered.
        /// </summary>
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public void SaveEstadoHomologacionVisible(string estado)
        {
            var usr = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("Ingreso a la función SaveEstadoHomologacionVisible. Estado:{0}. Usuario: {1}", estado, usr.Login));
            var item = BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(usr.Login, "EstadoHomologacionVisible");
            try
            {
                if (item == null)
                {
                    item = new ParametroNvDeUsuario() { Login = usr.Login, Nombre = "EstadoHomologacionVisible", Valor = estado };
                    item.Insert();
                }
                else
                {
                    item.Valor = estado;
                    item.Update();
                }
            }

            catch (Exception e)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, e.Message, e);
            }
        }

        /// <summary>
        /// Reads the same per-user parameter that SaveEstadoHomologacionVisible writes, and returns
        /// an empty string both when it is missing and when the lookup throws.
        /// </summary>
        [AuthorizeApi(feature = Features.HOMOLOGACION)]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public string LoadEstadoHomologacionVisible()
        {
            var usr = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("Ingreso a la función LoadEstadoHomologacionVisible. Usuario: {0}", usr.Login));
            try
            {
                return BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(usr.Login, "EstadoHomologacionVisible")?.Valor ?? "";
            }
            catch (Exception e)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, e.Message, e);
                return "";
            }
        }

        /// <summary>
        /// Checks that the session user may act on idEmpresa before delegating to
        /// CFEEmitidosController.getRepImpresas. The int tipoCfe is cast to CfeTypes as given.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.EMPRESA_ADMINISTRACION_C)]
        public List<string> GetRepImpresasEmpresa(int tipoCfe, bool esRollo, int idEmpresa, bool esCobranza)
        {
            var usr = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("Ingreso a la función EmpresaController > GetRepImpresasEmpresa. Usuario: {0}", usr.Login));
            GestionCFE.Utils.Autorizador.autorizarEmpresa(idEmpresa);
            return CFEEmitidosController.getRepImpresas((CfeTypes)tipoCfe, idEmpresa, esRollo, esCobranza);
        }

        [ValidateJsonAntiForgeryToken]
        [HttpGet]
        public SGSWrapper GetStatusSGS()
        {
            // Resets the blocking flag on every call, so a block set by an earlier call lasts only
            // until GetLimiteDePlan decides again.
            System.Web.HttpContext.Current.Session["ErrorPlanSuperaLimite"] = false;
            SGSWrapper sgsWrapperResult = null;
            GestionCFE.Utils.SGS.SGSResponse resultado = null;

            BelreVex.Cfe.Common.Entities.Usuario usr = (BelreVex.Cfe.Common.Entities.Usuario)System.Web.HttpContext.Current.Session["Usuario"];
            string apikey = (string)System.Web.HttpContext.Current.Session["UserKey"];
            string token = (string)System.Web.HttpContext.Current.Session["TokenKey"];
            string rutEmpresa = usr.RutEmpresa;
            try
            {
                List<SubscriptionSumpays> subsList = new List<SubscriptionSumpays>();

                subsList = Utils.Sumpays.GetSubscriptions(token, apikey, rutEmpresa);

                // The chosen subscription may be null; the null-conditional then passes a null id
                // to GetCustomFields.
                SubscriptionSumpays subscription = Utils.Sumpays.GetFirstSubscriptionActiveSuspendedInactiveCanceled(subsList);
                List<CustomFieldValueIntegrationResponse> customFields = Utils.Sumpays.GetCustomFields(token, apikey, subscription?.SubscriptionId);

                resultado = GestionCFE.Utils.SGS.SGSStatus(rutEmpresa, subsList, subscription, customFields, token, apikey);

                // With no status from SGS, the wrapper falls back to the SgsInfo text saved by an
                // earlier successful call for the authorized company.
                if (resultado == null)
                {
                    sgsWrapperResult = new SGSWrapper();
                    sgsWrapperResult.SgsInfo = ParametroNvDeEmpresa.Get((int)System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"], "SgsInfo")?.Valor;
                    sgsWrapperResult = FillSgsWrapperResult(sgsWrapperResult, rutEmpresa, subsList, subscription, customFields);
                }
                else
                {
                    sgsWrapperResult = new SGSWrapper();
                    // SgsInfo is built as three ';'-separated parts: canLogin, message, plan. For
                    // example, a true canLogin, a null message and plan Starter give
                    // "True;;Starter".
                    sgsWrapperResult.SgsInfo = (resultado.canLogin).ToString();
                    if (resultado.message != null)
                    {
                        sgsWrapperResult.SgsInfo += ";" + resultado.message.ToString();
                    }
                    else
                    {
                        sgsWrapperResult.SgsInfo += ";";
                    }
                    if ((resultado.plan != null) && (resultado.plan != ""))
                    {
                        // This session entry must be present, because unboxing a null to bool
                        // throws.
                        bool permitirInformesYContingencia = (bool)System.Web.HttpContext.Current.Session["AccesoIrContingencias"];
                        // The ERP activation prompt shows only when contingency access is not
                        // allowed, the plan matches Trial or Starter ignoring case, and the user's
                        // PanelErp parameter is not "RON".
                        sgsWrapperResult.SgsMostrarActivarFuncionesERP = (!permitirInformesYContingencia) && (((resultado.plan.ToUpper() == GestionCFE.Utils.SGS.SGSPlanTrial.ToUpper()) || (resultado.plan.ToUpper() == GestionCFE.Utils.SGS.SGSPlanStarter.ToUpper())) && (BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(usr.Login, "PanelErp")?.Valor != "RON"));
                        if (sgsWrapperResult.SgsMostrarActivarFuncionesERP)
                        {
                            // The support address comes from the system parameter
                            // CorreoSoporteVentas, with a built-in default when that parameter is
                            // absent.
                            sgsWrapperResult.correoSoporte = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get("CorreoSoporteVentas")?.Valor ?? "soporte@ventas.example";
                        }
                        sgsWrapperResult.SgsInfo += ";" + resultado.plan;
                    }
                    else
                    {
                        sgsWrapperResult.SgsInfo += ";";
                    }
                    // Saves SgsInfo so that later calls can fall back to it when SGS returns
                    // nothing or fails. Get is used only to choose between Update and Insert; the
                    // new object already carries IdEmpresa and Nombre.
                    ParametroNvDeEmpresa empParSgsDet = new ParametroNvDeEmpresa();
                    empParSgsDet.Nombre = "SgsInfo";
                    empParSgsDet.Valor = sgsWrapperResult.SgsInfo;
                    empParSgsDet.IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"];
                    if (ParametroNvDeEmpresa.Get((int)System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"], "SgsInfo") != null)
                    {
                        empParSgsDet.Update();
                    }
                    else
                    {
                        empParSgsDet.Insert();
                    }

                    // Runs after the save because GetLimiteDePlan matches coupon names against the
                    // SgsInfo text built above.
                    sgsWrapperResult = FillSgsWrapperResult(sgsWrapperResult, rutEmpresa, subsList, subscription, customFields);
                    // The link fields are copied whenever linkText is not the empty string, which
                    // includes a null linkText.
                    if (resultado.linkText != "")
                    {
                        sgsWrapperResult.linkText = resultado.linkText;
                        sgsWrapperResult.additionalText = resultado.additionalText;
                    }
                }
            }
            catch (WebException err)
            {
                // When the SGS call fails, the subscription data is fetched again so the wrapper
                // can still be filled. Exceptions from these repeated calls are not caught here.
                string errMsg = "Falló la invocación a Sgs";
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, errMsg, err);
                List<SubscriptionSumpays> subsList = new List<SubscriptionSumpays>();
                subsList = Utils.Sumpays.GetSubscriptions(token, apikey, rutEmpresa);
                SubscriptionSumpays subscription = Utils.Sumpays.GetFirstSubscriptionActiveSuspendedInactiveCanceled(subsList);
                List<CustomFieldValueIntegrationResponse> customFields = Utils.Sumpays.GetCustomFields(token, apikey, subscription?.SubscriptionId);


                // A 404 from SGS makes the action return null. Any other WebException falls back
                // to the saved SgsInfo text.
                if ((err.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    sgsWrapperResult = null;
                }
                else
                {
                    sgsWrapperResult = new SGSWrapper();
                    sgsWrapperResult.SgsInfo = ParametroNvDeEmpresa.Get((int)System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"], "SgsInfo")?.Valor;
                    sgsWrapperResult = FillSgsWrapperResult(sgsWrapperResult, rutEmpresa, subsList, subscription, customFields);
                }

            }

            return sgsWrapperResult;
        }

        /// <summary>
        /// Runs the plan-limit check first, then the report attributes. Each step has its own try,
        /// so a failure in one is logged and the other still runs. The wrapper is returned with
        /// whatever the steps completed.
        /// </summary>
        private SGSWrapper FillSgsWrapperResult(SGSWrapper sgsWrapperResult, string rutEmpresa, List<SubscriptionSumpays> subsList, SubscriptionSumpays subscription, List<CustomFieldValueIntegrationResponse> customFields)
        {
            try
            {
                List<string> tiposCuponesPermitidos = (List<string>)System.Web.HttpContext.Current.Session["PlanesPermitenCupon"];

                string apikey = (string)System.Web.HttpContext.Current.Session["UserKey"];
                string token = (string)System.Web.HttpContext.Current.Session["TokenKey"];
                try
                {
                    sgsWrapperResult = GetLimiteDePlan(sgsWrapperResult, rutEmpresa, token, apikey, subsList, tiposCuponesPermitidos);
                }
                catch (Exception error)
                {
                    Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "Error al informar limite de plan desde FillSgsWrapper", error);
                }

                try
                {
                    sgsWrapperResult = ObtenerAtributosDeReporteSumpays(sgsWrapperResult, token, apikey, subsList, subscription, customFields);
                }
                catch (Exception err2)
                {
                    Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, "Error al informar DiscountWrapper desde FillSgsWrapper", err2);
                }
            }
            catch (Exception error)
            {
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Error, error);
            }

            return sgsWrapperResult;
        }

        /// <summary>
        /// Gives the start date for counting issued CFE this year. An account created earlier in
        /// the current year counts from its creation date; an older account, or one with no
        /// creation date, counts from January 1 of the current year.
        /// </summary>
        private DateTime GetFechaCreacionCuentaPeroSoloConElAnio(SubscriptionSumpays suscription)
        {
            if (!suscription.AccountCreationDate.HasValue)
            {
                //si no esta informada se usa el 01/01/[ANIO_ACTUAL]
                Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Debug, $"GetLimiteDePlan - Campo AccountCreationDate no viene informado en la respuesta, se configura como 01/01/anio actual.");
                return new DateTime(DateTime.Now.Year, 1, 1);
            }

            DateTime fechaDeLaSub = suscription.AccountCreationDate.Value;

            int anioActual = DateTime.Now.Year;

            if (fechaDeLaSub.Year == anioActual)
            {
                return fechaDeLaSub; //si la sub se creó este anio, se devuelve la fecha de creacion de cuenta como fecha
            }

            //si la cuenta se creó años atrás, se devuelve el anio actual 01/01/thisyear
            return new DateTime(anioActual, 1, 1);
        }

        /// <summary>
        /// Acts only when SgsInfo contains, as a substring, one of the coupon names from the
        /// session. It then takes the first Active or Suspended subscription whose ConditionCoupon
        /// exactly equals one of those names and whose plan feature has a limit, compares the CFE
        /// issued since GetFechaCreacionCuentaPeroSoloConElAnio with that limit, and sets an alert,
        /// and possibly a block, on the wrapper.
        /// </summary>
        private SGSWrapper GetLimiteDePlan(SGSWrapper sgsWrapperResult, string rut, string token, string apikey, List<SubscriptionSumpays> subsList, List<string> cuponesQueAfectanLimiteDePlan)
        {
            if (sgsWrapperResult.SgsInfo != null && cuponesQueAfectanLimiteDePlan != null && cuponesQueAfectanLimiteDePlan.Any(c => sgsWrapperResult.SgsInfo.Contains(c)))
            {
                if (subsList != null && subsList.Count > 0)
                {
                    foreach (SubscriptionSumpays sub in subsList)
                    {
                        if ((sub.State == SubscriptionState.Active || sub.State == SubscriptionState.Suspended) && cuponesQueAfectanLimiteDePlan.Any(p => p == sub.ConditionCoupon))
                        {
                            FeatureSumpays planArtificialConLimiteYUsoActual = GestionCFE.Utils.Sumpays.GetFeatureLimitePlan(token, apikey, sub.PlanId);
                            if (planArtificialConLimiteYUsoActual != null && planArtificialConLimiteYUsoActual.Limit != null)
                            {
                                DateTime createDateUsage = GetFechaCreacionCuentaPeroSoloConElAnio(sub);
                                // Counts CFE issued by the session's authorized company from the
                                // start date until now, not by the company the subscription
                                // belongs to.
                                int cfesCompradosEnAnio = BelreVex.Cfe.Common.Entities.Empresa.ContarCfeEmitidoEnRangoFechas((int)System.Web.HttpContext.Current.Session["IdEmpresaAutorizada"], createDateUsage, System.DateTime.Now);
                                if (SuperaLimiteDePlan(planArtificialConLimiteYUsoActual, cfesCompradosEnAnio))
                                {
                                    sgsWrapperResult.mensajeAlertaSuperaLimiteDePlan = "Ha llegado al máximo de CFE habilitados en el calendario o tiene un registro de pago pendiente. Habilite o suprima el bloqueo de forma permanente para que no vuelva a ocurrir";

                                    bool coberturaExtension = false;

                                    GestionCFE.Utils.Sumpays.UsageControl uc = GestionCFE.Utils.Sumpays.GetUsageControl(token, apikey, sub.SubscriptionId);

                                    if (uc != null && uc.PlanControlFeatureLimits == true)
                                    {
                                        // Emission is blocked when the plan enforces feature
                                        // limits and either the ignore flag is not true or it is
                                        // true with an expiry that has already passed in UTC. An
                                        // ignore flag with no expiry date therefore leaves
                                        // emission allowed.
                                        coberturaExtension = (uc.IgnoreControlFeatureLimits != true) || (uc.IgnoreControlFeatureLimits == true && uc.IgnoreControlFeatureLimitsUntil != null && DateTime.Compare(uc.IgnoreControlFeatureLimitsUntil.Value, DateTime.UtcNow) < 0);
                                    }

                                    if (coberturaExtension)
                                    {
                                        // Besides the wrapper flag, the session flag is set so
                                        // other requests in the session can see that the limit was
                                        // exceeded.
                                        sgsWrapperResult.bloquearEmision = true;
                                        sgsWrapperResult.mensajeAlertaSuperaLimiteDePlan = "Debe habilitar la emisión para cubrir la extensión.";
                                        HttpContext.Current.Session["ErrorPlanSuperaLimite"] = true;
                                    }
                                    else
                                    {
                                        sgsWrapperResult.bloquearEmision = false;
                                    }
                                }
                                else if (PorSuperarLimiteDePlan(planArtificialConLimiteYUsoActual, cfesCompradosEnAnio))
                                {
                                    // Remaining CFE, clamped at zero. For example, a limit of 1000
                                    // with 950 issued passes the 900 threshold and reports 50 of
                                    // 1000.
                                    int disponible = Math.Max(planArtificialConLimiteYUsoActual.Limit.Value - cfesCompradosEnAnio, 0);
                                    
                                    sgsWrapperResult.mensajeAlertaSuperaLimiteDePlan =
                                        string.Format("Aún dispone de {0} CFE de {1} para enviar.",
                                            disponible, planArtificialConLimiteYUsoActual.Limit.Value);
                                }
                                // Stops after the first subscription that has a limited plan
                                // feature. Subscriptions whose feature has no limit do not end the
                                // loop.
                                break;
                            }
                        }
                    }
                }
            }

            return sgsWrapperResult;
        }

        /// <summary>
        /// True once usage reaches the limit: with a limit of 1000, 999 issued gives false and 1000
        /// gives true. A missing feature or limit gives false.
        /// </summary>
        private bool SuperaLimiteDePlan(FeatureSumpays featureSumPays, int cfesCompradosEnAnio)
        {
            if (featureSumPays == null || featureSumPays.Limit == null)
            {
                return false;
            }

            return cfesCompradosEnAnio >= featureSumPays.Limit;
        }

        /// <summary>
        /// The warning threshold is 90% of the limit, rounded down. A limit of 15 gives 13.5,
        /// floored to 13, so 13 issued already warns. A limit of zero returns false here; in that
        /// case SuperaLimiteDePlan is true for any count, so this check is never reached.
        /// </summary>
        private bool PorSuperarLimiteDePlan(FeatureSumpays featureSumPays, int cfesCompradosEnAnio)
        {
            if (featureSumPays == null || featureSumPays.Limit == null || featureSumPays.Limit == 0)
            {
                return false;
            }

            int limite = featureSumPays.Limit.Value;
            int porSuperar = (int)Math.Floor(limite * 0.9);
            return cfesCompradosEnAnio >= porSuperar;
        }

    }

}
