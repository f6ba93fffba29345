/*
 * Exposes Web API endpoints for a company's price lists: paged search, a dropdown feed,
 * single-list fetch, insert, update, delete, bulk price adjustment and a dated change-history
 * query. Each action reads the logged-in user from the session, logs the request, and checks that
 * the target company belongs to that user through Autorizador before reading or changing data. The
 * search and history pairs follow a first-call and next-page pattern: the "first" call returns the
 * total row count, and the page call returns only rows. The two nested view-model types carry
 * request and response data.
 */
using GestionCFE.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using System.Web.Http.Description;

namespace GestionCFE.Controllers
{
	[SessionExpireFilter]
	[ExceptionHandling]
	public class ListaPreciosController : ApiController
	{

		[AuthorizeApi(feature = Features.ListaPrecios_Consulta)]
		[ValidateJsonAntiForgeryToken]
		public ListaVMListaPrecios<ListaPrecios> GetListaPreciosInicial(int tam, int idEmpresa, string nombre)
		{
			// The session user is used here only for the log line; which data is allowed depends
			// on the Autorizador check below.
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Lista de Precios: Nombre Fantasia Empresa: {usuario.NombreFantasiaEmpresa} - Nombre Lista {nombre} - Usuario: {usuario.Login}");

            //Valido que la empresa pertenezca al usuario logueado
            Autorizador.autorizarEmpresa(idEmpresa);
			var empresa = Empresa.Get(idEmpresa);
			var listVM = new ListaVMListaPrecios<ListaPrecios>();
			// When the company has price lists turned off, no query runs and the caller gets an
			// empty page with the flag false.
			if (!empresa.TieneListaPrecios)
            {
				listVM.total = 0;
				listVM.rows = new List<ListaPrecios>();
				listVM.listasDePreciosActivas = false;
				return listVM;
            }
			listVM.listasDePreciosActivas = true;
			// The name arrives URL-encoded, so "Lista%20A" becomes "Lista A" before filtering. A
			// null name is kept as null.
			nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;
			int total;
			var filter = new ListaPreciosFilter { IdEmpresa = idEmpresa, Nombre = nombre};
			// GetWithFilterFirst fills total with the full match count and returns at most tam
			// rows. A null result is turned into an empty list so the client always receives an
			// array.
			listVM.rows = ListaPrecios.GetWithFilterFirst(filter, tam, out total) ?? new List<ListaPrecios>();
			listVM.total = total;
			return listVM;
		}


		[ValidateJsonAntiForgeryToken]
		[AuthorizeApi(feature = Features.ListaPrecios_Consulta)]
		public ListaVMListaPrecios<ListaPrecios> GetListaPrecios(int tam, int idEmpresa, string nombre, int page)
		{
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Lista de Precios: Nombre Fantasia Empresa: {usuario.NombreFantasiaEmpresa} - Nombre Lista {nombre} - Pagina: {page} - Usuario: {usuario.Login}");

            //Valido que la empresa pertenezca al usuario logueado
            Autorizador.autorizarEmpresa(idEmpresa);
			// Unlike the initial call, this page call leaves total unset and skips the
			// TieneListaPrecios check, reporting lists as active.
			var listVM = new ListaVMListaPrecios<ListaPrecios>();
			nombre = nombre != null ? Uri.UnescapeDataString(nombre) : nombre;

			var filter = new ListaPreciosFilter { IdEmpresa = idEmpresa, Nombre = nombre };
			listVM.rows = ListaPrecios.GetWithFilterPage(filter, tam, page) ?? new List<ListaPrecios>();
			listVM.listasDePreciosActivas = true;
			return listVM;
		}


		[Authorize]
		[ValidateJsonAntiForgeryToken]
		public List<DropDownListItem> GetListaPreciosForDropDownList(int idEmpresa)
		{
			// This action uses the plain Authorize attribute rather than a feature check, so any
			// authenticated user passing the company check can fill the dropdown.
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Lista de Precios: For DropDownList - Usuario: {usuario.Login}");

			//Valido que la empresa pertenezca al usuario logueado
			Autorizador.autorizarEmpresa(idEmpresa);

			var response = new List<DropDownListItem>();
			var dat = new List<ListaPrecios>();
			DropDownListItem getListaDD;
			var filter = new ListaPreciosFilter { IdEmpresa = idEmpresa, Nombre = null };
			int total;
			// A page size of 999 is used to fetch all of the company's lists in one call; total is
			// requested but not used.
			dat = ListaPrecios.GetWithFilterFirst(filter, 999, out total) ?? new List<ListaPrecios>();
			foreach (var dato in dat)
			{
				getListaDD = new DropDownListItem(dato.Id, dato.Nombre, null, dato.ListaPorDefecto);
				response.Add(getListaDD);
			}
			// The items are sorted by Descrip after mapping, so the order does not depend on the
			// order returned by the query.
			response = response.OrderBy(x => x.Descrip).ToList();
			return response;
		}


		[AuthorizeApi(features = new[] { Features.ListaPrecios_Altas, Features.ListaPrecios_Consulta})]
		[ValidateJsonAntiForgeryToken]
		public ListaPrecios GetListaPrecios(int id)
		{
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Lista de Precios: Id {id} - Nombre Fantasia Empresa: {usuario.NombreFantasiaEmpresa} - Usuario: {usuario.Login}");

			// An id of 0 returns a new, empty ListaPrecios and skips the company check. Any other
			// id loads the stored list, which is then authorized by its own IdEmpresa.
			var response = id != 0 ? ListaPrecios.Get(id, false) : new ListaPrecios();
			if (id != 0)
			{
				//Valido que la lista pertenezca a una Empresa de las asociadas al Usuario
				Autorizador.autorizarEmpresa(response.IdEmpresa);
			}
			return response;
		}


		[AuthorizeApi(features = new[] { Features.ListaPrecios_Consulta, Features.ListaPrecios_Bitacora })]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public ListaVM<BitacoraListaPrecios> GetHistorialLista(int tam, int idListaPrecios, string fechaDesde, string fechaHasta)
		{
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Bitacora Lista de Precios: Id {idListaPrecios} - Usuario: {usuario.Login}");
			try
			{
				// Loading and both authorization attempts share the outer try, so a missing list
				// or two failed checks end the request with a null result instead of an exception.
				var lista = ListaPrecios.Get(idListaPrecios, false);
				try
				{
					// Valido que la lista pertenezca a una Empresa de las asociadas al Usuario
					Autorizador.autorizarEmpresa(lista.IdEmpresa);
				}
				catch (Exception)
				{
					// Si no es asociado de la Empresa en particular tiene que tener rol de administrador (forma de vincular a todas las empresas sin usar las asociadas al Usuario)

					// Encuentro la empresa 
					var empresa = Empresa.Get(lista.IdEmpresa);
					// The fallback check authorizes by the company's Rut instead of its numeric
					// id.
					string[] idsAutorizar = new string[] { empresa.Rut };

					// Verifico que el Usuario sea administrador
					Autorizador.autorizarEmpresas(idsAutorizar);
				}
			}
			catch (Exception)
			{
				return null;
			}
			DateTime fDesde;
			DateTime fHasta;
			// A failed parse leaves the date at DateTime.MinValue, so an empty fechaDesde applies
			// no real lower bound.
			var validoFechaDesde = DateTime.TryParse(fechaDesde, out fDesde);
			var validoFechaHasta = DateTime.TryParse(fechaHasta, out fHasta);
			// The upper date is widened to 23:59:59 of its day so that entries logged later on
			// that day still match. If fechaHasta fails to parse, this becomes 23:59:59 on the
			// first day of year 1.
			var fechaHastaEndDate = new DateTime(fHasta.Year, fHasta.Month, fHasta.Day, 23, 59, 59);
			var filter = new BitacoraListaPreciosFiltroFecha
			{
				IdListaPrecios = idListaPrecios,
				FechaDesde = fDesde,
				FechaHasta = fechaHastaEndDate
			};
			int total;
			// total is filled with the full count of history rows in the range, for the client's
			// pager.
			var result = BitacoraListaPrecios.GetWithFilterFirst(filter, tam, out total);
			var listVM = new ListaVM<BitacoraListaPrecios>();
			listVM.total = total;
			listVM.rows = new List<BitacoraListaPrecios>();
			if (result != null)
				result.ForEach(res => listVM.rows.Add(res));
			return listVM;
		}

		[AuthorizeApi(features = new[] { Features.ListaPrecios_Consulta, Features.ListaPrecios_Bitacora })]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public ListaVM<BitacoraListaPrecios> GetHistorialListaPage(int tam, int page, int idListaPrecios, string fechaDesde, string fechaHasta)
		{
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Bitacora Lista de Precios: Id {idListaPrecios} - Usuario: {usuario.Login} - Pagina: {page}");

			//Valido que la lista pertenezca a una Empresa de las asociadas al Usuario
			Autorizador.autorizarEmpresa(BelreVex.Cfe.Common.Entities.ListaPrecios.Get(idListaPrecios, false).IdEmpresa);
			DateTime fDesde;
			DateTime fHasta;
			DateTime.TryParse(fechaDesde, out fDesde);
			var validoFechaHasta = DateTime.TryParse(fechaHasta, out fHasta);
			var fechaHastaEndDate = new DateTime(fHasta.Year, fHasta.Month, fHasta.Day, 23, 59, 59);
			// The date handling matches GetHistorialLista: an unparsed start date becomes
			// MinValue, and the end date is moved to 23:59:59 of its day.
			var filter = new BitacoraListaPreciosFiltroFecha { IdListaPrecios = idListaPrecios, FechaDesde = fDesde, FechaHasta = fechaHastaEndDate };
			var result = BitacoraListaPrecios.GetWithFilterPage(filter, tam, page);
			var listVM = new ListaVM<BitacoraListaPrecios>();
			listVM.rows = new List<BitacoraListaPrecios>();
			if (result != null)
				result.ForEach(res => listVM.rows.Add(res));
			return listVM;
		}


		[AuthorizeApi(feature = Features.ListaPrecios_Altas)]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage PutListaPrecios(ListaPreciosVM ListaPreciosVM)
		{
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Nueva Lista de Precios: Nombre Lista: {ListaPreciosVM.ListaPrecios.Nombre} - Nombre Fantasia Empresa: {usuario.NombreFantasiaEmpresa} - Usuario: {usuario.Login}");

			//Valido que la empresa pertenezca al usuario logueado
			Autorizador.autorizarEmpresa(ListaPreciosVM.ListaPrecios.IdEmpresa);
			// For an existing list, both the submitted IdEmpresa and the stored list's company
			// must pass the check, so an edit cannot reach a list held by another company.
			if (ListaPreciosVM.ListaPrecios.Id != 0)
			{
				//Valido que la lista almacenada pertenezca a una Empresa de las asociadas al Usuario
				Autorizador.autorizarEmpresa(ListaPrecios.Get(ListaPreciosVM.ListaPrecios.Id, false).IdEmpresa);
			}
			try
			{
				// Only failures in Update are turned into a 400 with a fixed message.
				// Authorization or lookup failures above are outside this try.
				ListaPreciosVM.ListaPrecios.Update();
			}
			catch (Exception ex)
			{
				const string errorUpdating = "Error actualizando la Lista de Precios";
				Logger.Instance.Log(LogType.Error, errorUpdating, ex);
				return Request.CreateErrorResponse(HttpStatusCode.BadRequest, errorUpdating);
			}
			return Request.CreateResponse(HttpStatusCode.OK, "");
		}


		[AuthorizeApi(feature = Features.ListaPrecios_Altas)]
		[ValidateJsonAntiForgeryToken]
		[HttpPost]
		public HttpResponseMessage PostListaPrecios(ListaPreciosVM ListaPreciosVM)
		{

			try
			{
				var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
				Logger.Instance.Log(LogType.Info, $"Lista de Precios: Nombre Lista: {ListaPreciosVM.ListaPrecios.Nombre} - Nombre Fantasia Empresa: {usuario.NombreFantasiaEmpresa} - Usuario: {usuario.Login}");

				// Consulto la empresa desde la sesion del usuario
				ListaPreciosVM.ListaPrecios.IdEmpresa = (int)HttpContext.Current.Session["IdEmpresa"];

				var ajuste = 0.0M;
				string monedaAjuste = null;
				// An empty Moneda means no adjustment currency. A null Moneda also leaves
				// monedaAjuste null, because it is copied as is.
				if (ListaPreciosVM.Moneda != "")
				{
					monedaAjuste = ListaPreciosVM.Moneda;
				}

				if (ListaPreciosVM.ListaPrecios.BasadaEn != null)
				{
					// The percentage arrives in comma-decimal form: "1.234,56" loses its thousands
					// dots to become "1234,56", then the comma becomes "." giving 1234.56. A
					// missing value defaults to "0,00", which gives 0.
					var str = ListaPreciosVM.listaBaseAjuste ?? "0,00";
					str = str.Replace(".", "");
					str = str.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
					// If parsing fails, TryParse sets ajuste to 0, so the insert goes ahead with
					// no adjustment instead of failing.
					decimal.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out ajuste);
				}
				ListaPreciosVM.ListaPrecios.Insert(monedaAjuste, ajuste);
			}
			catch (Exception ex)
			{
				const string errorInsertingProcesosRemotos = "Error actualizando la Lista de Precios";
				Logger.Instance.Log(LogType.Error, errorInsertingProcesosRemotos, ex);
				return Request.CreateErrorResponse(HttpStatusCode.BadRequest, errorInsertingProcesosRemotos);
			}
			return Request.CreateResponse(HttpStatusCode.OK, "");
		}


		[AuthorizeApi(feature = Features.ListaPrecios_Altas)]
		[ValidateJsonAntiForgeryToken]
		[HttpGet]
		public HttpResponseMessage DeleteListaPrecios(int id)
		{
			try
			{
				var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
				Logger.Instance.Log(LogType.Info, $"Eliminar Lista de Precios: Id {id} - Usuario: {usuario.Login}");

				// The list is loaded first so that authorization uses its stored IdEmpresa, not a
				// value sent by the client.
				var toDelete = ListaPrecios.Get(id, false);

				//Valido que la lista pertenezca a una Empresa de las asociadas al Usuario
				Autorizador.autorizarEmpresa(toDelete.IdEmpresa);

				toDelete.Delete();
			}
			catch (Exception ex)
			{
				// The response picks between the raw database message and a fixed Spanish message,
				// depending on whether the text mentions a REFERENCE constraint.
				var res = ex.Message.Contains("DELETE statement conflicted with the REFERENCE constraint") ?
					ex.Message : "Debe ser la última empresa en utilizar la Lista de Precios para poder eliminarla";

				Logger.Instance.Log(LogType.Error, res, ex);

				// Errors still answer 200 OK with the message as the body, so callers must treat a
				// non-empty body as failure.
				return Request.CreateResponse(HttpStatusCode.OK, res);
			}
			return Request.CreateResponse(HttpStatusCode.OK, "");
		}

		[ValidateJsonAntiForgeryToken]
		[AuthorizeApi(feature = Features.ListaPrecios_Altas)]
		[HttpGet]
		public string AjustarPrecios(int id, decimal ajuste, string moneda = null, int? listaBase = null)
		{
			var usuario = (Usuario)HttpContext.Current.Session["Usuario"];
			Logger.Instance.Log(LogType.Info, $"Ajuste de precios a Lista de Precios: Id {id} - Nombre Fantasia Empresa: {usuario.NombreFantasiaEmpresa} - Usuario: {usuario.Login}");

			// Obtenemos el id de empresa de la lista de precios
			var idEmpresa = BelreVex.Cfe.Common.Entities.ListaPrecios.Get(id, false).IdEmpresa;

			//Valido que la empresa pertenezca al usuario logueado
			Autorizador.autorizarEmpresa(idEmpresa);
			try
			{
				// The result is an empty string on success or the exception message on failure,
				// which the caller reads as the outcome.
				BelreVex.Cfe.Common.Entities.ListaPrecios.ActualizarPrecioListaPrecios(id, ajuste, moneda, listaBase);
				return "";
			}
			catch (Exception ex) { return ex.Message; }
		}

		/// <summary>
		/// This is the body for both insert and update. Moneda and listaBaseAjuste are read only by
		/// PostListaPrecios, when a list is based on another one.
		/// </summary>
		public class ListaPreciosVM
		{
			public ListaPrecios ListaPrecios { get; set; }
			public string Moneda { get; set; }
			public string listaBaseAjuste { get; set; }
		}
		/// <summary>
		/// This type adds listasDePreciosActivas to the standard paged list, so the client can tell
		/// that the company has price lists turned off apart from the case where it simply has
		/// none.
		/// </summary>
		public class ListaVMListaPrecios<T> : ListaVM<T>
		{
			public bool listasDePreciosActivas { get; set; }
		}
	}


}
