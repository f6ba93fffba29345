/*
 * Holds a recurring-invoicing template as a data-contract entity: company, cash register, branch,
 * CFE type, payment form, currency, detail lines, global discounts or surcharges, dates and
 * free-text data. Storage and lookup go through EntityServices. Insert copies the id returned by
 * the service into Id, while Update and Delete pass the whole instance. The static lookups return
 * either one full template by id or summary rows for a company.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    /// <summary>
    /// Only properties marked DataMember are written or read by the data-contract serializer.
    /// </summary>
    [DataContract]
    public class FacturacionRecurrentePlantilla : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public int IdCaja { get; set; }

        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        [DataMember]
        public FormaPago FormaPago { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public string InfoAdicionalDoc { get; set; }

        [DataMember]
        public string CompraId { get; set; }

        [DataMember]
        public string LugarDestEnt { get; set; }

        [DataMember]
        public bool SecProf { get; set; }

        [DataMember]
        public bool MntBruto { get; set; }

        [DataMember]
        public int? IdListaPrecios { get; set; }

        [DataMember]
        public int? IdAdendaPredefinida { get; set; }

        [DataMember]
        public string Adenda { get; set; }

        /// <summary>
        /// A null list and an empty list are both possible here, since nothing in this class
        /// creates the list.
        /// </summary>
        [DataMember]
        public List<LineaDetallePlantilla> Detalle { get; set; }

        [DataMember]
        public bool RedondeoAutomatico { get; set; }

        [DataMember]
        public bool TieneExportacionServicios { get; set; }

        [DataMember]
        public List<DscRcgGlobalPlantilla> DscRcgGlobal { get; set; }

        [DataMember]
        public FechaFacturacionRecurrente FechaComprobante { get; set; }

        /// <summary>
        /// PeriodoDesde and PeriodoHasta are optional, unlike FechaComprobante, so callers must
        /// handle a missing value.
        /// </summary>
        [DataMember]
        public FechaFacturacionRecurrente? PeriodoDesde { get; set; }

        [DataMember]
        public FechaFacturacionRecurrente? PeriodoHasta { get; set; }

        [DataMember]
        public int? FechaVencimiento { get; set; }

        [DataMember]
        public string Variables { get; set; }

        [DataMember]
        public int IdSucursal { get; set; }

        /// <summary>
        /// A new instance keeps Id at its default of 0 until this call replaces it with the value
        /// returned by the service.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertFacturacionRecurrentePlantilla(this);
        }

        /// <summary>
        /// Sends the current state of the instance, including Id, so Id should already hold the
        /// stored template's id.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateFacturacionRecurrentePlantilla(this);
        }

        /// <summary>
        /// Returns the lighter FacturacionRecurrentePlantillaResumida rows, not full templates with
        /// their detail lines.
        /// </summary>
        public static List<FacturacionRecurrentePlantillaResumida> GetByIdEmpresa(int idEmpresa)
        {
            return EntityServices.GetFacturacionRecurrentePlantillaByIdEmpresa(idEmpresa);
        }

        public static FacturacionRecurrentePlantilla Get(int id)
        {
            return EntityServices.GetFacturacionRecurrentePlantilla(id);
        }

        /// <summary>
        /// Passes the instance itself, not only its id, to the service.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteFacturacionRecurrentePlantilla(this);
        }
    }
}
