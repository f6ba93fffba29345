/*
 * Data contract for one XML export of a company over a date range, with its type, state and
 * download details, plus static entry points. Every static method forwards its arguments unchanged
 * to the shared EntityBase.EntityServices and returns whatever that returns, so the data access
 * itself lives there.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class ExportacionXml : EntityBase
    {
        #region Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public DateTime FechaFrom { get; set; }

        [DataMember]
        public DateTime FechaTo { get; set; }

        [DataMember]
        public DateTime FechaExportacion { get; set; }

        [DataMember]
        public TipoExportacionXml Tipo { get; set; }

        [DataMember]
        public string Informacion { get; set; }

        [DataMember]
        public string LinkDescarga { get; set; }

        [DataMember]
        public EstadoExportacionXml Estado { get; set; }

        [DataMember]
        public string NombreArchivo { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// The optional id defaults to null, and either null or the given id is passed through as
        /// is.
        /// </summary>
        public static ExportacionXml GetExportacionAGenerar(int? id = null)
        {
            return EntityBase.EntityServices.GetExportacionAGenerar(id);
        }

        public static void SetupIfNecesary(int idEmpresa, DateTime fecha)
        {
            EntityBase.EntityServices.SetupExportacionXmlIfNecesary(idEmpresa, fecha);
        }

        public static void Generar(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, TipoExportacionXml tipo)
        {
            EntityBase.EntityServices.GenerarExportacionXml(idEmpresa, fechaFrom, fechaTo, tipo);
        }

        /// <summary>
        /// GetWithFilterFirst also fills totalRows from the service. GetWithFilterPage takes a
        /// pageNumber instead and gives no count, so a caller pages using the total from the first
        /// call.
        /// </summary>
        public static List<ExportacionXml> GetWithFilterFirst(ExportacionXmlFilter filter, int pageSize, out int totalRows)
        {
            return EntityBase.EntityServices.GetExportacionesXmlWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<ExportacionXml> GetWithFilterPage(ExportacionXmlFilter filter, int pageSize, int pageNumber)
        {
            return EntityBase.EntityServices.GetExportacionesXmlWithFilterPage(filter, pageSize, pageNumber);
        }

        #endregion
    }
}
