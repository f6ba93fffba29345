/*
 * Forwards each entity operation to a channel that implements the same IEntityServices contract,
 * so callers never manage channel lifetime themselves. Every method follows one pattern.
 * CreateChannel supplies a new channel, the same-named operation is called with the arguments
 * unchanged, and the result or out value is handed back. If anything is thrown, the channel goes
 * to Abort and the exception is rethrown. The finally block then passes the channel to Close
 * whether the call succeeded or failed. No channel outlives a call, so the methods share no state
 * here beyond what the base class keeps.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Dgi;

namespace BelreVex.Cfe.Common.Services.Wcf
{
	#region WcfEntityServices
	public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
	{
		/// <summary>
		/// Sends the id to the channel and returns its boolean as is. The id is not checked here,
		/// so zero or negative values reach the service unchanged.
		/// </summary>
		public bool ReensobrarCfeRechazadoPorReceptor(long idCfeEmitido)
		{
			// A new channel is created on each call and held only in this local, so two concurrent
			// calls on one instance never share a channel in this code.
			IEntityServices channel = CreateChannel();
			try
			{
				// The return value is evaluated before the finally block runs, so Close happens
				// after the result is captured but before it reaches the caller.
				return channel.ReensobrarCfeRechazadoPorReceptor(idCfeEmitido);
			}
			catch (Exception)
			{
				// Abort runs before the rethrow so a channel whose call failed is torn down. The
				// catch does not filter by exception type, so it covers whatever the channel call
				// throws.
				Abort(channel);
				// A bare throw, rather than throwing the caught variable, keeps the original stack
				// trace for the caller.
				throw;
			}
			finally
			{
				// Close is reached on both paths. On failure it runs right after Abort, so Close
				// must cope with a channel that Abort has already handled.
				Close(channel);
			}
		}

		/// <summary>
		/// Both arguments pass through unchanged. DateTime cannot be null, so a caller with no date
		/// still has to supply some value, such as default(DateTime), and it is sent as is.
		/// </summary>
		public bool ReensobrarCfesSobreRechazado(long idSobreEmitido, DateTime fechaSobre)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ReensobrarCfesSobreRechazado(idSobreEmitido, fechaSobre);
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
		/// The list and the nullable company id go to the channel untouched. A null list, an empty
		/// list or a null idEmpresa is not checked here. With no return value, failure shows only
		/// as an exception.
		/// </summary>
		public void ReensobrarCfesMultiplesSobresRechazados(List<int> idSobres, int? idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.ReensobrarCfesMultiplesSobresRechazados(idSobres, idEmpresa);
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
		/// Returns whatever ResultadoConsultaQr the channel produces, including null, without
		/// inspecting it.
		/// </summary>
		public ResultadoConsultaQr EjecutarConsultaQrCfeEmitido(long idCfeEmitido)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.EjecutarConsultaQrCfeEmitido(idCfeEmitido);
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
		/// Sends the three objects in one call and returns the long the channel gives back. None of
		/// them is checked for null here.
		/// </summary>
		public long InsertCfeEmitidoImportacion(CfeEmitido cfeEmitido, CfeEmitidoReceptor receptor, CertificadoFirma certificado)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertCfeEmitidoImportacion(cfeEmitido, receptor, certificado);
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
		/// Every optional argument is passed explicitly, so the channel gets this wrapper's
		/// defaults whenever a caller omits them. For example, a call with only td, comprobante and
		/// tipo sends testing=false, porNotaDebito=false, montoAnularPorDebito=null,
		/// porRechazoComercial=false and estadoAnterior=null. Changing a default here changes what
		/// reaches the service.
		/// </summary>
		public decimal AnularCfeEstadoCuentaProveedor(ITransactionDescriptor td, CfeBase comprobante, TipoReferencia tipo, bool testing = false, bool porNotaDebito = false, decimal? montoAnularPorDebito = null, bool porRechazoComercial = false, EstadoCfeRecibido? estadoAnterior = null)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.AnularCfeEstadoCuentaProveedor(td, comprobante, tipo, testing, porNotaDebito, montoAnularPorDebito, porRechazoComercial, estadoAnterior);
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
		/// Defaults are forwarded in the same way as the method above. A call with only td and
		/// comprobante sends testing=false, esNotaDebito=false and montoAnular=null, and the
		/// decimal result comes back unchanged.
		/// </summary>
		public decimal AnularCfeEstadoCuenta(ITransactionDescriptor td, CfeBase comprobante, bool testing = false, bool esNotaDebito = false, decimal? montoAnular = null)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.AnularCfeEstadoCuenta(td, comprobante, testing, esNotaDebito, montoAnular);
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
		/// Lookup by id. Whatever object the channel returns, null included, goes straight back to
		/// the caller.
		/// </summary>
		public CfeEmitidoXmlComprimido GetCfeEmitidoXmlComprimido(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidoXmlComprimido(id);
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
		/// An insert with no result, so success is known only by the absence of an exception.
		/// </summary>
		public void InsertCfeEmitidoXmlComprimido(CfeEmitidoXmlComprimido entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertCfeEmitidoXmlComprimido(entity);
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
		/// Lookup by id, following the same per-call channel pattern as the insert and update
		/// below.
		/// </summary>
		public CfeEmitidoAvisoAnuladoAlReceptor GetCfeEmitidoAvisoAnuladoAlReceptor(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidoAvisoAnuladoAlReceptor(id);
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
		/// No id or result is returned, so a caller that needs the stored key must read it back
		/// through another call.
		/// </summary>
		public void InsertCfeEmitidoAvisoAnuladoAlReceptor(CfeEmitidoAvisoAnuladoAlReceptor entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertCfeEmitidoAvisoAnuladoAlReceptor(entity);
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
		/// This runs on a different channel from any earlier Get call. Nothing in this wrapper ties
		/// the read and this update together or detects changes made between them.
		/// </summary>
		public void UpdateCfeEmitidoAvisoAnuladoAlReceptor(CfeEmitidoAvisoAnuladoAlReceptor entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateCfeEmitidoAvisoAnuladoAlReceptor(entity);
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
		/// Plain lookup by id. The object is returned without being read here.
		/// </summary>
		public BitacoraCfeParaFirmar GetBitacoraCfeParaFirmar(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetBitacoraCfeParaFirmar(id);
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
		/// A void insert, so an error surfaces only as the rethrown exception.
		/// </summary>
		public void InsertBitacoraCfeParaFirmar(BitacoraCfeParaFirmar entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertBitacoraCfeParaFirmar(entity);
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
		/// Same id type and return type as the next method. The two differ only in which channel
		/// operation they call, so swapping the calls would still compile.
		/// </summary>
		public CfeEmitidoReceptor GetCfeEmitidoReceptor(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidoReceptor(id);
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
		/// Returns the same entity type as GetCfeEmitidoReceptor, taken from a separate channel
		/// operation.
		/// </summary>
		public CfeEmitidoReceptor GetCfeEmitidoVersionadoReceptor(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidoVersionadoReceptor(id);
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
		/// Hands the entity to the channel. Nothing is returned and nothing is copied or checked
		/// first.
		/// </summary>
		public void InsertCfeEmitidoReceptor(CfeEmitidoReceptor entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertCfeEmitidoReceptor(entity);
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
		/// The nullable idProveedor is forwarded as is, so a null reaches the service, and the
		/// service decides how it affects the query. fecha and moneda are also passed unchanged.
		/// </summary>
		public List<CfeRecibido> GetCfeRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidosPendientesDePago(idProveedor, fecha, moneda);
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
		/// Same three arguments as the method above, but the result list is typed as CfneRecibido.
		/// </summary>
		public List<CfneRecibido> GetCfneRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfneRecibidosPendientesDePago(idProveedor, fecha, moneda);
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
		/// Mirrors the two methods above, with a client id and a list of CfeEmitido.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosPendientesDePago(long? idCliente, DateTime fecha, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidosPendientesDePago(idCliente, fecha, moneda);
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
		/// The five arguments are forwarded in order. The three strings and the nullable
		/// tipoDocumentoCliente are neither trimmed nor checked here.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosPendientesDePagoByDocumento(string rutEmpresa, int? tipoDocumentoCliente, string documentoCliente, DateTime fecha, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidosPendientesDePagoByDocumento(rutEmpresa, tipoDocumentoCliente, documentoCliente, fecha, moneda);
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
		/// Each Tuple pairs a CfeEmitido with a nullable decimal. The list is returned without
		/// being read, so a null Item2 stays null.
		/// </summary>
		public List<Tuple<CfeEmitido, decimal?>> GetNotasCreditoPendientesDeCancelacion(long idCliente, DateTime fechaDesde, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotasCreditoPendientesDeCancelacion(idCliente, fechaDesde, moneda);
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
		/// Unlike the method above, Item1 is typed as CfeBase, so callers that need a concrete type
		/// must cast it themselves.
		/// </summary>
		public List<Tuple<CfeBase, decimal?>> GetNotasCreditoPendientesDeCancelacionProveedor(long idCliente, DateTime fechaDesde, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotasCreditoPendientesDeCancelacionProveedor(idCliente, fechaDesde, moneda);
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
		/// Unlike the pending-payment lookups, idCliente is a non-nullable long, so a value is
		/// always sent.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosCobranza(long idCliente, DateTime fechaDesde, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidosCobranza(idCliente, fechaDesde, moneda);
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
		/// Same shape as the method above, keyed by a non-nullable provider id and returning
		/// CfeRecibido.
		/// </summary>
		public List<CfeRecibido> GetCfeRecibidosCobranza(long idProveedor, DateTime fechaDesde, string moneda)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidosCobranza(idProveedor, fechaDesde, moneda);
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
		/// totalRows is assigned by the channel call itself. If that call throws, the method leaves
		/// through the rethrow, so no caller reads an unassigned count. datosAdicionales and
		/// configuracionDetalle are passed explicitly, so omitting them sends true and null.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosPendientesWithFilterFirst(CfeEmitidoFilterPendientes filtro, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidosPendientesWithFilterFirst(filtro, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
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
		/// Takes the same filter type plus a page number but returns no count, so the total is
		/// available only from the First call. For example, 120 rows at pageSize 50 span three
		/// pages, and the last page holds 20 rows.
		/// </summary>
		public List<CfeEmitido> GetCfeEmitidosPendientesWithFilterPage(CfeEmitidoFilterPendientes filtro, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCfeEmitidosPendientesWithFilterPage(filtro, pageSize, pageNumber);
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
		/// One of three lookups with the same shape. Each forwards idEmpresa and returns the
		/// channel's CfeEmitido, null included.
		/// </summary>
		public CfeEmitido GetUltimoComprobanteEmitido(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetUltimoComprobanteEmitido(idEmpresa);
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
		/// Same int company id and return type as the method above, but a different channel
		/// operation.
		/// </summary>
		public CfeEmitido GetUltimoComprobanteFirmado(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetUltimoComprobanteFirmado(idEmpresa);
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
		/// Same pattern again, forwarding idEmpresa unchanged.
		/// </summary>
		public CfeEmitido GetUltimoResguardoEmitido(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetUltimoResguardoEmitido(idEmpresa);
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
		/// Takes an int id, unlike the long ids used by most lookups in this class.
		/// </summary>
		public CaValida GetCaValida(int id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCaValida(id);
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
		/// Takes no arguments and returns the channel's list unchanged.
		/// </summary>
		public List<CaValida> GetAllCaValida()
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetAllCaValida();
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
		/// Both flags go to the channel unchanged. This wrapper does not load the XML or any
		/// extended properties itself.
		/// </summary>
		public SobreEmitido GetSobreEmitido(long id, bool getXml, bool cargarPropiedadesExtendidas)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitido(id, getXml, cargarPropiedadesExtendidas);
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
		/// The array of ids travels with the entity in the same call. The returned long is the
		/// channel's result, and a null or empty array is not rejected here.
		/// </summary>
		public long InsertSobreEmitido(SobreEmitido entity, long[] cfeEmitidos)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertSobreEmitido(entity, cfeEmitidos);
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
		/// This method and the next take the same entity type and differ only in the operation
		/// called. The caller must pick the right one, because the wrapper does not look at which
		/// fields are set.
		/// </summary>
		public void UpdateSobreEmitidoPrimeraRespuesta(SobreEmitido entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateSobreEmitidoPrimeraRespuesta(entity);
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
		/// Counterpart of the method above, forwarded through its own channel.
		/// </summary>
		public void UpdateSobreEmitidoSegundaRespuesta(SobreEmitido entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateSobreEmitidoSegundaRespuesta(entity);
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
		/// The nullable id and the string mode are forwarded as given. A null id is not replaced
		/// with a default here.
		/// </summary>
		public SobreEmitido GetPrimerSobreEmitidoEncoladoEmisor(long? id, string modoDeEnvio, int idEmpresa, bool cargarPropiedadesExtendidas)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetPrimerSobreEmitidoEncoladoEmisor(id, modoDeEnvio, idEmpresa, cargarPropiedadesExtendidas);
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
		/// Adds queuedSince to the Emisor variant's arguments. The DateTime is sent with whatever
		/// Kind the caller set, since this wrapper does no conversion.
		/// </summary>
		public SobreEmitido GetPrimerSobreEmitidoEncoladoDgi(long? id, string modoDeEnvio, DateTime queuedSince, int idEmpresa, bool cargarPropiedadesExtendidas)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetPrimerSobreEmitidoEncoladoDgi(id, modoDeEnvio, queuedSince, idEmpresa, cargarPropiedadesExtendidas);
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
		/// Returns the channel's list for the given id unchanged, so an empty or null list is not
		/// normalised here.
		/// </summary>
		public List<MotivoRechazoSobreEmitido> GetAllMotRechazoSobreEmitido(long idSobreEmitido)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetAllMotRechazoSobreEmitido(idSobreEmitido);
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
		/// First call of a First/Page pair. It returns one page and fills totalRows, and later
		/// pages come from the matching Page method with the same filter.
		/// </summary>
		public List<SobreEmitido> GetSobreEmitidoWithFilterByDateFirst(SobreEmitidoFilterByDate filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitidoWithFilterByDateFirst(filter, pageSize, out totalRows);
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
		/// Counterpart of the method above. It must receive the same filter and pageSize to page
		/// consistently, and no count is returned.
		/// </summary>
		public List<SobreEmitido> GetSobreEmitidoWithFilterByDatePage(SobreEmitidoFilterByDate filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitidoWithFilterByDatePage(filter, pageSize, pageNumber);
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
		/// Same First/Page contract as the date filter, with a SobreEmitidoFilterByEstado.
		/// </summary>
		public List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoFirst(SobreEmitidoFilterByEstado filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitidoWithFilterByEstadoFirst(filter, pageSize, out totalRows);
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
		/// Page call for the estado filter. No count is returned.
		/// </summary>
		public List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoPage(SobreEmitidoFilterByEstado filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitidoWithFilterByEstadoPage(filter, pageSize, pageNumber);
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
		/// First call for the receptor filter. totalRows is filled by the channel.
		/// </summary>
		public List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorFirst(SobreEmitidoFilterByRutReceptor filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitidoWithFilterByRutReceptorFirst(filter, pageSize, out totalRows);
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
		/// Page call for the receptor filter. It uses the same channel pattern as the other Page
		/// methods.
		/// </summary>
		public List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorPage(SobreEmitidoFilterByRutReceptor filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetSobreEmitidoWithFilterByRutReceptorPage(filter, pageSize, pageNumber);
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
	    /// First call for the encolado filter. totalRows is set only when the channel call
	    /// succeeds.
	    /// </summary>
	    public List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoFirst(SobreEmitidoFilterByEncolado filter, int pageSize, out int totalRows)
	    {
	        IEntityServices channel = CreateChannel();
	        try
	        {
	            return channel.GetSobreEmitidoWithFilterByEncoladoFirst(filter, pageSize, out totalRows);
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
	    /// Page call for the encolado filter, returning only the requested page.
	    /// </summary>
	    public List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoPage(SobreEmitidoFilterByEncolado filter, int pageSize, int pageNumber)
	    {
	        IEntityServices channel = CreateChannel();
	        try
	        {
	            return channel.GetSobreEmitidoWithFilterByEncoladoPage(filter, pageSize, pageNumber);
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
	    /// Unlike the three exports below, this one takes no ParametrosExportacion, only the
	    /// columns and a general SobreEmitidoFilter.
	    /// </summary>
	    public ResultadoExportacion ExportarSobreEmitidoExcel(SobresEmitidosColumnasReporte columnas, SobreEmitidoFilter filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ExportarSobreEmitidoExcel(columnas, filter);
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
		/// The parameters, column set and date filter go out in one call, and the
		/// ResultadoExportacion comes back unchanged.
		/// </summary>
		public ResultadoExportacion ExportarSobreEmitidoPorFechaDeSobre(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByDate filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ExportarSobreEmitidoPorFechaDeSobre(parametros, columnas, filter);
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
		/// Same as the date export but with the receptor filter type.
		/// </summary>
		public ResultadoExportacion ExportarSobreEmitidoPorReceptor(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByRutReceptor filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ExportarSobreEmitidoPorReceptor(parametros, columnas, filter);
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
	    /// Same export pattern with the encolado filter.
	    /// </summary>
	    public ResultadoExportacion ExportarSobreEmitidoPorEncolado(ParametrosExportacion parametros, SobresEmitidosColumnasReporte columnas, SobreEmitidoFilterByEncolado filter)
	    {
	        IEntityServices channel = CreateChannel();
	        try
	        {
	            return channel.ExportarSobreEmitidoPorEncolado(parametros, columnas, filter);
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
	    /// The count comes back as an int directly from the channel. A failure shows as an
	    /// exception, never as a count made up by this wrapper.
	    /// </summary>
	    public int GetCountSobreEmitidoPendienteEnvio(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCountSobreEmitidoPendienteEnvio(idEmpresa);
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
		/// Same shape as the count above, through a different channel operation.
		/// </summary>
		public int GetCountSobreEmitidoNoSePudoEnviar(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCountSobreEmitidoNoSePudoEnviar(idEmpresa);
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
		/// The boolean result is passed back unread, so false is not turned into an exception here.
		/// </summary>
		public bool PasarEstadoErrorAEnEsperaDeEnvio(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.PasarEstadoErrorAEnEsperaDeEnvio(id);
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
		/// Single-id call whose boolean result is returned as is.
		/// </summary>
		public bool VolverAEnviarSobreRechazadoDgi(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.VolverAEnviarSobreRechazadoDgi(id);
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
		/// Batch counterpart that takes a list and a nullable company id. It returns nothing, so
		/// per-item outcomes are not visible to the caller.
		/// </summary>
		public void VolverAEnviarMultiplesSobres(List<int> idSobres, int? idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.VolverAEnviarMultiplesSobres(idSobres, idEmpresa);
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
		/// Single-id call returning the channel's boolean.
		/// </summary>
		public bool DescartarSobreReceptor(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.DescartarSobreReceptor(id);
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
		/// Batch form with the same argument shapes as the other multi-id methods. Null or empty
		/// input is not checked here.
		/// </summary>
		public void DescartarMultiplesSobresReceptor(List<int> idSobres, int? idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.DescartarMultiplesSobresReceptor(idSobres, idEmpresa);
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
		/// Single-id call, with the boolean passed through.
		/// </summary>
		public bool ConfirmarManualmenteSobreDgi(long id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ConfirmarManualmenteSobreDgi(id);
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
		/// Looks up by the emisor and serial strings as given, with no trimming or case change
		/// here.
		/// </summary>
		public CertificadoFirma GetCertificadoFirma(string emisor, string serialNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetCertificadoFirma(emisor, serialNumber);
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
		/// This check and the insert below each use their own channel. Calling one after the other
		/// here is therefore not an atomic check-then-insert, whereas
		/// InsertCertificadoFirmaIfNotExists does both in one call.
		/// </summary>
		public bool CertificadoFirmaExists(string emisor, string serialNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.CertificadoFirmaExists(emisor, serialNumber);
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
		/// Returns the channel's boolean for the combined existence check and insert.
		/// </summary>
		public bool InsertCertificadoFirmaIfNotExists(CertificadoFirma entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertCertificadoFirmaIfNotExists(entity);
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
		/// Lookup by int id, returning the channel's object unchanged.
		/// </summary>
		public EmisorReceptor GetEmisorReceptor(int id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetEmisorReceptor(id);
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
		/// The rut string is forwarded without any formatting or validation.
		/// </summary>
		public EmisorReceptor GetEmisorReceptorByRut(string rut)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetEmisorReceptorByRut(rut);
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
		/// The whole ruts value is sent as one string, without being split or validated here, and
		/// the list comes back as the channel returns it.
		/// </summary>
		public List<EmisorReceptor> GetEmisorReceptorByRuts(string ruts)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetEmisorReceptorByRuts(ruts);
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
		/// Returns the int the channel gives back for the inserted entity.
		/// </summary>
		public int InsertEmisorReceptor(EmisorReceptor entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertEmisorReceptor(entity);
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
		/// Void update, so an exception is the only failure signal.
		/// </summary>
		public void UpdateEmisorReceptor(EmisorReceptor entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateEmisorReceptor(entity);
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
		/// patron defaults to null, and that null is forwarded explicitly when omitted.
		/// </summary>
		public List<EmisorReceptorResumido> GetAllEmisorReceptorResumido(string patron = null)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetAllEmisorReceptorResumido(patron);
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
		/// First call of the First/Page pair for this filter. It fills totalRows from the channel.
		/// </summary>
		public List<EmisorReceptor> GetEmisorReceptorWithFilterFirst(EmisorReceptorFilter filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetEmisorReceptorWithFilterFirst(filter, pageSize, out totalRows);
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
		/// Page call matching the method above, with no count.
		/// </summary>
		public List<EmisorReceptor> GetEmisorReceptorWithFilterPage(EmisorReceptorFilter filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetEmisorReceptorWithFilterPage(filter, pageSize, pageNumber);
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
		/// Excel export that takes only columns and filter, without ParametrosExportacion.
		/// </summary>
		public ResultadoExportacion ExportarEmisoresReceptoresExcel(EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ExportarEmisoresReceptoresExcel(columnas, filter);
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
		/// Export with explicit parameters, columns and filter, all passed in one call.
		/// </summary>
		public ResultadoExportacion ExportarEmisoresReceptores(ParametrosExportacion parametros, EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ExportarEmisoresReceptores(parametros, columnas, filter);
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
		/// The byte array is forwarded without being read or decompressed here. A null or empty
		/// array is not rejected before the call.
		/// </summary>
		public void ProcesarArchivoEmisoresDgi(byte[] xmlComprimido)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.ProcesarArchivoEmisoresDgi(xmlComprimido);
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
	#endregion
    
}
