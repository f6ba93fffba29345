/*
 * Holds one order record: company, order number, dates, type, amount, currency, state, addendum,
 * XML, error text and linked ids. It exposes static lookups, paging and an Update method, each of
 * which passes straight to EntityServices. MetaOrdenMercadoLibreFilter carries the company, state
 * and date bounds that the paging calls send along.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities.MercadoLibre
{
    [DataContract]
    public class MetaOrdenMercadoLibre : EntityBase
    {
        #region Constructores
        public MetaOrdenMercadoLibre() : base() { }
        #endregion

        #region Properties
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string NumeroOrden { get; set; }

        [DataMember]
        public DateTime FechaComprobante { get; set; }

        [DataMember]
        public DateTime FechaUltimaConsulta { get; set; }

        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        [DataMember]
        public decimal? Monto { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public EstadoMetaOrdenMercadoLibre Estado { get; set; }

        [DataMember]
        public string Adenda { get; set; }

        [DataMember]
        public string Xml { get; set; }

        [DataMember]
        public string MensajeError { get; set; }

        [DataMember]
        public long? IdCfeEmitido { get; set; }

        [DataMember]
        public int? IdCaja { get; set; }

        /// <summary>
        /// CodTerminal and CodComercio have no DataMember attribute, so data contract serialization
        /// leaves them out while every other property is included.
        /// </summary>
        public string CodTerminal { get; set; }

        public string CodComercio { get; set; }

        #endregion

        #region Metodos

        /// <summary>
        /// Returns a result list and, through totalRows, a total row count. GetWithFilterPage takes
        /// the same filter and page size together with an explicit page number.
        /// </summary>
        public static List<MetaOrdenMercadoLibre> GetWithFilterFirst(MetaOrdenMercadoLibreFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetMetaOrdenMercadoLibreWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<MetaOrdenMercadoLibre> GetWithFilterPage(MetaOrdenMercadoLibreFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetMetaOrdenMercadoLibreWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// getXml is passed to the service unchanged, the same as in GetById.
        /// </summary>
        public static MetaOrdenMercadoLibre GetByNumeroOrden(string numeroOrden, bool getXml)
        {
            return EntityServices.GetMetaOrdenMercadoLibreByNumeroOrden(numeroOrden, getXml);
        }

        public static MetaOrdenMercadoLibre GetById(int idOrden, bool getXml)
        {
            return EntityServices.GetMetaOrdenMercadoLibreById(idOrden, getXml);
        }

        /// <summary>
        /// Passes this whole instance, with any properties changed on it, to the service's update
        /// call.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateMetaOrdenMercadoLibre(this);
        }

        /// <summary>
        /// id defaults to null, so callers may pass only the state. Both values go to the service
        /// as given.
        /// </summary>
        public static MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreValidadaParaEmitir(EstadoMetaOrdenMercadoLibre estado, int? id = null)
        {
            return EntityServices.GetMetaOrdenMercadoLibreValidadaParaEmitir(estado, id);
        }
        #endregion
    }

    public class MetaOrdenMercadoLibreFilter
    {
        #region Propiedades

        /// <summary>
        /// Estado and both dates are nullable, while IdEmpresa is a plain int that stays 0 when not
        /// set.
        /// </summary>
        public int IdEmpresa { get; set; }

        public EstadoMetaOrdenMercadoLibre? Estado { get; set; }

        public DateTime? FechaDesde { get; set; }

        public DateTime? FechaHasta { get; set; }
        #endregion
    }
}
