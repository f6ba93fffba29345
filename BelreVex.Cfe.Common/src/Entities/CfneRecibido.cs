/*
 * A received Cfne record whose static and instance methods pass straight through to EntityServices
 * for lookup, insert, update, delete, cancellation, paged filtered queries, Excel export and
 * pending-payment listing. Equality and hashing use Id only, and Insert stores the key returned by
 * the service. Paged queries come in pairs: a First call returns the first page plus the total row
 * count, and a Page call fetches a given page number with the same filter type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfneRecibido : CfeBase
    {
        /// <summary>
        /// Documento del sujeto pasivo.
        /// </summary>
        [DataMember]
        public string DocEmisor { get; set; }
        /// <summary>
        /// Razón social del sujeto pasivo.
        /// </summary>
        [DataMember]
        public string RazonSocial { get; set; }
        /// <summary>
        /// Texto plano de la adenda
        /// </summary>
        [DataMember]
        public string Adenda { get; set; }
        /// <summary>
        /// Fecha y hora de alta del cfne
        /// </summary>
        [DataMember]
        public DateTime? FechaAlta { get; set; }
        /// <summary>
        /// Estado del cfne
        /// </summary>
        [DataMember]
        public EstadoCfneRecibido? Estado { get; set; }
        /// <summary>
        /// Guarda la cuenta de mail a la cual se le envió la notificación la primera vez.
        /// </summary>
        [DataMember]
        public string Mail { get; set; }
        [DataMember]
        public long? IdEmisor { get; set; }
        [DataMember]
        public int? TipoDocEmisor { get; set; }

        /// <summary>
        /// Instances with equal Id are equal whatever their other fields hold.
        /// </summary>
        public bool Equals(CfneRecibido other)
        {
            if (other == null) return false;
            else if (ReferenceEquals(this, other)) return true;
            else return other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// The as-cast turns null or any other type into null, and the typed Equals returns false
        /// for that.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as CfneRecibido);
        }

        /// <summary>
        /// getXml defaults to false and is passed through unchanged to EntityServices.
        /// </summary>
        public static CfneRecibido Get(long id, bool getXml = false)
        {
            return EntityServices.GetCfneRecibido(id, getXml);
        }

        /// <summary>
        /// Overwrites Id with the value EntityServices returns, so the instance's identity after
        /// the call is that returned key.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertCfneRecibido(this);
        }

        public void Update()
        {
            EntityServices.UpdateCfneRecibido(this);
        }
        
        public void Delete()
        {
            EntityServices.DeleteCfneRecibido(this);
        }
        
        /// <summary>
        /// totalRows comes back through the out parameter so callers can size paging; for example,
        /// 45 rows with pageSize 20 gives 3 pages.
        /// </summary>
        public static List<CfneRecibido> GetWithFilterByFechaComprobanteFirst(CfneRecibidoFilterByFechaComprobante filtro, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfneRecibidoWithFilterByFechaComprobanteFirst(filtro, pageSize, out totalRows);
        }
        
        public static List<CfneRecibido> GetWithFilterByFechaComprobantePage(CfneRecibidoFilterByFechaComprobante filtro, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfneRecibidoWithFilterByFechaComprobantePage(filtro, pageSize, pageNumber);
        }
        
        /// <summary>
        /// The same First/Page pairing as the FechaComprobante methods, but with a
        /// CfneRecibidoFilterByNumber filter.
        /// </summary>
        public static List<CfneRecibido> GetWithFilterByNumberFirst(CfneRecibidoFilterByNumber filtro, int pageSize, out int totalRows)
        {
            return EntityServices.GetCfneRecibidoWithFilterByNumberFirst(filtro, pageSize, out totalRows);
        }
        
        public static List<CfneRecibido> GetWithFilterByNumberPage(CfneRecibidoFilterByNumber filtro, int pageSize, int pageNumber)
        {
            return EntityServices.GetCfneRecibidoWithFilterByNumberPage(filtro, pageSize, pageNumber);
        }

        /// <summary>
        /// Looks a record up by serie, numero and docEmisor within idEmpresa; both flags default to
        /// false and are forwarded as given.
        /// </summary>
        public static CfneRecibido GetByEmpresaSerieYNumero(string serie, string numero, string docEmisor, int idEmpresa, bool getXml = false, bool cargarPropiedadesExtendidas = false)
        {
            return EntityServices.GetCfneRecibidoByEmpresaSerieYNumero(serie, numero, docEmisor, idEmpresa, getXml, cargarPropiedadesExtendidas);
        }
        
        /// <summary>
        /// Static and keyed by id, so a CfneRecibido instance already in memory does not have its
        /// Estado changed by this call.
        /// </summary>
        public static void Anular(long id)
        {
            EntityServices.AnularCfneRecibido(id);
        }

        public static ResultadoExportacion ExportarExcel(CfneRecibidosColumnasReporte columnas, CfneRecibidoFilter filter)
        {
            return EntityServices.ExportarCfneRecibidoExcel(columnas, filter);
        }

        /// <summary>
        /// idProveedor is nullable and is forwarded as is, together with fecha and moneda.
        /// </summary>
        public static List<CfneRecibido> GetCfneRecibidosPendientesDePago(long? idProveedor, DateTime fecha, string moneda)
        {
            return EntityServices.GetCfneRecibidosPendientesDePago(idProveedor, fecha, moneda);
        }
    }
}
