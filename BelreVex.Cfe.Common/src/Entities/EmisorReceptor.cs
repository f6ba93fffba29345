/*
 * Holds one DGI issuer/receiver record as a data contract and sends every lookup, listing, export
 * and save to EntityServices. The only work done here is compressing the DGI issuers file before
 * it is handed over. Listings come in two calls: GetWithFilterFirst returns the first page and is
 * the only call that reports the total row count through totalRows. GetWithFilterPage then fetches
 * a given page for the same filter and page size. Insert writes the id the service returns back
 * into Id, so the same instance can be passed to Update afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// An electronic issuer/receiver from the DGI register: how CFEs reach it (mail or web
    /// service), its resolutions per document kind and its publication site.
    /// </summary>
    [DataContract]
    public class EmisorReceptor : EntityBase
    {
        public EmisorReceptor()
        {
        }

        /// <summary>
        /// Sets only Id, and every other member keeps its type default (null strings, false,
        /// DateTime.MinValue, null dates). Use Get(int) when the stored values are needed.
        /// </summary>
        public EmisorReceptor(int id)
        {
            this.Id = id;
        }

        [DataMember] public int Id { get; set; }
        [DataMember] public string Rut { get; set; }
        [DataMember] public string RazonSocial { get; set; }
        [DataMember] public string NombreFantasia { get; set; }
        [DataMember] public string DomicilioFiscal { get; set; }
        [DataMember] public string DomicilioConstituido { get; set; }
        [DataMember] public string Telefono1 { get; set; }
        [DataMember] public string Telefono2 { get; set; }
        [DataMember] public string Email { get; set; }
        [DataMember] public string MailContactoTecnico { get; set; }
        [DataMember] public string UrlWebService { get; set; }
        [DataMember] public ModoEnvioEmailEmisor ModoEnvioEmail { get; set; }
        [DataMember] public int MaxEnvCfeEmitidoViaEmail { get; set; }
        [DataMember] public DateTime FechaInicioEmisor { get; set; }
        [DataMember] public DateTime? FechaBaja { get; set; }
        [DataMember] public string ResolucionDgi { get; set; }
        [DataMember] public string SitioPublicacion { get; set; }
        /// <summary>
        /// Each document kind pairs a nullable date with a resolution string, while the general
        /// pair is the non-nullable FechaInicioEmisor with ResolucionDgi.
        /// </summary>
        [DataMember] public DateTime? FechaRemitos { get; set; }
        [DataMember] public string ResolucionDgiRemitos { get; set; }
        [DataMember] public DateTime? FechaResguardos { get; set; }
        [DataMember] public string ResolucionDgiResguardos { get; set; }
        [DataMember] public DateTime? FechaExportacion { get; set; }
        [DataMember] public string ResolucionDgiExportacion { get; set; }
        [DataMember] public DateTime? FechaCtaAjena { get; set; }
        [DataMember] public string ResolucionDgiCtaAjena { get; set; }
        [DataMember] public bool EsNovedadXmlDgi { get; set; }

        public static EmisorReceptor Get(int id)
        {
            return EntityServices.GetEmisorReceptor(id);
        }

        public static EmisorReceptor Get(string rut)
        {
            return EntityServices.GetEmisorReceptorByRut(rut);
        }

        /// <summary>
        /// patron defaults to null and is passed on unchanged, so calling with no argument sends
        /// null to the service.
        /// </summary>
        public static List<EmisorReceptorResumido> GetAllResumido(string patron = null)
        {
            return EntityServices.GetAllEmisorReceptorResumido(patron);
        }

        /// <summary>
        /// totalRows is filled by the service, and a caller needs it to know how many pages
        /// GetWithFilterPage can be asked for.
        /// </summary>
        public static List<EmisorReceptor> GetWithFilterFirst(EmisorReceptorFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetEmisorReceptorWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<EmisorReceptor> GetWithFilterPage(EmisorReceptorFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetEmisorReceptorWithFilterPage(filter, pageSize, pageNumber);
        }

        public static ResultadoExportacion ExportarExcel(EmisorReceptorColumnasReporte columnas, EmisorReceptorFilter filter)
        {
            return EntityServices.ExportarEmisoresReceptoresExcel(columnas, filter);
        }

        public static List<EmisorReceptor> ObteneNovedades()
        {
            return EntityServices.ObtenerNuevosEmisoresReceptores();
        }

        /// <summary>
        /// Sends the DGI issuers file to the server zlib-compressed, as the service expects it.
        /// </summary>
        public static void ProcesarArchivoEmisoresDgi(string xml)
        {
            // The caller passes the plain XML text, and only the compressed form from
            // ZlibCodecCompress reaches the service, so do not compress it beforehand.
            EntityServices.ProcesarArchivoEmisoresDgi(ZlibUtils.ZlibCodecCompress(xml));
        }

        public void Insert()
        {
            // Without this assignment, Id would stay 0 or whatever it held before, and later calls
            // on this instance would not refer to the stored record.
            this.Id = EntityServices.InsertEmisorReceptor(this);
        }

        public void Update()
        {
            // Sends the whole object as it is, with no check of Id here.
            EntityServices.UpdateEmisorReceptor(this);
        }
    }
}
