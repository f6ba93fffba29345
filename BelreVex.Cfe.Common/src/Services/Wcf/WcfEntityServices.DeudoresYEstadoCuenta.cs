/*
 * Implements the client side of IEntityServices by forwarding each call, argument for argument, to
 * a channel obtained from CreateChannel and returning whatever that channel returns. Every method
 * has the same shape: a fresh channel held in a local, the remote call inside try, Abort on any
 * exception followed by a bare rethrow, and Close in finally. Because the channel is a local, no
 * channel or other state is shared between methods or calls, so related calls such as a First and
 * Page query pair each open their own channel. Out parameters and optional transaction descriptors
 * pass through untouched, and no argument is validated here.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;



#endregion

namespace BelreVex.Cfe.Common.Services.Wcf
{
    /// <summary>
    /// WCF Client implementation for the IEntityServices interface.
    /// </summary>
    public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
    {
		#region IEntityServices implementation

		/// <summary>
		/// Returns the TipoCambio exactly as the channel yields it; nothing here inspects the
		/// result, so a null sent back by the service reaches the caller as null.
		/// </summary>
		public TipoCambio GetTipoCambio(
			int idEmpresa,
			string tipoMoneda,
			DateTime fecha)
		{
			// A new channel is created for this single call and never stored, so the
			// try/catch/finally below is the only code responsible for it.
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				// The three arguments are forwarded in their declared order, and the return value
				// is computed before the finally block runs.
				return _wcfBasicHttpProxy.GetTipoCambio(
					idEmpresa,
					tipoMoneda,
					fecha);
			}
			catch (Exception)
			{
				// Abort runs before the exception leaves the method, and the finally block then
				// still calls Close on the same proxy, so on failure both helpers see it, in that
				// order.
				Abort(_wcfBasicHttpProxy);
				// A bare throw keeps the original exception object and its stack trace, so callers
				// get the channel's error itself rather than a wrapper.
				throw;
			}
			finally
			{
				// Close runs on the success path and the failure path alike, because finally
				// executes whether the try block returns or throws.
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The tuple is passed back whole, without reading any of its three parts. The default
		/// decimales = true applies only when the caller holds a WcfEntityServices reference; a
		/// call made through IEntityServices uses whatever default, if any, the interface declares.
		/// </summary>
		public Tuple<decimal?, bool, List<DateTime>> GetValorBCU(int idEmpresa, string tipoMoneda, DateTime fecha, bool decimales = true)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetValorBCU(idEmpresa, tipoMoneda, fecha, decimales);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Returns nothing, so the caller learns of success only by the absence of an exception;
		/// any failure propagates after Abort and Close.
		/// </summary>
		public void InsertUpdateTipoCambio(
			TipoCambio entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.InsertUpdateTipoCambio(
					entity);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The pattern string goes to the service unchanged; an empty or null pattern is not
		/// rejected here, so what it matches is decided by the service.
		/// </summary>
		public List<RetencionPercepcion> BuscarRetencionesPercepciones(string pattern)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.BuscarRetencionesPercepciones(pattern);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Saving and loading ExportacionMemory are separate calls on separate channels, so a save
		/// followed by a load is two independent round trips with nothing cached in between.
		/// </summary>
		public void GuardarConfiguracionExportacionMemory(ExportacionMemory exportacion)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.GuardarConfiguracionExportacionMemory(exportacion);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The idEmpresa is the only input; the configuration object comes back as the channel
		/// returns it, including null if the service sends none.
		/// </summary>
		public ExportacionMemory CargarConfiguracionExportacionMemory(int idEmpresa)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.CargarConfiguracionExportacionMemory(idEmpresa);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// All four arguments, including the exportarCobranzas flag and the TipoExportacionContable
		/// value, are forwarded as given, and the ResultadoExportacion is returned unchanged.
		/// </summary>
		public ResultadoExportacion ExportarMemory(ParametrosExportacion parametros, CfeEmitidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarMemory(parametros, filter, exportarCobranzas, tipo);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The Excel and Pdf variants take the same filter and TipoMonedaReporte; this one returns
		/// a ResultadoExportacion, while the Pdf variant returns a raw byte array.
		/// </summary>
		public ResultadoExportacion ExportarReporteExcelDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarReporteExcelDeTotalesPorFechaComprobante(filtro, tipoMonedaReporte);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The byte array is returned as received from the channel; nothing here checks its length
		/// or content, so an empty or null array reaches the caller as is.
		/// </summary>
		public byte[] ExportarReportePdfDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarReportePdfDeTotalesPorFechaComprobante(filtro, tipoMonedaReporte);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The pesos flag is forwarded untouched; choosing between its two outcomes happens behind
		/// the channel, not in this method.
		/// </summary>
		public ResultadoExportacion ExportarReporteExcelDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarReporteExcelDeTotalesPorMandante(filtro, pesos);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Same inputs as the Excel variant above, but the result is a byte array rather than a
		/// ResultadoExportacion.
		/// </summary>
		public byte[] ExportarReportePdfDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarReportePdfDeTotalesPorMandante(filtro, pesos);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Comments for CfeEmitido, CfeRecibido and deudor records come in Get/Insert pairs that
		/// differ only in entity type; each Get takes a long id and returns the list as received.
		/// </summary>
		public List<ComentarioCfeEmitido> GetComentariosCfeEmitido(
			long id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetComentariosCfeEmitido(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The long returned by the service is passed back unchanged; this method does not write it
		/// into the comentario object.
		/// </summary>
		public long InsertComentarioCfeEmitido(
			ComentarioCfeEmitido comentario)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertComentarioCfeEmitido(
					comentario);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Mirrors GetComentariosCfeEmitido with ComentarioCfeRecibido entities; an empty list and
		/// a null list are both passed through without distinction.
		/// </summary>
		public List<ComentarioCfeRecibido> GetComentariosCfeRecibido(
			long id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetComentariosCfeRecibido(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Mirrors InsertComentarioCfeEmitido; the returned long comes straight from the channel.
		/// </summary>
		public long InsertComentarioCfeRecibido(
			ComentarioCfeRecibido comentario)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertComentarioCfeRecibido(
					comentario);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Same Get pattern for ComentarioDeudor, keyed by a long id.
		/// </summary>
		public List<ComentarioDeudor> GetComentariosDeudor(
			long id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetComentariosDeudor(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Same Insert pattern for ComentarioDeudor; the argument object is sent as is and not
		/// modified here.
		/// </summary>
		public long InsertComentarioDeudor(
			ComentarioDeudor comentario)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertComentarioDeudor(
					comentario);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The dictionary is returned as the service built it; key contents and ordering are
		/// decided there, since this method only forwards rucEmpresa.
		/// </summary>
		public Dictionary<string, DeudaWs> GetDeudoresWs(string rucEmpresa)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetDeudoresWs(rucEmpresa);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// First-page query: totalRows is assigned only by the forwarded call, so on an exception
		/// the caller never receives a count. The companion Page method takes a pageNumber instead
		/// of the out count.
		/// </summary>
		public List<Deudor> GetDeudoresWithFilterFirst(DeudoresFilter filter, int pageSize, out int totalRows)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				// The out argument is bound directly to the caller's variable, so its value is
				// whatever the channel's call assigns.
				return _wcfBasicHttpProxy.GetDeudoresWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Each page request opens a new channel, so reading three pages costs three separate
		/// channel lifecycles. pageSize and pageNumber are not range-checked here; a pageNumber of
		/// 0 or a negative pageSize reaches the service as is.
		/// </summary>
		public List<Deudor> GetDeudoresWithFilterPage(DeudoresFilter filter, int pageSize, int pageNumber)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetDeudoresWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}


		/// <summary>
		/// Inicializa la tabla DEUDOR.
		/// </summary>
		/// <param name="porVencimiento">Indica si el cálculo de la deuda es por vencimiento o por emisión del CFE.</param>
		public void CalculoInicialDeuda(int idEmpresa, bool porVencimiento)
		{
			// Void operation: the caller observes only whether an exception is thrown, and in that
			// case Abort and Close have both run on this proxy before it propagates.
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.CalculoInicialDeuda(idEmpresa, porVencimiento);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Takes the same idEmpresa and porVencimiento pair as CalculoInicialDeuda and returns the
		/// service's bool directly.
		/// </summary>
		public bool TablaDeudoresVacia(int idEmpresa, bool porVencimiento)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.TablaDeudoresVacia(idEmpresa, porVencimiento);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Each tuple holds a long, a string and a list of strings, returned unexamined; tablaVacia
		/// is forwarded as a plain flag and not computed here.
		/// </summary>
		public List<Tuple<long, string, List<string>>> ObtenerListaDeudoresRecalcularFecha(DeudoresFilter filter, bool tablaVacia)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ObtenerListaDeudoresRecalcularFecha(filter, tablaVacia);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// td defaults to null and is forwarded as given, together with the seDebeRecalcular and
		/// esElUltimo flags; the monedas list is sent without checking for null or empty.
		/// </summary>
		public void GenerarFechaRecalculo(int idEmpresa, long idCliente, List<string> monedas, bool porVencimiento, bool seDebeRecalcular, bool esElUltimo, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.GenerarFechaRecalculo(idEmpresa, idCliente, monedas, porVencimiento, seDebeRecalcular, esElUltimo, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Arguments are forwarded in the order idCliente, moneda, idEmpresa, matching this
		/// method's own signature.
		/// </summary>
		public Deudor GetDeudaCliente(long idCliente, string moneda, int idEmpresa)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetDeudaCliente(idCliente, moneda, idEmpresa);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Provider-side counterpart of the deudor First query, using ProveedorDeudaFilter;
		/// totalRows again comes only from the forwarded call.
		/// </summary>
		public List<ProveedorDeuda> GetProveedorDeudaWithFilterFirst(ProveedorDeudaFilter filter, int pageSize, out int totalRows)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetProveedorDeudaWithFilterFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Provider-side counterpart of the deudor Page query; pageSize and pageNumber are
		/// forwarded without checks.
		/// </summary>
		public List<ProveedorDeuda> GetProveedorDeudaWithFilterPage(ProveedorDeudaFilter filter, int pageSize, int pageNumber)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetProveedorDeudaWithFilterPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}


		/// <param name="porVencimiento">Indica si el cálculo de la deuda es por vencimiento o por emisión del CFE.</param>
		public void CalculoInicialDeudaProveedor(int idEmpresa, bool porVencimiento)
		{
			// Same forwarding as CalculoInicialDeuda, with the porVencimiento flag passed through
			// unchanged.
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.CalculoInicialDeudaProveedor(idEmpresa, porVencimiento);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Returns the service's bool for the given idEmpresa and porVencimiento pair, with nothing
		/// cached between calls.
		/// </summary>
		public bool TablaProveedorDeudaVacia(int idEmpresa, bool porVencimiento)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.TablaProveedorDeudaVacia(idEmpresa, porVencimiento);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Returns a list of the same tuple shape as the deudor variant, built entirely by the
		/// service.
		/// </summary>
		public List<Tuple<long, string, List<string>>> ObtenerListaProveedorDeudaRecalcularFecha(ProveedorDeudaFilter filter, bool tablaVacia)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ObtenerListaProveedorDeudaRecalcularFecha(filter, tablaVacia);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// td defaults to null and is forwarded as given; idProveedor, monedas and the three flags
		/// pass through in declared order.
		/// </summary>
		public void GenerarFechaRecalculoProveedor(int idEmpresa, long idProveedor, List<string> monedas, bool porVencimiento, bool seDebeRecalcular, bool esElUltimo, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.GenerarFechaRecalculoProveedor(idEmpresa, idProveedor, monedas, porVencimiento, seDebeRecalcular, esElUltimo, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Forwards idProveedor, moneda and idEmpresa in that order and returns the ProveedorDeuda
		/// unchanged.
		/// </summary>
		public ProveedorDeuda GetDeudaAProveedor(long idProveedor, string moneda, int idEmpresa)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetDeudaAProveedor(idProveedor, moneda, idEmpresa);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// proximoContacto is nullable and passed through as is, so a null value reaches the
		/// service rather than being replaced here.
		/// </summary>
		public void ContactarDeudor(long idCliente, string login, string comentario, DateTime? proximoContacto)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.ContactarDeudor(idCliente, login, comentario, proximoContacto);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Sends the PrioridadDeudor value unchanged; no local state tracks the deudor's priority.
		/// </summary>
		public void ModificarPrioridadDeudor(long idCliente, PrioridadDeudor prioridad)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.ModificarPrioridadDeudor(idCliente, prioridad);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// prioridad is a nullable PrioridadDeudor forwarded as given, so a caller can pass null
		/// and the service decides what that means.
		/// </summary>
		public void AsignarDeudor(long idCliente, string login, PrioridadDeudor? prioridad)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.AsignarDeudor(idCliente, login, prioridad);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Only the idCliente is sent; the void result means failure shows up solely as a rethrown
		/// exception.
		/// </summary>
		public void DesasignarDeudor(long idCliente)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.DesasignarDeudor(idCliente);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Takes an int id, unlike the long ids of the comment methods above, because implementing
		/// IEntityServices requires matching its signature.
		/// </summary>
		public MovimientoCuentaProveedor GetMovimientoCuentaProveedor(
			int id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMovimientoCuentaProveedor(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The int returned by the service is passed back unchanged, and td is forwarded even when
		/// it is null.
		/// </summary>
		public int InsertMovimientoCuentaProveedor(
			MovimientoCuentaProveedor entity, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertMovimientoCuentaProveedor(
					entity, td);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Void update; entity and td are forwarded untouched, and the entity is not modified
		/// locally.
		/// </summary>
		public void UpdateMovimientoCuentaProveedor(
			MovimientoCuentaProveedor entity, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.UpdateMovimientoCuentaProveedor(
					entity, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		public void DeleteMovimientoCuentaProveedor(
			MovimientoCuentaProveedor entity, ITransactionDescriptor td = null)
		{
			// Uses the same per-call channel lifecycle as every other method in the class.
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				// The second argument is the td parameter, forwarded as given.
				_wcfBasicHttpProxy.DeleteMovimientoCuentaProveedor(
					entity, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Client-side counterpart of GetMovimientoCuentaProveedor, also keyed by an int id.
		/// </summary>
		public MovimientoCuentaCliente GetMovimientoCuentaCliente(
			int id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMovimientoCuentaCliente(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Same insert pattern as the provider variant: int result passed through, td forwarded
		/// even when null.
		/// </summary>
		public int InsertMovimientoCuentaCliente(
			MovimientoCuentaCliente entity, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertMovimientoCuentaCliente(
					entity, td);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Same update pattern as the provider variant, with no local change to the entity.
		/// </summary>
		public void UpdateMovimientoCuentaCliente(
			MovimientoCuentaCliente entity, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.UpdateMovimientoCuentaCliente(
					entity, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		public void DeleteMovimientoCuentaCliente(
			MovimientoCuentaCliente entity, ITransactionDescriptor td = null)
		{
			// Channel is created per call here too, so a delete does not share a channel with a
			// preceding get or update.
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				// The second argument is the td parameter, forwarded as given.
				_wcfBasicHttpProxy.DeleteMovimientoCuentaCliente(
					entity, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// fechaDesde and fechaHasta are forwarded without checking their order, so a fechaDesde
		/// later than fechaHasta is left to the service to handle.
		/// </summary>
		public List<MovimientoCuentaCliente> GetEstadoCuentaCliente(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetEstadoCuentaCliente(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Provider counterpart of GetEstadoCuentaCliente with the same unchecked date range and
		/// argument order.
		/// </summary>
		public List<MovimientoCuentaProveedor> GetEstadoCuentaProveedor(long idProveedor, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetEstadoCuentaProveedor(idProveedor, idEmpresa, moneda, fechaDesde, fechaHasta);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Forwards idCliente, fecha and moneda in that order; the list of movements is returned as
		/// received.
		/// </summary>
		public List<MovimientoCuentaCliente> GetMovimientosPendientesDePago(long idCliente, DateTime fecha, string moneda)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMovimientosPendientesDePago(idCliente, fecha, moneda);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Provider counterpart of GetMovimientosPendientesDePago with the same forwarding and
		/// channel handling.
		/// </summary>
		public List<MovimientoCuentaProveedor> GetMovimientosPendientesDePagoProveedor(long idProveedor, DateTime fecha, string moneda)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMovimientosPendientesDePagoProveedor(idProveedor, fecha, moneda);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}

		}

		/// <summary>
		/// Each result pairs a MovimientoCuentaCliente with its list of MovimientoPorComprobante;
		/// the nested lists are returned without inspection.
		/// </summary>
		public List<Tuple<MovimientoCuentaCliente, List<MovimientoPorComprobante>>> GetMovimientosRelacionados(TipoReferencia tipoReferenciado, long idComprobante)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMovimientosRelacionados(tipoReferenciado, idComprobante);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Provider counterpart of GetMovimientosRelacionados, pairing each
		/// MovimientoCuentaProveedor with MovimientoPorComprobanteProv entries.
		/// </summary>
		public List<Tuple<MovimientoCuentaProveedor, List<MovimientoPorComprobanteProv>>> GetMovimientosRelacionadosProveedor(TipoReferencia tipoReferenciado, long idComprobante)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMovimientosRelacionadosProveedor(tipoReferenciado, idComprobante);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The FormatoGeneracionReporte value is forwarded untouched, so choosing the output format
		/// happens behind the channel.
		/// </summary>
		public ResultadoExportacion ExportarEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarEstadoCuenta(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, formato);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Its first parameter, named idCliente, is forwarded as the first argument of the provider
		/// export call exactly as received.
		/// </summary>
		public ResultadoExportacion ExportarEstadoCuentaProveedor(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarEstadoCuentaProveedor(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, formato);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// mailTo is sent without any format or null check, and the void result means a failed send
		/// appears only as a rethrown exception.
		/// </summary>
		public void EnvioCorreoEstadoCuenta(long idCliente, int idEmpresa, string moneda, DateTime fechaDesde, DateTime fechaHasta, string mailTo)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.EnvioCorreoEstadoCuenta(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta, mailTo);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Returns the ReciboProveedor for an int id as the channel yields it.
		/// </summary>
		public ReciboProveedor GetReciboProveedor(
			int id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetReciboProveedor(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The int returned by the service is passed back unchanged and not written into the
		/// entity.
		/// </summary>
		public int InsertReciboProveedor(
			ReciboProveedor entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertReciboProveedor(
					entity);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Date-filtered First query: totalRows is assigned only by the forwarded call, and later
		/// pages go through the matching Page method.
		/// </summary>
		public List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaFirst(ReciboProveedorFilterByFecha filter, int pageSize, out int totalRows)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosProveedorWithFilterByFechaFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Page companion of the date-filtered query; each call opens its own channel.
		/// </summary>
		public List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaPage(ReciboProveedorFilterByFecha filter, int pageSize, int pageNumber)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosProveedorWithFilterByFechaPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Number-filtered First query, with the same out-parameter behavior as the date-filtered
		/// one.
		/// </summary>
		public List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberFirst(ReciboProveedorFilterByNumero filter, int pageSize, out int totalRows)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosProveedorWithFilterByNumberFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Page companion of the number-filtered query; pageNumber is not range-checked here.
		/// </summary>
		public List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberPage(ReciboProveedorFilterByNumero filter, int pageSize, int pageNumber)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosProveedorWithFilterByNumberPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}


		/// <summary>
		/// Takes the broader ReciboProveedorFilter rather than either the date or number filter,
		/// and returns the ResultadoExportacion unchanged.
		/// </summary>
		public ResultadoExportacion ExportarRecibosProveedorExcel(ReciboProveedorFilter filter)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarRecibosProveedorExcel(filter);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// td is optional and forwarded as given; unlike AnularResguardoRecibido, this cancel
		/// operation carries a transaction descriptor.
		/// </summary>
		public void AnularReciboProveedor(ReciboProveedor entity, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.AnularReciboProveedor(entity, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Client-side counterpart of GetReciboProveedor, keyed by an int id.
		/// </summary>
		public Recibo GetRecibo(
			int id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibo(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Returns the service's int unchanged; the Recibo argument is not modified here.
		/// </summary>
		public int InsertRecibo(
			Recibo entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertRecibo(
					entity);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// td defaults to null and is forwarded as given alongside the Recibo.
		/// </summary>
		public void AnularRecibo(Recibo entity, ITransactionDescriptor td = null)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.AnularRecibo(entity, td);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Date-filtered First query for Recibo; totalRows comes only from the forwarded call.
		/// </summary>
		public List<Recibo> GetRecibosWithFilterByFechaFirst(ReciboFilterByFecha filter, int pageSize, out int totalRows)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosWithFilterByFechaFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Page companion of the date-filtered Recibo query, one channel per page.
		/// </summary>
		public List<Recibo> GetRecibosWithFilterByFechaPage(ReciboFilterByFecha filter, int pageSize, int pageNumber)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosWithFilterByFechaPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Number-filtered First query for Recibo, same out-parameter behavior.
		/// </summary>
		public List<Recibo> GetRecibosWithFilterByNumberFirst(ReciboFilterByNumero filter, int pageSize, out int totalRows)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosWithFilterByNumberFirst(filter, pageSize, out totalRows);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Page companion of the number-filtered Recibo query.
		/// </summary>
		public List<Recibo> GetRecibosWithFilterByNumberPage(ReciboFilterByNumero filter, int pageSize, int pageNumber)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetRecibosWithFilterByNumberPage(filter, pageSize, pageNumber);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Takes the general ReciboFilter and returns the export result as received.
		/// </summary>
		public ResultadoExportacion ExportarRecibosExcel(ReciboFilter filter)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.ExportarRecibosExcel(filter);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Returns the ResguardoRecibido for an int id without inspecting it.
		/// </summary>
		public ResguardoRecibido GetResguardoRecibido(
			int id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetResguardoRecibido(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// The int result from the service is passed back unchanged.
		/// </summary>
		public int InsertResguardoRecibido(
			ResguardoRecibido entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertResguardoRecibido(
					entity);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// No transaction descriptor is taken here; only the entity is forwarded.
		/// </summary>
		public void AnularResguardoRecibido(ResguardoRecibido entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.AnularResguardoRecibido(entity);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}
		/// <summary>
		/// Returns the ResguardoEmitido for an int id as the channel yields it.
		/// </summary>
		public ResguardoEmitido GetResguardoEmitido(
			int id)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetResguardoEmitido(
					id);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Mirrors InsertResguardoRecibido for emitted entities, passing the int result through.
		/// </summary>
		public int InsertResguardoEmitido(
			ResguardoEmitido entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.InsertResguardoEmitido(
					entity);

			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Like AnularResguardoRecibido, forwards only the entity and takes no transaction
		/// descriptor.
		/// </summary>
		public void AnularResguardoEmitido(ResguardoEmitido entity)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				_wcfBasicHttpProxy.AnularResguardoEmitido(entity);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}

		/// <summary>
		/// Returns the list of MedioPagoRecibo for idEmpresa exactly as received; an empty list is
		/// not treated specially.
		/// </summary>
		public List<MedioPagoRecibo> GetMediosPago(int idEmpresa)
		{
			IEntityServices _wcfBasicHttpProxy = CreateChannel();
			try
			{
				return _wcfBasicHttpProxy.GetMediosPago(idEmpresa);
			}
			catch (Exception)
			{
				Abort(_wcfBasicHttpProxy);
				throw;
			}
			finally
			{
				Close(_wcfBasicHttpProxy);
			}
		}


		#endregion
	}
}
