/*
 * Carries a record between layers: amount and currency, the customer's document and name,
 * payment-method and reference lists, collector data, cancellation and correction links, and
 * fields for its first reference. Equality and hashing use Id only. Persistence and queries all go
 * through EntityServices, and Insert writes back the Id that EntityServices returns. The date and
 * number searches each use a First-then-Page pattern, in which the First call also returns the
 * total row count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web.Security;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class Recibo : EntityBase
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public long IdCliente { get; set; }
        [DataMember]
        public long Numero { get; set; }
        [DataMember]
        public string Descripcion { get; set; }
        [DataMember]
        public string Moneda { get; set; }
        [DataMember]
        public decimal Monto { get; set; }
        [DataMember]
        public DateTime Fecha { get; set; }
        [DataMember]
        public bool? Anulado { get; set; }
        [DataMember]
        public List<MedioPagoRecibo> MediosPago { get; set; }
        [DataMember]
        public int TipoDocumentoCliente { get; set; }
        [DataMember]
        public string DocumentoCliente { get; set; }
        [DataMember]
        public string RazonSocialCliente { get; set; }
        [DataMember]
        public List<MovimientoPorComprobante> Referencias { get; set; }
        [DataMember]
        public int? IdCobrador { get; set; }
        [DataMember]
        public DateTime FechaAlta { get; set; }
        [DataMember]
        public DateTime? FechaAnulacion { get; set; }
        [DataMember]
        public long? IdCfeCobranza { get; set; }
        [DataMember]
        public CfeTypes? TipoCfeCobranza { get; set; }

        [DataMember]
        public bool? PagadoConPos { get; set; }
        [DataMember]
        public int? IdCorreccion { get; set; }
        [DataMember]
        public int? IdCorregido { get; set; }
        [DataMember]
        public string NombreCobrador { get; set; }
        [DataMember]
        public string SerieCob { get; set; }
        [DataMember]
        public int? NumeroCob { get; set; }
        /// <summary>
        /// Compares by Id only, so until Insert assigns an Id, every new instance with the default
        /// 0 equals every other one.
        /// </summary>
        public bool Equals(Recibo other)
        {
            if (other == null)
                return false;
            if (this == other)
                return true;

            return other.Id == Id;
        }

        [DataMember]
        public string SeriePrimeraRef { get; set; }
        [DataMember]
        public int? NumeroPrimeraRef { get; set; }
        [DataMember]
        public CfeTypes? TipoCfePrimeraRef { get; set; }

        [DataMember]
        public int? CountRef { get; set; }
        /// <summary>
        /// Derived from Id, which Insert overwrites, so an object used as a hash set entry or
        /// dictionary key before Insert will hash differently afterwards and may no longer be
        /// found.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static Recibo Get(int id)
        {
            return EntityServices.GetRecibo(id);
        }

        /// <summary>
        /// Stores the Id returned by EntityServices.InsertRecibo on this instance, so later Equals,
        /// GetHashCode and Get calls use the persisted identity.
        /// </summary>
        public void Insert()
        {
            Id = EntityServices.InsertRecibo(this);
        }

        /// <summary>
        /// Hands this whole object to EntityServices.AnularRecibo with null for its second
        /// parameter, so any change to Anulado or FechaAnulacion on this instance depends on that
        /// service.
        /// </summary>
        public void Anular()
        {
            EntityServices.AnularRecibo(this, null);
        }

        public static void ModificarCobrador(int idRecibo, int? idCobrador)
        {
              EntityServices.ModificarCobrador(idRecibo, idCobrador);
        }
        /// <summary>
        /// Returns the first pageSize rows for a date-based filter and the full match count through
        /// totalRows; follow with GetWithFilterByFechaPage for further pages.
        /// </summary>
        public static List<Recibo> GetWithFilterByFechaFirst(ReciboFilterByFecha filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetRecibosWithFilterByFechaFirst(filter, pageSize, out totalRows);
        }
        public static List<Recibo> GetWithFilterByFechaPage(ReciboFilterByFecha filter, int pageSize,
            int pageNumber)
        {
            return EntityServices.GetRecibosWithFilterByFechaPage(filter, pageSize, pageNumber);
        }
        /// <summary>
        /// Uses the same First-then-Page split as the date search, but is driven by a
        /// ReciboFilterByNumero.
        /// </summary>
        public static List<Recibo> GetWithFilterByNumberFirst(ReciboFilterByNumero filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetRecibosWithFilterByNumberFirst(filter, pageSize, out totalRows);
        }
        public static List<Recibo> GetWithFilterByNumberPage(ReciboFilterByNumero filter, int pageSize,
            int pageNumber)
        {
            return EntityServices.GetRecibosWithFilterByNumberPage(filter, pageSize, pageNumber);
        }
        /// <summary>
        /// Takes a ReciboFilter rather than a ReciboFilterByFecha or ReciboFilterByNumero, and
        /// returns the ResultadoExportacion that EntityServices produces.
        /// </summary>
        public static Exportation.ResultadoExportacion ExportarExcel(ReciboFilter filter)
        {
            return EntityServices.ExportarRecibosExcel(filter);
        }
    }
}
