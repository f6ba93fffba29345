/*
 * Carries one reserved CAE number span and sends every lookup, page, export, assignment, change
 * and delete through EntityServices, so the entity itself holds only data. Paging takes two kinds
 * of call: GetWithFilterFirst returns the first page together with the total row count, then
 * GetWithFilterPage fetches later pages with the same filter and page size. GetCantidadAReservar
 * is the only method that computes locally, reading the span size by reflection from the terminal
 * first and then from the company.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A span of numbers of a CAE reserved for a company, branch or terminal; UsadoHasta is the
    /// last number issued from it.
    /// </summary>
    [DataContract]
    public class RangoCae : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdCae { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public int? IdSucursal { get; set; }

        [DataMember]
        public int? IdCaja { get; set; }

        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        [DataMember]
        public int NumeroDesde { get; set; }

        [DataMember]
        public int NumeroHasta { get; set; }

        [DataMember]
        public int? UsadoHasta { get; set; }

        [DataMember]
        public DateTime FechaSolicitud { get; set; }

        [DataMember]
        public bool Anulado { get; set; }

        [DataMember]
        public bool TotalmenteUtilizado { get; set; }

        [DataMember]
        public bool EsParaEmisionBelreVex { get; set; }

        [DataMember]
        public bool HaySaltosDeNumeracion { get; set; }

        [DataMember]
        public string Comentarios { get; set; }

        /// <summary>
        /// cargarAsignadoA defaults to false, so a plain Get(id) passes false to the service.
        /// </summary>
        public static RangoCae Get(int id, bool cargarAsignadoA = false)
        {
            return EntityServices.GetRangoCae(id, cargarAsignadoA);
        }

        public static RangoCae GetParaNumeroYSerie(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, string serie, int numero)
        {
            return EntityServices.GetRangoCaeParaNumeroYSerie(tipoCfe, idEmpresa, idSucursal, idCaja, serie, numero);
        }

        public static RangoCae GetPrev(CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, int idRangoCae)
        {
            return EntityServices.GetPrevRangoCae(tipoCfe, idEmpresa, idSucursal, idCaja, idRangoCae);
        }

        public static List<RangoCae> GetWithFilterFirst(RangosCaeFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetRangosCaeWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<RangoCae> GetWithFilterPage(RangosCaeFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetRangosCaeWithFilterPage(filter, pageSize, pageNumber);
        }

        public static ResultadoExportacion ExportarExcel(RangoCaeColumnasReporte columnas, RangosCaeFilter filter)
        {
            return EntityServices.ExportarRangosCaeExcel(columnas, filter);
        }

        /// <summary>
        /// Forwards every argument unchanged; agregarABitacora is true unless the caller passes
        /// false.
        /// </summary>
        public static RangoCae AssignRangoCae(Empresa empresa, Sucursal sucursal, Caja caja, CfeTypes tipoCfe, DateTime fechaSolicitud, int? idRequerimiento, int cantidadAReservar, bool esParaEmisionBelreVex, bool agregarABitacora = true)
        {
            return EntityServices.AssignRangoCae(empresa, sucursal, caja, tipoCfe, fechaSolicitud, idRequerimiento, cantidadAReservar, esParaEmisionBelreVex, agregarABitacora);
        }

        /// <summary>
        /// Size of the span to reserve for a CFE type: the terminal's RangoCaeNNN when it has one
        /// above zero, else the company's RangoCaeNNN (NNN is the CFE type code).
        /// </summary>
        public static int GetCantidadAReservar(CfeTypes tipoCfe, Empresa empresa, Sucursal sucursal, Caja caja)
        {
            // Builds the property name from the enum's numeric code with the invariant culture, so
            // the digits do not depend on the thread's culture; a type whose code is 101 looks for
            // a property named RangoCae101.
            string nombre = "RangoCae" + ((int)tipoCfe).ToString(System.Globalization.CultureInfo.InvariantCulture);
            // A null caja, a Caja with no such property, or a property value that is not a boxed
            // int all give null here and fall through to the company.
            var deCaja = caja == null ? null : typeof(Caja).GetProperty(nombre)?.GetValue(caja) as int?;
            // A terminal value of zero or less counts as not set, so 0 on the Caja defers to the
            // company's value.
            if (deCaja.HasValue && deCaja.Value > 0)
                return deCaja.Value;
            // With no company, or no matching property on Empresa, the method returns 0.
            var deEmpresa = empresa == null ? null : typeof(Empresa).GetProperty(nombre)?.GetValue(empresa);
            return deEmpresa == null ? 0 : (int)deEmpresa;
        }

        public static void Delete(int id)
        {
            EntityServices.DeleteRangoCae(id);
        }

        public static bool ModificarTipoEmision(int id, bool esParaEmisionBelreVex, string comentarios)
        {
            return EntityServices.ModificarTipoEmisionRangoCae(id, esParaEmisionBelreVex, comentarios);
        }

        public void Insert()
        {
            // Keeps the key the service returns, so the same instance can be updated or deleted by
            // Id right after inserting.
            this.Id = EntityServices.InsertRangoCae(this);
        }

        public bool Update()
        {
            // Returns the service's boolean result unchanged.
            return EntityServices.UpdateRangoCae(this);
        }
    }
}
