using System;
using System.Collections.Generic;
using System.Linq;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Usuario = BelreVex.Cfe.Common.Entities.Usuario;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using System.ServiceModel;
using Cylarix.UcfeConciliacion;
using System.ServiceModel.Dispatcher;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        public CfeEmitido GetCfeEmitidoVersionado(long id, bool getAdenda, bool getXml)
        {
            ITransactionDescriptor tran = dalServices.GetTransactionDescriptor(false);
            try
            {
                // getAdenda and getXml are passed through unchanged; this method adds no defaults
                // of its own.
                return dalServices.GetCfeEmitidoVersionado(tran, id, getAdenda, getXml);
            }
            finally
            {
                // The descriptor is disposed even when the read throws. The null-conditional keeps
                // a null descriptor from raising a second exception that would hide the first.
                tran?.Dispose();
            }

        }

        public List<VersionCFC> GetVersionesCFC(int idEmpresa, long idCfeEmitido)
        {
            ITransactionDescriptor tran = dalServices.GetTransactionDescriptor(false);
            try
            {
                return dalServices.GetVersionesCFC(tran, idEmpresa, idCfeEmitido);
            }
            finally
            {
                tran?.Dispose();
            }

        }
        private int? GetIdEmpresaOfUser(Usuario user)
        {
            // A user with no RUT gets null, not an error. A RUT that matches no company is treated
            // as inconsistent data and raises BugException instead of returning null.
            if (String.IsNullOrEmpty(user.RutEmpresa)) return null;
            var emp = Empresa.Get(user.RutEmpresa);
            if (emp == null) throw new BugException(String.Format("No se encontró la empresa con RUT '{0}'", user.RutEmpresa));
            return emp.Id;
        }

        /// <summary>
        /// The First method returns the first page plus the total row count through totalRows. The
        /// matching Page method returns no count and must get the same filter and page size for its
        /// pages to line up with this one.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberFirst(CfeEmitidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            string login = null;
            var usu = GetSessionUser();
            // Only a session user holding CONSULTAR_CFE_RUT_PROPIO sends a login to the data
            // layer, which is how results are limited to that user's own documents. With no
            // session user, or without that permission, login stays null. Every First and Page
            // method below repeats this check, so a change to the rule has to be made in each of
            // them.
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            // The using block disposes the descriptor whether the query returns or throws.
            // totalRows is assigned only by the data layer call.
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByNumberFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, login);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberPage(CfeEmitidoFilterByNumber filter, int pageSize, int pageNumber)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                // Unlike the First call, the argument before login is fixed to true here, so
                // callers of the Page method cannot change it.
                return dalServices.GetCfeEmitidoWithFilterByNumberPage(td, filter, pageSize, pageNumber, true, login);
            }
        }

        /// <summary>
        /// This variant takes no datosAdicionales or configuracionDetalle; login is the only extra
        /// value it forwards.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaeFirst(CfeEmitidoFilterByNumberParaCae filter, int pageSize, out int totalRows)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByNumberParaCaeFirst(td, filter, pageSize, out totalRows, login);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaePage(CfeEmitidoFilterByNumberParaCae filter, int pageSize, int pageNumber)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByNumberParaCaePage(td, filter, pageSize, pageNumber, login);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByMandanteFirst(CfeEmitidoFilterByMandante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByMandanteFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, login);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByMandantePage(CfeEmitidoFilterByMandante filter, int pageSize, int pageNumber)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByMandantePage(td, filter, pageSize, pageNumber, true, login);
            }
        }

        //Modalidad de Venta

        /// <summary>
        /// Retorna la primera página de los comprobantes por Modalidad De Venta del comprobante, Si la lista retornada tiene el mismo tamaño de la página indica que hay mas datos.
        /// </summary>
        /// <param name="pageSize">Tamaño máximo de cada página, por tanto, tamaño máximo de la lista retornada</param>
        /// <param name="totalRows">Total de filas de la consulta.</param>  
        /// <param name="datosAdicionales">Permite indica si quiere que se retorne la lista de comprobantes con todos sus datos adicionales (True) o no (False).</param>  
        /// <param name="configuracionDetalle">Permite indicar para cada dato adicional del comprobante si se quiere que se retorne los datos adicionales. En caso de pasar esta opción para definir el detalles de los items a retornar no es necesario pasar el dato adicional y en dicho caso el valor pasado en este parámetro no tendrá efecto</param>  
        /// <returns>Lista de comprobantes con el tamaño máximo de {pageSize}.</returns>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaFirst(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByModalidadDeVentaFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, login);
            }
        }

        /// <summary>
        /// Retorna una página de los comprobantes por Modalidad de Venta del comprobante, 
        /// Es necesario ejecutar GetCfeEmitidoWithFilterByModalidadDeVentaFirst con el mismo filtro.
        /// </summary>
        /// <param name="pageSize">Tamaño máximo de cada página, por tanto, tamaño máximo de la lista retornada</param>
        /// <param name="pageNumber">Número de página a obtener.</param>
        /// <returns>Lista de comprobantes con el tamaño máximo de {pageSize}.</returns>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaPage(CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, int pageNumber)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByModalidadDeVentaPage(td, filter, pageSize, pageNumber, true, login);
            }
        }


        /// <summary>
        /// datosAdicionales has no default here, unlike the number, principal, sale mode and
        /// receiver variants, so every caller must pass it.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterBySignDateFirst(CfeEmitidoFilterBySignDate filter, int pageSize, out int totalRows, bool datosAdicionales, bool[] configuracionDetalle = null)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterBySignDateFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, login);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterBySignDatePage(CfeEmitidoFilterBySignDate filter, int pageSize, int pageNumber)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterBySignDatePage(td, filter, pageSize, pageNumber, true, login);
            }
        }

        /// <summary>
        /// Retorna la primera página de los comprobantes de un sobre emitido, 
        /// Si la lista retornada tiene el mismo tamaño de la página indica que hay mas datos.
        /// </summary>
        /// <param name="pageSize">Tamaño máximo de cada página, por tanto, tamaño máximo de la lista retornada</param>
        /// <param name="totalRows">Total de filas de la consulta.</param>  
        /// <returns>Lista de comprobantes con el tamaño máximo de {pageSize}.</returns>
        public List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoFirst(long idSobreEmitido, int pageSize, out int totalRows)
        {
            // No session user is read here. The query gets only the envelope id and the paging
            // values.
            using (var tran = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(tran, idSobreEmitido, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Retorna una página de los comprobantes de un sobre emitido, 
        /// Es necesario ejecutar GetCfeEmitidoByIdSobreEmitidoFirst con el mismo sobre.
        /// </summary>
        /// <param name="pageSize">Tamaño máximo de cada página, por tanto, tamaño máximo de la lista retornada</param>
        /// <param name="pageNumber">Número de página a obtener.</param>
        /// <returns>Lista de comprobantes con el tamaño máximo de {pageSize}.</returns>
        public List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoPage(long idSobreEmitido, int pageSize, int pageNumber)
        {
            using (var tran = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoByIdSobreEmitidoPage(tran, idSobreEmitido, pageSize, pageNumber);
            }
        }

        /// <summary>
        /// As in the signing-date variant, datosAdicionales has no default and must be passed.
        /// </summary>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByUuidFirst(CfeEmitidoFilterByUuid filter, int pageSize, out int totalRows, bool datosAdicionales, bool[] configuracionDetalle = null)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByUuidFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, login);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByUuidPage(CfeEmitidoFilterByUuid filter, int pageSize, int pageUuid)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                // pageUuid goes in the same position as pageNumber in the other Page methods.
                return dalServices.GetCfeEmitidoWithFilterByUuidPage(td, filter, pageSize, pageUuid, true, login);
            }
        }

        /// <summary>
        /// Retorna la primera página de los comprobantes por datos del receptor del comprobante, Si la lista retornada tiene el mismo tamaño de la página indica que hay mas datos.
        /// </summary>
        /// <param name="pageSize">Tamaño máximo de cada página, por tanto, tamaño máximo de la lista retornada</param>
        /// <param name="totalRows">Total de filas de la consulta.</param>  
        /// <param name="datosAdicionales">Permite indica si quiere que se retorne la lista de comprobantes con todos sus datos adicionales (True) o no (False).</param>  
        /// <param name="configuracionDetalle">Permite indicar para cada dato adicional del comprobante si se quiere que se retorne los datos adicionales. En caso de pasar esta opción para definir el detalles de los items a retornar no es necesario pasar el dato adicional y en dicho caso el valor pasado en este parámetro no tendrá efecto</param>  
        /// <returns>Lista de comprobantes con el tamaño máximo de {pageSize}.</returns>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorFirst(CfeEmitidoFilterByReceptor filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByReceptorFirst(td, filter, pageSize, out totalRows, datosAdicionales, configuracionDetalle, login);
            }
        }

        /// <summary>
        /// Retorna una página de los comprobantes por datos del receptor del comprobante, 
        /// Es necesario ejecutar GetCfeEmitidoWithFilterByReceptorFirst con el mismo filtro.
        /// </summary>
        /// <param name="pageSize">Tamaño máximo de cada página, por tanto, tamaño máximo de la lista retornada</param>
        /// <param name="pageNumber">Número de página a obtener.</param>
        /// <returns>Lista de comprobantes con el tamaño máximo de {pageSize}.</returns>
        public List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorPage(CfeEmitidoFilterByReceptor filter, int pageSize, int pageNumber)
        {
            string login = null;
            var usu = GetSessionUser();
            if (usu != null && usu.Permisos.Contains(Features.CONSULTAR_CFE_RUT_PROPIO))
                login = usu?.Login;
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCfeEmitidoWithFilterByReceptorPage(td, filter, pageSize, pageNumber, true, login);
            }
        }


        /// <summary>
        /// Obtiene última actividad de CFE emitidos.
        /// </summary>
        public List<CfeEmitido> GetUltimaActividadCfeEmitidos(int idEmpresa, List<CfeTypes> tiposComprobante, int? tipoDocumento, string documento, int pageSize, int pageNumber)
        {
            List<CfeEmitido> result;

            // The company id comes from the caller and no session login is read. The descriptor is
            // disposed before the list is returned.
            using (var tran = dalServices.GetTransactionDescriptor(false))
            {
                result = dalServices.GetCfeEmitidoWithFilterByUltimaActividad(tran, idEmpresa, tiposComprobante, tipoDocumento, documento, pageSize, pageNumber, true);
            }
            return result;
        }

        /// <summary>
        /// Fills, in place, only the fields that are null; values already present are kept. It
        /// reads no session state, only Empresa and ParametrosManager.
        /// </summary>
        private static void FillDefaults(CfeEmitidoAnuladoResumido item)
        {
            // A receipt with no signing date takes its receipt date as the signing date.
            if (!item.FechaFirma.HasValue)
                item.FechaFirma = item.FechaComprobante;
            if(!item.CodigoCasaDgi.HasValue)
            {
                // The issuer is looked up only when CodigoCasaDgi is missing. If it is not found,
                // the ApplicationException leaves the item with FechaFirma already filled above
                // but the later fields untouched.
                var emisor = Empresa.Get(item.IdEmpresa);
                if (emisor == null) throw new ApplicationException("No se encontró el emisor del CFE");
                item.CodigoCasaDgi = emisor.CodigoCasaDgiPorDefecto;
            }
            // The parameters are read only when at least one IVA rate is missing. Each rate is
            // filled on its own: a receipt with IvaTasaMinima set and IvaTasaBasica null keeps its
            // minimum rate and takes only the basic rate from the parameters.
            if (!item.IvaTasaMinima.HasValue || !item.IvaTasaBasica.HasValue)
            {
                var param = ParametrosManager.GetInstance().GetParametros();
                if (!item.IvaTasaMinima.HasValue)
                    item.IvaTasaMinima = param.IvaTasaMinima;
                if (!item.IvaTasaBasica.HasValue)
                    item.IvaTasaBasica = param.IvaTasaBasica;
            }
            // Serie is always upper-cased, even when every other field was already set, and a null
            // Serie throws here. ToUpper follows the current thread culture, so the result can
            // vary with the server's culture settings.
            item.Serie = item.Serie.ToUpper();
        }

    }
}
