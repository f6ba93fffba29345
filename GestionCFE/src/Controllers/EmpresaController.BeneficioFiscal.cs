/*
 * Handles the fiscal-benefit declaration flow against the Sumpays subscription integration, along
 * with a few company endpoints. ObtenerAtributosDeReporteSumpays decides whether the
 * fiscal-benefit menu is shown by scanning the company's subscriptions' custom fields, and stores
 * the matching subscription id in session. PostDeclaracionDeCumplimientoBeneficioFiscal later
 * reads that id back. It completes and signs the declaration, builds an update DTO through
 * AgregarClienteBeneficioFiscal and SumpaysTags, posts it to the integration and writes an audit
 * entry. Session keys for the user, company id, integration host and api key are shared state. The
 * visibility check must have stored the subscription id before a declaration is posted, since the
 * int casts need that key present.
 */
using System;
using Sumpays;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using BelreVex.Cfe.Common;
using Cylarix.GestionUcfe.Logging;
using System.Web;
using BelreVex.Cfe.Common.Entities;
using System.Net.Http.Headers;
using System.Web.Hosting;
using GestionCFE.Utils;
using Newtonsoft.Json;
using static GestionCFE.Utils.Sumpays;
using GestionCFE.Models;
using System.Net.Http.Formatting;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController : ApiController
    {
        public class AutorizarGoogleApiRequest
        {
            public int IdEmpresa { get; set; }

            public string Code { get; set; }
        }     

        /// <summary>
        /// Payload returned by GetEmpresaYSucursalesDropDownList; Logo holds only the third
        /// '|'-separated segment of the company's logo/color string.
        /// </summary>
        public class EmpresaSucursalesLogo
        {
            public int idEmpresa { get; set; }

            public string Telefono { get; set; }

            public string Correo { get; set; }

            public string RazonSocial { get; set; }

            public string NombreComercial { get; set; }

            public List<SucursalResumido> Sucursales { get; set; }

            public string Logo { get; set; }
        }

        /// <summary>
        /// Sets MostrarBeneficioFiscal only when the user has the VisorBeneficioFiscal feature, the
        /// SumpaysHabilitado session flag is true, and a subscription has the MenuCFE custom field
        /// with the MenuCFEVerMenuBeneficioFiscal option selected. The first qualifying
        /// subscription in list order wins. The subscription/customFields pair lets a caller pass
        /// fields it already fetched for one subscription, saving a remote call for that one.
        /// </summary>
        private SGSWrapper ObtenerAtributosDeReporteSumpays(SGSWrapper wrapper, string host, string apiKey, List<SubscriptionSumpays> subscriptions, SubscriptionSumpays subscription, List<CustomFieldValueIntegrationResponse> customFields)
        {
            var visible = false;

            var usuarioLogueado = (Usuario)HttpContext.Current.Session["Usuario"];

            if (GestionCFE.Utils.Autorizador.autorizarFeatureUsuario(Features.VisorBeneficioFiscal))
            {
                // The direct (bool) cast needs the session key to exist and hold a boolean; a
                // missing key fails on unboxing instead of reading as false.
                if ((bool)HttpContext.Current.Session["SumpaysHabilitado"])
                {
                    foreach (var currentSubscription in subscriptions)
                    {
                        // Suspended subscriptions qualify just like Active ones, but only monthly
                        // recurrence is considered.
                        if ((currentSubscription.State == SubscriptionState.Active || currentSubscription.State == SubscriptionState.Suspended) && currentSubscription.PlanRecurrence == PlanRecurrence.Mensual)
                        {
                            List<CustomFieldValueIntegrationResponse> cfs;
                            // Supplied custom fields are reused only when they belong to this same
                            // subscription and are non-null; otherwise the fields are fetched
                            // remotely for each candidate subscription.
                            if (subscription != null && currentSubscription.SubscriptionId == subscription.SubscriptionId && customFields != null) cfs = customFields;
                            else cfs = Utils.Sumpays.GetCustomFields(host, apiKey, currentSubscription.SubscriptionId);

                            foreach (var customField in cfs)
                            {
                                if (customField.FieldExternalId == Sumpays.CommonCustomFieldsEnum.MenuCFE.ToString())
                                {
                                    foreach (var selectedOption in customField.SelectedOptions)
                                    {
                                        if (selectedOption.ExternalId == Sumpays.CommonCustomFieldsEnum.MenuCFEVerMenuBeneficioFiscal.ToString())
                                        {
                                            visible = true;
                                            // This break leaves only the options loop; the check
                                            // below leaves the custom-field loop and the one after
                                            // it leaves the subscription loop, so all three levels
                                            // stop at the first match.
                                            break;
                                        }
                                    }
                                }

                                if (visible) break;
                            }
                        }

                        if (visible)
                        {
                            // This id is what AgregarClienteBeneficioFiscal and
                            // PostDeclaracionDeCumplimientoBeneficioFiscal read back. When nothing
                            // matches, the key is not written here and any earlier value stays in
                            // session.
                            HttpContext.Current.Session["SumpaysSubscriptionIdFiltradoBeneficioFiscal"] = currentSubscription.SubscriptionId;
                            break;
                        }
                    }
                }
            }

            wrapper.MostrarBeneficioFiscal = visible;

            // The literal flags are copied whatever the visibility result; Convert.ToBoolean turns
            // a missing (null) session value into false.
            var beneficioFiscalEsE = Convert.ToBoolean(HttpContext.Current.Session["BeneficioFiscalEsE"]);
            wrapper.BeneficioFiscalLiteralE = beneficioFiscalEsE;

            var cfeSinCAE = Convert.ToBoolean(HttpContext.Current.Session["CFESinCAE"]);
            wrapper.SinCaeLiteralE = cfeSinCAE;

            return wrapper;
        }

        /// <summary>
        /// Returns the list stored as JSON text in the SeleccionadasDeclaracionBeneficioFiscal
        /// custom field, or an empty list when the field is absent or its text is empty. If the
        /// field occurs more than once, the last non-empty one wins.
        /// </summary>
        private List<string> GetOpcionesSeleccionadasAdhesionYDeclaracionBeneficioFiscal(string host, string apiKey, int subscriptionId)
        {
            var tags = new List<string>();

            var customFields = Utils.Sumpays.GetCustomFields(host, apiKey, subscriptionId);

            foreach (var customField in customFields)
            {
                if (customField.FieldExternalId == Sumpays.BeneficioFiscalCustomFieldsEnum.SeleccionadasDeclaracionBeneficioFiscal.ToString())
                {
                    // The switch has only a default branch, so every field type is read through
                    // StringValue.
                    switch (customField.FieldType)
                    {
                        default:
                            if (!string.IsNullOrEmpty(customField.StringValue))
                            {
                                tags = JsonConvert.DeserializeObject<List<string>>(customField.StringValue);
                            }
                            break;
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// Builds the subscription update for a signed declaration. For option II with adhesion,
        /// SumpaysTags adds ADHER_EFCDEDPUB and removes the other two tags. The custom fields then
        /// carry the delivery date, the optional start date, the closing date,
        /// AdhereBeneficioFiscal_Si, the option II value, FirmaDDJJ, the signature history and the
        /// MenuCFE choice.
        /// </summary>
        private UpdateSubscriptionIntegrationDto AgregarClienteBeneficioFiscal(DeclaracionBeneficioFiscal declaracion, string firma)
        {
            var oNew = new UpdateSubscriptionIntegrationDto();

            SumpaysTags(declaracion, oNew);

            oNew.CustomFieldValues = new List<CustomFieldValueIntegrationDto>();
            oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.FechaEntregaFormaBeneficioFiscal.ToString(), DateValue = declaracion.FechaEntregaFormaBeneficioFiscal });
            // FechaInicioActividad is sent only when set, while FechaCierreEjercicioContable is
            // always sent, even when null after PrepararDeclaracionBeneficioFiscalConSegunAdhesion
            // cleared it.
            if (declaracion.FechaInicioActividad != null)
            {
                oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.FechaInicioActividad.ToString(), DateValue = declaracion.FechaInicioActividad });
            }
            oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.FechaCierreEjercicioContable.ToString(), DateValue = declaracion.FechaCierreEjercicioContable });
            oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.AdhereBeneficioFiscal.ToString(), SelectedOptionExternalIds = new List<string> { (!declaracion.AdihereBeneficioFiscal ? BeneficioFiscalOptionsEnum.AdhereBeneficioFiscal_No.ToString() : BeneficioFiscalOptionsEnum.AdhereBeneficioFiscal_Si.ToString()) } });
            switch (declaracion.OpcionBeneficioFiscal)
            {
                case OpcionBeneficioFiscalEnum.Opcion_I_Tradicional:
                    oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.OpcionParaBeneficioFiscal.ToString(), SelectedOptionExternalIds = new List<string> { BeneficioFiscalOptionsEnum.OpcionParaBeneficioFiscal_I_Tradicional.ToString() } });
                    break;
                case OpcionBeneficioFiscalEnum.Opcion_II_DiferimientoDeducciones:
                    oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.OpcionParaBeneficioFiscal.ToString(), SelectedOptionExternalIds = new List<string> { BeneficioFiscalOptionsEnum.OpcionParaBeneficioFiscal_II_DiferimientoDeducciones.ToString() } });
                    break;
                case OpcionBeneficioFiscalEnum.Opcion_III_DiferimientoGastosPublicidad:
                    oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.OpcionParaBeneficioFiscal.ToString(), SelectedOptionExternalIds = new List<string> { BeneficioFiscalOptionsEnum.OpcionParaBeneficioFiscal_III_DiferimientoGastosPublicidad.ToString() } });
                    break;
                // Reached when OpcionBeneficioFiscal is null, as it is for a non-adhering
                // declaration. The option field is then sent with no selected option.
                default:
                    oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.OpcionParaBeneficioFiscal.ToString() });
                    break;
            }
            oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.FirmaDDJJ.ToString(), StringValue = firma });

            var host = (string)HttpContext.Current.Session["SumpaysIntegrationUrl"];
            var apiKey = (string)HttpContext.Current.Session["SumpaysApiKeyAdminIntegracion"];
            // The int cast needs the id that ObtenerAtributosDeReporteSumpays stored in session;
            // the existing history is then fetched again from the integration, not taken from the
            // earlier scan.
            var subscriptionId = (int)HttpContext.Current.Session["SumpaysSubscriptionIdFiltradoBeneficioFiscal"];
            var tagsAnteriores = GetOpcionesSeleccionadasAdhesionYDeclaracionBeneficioFiscal(host, apiKey, subscriptionId);
            // Appends the new signature to the previous ones so the history accumulates: a stored
            // ["x"] is sent back as ["x", firma].
            tagsAnteriores.Add(firma);

            oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = BeneficioFiscalCustomFieldsEnum.SeleccionadasDeclaracionBeneficioFiscal.ToString(), StringValue = JsonConvert.SerializeObject(tagsAnteriores) });

            // MenuCFE is sent with the single option MenuCFEBeneficioFiscalAdherirse.
            oNew.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = Sumpays.CommonCustomFieldsEnum.MenuCFE.ToString(), SelectedOptionExternalIds = new List<string> { Sumpays.CommonCustomFieldsEnum.MenuCFEBeneficioFiscalAdherirse.ToString() } });
            return oNew;
        }

        /// <summary>
        /// Every branch creates fresh add and remove lists, adds the tag for the chosen option and
        /// removes the other two. The default branch, which covers a null option, adds nothing and
        /// removes all three.
        /// </summary>
        private void SumpaysTags(DeclaracionBeneficioFiscal declaracion, UpdateSubscriptionIntegrationDto o)
        {
            switch (declaracion.OpcionBeneficioFiscal)
            {
                case OpcionBeneficioFiscalEnum.Opcion_I_Tradicional:
                    o.TagsToAdd = new List<string>();
                    o.TagsToRemove = new List<string>();
                    o.TagsToAdd.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFC.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCDEDPUB.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCEINV.ToString());
                    break;
                case OpcionBeneficioFiscalEnum.Opcion_II_DiferimientoDeducciones:
                    o.TagsToAdd = new List<string>();
                    o.TagsToRemove = new List<string>();
                    o.TagsToAdd.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCDEDPUB.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFC.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCEINV.ToString());
                    break;
                case OpcionBeneficioFiscalEnum.Opcion_III_DiferimientoGastosPublicidad:
                    o.TagsToAdd = new List<string>();
                    o.TagsToRemove = new List<string>();
                    o.TagsToAdd.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCEINV.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFC.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCDEDPUB.ToString());
                    break;
                default:
                    o.TagsToAdd = new List<string>();
                    o.TagsToRemove = new List<string>();
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCEINV.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFC.ToString());
                    o.TagsToRemove.Add(Sumpays.BeneficioFiscalTagsEnum.ADHER_EFCDEDPUB.ToString());
                    break;
            }
        }

        /// <summary>
        /// Endpoint protected by the JSON anti-forgery check. It fills in server-side fields, signs
        /// the declaration, pushes the update to the subscription stored in session and records the
        /// action in the user's audit log.
        /// </summary>
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        public void PostDeclaracionDeCumplimientoBeneficioFiscal([FromBody]DeclaracionBeneficioFiscal declaracion)
        {
            var usuarioLogueado = (Usuario)HttpContext.Current.Session["Usuario"];

            var host = (string)HttpContext.Current.Session["SumpaysIntegrationUrl"];
            var apiKey = (string)HttpContext.Current.Session["SumpaysApiKeyAdminIntegracion"];

            Logger.Instance.Log(LogType.Info, string.Format("Dto_EmpresaRUT recibido desde cliente: {0}", usuarioLogueado.Login));

            var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get((int)HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa]);

            // The server overwrites the delivery date with UTC now and the name and login from the
            // session user, so client values for these are ignored. With Nombres set and Apellidos
            // empty, the joined "Nombres " is trimmed to just the first names.
            declaracion.FechaEntregaFormaBeneficioFiscal = DateTime.UtcNow;
            declaracion.NombreCompleto = ((string.IsNullOrEmpty(usuarioLogueado.Nombres) ? "" : usuarioLogueado.Nombres) + " " + (!string.IsNullOrEmpty(usuarioLogueado.Apellidos) ? usuarioLogueado.Apellidos : "")).Trim();
            declaracion.NombreDeUsuario = usuarioLogueado.Login;

            // Clearing the fields for non-adhering declarations happens before signing, so the
            // signature covers the cleared values.
            declaracion = PrepararDeclaracionBeneficioFiscalConSegunAdhesion(declaracion);

            // The signature is produced before the DTO is built because it is both stored as
            // FirmaDDJJ and appended to the signature history.
            string firma = empresa.FirmarDeclaracionBeneficioFiscal(declaracion);

            var oNew = AgregarClienteBeneficioFiscal(declaracion, firma);

            var subscriptionId = (int)HttpContext.Current.Session["SumpaysSubscriptionIdFiltradoBeneficioFiscal"];
            Utils.Sumpays.PostCustomFieldValues(host, apiKey, subscriptionId, oNew);
     
            BitacoraUsuario log = new BitacoraUsuario();
            // The log uses local time, while the declaration's delivery date is in UTC.
            log.FechaEntrada = DateTime.Now;
            log.Comentario = "Gestiona Web, movimiento de declaracion de cumplimiento";
            // The comment ends in " adhesion" when the company adheres, otherwise " visor".
            log.Comentario += declaracion.AdihereBeneficioFiscal ? " adhesion" : " visor";
            log.RutEmpresa = empresa.Rut;
            log.Usuario = usuarioLogueado.Login;
            log.TipoEntrada = BitacoraUsuarioTiposEntrada.MovimientoDeclaracionCumplimientoBeneficioFiscal;
            log.Insert();
        }

        /// <summary>
        /// When the company does not adhere, this clears both dates and the option, which leads
        /// AgregarClienteBeneficioFiscal and SumpaysTags into their null/default paths. It changes
        /// and returns the same instance.
        /// </summary>
        private DeclaracionBeneficioFiscal PrepararDeclaracionBeneficioFiscalConSegunAdhesion(DeclaracionBeneficioFiscal declaracion)
        {
            if (!declaracion.AdihereBeneficioFiscal)
            {
                declaracion.FechaCierreEjercicioContable = null;
                declaracion.FechaInicioActividad = null;
                declaracion.OpcionBeneficioFiscal = null;
            }

            return declaracion;
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpPost]
        [Authorize]
        public void ActivarDesactivarListaPrecios(WrapperListaPrecios wrapper)
        {
            var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get((int)HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa]);
            // Updates the company's price-list flag with the list id to keep, then mirrors the
            // activar value into the EmpresaRelacionadaSucursales session key.
            empresa.UpdateTieneListaPrecios(wrapper.activar, wrapper.idListaPreciosMantener);
            HttpContext.Current.Session["EmpresaRelacionadaSucursales"] = wrapper.activar;
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        [Authorize]
        public EmpresaSucursalesLogo GetEmpresaYSucursalesDropDownList()
        {
            var oNew = new EmpresaSucursalesLogo();

            // The company comes from the session id, not from a parameter, so the response always
            // describes the company currently selected in session.
            int idEmpresa = (int)HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ViewBagIdEmpresa];

            var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(idEmpresa);
            oNew.idEmpresa = idEmpresa;
            oNew.Telefono = empresa.Telefono1;
            oNew.Correo = empresa.Email;
            oNew.RazonSocial = empresa.RazonSocial;
            oNew.NombreComercial = empresa.NombreFantasia;
            // The branches come from a directly created SucursalController, filtered by the same
            // company id.
            oNew.Sucursales = new SucursalController().GetSucursalesForDropDownListByEmpresa(idEmpresa);
            // Takes the third '|' segment; a string with fewer than three segments makes the index
            // throw.
            oNew.Logo = this.ObtenerLogoColorReportes(idEmpresa).Split('|')[2];

            return oNew;
        }

        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [HttpGet]
        public void MarcarEmpresaParaEliminar(int idEmpresa)
        {
            // The authorizer is called for the requested id before DeleteEmpresa runs.
            GestionCFE.Utils.Autorizador.autorizarEmpresa(idEmpresa);

            BelreVex.Cfe.Common.Entities.Empresa.DeleteEmpresa(idEmpresa);
        }
    }
}
