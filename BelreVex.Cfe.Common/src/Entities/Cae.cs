/*
 * Wraps one CAE row and hands every read, search, export and change to the entity services. The
 * two XML entry points, Get(string) and Import, go to the XML services from the service factory
 * instead. Static members find or list CAEs by id, by type, series and number, by secondary key,
 * by company, or by filter with paging. Instance members write the object back; Delete and Anular
 * act on Id, which Insert fills for a new object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A DGI numbering authorisation (CAE): the type, series and number span a company may issue,
    /// and its expiry. RangoCae rows hand out parts of it to terminals.
    /// </summary>
    [DataContract]
    public class Cae : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public int? IdSucursal { get; set; }

        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        /// <summary>
        /// NumeroDesde and NumeroHasta bound the number span of the series; EntregadoHasta, which
        /// Import can set, is nullable and may stay empty.
        /// </summary>
        [DataMember]
        public int NumeroDesde { get; set; }

        [DataMember]
        public int NumeroHasta { get; set; }

        [DataMember]
        public int? EntregadoHasta { get; set; }

        [DataMember]
        public long NumeroAutorizacion { get; set; }

        [DataMember]
        public string TipoAutorizacion { get; set; }

        [DataMember]
        public DateTime FechaEmision { get; set; }

        [DataMember]
        public DateTime FechaVencimiento { get; set; }

        [DataMember]
        public DateTime? FechaDeImportacion { get; set; }

        [DataMember]
        public bool CaeEspecial { get; set; }

        [DataMember]
        public int? TipoCaeEspecial { get; set; }

        [DataMember]
        public string CausalCaeEsp { get; set; }

        [DataMember]
        public bool Anulado { get; set; }

        [DataMember]
        public bool TotalmenteUtilizado { get; set; }

        [DataMember]
        public string Xml { get; set; }

        public static Cae Get(int id)
        {
            // Loads by id without the XML and without the extended properties; the three-argument
            // overload gets either one.
            return Get(id, false, false);
        }

        public static Cae Get(int id, bool getXml, bool cargarPropiedadesExtendidas)
        {
            return EntityServices.GetCae(id, getXml, cargarPropiedadesExtendidas);
        }

        /// <summary>
        /// Looks up a company's CAE by CFE type, series and document number instead of by id; the
        /// XML is left out unless getXml is true.
        /// </summary>
        public static Cae Get(int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getXml = false)
        {
            return EntityServices.GetCaeParaTipoSerieNumero(idEmpresa, tipoCfe, serie, numero, getXml);
        }

        /// <summary>
        /// The company, type, emission date and authorisation number together form a second key for
        /// one CAE; here getXml has no default.
        /// </summary>
        public static Cae Get(int idEmpresa, CfeTypes tipoCfe, DateTime fechaEmision, long numeroAutorizacion, bool getXml)
        {
            return EntityServices.GetCaeBySecondaryKey(idEmpresa, tipoCfe, fechaEmision, numeroAutorizacion, getXml);
        }

        public static List<Cae> GetCaesDeEmpresa(int idEmpresa)
        {
            return EntityServices.GetCaesDeEmpresa(idEmpresa);
        }

        /// <summary>
        /// The first page of a filtered search also reports the total row count through totalRows;
        /// later pages come from GetWithFilterPage with the same filter and page size.
        /// </summary>
        public static List<Cae> GetWithFilterFirst(CaesFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCaesWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<Cae> GetWithFilterPage(CaesFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCaesWithFilterPage(filter, pageSize, pageNumber);
        }

        public static ResultadoExportacion ExportarExcel(CaeColumnasReporte columnas, CaesFilter filter)
        {
            return EntityServices.ExportarCaesExcel(columnas, filter);
        }

        public static ResultadoExportacion ExportarRangosNoInformadosExcel(int idCae)
        {
            return EntityServices.ExportarRangosCaeNoInformadosExcel(idCae);
        }

        public static LinkedList<SubRangoCae> ObtenerRangosNoInformados(int idCae)
        {
            return EntityServices.ObtenerRangosCaeNoInformados(idCae);
        }

        public static void ModificarSucursal(int id, int? idSucursal)
        {
            EntityServices.ModificarSucursalCae(id, idSucursal);
        }

        /// <summary>
        /// Builds a Cae from DGI CAE XML through the XML services; Import below takes the same XML
        /// plus the branch and delivered-up-to values.
        /// </summary>
        public static Cae Get(string xml)
        {
            return ServicesFactoryProvider.GetInstance().GetXmlServices().GetCaeFromXml(xml);
        }

        /// <summary>
        /// Reads the DGI CAE XML and stores it, through the XML services.
        /// </summary>
        public static Cae Import(string xml, int? idSucursal, int? entregadoHasta)
        {
            return ServicesFactoryProvider.GetInstance().GetXmlServices().ImportCae(xml, idSucursal, entregadoHasta);
        }

        public void Insert()
        {
            // The service returns the new row's id, and that value replaces Id here.
            this.Id = EntityServices.InsertCae(this);
        }

        public bool Update()
        {
            return EntityServices.UpdateCae(this, false);
        }

        public void Delete()
        {
            EntityServices.DeleteCae(this.Id);
        }

        public void Anular()
        {
            EntityServices.AnularCae(this.Id);
            // Anulado is set only after the service call returns, so if the call throws, the
            // object still shows the CAE as not annulled.
            this.Anulado = true;
        }
    }
}
