/*
 * Forwards calls for ParametroNotificador, CfeAlmacenado, the Bitacora and Etiqueta families,
 * BitacoraDeRecepcion, compressed XML entities and Cliente to a remote IEntityServices endpoint.
 * Each method opens a fresh channel with CreateChannel, makes one call with the same name and
 * arguments on it, and returns that call's result or out value unchanged. Nothing is kept between
 * calls apart from whatever CreateChannel, Abort and Close hold in WcfBaseServices. On any
 * exception the channel goes to Abort and the exception is rethrown. The finally block then passes
 * the same channel to Close, on success and after an Abort alike.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
    {
        /// <summary>
        /// Looks up one ParametroNotificador by company id, notifier type and name on the remote
        /// service. Whatever that call returns, including a null when nothing matches, comes back
        /// unchanged.
        /// </summary>
        public ParametroNotificador GetParametroNotificador(int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            // The channel is local to this call, so concurrent callers never share one and nothing
            // is reused from an earlier request.
            var channel = CreateChannel();
            try
            {
                // The return value is captured before the finally block runs, so Close happens
                // after the reply has been read.
                return channel.GetParametroNotificador(idEmpresa, tipoNotificador, nombre);
            }
            catch (Exception)
            {
                // Abort runs only when the remote call or its reply handling throws. It is handed
                // the same channel the failed call used.
                Abort(channel);
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the service or communication fault itself and not a wrapper.
                throw;
            }
            finally
            {
                // The finally block runs on every path, so after a failure Close is reached right
                // after Abort, and after success it is the only cleanup.
                Close(channel);
            }
        }

        /// <summary>
        /// Returns every ParametroNotificador for the company and notifier type. The list is built
        /// by the service and passed through as received.
        /// </summary>
        public List<ParametroNotificador> GetAllParametroNotificador(int idEmpresa, TipoNotificador tipoNotificador)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetAllParametroNotificador(idEmpresa, tipoNotificador);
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
        /// Sends the entity to the service for insertion. The method returns nothing, so a failed
        /// insert only shows up as the rethrown exception.
        /// </summary>
        public void InsertParametroNotificador(ParametroNotificador entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertParametroNotificador(entity);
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
        /// Forwards the whole entity for update. Which fields identify the row is decided by the
        /// remote side.
        /// </summary>
        public void UpdateParametroNotificador(ParametroNotificador entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateParametroNotificador(entity);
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
        /// Deletes by passing the full entity, unlike DeleteParametroNotificadorPorClave below,
        /// which takes only the key parts.
        /// </summary>
        public void DeleteParametroNotificador(ParametroNotificador entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeleteParametroNotificador(entity);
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
        /// Deletes using the same three values that GetParametroNotificador takes as its lookup
        /// key: company, notifier type and name.
        /// </summary>
        public void DeleteParametroNotificadorPorClave(int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeleteParametroNotificadorPorClave(idEmpresa, tipoNotificador, nombre);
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
        /// Passes the caller's ITransactionDescriptor across the channel together with the entity,
        /// so the remote insert can join the work that descriptor describes. The long the service
        /// returns is passed back as is.
        /// </summary>
        public long InsertReporteCfeAnuladoIfNotExistsWithTd(ITransactionDescriptor td, ReporteCfeAnulado entity)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertReporteCfeAnuladoIfNotExistsWithTd(td, entity);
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
        /// Fetches a CfeAlmacenado by id. The obtenerModelo flag is forwarded untouched, and what
        /// it loads is decided remotely.
        /// </summary>
        public CfeAlmacenado GetCfeAlmacenado(long id, bool obtenerModelo)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetCfeAlmacenado(id, obtenerModelo);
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
        /// Inserts a CfeAlmacenado with the terminal code, branch code and list of integer leyendas
        /// passed alongside it. Returns the long the service produces.
        /// </summary>
        public long InsertCfeAlmacenado(CfeAlmacenado entidad, string codigoTerminal, string codigoSucursal, List<int> leyendas)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertCfeAlmacenado(entidad, codigoTerminal, codigoSucursal, leyendas);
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
        /// Same arguments as InsertCfeAlmacenado plus a comentario string. Returns nothing, so
        /// success is only signalled by completing without an exception.
        /// </summary>
        public void UpdateCfeAlmacenado(CfeAlmacenado entidad, string codigoTerminal, string codigoSucursal, string comentario, List<int> leyendas)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateCfeAlmacenado(entidad, codigoTerminal, codigoSucursal, comentario, leyendas);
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
        /// Opens a paged query: returns the first page of pageSize rows and sets totalRows from the
        /// service's out value. If the call throws, totalRows is never read back to the caller.
        /// </summary>
        public List<CfeAlmacenado> GetCfeAlmacenadosWithFilterFirst(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, out int totalRows)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetCfeAlmacenadosWithFilterFirst(filter, pageSize, out totalRows);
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
        /// Follow-up to GetCfeAlmacenadosWithFilterFirst: the same filter and page size with a page
        /// number, without a row count. How pageNumber is counted is up to the service.
        /// </summary>
        public List<CfeAlmacenado> GetCfeAlmacenadosWithFilterPage(CfeAlmacenadoFiltroPorUsuario filter, int pageSize, int pageNumber)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetCfeAlmacenadosWithFilterPage(filter, pageSize, pageNumber);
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
        /// Asks the service to copy the given CfeAlmacenado on behalf of usuarioCreacion and
        /// returns the CfeAlmacenado object the service sends back.
        /// </summary>
        public CfeAlmacenado CopiarCfeAlmacenado(CfeAlmacenado entidad, string usuarioCreacion, string codigoTerminal, string codigoSucursal)
        {
            var channel = CreateChannel();
            try
            {
                return channel.CopiarCfeAlmacenado(entidad, usuarioCreacion, codigoTerminal, codigoSucursal);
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
        /// Removes a CfeAlmacenado by id, also sending the user name to the service. Nothing is
        /// returned.
        /// </summary>
        public void EliminarCfeAlmacenado(long id, string usuario)
        {
            var channel = CreateChannel();
            try
            {
                channel.EliminarCfeAlmacenado(id, usuario);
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
        /// Lists the BitacoraCfeAlmacenado entries recorded for one CfeAlmacenado id.
        /// </summary>
        public List<BitacoraCfeAlmacenado> GetBitacoraParaCfeAlmacenado(long idCfeAlmacenado)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaCfeAlmacenado(idCfeAlmacenado);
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
        /// Adds one BitacoraCfeAlmacenado entry. The returned long comes straight from the remote
        /// insert.
        /// </summary>
        public long InsertBitacoraCfeAlmacenado(BitacoraCfeAlmacenado entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraCfeAlmacenado(entidad);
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
        /// Returns the BitacoraCfeEmitido entries for the given emitted CFE id.
        /// </summary>
        public List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitido(long idCfeEmitido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaCfeEmitido(idCfeEmitido);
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
        /// Same signature and element type as GetBitacoraParaCfeEmitido but calls a separate remote
        /// operation. Any difference in the rows lies entirely with the service.
        /// </summary>
        public List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitidoVersionado(long idCfeEmitido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaCfeEmitidoVersionado(idCfeEmitido);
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
        /// Inserts a BitacoraCfeEmitido entry and returns the service's long result.
        /// </summary>
        public long InsertBitacoraCfeEmitido(BitacoraCfeEmitido entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraCfeEmitido(entidad);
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
        /// Returns the BitacoraSobreEmitido entries for one SobreEmitido id.
        /// </summary>
        public List<BitacoraSobreEmitido> GetBitacoraParaSobreEmitido(long idSobreEmitido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaSobreEmitido(idSobreEmitido);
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
        /// Inserts a BitacoraSobreEmitido entry and passes back the returned long.
        /// </summary>
        public long InsertBitacoraSobreEmitido(BitacoraSobreEmitido entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraSobreEmitido(entidad);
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
        /// Returns the BitacoraCfeRecibido entries attached to a received CFE id.
        /// </summary>
        public List<BitacoraCfeRecibido> GetBitacoraParaCfeRecibido(long idCfeRecibido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaCfeRecibido(idCfeRecibido);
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
        /// Inserts a BitacoraCfeRecibido entry and returns the service's long.
        /// </summary>
        public long InsertBitacoraCfeRecibido(BitacoraCfeRecibido entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraCfeRecibido(entidad);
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
        /// Returns the BitacoraSobreRecibido entries for one SobreRecibido id.
        /// </summary>
        public List<BitacoraSobreRecibido> GetBitacoraParaSobreRecibido(long idSobreRecibido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaSobreRecibido(idSobreRecibido);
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
        /// Inserts a BitacoraSobreRecibido entry and returns the long from the service.
        /// </summary>
        public long InsertBitacoraSobreRecibido(BitacoraSobreRecibido entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraSobreRecibido(entidad);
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
        /// Returns the BitacoraReporteDiario entries for the given report id.
        /// </summary>
        public List<BitacoraReporteDiario> GetBitacoraParaReporteDiario(long idReporte)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraParaReporteDiario(idReporte);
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
        /// Inserts a BitacoraReporteDiario entry and returns the long from the service.
        /// </summary>
        public long InsertBitacoraReporteDiario(BitacoraReporteDiario entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraReporteDiario(entidad);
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
        /// Inserts an EtiquetaCfeEmitido. Unlike the Bitacora inserts, this returns an int,
        /// matching the int ids taken by GetEtiquetaCfeEmitido and DeleteEtiquetaCfeEmitido.
        /// </summary>
        public int InsertEtiquetaCfeEmitido(EtiquetaCfeEmitido entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertEtiquetaCfeEmitido(entidad);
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
        /// Fetches one EtiquetaCfeEmitido by its int id.
        /// </summary>
        public EtiquetaCfeEmitido GetEtiquetaCfeEmitido(int id)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetaCfeEmitido(id);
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
        /// Sends the modified EtiquetaCfeEmitido to the service. Nothing is returned.
        /// </summary>
        public void UpdateEtiquetaCfeEmitido(EtiquetaCfeEmitido entidad)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateEtiquetaCfeEmitido(entidad);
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
        /// Deletes an EtiquetaCfeEmitido by id only. Whether links made by
        /// AsignarEtiquetaACfesEmitidos are touched is up to the remote operation.
        /// </summary>
        public void DeleteEtiquetaCfeEmitido(int id)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeleteEtiquetaCfeEmitido(id);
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
        /// Returns all EtiquetaCfeEmitido defined for one company id.
        /// </summary>
        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidoEmpresa(int idEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetasCfeEmitidoEmpresa(idEmpresa);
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
        /// First-page query for EtiquetaCfeEmitido. Fills totalRows and pairs with
        /// GetEtiquetasCfeEmitidosWithFilterPage for later pages.
        /// </summary>
        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterFirst(EtiquetaCfeEmitidoFilter filter, int pageSize, out int totalRows)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetasCfeEmitidosWithFilterFirst(filter, pageSize, out totalRows);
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
        /// Fetches a later page for the same filter and page size used with the matching
        /// WithFilterFirst call.
        /// </summary>
        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterPage(EtiquetaCfeEmitidoFilter filter, int pageSize, int pageNumber)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetasCfeEmitidosWithFilterPage(filter, pageSize, pageNumber);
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
        /// Returns the int ids of the EtiquetaCfeEmitido linked to one emitted CFE, not the label
        /// objects themselves. GetEtiquetaCfeEmitido resolves each id.
        /// </summary>
        public List<int> ObtenerIdsEtiquetaDeCfeEmitido(long idCfeEmitido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerIdsEtiquetaDeCfeEmitido(idCfeEmitido);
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
        /// Links one label id to every emitted CFE id in the list with a single remote call, so the
        /// whole list crosses the channel at once.
        /// </summary>
        public void AsignarEtiquetaACfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            var channel = CreateChannel();
            try
            {
                channel.AsignarEtiquetaACfesEmitidos(idEtiquetaCfeEmitido, listaIdCfeEmitidos);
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
        /// Reverse of AsignarEtiquetaACfesEmitidos: the same label id and list shape, one remote
        /// call for the whole batch.
        /// </summary>
        public void RemoverEtiquetaDeCfesEmitidos(int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            var channel = CreateChannel();
            try
            {
                channel.RemoverEtiquetaDeCfesEmitidos(idEtiquetaCfeEmitido, listaIdCfeEmitidos);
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
        /// Inserts a BitacoraDeRecepcion record and returns the service's long.
        /// </summary>
        public long InsertBitacoraDeRecepcion(BitacoraDeRecepcion entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraDeRecepcion(entidad);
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
        /// First page of BitacoraDeRecepcion rows for a date filter, with the total count returned
        /// through totalRows.
        /// </summary>
        public List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaFirst(BitacoraDeRecepcionFiltroFecha filter, int pageSize, out int totalRows)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraDeRecepcionWithFilterByFechaFirst(filter, pageSize, out totalRows);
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
        /// Later page for the same BitacoraDeRecepcionFiltroFecha and page size.
        /// </summary>
        public List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaPage(BitacoraDeRecepcionFiltroFecha filter, int pageSize, int pageNumber)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraDeRecepcionWithFilterByFechaPage(filter, pageSize, pageNumber);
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
        /// Returns the stored received file as a string, as the service encodes it. The string is
        /// not decompressed or decoded here.
        /// </summary>
        public string GetBitacoraDeRecepcionArchivoRecibidoComprimido(long idBitacoraDeRecepcion)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraDeRecepcionArchivoRecibidoComprimido(idBitacoraDeRecepcion);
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
        /// Loads one BitacoraDeRecepcion. The two flags say whether the received file and the error
        /// are loaded with it, and they are forwarded as given.
        /// </summary>
        public BitacoraDeRecepcion GetBitacoraDeRecepcion(long id, bool cargarArchivoRecibido, bool cargarError)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraDeRecepcion(id, cargarArchivoRecibido, cargarError);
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
        /// Fetches only the error text of one BitacoraDeRecepcion, without loading the rest of the
        /// record.
        /// </summary>
        public string GetBitacoraDeRecepcionError(long idBitacoraDeRecepcion)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetBitacoraDeRecepcionError(idBitacoraDeRecepcion);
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
        /// Counts errors in BitacoraDeRecepcion for one company and date. The DateTime crosses the
        /// channel as given, so how it is matched is decided remotely.
        /// </summary>
        public long ContarErroresEnBitacoraDeRecepcion(int idEmpresa, DateTime fecha)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ContarErroresEnBitacoraDeRecepcion(idEmpresa, fecha);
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
        /// Inserts an EtiquetaCfeRecibido and returns its int result, mirroring
        /// InsertEtiquetaCfeEmitido for received CFEs.
        /// </summary>
        public int InsertEtiquetaCfeRecibido(EtiquetaCfeRecibido entidad)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertEtiquetaCfeRecibido(entidad);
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
        /// Fetches one EtiquetaCfeRecibido by int id.
        /// </summary>
        public EtiquetaCfeRecibido GetEtiquetaCfeRecibido(int id)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetaCfeRecibido(id);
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
        /// Sends the modified EtiquetaCfeRecibido for update.
        /// </summary>
        public void UpdateEtiquetaCfeRecibido(EtiquetaCfeRecibido entidad)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateEtiquetaCfeRecibido(entidad);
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
        /// Deletes an EtiquetaCfeRecibido by id.
        /// </summary>
        public void DeleteEtiquetaCfeRecibido(int id)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeleteEtiquetaCfeRecibido(id);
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
        /// Returns every EtiquetaCfeRecibido of one company.
        /// </summary>
        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidoEmpresa(int idEmpresa)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetasCfeRecibidoEmpresa(idEmpresa);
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
        /// First page of EtiquetaCfeRecibido with the total row count through totalRows.
        /// </summary>
        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterFirst(EtiquetaCfeRecibidoFilter filter, int pageSize, out int totalRows)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetasCfeRecibidosWithFilterFirst(filter, pageSize, out totalRows);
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
        /// Later page of EtiquetaCfeRecibido for the same filter and page size.
        /// </summary>
        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterPage(EtiquetaCfeRecibidoFilter filter, int pageSize, int pageNumber)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetEtiquetasCfeRecibidosWithFilterPage(filter, pageSize, pageNumber);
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
        /// Returns the label ids attached to one received CFE.
        /// </summary>
        public List<int> ObtenerIdsEtiquetaDeCfeRecibido(long idCfeRecibido)
        {
            var channel = CreateChannel();
            try
            {
                return channel.ObtenerIdsEtiquetaDeCfeRecibido(idCfeRecibido);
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
        /// Attaches one received-CFE label to every id in the list in a single remote call.
        /// </summary>
        public void AsignarEtiquetaACfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            var channel = CreateChannel();
            try
            {
                channel.AsignarEtiquetaACfesRecibidos(idEtiquetaCfeRecibido, listaIdCfeRecibidos);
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
        /// Detaches one received-CFE label from every listed received CFE in one call.
        /// </summary>
        public void RemoverEtiquetaDeCfesRecibidos(int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            var channel = CreateChannel();
            try
            {
                channel.RemoverEtiquetaDeCfesRecibidos(idEtiquetaCfeRecibido, listaIdCfeRecibidos);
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
        /// Fetches a SobreEmitidoXmlComprimido by id. The object is returned as received, with no
        /// decompression here.
        /// </summary>
        public SobreEmitidoXmlComprimido GetSobreEmitidoXmlComprimido(long id)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetSobreEmitidoXmlComprimido(id);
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
        /// Stores a SobreEmitidoXmlComprimido. No id or result comes back.
        /// </summary>
        public void InsertSobreEmitidoXmlComprimido(SobreEmitidoXmlComprimido entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertSobreEmitidoXmlComprimido(entity);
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
        /// Fetches a CfeRecibidoXmlComprimido by id.
        /// </summary>
        public CfeRecibidoXmlComprimido GetCfeRecibidoXmlComprimido(long id)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetCfeRecibidoXmlComprimido(id);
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
        /// Stores a CfeRecibidoXmlComprimido. Returns nothing.
        /// </summary>
        public void InsertCfeRecibidoXmlComprimido(CfeRecibidoXmlComprimido entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertCfeRecibidoXmlComprimido(entity);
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
        /// Fetches a SobreRecibidoXmlComprimido by id.
        /// </summary>
        public SobreRecibidoXmlComprimido GetSobreRecibidoXmlComprimido(long id)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetSobreRecibidoXmlComprimido(id);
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
        /// Stores a SobreRecibidoXmlComprimido. Returns nothing.
        /// </summary>
        public void InsertSobreRecibidoXmlComprimido(SobreRecibidoXmlComprimido entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.InsertSobreRecibidoXmlComprimido(entity);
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
        /// Sends a PoliticaSeguridadUsuario to the remote comparison. The method returns nothing,
        /// so the caller only sees normal completion or an exception rethrown from the channel
        /// call.
        /// </summary>
        public void CompararContraPoliticaSeguridadSistema(BelreVex.Cfe.Common.Entities.PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            var channel = CreateChannel();
            try
            {
                channel.CompararContraPoliticaSeguridadSistema(politicaSeguridadUsuario);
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
        /// Fetches a Cliente by id. The default of false applies only when callers go through this
        /// class; calls through IEntityServices use whatever default that interface declares.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Cliente GetCliente(long id, bool cargarDatosAdicionales = false)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetCliente(id, cargarDatosAdicionales);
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
        /// Inserts a Cliente and returns the long the service gives back.
        /// </summary>
        public long InsertCliente(BelreVex.Cfe.Common.Entities.Cliente entity)
        {
            var channel = CreateChannel();
            try
            {
                return channel.InsertCliente(entity);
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
        /// Sends the whole Cliente to the service for update.
        /// </summary>
        public void UpdateCliente(BelreVex.Cfe.Common.Entities.Cliente entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.UpdateCliente(entity);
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
        /// Deletes by passing the full Cliente entity rather than an id.
        /// </summary>
        public void DeleteCliente(BelreVex.Cfe.Common.Entities.Cliente entity)
        {
            var channel = CreateChannel();
            try
            {
                channel.DeleteCliente(entity);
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
        /// Unpaged client search: returns every match the service gives for the filter, with the
        /// two flags forwarded to choose whether monedas and additional addresses are loaded.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.Cliente> BuscarClientes(BelreVex.Cfe.Common.Entities.ClientesFilter filtro, bool cargarMonedas, bool cargarDireccionesAdicionales)
        {
            var channel = CreateChannel();
            try
            {
                return channel.BuscarClientes(filtro, cargarMonedas, cargarDireccionesAdicionales);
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
        /// Returns the DireccionAdicionalCliente list for one client id on its own, without loading
        /// the Cliente.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.DireccionAdicionalCliente> SelectDireccionesAdicionales(long idCliente)
        {
            var channel = CreateChannel();
            try
            {
                return channel.SelectDireccionesAdicionales(idCliente);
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
        /// First page of clients with the total row count. Unlike the page call below, it has no
        /// cargarMonedas argument.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.Cliente> GetClientesWithFilterFirst(BelreVex.Cfe.Common.Entities.ClientesFilter filter, int pageSize, out int totalRows)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetClientesWithFilterFirst(filter, pageSize, out totalRows);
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
        /// Later page of clients. cargarMonedas defaults to true here, and as with GetCliente that
        /// default only binds for calls made through this class type.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.Cliente> GetClientesWithFilterPage(BelreVex.Cfe.Common.Entities.ClientesFilter filter, int pageSize, int pageNumber, bool cargarMonedas = true)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetClientesWithFilterPage(filter, pageSize, pageNumber, cargarMonedas);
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
        /// Returns a nullable date for a client and currency. A null from the service reaches the
        /// caller unchanged.
        /// </summary>
        public DateTime? GetFechaInicializacionCliente(long idCliente, string moneda)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetFechaInicializacionCliente(idCliente, moneda);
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
        /// Same shape as GetFechaInicializacionCliente, but calls the provider operation, even
        /// though the parameter is still named idCliente.
        /// </summary>
        public DateTime? GetFechaInicializacionProveedor(long idCliente, string moneda)
        {
            var channel = CreateChannel();
            try
            {
                return channel.GetFechaInicializacionProveedor(idCliente, moneda);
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
        /// Forwards all thirteen arguments in the same order, including the optional transaction
        /// descriptor and esEmision flag. notasCredito maps a long key to tuples of long, decimal
        /// and TipoReferencia. The whole set crosses the channel in one call, and no balance is
        /// computed here.
        /// </summary>
        public void InicializarEstadoCuentaProveedor(BelreVex.Cfe.Common.Entities.Cliente entity, List<long> idsComprobantesPendientes, List<long> idsCfnePendientes, string moneda, Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito, List<ReciboProveedor> recibos, List<ResguardoEmitido> resguardos, DateTime fechaSaldoInicial, decimal saldoInicial, decimal saldoInicialNotasAsociadas, List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas, ITransactionDescriptor td = null, bool esEmision = false)
        {
            var channel = CreateChannel();
            try
            {
                channel.InicializarEstadoCuentaProveedor(entity, idsComprobantesPendientes, idsCfnePendientes, moneda, notasCredito, recibos, resguardos, fechaSaldoInicial, saldoInicial, saldoInicialNotasAsociadas, saldoAFavorNotas, td, esEmision);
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
        /// Client counterpart of InicializarEstadoCuentaProveedor: the same argument layout, but
        /// with Recibo and ResguardoRecibido lists in place of ReciboProveedor and
        /// ResguardoEmitido. td and esEmision are passed as received, defaults included.
        /// </summary>
        public void InicializarEstadoCuentaCliente(BelreVex.Cfe.Common.Entities.Cliente entity, List<long> idsComprobantesPendientes, List<long> cfnePendientes, string moneda, Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito, List<Recibo> recibos, List<ResguardoRecibido> resguardos, DateTime fechaSaldoInicial, decimal saldoInicial, decimal saldoInicialNotasAsociadas, List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas, ITransactionDescriptor td = null, bool esEmision = false)
        {
            var channel = CreateChannel();
            try
            {
                channel.InicializarEstadoCuentaCliente(entity, idsComprobantesPendientes, cfnePendientes, moneda, notasCredito, recibos, resguardos, fechaSaldoInicial, saldoInicial, saldoInicialNotasAsociadas, saldoAFavorNotas, td, esEmision);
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
