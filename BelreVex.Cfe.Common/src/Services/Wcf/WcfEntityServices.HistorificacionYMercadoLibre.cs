/*
 * Implements part of IEntityServices on the client side by forwarding each member's arguments,
 * unchanged, to the operation of the same name on a channel of that contract and handing back its
 * result. Every method runs the same sequence against helpers inherited from WcfBaseServices:
 * CreateChannel, one remote call, Abort plus rethrow if that call throws, and Close at the end.
 * The methods share nothing beyond those helpers, so they can be called in any order. A lookup
 * followed by an update, for example, goes through two separate channel requests.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Entities.MercadoLibre;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices
    {
        public void InsertRetencionResguardo(BelreVex.Cfe.Common.Entities.RetencionResguardo entidad)
        {
            // CreateChannel sits outside the try block. If getting the channel throws, neither
            // Abort nor Close runs and that exception reaches the caller directly.
            IEntityServices channel = CreateChannel();
            try
            {
                channel.InsertRetencionResguardo(entidad);
            }
            catch
            {
                // A failed call aborts the channel instead of shutting it down normally. The bare
                // throw then rethrows the original exception with its stack trace intact.
                Abort(channel);
                throw;
            }
            finally
            {
                // Finally runs on both paths, so a failed call reaches Close right after Abort,
                // while a successful call reaches only Close.
                Close(channel);
            }
        }




        /// <summary>
        /// Nothing is checked locally. The date range, the format and the sinAgrupar flag go to the
        /// remote operation untouched, so any check that fechaDesde precedes fechaHasta is left to
        /// that side.
        /// </summary>
        public BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarReporteRetencionResguardo(int idEmpresa, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato, bool sinAgrupar)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.ExportarReporteRetencionResguardo(idEmpresa, fechaDesde, fechaHasta, formato, sinAgrupar);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// A null idCliente is forwarded as null. No local default replaces it, and codigoComercio
        /// and moneda are also passed as received.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.Producto GetProductoForMobileInvoice(long id, int idEmpresa, long? idCliente, string codigoComercio, string moneda)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetProductoForMobileInvoice(id, idEmpresa, idCliente, codigoComercio, moneda);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Returns nothing. The only feedback the caller gets from the insert is an exception
        /// thrown by the remote operation.
        /// </summary>
        public void InsertEjecucionHistorificada(BelreVex.Cfe.Common.Entities.EjecucionHistorificada ejecucion)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.InsertEjecucionHistorificada(ejecucion);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Takes no arguments and caches nothing, so each call costs a full channel round trip even
        /// when the answer does not change between calls.
        /// </summary>
        public bool MantenerGuiasRemitenteAlEmitirCfe()
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.MantenerGuiasRemitenteAlEmitirCfe();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// The default of false applies only to callers of this wrapper. The value is always passed
        /// explicitly to the channel, so any default declared on the contract itself never takes
        /// effect here.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.PeriodoHistorificacion> GetAllPeriodoHistorificacion(bool cargarDatosAdicionales = false)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                // With the default, a plain GetAllPeriodoHistorificacion() call forwards
                // cargarDatosAdicionales as false.
                return channel.GetAllPeriodoHistorificacion(cargarDatosAdicionales);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The int returned by the remote insert is handed back as is. This wrapper does not
        /// interpret it or copy it into the periodo argument.
        /// </summary>
        public int InsertPeriodoHistorificacion(PeriodoHistorificacion periodo)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.InsertPeriodoHistorificacion(periodo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Sends the whole periodo object. Which of its fields the remote side updates is decided
        /// there, not here.
        /// </summary>
        public void UpdatePeriodoHistorificacion(PeriodoHistorificacion periodo)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.UpdatePeriodoHistorificacion(periodo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Nothing checks locally whether the id exists. A missing or invalid id is handled, or
        /// reported as an exception, by the remote operation.
        /// </summary>
        public void DeletePeriodoHistorificacion(int id)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.DeletePeriodoHistorificacion(id);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Unlike GetAllPeriodoHistorificacion, this overload has no default for
        /// cargarDatosAdicionales, so callers must always choose it.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.PeriodoHistorificacion GetPeriodoHistorificacion(int id, bool cargarDatosAdicionales)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetPeriodoHistorificacion(id, cargarDatosAdicionales);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }



        /// <summary>
        /// No connection is attempted from this process. connStr is sent as an argument to the
        /// channel operation, and the bool that comes back is returned.
        /// </summary>
        public bool CanConnect(string connStr)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.CanConnect(connStr);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        public void InsertTransaccionPos(BelreVex.Cfe.Common.Entities.TransaccionPos entity)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.InsertTransaccionPos(entity);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Results are looked up by the long id of an emitted CFE. The list comes straight from the
        /// channel operation.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.TransaccionPos> GetTransaccionesPos(long idCfeEmitido)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetTransaccionesPos(idCfeEmitido);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }



        /// <summary>
        /// Reads the configuration for one company by idEmpresa.
        /// GuardarConfiguracionExportacionMemoryCompras below sends a configuration object back
        /// through a separate channel.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras CargarConfiguracionExportacionMemoryCompras(int idEmpresa)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.CargarConfiguracionExportacionMemoryCompras(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public void GuardarConfiguracionExportacionMemoryCompras(BelreVex.Cfe.Common.Entities.ExportacionMemoryCompras exportacion)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.GuardarConfiguracionExportacionMemoryCompras(exportacion);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// All four arguments, including the filter object and the enum tipo, are forwarded in
        /// order. The export result is returned without local post-processing.
        /// </summary>
        public BelreVex.Cfe.Common.Exportation.ResultadoExportacion ExportarMemoryCompras(BelreVex.Cfe.Common.Exportation.ParametrosExportacion parametros, BelreVex.Cfe.Common.Entities.CfeRecibidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.ExportarMemoryCompras(parametros, filter, exportarCobranzas, tipo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Returns the remote result object for the given log entry id. Any error raised while
        /// reprocessing surfaces as an exception after the channel is aborted.
        /// </summary>
        public ResultadoReprocesamientoBitacora ReprocesarBitacoraConError(long id)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.ReprocesarBitacoraConError(id);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }



        /// <summary>
        /// A null tipoCambio is forwarded as null rather than being replaced by zero or skipped, so
        /// the remote side receives exactly what the caller passed.
        /// </summary>
        public void ActualizarTipoCambioFiscalCfeEmitido(long id, decimal? tipoCambio)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.ActualizarTipoCambioFiscalCfeEmitido(id, tipoCambio);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Only the comprobante id and reference type are sent. The two variants below also send
        /// idEmpresa and return movement objects instead of ReferenciaCfe.
        /// </summary>
        public List<ReferenciaCfe> GetReferencias(long idComprobante, TipoReferencia tipoReferencia)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetReferencias(idComprobante, tipoReferencia);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Returns MovimientoCuentaCliente items. The Prov variant that follows takes the same
        /// three arguments but returns MovimientoCuentaProveedor, so changes to the signature
        /// should keep both in step.
        /// </summary>
        public List<MovimientoCuentaCliente> GetReferenciasComoMovimientosRelacionados(int idEmpresa, long idComprobante, TipoReferencia tipoReferencia)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetReferenciasComoMovimientosRelacionados(idEmpresa, idComprobante, tipoReferencia);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public List<MovimientoCuentaProveedor> GetReferenciasComoMovimientosRelacionadosProv(int idEmpresa, long idComprobante, TipoReferencia tipoReferencia)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetReferenciasComoMovimientosRelacionadosProv(idEmpresa, idComprobante, tipoReferencia);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// The issuer code string is forwarded unchanged, including null or empty values. Whether a
        /// missing match returns null or throws depends on the remote operation.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.ProductoTarjeta GetProductoTarjetaPorCodigoEmisor(string codigoEmisor)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetProductoTarjetaPorCodigoEmisor(codigoEmisor);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        public BelreVex.Cfe.Common.Entities.AdquirenteTarjeta GetAdquirenteTarjetaPorIdAdquirente(string idAdquirente)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetAdquirenteTarjetaPorIdAdquirente(idAdquirente);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The DateTime is forwarded as received, with its Kind, and is not normalised here before
        /// being sent.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.EmisorReceptor> ObtenerDeltaEmisoresReceptores(string rut, DateTime fecha)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.ObtenerDeltaEmisoresReceptores(rut, fecha);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// The Empresa object and the archivo string travel together to the channel.
        /// ProcesarSdaRtaSobreWs below takes the same two arguments but returns a different result
        /// type.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.ResultadoProcesamientoRtaSobre ProcesarRtaSobreWs(BelreVex.Cfe.Common.Entities.Empresa empresa, string archivo)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.ProcesarRtaSobreWs(empresa, archivo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public BelreVex.Cfe.Common.Entities.ResultadoProcesamientoSdaRtaSobre ProcesarSdaRtaSobreWs(BelreVex.Cfe.Common.Entities.Empresa empresa, string archivo)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.ProcesarSdaRtaSobreWs(empresa, archivo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }



        /// <summary>
        /// totalRows is assigned only by the channel call. If that call throws, the method leaves
        /// through the rethrow and the caller never reads the value.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterFirst(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibreFilter filter, int pageSize, out int totalRows)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                // This overload returns the first page together with the total row count. The Page
                // overload below takes a pageNumber but reports no count, so callers get the total
                // from this call.
                return channel.GetMetaOrdenMercadoLibreWithFilterFirst(filter, pageSize, out totalRows);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        public List<BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterPage(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibreFilter filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetMetaOrdenMercadoLibreWithFilterPage(filter, pageSize, pageNumber);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// getXml is passed through. Two lookups exist, one by order-number string and one by int
        /// id, and both take the flag.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreByNumeroOrden(string numeroOrden, bool getXml)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetMetaOrdenMercadoLibreByNumeroOrden(numeroOrden, getXml);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreById(int idOrden, bool getXml)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetMetaOrdenMercadoLibreById(idOrden, getXml);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// Sends the entire entity in one remote call. The entity is not reloaded here afterwards.
        /// </summary>
        public void UpdateMetaOrdenMercadoLibre(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre entity)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.UpdateMetaOrdenMercadoLibre(entity);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// A null id is forwarded as null together with the required estado value. Which order
        /// comes back is chosen entirely by the remote side.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreValidadaParaEmitir(BelreVex.Cfe.Common.Entities.MercadoLibre.EstadoMetaOrdenMercadoLibre estado, int? id)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetMetaOrdenMercadoLibreValidadaParaEmitir(estado, id);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public List<BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenByIdMetaOrden(int idMetaOrden)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetBitacoraMetaOrdenByIdMetaOrden(idMetaOrden);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Returns the int produced by the remote insert. The entidad argument is not updated with
        /// that value here.
        /// </summary>
        public int InsertBitacoraMetaOrden(BitacoraMetaOrdenMercadoLibre entidad)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.InsertBitacoraMetaOrden(entidad);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        /// <summary>
        /// Returns the string produced remotely from the company and the declaration. No signing
        /// happens in this process.
        /// </summary>
        public string FirmarDeclaracionBeneficioFiscal(BelreVex.Cfe.Common.Entities.Empresa empresa, BelreVex.Cfe.Common.Entities.DeclaracionBeneficioFiscal declaracion)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.FirmarDeclaracionBeneficioFiscal(empresa, declaracion);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The five bool options have defaults here and are passed positionally, in the same order,
        /// to the channel. Reordering them in one signature but not in the other would silently
        /// swap flags of the same type.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.CfeRecibido> GetCfeRecibidoWithFilterByPendientesFirst(BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetCfeRecibidoWithFilterByPendientesFirst(filter, pageSize, out totalRows, datosAdicionales, loadDetalle, loadCountDetalle, loadMedioPago, loadCountMedioPago);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The follow-up page call sends only filter, pageSize and pageNumber. None of the load
        /// flags of the First overload are forwarded.
        /// </summary>
        public List<BelreVex.Cfe.Common.Entities.CfeRecibido> GetCfeRecibidoWithFilterByPendientesPage(BelreVex.Cfe.Common.Entities.CfeRecibidoFilterByDeuda filter, int pageSize, int pageNumber)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetCfeRecibidoWithFilterByPendientesPage(filter, pageSize, pageNumber);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The same method sets or clears the mark: esRechazo is forwarded as either true or false.
        /// </summary>
        public void MarcarRechazoEstadoCuenta(long idCfeRecibido, bool esRechazo)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.MarcarRechazoEstadoCuenta(idCfeRecibido, esRechazo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public void GuardarDatosAsistenteAlEmitir(DatosAsistenteAlEmitir datosAsistenteAlEmitir)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                channel.GuardarDatosAsistenteAlEmitir(datosAsistenteAlEmitir);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The rut string is forwarded unchanged and the string returned by the channel is handed
        /// back as is.
        /// </summary>
        public string GetRutInhabilitadoDgi(string rut)
        {
            IEntityServices channel = CreateChannel();
            try
            {
                return channel.GetRutInhabilitadoDgi(rut);
            }
            catch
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
