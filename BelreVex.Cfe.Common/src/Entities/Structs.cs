/*
 * Defines serializable data contracts for querying received documents and for requesting per-date
 * totals and tax summaries, plus a collector entity with its own persistence calls. The abstract
 * received-document filter declares its derived filters as known types, so a concrete filter can
 * travel where only the base type is declared. Cobrador treats two instances as equal by Id alone
 * and hands every insert, update and lookup to EntityServices.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using Ionic.Zlib;
    using System;
    using System.Collections.Generic;
    using System.Net.Security;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Xml.Xsl;
    using System.Xml.Schema;

    #region Entities

    #region Abstract

    /// <summary>
    /// The KnownType attributes let the data contract serializer accept either listed subclass
    /// where a CfneRecibidoFilter is declared; a derived type not listed here would fail to
    /// serialize through the base.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CfneRecibidoFilterByNumber))]
    [KnownType(typeof(CfneRecibidoFilterByFechaComprobante))]
    public abstract class CfneRecibidoFilter
    {
    }

    #endregion

    #region Classes
    /// <summary>
    /// Selects received documents of one company, document type and series within a number range,
    /// optionally narrowed by the issuer's RUT.
    /// </summary>
    [DataContract]
    public class CfneRecibidoFilterByNumber : CfneRecibidoFilter
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        /// <summary>
        /// The range bounds are strings, so this contract itself does no numeric check or ordering
        /// of NumeroDesde against NumeroHasta.
        /// </summary>
        [DataMember]
        public string NumeroDesde { get; set; }

        [DataMember]
        public string NumeroHasta { get; set; }

        [DataMember]
        public string RutEmisor { get; set; }
    }
    /// <summary>
    /// One aggregated row of issued-document totals keyed by currency and calendar day, split into
    /// Year, Mes and Dia instead of a single DateTime.
    /// </summary>
    [DataContract]
    public class CfeEmitidoTotalesFechaComprobante
    {
        [DataMember]
        public string TipoMoneda { get; set; }

        [DataMember]
        public int Year { get; set; }

        [DataMember]
        public int Mes { get; set; }

        [DataMember]
        public int Dia { get; set; }

        /// <summary>
        /// TipoCfe and CodigoCasaDgi are nullable, so a row may carry no value for either.
        /// </summary>
        [DataMember]
        public CfeTypes? TipoCfe { get; set; }

        [DataMember]
        public int? CodigoCasaDgi { get; set; }

        [DataMember]
        public int Cantidad { get; set; }

        [DataMember]
        public decimal MontoNoGravado { get; set; }

        [DataMember]
        public decimal MontoExportacionYAsimilados { get; set; }

        [DataMember]
        public decimal MontoImpuestoPercibido { get; set; }

        [DataMember]
        public decimal MontoIvaEnSuspenso { get; set; }

        [DataMember]
        public decimal MontoNetoIvaTasaMinima { get; set; }

        [DataMember]
        public decimal MontoNetoIvaTasaBasica { get; set; }

        [DataMember]
        public decimal MontoNetoIvaOtraTasa { get; set; }

        [DataMember]
        public decimal TotalIvaTasaMinima { get; set; }

        [DataMember]
        public decimal TotalIvaTasaBasica { get; set; }

        [DataMember]
        public decimal TotalIvaOtraTasa { get; set; }

        [DataMember]
        public decimal MontoTotal { get; set; }

        [DataMember]
        public decimal TotalMontoRetenido { get; set; }

        [DataMember]
        public decimal MontoNoFacturable { get; set; }

        [DataMember]
        public decimal MontoTotalAPagar { get; set; }

        [DataMember]
        public decimal TotalCreditosFiscales { get; set; }
    }
    /// <summary>
    /// Detallado and Emitidos are plain flags. The optional branch, register and document fields
    /// narrow the query only when they are set.
    /// </summary>
    [DataContract]
    public class ComprobanteFiltroTotalesFechaComprobante
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public DateTime FechaComprobanteDesde { get; set; }

        [DataMember]
        public DateTime FechaComprobanteHasta { get; set; }

        [DataMember]
        public bool Detallado { get; set; }

        [DataMember]
        public bool Emitidos { get; set; }

        [DataMember]
        public int? IdSucursal { get; set; }

        [DataMember]
        public int? IdCaja { get; set; }

        [DataMember]
        public int? TipoDoc { get; set; }

        [DataMember]
        public string Doc { get; set; }
    }
    [DataContract]
    public class Cobrador : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public bool Deshabilitado { get; set; }

        /// <summary>
        /// Equality rests on Id alone. For example, collectors with Id 5 named "A" and "B" compare
        /// equal, and a null argument gives false.
        /// </summary>
        public bool Equals(Cobrador other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == Id;
        }

        /// <summary>
        /// The hash uses only Id, matching Equals, so equal collectors land in the same hash
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// idEmpresa is passed alongside the list and is not read from each Cobrador's own
        /// IdEmpresa here.
        /// </summary>
        public static void InsertUpdateCobradores(List<Cobrador> cobradores, int idEmpresa)
        {
            EntityServices.InsertUpdateCobradores(cobradores, idEmpresa);
        }

        /// <summary>
        /// The nullable deshabilitados is forwarded unchanged, and EntityServices decides how null
        /// differs from true or false.
        /// </summary>
        public static List<Cobrador> GetByIdEmpresa(int idEmpresa, bool? deshabilitados)
        {
            return EntityServices.GetCobradoresByIdEmpresa(idEmpresa, deshabilitados);
        }
    }
    /// <summary>
    /// Emitidos and Cfne are independent flags sent with the date range and the optional document
    /// type.
    /// </summary>
    [DataContract]
    public class ComprobanteFiltroImpuestosFechaComprobante
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public DateTime FechaComprobanteDesde { get; set; }

        [DataMember]
        public DateTime FechaComprobanteHasta { get; set; }

        [DataMember]
        public int? TipoDoc { get; set; }

        [DataMember]
        public bool Emitidos { get; set; }

        [DataMember]
        public bool Cfne { get; set; }
    }

    #endregion

    #endregion
}
