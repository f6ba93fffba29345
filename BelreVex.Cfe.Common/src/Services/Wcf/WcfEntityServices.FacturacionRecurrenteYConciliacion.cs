/*
 * Each public method here forwards one operation to a channel returned by CreateChannel and hands
 * the channel's result, out value or exception back to the caller unchanged. Every method follows
 * the same four steps: obtain the channel into a local, make exactly one call on it inside try,
 * call Abort and rethrow if that call throws, and call Close in finally. Because finally runs
 * after catch, Close also runs on the failure path, right after Abort. No method stores the
 * channel or any other value on the instance, so the operations do not depend on one another and
 * can be called in any order. No method checks, converts or defaults its arguments before
 * forwarding them.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelreVex.Cfe.Common.Dashboard;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.FacturacionRecurrente;

namespace BelreVex.Cfe.Common.Services.Wcf
{
	public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
	{
		/// <summary>
		/// The thirteen arguments, including the list of six-element tuples, are passed
		/// positionally in declaration order. Five of them are bool, so swapping two of them in
		/// this call would still compile; keep the order matching the channel member's parameters.
		/// Null list entries or null tuple items reach the channel as they are.
		/// </summary>
		public DatosParaEmisionAlEmitir GetDatosParaEmisionAlEmitir(int idEmpresa, bool tieneFuncionesErp, bool esCfne, bool deshabilitarAlertaFecha, string nroDoc, int tipoDoc, string moneda, DateTime fechaComprobante, CfeTypes tipoCfe, List<Tuple<CfeTypes, string, int, decimal?, int?, decimal?>> referencias, decimal montoComprobante, bool cobranza, bool habilitarAlertaPrimerEnvio)
		{
			// The channel lives only in this local, so once the method returns, nothing in this
			// class refers to it. The same holds for every method below.
			var channel = CreateChannel();
			// Only the remote call is inside try. An exception from CreateChannel itself
			// propagates before try is entered, so neither Abort nor Close runs for it.
			try
			{
				return channel.GetDatosParaEmisionAlEmitir(idEmpresa, tieneFuncionesErp, esCfne, deshabilitarAlertaFecha, nroDoc, tipoDoc, moneda, fechaComprobante, tipoCfe, referencias, montoComprobante, cobranza, habilitarAlertaPrimerEnvio);
			}
			catch (Exception)
			{
				// Abort gets the same channel whose call failed. If Abort itself throws, that new
				// exception replaces the original one, and Close still runs in finally.
				Abort(channel);
				// A bare throw rethrows the caught exception object with its original stack trace,
				// so callers see the channel call's failure rather than a wrapper exception.
				throw;
			}
			finally
			{
				// Close runs on every path once try is entered: after a successful call, once the
				// return value has already been evaluated, and after Abort on failure. An
				// exception from Close replaces the pending return value or the exception being
				// rethrown.
				Close(channel);
			}
		}

		/// <summary>
		/// td defaults to null only when the call is bound to this class. A call through an
		/// interface reference uses that declaration's default instead. Either way the value is
		/// forwarded as received.
		/// </summary>
		public void PagarComprobanteConSaldoACuentaCliente(long idComprobante, TipoReferencia tipo, decimal montoSaldar, string comentario, ITransactionDescriptor td = null)
		{
			var channel = CreateChannel();
			try
			{
				channel.PagarComprobanteConSaldoACuentaCliente(idComprobante, tipo, montoSaldar, comentario, td);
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
		/// Both nullable dates are forwarded as given, so null stays null and the wrapper does not
		/// check their order.
		/// </summary>
		public List<ItemVentaDashboard> ObtenerDetalleVentasParaDashboard(int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerDetalleVentasParaDashboard(idEmpresa, fechaInicial, fechaFinal);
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
		/// Identical in shape to the method above, with one extra bool forwarded as the last
		/// argument. The plural in the name is the member's name as declared.
		/// </summary>
		public List<ItemCompraDashboard> ObtenerDetalleComprasParaDashboards(int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal, bool esDeServicios)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerDetalleComprasParaDashboards(idEmpresa, fechaInicial, fechaFinal, esDeServicios);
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
		/// Both strings go through without null or empty checks.
		/// </summary>
		public List<ParametroDashboard> ObtenerValoresDeUnParametroDashboard(string idDashboard, string nombreParametro)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerValoresDeUnParametroDashboard(idDashboard, nombreParametro);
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

		public ListaConsejos GetListaConsejos(string login)
		{
			var channel = CreateChannel();
			try
			{
				// Here the return statement sits inside try, so the channel result is computed
				// before finally calls Close. The caller receives the value only after Close has
				// completed without throwing.
				return channel.GetListaConsejos(login);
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

		public Consejo GetConsejo(int idConsejo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetConsejo(idConsejo);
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
		/// mes is a non-nullable DateTime, so callers must supply one. The full value, time of day
		/// included, is passed on unchanged.
		/// </summary>
		public ResultadoExportacion ExportarBalances(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarBalances(idEmpresa, formato, mes);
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
		/// The list comes straight from the channel. The wrapper does not turn a null result into
		/// an empty list, so callers handle whatever the channel returns.
		/// </summary>
		public List<Tuple<long, string>> ObtenerDeudoresConBalanceDesactualizado(int idEmpresa, DateTime? fecha)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerDeudoresConBalanceDesactualizado(idEmpresa, fecha);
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
		/// A void operation gives the caller no result. Success is shown only by the absence of an
		/// exception.
		/// </summary>
		public void ActualizarBalanceDeudor(long idCliente, DateTime? fecha)
		{
			var channel = CreateChannel();
			try
			{
				channel.ActualizarBalanceDeudor(idCliente, fecha);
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

		public ResultadoExportacion ExportarBalancesProveedor(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarBalancesProveedor(idEmpresa, formato, mes);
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
		/// This one and the three methods below mirror the four methods above, with the same
		/// parameter shapes and the same forwarding.
		/// </summary>
		public List<Tuple<long, string>> ObtenerProveedorDeudaConBalanceDesactualizado(int idEmpresa, DateTime? fecha)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerProveedorDeudaConBalanceDesactualizado(idEmpresa, fecha);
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
		/// The long parameter keeps the name idCliente, as in ActualizarBalanceDeudor, and is
		/// forwarded unchanged.
		/// </summary>
		public void ActualizarBalanceProveedorDeuda(long idCliente, DateTime? fecha)
		{
			var channel = CreateChannel();
			try
			{
				channel.ActualizarBalanceProveedorDeuda(idCliente, fecha);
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
		/// Takes no date, unlike the export methods above. Only the int and the format are
		/// forwarded.
		/// </summary>
		public ResultadoExportacion ExportarDeudoresNoInicializados(int idEmpresa, FormatoGeneracionReporte formato)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarDeudoresNoInicializados(idEmpresa, formato);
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

		public ResultadoExportacion ExportarProveedorDeudaNoInicializados(int idEmpresa, FormatoGeneracionReporte formato)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarProveedorDeudaNoInicializados(idEmpresa, formato);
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

		public IndicadorPorActualizar GetIndicadoresPorActualizar(int idEmpresa, EntidadIndicador tipo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetIndicadoresPorActualizar(idEmpresa, tipo);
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
		/// cantidad is not range-checked, so zero or negative values reach the channel as given.
		/// </summary>
		public void ActualizarDatosIndicadores(int idEmpresa, EntidadIndicador tipo, int cantidad)
		{
			var channel = CreateChannel();
			try
			{
				channel.ActualizarDatosIndicadores(idEmpresa, tipo, cantidad);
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
		/// The int is named only id here; it and the bool are forwarded unchanged.
		/// </summary>
		public ResultadoExportacion ExportarDeltaRecibosPeriodoContable(int id, bool anulados)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarDeltaRecibosPeriodoContable(id, anulados);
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
		/// Both the column selection and the filter objects go through as received. A null for
		/// either is not caught here.
		/// </summary>
		public ResultadoExportacion ExportarCfneRecibidoExcel(CfneRecibidosColumnasReporte columnas, CfneRecibidoFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfneRecibidoExcel(columnas, filter);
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
		/// The int returned by the channel is passed back as is. This wrapper does not write it
		/// into entity, so callers that need it must read the return value.
		/// </summary>
		public int InsertFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertFacturacionRecurrentePlanificada(entity);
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
		/// Void update: the outcome is known only through the absence of an exception.
		/// </summary>
		public void UpdateFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateFacturacionRecurrentePlanificada(entity);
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
		/// The nullable bool gives three distinct inputs, true, false and null, all forwarded
		/// without translation.
		/// </summary>
		public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaByIdEmpresa(int idEmpresa, bool? habilitada)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrentePlanificadaByIdEmpresa(idEmpresa, habilitada);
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
		/// Returns the channel's object for the given id. A null result, if the channel yields one,
		/// is passed through rather than turned into an exception.
		/// </summary>
		public FacturacionRecurrentePlanificada GetFacturacionRecurrentePlanificada(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrentePlanificada(id);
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
		/// Takes the whole entity rather than an id. Whatever the channel needs from it is read by
		/// the channel, not by this wrapper.
		/// </summary>
		public void DeleteFacturacionRecurrentePlanificada(FacturacionRecurrentePlanificada entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.DeleteFacturacionRecurrentePlanificada(entity);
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

		public List<BitacoraFacturacionRecurrentePlanificada> GetBitacoraParaFacturacionRecurrentePlanificada(int idFacturacionRecurrentePlanificada)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraParaFacturacionRecurrentePlanificada(idFacturacionRecurrentePlanificada);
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
		/// The log inserts here and below return long, while the plan and template inserts return
		/// int. Each value is whatever the channel returns.
		/// </summary>
		public long InsertBitacoraFacturacionRecurrentePlanificada(BitacoraFacturacionRecurrentePlanificada entidad)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertBitacoraFacturacionRecurrentePlanificada(entidad);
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

		public List<BitacoraFacturacionRecurrenteEjecutada> GetBitacoraParaFacturacionRecurrenteEjecutada(int idFacturacionRecurrenteEjecutada)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraParaFacturacionRecurrenteEjecutada(idFacturacionRecurrenteEjecutada);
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

		public long InsertBitacoraFacturacionRecurrenteEjecutada(BitacoraFacturacionRecurrenteEjecutada entidad)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertBitacoraFacturacionRecurrenteEjecutada(entidad);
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
		/// The template methods from here to the next log insert follow the same insert, update,
		/// list, get, delete and log sequence as the methods above.
		/// </summary>
		public int InsertFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertFacturacionRecurrentePlantilla(entity);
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

		public void UpdateFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateFacturacionRecurrentePlantilla(entity);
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
		/// The list element type is the summarized template type, not the full one returned by
		/// GetFacturacionRecurrentePlantilla below.
		/// </summary>
		public List<FacturacionRecurrentePlantillaResumida> GetFacturacionRecurrentePlantillaByIdEmpresa(int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrentePlantillaByIdEmpresa(idEmpresa);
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

		public FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantilla(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrentePlantilla(id);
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

		public void DeleteFacturacionRecurrentePlantilla(FacturacionRecurrentePlantilla entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.DeleteFacturacionRecurrentePlantilla(entity);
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

		public List<BitacoraFacturacionRecurrentePlantilla> GetBitacoraParaFacturacionRecurrentePlantilla(int idFacturacionRecurrentePlantilla)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetBitacoraParaFacturacionRecurrentePlantilla(idFacturacionRecurrentePlantilla);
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

		public long InsertBitacoraFacturacionRecurrentePlantilla(BitacoraFacturacionRecurrentePlantilla entidad)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertBitacoraFacturacionRecurrentePlantilla(entidad);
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
		/// Void call with an int and a non-nullable DateTime; both are forwarded unchanged.
		/// </summary>
		public void SetupFacturacionRecurrenteIfNecesary(int idEmpresa, DateTime fecha)
		{
			var channel = CreateChannel();
			try
			{
				channel.SetupFacturacionRecurrenteIfNecesary(idEmpresa, fecha);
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
		/// The bare name FacturacionRecurrente resolves to the
		/// BelreVex.Cfe.Common.FacturacionRecurrente namespace. That namespace is found while
		/// walking the enclosing namespaces, before the using directives are consulted, so the type
		/// must be written namespace-qualified here and below. Both estadoSecundario and id may be
		/// null and are forwarded as such.
		/// </summary>
		public FacturacionRecurrente.FacturacionRecurrente GetFacturacionRecurrenteAGenerar(EstadoFacturacionRecurrente estado, EstadoFacturacionRecurrente? estadoSecundario, int? id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrenteAGenerar(estado, estadoSecundario, id);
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
		/// totalRows is assigned only by the channel call. If that call throws, the exception
		/// propagates and the caller never receives a count.
		/// </summary>
		public List<FacturacionRecurrente.FacturacionRecurrente> GetFacturacionRecurrenteWithFilterFirst(FacturacionRecurrenteFilter filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrenteWithFilterFirst(filter, pageSize, out totalRows);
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
		/// Counterpart of the method above: it takes pageNumber and returns no total. Neither
		/// wrapper validates pageSize or pageNumber, so zero or negative values reach the channel.
		/// </summary>
		public List<FacturacionRecurrente.FacturacionRecurrente> GetFacturacionRecurrenteWithFilterPage(FacturacionRecurrenteFilter filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrenteWithFilterPage(filter, pageSize, pageNumber);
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

		public List<Cliente> GetClientesByIdFacturacionRecurrentePlanificada(int idPlanificada)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetClientesByIdFacturacionRecurrentePlanificada(idPlanificada);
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
		/// The nullable fechaDiferida and the bool are forwarded with estado in the same positions.
		/// Null is passed through unchanged.
		/// </summary>
		public void UpdateEstadoFacturacionRecurrente(int id, EstadoFacturacionRecurrente estado, bool sinLeyendasObligatorias, DateTime? fechaDiferida)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateEstadoFacturacionRecurrente(id, estado, sinLeyendasObligatorias, fechaDiferida);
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

		public FacturacionRecurrente.FacturacionRecurrente GetFacturacionRecurrente(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrente(id);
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
		/// uuid is a plain string with no format or null check. The two bools are passed as given.
		/// </summary>
		public FacturacionRecurrenteCfe GetFacturacionRecurrenteCfe(string uuid, bool getXml, bool getAdenda)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrenteCfe(uuid, getXml, getAdenda);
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
		/// A null estado reaches the channel as null.
		/// </summary>
		public List<FacturacionRecurrenteCfe> GetFacturacionRecurrenteCfeByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado, bool getXml, bool getAdenda)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrenteCfeByRecurrente(id, estado, getXml, getAdenda);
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
		/// Keyed by the string uuid, unlike the int-keyed deletes above, which take the whole
		/// entity.
		/// </summary>
		public void DeleteFacturacionRecurrenteCfe(string uuid)
		{
			var channel = CreateChannel();
			try
			{
				channel.DeleteFacturacionRecurrenteCfe(uuid);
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
		/// The list of (int, string) tuples is not inspected, so an empty list or repeated int
		/// values are forwarded exactly as given.
		/// </summary>
		public void GuardarClientesFacturacionRecurrentePlanificada(int id, List<Tuple<int, string>> clientes, bool sinVariables)
		{
			var channel = CreateChannel();
			try
			{
				channel.GuardarClientesFacturacionRecurrentePlanificada(id, clientes, sinVariables);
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

		public ResultadoExportacion ExportarClientesExcelByIdFacturacionRecurrentePlanificada(ClienteColumnasReporte columnas, int idPlanificada)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarClientesExcelByIdFacturacionRecurrentePlanificada(columnas, idPlanificada);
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
		/// Same argument shape as GetFacturacionRecurrenteCfeByRecurrente without the two bools; a
		/// null estado is passed through.
		/// </summary>
		public ResultadoExportacion ExportarFacturacionRecurrenteCfeExcelByRecurrente(int id, EstadoFacturacionRecurrenteCfe? estado)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarFacturacionRecurrenteCfeExcelByRecurrente(id, estado);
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
		/// Same first-page pattern as GetFacturacionRecurrenteWithFilterFirst: totalRows comes only
		/// from the channel and is unavailable to the caller if the call throws.
		/// </summary>
		public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterFirst(FacturacionRecurrentePlanificadaFilter filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrentePlanificadaWithFilterFirst(filter, pageSize, out totalRows);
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
		/// Page counterpart of the method above, with the same lack of bounds checks on pageSize
		/// and pageNumber.
		/// </summary>
		public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterPage(FacturacionRecurrentePlanificadaFilter filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetFacturacionRecurrentePlanificadaWithFilterPage(filter, pageSize, pageNumber);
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

		public void EjecutarFacturacionRecurrentePlanificada(int id, DateTime fecha)
		{
			var channel = CreateChannel();
			try
			{
				channel.EjecutarFacturacionRecurrentePlanificada(id, fecha);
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
		/// The update here and the insert below are both void, so neither hands back a generated
		/// key.
		/// </summary>
		public void UpdateConciliacionCfe(ConciliacionCfe conciliacion)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateConciliacionCfe(conciliacion);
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

		public void InsertConciliacionCfe(ConciliacionCfe conciliacion)
		{
			var channel = CreateChannel();
			try
			{
				channel.InsertConciliacionCfe(conciliacion);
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
		/// Nullable id, forwarded as null when the caller passes none.
		/// </summary>
		public ConciliacionCfe GetConciliacionCfeAGenerar(int? id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetConciliacionCfeAGenerar(id);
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
		/// archivo and nombreArchivo are strings forwarded without length or content checks. The
		/// int result is returned unchanged.
		/// </summary>
		public int ConciliarCfe(CfeEmitidoFilter filter, string archivo, string nombreArchivo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ConciliarCfe(filter, archivo, nombreArchivo);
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
		/// The two dates are not compared here, so a start after the end is forwarded as is.
		/// </summary>
		public int ConciliarCfeRecibidos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ConciliarCfeRecibidos(fechaDesde, fechaHasta, idEmpresa);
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
		/// The two query methods here return plain strings from the channel, including null or
		/// empty ones.
		/// </summary>
		public string ConsultarResultadoConciliacionDescarga(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ConsultarResultadoConciliacionDescarga(id);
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

		public string ConsultarResultadoConciliacion(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ConsultarResultadoConciliacion(id);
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
		/// mail is not validated or trimmed before forwarding.
		/// </summary>
		public void EnviarConciliacionPorMail(int id, string mail)
		{
			var channel = CreateChannel();
			try
			{
				channel.EnviarConciliacionPorMail(id, mail);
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

		public ConciliacionCfe GetConciliacionCfe(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetConciliacionCfe(id);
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
		/// The list goes through as received. An empty or null list is not treated specially.
		/// </summary>
		public void InsertUpdateGruposFacturacionRecurrente(List<GrupoFacturacionRecurrente> grupos, int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				channel.InsertUpdateGruposFacturacionRecurrente(grupos, idEmpresa);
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

		public List<GrupoFacturacionRecurrente> GetGruposFacturacionRecurrenteByIdEmpresa(int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetGruposFacturacionRecurrenteByIdEmpresa(idEmpresa);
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

		public GrupoFacturacionRecurrente GetGrupoFacturacionRecurrente(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetGrupoFacturacionRecurrente(id);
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

		public List<PlanificacionRecurrenteVariable> ObtenerVariablesFacturacionRecurrente(int idEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerVariablesFacturacionRecurrente(idEmpresa);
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
		/// The return type is LinkedList rather than List, exactly as produced by the channel.
		/// </summary>
		public LinkedList<SubRangoCae> ObtenerRangosCaeNoInformados(int idCae)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerRangosCaeNoInformados(idCae);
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
		/// mes and year are separate ints with no range check, so a mes of 0 or 13 is forwarded as
		/// given.
		/// </summary>
		public bool ExisteComprobanteEmitidoEnElMes(int idEmpresa, int mes, int year, bool esResguardo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExisteComprobanteEmitidoEnElMes(idEmpresa, mes, year, esResguardo);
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

		public ExportacionCfe ConsultarExportacionCfe(int idExportacion)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ConsultarExportacionCfe(idExportacion);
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
		/// The whole byte array is returned as one value; this wrapper does not stream or chunk it.
		/// </summary>
		public byte[] ObtenerArchivoExportacionCfe(int idExportacion)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerArchivoExportacionCfe(idExportacion);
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
		/// Void cancellation: the caller learns of failure only through the rethrown exception.
		/// </summary>
		public void CancelarExportacionCfe(int idExportacion)
		{
			var channel = CreateChannel();
			try
			{
				channel.CancelarExportacionCfe(idExportacion);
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

		public ResultadoExportacion ExportarRangosCaeNoInformadosExcel(int idCae)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarRangosCaeNoInformadosExcel(idCae);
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
		/// The signature continues onto the next line, but the body follows the same four steps as
		/// every other method.
		/// </summary>
		public ResultadoExportacion ExportarReporteDeCierreDeOperaciones(FormatoGeneracionReporte formato,
			ReporteCierreDeOperacionesFiltro filtro)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarReporteDeCierreDeOperaciones(formato, filtro);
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
		/// The parameter is spelled IdEmpresa here and is forwarded unchanged.
		/// </summary>
		public GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada(int IdEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetGestionDeDeudaExportacionPlanificada(IdEmpresa);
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
		/// Void save of the same type returned by the method above; nothing is returned to show
		/// whether it inserted or updated.
		/// </summary>
		public void SaveGestionDeDeudaExportacionPlanificada(GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada)
		{
			var channel = CreateChannel();
			try
			{
				channel.SaveGestionDeDeudaExportacionPlanificada(gestionDeDeudaExportacionPlanificada);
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
