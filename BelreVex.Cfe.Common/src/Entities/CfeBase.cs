/*
 * Serves as the abstract base for received CFE, received CFNE and emitted CFE records, holding the
 * amounts, taxes, references, detail and payment data that they share. Its attributes register the
 * three subclasses with both XmlSerializer and DataContractSerializer, so a value declared as
 * CfeBase can round-trip as its concrete type through Serialize and Deserialize. Equality rests on
 * Id alone. The static members pass requests straight to EntityBase.EntityServices, and
 * ObtenerCodigoSeguridad reads a short code out of a CFE's XML for subclasses.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Text;

    using BelreVex.Cfe.Common.Exportation;
    using BelreVex.Cfe.Common.Xml;
    using System.Runtime.Serialization;

    /// <summary>
    /// XmlInclude lets XmlSerializer(typeof(CfeBase)) write and read the derived types by tagging
    /// them with xsi:type, and KnownType does the same for DataContractSerializer.
    /// </summary>
    [Serializable()]
    [XmlInclude(typeof(CfeRecibido))]
    [XmlInclude(typeof(CfneRecibido))]
    [XmlInclude(typeof(CfeEmitido))]
    [KnownType(typeof(CfeRecibido))]
    [KnownType(typeof(CfeEmitido))]
    [KnownType(typeof(CfneRecibido))]
    [DataContract()]
    public abstract class CfeBase : EntityBase
    {
        /// <summary>
        /// DGI state codes are kept as plain strings, named for the received, rejected and observed
        /// states.
        /// </summary>
        public const string EstadoDgiRecibido = "AE";
        public const string EstadoDgiRechazado = "BE";
        public const string EstadoDgiObservado = "CE";

        protected CfeBase()
        {
        }

        /// <summary>
        /// FechaComprobante is a non-nullable DateTime, so an unset value is DateTime.MinValue
        /// rather than null.
        /// </summary>
        [DataMember()]
        public DateTime FechaComprobante { get; set; }

        [DataMember()]
        public DateTime? FechaFirma { get; set; }

        [DataMember()]
        public int? CodigoCasaDgi { get; set; }

        [DataMember()]
        public string TipoMoneda { get; set; }

        [DataMember()]
        public decimal? TipoCambio { get; set; }

        [DataMember()]
        public decimal? MontoNoGravado { get; set; }

        [DataMember()]
        public decimal? MontoExportacionYAsimilados { get; set; }

        [DataMember()]
        public decimal? MontoImpuestoPercibido { get; set; }

        [DataMember()]
        public decimal? MontoIvaEnSuspenso { get; set; }

        [DataMember()]
        public decimal? MontoNetoIvaTasaMinima { get; set; }

        [DataMember()]
        public decimal? MontoNetoIvaTasaBasica { get; set; }

        [DataMember()]
        public decimal? MontoNetoIvaOtraTasa { get; set; }

        [DataMember()]
        public decimal? IvaTasaMinima { get; set; }

        [DataMember()]
        public decimal? IvaTasaBasica { get; set; }

        [DataMember()]
        public decimal? TotalIvaTasaMinima { get; set; }

        [DataMember()]
        public decimal? TotalIvaTasaBasica { get; set; }

        [DataMember()]
        public decimal? TotalIvaOtraTasa { get; set; }

        [DataMember()]
        public decimal? MontoTotal { get; set; }

        [DataMember()]
        public decimal? TotalMontoRetenido { get; set; }

        [DataMember()]
        public decimal? TotalCreditosFiscales { get; set; }

        [DataMember()]
        public decimal? MontoNoFacturable { get; set; }

        [DataMember()]
        public decimal? MontoTotalAPagar { get; set; }

        [DataMember()]
        public FormaPago? FormaPago { get; set; }

        /// <summary>
        /// Id is the only value that Equals looks at.
        /// </summary>
        [DataMember()]
        public long Id { get; set; }

        [DataMember()]
        public CfeTypes TipoCfe { get; set; }

        [DataMember()]
        public string Serie { get; set; }

        [DataMember()]
        public int Numero { get; set; }

        [DataMember()]
        public string NumeroCfne { get; set; }

        [DataMember()]
        public string Xml { get; set; }

        [DataMember()]
        public int IdEmpresa { get; set; }

        [DataMember()]
        public bool Anulado { get; set; }

        [DataMember()]
        public string DescripcionMontoPendiente { get; set; }

        [DataMember()]
        public bool? Cobranza { get; set; }

        [DataMember()]
        public bool? PagoTerceros { get; set; }

        [DataMember()]
        public bool? TotalmenteSaldado { get; set; }

        [DataMember()]
        public decimal? MontoSaldado { get; set; }

        [DataMember()]
        public bool EsAnteriorInicializacion { get; set; }

        [DataMember()]
        public decimal? SaldoACuentaCliente { get; set; }

        [DataMember()]
        public bool? TieneComentarios { get; set; }

        [DataMember()]
        public bool? TieneMovsRelacionados { get; set; }

        [DataMember()]
        public DateTime? FechaVencimiento { get; set; }

        [DataMember()]
        public bool SecretoProfesional { get; set; }

        [DataMember()]
        public string SeriePrimeraRef { get; set; }

        [DataMember()]
        public int? NumeroPrimeraRef { get; set; }

        [DataMember()]
        public CfeTypes? TipoCfePrimeraRef { get; set; }

        /// <summary>
        /// Each Count property is a plain nullable int, and nothing in this class keeps it in step
        /// with Referencias, DetalleCfe or MedioPagoCfe.
        /// </summary>
        [DataMember()]
        public int? CountRef { get; set; }

        [DataMember()]
        public DetalleCfe DetalleCfe { get; set; }

        [DataMember()]
        public List<ReferenciaCfe> Referencias { get; set; }

        [DataMember()]
        public int? CountDetalleCfeEnBase { get; set; }

        [DataMember()]
        public MedioPagoCfe MedioPagoCfe { get; set; }

        [DataMember()]
        public int? CountMedioPagoCfeEnBase { get; set; }

        [DataMember()]
        public string InfoAdicionalEmisor { get; set; }

        [DataMember()]
        public string InfoAdicionalCFE { get; set; }

        [DataMember()]
        public DateTime? FechaValor { get; set; }

        [DataMember()]
        public int? CountDatosAuxiliarCfeEnBase { get; set; }

        [DataMember()]
        public int? ModalidadDeVenta { get; set; }

        /// <summary>
        /// Returns false for null and true for the same reference, and otherwise compares Id; for
        /// example, two CFEs with Id 42 are equal even if their Serie or Numero differ.
        /// </summary>
        public bool Equals(CfeBase other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Id == this.Id;
        }

        /// <summary>
        /// Parses the XML, finds elements in XmlUtils.SignatureNamespace whose tag name comes from
        /// the lookup call, and returns the first six characters of the first match's text. For
        /// example, the text k3Fz9QbXw gives k3Fz9Q, while no match or text of six characters or
        /// fewer gives null.
        /// </summary>
        protected string ObtenerCodigoSeguridad(string xml)
        {
            // PreserveWhitespace keeps whitespace nodes as they are loaded, so InnerText is read
            // from the document exactly as given.
            var doc = new XmlDocument() { PreserveWhitespace = true };

            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                // Malformed XML makes Load throw an XmlException, and this method does not catch
                // it.
                doc.Load(reader);
            }

            var nodes = doc.GetElementsByTagName(A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39022), XmlUtils.SignatureNamespace);

            if (nodes.Count == 0) return null;

            var sig = nodes[0].InnerText;

            return sig.Length > 6 ? sig.Substring(0, 6) : null;
        }

        /// <summary>
        /// Dado un Id de empresa y su configuracion, indica si posee CAEs vigentes para reportar,
        /// la cantidad de papeles disponibles y fecha del vencimiento del certificado.
        /// </summary>
        /// <param name="idEmpresa">Id de la empresa a controlar.</param>
        /// <param name="tieneListaPrecios">La configuración de la empresa es con lista de precios?, viene como dato para evitar contacto con la BD</param>
        /// <param name="esCfne">Indica si el comprobante es cfe o cfne</param>
        /// <returns></returns>
        public static DatosParaEmision GetDatosParaEmision(int idEmpresa, bool tieneListaPrecios, bool esCfne, string login)
        {
            // Passes all four arguments, including login, straight to EntityServices and computes
            // nothing itself.
            return EntityBase.EntityServices.GetDatosParaEmision(idEmpresa, tieneListaPrecios, esCfne, login);
        }

        /// <summary>
        /// All thirteen arguments go to the service in the same order, and neither the reference
        /// tuples nor the amount are checked here.
        /// </summary>
        public static DatosParaEmisionAlEmitir GetDatosParaEmisionAlEmitir(int idEmpresa, bool tieneFuncionesErp, bool esCfne, bool deshabilitarAlertaFecha, string nroDoc, int tipoDoc, string moneda, DateTime fechaComprobante, CfeTypes tipoCfe, List<Tuple<CfeTypes, string, int, decimal?, int?, decimal?>> referencias, decimal montoComprobante, bool cobranza, bool habilitarAlertaPrimerEnvio)
        {
            return EntityBase.EntityServices.GetDatosParaEmisionAlEmitir(idEmpresa, tieneFuncionesErp, esCfne, deshabilitarAlertaFecha, nroDoc, tipoDoc, moneda, fechaComprobante, tipoCfe, referencias, montoComprobante, cobranza, habilitarAlertaPrimerEnvio);
        }

        public static void PagarComprobanteConSaldoACuentaCliente(long idComprobante, TipoReferencia tipo, decimal montoSaldar, string comentario)
        {
            // Adds null as a fifth argument, which callers of this method cannot set.
            EntityBase.EntityServices.PagarComprobanteConSaldoACuentaCliente(idComprobante, tipo, montoSaldar, comentario, null);
        }

        /// <summary>
        /// The three export helpers only forward the export id: one returns the file bytes, one
        /// cancels the export and one returns the export record.
        /// </summary>
        public static byte[] ObtenerArchivoExportacionCfe(int idExportacion)
        {
            return EntityBase.EntityServices.ObtenerArchivoExportacionCfe(idExportacion);
        }

        public static void CancelarExportacionCfe(int idExportacion)
        {
            EntityBase.EntityServices.CancelarExportacionCfe(idExportacion);
        }

        public static ExportacionCfe ConsultarExportacionCfe(int idExportacion)
        {
            return EntityBase.EntityServices.ConsultarExportacionCfe(idExportacion);
        }

        public string Serialize()
        {
            // Always uses typeof(CfeBase), so the root element is the base type and the XmlInclude
            // list lets the concrete subclass be marked with xsi:type.
            var serializer = new XmlSerializer(typeof(CfeBase));

            var sb = new StringBuilder();

            using (var writer = new StringWriter(sb))
            {
                // Because the output goes into a StringWriter, the XML declaration states UTF-16,
                // which is the writer's encoding.
                serializer.Serialize(writer, this);
            }

            return sb.ToString();
        }

        public static CfeBase Deserialize(string xml)
        {
            var serializer = new XmlSerializer(typeof(CfeBase));

            using (var reader = new StringReader(xml))
            {
                // The root must name one of the included subclasses through xsi:type, because the
                // abstract base cannot be instantiated; other input makes Deserialize throw
                // InvalidOperationException.
                return (CfeBase)serializer.Deserialize(reader);
            }
        }
    }
}
