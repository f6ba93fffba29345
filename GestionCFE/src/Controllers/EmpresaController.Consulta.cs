/*
 * Serves the read side of company configuration over Web API: the companies a session user may
 * reach, RUT summaries matching a pattern, and one company prepared for the edit screens. The
 * actions take the user from the ASP.NET session key "usuario" and log its login.
 * GetEmpresaUsuario reuses GetEmpresa with the id kept under the session key "empresa". GetEmpresa
 * loads a stored company after an Autorizador check and then normalizes it: null option objects
 * get defaults, the mail template is spread over the CFE types through MapearIdPlantillaAOpciones,
 * secrets are swapped for the c756187be61b8e6b3b85891aa4fa3fea4 mark, and the linked validator
 * settings get readable names. An id of zero instead returns an unsaved company filled with
 * creation defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using System.Security.Cryptography;
using Cylarix.GestionUcfe.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;


namespace GestionCFE.Controllers {
	public partial class EmpresaController : ApiController {
		/// <summary>
		/// What the company screens show in place of a stored password; a post that sends it back
		/// keeps the stored one. A hashed member whose value the code hides: this build decodes
		/// none, so it is null (passwords are shown as nothing).
		/// </summary>
		private String c756187be61b8e6b3b85891aa4fa3fea4 = null;

		/// <summary>The same mark under the name the mail settings use (PutEmpresa).</summary>
		private String HiddenPassword { get { return c756187be61b8e6b3b85891aa4fa3fea4; } }

		/// <summary>
		/// Fills the per-type templates of the options from the single template of all CFEs
		/// ("id-0") when the company does not choose one per CFE type.
		/// </summary>
		private static void MapearIdPlantillaAOpciones(string plantillaTodos, OpcionesPlantillaCorreo opciones) {
			// When the company picks a template per CFE type, the per-type fields are left exactly
			// as loaded, and plantillaTodos is ignored.
			if (opciones.PlantillaPorCfe) return;
			// The chained assignment gives all eleven per-type fields the same value, null
			// included, so a company without a template ends with every per-type field null.
			opciones.PlantillaTicket = opciones.PlantillaFactura = opciones.PlantillaRemito = opciones.PlantillaRemitoExp =
				opciones.PlantillaFacturaExp = opciones.PlantillaResguardo = opciones.PlantillaTicketCtaAj = opciones.PlantillaFacturaCtaAj =
				opciones.PlantillaBoleta = opciones.PlantillaTicketCobranza = opciones.PlantillaFacturaCobranza = plantillaTodos;
		}


		/// <summary>
		/// Lists the companies the session user may open, sorted by Nombre, and records in session
		/// whether the installation serves a single company.
		/// </summary>
		[AuthorizeAttribute]
		[ValidateJsonAntiForgeryToken]
		public List<EmpresaPorInstalacionUcfe> GetEmpresasInstalacion() {
			Usuario usuario = (Usuario)HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, String.Format("GetEmpresasInstalacion - login: {0}", usuario.Login));

			List<EmpresaPorInstalacionUcfe> listaL = new List<EmpresaPorInstalacionUcfe>();
			if (usuario != null) {
				// A null list from EmpresasQuePuedeAcceder is passed on as null; only a non-null
				// list is sorted.
				listaL = usuario.EmpresasQuePuedeAcceder(false);
				if (listaL != null)
					listaL = listaL.OrderBy(emp => emp.Nombre).ToList();
			}

			int cantEmpresas = 0;
			// The flag is true only for a non-admin user who sees exactly one company. An admin
			// gets false even with one company, and a null list also gives false.
			if (listaL != null && usuario.Tipo != TipoUsuario.Admin) {
				cantEmpresas = listaL.Count();
				HttpContext.Current.Session["esInstalacionDeUnaEmpresa"] = (cantEmpresas == 1);
			} else {
				HttpContext.Current.Session["esInstalacionDeUnaEmpresa"] = false;
			}

			return listaL;
		}

		/// <summary>
		/// Looks up summarized issuer/receiver records for the search text in patron.
		/// </summary>
		[AuthorizeAttribute]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public List<EmisorReceptorResumido> GetRuts(string patron) {
			Usuario usuario = (Usuario)HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, String.Format("GetRuts - login: {0} - patron: {1}", usuario.Login, patron));

			List<EmisorReceptorResumido> listaL = new List<EmisorReceptorResumido>();
			listaL = EmisorReceptor.GetAllResumido(patron);

			// A null result from GetAllResumido becomes an empty list, so the client always
			// receives a JSON array.
			return listaL != null ? listaL : new List<EmisorReceptorResumido>();
		}
		

		/// <summary>
		/// Requires the session to hold the current company id under "empresa" as a boxed int,
		/// since the value is cast straight to int and then handled exactly like GetEmpresa(id).
		/// </summary>
		[AuthorizeAttribute]
		[ValidateJsonAntiForgeryToken]
		public Empresa GetEmpresaUsuario() {
			return GetEmpresa((int)HttpContext.Current.Session["empresa"]);
		}
		
		/// <summary>
		/// An id of zero returns a new-company template without the Autorizador check or any load.
		/// Any other id must pass Autorizador.autorizarEmpresa and exist, else the client gets 404
		/// Not Found.
		/// </summary>
		[AuthorizeAttribute]
		[ValidateJsonAntiForgeryToken]
		public Empresa GetEmpresa(int id) {
			Usuario usuario = (Usuario)HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, String.Format("GetEmpresa - id: {0} - login: {1}", id, usuario.Login));

			if (id != 0) {
				Autorizador.autorizarEmpresa(id);

				Empresa empresa = Empresa.Get(id, true);
				if (empresa == null) {
					throw new HttpResponseException(Request.CreateResponse(HttpStatusCode.NotFound));
				}
				// Companies saved with no template options get options built from
				// IdPlantillaCorreo. For example, IdPlantillaCorreo 7 gives PlantillaTodos "7-0",
				// which is then copied into every per-type field. With no IdPlantillaCorreo, all
				// of them stay null.
				if (empresa.OpcionesPlantillaCorreo == null) {
					empresa.OpcionesPlantillaCorreo = new OpcionesPlantillaCorreo();
					empresa.OpcionesPlantillaCorreo.PlantillaPorCfe = false;
					empresa.OpcionesPlantillaCorreo.PlantillaTodos = (empresa.IdPlantillaCorreo == null) ? null : empresa.IdPlantillaCorreo.ToString() + "-0";
					MapearIdPlantillaAOpciones(empresa.OpcionesPlantillaCorreo.PlantillaTodos, empresa.OpcionesPlantillaCorreo);
				} else {
					// With stored options the per-type fields are refilled from the stored
					// PlantillaTodos, unless PlantillaPorCfe is set.
					MapearIdPlantillaAOpciones(empresa.OpcionesPlantillaCorreo.PlantillaTodos, empresa.OpcionesPlantillaCorreo);
				}

				// Plantilla para reporte de Estado transmisiones
				if (empresa.AlertasFrecuenciaEnvioReporteEstado == null) {
					// The screen always receives a non-null alert frequency object, even for
					// companies that never saved one.
					empresa.AlertasFrecuenciaEnvioReporteEstado = new AlertasFrecuenciaEnvioReporteEstado();
				}

				// Passwords
				empresa.SmtpPassword = c756187be61b8e6b3b85891aa4fa3fea4;
				// The three mail passwords are replaced whatever their stored value, so the client
				// never receives them and a post that returns the mark keeps the stored value.
				empresa.ImapPassword = c756187be61b8e6b3b85891aa4fa3fea4;
				empresa.Pop3Password = c756187be61b8e6b3b85891aa4fa3fea4;

				// Certificate keys are replaced only when set, so an unset key stays null and a
				// set key comes back as the mark.
				if (empresa.ClaveCertificado != null) empresa.ClaveCertificado = c756187be61b8e6b3b85891aa4fa3fea4;
				if (empresa.ClaveCertificadoAlternativo != null) empresa.ClaveCertificadoAlternativo = c756187be61b8e6b3b85891aa4fa3fea4;
				if (empresa.ClaveCertificadoWs != null) empresa.ClaveCertificadoWs = c756187be61b8e6b3b85891aa4fa3fea4;
				if (empresa.ClaveCertificadoAlternativoWs != null) empresa.ClaveCertificadoAlternativoWs = c756187be61b8e6b3b85891aa4fa3fea4;

				// Claves Inbox
				if (empresa.ClaveInboxWs != null) {
					byte[] key = empresa.PlainClaveInboxWs;
					byte[] iv = empresa.PlainVectorInicializacionInboxWs;

					// Array.Resize fixes both arrays at 16 bytes: a longer array keeps its first
					// 16 bytes and a shorter one is padded with zero bytes, before both are sent
					// as Base64.
					Array.Resize(ref key, 16);
					Array.Resize(ref iv, 16);

					empresa.ClaveInboxWs = Convert.ToBase64String(key);
					empresa.VectorInicializacionInboxWs = Convert.ToBase64String(iv);
				}

				// ConfigValidadorTotales
				if (empresa.IdConfigValidadorTotales != null) {
					// Builds the display name from Strings.RuleDesviacion, the deviation,
					// Consts.Separator, the action (reject or warn) and an optional
					// significant-amount part. Example: a percentage deviation of 2.5 with reject
					// and significant amount 1000 reads as the rule text, "2.500000" plus the
					// percent sign text, the separator, the reject text, then " - IS 1000.00" plus
					// Consts.SimboloPesos. The number formats follow the current culture.
					ConfiguracionValidadorTotales cfgValTot = ConfiguracionValidadorTotales.Get(empresa.IdConfigValidadorTotales.Value);

					string desvAux = (cfgValTot.MaximaDesviacionEsImporte) ? Strings.AbsolutoConSigno : Strings.PorcentajeConSigno;
					string acciAux = (cfgValTot.Rechazar) ? Strings.Rechazar : Strings.Advertir;
					string impSignif = (cfgValTot.ImporteSignificativo == null) ? "" : " - IS " + cfgValTot.ImporteSignificativo.Value.ToString("f2") + Consts.SimboloPesos;
					// For a percentage the sign text follows the number; for an absolute amount it
					// comes before it.
					string desviacion = (!cfgValTot.MaximaDesviacionEsImporte) ? cfgValTot.MaximaDesviacion.ToString("f6") + desvAux : desvAux + cfgValTot.MaximaDesviacion.ToString("f6");

					var aux = String.Format("{0}{1}{2}{3}{4}", Strings.RuleDesviacion, desviacion, Consts.Separator, acciAux, impSignif);
					// A disabled configuration gets Strings.DeshabilitadaConParent appended; an
					// enabled one gets nothing more.
					aux += (cfgValTot.Habilitado) ? "" : Strings.DeshabilitadaConParent;
					empresa.NombreConfigValidadorTotales = aux;
				}

				// ConfigValidadorImpuestos
				if (empresa.IdConfigValidadorImpuestos != null) {
					// The same name layout as for totals, taken from the tax validator
					// configuration.
					ConfiguracionValidadorImpuestos cfgValImp = ConfiguracionValidadorImpuestos.Get(empresa.IdConfigValidadorImpuestos.Value);

					string desvAux = (cfgValImp.MaximaDesviacionEsImporte) ? Strings.AbsolutoConSigno : Strings.PorcentajeConSigno;
					string acciAux = (cfgValImp.Rechazar) ? Strings.Rechazar : Strings.Advertir;
					string impSignif = (cfgValImp.ImporteSignificativo == null) ? "" : " - IS " + cfgValImp.ImporteSignificativo.Value.ToString("f2") + Consts.SimboloPesos;
					string desviacion = (!cfgValImp.MaximaDesviacionEsImporte) ? cfgValImp.MaximaDesviacion.ToString("f6") + desvAux : desvAux + cfgValImp.MaximaDesviacion.ToString("f6");

					var aux = String.Format("{0}{1}{2}{3}{4}", Strings.RuleDesviacion, desviacion, Consts.Separator, acciAux, impSignif);
					aux += (cfgValImp.Habilitado) ? "" : Strings.DeshabilitadaConParent;
					empresa.NombreConfigValidadorImpuestos = aux;
				}

				// ConfigValidadorCabVsDet
				if (empresa.IdConfigValidadorCabVsDet != null) {
					// The same name layout, taken from the header-versus-detail validator
					// configuration.
					ConfiguracionValidadorCabVsDet cfgValCabVsDet = ConfiguracionValidadorCabVsDet.Get(empresa.IdConfigValidadorCabVsDet.Value);

					string desvAux = (cfgValCabVsDet.MaximaDesviacionEsImporte) ? Strings.AbsolutoConSigno : Strings.PorcentajeConSigno;
					string acciAux = (cfgValCabVsDet.Rechazar) ? Strings.Rechazar : Strings.Advertir;
					string impSignif = (cfgValCabVsDet.ImporteSignificativo == null) ? "" : " - IS " + cfgValCabVsDet.ImporteSignificativo.Value.ToString("f2") + Consts.SimboloPesos;
					string desviacion = (!cfgValCabVsDet.MaximaDesviacionEsImporte) ? cfgValCabVsDet.MaximaDesviacion.ToString("f6") + desvAux : desvAux + cfgValCabVsDet.MaximaDesviacion.ToString("f6");

					var aux = String.Format("{0}{1}{2}{3}{4}", Strings.RuleDesviacion, desviacion, Consts.Separator, acciAux, impSignif);
					aux += (cfgValCabVsDet.Habilitado) ? "" : Strings.DeshabilitadaConParent;
					empresa.NombreConfigValidadorCabVsDet = aux;
				}

				// ConfigValidadorTotalesCfeRecibidos
				if (empresa.IdConfigValidadorTotalesCfeRecibido != null) {
					// For received CFEs the name puts Strings.RuleAceptacion where the separator
					// and the action text go in the issued-CFE names. The deviation and
					// significant-amount parts are built the same way.
					ConfiguracionValidadorTotales cfgValTot = ConfiguracionValidadorTotales.Get(empresa.IdConfigValidadorTotalesCfeRecibido.Value);

					string desvAux = (cfgValTot.MaximaDesviacionEsImporte) ? Strings.AbsolutoConSigno : Strings.PorcentajeConSigno;
					string acciAux = (cfgValTot.Rechazar) ? Strings.Rechazar : Strings.Advertir;
					string impSignif = (cfgValTot.ImporteSignificativo == null) ? "" : " - IS " + cfgValTot.ImporteSignificativo.Value.ToString("f2") + Consts.SimboloPesos;
					string desviacion = (!cfgValTot.MaximaDesviacionEsImporte) ? cfgValTot.MaximaDesviacion.ToString("f6") + desvAux : desvAux + cfgValTot.MaximaDesviacion.ToString("f6");

					var aux = String.Format("{0}{1}{2}{3}", Strings.RuleDesviacion, desviacion, Strings.RuleAceptacion, impSignif);
					aux += (cfgValTot.Habilitado) ? "" : Strings.DeshabilitadaConParent;
					empresa.NombreConfigValidadorTotalesCfeRecibidos = aux;
				}

				// ConfigValidadorCabVsDetCfeRecibidos
				if (empresa.IdConfigValidadorCabVsDetCfeRecibido != null) {
					// Header-versus-detail name for received CFEs, in the received-CFE layout.
					ConfiguracionValidadorCabVsDet cfgValCabVsDet = ConfiguracionValidadorCabVsDet.Get(empresa.IdConfigValidadorCabVsDetCfeRecibido.Value);

					string desvAux = (cfgValCabVsDet.MaximaDesviacionEsImporte) ? Strings.AbsolutoConSigno : Strings.PorcentajeConSigno;
					string acciAux = (cfgValCabVsDet.Rechazar) ? Strings.Rechazar : Strings.Advertir;
					string impSignif = (cfgValCabVsDet.ImporteSignificativo == null) ? "" : " - IS " + cfgValCabVsDet.ImporteSignificativo.Value.ToString("f2") + Consts.SimboloPesos;
					string desviacion = (!cfgValCabVsDet.MaximaDesviacionEsImporte) ? cfgValCabVsDet.MaximaDesviacion.ToString("f6") + desvAux : desvAux + cfgValCabVsDet.MaximaDesviacion.ToString("f6");

					var aux = String.Format("{0}{1}{2}{3}", Strings.RuleDesviacion, desviacion, Strings.RuleAceptacion, impSignif);
					aux += (cfgValCabVsDet.Habilitado) ? "" : Strings.DeshabilitadaConParent;
					empresa.NombreConfigValidadorCabVsDetCfeRecibidos = aux;
				}

				// ConfigValidadorImpuestosCfeRecibidosos
				if (empresa.IdConfigValidadorImpuestosCfeRecibido != null) {
					// Tax validator name for received CFEs, in the received-CFE layout.
					ConfiguracionValidadorImpuestos cfgValImp = ConfiguracionValidadorImpuestos.Get(empresa.IdConfigValidadorImpuestosCfeRecibido.Value);

					string desvAux = (cfgValImp.MaximaDesviacionEsImporte) ? Strings.AbsolutoConSigno : Strings.PorcentajeConSigno;
					string acciAux = (cfgValImp.Rechazar) ? Strings.Rechazar : Strings.Advertir;
					string impSignif = (cfgValImp.ImporteSignificativo == null) ? "" : " - IS " + cfgValImp.ImporteSignificativo.Value.ToString("f2") + Consts.SimboloPesos;
					string desviacion = (!cfgValImp.MaximaDesviacionEsImporte) ? cfgValImp.MaximaDesviacion.ToString("f6") + desvAux : desvAux + cfgValImp.MaximaDesviacion.ToString("f6");

					var aux = String.Format("{0}{1}{2}{3}", Strings.RuleDesviacion, desviacion, Strings.RuleAceptacion, impSignif);
					aux += (cfgValImp.Habilitado) ? "" : Strings.DeshabilitadaConParent;
					empresa.NombreConfigValidadorImpuestosCfeRecibidos = aux;
				}

				// Opciones plataformas de pago por defecto
				if (empresa.OpcionesPlataformasPago == null) {
					// A company with no stored payment platform options is shown with every CFE
					// type enabled and 10 retries, the same defaults a new company gets below.
					empresa.OpcionesPlataformasPago = new OpcionesPlataformasPago();
					empresa.OpcionesPlataformasPago.Credito = true;
					empresa.OpcionesPlataformasPago.Efactura = true;
					empresa.OpcionesPlataformasPago.EfacturaCtaAjena = true;
					empresa.OpcionesPlataformasPago.EfacturaExportacion = true;
					empresa.OpcionesPlataformasPago.Eticket = true;
					empresa.OpcionesPlataformasPago.EticketCtaAjena = true;
					empresa.OpcionesPlataformasPago.NotaDebitoEFactura = true;
					empresa.OpcionesPlataformasPago.NotaDebitoEFacturaCtaAjena = true;
					empresa.OpcionesPlataformasPago.NotaDebitoEFacturaExportacion = true;
					empresa.OpcionesPlataformasPago.NotaDebitoEticket = true;
					empresa.OpcionesPlataformasPago.NotaDebitoEticketCtaAjena = true;
					empresa.OpcionesPlataformasPago.NotaCreditoEFactura = true;
					empresa.OpcionesPlataformasPago.NotaCreditoEFacturaCtaAjena = true;
					empresa.OpcionesPlataformasPago.NotaCreditoEFacturaExportacion = true;
					empresa.OpcionesPlataformasPago.NotaCreditoEticket = true;
					empresa.OpcionesPlataformasPago.NotaCreditoEticketCtaAjena = true;

					// Predeterminado
					empresa.OpcionesPlataformasPago.CantidadReintentos = 10;
					
				
				}
				// The returned object is a view for the client only; none of these changes is
				// saved here.
				return empresa;
			} else {
				// Creation template: every value set below is only a starting point that the
				// screen can change before saving.
				Empresa empresa = new Empresa();

				// Testing and homologation installations go to production today at noon. Others
				// default to the 1st of next month: a mid-month day gives the 1st of the following
				// month, and a December day rolls over to January of the next year.
				if (Autorizador.EsInstalacionDeTesting() || Autorizador.EsInstalacionDeHomologacion()) {
					empresa.FechaSalidaProduccion = DateTime.Today.AddHours(12);
				} else {
					empresa.FechaSalidaProduccion = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
				}

				empresa.SmtpEnableSsl = false;
				empresa.SmtpPort = 587;    //587 es el puerto estándar de SMTP para el envío de correos
				// 20000 ms gives a 20-second SMTP timeout.
				empresa.SmtpTimeoutMs = 20000;

				empresa.Pop3EnableSsl = false;
				empresa.Pop3Port = 995;
				// POP3 and IMAP mailboxes are polled every 60000 ms, once a minute.
				empresa.Pop3PollInterval = 60000;

				empresa.ImapPort = 143;
				empresa.ImapPollInterval = 60000;
				
				// Each RangoCae field starts at zero.
				empresa.RangoCae101 = 0;
				empresa.RangoCae102 = 0;
				empresa.RangoCae103 = 0;
				empresa.RangoCae111 = 0;
				empresa.RangoCae112 = 0;
				empresa.RangoCae113 = 0;
				empresa.RangoCae181 = 0;
				empresa.RangoCae182 = 0;
				empresa.RangoCae151 = 0;
				empresa.RangoCae152 = 0;
				empresa.RangoCae153 = 0;
				// The DGI web service wait starts at 2000 ms.
				empresa.DgiWebServicesWaitToutMs = 2000;
				

				// Starting values for the availability, certificate expiry, CFE age and rate
				// windows; the numbers are kept as given.
				empresa.PorcentajeCaeDisponibles = 15;
				empresa.VencCertificadoVentanaEnDias = 30;
				empresa.AntiguedadMaxAceptCfe = 30;
				empresa.CodigoCasaDgiPorDefecto = 1;
				empresa.AdvCajaSinReporteCantMinutos = 1;
				empresa.CaeDisponiblesVentanaEnDias = 30;
				empresa.CotizacionUiVentanaEnDias = 10;

				empresa.TieneFuncionesErp = false;
				empresa.EnvioPlataformasPago = false;
				empresa.EnvioReporteDiario = true;

				// The printed representation starts with no format chosen, with neither
				// ImprimirDirectamente nor NoMostrar set.
				OpcionesRepresentacionImpresa opcres = new OpcionesRepresentacionImpresa();
				opcres.Formato = null;
				opcres.ImprimirDirectamente = false;
				opcres.NoMostrar = false;
				empresa.OpcionesRepImpresa = opcres;

				// These payment platform defaults must match those applied above to stored
				// companies without options, so both paths show the same initial state.
				empresa.OpcionesPlataformasPago = new OpcionesPlataformasPago();
				empresa.OpcionesPlataformasPago.Credito = true;
				empresa.OpcionesPlataformasPago.Efactura = true;
				empresa.OpcionesPlataformasPago.EfacturaCtaAjena = true;
				empresa.OpcionesPlataformasPago.EfacturaExportacion = true;
				empresa.OpcionesPlataformasPago.Eticket = true;
				empresa.OpcionesPlataformasPago.EticketCtaAjena = true;
				empresa.OpcionesPlataformasPago.NotaDebitoEFactura = true;
				empresa.OpcionesPlataformasPago.NotaDebitoEFacturaCtaAjena = true;
				empresa.OpcionesPlataformasPago.NotaDebitoEFacturaExportacion = true;
				empresa.OpcionesPlataformasPago.NotaDebitoEticket = true;
				empresa.OpcionesPlataformasPago.NotaDebitoEticketCtaAjena = true;
				empresa.OpcionesPlataformasPago.NotaCreditoEFactura = true;
				empresa.OpcionesPlataformasPago.NotaCreditoEFacturaCtaAjena = true;
				empresa.OpcionesPlataformasPago.NotaCreditoEFacturaExportacion = true;
				empresa.OpcionesPlataformasPago.NotaCreditoEticket = true;
				empresa.OpcionesPlataformasPago.NotaCreditoEticketCtaAjena = true;

				// Predeterminado
				empresa.OpcionesPlataformasPago.CantidadReintentos = 10;

				// Plantilla para reporte de Estado transmisiones
				empresa.AlertasFrecuenciaEnvioReporteEstado = new AlertasFrecuenciaEnvioReporteEstado();
				// The new company has no id and is not persisted; saving happens elsewhere.
				return empresa;
			}
		}
	}
}
