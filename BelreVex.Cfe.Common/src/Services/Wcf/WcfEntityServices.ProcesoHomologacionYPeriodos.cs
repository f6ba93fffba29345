/*
 * Forwards each operation of the remote IEntityServices contract through a channel made by the
 * base class, passing arguments and returning results or out values unchanged. No method here
 * validates, converts or caches data, so checks on nulls, ranges and ids happen only behind the
 * channel. All methods follow one lifetime pattern: create a channel, invoke the same-named
 * operation, abort the channel and rethrow if the call throws, and close it in a finally block
 * either way. The paged queries come in pairs, where the First variant also reports totals and the
 * Page variant fetches a numbered page.
 */
using System;
using System.ServiceModel;
using System.Net.Security;
using System.Collections.Generic;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Services.Wcf
{
	public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
	{
		/// <summary>
		/// Sends the payment-method entity as given and returns the int the service produces; a
		/// null or incomplete entity is not caught here, so whatever the serializer or service does
		/// with it surfaces as an exception after the abort.
		/// </summary>
		public int InsertMedioPago(MedioPagoRecibo entity)
		{
			// The channel lives only in this local, so no other call can reuse it, and the finally
			// block below is the only place it is closed.
			var channel = CreateChannel();
			try
			{
				// Returning from inside try still runs finally, so the channel is closed after the
				// service result is in hand.
				return channel.InsertMedioPago(entity);
			}
			catch (Exception)
			{
				// A failed call, whether a transport error or a fault sent by the service, can
				// leave the channel unusable, so it is aborted before the exception leaves.
				Abort(channel);
				// A bare throw keeps the original exception and stack trace, so callers see the
				// real transport or service error rather than a wrapper.
				throw;
			}
			finally
			{
				// Runs on both paths, so after a failure Close follows Abort on the same channel;
				// changes to either base helper have to keep that sequence working.
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the first page of pageSize price-list log rows and the total row count, which
		/// only this variant reports. If the call throws, totalRows is never assigned, but the
		/// exception keeps the caller from reading it.
		/// </summary>
		public List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterFirst(BitacoraListaPreciosFiltroFecha filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraListaPreciosWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Fetches one page by number; nothing here checks that filter and pageSize match the
		/// earlier First call or that pageNumber fits the total, and the numbering base is set by
		/// the service.
		/// </summary>
		public List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterPage(BitacoraListaPreciosFiltroFecha filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraListaPreciosWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Three out values come back in one round trip: the row count plus the two stock figures
		/// the service computes for the filter.
		/// </summary>
		public List<BitacoraStock> GetBitacoraStockWithFilterFirst(BitacoraStockFilterByFechaValoracion filter, int pageSize, out int totalRows, out decimal stockInicial, out decimal stockFinal)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraStockWithFilterFirst(filter, pageSize, out totalRows, out stockInicial, out stockFinal);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns rows only, so a caller showing the two stock figures has to keep the values from
		/// the First call.
		/// </summary>
		public List<BitacoraStock> GetBitacoraStockWithFilterPage(BitacoraStockFilterByFechaValoracion filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraStockWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns a long where the payment-method insert returns an int, matching the contract's
		/// signature; the value is passed back unchanged.
		/// </summary>
		public long InsertBitacoraStock(BitacoraStock entity)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertBitacoraStock(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Both DateTime bounds travel as given, so any time-of-day part or an inverted range is
		/// handled by the service, not here.
		/// </summary>
		public ResultadoExportacion ExportarHistorialStock(long idProducto, int idSucursal, DateTime fechaDesde, DateTime fechaHasta)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarHistorialStock(idProducto, idSucursal, fechaDesde, fechaHasta);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Looks up one record by a long id; whatever the service returns, including null, is
		/// passed straight back.
		/// </summary>
		public PagoACuentaCliente GetPagoACuentaCliente(long id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetPagoACuentaCliente(id);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns nothing, so success is shown only by the absence of an exception.
		/// </summary>
		public void InsertPagoACuentaCliente(PagoACuentaCliente entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.InsertPagoACuentaCliente(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Same lookup shape as the others but keyed by an int id.
		/// </summary>
		public PlantillaCorreo GetPlantillaCorreo(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetPlantillaCorreo(id);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// First page of mail templates plus total row count through totalRows.
		/// </summary>
		public List<PlantillaCorreo> GetPlantillasCorreoWithFilterFirst(PlantillaCorreoFilter filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetPlantillasCorreoWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Later pages of the same template query, with no row count.
		/// </summary>
		public List<PlantillaCorreo> GetPlantillasCorreoWithFilterPage(PlantillaCorreoFilter filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetPlantillasCorreoWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the int the service gives for the new template.
		/// </summary>
		public int InsertPlantillaCorreo(PlantillaCorreo entity)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertPlantillaCorreo(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Sends the whole entity; the contract has no separate key argument, so the service reads
		/// the key from the entity.
		/// </summary>
		public void UpdatePlantillaCorreo(PlantillaCorreo entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdatePlantillaCorreo(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Like Update, the full entity is sent rather than only an id.
		/// </summary>
		public void DeletePlantillaCorreo(PlantillaCorreo entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.DeletePlantillaCorreo(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// A null idEmpresa is forwarded as null; what null means and how a zero or negative
		/// mesesHaciaAtras is treated are decided remotely.
		/// </summary>
		public ResultadoExportacion ExportarCantidadCfePorEmpresa(int? idEmpresa, int mesesHaciaAtras)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCantidadCfePorEmpresa(idEmpresa, mesesHaciaAtras);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Filter-only export that returns the service's ResultadoExportacion unchanged.
		/// </summary>
		public ResultadoExportacion ExportarProveedorDeudaExcel(ProveedorDeudaFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarProveedorDeudaExcel(filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Same shape as the supplier-debt export, with its own filter type.
		/// </summary>
		public ResultadoExportacion ExportarDeudoresExcel(DeudoresFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarDeudoresExcel(filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// The Excel variant takes a column selection, while ExportarProductos below takes general
		/// export parameters; both use the same ProductosFilter.
		/// </summary>
		public ResultadoExportacion ExportarProductosExcel(ProductoColumnasReporte columnas, ProductosFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarProductosExcel(columnas, filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Product export driven by ParametrosExportacion instead of a column set.
		/// </summary>
		public ResultadoExportacion ExportarProductos(ParametrosExportacion parametros, ProductosFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarProductos(parametros, filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Client export counterpart of the Excel product export, pairing a column selection with
		/// the filter.
		/// </summary>
		public ResultadoExportacion ExportarClientesExcel(ClienteColumnasReporte columnas, ClientesFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarClientesExcel(columnas, filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Client export counterpart of ExportarProductos.
		/// </summary>
		public ResultadoExportacion ExportarClientes(ParametrosExportacion parametros, ClientesFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarClientes(parametros, filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Filter-only export of price-list items.
		/// </summary>
		public ResultadoExportacion ExportarListaPreciosItemExcel(ListaPreciosItemFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarListaPreciosItemExcel(filter);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		/// <summary>
		/// First page of pending-cancellation ranges plus the total count.
		/// </summary>
		public List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterFirst(RangoCfePendienteAnulacionFilter filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetRangosCfePendientesAnulacionWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Later pages for the pending-cancellation query.
		/// </summary>
		public List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterPage(RangoCfePendienteAnulacionFilter filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetRangosCfePendientesAnulacionWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// First page of already cancelled ranges plus the total count.
		/// </summary>
		public List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterFirst(RangoCfeAnuladoFilter filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetRangosCfeAnuladosWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Later pages for the cancelled-range query.
		/// </summary>
		public List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterPage(RangoCfeAnuladoFilter filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetRangosCfeAnuladosWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Acts on several ids in one remote call; an empty or null list is sent as is, and the
		/// void result gives no per-id outcome, only an exception on failure.
		/// </summary>
		public void DescartarRangoCfePendienteAnulacion(List<int> ids, string comentarios)
		{
			var channel = CreateChannel();
			try
			{
				channel.DescartarRangoCfePendienteAnulacion(ids, comentarios);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Takes a single id, unlike the list-based discard and cancel calls beside it.
		/// </summary>
		public void MarcarComoPendienteRangoCfePendienteAnulacion(int id, string comentarios)
		{
			var channel = CreateChannel();
			try
			{
				channel.MarcarComoPendienteRangoCfePendienteAnulacion(id, comentarios);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// List-based like the discard call, but carries no comment text.
		/// </summary>
		public void AnularRangoCfePendienteAnulacion(List<int> ids)
		{
			var channel = CreateChannel();
			try
			{
				channel.AnularRangoCfePendienteAnulacion(ids);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Single-id call with comments, aimed at already cancelled ranges.
		/// </summary>
		public void DesaprobarRangoCfeAnulado(int id, string comentarios)
		{
			var channel = CreateChannel();
			try
			{
				channel.DesaprobarRangoCfeAnulado(id, comentarios);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Inserts one cancelled-range entity and returns nothing, so no generated key reaches the
		/// caller.
		/// </summary>
		public void InsertRangoCfeAnulado(RangoCfeAnulado entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.InsertRangoCfeAnulado(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the list the service builds for one company id.
		/// </summary>
		public List<MapeoCodigoCasaDgi> GetMapeoCodigoCasaDgiByIdEmpresa(int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetMapeoCodigoCasaDgiByIdEmpresa(idEmpresa);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Sends the entire list in one call; duplicates or an empty list are left to the service.
		/// </summary>
		public void InsertMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos)
		{
			var channel = CreateChannel();
			try
			{
				channel.InsertMapeoCodigoCasaDgi(mapeos);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Also sends the company id next to the list, so the service can scope the update to that
		/// company.
		/// </summary>
		public void UpdateMapeoCodigoCasaDgi(List<MapeoCodigoCasaDgi> mapeos, int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateMapeoCodigoCasaDgi(mapeos, idEmpresa);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns an export in the chosen format, while GenerarReporte2181 below returns the raw
		/// rows for the same filter type.
		/// </summary>
		public ResultadoExportacion ExportarReporte2181(ComprobanteFiltroImpuestosFechaComprobante filtro, FormatoGeneracionReporte formato)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarReporte2181(filtro, formato);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Row-level counterpart of ExportarReporte2181, with no format argument.
		/// </summary>
		public List<ComprobanteImpuestosFechaComprobante> GenerarReporte2181(ComprobanteFiltroImpuestosFechaComprobante filtro)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GenerarReporte2181(filtro);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Date bounds and format are forwarded unchanged together with the company id.
		/// </summary>
		public ResultadoExportacion ExportarServiciosMisanex(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, FormatoGeneracionReporte formato)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarServiciosMisanex(idEmpresa, fechaFrom, fechaTo, formato);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// tipo is nullable here but required in the query and cancel calls below; a null is
		/// forwarded and interpreted remotely.
		/// </summary>
		public void EnviarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago? tipo)
		{
			var channel = CreateChannel();
			try
			{
				channel.EnviarCfeEmitidoAPlataformaDePago(id, tipo);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the service's status value for one issued document and platform.
		/// </summary>
		public EstadoPlataformaPago ConsultarCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ConsultarCfeEmitidoAPlataformaDePago(id, tipo);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Needs a concrete platform type, unlike the send call.
		/// </summary>
		public void CancelarEnvioCfeEmitidoAPlataformaDePago(long id, TipoPlataformaPago tipo)
		{
			var channel = CreateChannel();
			try
			{
				channel.CancelarEnvioCfeEmitidoAPlataformaDePago(id, tipo);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Eleven positional arguments, six of them adjacent bools, so swapping two flags still
		/// compiles yet sends wrong values; the order must match the contract exactly. Credentials
		/// are passed as plain strings in the call.
		/// </summary>
		public ProcesoHomologacion IniciarProcesoHomologacion(
			int idEmpresa, DateTime fechaPostulacion,
			bool setBasico, bool exportacion, bool remito, bool resguardo, bool cuentaAjena, bool boleta,
			string usuario, string password, bool esProveedorResponsable)
		{
			var channel = CreateChannel();

			try
			{
				return channel.IniciarProcesoHomologacion(idEmpresa, fechaPostulacion,
					setBasico, exportacion, remito, resguardo, cuentaAjena, boleta,
					usuario, password, esProveedorResponsable);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// decryptPassword is passed through; whether returned passwords come back decrypted
		/// depends on the service.
		/// </summary>
		public List<ProcesoHomologacion> GetProcesosHomologacion(int idEmpresa, bool decryptPassword)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetProcesosHomologacion(idEmpresa, decryptPassword);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Each Pasar method returns the updated process as the service sends it, so callers should
		/// use that object rather than a copy they held before.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAPostulacion2(int idProceso, string usuario, string password)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionAPostulacion2(idProceso, usuario, password);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Two adjacent DateTime and six adjacent bool parameters, which the compiler cannot tell
		/// apart if reordered.
		/// </summary>
		public ProcesoHomologacion ModificarDatosPostulacion(int idProceso, string usuario, string password, DateTime fechaPostulacionEfectiva, DateTime fechaHomologacionPlanificada,
			bool setBasico, bool exportacion, bool remito, bool resguardo, bool cuentaAjena, bool boleta)
		{
			var channel = CreateChannel();

			try
			{
				return channel.ModificarDatosPostulacion(idProceso, usuario, password, fechaPostulacionEfectiva, fechaHomologacionPlanificada,
					setBasico, exportacion, remito, resguardo, cuentaAjena, boleta);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// State change by id alone; the service decides whether the move is allowed from the
		/// current state.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionACertificadoDigital(int idProceso)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionACertificadoDigital(idProceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Also forwards a test URL string, unchecked here.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAPruebas(int idProceso, string urlPruebas)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionAPruebas(idProceso, urlPruebas);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Id-only state change, returning the updated process.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAHomologacion1(int idProceso)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionAHomologacion1(idProceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Same as the step above, for the next stage.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAHomologacion2(int idProceso)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionAHomologacion2(idProceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Forwards the compliance-declaration date with the id.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAEmisor1(int idProceso, DateTime fechaDeclaracionCumplimiento)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionAEmisor1(idProceso, fechaDeclaracionCumplimiento);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the process after cancellation instead of void, so the caller sees its final
		/// state.
		/// </summary>
		public ProcesoHomologacion CancelarProcesoHomologacion(int idProceso)
		{
			var channel = CreateChannel();

			try
			{
				return channel.CancelarProcesoHomologacion(idProceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Currency is a free string, so an unknown code is reported by the service only.
		/// </summary>
		public SaldoACuentaProveedor GetSaldoACuentaProveedor(long idProveedor, string moneda)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetSaldoACuentaProveedor(idProveedor, moneda);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Client-side mirror of the supplier balance query.
		/// </summary>
		public SaldoACuentaCliente GetSaldoACuentaCliente(long idCliente, string moneda)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetSaldoACuentaCliente(idCliente, moneda);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Each nullable date or day count is forwarded as null when unset, and the service decides
		/// whether null disables that criterion.
		/// </summary>
		public List<ProcesoHomologacion> GetProcesosHomologacionParaAlertas(EstadoProcesoHomologacion[] estados, DateTime? fechaPostulacion, DateTime? fechaHomologacion, DateTime? fechaProduccion,
			int? diasSinDeclaracionCumplimiento, bool importaFechaEnvioSiguienteAlerta)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetProcesosHomologacionParaAlertas(estados,
					fechaPostulacion, fechaHomologacion, fechaProduccion,
					diasSinDeclaracionCumplimiento, importaFechaEnvioSiguienteAlerta);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// The states array is sent as given, including empty or null.
		/// </summary>
		public List<ProcesoHomologacion> GetProcesosHomologacionByEstados(EstadoProcesoHomologacion[] estados)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetProcesosHomologacionByEstados(estados);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Saves the whole process object and returns nothing.
		/// </summary>
		public void UpdateProcesoHomologacion(ProcesoHomologacion proceso)
		{
			var channel = CreateChannel();

			try
			{
				channel.UpdateProcesoHomologacion(proceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the process after hiding it.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAOculto(int idProceso)
		{
			var channel = CreateChannel();

			try
			{
				return channel.PasarProcesoHomologacionAOculto(idProceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Reverses the hide step and returns the updated process.
		/// </summary>
		public ProcesoHomologacion VolverAMostrarProcesoHomologacion(int idProceso)
		{
			var channel = CreateChannel();

			try
			{
				return channel.VolverAMostrarProcesoHomologacion(idProceso);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// One call for inserts and updates together; the service tells them apart.
		/// </summary>
		public void InsertUpdateCobradores(List<Cobrador> cobradores, int idEmpresa)
		{
			var channel = CreateChannel();

			try
			{
				channel.InsertUpdateCobradores(cobradores, idEmpresa);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// The nullable deshabilitados flag is forwarded unchanged, null included.
		/// </summary>
		public List<Cobrador> GetCobradoresByIdEmpresa(int idEmpresa, bool? deshabilitados)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetCobradoresByIdEmpresa(idEmpresa, deshabilitados);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// A null idCobrador is passed through as null.
		/// </summary>
		public void ModificarCobrador(int idRecibo, int? idCobrador)
		{
			var channel = CreateChannel();

			try
			{
				channel.ModificarCobrador(idRecibo, idCobrador);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// getXml is forwarded and decides remotely whether XML content is included.
		/// </summary>
		public List<Indicador> GetAllIndicadores(bool getXml)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetAllIndicadores(getXml);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Single lookup by int id.
		/// </summary>
		public Indicador GetIndicadorById(int id)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetIndicadorById(id);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Single-process variant of GetProcesosHomologacion with the same decrypt flag.
		/// </summary>
		public ProcesoHomologacion GetProcesoHomologacion(int id, bool decryptPassword)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetProcesoHomologacion(id, decryptPassword);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns nothing, so any generated id is not reported back here.
		/// </summary>
		public void InsertPeriodo(PeriodoContableExportable entity)
		{
			var channel = CreateChannel();

			try
			{
				channel.InsertPeriodo(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Sends the full entity to update.
		/// </summary>
		public void UpdatePeriodo(PeriodoContableExportable entity)
		{
			var channel = CreateChannel();

			try
			{
				channel.UpdatePeriodo(entity);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// First page of accounting periods plus total count.
		/// </summary>
		public List<PeriodoContableExportable> GetPeriodosWithFilterFirst(PeriodoContableExportableFilter filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetPeriodosWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Later pages of the period query.
		/// </summary>
		public List<PeriodoContableExportable> GetPeriodosWithFilterPage(PeriodoContableExportableFilter filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetPeriodosWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Column selection and period id are forwarded unchanged.
		/// </summary>
		public ResultadoExportacion ExportarDeltaCfeEmitidosPeriodoContable(int id, CfeEmitidosColumnasReporte columnas)
		{
			var channel = CreateChannel();

			try
			{
				return channel.ExportarDeltaCfeEmitidosPeriodoContable(id, columnas);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Sets or clears the alert flag depending on the bool.
		/// </summary>
		public void MarcarPeriodoContableParaAlertar(int id, bool alertar)
		{
			var channel = CreateChannel();

			try
			{
				channel.MarcarPeriodoContableParaAlertar(id, alertar);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// The export date comes from the caller; nothing here fills in the current time.
		/// </summary>
		public void MarcarPeriodoContableComoExportado(int id, DateTime fechaExportacion)
		{
			var channel = CreateChannel();

			try
			{
				channel.MarcarPeriodoContableComoExportado(id, fechaExportacion);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// The transaction descriptor is an interface-typed argument passed through the channel
		/// along with the rest.
		/// </summary>
		public void InvalidarPeriodoContable(ITransactionDescriptor td, DateTime fecha, int idEmpresa, InvalidacionPeriodoContable invalidadoPor, string mensaje)
		{
			var channel = CreateChannel();

			try
			{
				channel.InvalidarPeriodoContable(td, fecha, idEmpresa, invalidadoPor, mensaje);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the emission data the service assembles from the company, the two flags and the
		/// login.
		/// </summary>
		public DatosParaEmision GetDatosParaEmision(int idEmpresa, bool tieneListaPrecios, bool esCfne, string login)
		{
			var channel = CreateChannel();

			try
			{
				return channel.GetDatosParaEmision(idEmpresa, tieneListaPrecios, esCfne, login);
			}
			catch (Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
	}
}
