/*
 * Forwards report, mail-notification, security-policy, parameter, UCFE, validator-configuration
 * and notification calls of IEntityServices to a remote service over WCF channels. Every method
 * follows one pattern: it gets a new channel from CreateChannel, makes the same call on it with
 * the arguments unchanged, and returns the result. If the call throws, Abort is called on the
 * channel and the exception is rethrown. The finally block passes the channel to Close in every
 * case. The methods in this part share no state with each other, because each creates and releases
 * its own channel, and none of them must be called before another.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Trx.Messaging;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Services.Wcf
{
	public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
	{
		#region IEntityService

		/// <summary>
		/// Passes the filter, page size and page number to the service untouched. Nothing is
		/// checked here, so a zero or negative pageSize or pageNumber reaches the remote side as
		/// given, and the list is returned exactly as the service sends it.
		/// </summary>
		public List<Reporte> GetReporteWithFilterByDatePage(ReporteFilterByDate filter, int pageSize, int pageNumber)
		{
			// CreateChannel sits before the try. If creating the channel fails, the exception
			// leaves the method with neither Abort nor Close called, since there is no channel to
			// release yet.
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetReporteWithFilterByDatePage(filter, pageSize, pageNumber);
			} catch(Exception) { 
				// Abort runs only when the remote call throws. The bare throw that follows
				// rethrows the same exception object, which keeps its original stack trace for the
				// caller.
				Abort(channel);
				throw;
			} finally {
				// The finally block runs after a success and after the catch alike. On a failed
				// call the channel is therefore handed first to Abort and then to Close. On
				// success the return value has already been computed when this runs.
				Close(channel);
			}
		}

		/// <summary>
		/// Looks up a report by company id and date. The DateTime is sent as given; this method
		/// does not strip the time of day from it.
		/// </summary>
		public Reporte GetReporteByEmpresaFecha(int idEmpresa, DateTime fechaReporte)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetReporteByEmpresaFecha(idEmpresa, fechaReporte);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// Both ends of the date range and the send-mode string are forwarded without any check
		/// that the start is not after the end. The string returned is whatever the service
		/// produces.
		/// </summary>
		public string GenerarReporte(int idEmpresa, DateTime fechaReporteDesde, DateTime fechaReporteHasta, string modoEnvio, bool homologacionSimplificada)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GenerarReporte(idEmpresa, fechaReporteDesde, fechaReporteHasta, modoEnvio, homologacionSimplificada);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// Takes a long report id, while ModificarSecuenciaReporte below takes its report id as
		/// int. A long above int.MaxValue cannot be passed there without an explicit cast.
		/// </summary>
		public Reporte RegenerarReporte(long idReporte)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.RegenerarReporte(idReporte);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// Unlike ExportarReportes below, no ParametrosExportacion is passed. The only inputs are
		/// the column selection and the date filter.
		/// </summary>
		public ResultadoExportacion ExportarReportesExcel(ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.ExportarReportesExcel(columnas, filter );
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
			
		}

		/// <summary>
		/// This is a void call, so success shows only as a return without an exception. Any failure
		/// from the service surfaces here as the rethrown exception.
		/// </summary>
		public void ModificarSecuenciaReporte(int idReporte, int secuenciaEnvio)
		{
			IEntityServices channel = CreateChannel();
			try {
			channel.ModificarSecuenciaReporte(idReporte, secuenciaEnvio);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// Works like ExportarReportesExcel but takes an extra ParametrosExportacion first. All
		/// three arguments are forwarded in the same order they arrive.
		/// </summary>
		public ResultadoExportacion ExportarReportes(ParametrosExportacion parametros, ReporteDiarioColumnasReporte columnas, ReporteFilterByDate filter)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.ExportarReportes(parametros, columnas, filter);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		#endregion

		#region IReceptorServices

		/// <summary>
		/// Sends the report, its version and the signing certificate together in one call and
		/// returns the long the service yields. Nothing here retries a failed insert.
		/// </summary>
		public long InsertReporteImportacion(Reporte reporte, VersionReporte version, CertificadoFirma certificado)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.InsertReporteImportacion(reporte, version, certificado);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// The getXml flag goes straight to the service; the service decides what it changes in the
		/// returned VersionReporte.
		/// </summary>
		public VersionReporte GetVersionReporte(long idVersionReporte, bool getXml)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetVersionReporte(idVersionReporte, getXml);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// The out totalRows is filled by the channel call itself. If that call throws, the
		/// exception leaves the method before the caller can read a value.
		/// </summary>
		public List<VersionReporte> GetVersionReporteWithFilterFirst(VersionReporteFilter filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetVersionReporteWithFilterFirst(filter, pageSize, out totalRows);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// Page counterpart of the method above: it takes the same filter and page size plus
		/// pageNumber, but no total count comes back. A count is available only from
		/// GetVersionReporteWithFilterFirst.
		/// </summary>
		public List<VersionReporte> GetVersionReporteWithFilterPage(VersionReporteFilter filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetVersionReporteWithFilterPage(filter, pageSize, pageNumber);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// Returns the list for one version id; an empty or null result is passed through as
		/// received.
		/// </summary>
		public List<MotivoRechazoReporte> GetAllMotRechazoReporte(long idVersionReporte)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetAllMotRechazoReporte(idVersionReporte);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// Takes the report as a string and returns the PDF bytes as received; this method neither
		/// inspects nor stores the array.
		/// </summary>
		public byte[] GenerarPDFReporteDiarioTotales(string reporte)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GenerarPDFReporteDiarioTotales(reporte);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// Same shape as the totals PDF method, but calls GenerarPDFReporteDiarioRangos on the
		/// channel.
		/// </summary>
		public byte[] GenerarPDFReporteDiarioRangos(string reporte)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GenerarPDFReporteDiarioRangos(reporte);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		#endregion

		#region CategoriaMail

		/// <summary>
		/// Fetches one category by its int code. There is no caching here, so every call costs a
		/// new channel and a round trip.
		/// </summary>
		public CategoriaMail GetCategoriaMail(int categoria)
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetCategoriaMail(categoria);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// Takes no arguments and returns the service's full list as received.
		/// </summary>
		public List<CategoriaMail> GetAllCategoriaMail()
		{
			IEntityServices channel = CreateChannel();
			try {
			return channel.GetAllCategoriaMail();
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		#endregion

		#region NotificacionMail

		public NotificacionMail GetNotificacionMail(int id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMail(id);
			} catch(Exception)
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
		/// Asks for the first pending mail for one company. The ForCategory variant below narrows
		/// this by category and subcategory, and GetFirstSystemNotificacionMailToSend takes no
		/// company at all.
		/// </summary>
		public NotificacionMail GetFirstNotificacionMailToSend(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetFirstNotificacionMailToSend(idEmpresa);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public NotificacionMail GetFirstNotificacionMailToSendForCategory(int category, string subCategory, int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetFirstNotificacionMailToSendForCategory(category, subCategory, idEmpresa);
			}
			catch(Exception)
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
		/// Takes the same arguments as the first-to-send variant above but calls
		/// GetLastNotificacionMailForCategory. subCategory is not checked before it is sent, null
		/// included.
		/// </summary>
		public NotificacionMail GetLastNotificacionMailForCategory(int category, string subCategory, int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetLastNotificacionMailForCategory(category, subCategory, idEmpresa);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public NotificacionMail GetFirstSystemNotificacionMailToSend()
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetFirstSystemNotificacionMailToSend();
			}
			catch(Exception)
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
		/// Sends the entity, the replacePrevious flag and the attachment list in a single request,
		/// so the mail and its attachments travel together. The int returned is the service's
		/// result.
		/// </summary>
		public int InsertNotificacionMail(NotificacionMail entity, bool replacePrevious, List<AdjuntoNotificacionMail> attachments)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertNotificacionMail(entity, replacePrevious, attachments);
			}
			catch(Exception)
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
		/// Sends the whole entity; no partial-field update is done here.
		/// </summary>
		public void UpdateNotificacionMail(NotificacionMail entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateNotificacionMail(entity);
			}
			catch(Exception)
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
		/// Attachments are fetched by mail id in a separate round trip from GetNotificacionMail,
		/// each on its own channel.
		/// </summary>
		public List<AdjuntoNotificacionMail> GetAttachmentsNotificacionMail(int idNotificacionMail)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetAttachmentsNotificacionMail(idNotificacionMail);
			}
			catch(Exception)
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
		/// Filters by the alta-date filter. As in the other First methods, totalRows is set through
		/// the channel's out argument.
		/// </summary>
		public List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaFirst(NotificacionMailFilterByFechaAlta filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMailWithFilterByFechaAltaFirst(filter, pageSize, out totalRows);
			}
			catch(Exception)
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
		/// pageNumber is forwarded unchanged; this class does not convert between zero-based and
		/// one-based numbering.
		/// </summary>
		public List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaPage(NotificacionMailFilterByFechaAlta filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMailWithFilterByFechaAltaPage(filter, pageSize, pageNumber);
			}
			catch(Exception)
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
		/// Returns an int count for one company and login. Both are forwarded as given, and the
		/// login string is not normalised here.
		/// </summary>
		public int CantidadDeNotificacionesMailPendientesParaUsuario(int idEmpresa, string login)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.CantidadDeNotificacionesMailPendientesParaUsuario(idEmpresa, login);
			}
			catch(Exception)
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
		/// Marks a batch of ids in one call. An empty or duplicated list is sent as is, with no
		/// filtering here.
		/// </summary>
		public void MarcarListaNotificacionesMailComoVistas(int idEmpresa, string login, List<int> idNotificaciones)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.MarcarListaNotificacionesMailComoVistas(idEmpresa, login, idNotificaciones);
			}
			catch(Exception)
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
		/// Single-id form of the batch method above, for the same company and login.
		/// </summary>
		public void MarcarNotificacionMailComoVista(int idEmpresa, string login, int idNotificacion)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.MarcarNotificacionMailComoVista(idEmpresa, login, idNotificacion);
			}
			catch(Exception)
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
		/// Forwards one notification id and the panel filter together in a single call.
		/// </summary>
		public void MarcarTodasNotificacionesMailComoVistasHasta(int idNotificacion, NotificacionMailFilterPanelNotificaciones filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.MarcarTodasNotificacionesMailComoVistasHasta(idNotificacion, filter);
			}
			catch(Exception)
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
		/// Returns NotificacionMailResumidoInicio items rather than NotificacionMail, with
		/// totalRows set through the out argument.
		/// </summary>
		public List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesFirst(NotificacionMailFilterPanelNotificaciones filter, int pageSize, out int totalRows) 
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMailWithFilterByPanelNotificacionesFirst(filter, pageSize, out totalRows);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		
		public List<NotificacionMailResumidoInicio> GetNotificacionMailWithFilterByPanelNotificacionesPage(NotificacionMailFilterPanelNotificaciones filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMailWithFilterByPanelNotificacionesPage(filter, pageSize, pageNumber);
			}
			catch(Exception)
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
		/// Writes the start-page settings for one login. The Obtener method below reads them back
		/// over a separate channel.
		/// </summary>
		public void ActualizarPersonalizacionNotificacionMailConfiguracionPersonalInicio(string login, NotificacionMailConfiguracionPersonalInicio configuracion)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.ActualizarPersonalizacionNotificacionMailConfiguracionPersonalInicio(login, configuracion);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		
		public NotificacionMailConfiguracionPersonalInicio ObtenerPersonalizacionNotificacionMailConfiguracionPersonalInicio(string login)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ObtenerPersonalizacionNotificacionMailConfiguracionPersonalInicio(login);
			}
			catch(Exception)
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
		/// Admin counterpart of the count above: it has no idEmpresa parameter, only the login.
		/// </summary>
		public int CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(string login)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(login);
			}
			catch(Exception)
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
		/// Like the other admin marking methods below, this mirrors its non-admin twin minus the
		/// idEmpresa argument.
		/// </summary>
		public void MarcarListaNotificacionesMailComoVistasAdmin(string login, List<int> idNotificaciones)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.MarcarListaNotificacionesMailComoVistasAdmin(login, idNotificaciones);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		
		public void MarcarNotificacionMailComoVistaAdmin(string login, int idNotificacion)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.MarcarNotificacionMailComoVistaAdmin(login, idNotificacion);
			}
			catch(Exception)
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
		/// Uses NotificacionMailFilterPanelNotificacionesAdmin, a distinct type from the non-admin
		/// panel filter in the signature.
		/// </summary>
		public void MarcarTodasNotificacionesMailComoVistasHastaAdmin(int idNotificacion, NotificacionMailFilterPanelNotificacionesAdmin filter)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.MarcarTodasNotificacionesMailComoVistasHastaAdmin(idNotificacion, filter);
			}
			catch(Exception)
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
		/// Admin panel query returning NotificacionMailResumidoInicioAdmin items; totalRows comes
		/// back through the out argument.
		/// </summary>
		public List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, out int totalRows) 
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(filter, pageSize, out totalRows);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		
		public List<NotificacionMailResumidoInicioAdmin> GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(filter, pageSize, pageNumber);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}		public void EnviarPdfEmailReceptor(long id, string mailFrom, string mailTo, string subject, string parametros)
		{
			// Forwards the long id, sender, recipient, subject and parameter string. The addresses
			// are not validated locally, and because the call is void, only an exception reports
			// failure.
			IEntityServices channel = CreateChannel();
			try
			{
				channel.EnviarPdfEmailReceptor(id, mailFrom, mailTo, subject, parametros);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		#endregion
		
		#region PoliticaSeguridadUsuario

		/// <summary>
		/// Takes only a login, while ObtenerPoliticaSeguridadUsuario below takes a company rut
		/// string. The two look up the policy by different keys.
		/// </summary>
		public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuarioEfectiva(string login)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ObtenerPoliticaSeguridadUsuarioEfectiva(login);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
		
		public PoliticaSeguridadUsuario ObtenerPoliticaSeguridadUsuario(string rutEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.ObtenerPoliticaSeguridadUsuario(rutEmpresa);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion

		#region ParametroNvDeSistema
	
		/// <summary>
		/// Looks up a system parameter by name alone. There is no upsert here, so callers choose
		/// Insert or Update themselves.
		/// </summary>
		public ParametroNvDeSistema GetParametroNvDeSistema(string nombre)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetParametroNvDeSistema(nombre);
			}
			catch(Exception)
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
		/// Insert returns nothing here, unlike the validator-configuration inserts further down,
		/// which return an int.
		/// </summary>
		public void InsertParametroNvDeSistema(ParametroNvDeSistema entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertParametroNvDeSistema(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void UpdateParametroNvDeSistema(ParametroNvDeSistema entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateParametroNvDeSistema(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion
		
		#region ParametroNvDeEmpresa
	
		/// <summary>
		/// Company-scoped form: the parameter name is looked up together with idEmpresa.
		/// </summary>
		public ParametroNvDeEmpresa GetParametroNvDeEmpresa(int idEmpresa, string nombre)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetParametroNvDeEmpresa(idEmpresa, nombre);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void InsertParametroNvDeEmpresa(ParametroNvDeEmpresa entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertParametroNvDeEmpresa(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void UpdateParametroNvDeEmpresa(ParametroNvDeEmpresa entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateParametroNvDeEmpresa(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion
		
		#region ParametroNvDeUsuario
	
		/// <summary>
		/// User-scoped form, keyed by login and name.
		/// </summary>
		public ParametroNvDeUsuario GetParametroNvDeUsuario(string login, string nombre)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetParametroNvDeUsuario(login, nombre);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void InsertParametroNvDeUsuario(ParametroNvDeUsuario entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.InsertParametroNvDeUsuario(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void UpdateParametroNvDeUsuario(ParametroNvDeUsuario entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateParametroNvDeUsuario(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion

		#region UCFE

			#region SometerRequerimientoUcfe
			/// <summary>
			/// timeout and the request are forwarded unchanged. This method sets no deadline of its
			/// own around the channel call.
			/// </summary>
			public RespuestaDeUcfe SometerRequerimientoUcfe(int timeout, RequerimientoParaUcfe req)
			{
				IEntityServices channel = CreateChannel();
				try
				{
					return channel.SometerRequerimientoUcfe(timeout, req);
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
			#endregion
			#region SometerRequerimientoUcfePool
			/// <summary>
			/// Pool variant: poolName is added after the request, in that argument order.
			/// </summary>
			public RespuestaDeUcfe SometerRequerimientoUcfePool(int timeout, RequerimientoParaUcfe req, string poolName)
			{
				IEntityServices channel = CreateChannel();
				try
				{
					return channel.SometerRequerimientoUcfePool(timeout, req, poolName);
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
			#endregion
			#region SometerRequerimientoUcfeGestion
			/// <summary>
			/// Gestion variant: a login is added after the request.
			/// </summary>
			public RespuestaDeUcfe SometerRequerimientoUcfeGestion(int timeout, RequerimientoParaUcfe req, string login)
			{
				IEntityServices channel = CreateChannel();
				try
				{
					return channel.SometerRequerimientoUcfeGestion(timeout, req, login);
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
			#endregion
			#region SometerRequerimientoUcfePoolGestion
			/// <summary>
			/// Takes poolName and then login, both placed after the request.
			/// </summary>
			public RespuestaDeUcfe SometerRequerimientoUcfePoolGestion(int timeout, RequerimientoParaUcfe req, string poolName, string login)
			{
				IEntityServices channel = CreateChannel();
				try
				{
					return channel.SometerRequerimientoUcfePoolGestion(timeout, req, poolName, login);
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
			#endregion

		#endregion
		
		#region ConfiguracionValidadorTotales

		/// <summary>
		/// Gets one totals-validator configuration by int id. The ParaEmpresa method below returns
		/// all of them for a company.
		/// </summary>
		public ConfiguracionValidadorTotales GetConfiguracionValidadorTotales(int id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetConfiguracionValidadorTotales(id);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
				
		public List<ConfiguracionValidadorTotales> GetConfiguracionValidadorTotalesParaEmpresa(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetConfiguracionValidadorTotalesParaEmpresa(idEmpresa);
			}
			catch(Exception)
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
		/// Returns the int the service gives for the inserted entity, whereas the matching Update
		/// returns nothing.
		/// </summary>
		public int InsertConfiguracionValidadorTotales(ConfiguracionValidadorTotales entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertConfiguracionValidadorTotales(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void UpdateConfiguracionValidadorTotales(ConfiguracionValidadorTotales entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateConfiguracionValidadorTotales(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion


		#region ConfiguracionValidadorImpuestos

		/// <summary>
		/// Offers the same four operations as the totals-validator region, typed to
		/// ConfiguracionValidadorImpuestos.
		/// </summary>
		public ConfiguracionValidadorImpuestos GetConfiguracionValidadorImpuestos(int id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetConfiguracionValidadorImpuestos(id);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
				
		public List<ConfiguracionValidadorImpuestos> GetConfiguracionValidadorImpuestosParaEmpresa(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetConfiguracionValidadorImpuestosParaEmpresa(idEmpresa);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
				
		public int InsertConfiguracionValidadorImpuestos(ConfiguracionValidadorImpuestos entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertConfiguracionValidadorImpuestos(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void UpdateConfiguracionValidadorImpuestos(ConfiguracionValidadorImpuestos entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateConfiguracionValidadorImpuestos(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion

		#region ConfiguracionValidadorCabVsDet

		/// <summary>
		/// Offers the same four operations again, typed to ConfiguracionValidadorCabVsDet.
		/// </summary>
		public ConfiguracionValidadorCabVsDet GetConfiguracionValidadorCabVsDet(int id)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetConfiguracionValidadorCabVsDet(id);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
				
		public List<ConfiguracionValidadorCabVsDet> GetConfiguracionValidadorCabVsDetParaEmpresa(int idEmpresa)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.GetConfiguracionValidadorCabVsDetParaEmpresa(idEmpresa);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}
				
		public int InsertConfiguracionValidadorCabVsDet(ConfiguracionValidadorCabVsDet entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				return channel.InsertConfiguracionValidadorCabVsDet(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		public void UpdateConfiguracionValidadorCabVsDet(ConfiguracionValidadorCabVsDet entity)
		{
			IEntityServices channel = CreateChannel();
			try
			{
				channel.UpdateConfiguracionValidadorCabVsDet(entity);
			}
			catch(Exception)
			{
				Abort(channel);
				throw;
			}
			finally
			{
				Close(channel);
			}
		}

		#endregion

		#region Notificacion

		/// <summary>
		/// Takes no filter; GetFirstNotificacionToSendForType below narrows the lookup by
		/// TipoNotificacion.
		/// </summary>
		public Notificacion GetFirstNotificacionToSend()
		{
			IEntityServices channel = CreateChannel();
			try {
				return channel.GetFirstNotificacionToSend();
			} catch(Exception)
			{
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		public Notificacion GetFirstNotificacionToSendForType(TipoNotificacion tipoNotificacion) {
			IEntityServices channel = CreateChannel();
			try {
				return channel.GetFirstNotificacionToSendForType(tipoNotificacion);
			} catch(Exception)
			{
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		public int InsertNotificacion(Notificacion entity)
		{
			IEntityServices channel = CreateChannel();
			try {
				return channel.InsertNotificacion(entity);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		public void UpdateNotificacion(Notificacion entity)
		{
			IEntityServices channel = CreateChannel();
			try {
				channel.UpdateNotificacion(entity);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// Returns NotificacionResumido items for one company and alta date as computed by the
		/// service; no aggregation is done here.
		/// </summary>
		public List<NotificacionResumido> ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(int idEmpresa, DateTime fechaAlta)
		{
			IEntityServices channel = CreateChannel();
			try {
				return channel.ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(idEmpresa, fechaAlta);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// totalRows comes back through the channel's out argument, as in the other First methods.
		/// </summary>
		public List<Notificacion> GetNotificacionesWithFilterByDateFirst(NotificacionFilterByDate filter, int pageSize, out int totalRows)
		{
			IEntityServices channel = CreateChannel();
			try {
				return channel.GetNotificacionesWithFilterByDateFirst(filter, pageSize, out totalRows);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		public List<Notificacion> GetNotificacionesWithFilterByDatePage(NotificacionFilterByDate filter, int pageSize, int pageNumber)
		{
			IEntityServices channel = CreateChannel();
			try {
				return channel.GetNotificacionesWithFilterByDatePage(filter, pageSize, pageNumber);
			} catch(Exception) {
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}

		/// <summary>
		/// Int id lookup. For a missing id the caller gets whatever the service returns, null
		/// included, or the exception it raises.
		/// </summary>
		public Notificacion GetNotificacionById(int id)
		{
			IEntityServices channel = CreateChannel();
			try {
				return channel.GetNotificacionById(id);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		/// <summary>
		/// Resends one notification by id. ReenviarNotificaciones below takes a list in one call,
		/// so a batch uses one channel instead of one per id.
		/// </summary>
		public void ReenviarNotificacion(int id)
		{
			IEntityServices channel = CreateChannel();
			try {
				channel.ReenviarNotificacion(id);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		
		public void ReenviarNotificaciones(List<int> ids)
		{
			IEntityServices channel = CreateChannel();
			try {
				channel.ReenviarNotificaciones(ids);
			} catch(Exception) { 
				Abort(channel);
				throw;
			} finally {
				Close(channel);
			}
		}
		#endregion
	}


}
