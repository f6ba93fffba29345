/*
 * Holds the column choices and column widths for a report of received CFE records. Each column is
 * a bool flag that selects it, plus an int with the same name prefixed by "Width".
 * ColumnasReporteBase pairs the two by reflection to build the header line and the width list, so
 * a renamed or unmatched Width property breaks ObtenerAnchosColumnas. Widths get fixed defaults
 * both in the constructor and after data-contract deserialization. Flags start false until a
 * caller or AsignarCamposPorDefecto sets them, and the three bool? members are serialized but sit
 * outside the header and width scheme.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    /// <summary>
    /// DataContract makes serialization opt-in, and every property here carries DataMember, so
    /// flags and widths are both written out, though widths are reset on reading (see
    /// InitializeWidths).
    /// </summary>
    [DataContract]
    public sealed class CfeRecibidosColumnasReporte : ColumnasReporteBase
    {
        /// <summary>
        /// Reuses the deserialization callback with a default StreamingContext, which
        /// InitializeWidths never reads, so a new instance and a deserialized one start with the
        /// same widths.
        /// </summary>
        public CfeRecibidosColumnasReporte()
        {
            InitializeWidths(new System.Runtime.Serialization.StreamingContext());
        }

        /// <summary>
        /// Runs after DataContractSerializer fills the object; that serializer does not call
        /// constructors, so without this callback every width would stay 0. It assigns every Width
        /// property unconditionally, so width values present in the serialized data are replaced by
        /// these defaults and only the bool flags survive a round trip unchanged.
        /// </summary>
        [OnDeserialized]
        private void InitializeWidths(StreamingContext context)
        {
            // Each assignment must name a Width property declared below. The order of these lines
            // does not affect output, because the base class reads properties by reflection rather
            // than in this order.
            this.WidthCfeRecibido_Id = 50;
            this.WidthCfeRecibido_IdEmpresa = 120;
            this.WidthCfeRecibido_Uuid = 260;
            this.WidthCfeRecibido_FechaComprobante = 190;
            this.WidthCfeRecibido_TipoCfe = 235;
            this.WidthCfeRecibido_Serie = 70;
            this.WidthCfeRecibido_Numero = 90;
            this.WidthCfeRecibido_FechaFirma = 150;
            this.WidthCfeRecibido_TipoMoneda = 100;
            this.WidthCfeRecibido_TipoCambio = 140;
            this.WidthCfeRecibido_MontoNoGravado = 165;
            this.WidthCfeRecibido_MontoExportacionYAsimilados = 245;
            this.WidthCfeRecibido_MontoImpuestoPercibido = 205;
            this.WidthCfeRecibido_MontoIvaEnSuspenso = 260;
            this.WidthCfeRecibido_MontoNetoIvaTasaMinima = 250;
            this.WidthCfeRecibido_MontoNetoIvaTasaBasica = 245;
            this.WidthCfeRecibido_MontoNetoIvaOtraTasa = 230;
            this.WidthCfeRecibido_IvaTasaMinima = 140;
            this.WidthCfeRecibido_IvaTasaBasica = 135;
            this.WidthCfeRecibido_TotalIvaTasaMinima = 180;
            this.WidthCfeRecibido_TotalIvaTasaBasica = 175;
            this.WidthCfeRecibido_TotalIvaOtraTasa = 160;
            this.WidthCfeRecibido_MontoTotal = 110;
            this.WidthCfeRecibido_TotalMontoRetenido = 165;
            this.WidthCfeRecibido_MontoNoFacturable = 160;
            this.WidthCfeRecibido_MontoTotalAPagar = 160;
            this.WidthCfeRecibido_IdentificacionCompra = 190;
            this.WidthCfeRecibido_TotalCreditosFiscales = 220;
            this.WidthCfeRecibido_FormaPago = 120;
            this.WidthCfeRecibido_Adenda = 320;
            this.WidthCfeRecibido_FechaVencimiento = 190;
            this.WidthCfeRecibido_MontoPendiente = 165;
            this.WidthCfeRecibido_IdSobreRecibido = 160;
            // This width and WidthEmisorReceptor_RazonSocial use a prefix other than CfeRecibido_.
            // They still resolve, because the base class only strips "Width", which gives
            // SobreRecibido_FechaHoraAlta and EmisorReceptor_RazonSocial, both declared here.
            this.WidthSobreRecibido_FechaHoraAlta = 160;
            this.WidthCfeRecibido_Estado = 165;
            this.WidthCfeRecibido_FechaEnvioErp = 180;
            this.WidthCfeRecibido_IdReporteCfeAnulado = 220;
            this.WidthCfeRecibido_FechaEnvioAnulacionErp = 275;
            this.WidthCfeRecibido_FechaPrimerEnvioErp = 235;
            this.WidthCfeRecibido_CantidadDeEnviosErp = 215;
            this.WidthCfeRecibido_FechaPrimerEnvioAnulacionErp = 320;
            this.WidthCfeRecibido_CantidadEnviosAnulacionErp = 315;
            this.WidthCfeRecibido_FechaReintentoEnvioErp = 275;
            this.WidthCfeRecibido_FechaReintentoEnvioAnulErp = 320;
            this.WidthCfeRecibido_Ordinal = 75;
            this.WidthCfeRecibido_RucEmisor = 105;
            this.WidthEmisorReceptor_RazonSocial = 320;
            this.WidthCfeRecibido_DomicilioReceptor = 320;
            this.WidthCfeRecibido_CiudadReceptor = 260;
        }

        /// <summary>
        /// Every column follows this pattern: the bool says whether the column is exported and its
        /// Width partner holds the width. ObtenerAnchosColumnas finds the bool by removing "Width"
        /// from the int's name, so WidthCfeRecibido_Id maps to CfeRecibido_Id; a width without a
        /// matching bool makes GetProperty return null and the cast there throw.
        /// </summary>
        [DataMember]
        public bool CfeRecibido_Id { get; set; }
        
        /// <summary>
        /// Set to 50 by InitializeWidths. A different value set by a caller lasts only until the
        /// object is serialized and read back.
        /// </summary>
        [DataMember]
        public int WidthCfeRecibido_Id { get; set; }

        [DataMember]
        public bool CfeRecibido_IdSobreRecibido { get; set; }

        [DataMember]
        public int WidthCfeRecibido_IdSobreRecibido { get; set; }

        /// <summary>
        /// Has no Width partner. When true, ObtenerCabezal includes its name in the header, while
        /// ObtenerAnchosColumnas, which starts from the int properties, yields no width for it.
        /// </summary>
        [DataMember]
        public bool CfeRecibido_ConvertirAPesos { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaComprobante { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaComprobante { get; set; }

        /// <summary>
        /// ObtenerCabezal writes property names as they stand, so this column appears in the header
        /// with its SobreRecibido_ prefix rather than CfeRecibido_.
        /// </summary>
        [DataMember]
        public bool SobreRecibido_FechaHoraAlta { get; set; }

        [DataMember]
        public int WidthSobreRecibido_FechaHoraAlta { get; set; }

        [DataMember]
        public bool CfeRecibido_TipoCfe { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TipoCfe { get; set; }

        [DataMember]
        public bool CfeRecibido_Serie { get; set; }

        [DataMember]
        public int WidthCfeRecibido_Serie { get; set; }

        [DataMember]
        public bool CfeRecibido_Numero { get; set; }

        [DataMember]
        public int WidthCfeRecibido_Numero { get; set; }

        [DataMember]
        public bool CfeRecibido_Estado { get; set; }

        [DataMember]
        public int WidthCfeRecibido_Estado { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaEnvioErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaEnvioErp { get; set; }

        [DataMember]
        public bool CfeRecibido_IdReporteCfeAnulado { get; set; }

        [DataMember]
        public int WidthCfeRecibido_IdReporteCfeAnulado { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaEnvioAnulacionErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaEnvioAnulacionErp { get; set; }

        [DataMember]
        public bool CfeRecibido_Uuid { get; set; }

        [DataMember]
        public int WidthCfeRecibido_Uuid { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaPrimerEnvioErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaPrimerEnvioErp { get; set; }

        [DataMember]
        public bool CfeRecibido_CantidadDeEnviosErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_CantidadDeEnviosErp { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaPrimerEnvioAnulacionErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaPrimerEnvioAnulacionErp { get; set; }

        [DataMember]
        public bool CfeRecibido_CantidadEnviosAnulacionErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_CantidadEnviosAnulacionErp { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaReintentoEnvioErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaReintentoEnvioErp { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaReintentoEnvioAnulErp { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaReintentoEnvioAnulErp { get; set; }

        [DataMember]
        public bool CfeRecibido_Ordinal { get; set; }

        [DataMember]
        public int WidthCfeRecibido_Ordinal { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaFirma { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaFirma { get; set; }

        [DataMember]
        public bool CfeRecibido_FechaVencimiento { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FechaVencimiento { get; set; }

        [DataMember]
        public bool CfeRecibido_IdEmpresa { get; set; }

        [DataMember]
        public int WidthCfeRecibido_IdEmpresa { get; set; }

        [DataMember]
        public bool CfeRecibido_DomicilioReceptor { get; set; }

        [DataMember]
        public int WidthCfeRecibido_DomicilioReceptor { get; set; }

        [DataMember]
        public bool CfeRecibido_CiudadReceptor { get; set; }

        [DataMember]
        public int WidthCfeRecibido_CiudadReceptor { get; set; }

        [DataMember]
        public bool CfeRecibido_RucEmisor { get; set; }

        [DataMember]
        public int WidthCfeRecibido_RucEmisor { get; set; }

        [DataMember]
        public bool CfeRecibido_TipoMoneda { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TipoMoneda { get; set; }

        [DataMember]
        public bool CfeRecibido_TipoCambio { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TipoCambio { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoNoGravado { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoNoGravado { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoExportacionYAsimilados { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoExportacionYAsimilados { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoImpuestoPercibido { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoImpuestoPercibido { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoIvaEnSuspenso { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoIvaEnSuspenso { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoNetoIvaTasaMinima { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoNetoIvaTasaMinima { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoNetoIvaTasaBasica { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoNetoIvaTasaBasica { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoNetoIvaOtraTasa { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoNetoIvaOtraTasa { get; set; }

        [DataMember]
        public bool CfeRecibido_IvaTasaMinima { get; set; }

        [DataMember]
        public int WidthCfeRecibido_IvaTasaMinima { get; set; }

        [DataMember]
        public bool CfeRecibido_IvaTasaBasica { get; set; }

        [DataMember]
        public int WidthCfeRecibido_IvaTasaBasica { get; set; }

        [DataMember]
        public bool CfeRecibido_TotalIvaTasaMinima { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TotalIvaTasaMinima { get; set; }

        [DataMember]
        public bool CfeRecibido_TotalIvaTasaBasica { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TotalIvaTasaBasica { get; set; }

        [DataMember]
        public bool CfeRecibido_TotalIvaOtraTasa { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TotalIvaOtraTasa { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoTotal { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoTotal { get; set; }

        [DataMember]
        public bool CfeRecibido_TotalMontoRetenido { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TotalMontoRetenido { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoNoFacturable { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoNoFacturable { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoTotalAPagar { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoTotalAPagar { get; set; }

        [DataMember]
        public bool CfeRecibido_MontoPendiente { get; set; }

        [DataMember]
        public int WidthCfeRecibido_MontoPendiente { get; set; }

        [DataMember]
        public bool CfeRecibido_FormaPago { get; set; }

        [DataMember]
        public int WidthCfeRecibido_FormaPago { get; set; }

        [DataMember]
        public bool CfeRecibido_IdentificacionCompra { get; set; }

        [DataMember]
        public int WidthCfeRecibido_IdentificacionCompra { get; set; }

        [DataMember]
        public bool CfeRecibido_TotalCreditosFiscales { get; set; }

        [DataMember]
        public int WidthCfeRecibido_TotalCreditosFiscales { get; set; }

        [DataMember]
        public bool EmisorReceptor_RazonSocial { get; set; }

        [DataMember]
        public int WidthEmisorReceptor_RazonSocial { get; set; }

        [DataMember]
        public bool CfeRecibido_Adenda { get; set; }

        [DataMember]
        public int WidthCfeRecibido_Adenda { get; set; }

        /// <summary>
        /// Declared as bool?, so its PropertyType is Nullable&lt;bool&gt;, not bool. ObtenerCabezal
        /// therefore never lists it and ObtenerAnchosColumnas ignores it, whatever its value; null,
        /// false and true are three distinct serialized states.
        /// </summary>
        [DataMember]
        public bool? DetalleCfe { get; set; }

        [DataMember]
        public bool? MedioPagoCfe { get; set; }

        [DataMember]
        public bool? Referencias { get; set; }

        /// <summary>
        /// Sets seven flags to true, CfeRecibido_TipoCfe through CfeRecibido_MontoTotalAPagar
        /// below, and never clears any, so flags already set stay set and widths are untouched. On
        /// a fresh instance, ObtenerCabezal(';') then yields these seven names joined by six
        /// separators. ObtenerAnchosColumnas yields their widths 235, 70, 90, 105, 320, 190 and
        /// 160, in whatever order reflection returns the properties.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            this.CfeRecibido_TipoCfe = true;
            this.CfeRecibido_Serie = true;
            this.CfeRecibido_Numero = true;
            this.CfeRecibido_RucEmisor = true;
            this.EmisorReceptor_RazonSocial = true;
            this.CfeRecibido_FechaComprobante = true;
            this.CfeRecibido_MontoTotalAPagar = true;
        }
    }
}
