/*
 * Five private query helpers of this partial controller fetch issued CFEs for one company,
 * filtered by receptor document, by mandante or by sales mode, and turn each into a CfeEmitidoVM
 * row. Each one reads the session user for its log line and builds a filter object with
 * CargarEtiquetasCfe set so that tags come back with each CFE. It then calls a CfeEmitido data
 * method and maps the results through the same block. The two non-paged variants store their
 * filter in session under "cfeEmitidoFilter" and fill lista.total from an out count. The paged
 * variants build the filter from their own arguments and leave total unset.
 */
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using GestionCFE.Utils;
using log4net;
using LiquidTechnologies.Runtime.Net40;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using static BelreVex.Cfe.Common.Constants;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe;

namespace GestionCFE.Controllers
{
    public partial class CFEEmitidosController : ApiController
    {


		#region ConsultarPorDocReceptorPaginado

		/// <summary>
		/// Unlike the mandante and modalidad variants, this one passes the date and hour bounds
		/// straight into the filter, nulls included, and never sets lista.total.
		/// </summary>
		private ListaVM<CfeEmitidoVM> ConsultarPorDocReceptorPaginado(int cantidad, int pagina, int tipoDocRecep, string docRecep, DateTime? fechaFirmaDesde, DateTime? fechaFirmaHasta, TimeSpan? horaDesde, TimeSpan? horaHasta, int idEmpresa, int? idEtiqueta, int? orden)
		{
			// The session user feeds only the Login value in the log line below.
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, $"Parámetros recibidos para ver los CFE Emitidos: tipoDocRecep: {tipoDocRecep}, " +
					   $"DocRecep: {docRecep}, " +
					   $"FechaFirmaFrom: {fechaFirmaDesde}, " +
					   $"FechaFirmaTo: {fechaFirmaHasta}, " +
					   $"IdTipoCfe: {idEmpresa}, " +
					   $"IdEtiqueta: {idEtiqueta}, " +
					   $"NumeroCfe: {pagina}, " +
					   $"UsuarioWeb: {usuario.Login}");
			// The orden cast keeps null as null; any other int becomes a CfeEmitidoOrder without a
			// range check, so orden 2 becomes (CfeEmitidoOrder)2.
			var filtro = new CfeEmitidoFilterByReceptor
			{
				TipoDocRecep = tipoDocRecep,
				DocRecep = docRecep,
				FechaFirmaFrom = fechaFirmaDesde,
				FechaFirmaTo = fechaFirmaHasta,
				IdEmpresa = idEmpresa,
				CargarEtiquetasCfe = true,
				IdEtiqueta = idEtiqueta,
				HoraFrom = horaDesde,
				HoraTo = horaHasta,
				Order = orden == null ? null : (CfeEmitidoOrder?)orden
			};
			var lista = new ListaVM<CfeEmitidoVM>();
			// The meaning of cantidad and pagina, such as page size and whether pages start at
			// zero or one, is defined by GetWithFilterByReceptorPage.
			var cfes = CfeEmitido.GetWithFilterByReceptorPage(filtro, cantidad, pagina);

			// rows is created before the null check, so when the query returns null the caller
			// still gets an empty list rather than a null rows.
			lista.rows = new List<CfeEmitidoVM>();
			if (cfes != null)
			{
				// The company's tag list is loaded once per call and reused for every CFE in the
				// loop, not fetched per row.
				var etiquetasEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
				cfes.ForEach(cfe =>
				{
					// A missing FechaFirma becomes DateTime.MinValue through GetValueOrDefault,
					// while a missing FechaAnulado becomes an empty string; otherwise it is
					// formatted as day/month/year with 24-hour time.
					var vm = new CfeEmitidoVM
					{
						IdCfeEmitido = cfe.IdCfeEmitido,
						NombreReceptor = cfe.NombreReceptor,
						Serie = cfe.SerieDoc,
						Numero = cfe.NumeroDoc,
						IdTipoCFE = cfe.IdTipoCFE,
						TipoCfe = cfe.TipoCFE,
						FechaFirma = cfe.FechaFirma.GetValueOrDefault(),
						FechaAnulado = cfe.FechaAnulado == null ? "" : cfe.FechaAnulado.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
						Estado = cfe.DescEstadoFiscal
					};
					if (cfe.EtiquetasCfe != null)
					{
						// Shows the first tag on the CFE whose IdEtiquetaEmitido is among the
						// company's tags. If the CFE carries tags 7 and 3 and the company owns {3,
						// 9}, tag 3 is chosen; with no match, Etiqueta stays unset. When several
						// match, the order of EtiquetasCfe decides.
						var etiqueta = cfe.EtiquetasCfe.FirstOrDefault(etiquetaCfe => etiquetasEmpresa.Any(etiquetaEmpresa => etiquetaEmpresa.Id == etiquetaCfe.IdEtiquetaEmitido));
						if (etiqueta != null)
							vm.Etiqueta = etiqueta.Nombre;
					}
					lista.rows.Add(vm);
				});
			}
			return lista;
		}

		#endregion ConsultarPorDocReceptorPaginado

		#region ConsultarPorMandante

		/// <summary>
		/// First-page query by mandante: it returns the first cantidad rows plus the overall count,
		/// and remembers the filter in session.
		/// </summary>
		private ListaVM<CfeEmitidoVM> ConsultarPorMandante(int cantidad, int? tipoDoc, string numeroDoc, string nombre, int idEmpresa, DateTime? fechaDesde, DateTime? fechaHasta, int? idEtiqueta, int? orden)
		{
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, $"Parámetros recibidos para ver los CFE Emitidos: tipoDoc: {tipoDoc}, numeroDoc: {numeroDoc}, " +
					   $"nombre: {nombre}, IdTipoCfe: {idEmpresa}, " +
					   $"IdEtiqueta: {idEtiqueta}, " +
					   $"UsuarioWeb: {usuario.Login}");
			var filtro = new CfeEmitidoFilterByMandante
			{
				TipoDoc = tipoDoc,
				NumeroDoc = numeroDoc,
				Nombre = nombre,
				IdEmpresa = idEmpresa,
				CargarEtiquetasCfe = true,
				IdEtiqueta = idEtiqueta,
				Order = orden == null ? null : (CfeEmitidoOrder?)orden,
			};
			// Date bounds are assigned only when supplied, so an absent bound keeps whatever
			// default the filter type gives it.
			if (fechaDesde != null) filtro.FechaComprobanteFrom = fechaDesde.Value;
			if (fechaHasta != null) filtro.FechaComprobanteTo = fechaHasta.Value;
			// The filter is stored in session before the query runs, so it is saved even when the
			// query returns nothing.
			System.Web.HttpContext.Current.Session["cfeEmitidoFilter"] = filtro;
			var lista = new ListaVM<CfeEmitidoVM>();
			int total = 0;
			// total arrives through the out parameter and is copied to lista.total after mapping,
			// independent of how many rows were mapped.
			var cfes = CfeEmitido.GetWithFilterByMandanteFirst(filtro, cantidad, out total);
			lista.rows = new List<CfeEmitidoVM>();
			if (cfes != null)
			{
				var etiquetasEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
				cfes.ForEach(cfe =>
				{
					var vm = new CfeEmitidoVM
					{
						IdCfeEmitido = cfe.IdCfeEmitido,
						NombreReceptor = cfe.NombreReceptor,
						Serie = cfe.SerieDoc,
						Numero = cfe.NumeroDoc,
						IdTipoCFE = cfe.IdTipoCFE,
						TipoCfe = cfe.TipoCFE,
						FechaFirma = cfe.FechaFirma.GetValueOrDefault(),
						FechaAnulado = cfe.FechaAnulado == null ? "" : cfe.FechaAnulado.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
						Estado = cfe.DescEstadoFiscal
					};
					if (cfe.EtiquetasCfe != null)
					{
						var etiqueta = cfe.EtiquetasCfe.FirstOrDefault(etiquetaCfe => etiquetasEmpresa.Any(etiquetaEmpresa => etiquetaEmpresa.Id == etiquetaCfe.IdEtiquetaEmitido));
						if (etiqueta != null)
							vm.Etiqueta = etiqueta.Nombre;
					}
					lista.rows.Add(vm);
				});
			}
			// If cfes is null, rows stays empty but total still takes whatever value the out
			// parameter received.
			lista.total = total;
			return lista;
		}

		#endregion ConsultarPorMandante

		#region ConsultarPorMandantePaginado

		/// <summary>
		/// Paged counterpart of ConsultarPorMandante: it builds the same filter from the same
		/// arguments but does not write it to session and does not set total.
		/// </summary>
		private ListaVM<CfeEmitidoVM> ConsultarPorMandantePaginado(int cantidad, int pagina, int? tipoDoc, string numeroDoc, string nombre, int idEmpresa, DateTime? fechaDesde, DateTime? fechaHasta, int? idEtiqueta, int? orden)
		{
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, $"Parámetros recibidos para ver los CFE Emitidos: tipoDoc: {tipoDoc}, numeroDoc: {numeroDoc}, " +
					   $"nombre: {nombre}, IdTipoCfe: {idEmpresa}, " +
					   $"IdEtiqueta: {idEtiqueta}, " +
					   $"NumeroCfe: {pagina}, " +
					   $"UsuarioWeb: {usuario.Login}");
			var filtro = new CfeEmitidoFilterByMandante
			{
				TipoDoc = tipoDoc,
				NumeroDoc = numeroDoc,
				Nombre = nombre,
				IdEmpresa = idEmpresa,
				CargarEtiquetasCfe = true,
				IdEtiqueta = idEtiqueta,
				Order = orden == null ? null : (CfeEmitidoOrder?)orden
			};
			if (fechaDesde != null) filtro.FechaComprobanteFrom = fechaDesde.Value;
			if (fechaHasta != null) filtro.FechaComprobanteTo = fechaHasta.Value;
			var lista = new ListaVM<CfeEmitidoVM>();
			// pagina is handed to the data method unchanged; paging arithmetic happens there.
			var cfes = CfeEmitido.GetWithFilterByMandantePage(filtro, cantidad, pagina);
			lista.rows = new List<CfeEmitidoVM>();
			if (cfes != null)
			{
				var etiquetasEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
				cfes.ForEach(cfe =>
				{
					var vm = new CfeEmitidoVM
					{
						IdCfeEmitido = cfe.IdCfeEmitido,
						NombreReceptor = cfe.NombreReceptor,
						Serie = cfe.SerieDoc,
						Numero = cfe.NumeroDoc,
						IdTipoCFE = cfe.IdTipoCFE,
						TipoCfe = cfe.TipoCFE,
						FechaFirma = cfe.FechaFirma.GetValueOrDefault(),
						FechaAnulado = cfe.FechaAnulado == null ? "" : cfe.FechaAnulado.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
						Estado = cfe.DescEstadoFiscal
					};
					if (cfe.EtiquetasCfe != null)
					{
						var etiqueta = cfe.EtiquetasCfe.FirstOrDefault(etiquetaCfe => etiquetasEmpresa.Any(etiquetaEmpresa => etiquetaEmpresa.Id == etiquetaCfe.IdEtiquetaEmitido));
						if (etiqueta != null)
							vm.Etiqueta = etiqueta.Nombre;
					}
					lista.rows.Add(vm);
				});
			}
			return lista;
		}

		#endregion ConsultarPorMandantePaginado

		#region ConsultarPorModalidad

		/// <summary>
		/// First-page query by sales mode, optionally narrowed to one CFE type; it stores the
		/// filter in session and returns the overall count like ConsultarPorMandante.
		/// </summary>
		private ListaVM<CfeEmitidoVM> ConsultarPorModalidad(int cantidad, int? modalidadDeVenta, int idEmpresa, int? tipoCfe, DateTime? fechaDesde, DateTime? fechaHasta, int? idEtiqueta, int? orden)
		{
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, $"Parámetros recibidos para ver los CFE Emitidos: modalidadDeVenta: {modalidadDeVenta}, " +
					   $"IdTipoCfe: {idEmpresa}, " +
					   $"IdEtiqueta: {idEtiqueta}, " +
					   $"UsuarioWeb: {usuario.Login}");
			// tipoCfe is an int that is cast to the CfeTypes enum when present; null leaves the
			// type filter unset.
			var filtro = new CfeEmitidoFilterByModalidadDeVenta
			{
				TipoCfe = tipoCfe == null ? null : (CfeTypes?)tipoCfe.Value,
				ModalidadDeVenta = modalidadDeVenta,
				IdEmpresa = idEmpresa,
				CargarEtiquetasCfe = true,
				IdEtiqueta = idEtiqueta,
				Order = orden == null ? null : (CfeEmitidoOrder?)orden
			};
			if (fechaDesde != null) filtro.FechaComprobanteFrom = fechaDesde.Value;
			if (fechaHasta != null) filtro.FechaComprobanteTo = fechaHasta.Value;
			// Overwrites the same session key that ConsultarPorMandante uses, so only the most
			// recent first-page filter of either kind is kept.
			System.Web.HttpContext.Current.Session["cfeEmitidoFilter"] = filtro;
			var lista = new ListaVM<CfeEmitidoVM>();
			int total = 0;
			var cfes = CfeEmitido.GetWithFilterByModalidadDeVentaFirst(filtro, cantidad, out total);
			lista.rows = new List<CfeEmitidoVM>();
			if (cfes != null)
			{
				var etiquetasEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
				cfes.ForEach(cfe =>
				{
					var vm = new CfeEmitidoVM
					{
						IdCfeEmitido = cfe.IdCfeEmitido,
						NombreReceptor = cfe.NombreReceptor,
						Serie = cfe.SerieDoc,
						Numero = cfe.NumeroDoc,
						IdTipoCFE = cfe.IdTipoCFE,
						TipoCfe = cfe.TipoCFE,
						FechaFirma = cfe.FechaFirma.GetValueOrDefault(),
						FechaAnulado = cfe.FechaAnulado == null ? "" : cfe.FechaAnulado.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
						Estado = cfe.DescEstadoFiscal
					};
					if (cfe.EtiquetasCfe != null)
					{
						var etiqueta = cfe.EtiquetasCfe.FirstOrDefault(etiquetaCfe => etiquetasEmpresa.Any(etiquetaEmpresa => etiquetaEmpresa.Id == etiquetaCfe.IdEtiquetaEmitido));
						if (etiqueta != null)
							vm.Etiqueta = etiqueta.Nombre;
					}
					lista.rows.Add(vm);
				});
			}
			// lista.total reflects the count reported by GetWithFilterByModalidadDeVentaFirst, not
			// rows.Count.
			lista.total = total;
			return lista;
		}

		#endregion ConsultarPorModalidad

		#region ConsultarPorModalidadPaginado

		/// <summary>
		/// Paged counterpart of ConsultarPorModalidad: it takes the same filter inputs plus pagina,
		/// leaves the session untouched and returns rows without a total.
		/// </summary>
		private ListaVM<CfeEmitidoVM> ConsultarPorModalidadPaginado(int cantidad, int pagina, int? modalidadDeVenta, int idEmpresa, int? tipoCfe, DateTime? fechaDesde, DateTime? fechaHasta, int? idEtiqueta, int? orden)
		{
			var usuario = (Usuario)System.Web.HttpContext.Current.Session["usuario"];
			Logger.Instance.Log(LogType.Info, $"Parámetros recibidos para ver los CFE Emitidos: modalidadDeVenta: {modalidadDeVenta}, " +
					   $"IdTipoCfe: {idEmpresa}, " +
					   $"IdEtiqueta: {idEtiqueta}, " +
					   $"NumeroCfe: {pagina}, " +
					   $"UsuarioWeb: {usuario.Login}");
			var filtro = new CfeEmitidoFilterByModalidadDeVenta
			{
				TipoCfe = tipoCfe == null ? null : (CfeTypes?)tipoCfe.Value,
				ModalidadDeVenta = modalidadDeVenta,
				IdEmpresa = idEmpresa,
				CargarEtiquetasCfe = true,
				IdEtiqueta = idEtiqueta,
				Order = orden == null ? null : (CfeEmitidoOrder?)orden
			};
			if (fechaDesde != null) filtro.FechaComprobanteFrom = fechaDesde.Value;
			if (fechaHasta != null) filtro.FechaComprobanteTo = fechaHasta.Value;
			var lista = new ListaVM<CfeEmitidoVM>();
			// The filter is rebuilt from this call's arguments, so the caller must send the same
			// criteria on each page for results to stay consistent with the first-page query.
			var cfes = CfeEmitido.GetWithFilterByModalidadDeVentaPage(filtro, cantidad, pagina);

			lista.rows = new List<CfeEmitidoVM>();
			if (cfes != null)
			{
				var etiquetasEmpresa = EtiquetaCfeEmitido.GetParaEmpresa(idEmpresa);
				cfes.ForEach(cfe =>
				{
					var vm = new CfeEmitidoVM
					{
						IdCfeEmitido = cfe.IdCfeEmitido,
						NombreReceptor = cfe.NombreReceptor,
						Serie = cfe.SerieDoc,
						Numero = cfe.NumeroDoc,
						IdTipoCFE = cfe.IdTipoCFE,
						TipoCfe = cfe.TipoCFE,
						FechaFirma = cfe.FechaFirma.GetValueOrDefault(),
						FechaAnulado = cfe.FechaAnulado == null ? "" : cfe.FechaAnulado.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm:ss"),
						Estado = cfe.DescEstadoFiscal
					};
					if (cfe.EtiquetasCfe != null)
					{
						var etiqueta = cfe.EtiquetasCfe.FirstOrDefault(etiquetaCfe => etiquetasEmpresa.Any(etiquetaEmpresa => etiquetaEmpresa.Id == etiquetaCfe.IdEtiquetaEmitido));
						if (etiqueta != null)
							vm.Etiqueta = etiqueta.Nombre;
					}
					lista.rows.Add(vm);
				});
			}
			// The returned total keeps its default value because this paged method never assigns
			// it.
			return lista;
		}

		#endregion ConsultarPorModalidadPaginado
    }
}
