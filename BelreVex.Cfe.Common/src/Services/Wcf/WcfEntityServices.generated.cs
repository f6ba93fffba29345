/*
 * Implements IEntityServices on the client side by passing every operation, with its arguments
 * unchanged, to a channel of the same interface. Every method follows one pattern. It gets a
 * channel from CreateChannel and makes the single matching call on it. It then returns the call's
 * result or out value; on any exception it calls Abort on that channel and rethrows the original
 * exception. The finally block calls Close on the channel whether the call succeeded or failed, so
 * the channel stays local to one method call and this class holds no state between calls. The
 * operations cover Cliente, AdendaPredefinida, Producto, Accion, CfneRecibido, ExportacionXml,
 * ListaPrecios, ListaPreciosItem, FamiliaProductos, StockProductoSucursal and UnidadMedida.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Xml.Types;
using CFE=BelreVex.Cfe.Common.Xml.Types.CFE;

namespace BelreVex.Cfe.Common.Services.Wcf
{
	public partial class WcfEntityServices : WcfBaseServices<IEntityServices>, IEntityServices 
	{
#region Methods

/// <summary>
/// Returns nothing, so the only outcome a caller can observe is whether the channel call throws;
/// the try, catch and finally template here is repeated unchanged by every other method in the
/// class.
/// </summary>
public void EliminarEstadoCuentaCliente(BelreVex.Cfe.Common.Entities.Cliente entity, string moneda)
{
	// The channel is held in a local variable, so this method never keeps it past its own return
	// and no later call can see it.
	IEntityServices channel = CreateChannel();
	// CreateChannel sits outside the try, so if it throws there is no channel to abort or close
	// and the exception goes straight to the caller.
	try
	{
		channel.EliminarEstadoCuentaCliente(entity,moneda);
	}
	catch(Exception)
	{
		// Abort runs only on the failure path, before the exception leaves the method.
		Abort(channel);
		// A bare throw rethrows the caught exception with its original stack trace, so callers see
		// the failure from the channel call rather than a new exception raised here.
		throw;
	}
	finally
	{
		// Finally runs on both paths, so after a failure Close is reached right after Abort, and
		// on success it is the only cleanup call.
		Close(channel);
	}
}
/// <summary>
/// Takes a Cliente entity and a moneda string exactly like EliminarEstadoCuentaCliente; only the
/// channel operation that receives them differs.
/// </summary>
public void EliminarEstadoCuentaProveedor(BelreVex.Cfe.Common.Entities.Cliente entity, string moneda)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.EliminarEstadoCuentaProveedor(entity,moneda);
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
/// The list of (long, decimal, TipoReferencia) tuples and the comentario are forwarded as given,
/// without checks for an empty or null list; td defaults to null and is forwarded even when null.
/// </summary>
public void UtilizarSaldoAFavor(BelreVex.Cfe.Common.Entities.Cliente cli, string moneda, System.Collections.Generic.List<Tuple<long, decimal, global::BelreVex.Cfe.Common.TipoReferencia>> listaReferencias, string comentario, ITransactionDescriptor td = null)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UtilizarSaldoAFavor(cli,moneda,listaReferencias,comentario,td);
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
/// Same parameters and defaults as UtilizarSaldoAFavor, sent to the Proveedor operation on the
/// channel.
/// </summary>
public void UtilizarSaldoAFavorProveedor(BelreVex.Cfe.Common.Entities.Cliente cli, string moneda, System.Collections.Generic.List<Tuple<long, decimal, global::BelreVex.Cfe.Common.TipoReferencia>> listaReferencias, string comentario, ITransactionDescriptor td = null)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UtilizarSaldoAFavorProveedor(cli,moneda,listaReferencias,comentario,td);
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
/// Returns whatever the channel returns for idCfe, null included; no check on the result happens
/// here.
/// </summary>
public BelreVex.Cfe.Common.Entities.Cliente GetClienteFromCfeEmitido(long idCfe)
{
	IEntityServices channel = CreateChannel();
	try
	{
		// A return inside try still lets finally run, so Close happens after the result is
		// obtained and before the caller receives it.
		return channel.GetClienteFromCfeEmitido(idCfe);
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
/// Same read template as GetClienteFromCfeEmitido, keyed by an int id instead of a long.
/// </summary>
public BelreVex.Cfe.Common.Entities.AdendaPredefinida GetAdendaPredefinida(int id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetAdendaPredefinida(id);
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
/// The int the channel returns is handed back unchanged; this method does not write it into the
/// entity it was given.
/// </summary>
public int InsertAdendaPredefinida(BelreVex.Cfe.Common.Entities.AdendaPredefinida entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertAdendaPredefinida(entity);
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
/// Update methods return nothing, so success is signalled only by the absence of an exception.
/// </summary>
public void UpdateAdendaPredefinida(BelreVex.Cfe.Common.Entities.AdendaPredefinida entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateAdendaPredefinida(entity);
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
/// idPlantilla defaults to null and is passed on as null when omitted, so what an absent value
/// means is decided by the channel call.
/// </summary>
public void DeleteAdendaPredefinida(BelreVex.Cfe.Common.Entities.AdendaPredefinida entity, int? idPlantilla = null)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteAdendaPredefinida(entity,idPlantilla);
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
/// Returns the whole list for idEmpresa in one call, with no paging parameters.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.AdendaPredefinida> GetAllAdendaPredefinida(int idEmpresa)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetAllAdendaPredefinida(idEmpresa);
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
/// The false defaults for cargarPrecios and cargarRetenciones apply only when the caller's static
/// type is this class; a call made through IEntityServices uses that interface's own default
/// values.
/// </summary>
public BelreVex.Cfe.Common.Entities.Producto GetProducto(long id, bool cargarPrecios = false, bool cargarRetenciones = false)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetProducto(id,cargarPrecios,cargarRetenciones);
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
/// InsertProducto and InsertCfneRecibido return long; the other Insert methods in this class return
/// int.
/// </summary>
public long InsertProducto(BelreVex.Cfe.Common.Entities.Producto entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertProducto(entity);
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
public void UpdateProducto(BelreVex.Cfe.Common.Entities.Producto entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateProducto(entity);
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
/// Delete receives the whole entity rather than just its id, and the entity reference is passed to
/// the channel as given.
/// </summary>
public void DeleteProducto(BelreVex.Cfe.Common.Entities.Producto entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteProducto(entity);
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
/// permitirCodigosRepetidos and the nullable idListaPrecios have no defaults, and the
/// ResultadoImportacion comes back from the channel unchanged.
/// </summary>
public BelreVex.Cfe.Common.Entities.ResultadoImportacion ImportProducto(BelreVex.Cfe.Common.Entities.Producto entity, bool permitirCodigosRepetidos, int? idListaPrecios)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.ImportProducto(entity,permitirCodigosRepetidos,idListaPrecios);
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
/// cargarRetenciones is a nullable bool defaulting to false, so a caller may also pass null, which
/// is forwarded as null and not turned into false.
/// </summary>
public BelreVex.Cfe.Common.Entities.Producto BuscarProductoPorCodigoNombre(int idEmpresa, string codigo, string nombre, int? idSucursal = null, bool? cargarRetenciones = false)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.BuscarProductoPorCodigoNombre(idEmpresa,codigo,nombre,idSucursal,cargarRetenciones);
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
/// Unlike the First and Page methods below, this takes only the filter, so the channel's whole
/// result comes back in one list.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> BuscarProductos(BelreVex.Cfe.Common.Entities.ProductosFilter filtro)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.BuscarProductos(filtro);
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
/// The First and Page methods work as a pair. This one takes no page number and fills totalRows
/// from the channel's out argument. GetProductosWithFilterPage takes pageNumber and reports no
/// total.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> GetProductosWithFilterFirst(BelreVex.Cfe.Common.Entities.ProductosFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		// totalRows is assigned only by the channel call; if that call throws, the exception
		// leaves the method and the caller never reads the value.
		return channel.GetProductosWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> GetProductosWithFilterPage(BelreVex.Cfe.Common.Entities.ProductosFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetProductosWithFilterPage(filter,pageSize,pageNumber);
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
/// Takes one combined codigoNombre string instead of a filter object; pageSize and pageNumber are
/// forwarded without range checks.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Producto> GetWithFilterPagePorCodigoNombre(int idEmpresa, string codigoNombre, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetWithFilterPagePorCodigoNombre(idEmpresa,codigoNombre,pageSize,pageNumber);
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
/// Same read template as GetAdendaPredefinida, returning an Accion.
/// </summary>
public BelreVex.Cfe.Common.Entities.Accion GetAccion(int id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetAccion(id);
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
public int InsertAccion(BelreVex.Cfe.Common.Entities.Accion entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertAccion(entity);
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
public void UpdateAccion(BelreVex.Cfe.Common.Entities.Accion entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateAccion(entity);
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
/// Same First and Page pairing as the Producto methods, over AccionesFilter.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Accion> GetAccionesWithFilterFirst(BelreVex.Cfe.Common.Entities.AccionesFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetAccionesWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.Accion> GetAccionesWithFilterPage(BelreVex.Cfe.Common.Entities.AccionesFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetAccionesWithFilterPage(filter,pageSize,pageNumber);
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
/// The ordenAcciones list is passed along as the same reference the caller supplied; this method
/// neither copies nor reorders it.
/// </summary>
public void ReasignarOrdenesAcciones(int idEmpresa, BelreVex.Cfe.Common.GrupoDesencadenadorAccion grupo, BelreVex.Cfe.Common.TipoDesencadenadorAccion tipoDesencadenador, System.Collections.Generic.List<int> ordenAcciones)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.ReasignarOrdenesAcciones(idEmpresa,grupo,tipoDesencadenador,ordenAcciones);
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
/// getXml is required here, unlike the optional load flags of GetProducto.
/// </summary>
public BelreVex.Cfe.Common.Entities.CfneRecibido GetCfneRecibido(long id, bool getXml)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetCfneRecibido(id,getXml);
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
/// All six arguments, including both bool flags, are forwarded in their declared order; none has a
/// default.
/// </summary>
public BelreVex.Cfe.Common.Entities.CfneRecibido GetCfneRecibidoByEmpresaSerieYNumero(string serie, string numero, string docEmisor, int idEmpresa, bool getXml, bool cargarPropiedadesExtendidas)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetCfneRecibidoByEmpresaSerieYNumero(serie,numero,docEmisor,idEmpresa,getXml,cargarPropiedadesExtendidas);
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
/// Returns a long, the same id type GetCfneRecibido takes.
/// </summary>
public long InsertCfneRecibido(BelreVex.Cfe.Common.Entities.CfneRecibido entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertCfneRecibido(entity);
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
public void UpdateCfneRecibido(BelreVex.Cfe.Common.Entities.CfneRecibido entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateCfneRecibido(entity);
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
public void DeleteCfneRecibido(BelreVex.Cfe.Common.Entities.CfneRecibido entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteCfneRecibido(entity);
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
/// Takes only an id, whereas DeleteCfneRecibido takes the whole entity.
/// </summary>
public void AnularCfneRecibido(long id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.AnularCfneRecibido(id);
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
/// CfneRecibido has two First and Page pairs, one for CfneRecibidoFilterByFechaComprobante and one
/// for CfneRecibidoFilterByNumber.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobanteFirst(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante filtro, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetCfneRecibidoWithFilterByFechaComprobanteFirst(filtro,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobantePage(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByFechaComprobante filtro, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetCfneRecibidoWithFilterByFechaComprobantePage(filtro,pageSize,pageNumber);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByNumberFirst(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByNumber filtro, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetCfneRecibidoWithFilterByNumberFirst(filtro,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.CfneRecibido> GetCfneRecibidoWithFilterByNumberPage(BelreVex.Cfe.Common.Entities.CfneRecibidoFilterByNumber filtro, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetCfneRecibidoWithFilterByNumberPage(filtro,pageSize,pageNumber);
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
/// id is a nullable int passed through as given, null included.
/// </summary>
public BelreVex.Cfe.Common.Entities.ExportacionXml GetExportacionAGenerar(int? id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetExportacionAGenerar(id);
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
/// fecha is forwarded as the DateTime value the caller supplied; no time zone or date-only
/// conversion happens here.
/// </summary>
public void SetupExportacionXmlIfNecesary(int idEmpresa, DateTime fecha)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.SetupExportacionXmlIfNecesary(idEmpresa,fecha);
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
/// habilitada is a nullable bool with no default, so every caller must state true, false or null.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ExportacionXmlPlanificada> GetExportacionesPlanificadasByEmpresa(int idEmpresa, bool? habilitada)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetExportacionesPlanificadasByEmpresa(idEmpresa,habilitada);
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
public void HabilitarDeshabilitarExportacionXmlPlanificada(int idEmpresa, BelreVex.Cfe.Common.TipoExportacionXml tipo, BelreVex.Cfe.Common.PeriodicidadExportacionXml periodicidad, bool habilitada)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.HabilitarDeshabilitarExportacionXmlPlanificada(idEmpresa,tipo,periodicidad,habilitada);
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
/// fechaFrom and fechaTo are passed in that order, and this method does not check that fechaFrom
/// comes before fechaTo.
/// </summary>
public void GenerarExportacionXml(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, BelreVex.Cfe.Common.TipoExportacionXml tipo)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.GenerarExportacionXml(idEmpresa,fechaFrom,fechaTo,tipo);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ExportacionXml> GetExportacionesXmlWithFilterFirst(BelreVex.Cfe.Common.Entities.ExportacionXmlFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetExportacionesXmlWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ExportacionXml> GetExportacionesXmlWithFilterPage(BelreVex.Cfe.Common.Entities.ExportacionXmlFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetExportacionesXmlWithFilterPage(filter,pageSize,pageNumber);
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
/// cargarItems is a required flag forwarded as given, and the ListaPrecios returned is the
/// channel's result unchanged.
/// </summary>
public BelreVex.Cfe.Common.Entities.ListaPrecios GetListaPrecios(int id, bool cargarItems)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPrecios(id,cargarItems);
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
/// porcentaje is a decimal forwarded unchanged and basadaEn is a nullable int; no rounding or range
/// check happens in this method.
/// </summary>
public void ActualizarPrecioListaPrecios(int id, decimal porcentaje, string tipoMoneda, int? basadaEn)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.ActualizarPrecioListaPrecios(id,porcentaje,tipoMoneda,basadaEn);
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
/// Unlike the other Insert methods, this one takes tipoMoneda and porcentaje alongside the entity.
/// </summary>
public int InsertListaPrecios(BelreVex.Cfe.Common.Entities.ListaPrecios entity, string tipoMoneda, decimal porcentaje)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertListaPrecios(entity,tipoMoneda,porcentaje);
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
public void UpdateListaPrecios(BelreVex.Cfe.Common.Entities.ListaPrecios entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateListaPrecios(entity);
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
public void DeleteListaPrecios(BelreVex.Cfe.Common.Entities.ListaPrecios entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteListaPrecios(entity);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPrecios> GetListaPreciosWithFilterFirst(BelreVex.Cfe.Common.Entities.ListaPreciosFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPreciosWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPrecios> GetListaPreciosWithFilterPage(BelreVex.Cfe.Common.Entities.ListaPreciosFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPreciosWithFilterPage(filter,pageSize,pageNumber);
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
/// Reads one item by its own int id; the next method reads one by its list and product ids instead.
/// </summary>
public BelreVex.Cfe.Common.Entities.ListaPreciosItem GetListaPreciosItem(int id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPreciosItem(id);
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
/// Looks up by the pair idListaPrecios and idProducto; the product id is long and the list id is
/// int, matching the return types of InsertProducto and InsertListaPrecios.
/// </summary>
public BelreVex.Cfe.Common.Entities.ListaPreciosItem GetListaPreciosItemByListaPreciosProducto(int idListaPrecios, long idProducto)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPreciosItemByListaPreciosProducto(idListaPrecios,idProducto);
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
public int InsertListaPreciosItem(BelreVex.Cfe.Common.Entities.ListaPreciosItem entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertListaPreciosItem(entity);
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
public void UpdateListaPreciosItem(BelreVex.Cfe.Common.Entities.ListaPreciosItem entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateListaPreciosItem(entity);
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
public void DeleteListaPreciosItem(BelreVex.Cfe.Common.Entities.ListaPreciosItem entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteListaPreciosItem(entity);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPreciosItem> GetListaPreciosItemWithFilterFirst(BelreVex.Cfe.Common.Entities.ListaPreciosItemFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPreciosItemWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ListaPreciosItem> GetListaPreciosItemWithFilterPage(BelreVex.Cfe.Common.Entities.ListaPreciosItemFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetListaPreciosItemWithFilterPage(filter,pageSize,pageNumber);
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
/// Same read template as the other single-entity getters, returning a FamiliaProductos.
/// </summary>
public BelreVex.Cfe.Common.Entities.FamiliaProductos GetFamiliaProductos(int id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetFamiliaProductos(id);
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
public int InsertFamiliaProductos(BelreVex.Cfe.Common.Entities.FamiliaProductos entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertFamiliaProductos(entity);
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
public void UpdateFamiliaProductos(BelreVex.Cfe.Common.Entities.FamiliaProductos entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateFamiliaProductos(entity);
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
/// asignarProductosAlPadre is a required flag, so every caller chooses it explicitly.
/// </summary>
public void DeleteFamiliaProductos(BelreVex.Cfe.Common.Entities.FamiliaProductos entity, bool asignarProductosAlPadre)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteFamiliaProductos(entity,asignarProductosAlPadre);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterFirst(BelreVex.Cfe.Common.Entities.FamiliaProductosFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetFamiliaProductosWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosWithFilterPage(BelreVex.Cfe.Common.Entities.FamiliaProductosFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetFamiliaProductosWithFilterPage(filter,pageSize,pageNumber);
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
/// Returns the full list for idEmpresa in one call, with no paging parameters.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.FamiliaProductos> GetFamiliaProductosPorEmpresa(int idEmpresa)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetFamiliaProductosPorEmpresa(idEmpresa);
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
/// Same read template, keyed by an int id, returning a StockProductoSucursal.
/// </summary>
public BelreVex.Cfe.Common.Entities.StockProductoSucursal GetStockProductoSucursal(int id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetStockProductoSucursal(id);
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
public int InsertStockProductoSucursal(BelreVex.Cfe.Common.Entities.StockProductoSucursal entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertStockProductoSucursal(entity);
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
public void UpdateStockProductoSucursal(BelreVex.Cfe.Common.Entities.StockProductoSucursal entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateStockProductoSucursal(entity);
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
public void DeleteStockProductoSucursal(BelreVex.Cfe.Common.Entities.StockProductoSucursal entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteStockProductoSucursal(entity);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilterFirst(BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter, int pageSize, out int totalRows)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetStockProductoSucursalWithFilterFirst(filter,pageSize, out totalRows);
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
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilterPage(BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter, int pageSize, int pageNumber)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetStockProductoSucursalWithFilterPage(filter,pageSize,pageNumber);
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
/// This third StockProductoSucursal query takes the same filter as the First and Page pair but no
/// pageSize, so the whole result comes back in one list.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.StockProductoSucursal> GetStockProductoSucursalWithFilter(BelreVex.Cfe.Common.Entities.StockProductoSucursalFilter filter)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetStockProductoSucursalWithFilter(filter);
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
/// cantidad is a decimal forwarded unchanged, and this method does not compare idSucursalOrigen
/// with idSucursalDestino.
/// </summary>
public void TransferirStockEntreSucursales(long idProducto, int idSucursalOrigen, int idSucursalDestino, decimal cantidad)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.TransferirStockEntreSucursales(idProducto,idSucursalOrigen,idSucursalDestino,cantidad);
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
/// td is the first parameter here and has no default, while UtilizarSaldoAFavor takes it last with
/// a null default; esAnulacion and marcarComoAceptado default to false.
/// </summary>
public void ControlarStock(ITransactionDescriptor td, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe, int tipoCfe, int idEmpresa, int idSucursal, string serie, int numero, bool esCfne, bool esAnulacion = false, bool marcarComoAceptado = false)
{
	IEntityServices channel = CreateChannel();
	try
	{
		// The ten arguments are forwarded by position, so a change in the channel method's
		// parameter order could pair same-typed neighbours wrongly, such as the int ids or the
		// bool flags, without a compile error.
		channel.ControlarStock(td,cfe,tipoCfe,idEmpresa,idSucursal,serie,numero,esCfne,esAnulacion,marcarComoAceptado);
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
/// Same read template, keyed by an int id, returning a UnidadMedida.
/// </summary>
public BelreVex.Cfe.Common.Entities.UnidadMedida GetUnidadMedida(int id)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.GetUnidadMedida(id);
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
public int InsertUnidadMedida(BelreVex.Cfe.Common.Entities.UnidadMedida entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		return channel.InsertUnidadMedida(entity);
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
public void UpdateUnidadMedida(BelreVex.Cfe.Common.Entities.UnidadMedida entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.UpdateUnidadMedida(entity);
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
public void DeleteUnidadMedida(BelreVex.Cfe.Common.Entities.UnidadMedida entity)
{
	IEntityServices channel = CreateChannel();
	try
	{
		channel.DeleteUnidadMedida(entity);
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
/// idEmpresa defaults to null and is forwarded as null when omitted.
/// </summary>
public System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.UnidadMedida> GetUnidadMedidaPorEmpresa(int? idEmpresa = null)
{
	IEntityServices channel = CreateChannel();
	try
	{
		// The returned list is the channel's own result object, handed back without copying.
		return channel.GetUnidadMedidaPorEmpresa(idEmpresa);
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
	}
}
