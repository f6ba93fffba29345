/*
 * A plain data holder for one company row: every member is an auto-implemented property with no
 * logic, validation or link to any other property. Nullable members can be left null to mean not
 * given, while the non-nullable bools and ints read false or 0 until assigned, so those defaults
 * can't be told apart from an explicit false or 0. Whatever fills the object is solely responsible
 * for keeping related values, such as a number and its date, consistent.
 */
using System;

namespace GestionCFE.Controllers
{
    public partial class EmpresaController
    {
        /// <summary>The row of the company list (GetEmpresas/GetEmpresasInicial).</summary>
        public partial class EmpresaVM
        {
            /// <summary>
            /// Reads 0 until assigned; nothing here marks 0 as invalid.
            /// </summary>
            public int Id { get; set; }
            public string RazonSocial { get; set; }
            public string NombreFantasia { get; set; }
            /// <summary>
            /// Three states: true, false, or null when the value wasn't supplied.
            /// </summary>
            public bool? Deshabilitada { get; set; }
            public string RUT { get; set; }
            public string Email { get; set; }
            public string Telefono { get; set; }
            public string Domicilio { get; set; }
            /// <summary>
            /// Same three states as Deshabilitada; null is distinct from false.
            /// </summary>
            public bool? CambiosEnVuelo { get; set; }
            /// <summary>
            /// All the tax-rate properties are nullable decimals, so a missing rate is null rather
            /// than 0, and any decimal, negative included, is accepted.
            /// </summary>
            public decimal? TasasImpositivasIVACeroTributa { get; set; }
            public decimal? TasasImpositivasIVABasicoTributa { get; set; }
            public decimal? TasasImpositivasIVAMinimoTributa { get; set; }
            public decimal? TasasImpositivasIVAB { get; set; }
            public decimal? TasasImpositivasAdicionalTributa { get; set; }
            public decimal? TasasImpositivasBasicoNOTributa { get; set; }
            public decimal? TasasImpositivasMinimoNOTributa { get; set; }
            public decimal? TasasImpositivasExportacion { get; set; }
            public decimal? TasasImpositivasIVAMinimosExento_26_137 { get; set; }
            public decimal? TasasImpositivasIVABasicosExento_26_137 { get; set; }
            public decimal? TasasImpositivasEspecial_14_2 { get; set; }
            /// <summary>
            /// Each number string is paired by name with a nullable date, but either can be set
            /// without the other.
            /// </summary>
            public string NroGros { get; set; }
            public DateTime? FechaGros { get; set; }
            public string NroSimple { get; set; }
            public DateTime? FechaSimple { get; set; }
            public string NroMinimo { get; set; }
            public DateTime? FechaMinimo { get; set; }
            public string NroResolAFE { get; set; }
            public DateTime? FechaResolAFE { get; set; }
            public string NroResolPapel { get; set; }
            public DateTime? FechaResolPapel { get; set; }
            /// <summary>
            /// The renewal date, the day count and the validity flag are stored separately, not
            /// derived from one another here, so they can disagree if filled inconsistently.
            /// </summary>
            public DateTime? FechaRenovacionCertificado { get; set; }
            /// <summary>
            /// A plain int with no range check; it can hold 0 or a negative count.
            /// </summary>
            public int DiasParaVencerCertificado { get; set; }
            public bool CertificadoVigente { get; set; }
            /// <summary>
            /// Nullable like the other switches; InfoDemo is free text that nothing ties to this
            /// value.
            /// </summary>
            public bool? Demo { get; set; }
            public string InfoDemo { get; set; }
            public bool? EnvioFacturasBloqueado { get; set; }
            /// <summary>
            /// Non-nullable, so these switches read false when the filler doesn't set them.
            /// </summary>
            public bool ConCFEAdenda { get; set; }
            public bool DeCobranza { get; set; }
            public bool DeCobranzaRenov { get; set; }
            public bool ConComprobanteYAdenda { get; set; }
            /// <summary>
            /// Free-text strings; null when unset, with no length or content check.
            /// </summary>
            public string PassEncFactDes { get; set; }
            public string ObservOCuotasFact { get; set; }
            public string PassEncFactRec { get; set; }
            public string PassEncNotaDebitoDes { get; set; }
            public string PassEncNotaDebitoRec { get; set; }
            public string PassEncNotaCreditoDes { get; set; }
            public string PassEncNotaCreditoRec { get; set; }
            public string TicketEncFact { get; set; }
            public string TicketEncND { get; set; }
            public string TicketEncNC { get; set; }
            /// <summary>
            /// Held as strings, not bools, so any text value passes through unchanged.
            /// </summary>
            public string CambiaIVAaOtroValor { get; set; }
            public string PasaPrecioUnitarioFinal { get; set; }
            /// <summary>
            /// Seventeen non-nullable switches, one per document kind, all false until set.
            /// </summary>
            public bool ConRangoPredeterminadoTipoDocumentoCFERazonSocial { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFFFacturaCompra { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFCTicket { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFETicket { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFEBoleta { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFENotaCredito { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFENotaCreditoELectronica { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFENotaDebito { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFENotaDebitoElectronica { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFEResguardo { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFEResguardoElectronica { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFERemito { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFERemitoElectronica { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFExpResguardo { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFExpResguardoElectronica { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFExpRemito { get; set; }
            public bool ConRangoPredeterminadoTipoDocumentoCFExpRemitoElectronica { get; set; }
            /// <summary>
            /// Nullable ints per document kind, null when unset; nothing checks them against the
            /// matching ConRangoPredeterminado switches.
            /// </summary>
            public int? RTDCFCTicket { get; set; }
            public int? RTDCFCeTicket { get; set; }
            public int? RTDCFERazonSocial { get; set; }
            public int? RTDCFEBoleta { get; set; }
            public int? RTDCFENotaCreditoElectronica { get; set; }
            public int? RTDCFENotaDebitoElectronica { get; set; }
            public int? RTDCFEResguardoElectronica { get; set; }
            public int? RTDCFERemitoElectronica { get; set; }
            public int? RTDCFFFacturaCompra { get; set; }
            public int? RTDCFExpFactura { get; set; }
            public int? RTDCFExpeFactura { get; set; }
            public int? RTDCFExpNotaCredito { get; set; }
            public int? RTDCFExpNotaDebito { get; set; }
            public int? RTDCFExpeNotaCredito { get; set; }
            public int? RTDCFExpeNotaDebito { get; set; }
            public int? RTDCFExpeResguardo { get; set; }
            public int? RTDCFExpeRemito { get; set; }
            public int? RTDCFFacturaEN { get; set; }
            public int? RTDCFBoletaEN { get; set; }
            public int? RTDCFNotaCreditoEN { get; set; }
            public int? RTDCFNotaDebitoEN { get; set; }
            public int? RTDCFResguardoEN { get; set; }
            public int? RTDCFRemitoEN { get; set; }
            public int? RTDCFExpFacturaEN { get; set; }
            public int? RTDCFExpNotaCreditoEN { get; set; }
            public int? RTDCFExpNotaDebitoEN { get; set; }
            public int? RTDCFExpResguardoEN { get; set; }
            public int? RTDCFExpRemitoEN { get; set; }
            /// <summary>
            /// Format choices kept as plain strings.
            /// </summary>
            public string SeleccionFormatoFactOrd { get; set; }
            public string SeleccionFormatoNC { get; set; }
            public string SeleccionFormatoND { get; set; }
            public string SeleccionFormatoEremito { get; set; }
            public string SeleccionFormatoEresguardo { get; set; }
            /// <summary>
            /// Names ending in AAAammdd are strings, not dates: the text is neither parsed nor
            /// checked for a format here.
            /// </summary>
            public string SeleccionFormatoFactOrdVigenteAAAammdd { get; set; }
            public string SeleccionFormatoNCVigenteAAAammdd { get; set; }
            public string SeleccionFormatoNDVigenteAAAammdd { get; set; }
            public string SeleccionFormatoEremitoVigenteAAAammdd { get; set; }
            public string SeleccionFormatoEresguardoVigenteAAAammdd { get; set; }
            /// <summary>
            /// Same string form as the SeleccionFormato...AAAammdd properties, one per document
            /// kind.
            /// </summary>
            public string EncabezadoFactOrdAAAammdd { get; set; }
            public string EncabezadoNCAAAammdd { get; set; }
            public string EncabezadoNDAAAammdd { get; set; }
            public string EncabezadoEremitoAAAammdd { get; set; }
            public string EncabezadoEresguardoAAAammdd { get; set; }
        }
    }
}
