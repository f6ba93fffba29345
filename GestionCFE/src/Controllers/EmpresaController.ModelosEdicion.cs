/*
 * Nested data classes that the controller exchanges as request and response bodies: a company edit
 * model that carries the entity plus display, printing-format and validator settings, a price-list
 * choice, mail connection settings and a validator configuration. Only the company model has
 * logic; its entity constructor builds an HTML block of warning lines from the company's state.
 * The classes share no state, and each parameterless constructor leaves every property at its
 * default so a serializer can create an instance and fill it.
 */
using System;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public partial class EmpresaController : ApiController
    {
        public partial class EmpresaVM
        {
            public Empresa empresa { get; set; }
            public string ObservacionesHtml { get; set; }
            public string ColorHeader { get; set; }
            public bool CambioColor { get; set; }
            public string ColorLetra { get; set; }
            public bool CambioColorLetra { get; set; }
            public bool CambioLogo { get; set; }
            public bool EliminoLogo { get; set; }
            public string dict { get; set; }
            public RaperValidador ValidadorTotales { get; set; }
            public RaperValidador ValidadorImpuestos { get; set; }
            public RaperValidador ValidadorCabVsDet { get; set; }
            public RaperValidador ValidadorTotalesRecibido { get; set; }
            public RaperValidador ValidadorImpuestosRecibido { get; set; }
            public RaperValidador ValidadorCabVsDetRecibido { get; set; }
            public bool ImprimirDirectamente { get; set; }
            public bool MostrarRepImpresa { get; set; }
            public string FormatoRepImpresa { get; set; }
            public bool FormatoRepImpresaPorCfe { get; set; }
            public string FormatoRepImpresaTicket { get; set; }
            public string FormatoRepImpresaTicketCobranza { get; set; }
            public string FormatoRepImpresaFactura { get; set; }
            public string FormatoRepImpresaFacturaCobranza { get; set; }
            public string FormatoRepImpresaRemito { get; set; }
            public string FormatoRepImpresaRemitoExp { get; set; }
            public string FormatoRepImpresaFacturaExp { get; set; }
            public string FormatoRepImpresaResguardo { get; set; }
            public string FormatoRepImpresaTicketCtaAj { get; set; }
            public string FormatoRepImpresaFacturaCtaAj { get; set; }
            public string FormatoRepImpresaBoleta { get; set; }
            public string NombreConfigValidadorTotalesCfeRecibido { get; set; }
            public string NombreConfigValidadorImpuestosCfeRecibido { get; set; }
            public string NombreConfigValidadorCabVsDetCfeRecibido { get; set; }
            public Boolean LogoCentrado { get; set; }

            /// <summary>
            /// Leaves every property unset, including empresa and ObservacionesHtml, which stays
            /// null; the warning text is built only by the constructor below.
            /// </summary>
            public EmpresaVM()
            {
            }

            /// <summary>
            /// Precondition: e must not be null, because its properties are read at once. Only
            /// empresa and ObservacionesHtml are set here, so the caller must fill every other
            /// property.
            /// </summary>
            public EmpresaVM(Empresa e)
            {
                empresa = e;
                // Starts empty so each check below can append; if no check fires, the result is an
                // empty string rather than null.
                ObservacionesHtml = "";
                // A null Deshabilitada counts as enabled; only an explicit true adds the disabled
                // warning.
                if (empresa.Deshabilitada.HasValue && empresa.Deshabilitada.Value)
                {
                    // A null reason and an empty reason both give the short message. When a reason
                    // is given, it follows Environment.NewLine, which HTML rendering collapses to
                    // a space, so the reason shows on the same line as the warning.
                    if (empresa.MotivoDeshabilitacion != null && empresa.MotivoDeshabilitacion != "")
                    {
                        ObservacionesHtml += "<i class='fa fa-warning'></i> La empresa tiene el servicio deshabilitado" + Environment.NewLine + empresa.MotivoDeshabilitacion + "<br />";
                    }
                    else
                    {
                        ObservacionesHtml += "<i class='fa fa-warning'></i> La empresa tiene el servicio deshabilitado<br />";
                    }
                }
                if (!empresa.EmpresaLicenciada)
                {
                    ObservacionesHtml += "<i class='fa fa-warning'></i> Empresa no licenciada ó sin activación general<br />";
                }
                // Warns only when fewer than 20 days remain. For example, 1 gives the singular
                // message, 5 gives "tiene 5 días", and 20 or null gives nothing. Zero and negative
                // values also pass this check and use the plural text.
                if (empresa.DiasHomologacion.HasValue && empresa.DiasHomologacion.Value < 20)
                {
                    ObservacionesHtml += empresa.DiasHomologacion.Value == 1 ? "<i class='fa fa-warning'></i> La empresa tiene 1 día para culminar el proceso de Homologación<br />" : string.Format("<i class='fa fa-warning'></i> La empresa tiene {0} días para culminar el proceso de Homologación<br />", empresa.DiasHomologacion.Value);
                }
                if (empresa.MarcadaParaEliminar)
                {
                    // Appended last and without a trailing <br />, so it ends the text; any
                    // warning added after it would need its own line break.
                    ObservacionesHtml += "<i class='fa fa-warning'></i> En espera de eliminación";
                }
            }
        }

        public class WrapperListaPrecios
        {
            /// <summary>
            /// Nullable, so a request with no list to keep is sent as null rather than as an id.
            /// </summary>
            public int? idListaPreciosMantener { get; set; }
            public bool activar { get; set; }

            public WrapperListaPrecios() { }
        }

        public class WrapperCorreo
        {
            /// <summary>
            /// Ties the mail server settings, destination and sender address to one company.
            /// </summary>
            public int idEmpresa { get; set; }
            public SeguridadCorreo seguridadConexion { get; set; }
            public string pass { get; set; }
            public string host { get; set; }
            public int port { get; set; }
            public string username { get; set; }
            public string authMetod { get; set; }
            public bool authenticate { get; set; }
            public int timeout { get; set; }
            public string destination { get; set; }
            public string mailFrom { get; set; }

            public WrapperCorreo() { }
        }

        public partial class RaperValidador
        {
            public string NombreConfig { get; set; }
            public bool EntregarAlReceptor { get; set; }
            public bool EntregarPorMailCorreccion { get; set; }
            public bool NoEntregarAlReceptor { get; set; }
            public int Dias { get; set; }
            public decimal Tolerancia { get; set; }
            /// <summary>
            /// Nullable while Tolerancia is not, so a missing detail tolerance can be told apart
            /// from zero.
            /// </summary>
            public decimal? ToleranciaDet { get; set; }
            public int DNMaximo { get; set; }
            public int DPMax { get; set; }
            public bool DiferenciasValidadorTotalesValidadorIVA { get; set; }
            public bool EntregarNCPorMailCorreccion { get; set; }
            public bool EntregarNDPorMailCorreccion { get; set; }
            public bool NoHacerDiasHabiles { get; set; }
            public bool No2doSabadoDesp15 { get; set; }

            public RaperValidador()
            {
            }
        }
    }
}
