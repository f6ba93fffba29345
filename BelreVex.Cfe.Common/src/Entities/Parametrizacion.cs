using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A company's issuing settings as the portal's company list shows them (007 EmpresaController):
    /// what is sent with each document, the passwords of the encrypted headers, and the default CAE
    /// range per document type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Parametrizacion
    {
        [DataMember] public bool EnviarCFEAdenda { get; set; }
        [DataMember] public bool DeCobranza { get; set; }
        [DataMember] public bool DeCobranzaRenov { get; set; }
        [DataMember] public bool ConComprobanteYAdenda { get; set; }
        [DataMember] public string PassEncFactDes { get; set; }
        [DataMember] public string ObservOCuotasFact { get; set; }
        [DataMember] public string PassEncFactRec { get; set; }
        [DataMember] public string PassEncNotaDebitoDes { get; set; }
        [DataMember] public string PassEncNotaDebitoRec { get; set; }
        [DataMember] public string PassEncNotaCreditoDes { get; set; }
        [DataMember] public string PassEncNotaCreditoRec { get; set; }
        [DataMember] public string TicketEncFact { get; set; }
        [DataMember] public string TicketEncND { get; set; }
        [DataMember] public string TicketEncNC { get; set; }
        [DataMember] public string CondicionesTransformacionIVA { get; set; }
        [DataMember] public string ImpuestosAdicionales { get; set; }
        [DataMember] public List<ParametrizacionConRangoPredeterminadoTipoDocumento> ConRangoPredeterminadoTipoDocumento { get; set; }
        [DataMember] public RangoPredeterminadoTipoDocumento RangoPredeterminadoTipoDocumentoCFC { get; set; }
        [DataMember] public RangoPredeterminadoTipoDocumento RangoPredeterminadoTipoDocumentoCFE { get; set; }
        [DataMember] public RangoPredeterminadoTipoDocumento RangoPredeterminadoTipoDocumentoCFF { get; set; }
        [DataMember] public RangoPredeterminadoTipoDocumento RangoPredeterminadoTipoDocumentoEXPORT { get; set; }
        [DataMember] public RangoPredeterminadoTipoDocumento RangoPredeterminadoTipoDocumentoEN { get; set; }
        [DataMember] public RangoPredeterminadoTipoDocumento RangoPredeterminadoTipoDocumentoExportN { get; set; }
        [DataMember] public List<FormatoSeleccionadoParaPDF> NuevaOpcionDeEnvioFormatosSeleccionados { get; set; }
    }

    /// <summary>Whether a document type (its name, e.g. "E_TICKET") is issued from a default range.</summary>
    [Serializable]
    [DataContract]
    public class ParametrizacionConRangoPredeterminadoTipoDocumento
    {
        [DataMember] public string TipoDocumento { get; set; }
        [DataMember] public bool ConRangoPredeterminado { get; set; }
    }

    /// <summary>The default CAE range of each document type of one group (CFC, CFE, export...).</summary>
    [Serializable]
    [DataContract]
    public class RangoPredeterminadoTipoDocumento
    {
        [DataMember] public int? Ticket { get; set; }
        [DataMember] public int? eTicket { get; set; }
        [DataMember] public int? Factura { get; set; }
        [DataMember] public int? eFactura { get; set; }
        [DataMember] public int? Boleta { get; set; }
        [DataMember] public int? FacturaCompra { get; set; }
        [DataMember] public int? NotaCredito { get; set; }
        [DataMember] public int? NotaDebito { get; set; }
        [DataMember] public int? eNotaCredito { get; set; }
        [DataMember] public int? eNotaDebito { get; set; }
        [DataMember] public int? Resguardo { get; set; }
        [DataMember] public int? eResguardo { get; set; }
        [DataMember] public int? Remito { get; set; }
        [DataMember] public int? eRemito { get; set; }
    }

    /// <summary>The printed format chosen for a document type, either the original modified one or the normative one.</summary>
    [Serializable]
    [DataContract]
    public class FormatoSeleccionadoParaPDF
    {
        [DataMember] public TipoSeleccionadoParaPDF TipoSeleccionadoParaPDF { get; set; }
        [DataMember] public TipoFormatoRepresentacionCFE TipoVigenteNormativo { get; set; }
        [DataMember] public string ValorASeleccionar { get; set; }
    }

    public enum TipoSeleccionadoParaPDF
    {
        OriginalModificado
    }

    public enum TipoFormatoRepresentacionCFE
    {
        eFactura,
        eTicket,
        eNotaCredito,
        eNotaDebito,
        eRemito,
        eResguardo
    }

    /// <summary>The header field a printed format shows; its values are in no file.</summary>
    public enum TipoCampoEncabezadoPDF
    {
    }

    [Serializable]
    [DataContract]
    public class TasaImpositiva
    {
        [DataMember] public decimal? Tasa { get; set; }
    }

    [Serializable]
    [DataContract]
    public class RegistroLey18083
    {
        [DataMember] public string NroRegistro { get; set; }
        [DataMember] public DateTime? FechaRegistro { get; set; }
    }

    /// <summary>The system's choices of printed formats (007 EmpresaController).</summary>
    public class Parametrizador
    {
        public static readonly Parametrizador Instance = new Parametrizador();

        /// <summary>
        /// The header field of each printed format. The table is in no file here, so the job that
        /// reads it stops.
        /// </summary>
        public Dictionary<TipoFormatoRepresentacionCFE, TipoCampoEncabezadoPDF> GetValoresNuevaOpcionDeEnvioDeFormatosSeleccionados()
        {
            throw new NotSupportedException("La tabla de campos de encabezado de los formatos impresos no está en ningún archivo.");
        }
    }
}
