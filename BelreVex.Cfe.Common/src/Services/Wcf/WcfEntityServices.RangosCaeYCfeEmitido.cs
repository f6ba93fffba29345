/*
 * Client-side implementation of the RangoCae and CfeEmitido members of IEntityServices: every
 * method forwards its arguments unchanged to a channel of the same contract and returns that
 * channel's result. Each call follows one sequence: get a channel from the inherited
 * CreateChannel, invoke the matching member, call Abort and rethrow on any exception, and call
 * Close in finally on every exit. No field is touched in this part of the class; the channel lives
 * only in a local. Paired First and Page methods split paging: First also yields a total through
 * an out parameter, Page takes a page number, and nothing here links the two calls.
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
        #region RangosCae

        /// <summary>
        /// Forwards the RangoCae to the service and returns the service's bool untouched; entity is
        /// not checked here, so a null entity is passed straight to the channel.
        /// </summary>
        public bool UpdateRangoCae(RangoCae entity)
        {
            // The channel is created before the try block, so if CreateChannel itself throws there
            // is no channel to abort or close and the exception reaches the caller directly.
            IEntityServices channel = this.CreateChannel();
            try
            {
                // Returning from inside try still runs the finally block, so Close is called after
                // the result has been obtained and before the value reaches the caller.
                return channel.UpdateRangoCae(entity);
            }
            catch (Exception)
            {
                // Abort is invoked for any exception type raised during the remote call, not only
                // communication errors, before the exception leaves the method.
                this.Abort(channel);
                // The bare throw rethrows the same exception object with its original stack trace,
                // so callers see the failure itself rather than a wrapped one.
                throw;
            }
            finally
            {
                // Close is reached on every exit from the try, including right after Abort when
                // the call failed, so on the failure path both base-class methods are called,
                // Abort first.
                this.Close(channel);
            }
        }

        /// <summary>
        /// Sends the id, the esParaEmisionBelreVex flag and comentarios in one call; the bool
        /// result is produced by the service and returned as is.
        /// </summary>
        public bool ModificarTipoEmisionRangoCae(int id, bool esParaEmisionBelreVex, string comentarios)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ModificarTipoEmisionRangoCae(id, esParaEmisionBelreVex, comentarios);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Nullable idSucursal and idCaja are forwarded as they are, so a null reaches the service
        /// unchanged instead of being replaced by a default here; serie and numero follow them.
        /// </summary>
        public RangoCae GetRangoCaeParaNumeroYSerie(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, string serie, int numero)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetRangoCaeParaNumeroYSerie(tipoCfe, idEmpresa, idSucursal, idCaja, serie, numero);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// idRangoCae is forwarded last, after the same tipoCfe, idEmpresa, idSucursal and idCaja
        /// scope that GetRangoCaeParaNumeroYSerie uses; the returned RangoCae comes straight from
        /// the channel without inspection.
        /// </summary>
        public RangoCae GetPrevRangoCae(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, int idRangoCae)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetPrevRangoCae(tipoCfe, idEmpresa, idSucursal, idCaja, idRangoCae);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// First half of the RangosCae paging pair: returns one page of up to pageSize rows and
        /// fills totalRows from the service, so a totalRows of 45 with pageSize 20 means three
        /// pages, the last holding 5 rows.
        /// </summary>
        public List<RangoCae> GetRangosCaeWithFilterFirst(RangosCaeFilter filter, int pageSize, out int totalRows)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                // totalRows is passed as out directly to the channel call, which satisfies
                // definite assignment for this method's own out parameter; if the call throws, the
                // exception propagates and the caller never reads a value.
                return channel.GetRangosCaeWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Second half of the pair: no row count comes back, and nothing here checks that filter
        /// and pageSize match those given to GetRangosCaeWithFilterFirst, so keeping them
        /// consistent across pages is up to the caller.
        /// </summary>
        public List<RangoCae> GetRangosCaeWithFilterPage(RangosCaeFilter filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetRangosCaeWithFilterPage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// The export is produced on the service side from the chosen columns and filter; the
        /// ResultadoExportacion returned by the channel is handed back unmodified.
        /// </summary>
        public ResultadoExportacion ExportarRangosCaeExcel(RangoCaeColumnasReporte columnas, RangosCaeFilter filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarRangosCaeExcel(columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Has no return value, so success is signalled only by the absence of an exception; a
        /// failure is still aborted and rethrown like the value-returning members.
        /// </summary>
        public void DeleteRangoCae(int id)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                channel.DeleteRangoCae(id);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Unlike ExportarRangosCaeExcel, this member also forwards a ParametrosExportacion, placed
        /// first ahead of the columns and the filter.
        /// </summary>
        public ResultadoExportacion ExportarRangosCae(ParametrosExportacion parametros, RangoCaeColumnasReporte columnas, RangosCaeFilter filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarRangosCae(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }
        #endregion RangosCae

        #region CfeEmitido

        /// <summary>Obtiene un CFE emitido buscándolo por UUID.
        /// </summary>
        /// <param name="idEmpresa">Identificador de la empresa.</param>
        /// <param name="uuid">UUID.</param>
        /// <param name="getAdenda">Se desea obtener la propiedad Adenda.</param>
        /// <param name="getXml">Se desea obtner la propiedad Xml.</param>
        /// <param name="cargarPropiedadesExtendidas">Indica si se deben cargar propiedades extendidas.
        /// En caso de true, carga los datos de FormaPago, ModalidadVenta e ImpuestosSubdetalle.
        /// En caso de false, no carga estos datos.</param>
        /// <returns>El CFE emitido.</returns>
        public CfeEmitido GetCfeEmitidoByEmpresaAndUuid(int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            // The three bool flags are forwarded in the declared order getAdenda, getXml,
            // cargarPropiedadesExtendidas; because they share one type, swapping them here would
            // compile yet request different data.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoByEmpresaAndUuid(idEmpresa, uuid, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Both idEmpresa and idCaja are nullable and forwarded unchanged, so how a null in either
        /// one scopes the query is decided by the service; fechaComprobante and the two load flags
        /// follow.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(int? idEmpresa, int? idCaja, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(idEmpresa, idCaja, fechaComprobante, getAdenda, getXml);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Returns the service's int rather than a list, with the same nullable empresa and caja
        /// scoping as GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi, and has no adenda or XML flags.
        /// </summary>
        public int GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(int? idEmpresa, int? idCaja, DateTime fechaComprobante)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(idEmpresa, idCaja, fechaComprobante);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Sucursal-scoped counterpart of the empresa and caja query: idSucursal is a non-nullable
        /// int here, so a value must always be supplied.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidosPorSucursalDenegadosPorDgi(int idSucursal, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidosPorSucursalDenegadosPorDgi(idSucursal, fechaComprobante, getAdenda, getXml);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Takes only idSucursal and fechaComprobante; since no CfeEmitido objects come back, there
        /// are no getAdenda or getXml flags to pass.
        /// </summary>
        public int GetCfeEmitidosPorSerEnviadosADgi(int idSucursal, DateTime fechaComprobante)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidosPorSerEnviadosADgi(idSucursal, fechaComprobante);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// idEmpresa and fechaReporte are the only inputs, and the int produced by the service is
        /// passed back without adjustment.
        /// </summary>
        public int GetCfeEmitidosEncoladosDgiParaReporte(int idEmpresa, DateTime fechaReporte)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidosEncoladosDgiParaReporte(idEmpresa, fechaReporte);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Both identifiers are long and go in the order idSobreEmitido, idCfeEmitido; sharing a
        /// type, they would not be caught by the compiler if swapped at a call site.
        /// </summary>
        public List<MotivoRechazoObsCfeEmitido> GetAllMotRechazoObsCfeEmitido(long idSobreEmitido, long idCfeEmitido)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetAllMotRechazoObsCfeEmitido(idSobreEmitido, idCfeEmitido);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>Obtiene un cfe emitido buscandolo por Empresa, Tipo, Serie y Número.</summary>
        /// <param name="idEmpresa">Identificador de la empresa.</param>
        /// <param name="tipoCfe">Tipo del CFE.</param>
        /// <param name="serie">Serie del CFE.</param>
        /// <param name="numero">Numero del CFE.</param>
        /// <param name="getAdenda">Indica si se debe cargar la adenda.</param>
        /// <param name="getXml">Indica si se debe cargar el xml.</param>
        /// <returns>El CfeEmitido.</returns>
        public CfeEmitido GetCfeEmitidoByEmpresaTipoSerieYNumero(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas)
        {
            // All seven arguments go to the channel in declaration order;
            // cargarPropiedadesExtendidas, the last bool, travels alongside getAdenda and getXml
            // and is equally easy to transpose.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoByEmpresaTipoSerieYNumero(idEmpresa, tipoCfe, serie, numero, getAdenda, getXml, cargarPropiedadesExtendidas);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary> Indica si existe un CFE emitido con el número y serie dados. </summary>
        /// <param name="idEmpresa"> Identificador de la empresa.</param>
        /// <param name="tipoCfe">Tipo del CFE.</param>
        /// <param name="serie">Serie del comprobante.</param>
        /// <param name="numero">Numero de comprobante.</param>
        /// <returns>Si existe devuelve True , de lo contrario devuelve False.</returns> 
        public bool ExistsCfeEmitido(int idEmpresa, CfeTypes tipoCfe, string serie, int numero)
        {
            // Only a bool crosses the channel for this lookup, so no CfeEmitido is built or
            // returned by this call.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExistsCfeEmitido(idEmpresa, tipoCfe, serie, numero);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// The optional datosAdicionales and configuracionDetalle are passed explicitly to the
        /// channel, so the values that apply are this method's defaults, true and null, not any
        /// default declared on the interface.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberFirst(CfeEmitidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByNumberFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// The Page variant takes no datosAdicionales or configuracionDetalle, so the options given
        /// to the First call are not carried to later pages by this method.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberPage(CfeEmitidoFilterByNumber filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByNumberPage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Uses the ParaCae filter type and, unlike GetCfeEmitidoWithFilterByNumberFirst, offers no
        /// datosAdicionales or configuracionDetalle options; totalRows is filled by the channel.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaeFirst(CfeEmitidoFilterByNumberParaCae filter, int pageSize, out int totalRows)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByNumberParaCaeFirst(filter, pageSize, out totalRows);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Companion page request for the ParaCae filter; pageSize and pageNumber are forwarded
        /// without range checks, so zero or negative values reach the service as given.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaePage(CfeEmitidoFilterByNumberParaCae filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByNumberParaCaePage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Omitting the two optional arguments sends datosAdicionales as true and
        /// configuracionDetalle as a null array for the Mandante filter.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByMandanteFirst(CfeEmitidoFilterByMandante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByMandanteFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Later Mandante pages are requested with only filter, pageSize and pageNumber; the row
        /// total is available solely from the First call.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByMandantePage(CfeEmitidoFilterByMandante filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByMandantePage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Same shape as the other filter First methods, taking a
        /// CfeEmitidoFilterByModalidadDeVenta; the bool array configuracionDetalle is forwarded by
        /// reference as whatever the caller supplied, including null.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaFirst(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByModalidadDeVentaFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Page request for the ModalidadDeVenta filter; the list returned by the channel is handed
        /// back as is.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaPage(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByModalidadDeVentaPage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// First page for the sign-date filter; totalRows and the optional flags behave as in the
        /// other filter First methods.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterBySignDateFirst(CfeEmitidoFilterBySignDate filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterBySignDateFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Sign-date page request; the filter should match the one given to
        /// GetCfeEmitidoWithFilterBySignDateFirst, though nothing here checks it.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterBySignDatePage(CfeEmitidoFilterBySignDate filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterBySignDatePage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>Obtiene un CFE emitido.</summary>
        /// <param name="id">Identificador del CFE.</param>
        /// <param name="getAdenda">Indica si se deben obtener los datos de la adenda.</param>
        /// <param name="getXml">Indica si se deben obtener los datos del XML.</param>
        /// <param name="cargarPropiedadesExtendidas">Indica si se deben cargar propiedades extendidas.
        /// En caso de true, carga los datos de FormaPago, ModalidadVenta e ImpuestosSubdetalle.
        /// En caso de false, no carga estos datos.</param>
        /// <param name="esMobileApi">Indica si es para MobileApi.
        /// Solo en caso de true, carga los datos de las relaciones entre CFE emitidos, relacionados con este y los vinculados mediante la misma REMITO.
        /// </param>
        /// <returns>El CFE emitido.</returns>
        public CfeEmitido GetCfeEmitido(long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas, bool esMobileApi = false)
        {
            // esMobileApi defaults to false on this method and is passed explicitly, so callers
            // that omit it send false over the channel.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitido(id, getAdenda, getXml, cargarPropiedadesExtendidas, esMobileApi);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Takes only the id and the two load flags; there is no cargarPropiedadesExtendidas or
        /// esMobileApi to forward in this variant.
        /// </summary>
        public CfeEmitido GetCfeEmitidoVersionado(long id, bool getAdenda, bool getXml)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoVersionado(id, getAdenda, getXml);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// idEmpresa comes first and idCfeEmitido second; the list of VersionCFC is returned
        /// exactly as the channel produces it.
        /// </summary>
        public List<VersionCFC> GetVersionesCFC(int idEmpresa, long idCfeEmitido)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetVersionesCFC(idEmpresa, idCfeEmitido);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary> Obtiene los CFE emitidos de la primera página de un sobre emitido. </summary>
        /// <param name="idSobreEmitido">Identificador del sobre emitido.</param>
        /// <param name="pageSize">Tamaño de la página.</param>
        /// <param name="totalRows">Salida del total de filas del filtro sin paginar.</param>
        public List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoFirst(long idSobreEmitido, int pageSize, out int totalRows)
        {
            // There is no filter object here, only the long idSobreEmitido; totalRows is filled
            // solely by the channel call.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoByIdSobreEmitidoFirst(idSobreEmitido, pageSize, out totalRows);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Continues the paging begun by GetCfeEmitidoByIdSobreEmitidoFirst; the same
        /// idSobreEmitido and pageSize should be reused, with the caller choosing pageNumber.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoPage(long idSobreEmitido, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoByIdSobreEmitidoPage(idSobreEmitido,pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// First page for the Uuid filter, forwarding datosAdicionales and configuracionDetalle
        /// explicitly like the other filter First methods.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByUuidFirst(CfeEmitidoFilterByUuid filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByUuidFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// pageUuid is forwarded as the third argument, the position the other Page methods use for
        /// pageNumber.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByUuidPage(CfeEmitidoFilterByUuid filter, int pageSize, int pageUuid)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByUuidPage(filter, pageSize, pageUuid);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// First page for the Receptor filter; totalRows is set only when the channel call returns
        /// normally.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorFirst(CfeEmitidoFilterByReceptor filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByReceptorFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Receptor page request, forwarding filter, pageSize and pageNumber in that order.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorPage(CfeEmitidoFilterByReceptor filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByReceptorPage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Paging happens in a single call with pageSize and pageNumber and no out count;
        /// tiposComprobante and the nullable tipoDocumento are forwarded unchanged, including null.
        /// </summary>
        public List<CfeEmitido> GetUltimaActividadCfeEmitidos(int idEmpresa, List<CfeTypes> tiposComprobante, int? tipoDocumento, string documento, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetUltimaActividadCfeEmitidos(idEmpresa, tiposComprobante, tipoDocumento, documento, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>Anula un comprobante electrónico emitido (y sus referenciados si se solicita).</summary>
        /// <param name="cfeAnuladoResumido">Datos del CFE anulado.</param>
        /// <returns>El id del CFE anulado.</returns>
        public long AnularCfeEmitido(CfeEmitidoAnuladoResumido cfeAnuladoResumido)
        {
            // The long produced by the service is the only result; on failure the channel is
            // aborted and the exception rethrown, so the caller receives no id.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.AnularCfeEmitido(cfeAnuladoResumido);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Excel export driven by the general CfeEmitidoFilter; the ResultadoExportacion comes
        /// straight from the service.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoExcel(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoExcel(columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// maxRegExport is forwarded as the third argument with no range check here, so zero or
        /// negative values reach the service as given.
        /// </summary>
        public ExportacionCfe ExportarCfeEmitidoExcelConDetalle(CfeEmitidosColumnasReporte columnas, CfeEmitidoFilter filter, int maxRegExport)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoExcelConDetalle(columnas, filter, maxRegExport);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Ten arguments are forwarded positionally in declaration order; the four trailing
        /// optional filters default to null, so omitting them sends nulls rather than empty
        /// strings.
        /// </summary>
        public ExportacionCfe ExportarReporteVentaPorArticulos(DateTime fechaDesde, DateTime fechaHasta, int idEmpresa, FormatoGeneracionReporte formato, 
                int? idSucursal, int? idCaja, string codigo = null, string nombre = null, int? tipoDocumento = null, string numeroDocumento = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarReporteVentaPorArticulos(fechaDesde, fechaHasta, idEmpresa, formato, idSucursal, idCaja, codigo, nombre,
                        tipoDocumento, numeroDocumento);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>Exporta el reporte de stock en el formato indicado.</summary>
        /// <param name="fecha">Fecha del reporte.</param>
        /// <param name="idSucursal">Identificador de la sucursal.</param>
        /// <returns>El resultado de la exportación.</returns>
        public ExportacionCfe ExportarReporteStock(DateTime fecha, int idSucursal, FormatoGeneracionReporte formato)
        {
            // fecha, idSucursal and formato are passed in declaration order; the ExportacionCfe
            // built by the service is returned without change.
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarReporteStock(fecha, idSucursal, formato);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// The filter type decides which server-side export runs; here the sign-date filter goes
        /// with parametros and columnas.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorFechaDeFirma(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterBySignDate filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoPorFechaDeFirma(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Number-filter export; parametros, columnas and filter are forwarded in the same order as
        /// the other Exportar members.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorNumero(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByNumber filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoPorNumero(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Uuid-filter export; reuses the shape of ExportarCfeEmitidoPorNumero with a
        /// CfeEmitidoFilterByUuid.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorUuid(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByUuid filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoPorUuid(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Receptor-filter export, forwarding the three arguments unchanged.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorReceptor(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByReceptor filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoPorReceptor(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Takes a CfeEmitidoFilterPendientes, a filter type with no matching First or Page method
        /// here.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPendientes(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterPendientes filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidosPendientes(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Terminal-filter export; pairs with GetCfeEmitidoWithFilterByTerminalFirst and Page,
        /// which take the same filter type.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPorTerminal(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByTerminal filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidosPorTerminal(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Mandante-filter export with the usual parametros, columnas and filter order.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPorMandante(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByMandante filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidosPorMandante(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// ModalidadDeVenta-filter export; the ResultadoExportacion is passed back as the channel
        /// returns it.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidosPorModalidadDeVenta(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByModalidadDeVenta filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidosPorModalidadDeVenta(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// No result comes back; the motivo string is forwarded as is, including null or empty,
        /// since no validation happens here.
        /// </summary>
        public void AceptarCfeEmitidoDgi(long id, string motivo)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                channel.AceptarCfeEmitidoDgi(id, motivo);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// First page for the FechaComprobante filter, with the same optional-argument defaults of
        /// true and null as the other First methods.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobanteFirst(CfeEmitidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByFechaComprobanteFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Page request for the FechaComprobante filter; only pageNumber distinguishes successive
        /// calls.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobantePage(CfeEmitidoFilterByFechaComprobante filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByFechaComprobantePage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// First page for the Terminal filter; totalRows comes from the channel's out argument.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalFirst(CfeEmitidoFilterByTerminal filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByTerminalFirst(filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Terminal page request; a failure here aborts only this call's channel and leaves earlier
        /// pages unaffected.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalPage(CfeEmitidoFilterByTerminal filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.GetCfeEmitidoWithFilterByTerminalPage(filter, pageSize, pageNumber);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Export for the FechaComprobante filter, matching the shape of the other Exportar
        /// members.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorFechaComprobante(ParametrosExportacion parametros, CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByFechaComprobante filter)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ExportarCfeEmitidoPorFechaComprobante(parametros, columnas, filter);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Takes a single ComprobanteFiltroTotalesFechaComprobante and returns the service's list
        /// of ComprobanteTotalesFechaComprobante rows without paging.
        /// </summary>
        public List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ReporteDeTotalesPorFechaComprobante(filtro);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        /// <summary>
        /// Shares its filter and result types with ReporteDeTotalesPorFechaComprobante; only the
        /// service member invoked differs.
        /// </summary>
        public List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPesosPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro)
        {
            IEntityServices channel = this.CreateChannel();
            try
            {
                return channel.ReporteDeTotalesPesosPorFechaComprobante(filtro);
            }
            catch (Exception)
            {
                this.Abort(channel);
                throw;
            }
            finally
            {
                this.Close(channel);
            }
        }

        #endregion CfeEmitido
    }
}
