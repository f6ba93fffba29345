/*
 * Forwards each IEntityServices operation for received CFEs, received sobres, parametros, ValorUi
 * values and reportes to a service channel obtained from CreateChannel in the WcfBaseServices
 * base. Every method has the same shape: create a local channel, make exactly one call on it with
 * the caller's arguments passed through in order, and hand back that call's return value or out
 * values. If the call throws, Abort runs on the channel and the exception is rethrown. The finally
 * block then calls Close on every path, including after Abort. No channel outlives one method
 * call, so a First query followed by Page queries uses a separate channel for each.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
    {
		/// <summary>
		/// The list is returned exactly as the channel call produced it; this wrapper neither
		/// copies nor filters it.
		/// </summary>
		public List<EmisorReceptor> ObtenerNuevosEmisoresReceptores( )
		{
			// The channel is created outside the try, so if CreateChannel itself throws, neither
			// Abort nor Close runs, because no channel exists to pass to them.
			var channel = CreateChannel( );
			try
			{
				// The return value is computed before the finally block runs, so Close executes
				// before the caller receives the list. An exception thrown by Close would
				// propagate in place of that value.
				return channel.ObtenerNuevosEmisoresReceptores( );
			}
			catch (Exception )
			{
				// On the failure path the order is Abort here, then the rethrow, then Close in the
				// finally block, so an aborted channel still reaches Close.
				Abort( channel );
				// A bare throw keeps the original exception and its stack trace, so callers see
				// the channel's failure rather than one raised at this line.
				throw;
			}
			finally
			{
				// This runs after both a normal return and the rethrow, so every channel created
				// above is passed to Close exactly once.
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Trace: GetCfeRecibido(5, true, false, false) calls channel.GetCfeRecibido(5, true,
	 	/// false, false) and holds the result. Close then runs in the finally block, and the held
	 	/// value, which may be null, goes back to the caller.
	 	/// </summary>
	 	public CfeRecibido GetCfeRecibido( long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibido( id, getAdenda, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Both the id and the uuid are forwarded, and nothing here checks uuid for null or empty
	 	/// before the call.
	 	/// </summary>
	 	public CfeRecibido GetCfeRecibidoByIdAndUuid( long id, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoByIdAndUuid( id, uuid, getAdenda, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The nullable id is forwarded as is, so null reaches the channel unchanged; whatever the
	 	/// channel returns, null included, is returned without a check.
	 	/// </summary>
	 	public CfeRecibido GetPrimerCfeRecibidoEncolado( long? id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetPrimerCfeRecibidoEncolado( id, getAdenda, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Being void, the only sign of success is that the channel call returned without throwing;
	 	/// no value confirms the update.
	 	/// </summary>
	 	public void UpdateCfeRecibidoEnviadoErp( CfeRecibido entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateCfeRecibidoEnviadoErp( entity );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// totalRows is filled by the channel call and passed straight back through this method's
	 	/// own out parameter. If the call throws, the caller gets the exception and no count. The
	 	/// default values apply only when the method is called through this class's type; through
	 	/// IEntityServices the interface's own defaults are used. All eight arguments are forwarded
	 	/// explicitly, so the channel receives whatever values the caller ended up with.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByNumberFirst( CfeRecibidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByNumberFirst( filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// This Page variant has no count parameter, so totalRows for a CfeRecibidoFilterByNumber
	 	/// query is only available from GetCfeRecibidoWithFilterByNumberFirst. Each page request
	 	/// opens and closes its own channel.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByNumberPage( CfeRecibidoFilterByNumber filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByNumberPage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Same forwarding as the by-number First query, with a CfeRecibidoFilterByFechaComprobante
	 	/// filter and the same five flags and defaults.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobanteFirst( CfeRecibidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByFechaComprobanteFirst( filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Returns no count; use the First variant with the same filter type to obtain totalRows.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobantePage( CfeRecibidoFilterByFechaComprobante filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByFechaComprobantePage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Unlike the filter-based First queries, this one has no optional load flags, only the
	 	/// sobre id, the page size and the out count.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoFirst( long idSobreRecibido, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoByIdSobreRecibidoFirst( idSobreRecibido, pageSize, out totalRows );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The page is selected by idSobreRecibido alone; pageSize and pageNumber pass through
	 	/// without range checks.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoPage( long idSobreRecibido, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoByIdSobreRecibidoPage( idSobreRecibido, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The whole list goes to the channel in a single call; no per-item handling or partial
	 	/// result happens in this wrapper.
	 	/// </summary>
	 	public void AceptarComercialmenteCfesRecibidos( List<CfeRecibidoResumido> cfeRecibidosPorAceptar)
		{
			var channel = CreateChannel();
			try
			{
				channel.AceptarComercialmenteCfesRecibidos( cfeRecibidosPorAceptar );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Both lists go in the same call, and nothing here checks that they are non-empty or that
	 	/// they correspond to each other.
	 	/// </summary>
	 	public void RechazarComercialmenteCfesRecibidos( List<CfeRecibidoResumido> cfeRecibidosPorRechazar, List<MotivoGlosa> motivosRechazo)
		{
			var channel = CreateChannel();
			try
			{
				channel.RechazarComercialmenteCfesRecibidos( cfeRecibidosPorRechazar, motivosRechazo );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The out count and the five load flags follow the same rules as the other First queries
	 	/// in this class.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoFirst( CfeRecibidoFilterByEstado filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByEstadoFirst( filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The third parameter is named pageEstado, but it sits where pageNumber sits in the other
	 	/// Page methods and is forwarded as the third argument.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoPage( CfeRecibidoFilterByEstado filter, int pageSize, int pageEstado)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByEstadoPage( filter, pageSize, pageEstado );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Same forwarding pattern with a CfeRecibidoFilterByFechaAlta filter; totalRows comes only
	 	/// from the channel call.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaFirst( CfeRecibidoFilterByFechaAlta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByFechaAltaFirst( filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Returns no count; pair it with the FechaAlta First variant for totalRows.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaPage( CfeRecibidoFilterByFechaAlta filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByFechaAltaPage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Unlike the Por* exports, this one takes the general CfeRecibidoFilter and no
	 	/// ParametrosExportacion.
	 	/// </summary>
	 	public ResultadoExportacion ExportarCfeRecibidoExcel( CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoExcel( columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// maxRegExport is forwarded unchanged without any bound applied here. The result type is
	 	/// ExportacionCfe rather than ResultadoExportacion.
	 	/// </summary>
	 	public ExportacionCfe ExportarCfeRecibidoExcelConDetalle( CfeRecibidosColumnasReporte columnas, CfeRecibidoFilter filter, int maxRegExport)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoExcelConDetalle( columnas, filter, maxRegExport );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Each Por* export combines ParametrosExportacion with a column selection and the filter
	 	/// type that matches its name, all forwarded in that order.
	 	/// </summary>
	 	public ResultadoExportacion ExportarCfeRecibidoPorNumero( ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByNumber filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoPorNumero( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public ResultadoExportacion ExportarCfeRecibidoPorFechaComprobante( ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaComprobante filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoPorFechaComprobante( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public ResultadoExportacion ExportarCfeRecibidoPorFechaAlta( ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaAlta filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoPorFechaAlta( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Same First shape as the other CfeRecibido filter queries, keyed by a
	 	/// CfeRecibidoFilterByFechaEnvioErp filter.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpFirst( CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByFechaEnvioErpFirst( filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Returns no count, so totalRows comes only from the FechaEnvioErp First variant.
	 	/// </summary>
	 	public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpPage( CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoWithFilterByFechaEnvioErpPage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public ResultadoExportacion ExportarCfeRecibidoPorFechaEnvioErp( ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByFechaEnvioErp filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoPorFechaEnvioErp( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public ResultadoExportacion ExportarCfeRecibidoPorEstado( ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByEstado filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoPorEstado( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// No list query for CfeRecibidoFilterByDeuda appears in this class; only this export takes
	 	/// that filter.
	 	/// </summary>
	 	public ResultadoExportacion ExportarCfeRecibidoPorDeuda( ParametrosExportacion parametros, CfeRecibidosColumnasReporte columnas, CfeRecibidoFilterByDeuda filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarCfeRecibidoPorDeuda( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Lookup by an int idEmpresa together with the uuid, unlike GetCfeRecibidoByIdAndUuid,
	 	/// which pairs the uuid with a long record id.
	 	/// </summary>
	 	public CfeRecibido GetCfeRecibidoByUuid( int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoByUuid( idEmpresa, uuid, getAdenda, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The identifying values go to the channel as given; serie and rutEmisor are not checked
	 	/// for null here.
	 	/// </summary>
	 	public CfeRecibido GetCfeRecibidoByTipoSerieNumero( int idEmpresa, string rutEmisor, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetCfeRecibidoByTipoSerieNumero( idEmpresa, rutEmisor, tipoCfe, serie, numero, getAdenda, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The out flag actualizar is satisfied by passing it as out to the channel call, so it
	 	/// holds whatever the channel set. On an exception the caller receives no value.
	 	/// </summary>
	 	public void ActualizarEstadoEnDgiCfeRecibido( CfeRecibido cfeRecibido, Empresa empresa, out bool actualizar)
		{
			var channel = CreateChannel();
			try
			{
				channel.ActualizarEstadoEnDgiCfeRecibido( cfeRecibido, empresa, out actualizar );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The issuer is passed here as rucEmisor, where GetCfeRecibidoByTipoSerieNumero passes it
	 	/// as rutEmisor; the result comes back as a string.
	 	/// </summary>
	 	public string ActualizarEstadoEnDgiCfeRecibidoPorTipoSerieNumero( Empresa empresa, string rucEmisor, CfeTypes tipoCfe, string serie, int numero)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ActualizarEstadoEnDgiCfeRecibidoPorTipoSerieNumero( empresa, rucEmisor, tipoCfe, serie, numero );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The string result is returned unchanged from the channel call.
	 	/// </summary>
	 	public string ObtenerEstadoEnDgiCfeRecibido( CfeRecibido cfeRecibido)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ObtenerEstadoEnDgiCfeRecibido( cfeRecibido );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Unlike the CfeRecibido getters, this has no getAdenda flag, only getXml and
	 	/// cargarPropiedadesExtendidas.
	 	/// </summary>
	 	public SobreRecibido GetSobreRecibido( long id, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibido( id, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The DateTime fecha is forwarded without any conversion of its value or Kind.
	 	/// </summary>
	 	public SobreRecibido GetSobreRecibidoByRucAndIdEmisor( string rutReceptor, string rucEmisor, long idEmisor, DateTime fecha, bool getXml, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoByRucAndIdEmisor( rutReceptor, rucEmisor, idEmisor, fecha, getXml, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public void UpdateSobreRecibidoEstado( SobreRecibido entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateSobreRecibidoEstado( entity );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// A null idAPartirDe is forwarded as null. modoDeRecepcion and idEmpresa pass through
	 	/// unvalidated.
	 	/// </summary>
	 	public SobreRecibido GetPrimerSobreRecibidoEncoladoEmisor( long? idAPartirDe, string modoDeRecepcion, int idEmpresa, bool cargarPropiedadesExtendidas)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetPrimerSobreRecibidoEncoladoEmisor( idAPartirDe, modoDeRecepcion, idEmpresa, cargarPropiedadesExtendidas );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// totalRows is set only by the channel call, as in the CfeRecibido First queries, but no
	 	/// load flags are offered for sobres.
	 	/// </summary>
	 	public List<SobreRecibido> GetSobreRecibidoWithFilterByDateFirst( SobreRecibidoFilterByDate filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoWithFilterByDateFirst( filter, pageSize, out totalRows );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// No count is returned; the Date First variant supplies totalRows for the same filter.
	 	/// </summary>
	 	public List<SobreRecibido> GetSobreRecibidoWithFilterByDatePage( SobreRecibidoFilterByDate filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoWithFilterByDatePage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Same First shape, keyed by a SobreRecibidoFilterByEstado filter.
	 	/// </summary>
	 	public List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoFirst( SobreRecibidoFilterByEstado filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoWithFilterByEstadoFirst( filter, pageSize, out totalRows );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoPage( SobreRecibidoFilterByEstado filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoWithFilterByEstadoPage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Same First shape, keyed by a SobreRecibidoFilterByRutEmisor filter.
	 	/// </summary>
	 	public List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorFirst( SobreRecibidoFilterByRutEmisor filter, int pageSize, out int totalRows)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoWithFilterByRutEmisorFirst( filter, pageSize, out totalRows );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorPage( SobreRecibidoFilterByRutEmisor filter, int pageSize, int pageNumber)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetSobreRecibidoWithFilterByRutEmisorPage( filter, pageSize, pageNumber );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// Takes the general SobreRecibidoFilter and no ParametrosExportacion, like
	 	/// ExportarCfeRecibidoExcel does for CfeRecibido.
	 	/// </summary>
	 	public ResultadoExportacion ExportarSobreRecibidoExcel( SobresRecibidosColumnasReporte columnas, SobreRecibidoFilter filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarSobreRecibidoExcel( columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}
		/// <summary>
		/// idEmpresa is nullable here, while ProcesarSobreRecibido takes a full Empresa. archivo is
		/// sent as a string in one call.
		/// </summary>
		public string ValidarSobreRecibido(int? idEmpresa, string nombreArchivo, string archivo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ValidarSobreRecibido(idEmpresa, nombreArchivo, archivo);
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

		public ResultadoExportacion ExportarSobreRecibidoPorFechaDeSobre( ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByDate filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarSobreRecibidoPorFechaDeSobre( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	public ResultadoExportacion ExportarSobreRecibidoPorRutEmisor( ParametrosExportacion parametros, SobresRecibidosColumnasReporte columnas, SobreRecibidoFilterByRutEmisor filter)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ExportarSobreRecibidoPorRutEmisor( parametros, columnas, filter );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}

	 	/// <summary>
	 	/// The file name and content go to the channel together, and the
	 	/// ResultadoProcesamientoSobre it produces is returned unchanged.
	 	/// </summary>
	 	public ResultadoProcesamientoSobre ProcesarSobreRecibido( Empresa empresa, string nombreArchivo, string archivo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ProcesarSobreRecibido( empresa, nombreArchivo, archivo );
			}
			catch (Exception )
			{
				Abort( channel );
				throw;
			}
			finally
			{
				Close( channel );
			}
		}
		/// <summary>
		/// This Ws variant takes no nombreArchivo, only the Empresa and the file content.
		/// </summary>
		public ResultadoProcesamientoSobre ProcesarSobreRecibidoWs(Empresa empresa, string archivo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ProcesarSobreRecibidoWs(empresa, archivo);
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
		/// Returns a ResultadoProcesamientoAvisoAnul rather than ResultadoProcesamientoSobre, and
		/// follows the same single-call pattern.
		/// </summary>
		public ResultadoProcesamientoAvisoAnul ProcesarAvisoAnulacionPorRechazoDgiWs(Empresa empresa, string archivo)
		{
			var channel = CreateChannel();
			try
			{
				return channel.ProcesarAvisoAnulacionPorRechazoDgiWs(empresa, archivo);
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
		/// The long returned by the channel call is passed back unchanged; this wrapper assigns
		/// nothing to cfeRecibido.
		/// </summary>
		public long InsertCfeRecibidoImportacion(CfeRecibido cfeRecibido, string rutEmpresa)
		{
			var channel = CreateChannel();
			try
			{
				return channel.InsertCfeRecibidoImportacion(cfeRecibido, rutEmpresa);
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
		public Parametros GetParametros(int id)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetParametros(id);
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
		/// The fecha is an int here, not a DateTime, and is forwarded without conversion.
		/// </summary>
		public ValorUi GetValorUi(int fecha)
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetValorUi(fecha);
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
		/// The list is returned as the channel produced it, with no caching, so each call makes a
		/// new request on a new channel.
		/// </summary>
		public List<ValorUi> GetAllValoresUi()
		{
			var channel = CreateChannel();
			try
			{
				return channel.GetAllValoresUi();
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
		/// Being void, the only sign of success is that no exception reached the caller.
		/// </summary>
		public void InsertValorUi(ValorUi entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.InsertValorUi(entity);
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

		public void UpdateValorUi(ValorUi entity)
		{
			var channel = CreateChannel();
			try
			{
				channel.UpdateValorUi(entity);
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
		/// This wrapper makes a single call with no lookup of its own, so any existence check
		/// happens in the channel operation.
		/// </summary>
		public void SetupReporteIfNotExists(int idEmpresa, DateTime fechaReporte, string modoDeEnvio)
        {
			var channel = CreateChannel();
			try
			{
				channel.SetupReporteIfNotExists(idEmpresa, fechaReporte, modoDeEnvio);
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

        public Reporte GetReporte(long id, bool cargarPropiedadesExtendidas)
        {
			var channel = CreateChannel();
			try
			{
				return channel.GetReporte(id, cargarPropiedadesExtendidas);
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
        /// A null id is forwarded as null, as in the other nullable-id queue methods in this class.
        /// </summary>
        public Reporte GetReporteAGenerar(long? id)
        {
			var channel = CreateChannel();
			try
			{
				return channel.GetReporteAGenerar(id);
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
        /// Returns the channel's bool unchanged. fechaGeneracion, xml and
        /// mapeosCodigoCasaDgiAplicados are not validated here.
        /// </summary>
        public bool InsertOrUpdateReportVersionXml(Reporte entity, DateTime fechaGeneracion, string xml, string mapeosCodigoCasaDgiAplicados)
        {
			var channel = CreateChannel();
			try
			{
				return channel.InsertOrUpdateReportVersionXml(entity, fechaGeneracion, xml, mapeosCodigoCasaDgiAplicados);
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

        public Reporte GetPrimerReporteEncoladoDgi(long? id, string modoDeEnvio)
        {
			var channel = CreateChannel();
			try
			{
				return channel.GetPrimerReporteEncoladoDgi(id, modoDeEnvio);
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
        /// The bool result comes straight from the channel call, and this wrapper does not set the
        /// estado on entity.
        /// </summary>
        public bool SetEstadoReporte(Reporte entity, EstadoReporte estado)
        {
			var channel = CreateChannel();
			try
			{
				return channel.SetEstadoReporte(entity, estado);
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
		/// totalRows is filled only by the channel call, and this class offers no matching Page
		/// method for ReporteFilterByDate.
		/// </summary>
		public List<Reporte> GetReporteWithFilterByDateFirst(ReporteFilterByDate filter, int pageSize, out int totalRows)
        {
			var channel = CreateChannel();
			try
			{
				return channel.GetReporteWithFilterByDateFirst(filter, pageSize, out totalRows);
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
