/*
 * Serves Web API endpoints that list, reorder, read and save the company's actions, each tied to a
 * trigger type, a group, an optional condition and an action type. Every endpoint scopes its work
 * to the company id kept in session under "IdEmpresa", and most also log the session user. Reads
 * go through Accion.GetWithFilterFirst, GetWithFilterPage or Get and map the results to AccionVM
 * or one of its subclasses; the subclass is picked by deserializing the stored AccionSerializada.
 * Saves enter through one typed POST per view-model subclass, and each one hands off to
 * SaveUpdateAction. That method copies the view model onto an Accion, serializes the condition and
 * the action parameters, and inserts or updates depending on Id. The two notifier endpoints map a
 * trigger-type string to the matching Empresa list of valid notifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
	[SessionExpireFilter][ExceptionHandling]
	public class ActionController : ApiController
	{
		public ActionController()
		{

		}

        /*
         * Se obtiene el listado de las acciones para el grupo y tipo de desencadenador.*/
		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken][HttpGet]
		public List<Accion> GetAccionesSortable(int tipoDesencadenador, int grupo)
		{
			
			// The integer query values are cast straight to the enums, and C# accepts numbers that
			// match no defined member.
			var filtro = new AccionesFilter()
			{
				IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
				Grupo = (GrupoDesencadenadorAccion)grupo,
				TipoDesencadenador = (TipoDesencadenadorAccion)tipoDesencadenador
			};

			// The total count is required by the call but is not used here; 1000 is the size
			// argument, so at most the first 1000 matching actions are returned for sorting.
			int numeroTotalDeRegistros;
			return Accion.GetWithFilterFirst(filtro, 1000, out numeroTotalDeRegistros);
		}

		/*Permite la reordenación de las acciones. A partir del array de ids de acciones, obtenido del request, se define un nuevo orden a ser aplicado a las acciones en su conjunto,
		según los la posición del id en el array*/
		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
        public void ReasignarOrden(ReordenarAccionesRequest request)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];

            Logger.Instance.Log(LogType.Info, $"Se reordenan las acciones de tipo {request.TipoDesencadenador} del grupo {request.Grupo} de la empresa {user.NombreFantasiaEmpresa} en el orden {request.Ids}. Usuario {user.Login}");

            // Ids is a pipe-separated list whose positions give the new order. For example,
            // "7|3|12|" yields [7, 3, 12], and empty pieces from leading, trailing or doubled
            // pipes are dropped. A non-numeric piece makes int.Parse throw, so nothing is
            // reordered.
            var ordenAcciones = request.Ids
				.Split('|')
				.Where(v => v != "")
				.Select(int.Parse)
				.ToList();
			
			// The company comes from session rather than the request, so reordering is confined to
			// the caller's company for the given group and trigger type.
			Accion.ReasignarOrdenesAcciones((int)HttpContext.Current.Session["IdEmpresa"],(GrupoDesencadenadorAccion)request.Grupo, (TipoDesencadenadorAccion)request.TipoDesencadenador, ordenAcciones);
		}
		
		/// <summary>
		/// Returns the first page of up to tam actions together with the total match count, so a
		/// grid can size its pager.
		/// </summary>
		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public ListaVM<AccionVM> GetAccionesInicial(int tam, int? tipoDesencadenador, string nombre, int grupo)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se se dispara una consulta de acciones de tipo {tipoDesencadenador} del grupo {grupo} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");

            var ret = new ListaVM<AccionVM>();
            int totalRegistros;

			// Company and group always filter; trigger type and name are added only when supplied.
			var filtro = new AccionesFilter()
			{
				IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
				Grupo = (GrupoDesencadenadorAccion)grupo
			};

			// A null tipoDesencadenador leaves the type unfiltered, so every trigger type in the
			// group is listed.
			if (tipoDesencadenador != null)
			{
				filtro.TipoDesencadenador = (TipoDesencadenadorAccion)tipoDesencadenador;
			}

			if (!string.IsNullOrEmpty(nombre))
			{
				filtro.Nombre = nombre;
			}

			// totalRegistros is filled by the call with the count across all pages, not just the
			// tam rows returned.
			var actions = Accion.GetWithFilterFirst(filtro, tam, out totalRegistros);

			ret.rows = new List<AccionVM>();
			// A null result from the query still yields an empty rows list rather than null.
			if (actions != null) actions.ForEach(a => ret.rows.Add(new AccionVM(a)));
			ret.total = totalRegistros;

			return ret;
		}

		/// <summary>
		/// Builds the same filter as GetAccionesInicial but fetches the given page and fills only
		/// rows, without a total.
		/// </summary>
		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public ListaVM<AccionVM> GetAcciones(int tam, int? tipoDesencadenador, string nombre, int page, int grupo)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se se dispara una consulta de acciones de tipo {tipoDesencadenador} del grupo {grupo} página {page} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");
            var ret = new ListaVM<AccionVM>();

			var filtro = new AccionesFilter()
			{
				IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"],
				Grupo = (GrupoDesencadenadorAccion)grupo
			};

			if (tipoDesencadenador != null)
			{
				filtro.TipoDesencadenador = (TipoDesencadenadorAccion)tipoDesencadenador;
			}

			if (!string.IsNullOrEmpty(nombre))
			{
				filtro.Nombre = nombre;
			}

			var actions = Accion.GetWithFilterPage(filtro, tam, page);

			ret.rows = new List<AccionVM>();
			if (actions != null) actions.ForEach(a => ret.rows.Add(new AccionVM(a)));

            return ret;
		}

		/// <summary>
		/// Deserializes the stored action using its TipoAccion and copies only the tag id. The cast
		/// throws InvalidCastException if the deserialized object is not an AsignarEtiqueta.
		/// GetAccion fills the shared base fields afterwards.
		/// </summary>
		private AccionAsignarEtiquetaVM GetAccionParameters(Accion accion)
		{
			var acAsignarEtiqueta = (AsignarEtiqueta)Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion);
			var avm = new AccionAsignarEtiquetaVM
			{
				IdEtiqueta = acAsignarEtiqueta.IdEtiqueta
				
			};
			return avm;
		}

		/// <summary>
		/// Same pattern as GetAccionParameters, carrying recipients and template for the e-mail
		/// action.
		/// </summary>
		private AccionEnvioEmailVM GetAccionParametersEmail(Accion accion)
		{
			var acAsignarEtiqueta = (EnviarCorreoElectronico)Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion);
			var avm = new AccionEnvioEmailVM
			{
				Destinatarios = acAsignarEtiqueta.Destinatarios,
				PlantillaCorreo = acAsignarEtiqueta.PlantillaCorreo
			};
			return avm;
		}

		private AccionRechazarCfeVM GetAccionParametersRechazarCFe(Accion accion)
		{
			// Copies the stored rejection reasons for the commercial-rejection action.
			var accionRechazarCfeRecibido = (RechazarComercialmenteCfeRecibido)Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion);
			var avm = new AccionRechazarCfeVM
			{
				Motivos= accionRechazarCfeRecibido.MotivosRechazo

			};
			return avm;
		}

		private AccionNotificadorVM GetAccionParametersNotificador(Accion accion)
		{
			// Returns the stored notifier parameters as they were saved, so values flagged
			// Encriptado are still in stored form when sent to the client.
			var accionNotificadorPush = (AgregarNotificacionPush)Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion);
			var avm = new AccionNotificadorVM
			{
				DescripcionNotificador = accionNotificadorPush.Descripcion,
				ParametrosNotificador = accionNotificadorPush.Parametros,
				TipoDelNotificador = accionNotificadorPush.TipoDelNotificador
			};
			return avm;
		}

		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })][ValidateJsonAntiForgeryToken][HttpGet]
		public AccionVM GetAccion(int idAccion)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se consultan datos de la acción {idAccion}. Usuario {user.Login}");

            // Id 0 produces a blank Accion so the form gets defaults. Otherwise the action must
            // exist and belong to the session company, and a null or foreign action returns 404.
            var accion = idAccion != 0 ? Accion.Get(idAccion) : new Accion();
			if (idAccion != 0 && (accion == null || accion.IdEmpresa != (int)HttpContext.Current.Session["IdEmpresa"]))
			{
				throw new HttpResponseException(HttpStatusCode.NotFound);
			}
			AccionVM retornoVm;

			// Action types with their own parameters get the matching view-model subclass; every
			// other type gets a plain AccionVM.
			switch (accion.TipoAccion)
			{
				case TipoAccionDesencadenador.AsignarEtiqueta:
					retornoVm = GetAccionParameters(accion);
					break;
				case TipoAccionDesencadenador.EnviarEmail:
					retornoVm = GetAccionParametersEmail(accion);
					break;
				case TipoAccionDesencadenador.RechazarCFe:
					retornoVm = GetAccionParametersRechazarCFe(accion);
					break;
				case TipoAccionDesencadenador.NotificarPush:
					retornoVm = GetAccionParametersNotificador(accion);
					break;
				default:
					retornoVm = new AccionVM();
					break;
			}
            
			// Shared fields are set after the subclass is chosen, so they apply to every branch.
			retornoVm.Desencadenador = accion.TipoDesencadenador;
			retornoVm.Accion = accion.TipoAccion;
			retornoVm.Condicion = accion.TipoCondicion;

			retornoVm.Descripcion = accion.Descripcion;
			retornoVm.Habilitada = accion.Habilitada;
			retornoVm.Nombre = accion.Nombre;
			// A null stop-chain flag is reported as false.
			retornoVm.DetenerCadenaAccionesAlEjecutar = accion.DetenerCadenaAccionesAlEjecutar.GetValueOrDefault();

			// Only CumpleRegla and CfeTieneEtiqueta carry condition data; for other conditions
			// Regla stays null and EtiquetaCondicion stays 0.
			if (accion.TipoCondicion == TipoCondicionDesencadenador.CumpleRegla)
			{
				retornoVm.Regla = ReglaSobreXmlCfe.Deserialize(accion.CondicionSerializada).Regla;
			}
            else if (accion.TipoCondicion == TipoCondicionDesencadenador.CfeTieneEtiqueta)
            {
                retornoVm.EtiquetaCondicion = CfeTieneEtiqueta.Deserialize(accion.CondicionSerializada).IdEtiqueta;
            }
			return retornoVm;
		}

        /// <summary>
        /// Devuelve los notificadores válidos para el tipo indicado.
        /// </summary>
        /// <param name="tipo">Tipo del notificador ("CfeEmitidoRechazadoDgi", "TipoRechazadoComprador", "CfeRecibidoPendiente",
        /// "CfeAnuladoRecibido", "CfeRecibido")</param>
		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public List<DescriptorDeTipo> ObtenerNotificador(string tipo)
		{
			// An unrecognized tipo returns null instead of a list.
			switch (tipo)
			{
				case "CfeEmitidoRechazadoDgi":
					return Empresa.NotificadoresValidosCfeEmitidosRechazadosDgi();
				case "TipoRechazadoComprador":
					return Empresa.NotificadoresValidosCfeEmitidosRechazadosPorReceptor();
				case "CfeRecibidoPendiente":
					return Empresa.NotificadoresValidosCfeRecibidos();
				case "CfeAnuladoRecibido":
					return Empresa.NotificadoresValidosCfeRecibidosAnulados();
				case "CfeRecibido":
					return Empresa.NotificadoresValidosCfeEmitidos();
				default:
					return null;
			}
		}

        /// <summary>
        /// Devuelve los parámetros que usa el notificador.
        /// </summary>
        /// <param name="tipo">Tipo del notificador ("CfeEmitidoRechazadoDgi", "TipoRechazadoComprador", "CfeRecibidoPendiente",
        /// "CfeAnuladoRecibido", "CfeRecibido")</param>
        /// <param name="notificador">notificador seleccionado</param>
		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public IEnumerable<object> ObtenerParametros(string tipo, string notificador)
		{
			// Each case narrows the trigger type's valid notifiers to those whose
			// TypeQualifiedName equals notificador; an unknown tipo throws.
			List<DescriptorDeTipo> descriptorDeTipos;
			switch (tipo)
			{
				case "CfeEmitidoRechazadoDgi":
					descriptorDeTipos = Empresa.NotificadoresValidosCfeEmitidosRechazadosDgi()
						.Where(
							w => w.TypeQualifiedName == notificador).ToList();
					break;
				case "TipoRechazadoComprador":
					descriptorDeTipos = Empresa.NotificadoresValidosCfeEmitidosRechazadosPorReceptor()
						.Where(
							w => w.TypeQualifiedName == notificador).ToList();
					break;
				case "CfeRecibidoPendiente":
					descriptorDeTipos = Empresa.NotificadoresValidosCfeRecibidos()
						.Where(
							w => w.TypeQualifiedName == notificador).ToList();
					break;
				case "CfeAnuladoRecibido":
					descriptorDeTipos = Empresa.NotificadoresValidosCfeRecibidosAnulados()
						.Where(
							w => w.TypeQualifiedName == notificador).ToList();
					break;
				case "CfeRecibido":
					descriptorDeTipos = Empresa.NotificadoresValidosCfeEmitidos()
						.Where(
							w => w.TypeQualifiedName == notificador).ToList();
					break;
				default: 
					throw new Exception("Notificador incorrecto");
			}

            // Only the first match is used, and the indexer throws when no descriptor matched.
            return descriptorDeTipos[0].Parametros;
		}

		/// <summary>
		/// Builders that turn a view model into the action object to be serialized; they are the
		/// inverse of the GetAccionParameters helpers.
		/// </summary>
		private EnviarCorreoElectronico ObtenerIAccionParaEnvioEmail(AccionEnvioEmailVM avm)
		{
			var acciones = new EnviarCorreoElectronico
			{
				Destinatarios = avm.Destinatarios,
				PlantillaCorreo = avm.PlantillaCorreo
			};
			
			return acciones;
		}

		private AsignarEtiqueta ObtenerIAccionParaAgregarEtiqueta(AccionAsignarEtiquetaVM avm)
		{
			var acciones = new AsignarEtiqueta
			{
				IdEtiqueta = avm.IdEtiqueta
			};
			return acciones;
		}

		private RechazarComercialmenteCfeRecibido ObtenerIAccionParaRechazarCfe(AccionRechazarCfeVM avm)
		{
			var acciones = new RechazarComercialmenteCfeRecibido
			{
				MotivosRechazo = avm.Motivos
			};
			return acciones;
		}
		/// <summary>
		/// tipoDeAccion and accionSerializada are the previous stored type and payload, which
		/// SaveUpdateAction captures before overwriting them. They let encrypted parameters be
		/// compared with what was saved.
		/// </summary>
		private AgregarNotificacionPush ObtenerIAccionParaNotificador(AccionNotificadorVM avm, TipoAccionDesencadenador tipoDeAccion, string accionSerializada)
        {
			var acciones = new AgregarNotificacionPush();

			// Parametros is created here only while it is still null, on the first item; with no
			// incoming parameters it is left as the constructor set it.
			if(avm.ParametrosNotificador != null)
				foreach (var item in avm.ParametrosNotificador)
				{
					if (acciones.Parametros == null)
						acciones.Parametros = new List<ParametroNotificadorPush>();

					var param = new ParametroNotificadorPush
					{
						Encriptado = item.Encriptado,
						Nombre = item.Nombre,
						Valor = item.Valor
					};

					// Parameters not flagged Encriptado are stored exactly as received.
					if (item.Encriptado)
					{
						// A new action has nothing stored yet, so every encrypted value is taken
						// as plaintext and encrypted.
						if (avm.Id == 0)
							param.Valor = Password.Encrypt(item.Valor);
						else
						{
							// For an existing action, each incoming value is matched to the stored
							// parameter of the same Nombre. If there is no stored match, the value
							// is encrypted. If the value equals CodMasked.Cod, the stored value is
							// kept. If it equals the stored value, it is kept as is; otherwise it
							// is encrypted as new text. For example, stored "S" with incoming "S"
							// keeps "S", and incoming "abc" becomes Encrypt("abc").
							var accionOriginal = Accion.DeserializarAccion(accionSerializada, tipoDeAccion);
							if (accionOriginal is AgregarNotificacionPush push)
							{
								var parametro = push.Parametros?.FirstOrDefault(x => x.Nombre == item.Nombre);
								if (parametro == null)
									param.Valor = Password.Encrypt(item.Valor);
								else if (item.Valor == CodMasked.Cod)
									param.Valor = parametro.Valor; //Mantener el valor
								else param.Valor = parametro.Valor != item.Valor ? Password.Encrypt(item.Valor) : item.Valor;
							}
							else param.Valor = Password.Encrypt(item.Valor);
						}
					}
					
					acciones.Parametros.Add(param);
				}

			acciones.TipoDelNotificador = avm.TipoDelNotificador;
			acciones.Descripcion = avm.DescripcionNotificador;

			return acciones;
		}

		/// <summary>
		/// Shared by all five save endpoints. Any exception thrown inside is logged and returned as
		/// 400 with a fixed message; success returns 200.
		/// </summary>
		private HttpResponseMessage SaveUpdateAction(AccionVM suavm)
		{
			try
			{
				var accionserializada = "";
				var idEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];
				// Id 0 means create. Any other Id loads the existing record, which is then checked
				// against the session company before anything is changed.
				var accion = suavm.Id == 0 ? new Accion() : Accion.Get(suavm.Id);
				if (suavm.Id != 0 && accion != null && accion.IdEmpresa != idEmpresa)
				{
					return Request.CreateErrorResponse(HttpStatusCode.NotFound, "Acción no encontrada.");
				}
				// Captures the stored action type and payload before they are overwritten below,
				// because the push-notifier builder needs the previous encrypted values.
				var tipoDesencadenadorAccion = accion.TipoAccion;
				accionserializada = accion.AccionSerializada;

				// IdEmpresa is always overwritten from session, so a saved action is owned by the
				// caller's company whatever the request held.
				accion.IdEmpresa = idEmpresa;
				accion.Grupo = suavm.Grupo;
				accion.TipoDesencadenador = suavm.Desencadenador;
				accion.TipoCondicion = suavm.Condicion;
				accion.TipoAccion = suavm.Accion;
				accion.Habilitada = suavm.Habilitada;
				accion.Nombre = suavm.Nombre;
				accion.Descripcion = suavm.Descripcion;
				accion.DetenerCadenaAccionesAlEjecutar = suavm.DetenerCadenaAccionesAlEjecutar;
				// With a null condition, CondicionSerializada is left unchanged.
				// CfeRecibidoYaExiste has no parameters but is still serialized.
				if (accion.TipoCondicion != null)
					switch (suavm.Condicion)
					{
						case TipoCondicionDesencadenador.CumpleRegla:
							var regla = new ReglaSobreXmlCfe();
							regla.Regla = suavm.Regla;
							accion.CondicionSerializada = regla.Serialize();

							break;
						case TipoCondicionDesencadenador.CfeTieneEtiqueta:
							var cfeTieneEtiqueta = new CfeTieneEtiqueta();
							cfeTieneEtiqueta.IdEtiqueta = suavm.EtiquetaCondicion;

							accion.CondicionSerializada = cfeTieneEtiqueta.Serialize();
							
							break;
						case TipoCondicionDesencadenador.CfeRecibidoYaExiste:
							accion.CondicionSerializada = (new CfeRecibidoYaExiste()).Serialize();
							break;
					}

				// suavm is cast to the subclass matching its declared Accion. If the endpoint
				// bound a different subclass, for example Accion=EnviarEmail posted to
				// SaveUpdateActionAsignarEtiqueta, the cast throws and the catch returns 400. The
				// last three types carry no parameters; types without a case keep their previous
				// AccionSerializada.
				switch (suavm.Accion)
				{
					case TipoAccionDesencadenador.AsignarEtiqueta:
						var acAsignarEtiqueta = ObtenerIAccionParaAgregarEtiqueta((AccionAsignarEtiquetaVM)suavm);
						accion.AccionSerializada = acAsignarEtiqueta.Serialize();
						break;
					case TipoAccionDesencadenador.EnviarEmail:
						var acEnviarMail = ObtenerIAccionParaEnvioEmail((AccionEnvioEmailVM)suavm);
						accion.AccionSerializada = acEnviarMail.Serialize();
						break;
					case TipoAccionDesencadenador.RechazarCFe:
						var acRechazarCfe = ObtenerIAccionParaRechazarCfe((AccionRechazarCfeVM)suavm);
						accion.AccionSerializada = acRechazarCfe.Serialize();
						break;
					case TipoAccionDesencadenador.NotificarPush:
						var acNotificarPush = ObtenerIAccionParaNotificador((AccionNotificadorVM)suavm, tipoDesencadenadorAccion, accionserializada);
						accion.AccionSerializada = acNotificarPush.Serialize();
						break;
					case TipoAccionDesencadenador.AgregarEnNotificacionPull:
						var acNotificarPull = new AgregarNotificacionPull();
						accion.AccionSerializada = acNotificarPull.Serialize();
						break;
					case TipoAccionDesencadenador.AceptarCfe:
						var acAceptarCfe = new AceptarComercialmenteCfeRecibido();
						accion.AccionSerializada = acAceptarCfe.Serialize();
						break;
					case TipoAccionDesencadenador.ConsultarEstadoDgi:
						var acConsultarDgi = new ConsultarEstadoDgiCfeRecibido();
						accion.AccionSerializada = acConsultarDgi.Serialize();
						break;
				}

				// The same Id test as at load time chooses between insert and update.
				if (suavm.Id == 0)
				{
					accion.Insert();
				}
				else
				{
					accion.Update();
				}
			}
			catch(Exception ex)
			{
				// The client gets only this fixed text; the exception details go to the log.
				var errorMessage =
					$"No se pudo guardar la información de la Acción debido a un error técnico. Se ha enviado la notificación correspondiente al Administrador del Sistema.";

				Logger.Instance.Log(LogType.Error, errorMessage, ex);
				return Request.CreateErrorResponse(HttpStatusCode.BadRequest, errorMessage);
			}

			return Request.CreateResponse(HttpStatusCode.OK, "Acción guardada correctamente.");
		}

		/// <summary>
		/// One POST per view-model subclass, so model binding creates the right runtime type for
		/// the casts in SaveUpdateAction; each logs and then delegates.
		/// </summary>
		[AuthorizeApi (features = new[] {Features.AdministracionDeAcciones, Features.GestionDeAlertas})]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage SaveUpdateActionNotificadorPush(AccionNotificadorVM actionVm)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se inicia un proceso de guardado de la acción {actionVm.Nombre} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");
            return SaveUpdateAction(actionVm);
		}

		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage SaveUpdateActionRechazarCfe(AccionRechazarCfeVM actionVm)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se inicia un proceso de guardado de la acción {actionVm.Nombre} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");
            return SaveUpdateAction(actionVm);
		}

		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage SaveUpdateActionWithoutParameters(AccionVM actionVm)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se inicia un proceso de guardado de la acción {actionVm.Nombre} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");
            return SaveUpdateAction(actionVm);
		}

		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage SaveUpdateActionEnvioEmail(AccionEnvioEmailVM actionVm)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se inicia un proceso de guardado de la acción {actionVm.Nombre} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");
            return SaveUpdateAction(actionVm);
		}

		[AuthorizeApi(features = new[] { Features.AdministracionDeAcciones, Features.GestionDeAlertas })]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage SaveUpdateActionAsignarEtiqueta(AccionAsignarEtiquetaVM actionVm)
		{
            var user = (Usuario)HttpContext.Current.Session[SessionStateKeys.Usuario];
            Logger.Instance.Log(LogType.Info, $"Se inicia un proceso de guardado de la acción {actionVm.Nombre} de la empresa {user.NombreFantasiaEmpresa}. Usuario {user.Login}");
            return SaveUpdateAction(actionVm);
		}

        /// <summary>Auxiliar de la llamada GetAcciones</summary>
		public class AccionVM
		{
			public AccionVM()
			{
			}
			/// <summary>
			/// Builds a grid row; Descripcion, Habilitada and Grupo are not copied. Observaciones
			/// is built from flags: a disabled action that also stops the chain gets
			/// "Deshabilitada, Detiene la ejecución de las siguientes acciones", and one that is
			/// only disabled keeps the trailing ", ".
			/// </summary>
			public AccionVM(Accion accion)
			{
				Desencadenador = accion.TipoDesencadenador;
				Condicion = accion.TipoCondicion;
				Accion = accion.TipoAccion;
				Nombre = accion.Nombre;
				Orden = accion.Orden;
				Id = accion.Id;
				Observaciones = "";
				if (!accion.Habilitada)
				{
					Observaciones += "Deshabilitada, ";
				}
				if (accion.DetenerCadenaAccionesAlEjecutar.HasValue && accion.DetenerCadenaAccionesAlEjecutar.Value)
				{
					Observaciones += "Detiene la ejecución de las siguientes acciones";
				}
			}

			public TipoDesencadenadorAccion Desencadenador { get; set; }
			public TipoCondicionDesencadenador? Condicion { get; set; }
			public TipoAccionDesencadenador Accion { get; set; }
			public string Nombre { get; set; }
			public string Descripcion { get; set; }
			public bool Habilitada { get; set; }
			public bool DetenerCadenaAccionesAlEjecutar { get; set; }
			public GrupoDesencadenadorAccion Grupo { get; set; }
			public int Id { get; set; }
			public int Orden { get; set; }
			public string Observaciones { get; set; }

			/// <summary>
			/// Regla and EtiquetaCondicion hold the condition data and are read or written only for
			/// CumpleRegla and CfeTieneEtiqueta respectively.
			/// </summary>
			public string Regla { get; set; }
			public int EtiquetaCondicion { get; set; }
		}

		public class AccionNotificadorVM : AccionVM
		{
			public AccionNotificadorVM()
			{

			}
			/// <summary>
			/// On save, an encrypted value here may be new plaintext, the CodMasked.Cod value or
			/// the stored value; ObtenerIAccionParaNotificador tells these apart.
			/// </summary>
			public List<ParametroNotificadorPush> ParametrosNotificador { get; set; }
			public string TipoDelNotificador { get; set; }
			public string DescripcionNotificador { get; set; }

		}

		public class AccionAsignarEtiquetaVM : AccionVM
		{
			public AccionAsignarEtiquetaVM()
			{

			}
			public int IdEtiqueta { get; set; }
		}

		public class AccionEnvioEmailVM : AccionVM
		{
			public AccionEnvioEmailVM()
			{

			}
			public string Destinatarios { get; set; }
			public int PlantillaCorreo { get; set; }
		}

		public class AccionRechazarCfeVM : AccionVM
		{
			public AccionRechazarCfeVM()
			{

			}
			public List<RechazoCfeRecibido> Motivos { get; set; }
		}

        public class ReordenarAccionesRequest
        {
            public int TipoDesencadenador { get; set; }
            public int Grupo { get; set; }
            /// <summary>
            /// Pipe-separated action ids in their new order, parsed by ReasignarOrden.
            /// </summary>
            public string Ids { get; set; }
        }
	}
}
