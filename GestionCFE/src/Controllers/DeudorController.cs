/*
 * Web API controller for debtor management, scoped per request to the company id ("idEmpresa") and
 * the Usuario ("login") kept in the ASP.NET session. Most actions read those session entries,
 * build arguments and hand off to static methods on model types: Deudor for listing, contact,
 * assignment, balances and recalculation; Usuario for visibility scope; ParametroNvDeUsuario for
 * per-user UI settings; GestionDeDeudaExportacionPlanificada for export scheduling. Several write
 * actions catch exceptions, log them and return the exception message instead of "OK", so clients
 * must compare the returned string. Others let exceptions escape to the class-level filters.
 */
using GestionCFE.Models;

using GestionCFE.Utils;

using System;

using System.Collections.Generic;

using System.Linq;


using System.Net.Http;

using System.Net.Http.Headers;

using System.Web;

using System.Web.Http;



using GestionCFE.Models;

using Newtonsoft.Json;

using BelreVex.Cfe.Common;

using BelreVex.Cfe.Common.Entities;

using SystemWeb = System.Web;

using Cylarix.GestionUcfe.Logging;


using Newtonsoft.Json.Linq;



namespace GestionCFE.Controllers

{
	/// <summary>
	/// These filters run for every action, in addition to each action's own attributes.
	/// </summary>
	[ValidateJsonAntiForgeryToken]

	[ExceptionHandling]

	[SessionExpireFilter]

	public class DeudorController : ApiController

	{

		#region Constructor



		public DeudorController()

		{

		}



		#endregion



		[AuthorizeAttribute]

		[ValidateJsonAntiForgeryToken]

		public ListaVM<Deudor> GetDeudoresInicial(int tam,

			string razonSocial, string nroDocumento, int tipo, string moneda,

			int? antiguedad, string asignado,

			DateTime? fechaFrom, DateTime? fechaTo, PrioridadDeudor? prioridad, int? orden, bool PorFechaVencimiento)

		{

			// The session must already hold a Usuario under "login"; the log call dereferences it
			// immediately.
			var usuario = (Usuario)SystemWeb.HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, "Controlador de Gestion de Deudas llamando a GetDeudoresWithFilterFirst. Usuario:[" + usuario.NombreFantasiaEmpresa + "], RazonSocial:[" + razonSocial + "], NroDocumento:[" + nroDocumento + "], Login:[" + usuario.Login);



			// Filled by GetDeudoresWithFilterFirst through its out parameter and copied to
			// resp.total.
			int total;



			var resp = new ListaVM<Deudor>();

			// The null-coalesce guarantees rows is never null, so the client always receives a
			// list, possibly empty.
			resp.rows = Deudor.GetDeudoresWithFilterFirst(new DeudoresFilter()

			{

				IdEmpresa = (int)SystemWeb.HttpContext.Current.Session["idEmpresa"],

				NroDocumento = nroDocumento,

				RazonSocial = razonSocial,

				Tipo = (TipoCliente?)tipo,

				Antiguedad = antiguedad,

				AsignadoA = asignado,

				Moneda = moneda,

				FechaProximoContactoDesde = fechaFrom,

				FechaProximoContactoHasta = fechaTo,

				Prioridad = prioridad,

				Order = (DeudoresOrder?)orden,

				PorVencimiento = PorFechaVencimiento,

			}, tam, out total) ?? new List<Deudor>();

			resp.total = total;

			return resp;

		}



		[AuthorizeAttribute]

		[ValidateJsonAntiForgeryToken]

		public ListaVM<Deudor> GetDeudores(int rows, string sidx, string sord,

			int tam, string razonSocial, string nroDocumento, int tipo, string moneda,

			int? antiguedad, string asignado, int page,

			DateTime? fechaFrom, DateTime? fechaTo, PrioridadDeudor? prioridad, int? orden, bool PorFechaVencimiento)

		{

			var usuario = (Usuario)SystemWeb.HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas llamando a GetDeudoresWithFilterPage. Usuario:[{usuario.NombreFantasiaEmpresa}], RazonSocial:[{razonSocial}], NroDocumento:[{nroDocumento}], Pagina:[{page}], Login:[{usuario.Login}]");



			var resp = new ListaVM<Deudor>();

			resp.rows = Deudor.GetDeudoresWithFilterPage(new DeudoresFilter()

			{

				IdEmpresa = (int)SystemWeb.HttpContext.Current.Session["idEmpresa"],

				NroDocumento = nroDocumento,

				RazonSocial = razonSocial,

				Tipo = (TipoCliente?)tipo,

				Antiguedad = antiguedad,

				AsignadoA = asignado,

				Moneda = moneda,

				FechaProximoContactoDesde = fechaFrom,

				FechaProximoContactoHasta = fechaTo,

				Prioridad = prioridad,

				Order = (DeudoresOrder?)orden,

				PorVencimiento = PorFechaVencimiento,

			}, tam, page) ?? new List<Deudor>();

			return resp;

		}



		[AuthorizeAttribute]

		[ValidateJsonAntiForgeryToken]

		public List<decimal> GetSaldos()

		{

			// Each unboxing cast requires the entry to be a boxed decimal. A missing key or a
			// value of another type throws, and nothing here catches it.
			var lst = new List<decimal> {

				(decimal)SystemWeb.HttpContext.Current.Session["saldo1"],

				(decimal)SystemWeb.HttpContext.Current.Session["saldo2"],

				(decimal)SystemWeb.HttpContext.Current.Session["saldo3"],

				(decimal)SystemWeb.HttpContext.Current.Session["saldo4"],

			};

			return lst;

		}



		[AuthorizeAttribute]

		[ValidateJsonAntiForgeryToken]

		[HttpGet]

		public void MarcarContactado(long idCliente, string mensaje, string fechaProximoContacto)

		{

			var user = (Usuario)SystemWeb.HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas llamando a Contactar. idCliente:[{idCliente}], Login:[{user.Login}]");



			// Reads the same session entry as user above; its Login is what gets recorded.
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			DateTime? fpc = null;

			// Null means no next-contact date. An empty or unparseable string makes DateTime.Parse
			// throw, using the server's current culture.
			if (fechaProximoContacto != null)

			{

				fpc = DateTime.Parse(fechaProximoContacto);

			}

			Deudor.Contactar(idCliente, usuario.Login, mensaje, fpc);

		}



		[AuthorizeAttribute]

		[ValidateJsonAntiForgeryToken]

		[HttpGet]

		public string Asignar(long idCliente, bool esAsignacion, string login, PrioridadDeudor prioridad)

		{

			var user = (Usuario)SystemWeb.HttpContext.Current.Session["login"];

			// Without the ASIGNAR_DEUDAS feature, a user may only assign a client to their own
			// login. For example, a caller with login X passing login X and esAsignacion true
			// proceeds, while passing another login or esAsignacion false needs the feature.
			if ((login != user.Login || !esAsignacion) && !Autorizador.autorizarFeatureUsuario(Features.ASIGNAR_DEUDAS))

			{

				// Thrown outside the try, so a permission failure reaches the exception filter
				// instead of being returned as a string.
				throw new ApplicationException("No tiene los permisos necesarios para tomar esta acción");

			}

			try

			{

				Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas llamando a Asignar. idCliente:[{idCliente}], Login:[{user.Login}]");





				// Desasignar only uses idCliente; login and prioridad are ignored when
				// unassigning.
				if (esAsignacion)

					Deudor.Asignar(idCliente, login, prioridad);

				else

					Deudor.Desasignar(idCliente);

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				return ex.Message;

			}

			return "OK";

		}



		[AuthorizeAttribute]

		[ValidateJsonAntiForgeryToken]

		[HttpPost]

		public string CambiarPrioridad(WrapperCambiarPrioridad p)

		{

			var user = (Usuario)SystemWeb.HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas llamando a Cambiar Prioridad. idCliente:[{p.idCliente}], prioridad=[{p.Prioridad}], Login:[{user.Login}]");



			if (!Autorizador.autorizarFeatureUsuario(Features.ASIGNAR_DEUDAS))

			{

				throw new ApplicationException("No tiene los permisos necesarios para tomar esta acción");

			}

			try

			{

				Deudor.ModificarPrioridad(p.idCliente, p.Prioridad);

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				return ex.Message;

			}

			return "OK";

		}



		/// <summary>
		/// JSON body bound by Web API for CambiarPrioridad; property names must match the client's
		/// payload.
		/// </summary>
		public class WrapperCambiarPrioridad
		{
			public long idCliente { get; set; }

			public PrioridadDeudor Prioridad { get; set; }
		}



		#region Alcance por usuario controller



		[AuthorizeApiAttribute(feature = Features.ASIGNAR_DEUDAS)]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public Dictionary<string, List<string>> ObtenerAlcanceVision(bool displayClientesPorUsuario)
		{

			var swGetAlcanceVision = System.Diagnostics.Stopwatch.StartNew();

			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

			var emp = Empresa.Get(idEmpresa);

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion Deudas. Llamando a Obtener alcance vision.");

			// May return null; ProcesarResult turns that into an empty dictionary.
			var resp = Usuario.ObtenerAlcanceVisionDeudores(emp.Rut);

			swGetAlcanceVision.Stop();



			long hystoricoPorUsuarioTotalMili = swGetAlcanceVision.ElapsedMilliseconds;



			// Proceso los datos al formato necesario para el cliente

			var swHitorico = System.Diagnostics.Stopwatch.StartNew();

			var response = ProcesarResult(displayClientesPorUsuario, resp);


			swHitorico.Stop();


			long hystoricoTotalMili = swHitorico.ElapsedMilliseconds;



			return response;

		}



		/// <summary>
		/// Produces one of two views of the same map. When displayClientesPorUsuario is true, each
		/// outer key keeps a copied list of its strings. Otherwise the map is inverted: the text
		/// before the first " - " in each string becomes a key that collects the outer keys that
		/// listed it.
		/// </summary>
		private Dictionary<string, List<string>> ProcesarResult(bool displayClientesPorUsuario, Dictionary<string, List<string>> result)
		{

			var response = new Dictionary<string, List<string>>();



			// A null input yields an empty dictionary rather than null.
			if (result != null)

			{

				foreach (var item in result)

				{

					if (displayClientesPorUsuario)

					{

						var nuevo = new List<string>();

						// A null inner list becomes an empty list under the same key. The copy
						// keeps the response separate from the input lists.
						item.Value?.ForEach(a => nuevo.Add(a));

						response.Add(item.Key, nuevo);

					}

					else

					{

						item.Value?.ForEach(a =>

						{

							// Example of the inverted mode: {"k1": ["7 - A", "8 - B"], "k2": ["7 -
							// A"]} becomes {"7": ["k1","k2"], "8": ["k1"]}. A string without " - "
							// is used whole as the key. Repeats within one list add the outer key
							// again.
							if (response.ContainsKey(a.Split(new[] { " - " }, StringSplitOptions.None)[0]))

								response[a.Split(new[] { " - " }, StringSplitOptions.None)[0]].Add(item.Key);

							else

								response.Add(a.Split(new[] { " - " }, StringSplitOptions.None)[0], new List<string> { item.Key });

						});

					}

				}

			}



			return response;

		}







		[ValidateJsonAntiForgeryToken]

		[AuthorizeApiAttribute(feature = Features.ASIGNAR_DEUDAS)]

		[HttpPost]



		public Dictionary<string, List<string>> UpdateAlcanceVision(WrapperAlcanceVision wrapper)

		{

			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

			var emp = Empresa.Get(idEmpresa);

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion Deudas. Llamando a Actualizar alcance vision.");



			Usuario.UpdateAlcanceVisionDeudores(wrapper.alcanceVision, emp.Rut);

			return ProcesarResult(wrapper.displayClientesPorUsuario, wrapper.alcanceVision);

		}



		/// <summary>
		/// Request body for UpdateAlcanceVision; alcanceVision uses the same shape ProcesarResult
		/// expects.
		/// </summary>
		public class WrapperAlcanceVision
		{
			public bool displayClientesPorUsuario { get; set; }

			public Dictionary<string, List<string>> alcanceVision { get; set; }
		}



		#endregion



		#region save order columns in list



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public string LoadOrderUsuario()

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Cargando orden por usuario para orden de col [{usuario.Login}]");



			// The stored value may be "N#order" or just "order", depending on whether
			// SaveOrderUsuario inserted or updated it.
			return ParametroNvDeUsuario.Get(usuario.Login, "Orden_Columnas_Deudas")?.Valor ?? "";

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public string LoadEstadoSwitchs()

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Cargando estado de switch para asignados [{usuario.Login}]");

			string switchAsignados;

			// Each read has its own try so one failing lookup does not prevent returning the
			// other; a failure counts as "not stored".
			try

			{

				switchAsignados = ParametroNvDeUsuario.Get(usuario.Login, "ZSwitch_Asignados")?.Valor ?? "";

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				switchAsignados = "";

			}



			string switchDeudaPorFecha;

			try

			{

				switchDeudaPorFecha = ParametroNvDeUsuario.Get(usuario.Login, "Switch_Ver_Deuda_Por_Fecha")?.Valor ?? "";

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				switchDeudaPorFecha = "";

			}



			// Four cases: neither, only the date switch, only the assigned switch, or both.
			if (switchAsignados == "" && switchDeudaPorFecha == "")

			{

				return "";

			}

			else if (switchAsignados == "")

			{

				return @",""Switch_Ver_Deuda_Por_Fecha"": " + switchDeudaPorFecha;

			}

			else if (switchDeudaPorFecha == "")

			{

				return @",""ZSwitch_Asignados"": " + switchAsignados;

			}

			else

			{

				return @",""ZSwitch_Asignados"": " + switchAsignados + @", ""Switch_Ver_Deuda_Por_Fecha"": " + switchDeudaPorFecha;

			}

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public void SaveEstadoSwitchAsignados(string estado)

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Guardando estado de switch para asignados [{estado}], [{usuario.Login}]");





			// This lookup is outside the try, so its exceptions escape. Insert or Update failures
			// below are only logged, and the client gets no error.
			var parametro = ParametroNvDeUsuario.Get(usuario.Login, "ZSwitch_Asignados");

			try

			{

				if (parametro == null)

				{

					parametro = new ParametroNvDeUsuario();

					parametro.Login = usuario.Login;

					parametro.Nombre = "ZSwitch_Asignados";

					parametro.Valor = estado;

					parametro.Insert();



				}

				else

				{

					parametro.Valor = estado;

					parametro.Update();

				}

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

			}

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public void SaveEstadoSwitchVerDeudaPorFecha(string estado)

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Guardando estado de switch [{estado}], [{usuario.Login}]");





			// As above, the lookup can throw to the caller while save failures are only logged.
			var parametro = ParametroNvDeUsuario.Get(usuario.Login, "Switch_Ver_Deuda_Por_Fecha");

			try

			{

				if (parametro == null)

				{

					parametro = new ParametroNvDeUsuario();

					parametro.Login = usuario.Login;

					parametro.Nombre = "Switch_Ver_Deuda_Por_Fecha";

					parametro.Valor = estado;

					parametro.Insert();

				}

				else

				{

					parametro.Valor = estado;

					parametro.Update();

				}

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

			}

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public void SaveOrderUsuario(string ordenColumnasSave, int? ordenColumnasInt)

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Guardando orden por usuario [{ordenColumnasSave}], [{usuario.Login}]");



			var parametro = ParametroNvDeUsuario.Get(usuario.Login, "Orden_Columnas_Deudas");

			if (parametro == null)

			{

				parametro = new ParametroNvDeUsuario();

				parametro.Login = usuario.Login;

				parametro.Nombre = "Orden_Columnas_Deudas";

				// On first insert with ordenColumnasInt present, the value is prefixed with the
				// number and '#'. For example, 3 and "a,b" store "3#a,b".
				parametro.Valor = ordenColumnasInt.HasValue ? ordenColumnasInt.ToString() + "#" + ordenColumnasSave : ordenColumnasSave;

				parametro.Insert();

			}

			else

			{

				// The update branch stores ordenColumnasSave alone and does not use
				// ordenColumnasInt.
				parametro.Valor = ordenColumnasSave;

				parametro.Update();

			}

		}



		#endregion



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public List<Tuple<long, string>> ObtenerClientesBalanceDesactualizado(DateTime fecha)

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Obteniendo clientes de la deuda con balance desactualizado. Login:[{usuario.Login}]");

			try

			{

				// Moves the date to the month's last day. For example, day 10 of February in a
				// leap year becomes day 29; the time of day is dropped.
				var f = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

				var resp = Deudor.ObtenerConBalanceDesactualizado((int)HttpContext.Current.Session["idEmpresa"], f);

				// A null result becomes an empty list. On an exception the method returns null
				// instead, so callers must handle both.
				if (resp == null)

				{

					resp = new List<Tuple<long, string>>();

				}

				return resp;

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				return null;

			}

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public string ActualizarBalanceCliente(long idCliente, DateTime fecha)

		{
			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Actualizar Balance de cliente de la deuda [{idCliente}]. Login:[{usuario.Login}]");

			try

			{

				// Same end-of-month normalisation as ObtenerClientesBalanceDesactualizado, so both
				// calls use the same cutoff for a given month.
				var f = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));

				Deudor.ActualizarBalance(idCliente, f);

				return "OK";

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				return ex.Message;

			}

		}



		#region Ver Deuda por fecha Controlador



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public bool TablaDeudoresVacia(bool porVencimiento)

		{
			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];



			return Deudor.TablaDeudoresVacia(idEmpresa, porVencimiento);

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpGet]

		public List<Tuple<long, string, List<string>>> ObtenerListaDeudoresRecalcularFecha(

					string razonSocial, string nroDocumento, int tipo, string moneda,

					int? antiguedad, string asignado, DateTime? fechaFrom, DateTime? fechaTo, PrioridadDeudor? prioridad, int? orden, bool PorFechaVencimiento, bool tablaVacia)

		{

			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, "Controlador de Gestion de Deudas llamando a Obtener Lista Deudores Recalcular Fecha. Usuario:[" + usuario.NombreFantasiaEmpresa + "], RazonSocial:[" + razonSocial + "], NroDocumento:[" + nroDocumento + "], Login:[" + usuario.Login);



			var filter = new DeudoresFilter()

			{

				IdEmpresa = (int)HttpContext.Current.Session["idEmpresa"],

				NroDocumento = nroDocumento,

				RazonSocial = razonSocial,

				Tipo = (TipoCliente?)tipo,

				Antiguedad = antiguedad,

				AsignadoA = asignado,

				Moneda = moneda,

				FechaProximoContactoDesde = fechaFrom,

				FechaProximoContactoHasta = fechaTo,

				Prioridad = prioridad,

				Order = (DeudoresOrder?)orden,

				PorVencimiento = PorFechaVencimiento,

			};

			return Deudor.ObtenerListaDeudoresRecalcularFecha(filter, tablaVacia);

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpPost]

		public string CalculoInicialDeuda(WrapperCalculoInicialDeuda wrapper)

		{

			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, "Controlador de Gestion de Deudas. Calculo Inicial de la deuda para nombreEmpresa:[" + usuario.NombreFantasiaEmpresa + "], Login:[" + usuario.Login);



			Deudor.CalculoInicialDeuda(idEmpresa, wrapper.porVencimiento);

			return "OK";

		}



		/// <summary>
		/// Request body for CalculoInicialDeuda.
		/// </summary>
		public class WrapperCalculoInicialDeuda
		{
			public bool porVencimiento { get; set; }
		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeAttribute]

		[HttpPost]

		public string GenerarFechaRecalculo(WrapperGenerarFechaRecalculo data)

		{

			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Calculo Generar Fecha Recalculo para IdCliente:[{data.idCliente}] y nombreEmpresa:[{usuario.NombreFantasiaEmpresa}] y login [{usuario.Login}]");



			try

			{

				Deudor.GenerarFechaRecalculo(idEmpresa, data.idCliente, data.monedas, data.porVencimiento, data.seDebeRecalcular, data.esElUltimo);

				return "OK";

			}

			catch (Exception ex)

			{

				Logger.Instance.Log(LogType.Error, ex.Message, ex);

				return ex.Message;

			}

		}



		/// <summary>
		/// Request body for GenerarFechaRecalculo; one instance describes a single client.
		/// </summary>
		public class WrapperGenerarFechaRecalculo

		{
			public long idCliente { get; set; }

			public List<string> monedas { get; set; }

			public bool porVencimiento { get; set; }

			public bool seDebeRecalcular { get; set; }

			public bool esElUltimo { get; set; }
		}



		#endregion



		[ValidateJsonAntiForgeryToken]

		[AuthorizeApiAttribute(feature = Features.EXPORTAR_PLANIFICADO_PLANILLAS_CAJA)]

		[AuthorizeAttribute]

		public GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada()
		{
			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Planificacion exportacion planilla cobranza para idEmpresa:[{idEmpresa}] y login [{usuario.Login}]");



			var planificacion = GestionDeDeudaExportacionPlanificada.GetGestionDeDeudaExportacionPlanificada(idEmpresa);

			if (planificacion == null)

			{

				// The default enables both date criteria and selects every currency.
				planificacion = new GestionDeDeudaExportacionPlanificada();

				planificacion.IdEmpresa = idEmpresa;

				planificacion.PorFechaDeComprobante = true;

				planificacion.PorFechaDeVencimiento = true;

				// Each currency code is the trimmed text before the first "-" of a ListarMonedas
				// entry; for example, "X - Y" gives "X".
				planificacion.Monedas = new MonedasController().ListarMonedas().Select(s => s.Split(new[] { "-" }, StringSplitOptions.None)[0].Trim()).ToList();

			}

			else if (planificacion.Monedas == null)

			{

				planificacion.Monedas = new MonedasController().ListarMonedas().Select(s => s.Split(new[] { "-" }, StringSplitOptions.None)[0].Trim()).ToList();

			}



			return planificacion;

		}



		[ValidateJsonAntiForgeryToken]

		[AuthorizeApiAttribute(feature = Features.EXPORTAR_PLANIFICADO_PLANILLAS_CAJA)]

		[HttpPost]

		public void SaveGestionDeDeudaExportacionPlanificada(GestionDeDeudaExportacionPlanificada data)

		{
			var idEmpresa = (int)HttpContext.Current.Session["idEmpresa"];

			var usuario = (Usuario)HttpContext.Current.Session["login"];

			Logger.Instance.Log(LogType.Info, $"Controlador de Gestion de Deudas. Guardar planificacion exportacion planilla cobranza para idEmpresa:[{idEmpresa}] y login [{usuario.Login}]");



			// Only the count is compared. A selection with as many entries as ListarMonedas
			// returns is stored as null, meaning all currencies.
			if (data.Monedas.Count == new MonedasController().ListarMonedas().Count)

			{

				data.Monedas = null;

			}

			// Whatever IdEmpresa the body carried is replaced by the session company before
			// saving.
			data.IdEmpresa = idEmpresa;

			GestionDeDeudaExportacionPlanificada.SaveGestionDeDeudaExportacionPlanificada(data);

		}





	}

}
