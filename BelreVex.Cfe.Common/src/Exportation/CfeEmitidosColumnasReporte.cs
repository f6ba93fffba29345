/*
 * Holds the export settings for a report of emitted CFE records. Each column has a bool that says
 * whether it is selected, and most columns also have an int that holds their width. Both the
 * constructor and the deserialization callback run InitializeWidths, so every width declared here
 * gets its hard-coded default whether the object is built with new or read back by a data contract
 * serializer. Column flags start false, and AsignarCamposPorDefecto, an override of the base class
 * hook, switches on a fixed set of eight columns. Three nullable section flags have no width and
 * stay null until a caller sets them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    /// <summary>
    /// Only members marked DataMember are serialized, and their property names become the
    /// contract's member names. Renaming a property therefore stops previously stored settings from
    /// filling it. The SuppressMessage attribute only silences the CA1506 code analysis rule and
    /// has no effect at run time.
    /// </summary>
    [DataContract]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    public sealed class CfeEmitidosColumnasReporte : ColumnasReporteBase
    {
        #region Constructor

        /// <summary>
        /// A data contract serializer does not run this constructor when it reads an instance,
        /// which is why the same width setup is also hooked below as an OnDeserialized callback.
        /// The new default StreamingContext is passed only to match the callback's signature, and
        /// InitializeWidths never reads it.
        /// </summary>
        public CfeEmitidosColumnasReporte()
        {
            InitializeWidths(new StreamingContext());
        }

        #endregion

        /// <summary>
        /// The serializer calls this after it has filled the data members, so any width read from
        /// stored data is replaced by the value here, while stored bool flags keep what was read. A
        /// width changed in memory therefore survives only until the next serialize and deserialize
        /// round trip. Without the attribute, widths missing from older stored data would stay 0,
        /// because the constructor is skipped during deserialization.
        /// </summary>
        [OnDeserialized]
        private void InitializeWidths(StreamingContext context)
        {
            // Each assignment is independent, so the order has no effect, even though it does not
            // follow the property order (FechaVencimiento and Usuario are set near the end). A
            // column pair added to the class needs its width set here as well, or the width stays
            // 0 after both construction and deserialization. For example, WidthCfeEmitido_Id is 50
            // and WidthCfeEmitido_UrlPublicacion is 320 on every instance, whatever width was
            // stored.
            WidthCfeEmitido_Id = 50;
            WidthCfeEmitido_IdEmpresa = 95;
            WidthCfeEmitido_IdCaja = 80;
            WidthCfeEmitido_Uuid = 260;
            WidthCfeEmitido_FechaAlta = 130;
            WidthCfeEmitido_FechaComprobante = 190;
            WidthCfeEmitido_TipoCfe = 235;
            WidthCfeEmitido_Serie = 70;
            WidthCfeEmitido_Numero = 90;
            WidthCfeEmitido_Anulado = 90;
            WidthCfeEmitido_UrlPublicacion = 320;
            WidthCfeEmitido_EmisorCertificadoFirma = 320;
            WidthCfeEmitido_SerialCertificadoFirma = 315;
            WidthCfeEmitido_IdSobreEmitidoDgi = 160;
            WidthCfeEmitido_RechazadoPorDgi = 165;
            WidthCfeEmitido_ObservadoPorDgi = 165;
            WidthCfeEmitido_EncoladoDgi = 135;
            WidthCfeEmitido_IdSobreEmitidoReceptor = 180;
            WidthCfeEmitido_RechazadoPorReceptor = 195;
            WidthCfeEmitido_FechaFirma = 150;
            WidthCfeEmitido_ValorUi = 135;
            WidthCfeEmitido_MontoEnUi = 120;
            WidthCfeEmitido_CodigoCasaDgi = 195;
            WidthCfeEmitido_TipoMoneda = 100;
            WidthCfeEmitido_TipoCambio = 140;
            WidthCfeEmitido_TipoCambioFiscal = 180;
            WidthCfeEmitido_MontoNoGravado = 165;
            WidthCfeEmitido_MontoExportacionYAsimilados = 245;
            WidthCfeEmitido_MontoImpuestoPercibido = 205;
            WidthCfeEmitido_MontoIvaEnSuspenso = 260;
            WidthCfeEmitido_MontoNetoIvaTasaMinima = 250;
            WidthCfeEmitido_MontoNetoIvaTasaBasica = 245;
            WidthCfeEmitido_MontoNetoIvaOtraTasa = 230;
            WidthCfeEmitido_MontoPendiente = 165;
            WidthCfeEmitido_IvaTasaMinima = 140;
            WidthCfeEmitido_IvaTasaBasica = 135;
            WidthCfeEmitido_TotalIvaTasaMinima = 180;
            WidthCfeEmitido_TotalIvaTasaBasica = 175;
            WidthCfeEmitido_TotalIvaOtraTasa = 160;
            WidthCfeEmitido_MontoTotal = 110;
            WidthCfeEmitido_TotalMontoRetenido = 165;
            WidthCfeEmitido_IdRequerimiento = 160;
            WidthCfeEmitido_TopeUi = 95;
            WidthCfeEmitido_CanalDeEntrada = 140;
            WidthCfeEmitido_MontoNoFacturable = 160;
            WidthCfeEmitido_MontoTotalAPagar = 160;
            WidthCfeEmitidoReceptor_TipoDocRecep = 245;
            WidthCfeEmitidoReceptor_CodPaisRecep = 190;
            WidthCfeEmitidoReceptor_DocRecep = 190;
            WidthCfeEmitidoReceptor_RznSocRecep = 320;
            WidthCfeEmitidoReceptor_DirRecep = 320;
            WidthCfeEmitidoReceptor_CiudadRecep = 215;
            WidthCfeEmitidoReceptor_DeptoRecep = 215;
            WidthCfeEmitidoReceptor_CP = 125;
            WidthCfeEmitidoReceptor_InfoAdicional = 195;
            WidthCfeEmitidoReceptor_IdentificacionCompra = 190;
            WidthCfeEmitido_TotalCreditosFiscales = 220;
            WidthCfeEmitido_FormaPago = 120;
            WidthCfeEmitido_Adenda = 320;
            WidthCfeEmitido_FechaVencimiento = 190;
            WidthCfeEmitido_Usuario = 120;

            // The three auxiliary columns are set last. Like the widths above, they are reset on
            // every deserialization.
            WidthDatosAuxiliarExportacionCfeEmitido_InfoAdicionalEmisor = 300;
            WidthDatosAuxiliarExportacionCfeEmitido_InfoAdicionalCFE = 300;
            WidthDatosAuxiliarExportacionCfeEmitido_FechaValor = 190;
        }

        #region Columnas Cfe Emitido

        /// <summary>
        /// Each column comes as a pair: the bool selects the column and the Width int holds its
        /// width. Bool properties default to false, so a fresh instance selects no column until
        /// AsignarCamposPorDefecto runs or a caller sets flags. The widths, by contrast, are
        /// already filled by the constructor.
        /// </summary>
        [DataMember] public bool CfeEmitido_Id { get; set; }
        [DataMember] public int WidthCfeEmitido_Id { get; set; }
        [DataMember] public bool CfeEmitido_IdEmpresa { get; set; }
        [DataMember] public int WidthCfeEmitido_IdEmpresa { get; set; }
        /// <summary>
        /// CfeEmitido_ConvertirAPesos has no Width partner, unlike the flags around it.
        /// InitializeWidths sets nothing for it, and AsignarCamposPorDefecto does not turn it on,
        /// so it stays false unless set directly or read as true from stored data.
        /// </summary>
        [DataMember] public bool CfeEmitido_ConvertirAPesos { get; set; }
        [DataMember] public bool CfeEmitido_IdCaja { get; set; }
        [DataMember] public int WidthCfeEmitido_IdCaja { get; set; }
        [DataMember] public bool CfeEmitido_Uuid { get; set; }
        [DataMember] public int WidthCfeEmitido_Uuid { get; set; }
        [DataMember] public bool CfeEmitido_FechaAlta { get; set; }
        [DataMember] public int WidthCfeEmitido_FechaAlta { get; set; }
        [DataMember] public bool CfeEmitido_FechaComprobante { get; set; }
        [DataMember] public int WidthCfeEmitido_FechaComprobante { get; set; }
        [DataMember] public bool CfeEmitido_TipoCfe { get; set; }
        [DataMember] public int WidthCfeEmitido_TipoCfe { get; set; }
        [DataMember] public bool CfeEmitido_Serie { get; set; }
        [DataMember] public int WidthCfeEmitido_Serie { get; set; }
        [DataMember] public bool CfeEmitido_Numero { get; set; }
        [DataMember] public int WidthCfeEmitido_Numero { get; set; }
        [DataMember] public bool CfeEmitido_Anulado { get; set; }
        [DataMember] public int WidthCfeEmitido_Anulado { get; set; }
        [DataMember] public bool CfeEmitido_UrlPublicacion { get; set; }
        [DataMember] public int WidthCfeEmitido_UrlPublicacion { get; set; }
        [DataMember] public bool CfeEmitido_EmisorCertificadoFirma { get; set; }
        [DataMember] public int WidthCfeEmitido_EmisorCertificadoFirma { get; set; }
        [DataMember] public bool CfeEmitido_SerialCertificadoFirma { get; set; }
        [DataMember] public int WidthCfeEmitido_SerialCertificadoFirma { get; set; }
        [DataMember] public bool CfeEmitido_IdSobreEmitidoDgi { get; set; }
        [DataMember] public int WidthCfeEmitido_IdSobreEmitidoDgi { get; set; }
        [DataMember] public bool CfeEmitido_RechazadoPorDgi { get; set; }
        [DataMember] public int WidthCfeEmitido_RechazadoPorDgi { get; set; }
        [DataMember] public bool CfeEmitido_ObservadoPorDgi { get; set; }
        [DataMember] public int WidthCfeEmitido_ObservadoPorDgi { get; set; }
        [DataMember] public bool CfeEmitido_EncoladoDgi { get; set; }
        [DataMember] public int WidthCfeEmitido_EncoladoDgi { get; set; }
        [DataMember] public bool CfeEmitido_IdSobreEmitidoReceptor { get; set; }
        [DataMember] public int WidthCfeEmitido_IdSobreEmitidoReceptor { get; set; }
        [DataMember] public bool CfeEmitido_RechazadoPorReceptor { get; set; }
        [DataMember] public int WidthCfeEmitido_RechazadoPorReceptor { get; set; }
        [DataMember] public bool CfeEmitido_FechaFirma { get; set; }
        [DataMember] public int WidthCfeEmitido_FechaFirma { get; set; }
        [DataMember] public bool CfeEmitido_FechaVencimiento { get; set; }
        [DataMember] public int WidthCfeEmitido_FechaVencimiento { get; set; }
        [DataMember] public bool CfeEmitido_ValorUi { get; set; }
        [DataMember] public int WidthCfeEmitido_ValorUi { get; set; }
        [DataMember] public bool CfeEmitido_MontoEnUi { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoEnUi { get; set; }
        [DataMember] public bool CfeEmitido_CodigoCasaDgi { get; set; }
        [DataMember] public int WidthCfeEmitido_CodigoCasaDgi { get; set; }
        [DataMember] public bool CfeEmitido_TipoMoneda { get; set; }
        [DataMember] public int WidthCfeEmitido_TipoMoneda { get; set; }
        [DataMember] public bool CfeEmitido_TipoCambio { get; set; }
        [DataMember] public int WidthCfeEmitido_TipoCambio { get; set; }
        [DataMember] public bool CfeEmitido_TipoCambioFiscal { get; set; }
        [DataMember] public int WidthCfeEmitido_TipoCambioFiscal { get; set; }
        [DataMember] public bool CfeEmitido_MontoNoGravado { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoNoGravado { get; set; }
        [DataMember] public bool CfeEmitido_MontoExportacionYAsimilados { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoExportacionYAsimilados { get; set; }
        [DataMember] public bool CfeEmitido_MontoImpuestoPercibido { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoImpuestoPercibido { get; set; }
        [DataMember] public bool CfeEmitido_MontoIvaEnSuspenso { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoIvaEnSuspenso { get; set; }
        [DataMember] public bool CfeEmitido_MontoNetoIvaTasaMinima { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoNetoIvaTasaMinima { get; set; }
        [DataMember] public bool CfeEmitido_MontoNetoIvaTasaBasica { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoNetoIvaTasaBasica { get; set; }
        [DataMember] public bool CfeEmitido_MontoNetoIvaOtraTasa { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoNetoIvaOtraTasa { get; set; }
        [DataMember] public bool CfeEmitido_IvaTasaMinima { get; set; }
        [DataMember] public int WidthCfeEmitido_IvaTasaMinima { get; set; }
        [DataMember] public bool CfeEmitido_IvaTasaBasica { get; set; }
        [DataMember] public int WidthCfeEmitido_IvaTasaBasica { get; set; }
        [DataMember] public bool CfeEmitido_TotalIvaTasaMinima { get; set; }
        [DataMember] public int WidthCfeEmitido_TotalIvaTasaMinima { get; set; }
        [DataMember] public bool CfeEmitido_TotalIvaTasaBasica { get; set; }
        [DataMember] public int WidthCfeEmitido_TotalIvaTasaBasica { get; set; }
        [DataMember] public bool CfeEmitido_TotalIvaOtraTasa { get; set; }
        [DataMember] public int WidthCfeEmitido_TotalIvaOtraTasa { get; set; }
        [DataMember] public bool CfeEmitido_MontoTotal { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoTotal { get; set; }
        [DataMember] public bool CfeEmitido_TotalMontoRetenido { get; set; }
        [DataMember] public int WidthCfeEmitido_TotalMontoRetenido { get; set; }
        [DataMember] public bool CfeEmitido_IdRequerimiento { get; set; }
        [DataMember] public int WidthCfeEmitido_IdRequerimiento { get; set; }
        [DataMember] public bool CfeEmitido_TopeUi { get; set; }
        [DataMember] public int WidthCfeEmitido_TopeUi { get; set; }
        [DataMember] public bool CfeEmitido_CanalDeEntrada { get; set; }
        [DataMember] public int WidthCfeEmitido_CanalDeEntrada { get; set; }
        [DataMember] public bool CfeEmitido_MontoNoFacturable { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoNoFacturable { get; set; }
        [DataMember] public bool CfeEmitido_MontoTotalAPagar { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoTotalAPagar { get; set; }
        [DataMember] public bool CfeEmitido_MontoPendiente { get; set; }
        [DataMember] public int WidthCfeEmitido_MontoPendiente { get; set; }

        #endregion

        #region Cfe Emitido Datos Receptor

        /// <summary>
        /// The receptor group uses the CfeEmitidoReceptor_ prefix on both flag and width. All ten
        /// of its widths are set in InitializeWidths, and DocRecep and RznSocRecep are part of the
        /// default selection.
        /// </summary>
        [DataMember] public bool CfeEmitidoReceptor_TipoDocRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_TipoDocRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_CodPaisRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_CodPaisRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_DocRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_DocRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_RznSocRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_RznSocRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_DirRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_DirRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_CiudadRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_CiudadRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_DeptoRecep { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_DeptoRecep { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_CP { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_CP { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_InfoAdicional { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_InfoAdicional { get; set; }
        [DataMember] public bool CfeEmitidoReceptor_IdentificacionCompra { get; set; }
        [DataMember] public int WidthCfeEmitidoReceptor_IdentificacionCompra { get; set; }

        #endregion

        /// <summary>
        /// These four pairs sit outside the regions but follow the same flag-and-width pattern.
        /// Their widths are also set in InitializeWidths.
        /// </summary>
        [DataMember] public bool CfeEmitido_TotalCreditosFiscales { get; set; }
        [DataMember] public int WidthCfeEmitido_TotalCreditosFiscales { get; set; }
        [DataMember] public bool CfeEmitido_FormaPago { get; set; }
        [DataMember] public int WidthCfeEmitido_FormaPago { get; set; }
        [DataMember] public bool CfeEmitido_Adenda { get; set; }
        [DataMember] public int WidthCfeEmitido_Adenda { get; set; }
        [DataMember] public bool CfeEmitido_Usuario { get; set; }
        [DataMember] public int WidthCfeEmitido_Usuario { get; set; }

        /// <summary>
        /// These three nullable flags have three states: null, false and true. They have no widths,
        /// and neither InitializeWidths nor AsignarCamposPorDefecto touches them, so they start as
        /// null. Code that reads them must handle null as a case of its own, separate from false.
        /// Stored data can bring back any of the three states.
        /// </summary>
        [DataMember] public bool? DetalleCfe { get; set; }
        [DataMember] public bool? MedioPagoCfe { get; set; }
        [DataMember] public bool? Referencias { get; set; }

        /// <summary>
        /// The auxiliary columns follow the pair pattern, but here the Width prefix goes in front
        /// of the whole DatosAuxiliarExportacionCfeEmitido_ name.
        /// </summary>
        [DataMember] public bool DatosAuxiliarExportacionCfeEmitido_InfoAdicionalEmisor { get; set; }
        [DataMember] public int WidthDatosAuxiliarExportacionCfeEmitido_InfoAdicionalEmisor { get; set; }
        [DataMember] public bool DatosAuxiliarExportacionCfeEmitido_InfoAdicionalCFE { get; set; }
        [DataMember] public int WidthDatosAuxiliarExportacionCfeEmitido_InfoAdicionalCFE { get; set; }
        [DataMember] public bool DatosAuxiliarExportacionCfeEmitido_FechaValor { get; set; }
        [DataMember] public int WidthDatosAuxiliarExportacionCfeEmitido_FechaValor { get; set; }

        /// <summary>
        /// Only sets eight flags to true and clears none, so flags that are already on stay on.
        /// Calling it twice gives the same result as calling it once. Widths and the nullable flags
        /// are left as they are. For example, an instance that already has CfeEmitido_Uuid set to
        /// true ends with nine flags on, not eight. A caller that wants exactly the defaults must
        /// clear the other flags first.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            // Six of the defaults come from the record's own columns, and the last two come from
            // the receptor group.
            CfeEmitido_TipoCfe = true;
            CfeEmitido_Serie = true;
            CfeEmitido_Numero = true;
            CfeEmitido_FechaComprobante = true;
            CfeEmitido_Anulado = true;
            CfeEmitido_MontoTotalAPagar = true;
            CfeEmitidoReceptor_DocRecep = true;
            CfeEmitidoReceptor_RznSocRecep = true;
        }
    }
}
