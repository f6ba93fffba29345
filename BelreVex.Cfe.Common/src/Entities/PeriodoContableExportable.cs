/*
 * Represents an exportable period record for a company, which can be flagged for alerting, marked
 * as exported or marked as invalidated. Every method only forwards its arguments to EntityServices
 * and returns the result, so querying, persistence and export all happen there. Paging takes two
 * calls: GetWithFilterFirst returns the first page and the total row count, and GetWithFilterPage
 * fetches a given page without a count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class PeriodoContableExportable : EntityBase
    {
        public PeriodoContableExportable()
        {
        }

        #region Properties 

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public DateTime Fecha { get; set; }

        [DataMember]
        public DateTime? FechaExportacion { get; set; }

        [DataMember]
        public bool Alertar { get; set; }

        [DataMember]
        public bool Invalidado { get; set; }

        /// <summary>
        /// This is nullable, so a record can carry no invalidation reason. Nothing here ties it to
        /// Invalidado, so whoever sets the two must keep them consistent.
        /// </summary>
        [DataMember]
        public InvalidacionPeriodoContable? InvalidadoPor { get; set; }

        [DataMember]
        public string MensajeInvalidacion { get; set; }

        #endregion



        public static List<PeriodoContableExportable> GetWithFilterFirst(PeriodoContableExportableFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetPeriodosWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<PeriodoContableExportable> GetWithFilterPage(PeriodoContableExportableFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetPeriodosWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Insert and Update pass the whole instance, so every property set on it, including Id,
        /// goes to EntityServices.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertPeriodo(this);
        }

        public void Update()
        {
            EntityServices.UpdatePeriodo(this);
        }

        public static ResultadoExportacion ExportarDeltaCfeEmitidos(int id, CfeEmitidosColumnasReporte columnas)
        {
            return EntityServices.ExportarDeltaCfeEmitidosPeriodoContable(id, columnas);
        }

        public static ResultadoExportacion ExportarDeltaRecibos(int id, bool anulados)
        {
            return EntityServices.ExportarDeltaRecibosPeriodoContable(id, anulados);
        }

        /// <summary>
        /// MarcarParaAlertar and MarcarComoExportado work by id without loading an instance, so an
        /// object already in memory keeps its old Alertar or FechaExportacion values.
        /// </summary>
        public static void MarcarParaAlertar(int id, bool alertar)
        {
            EntityServices.MarcarPeriodoContableParaAlertar(id, alertar);
        }

        public static void MarcarComoExportado(int id, DateTime fechaExportacion)
        {
            EntityServices.MarcarPeriodoContableComoExportado(id, fechaExportacion);
        }
    }
}
