/*
 * Holds the fixed strings the portal's CFE code matches stored CFE XML against: DGI element names,
 * a few values those elements carry, and numeric codes as enums. XML names are case-sensitive, so
 * a value here finds only elements spelled and cased exactly the same. Being const, each string is
 * copied into every assembly that uses it, so a change takes effect there only after that assembly
 * is rebuilt. The enums give fixed numbers to codes read from IdDoc and to the exchange-rate
 * indicator.
 */
namespace Cylarix.GestionUcfe
{
    /// <summary>
    /// Names the portal's CFE loader (CFEManager.CargarCFE) reads a stored CFE's XML by: the DGI
    /// element names (the header's "emisor" block it reads is IdDoc), and the values it compares
    /// with, as the emission code beside it writes them (CFEManager.CargarCFEMercadoLibre: "monto", "Ajuste de redondeo", "Unidad").
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// This first group is compared with text that the emission side writes into a CFE. A
        /// stored CFE keeps the text it was written with, so changing one of these values alone
        /// makes documents stored earlier stop matching.
        /// </summary>
        public const string AddendaTag = "Adenda";
        public const string DescuentoGlobal = "Ajuste de redondeo";
        public const string DescuentoMonto = "monto";
        public const string ETicket = "eTck";
        public const string Factura = "eFact";
        /// <summary>
        /// Same text as the RuSeguroType member EstadoViolenciaBasadaEnGenero below, whose receiver
        /// data sits in the addenda named by AddendaTag.
        /// </summary>
        public const string IdEstadoViolenciaBasadaEnGeneroTag = "IdEstadoViolenciaBasadaEnGenero";
        /// <summary>
        /// Percepcion and Retencion are single letters compared exactly, so "a" or "R " does not
        /// match.
        /// </summary>
        public const string Percepcion = "A";
        /// <summary>
        /// UYU is the ISO 4217 code of the Uruguayan peso.
        /// </summary>
        public const string Peso = "UYU";
        public const string RemitoTag = "eRem";
        public const string Retencion = "R";
        public const string UnidadMedidaDefecto = "Unidad";

        /// <summary>
        /// From here on each value is a DGI element name. Only the value is matched, whatever the
        /// constant's name: CodIVATagName finds CodItem, MontoTagName finds MntSujetoaRet, and
        /// ValorTagName finds ValorPago.
        /// </summary>
        public const string CPTagName = "CP";
        public const string CantidadTagName = "Cantidad";
        public const string CiudadRecepTagName = "CiudadRecep";
        public const string ClausulaVentaTagName = "ClauVenta";
        public const string CodCFERefTagName = "TpoDocRef";
        public const string CodIVATagName = "CodItem";
        public const string CodMediosPagoTagName = "CodMP";
        public const string CodNCMTagName = "NCM";
        public const string CodPaisMandanteTagName = "Pais";
        public const string CodPaisTagName = "CodPaisRecep";
        public const string CodRetPercTagName = "CodRet";
        public const string CodigoTagName = "Cod";
        /// <summary>
        /// Compl_Fiscal and Compl_Fiscal_Data (SeguroTagName) differ only by a suffix, so only an
        /// exact name match keeps them apart.
        /// </summary>
        public const string ComplementoTransporteTagName = "Compl_Fiscal";
        public const string CompraIDTagName = "CompraID";
        public const string CtaTercerosTagName = "IndPagCta3ros";
        public const string DeptoRecepTagName = "DeptoRecep";
        public const string DescripcionTagName = "DscItem";
        public const string DescuentoMontoDctoTagName = "DescuentoMonto";
        public const string DescuentoPctDctoTagName = "DescuentoPct";
        /// <summary>
        /// In the DGI format DRG_Item is the entry inside DscRcgGlobal, and the DscRcg names below
        /// are its children. The item-level discount and surcharge names are DescuentoPct,
        /// DescuentoMonto, RecargoPct and RecargoMnt.
        /// </summary>
        public const string DescuentoRecargoTagName = "DRG_Item";
        public const string DescuentosRecargosTagName = "DscRcgGlobal";
        public const string DetalleTagName = "Detalle";
        public const string DirRecepTagName = "DirRecep";
        public const string DocMandanteTagName = "DocMdte";
        public const string DocOtrosTagName = "DocRecepExt";
        public const string DocTagName = "DocRecep";
        public const string DscRcgCodDRGlobalTagName = "CodDR";
        public const string DscRcgGlosaTagName = "GlosaDR";
        public const string DscRcgIndFactTagName = "IndFactDR";
        public const string DscRcgNroLinTagName = "NroLinDR";
        public const string DscRcgTpoMovTagName = "TpoMovDR";
        public const string DscRcgTpoValorTagName = "TpoDR";
        public const string DscRcgValorTagName = "ValorDR";
        public const string EmisorTagName = "IdDoc";
        public const string EncabezadoTagName = "Encabezado";
        public const string FchCFERefTagName = "FechaCFEref";
        public const string FchEmisionTagName = "FchEmis";
        public const string FchVencTagName = "FchVenc";
        public const string GDocTagName = "IndGlobal";
        public const string GlosaMediosPagoTagName = "GlosaMP";
        public const string GlosaSubtotalTagName = "GlosaSTI";
        public const string IVATagName = "IVAalDia";
        public const string IndFactTagName = "IndFact";
        public const string IndRefTagName = "NroLinRef";
        public const string InfoAdicionalDocTagName = "InfoAdicionalDoc";
        public const string InfoAdicionalTagName = "InfoAdicional";
        public const string ItemTagName = "Item";
        public const string LugarDestEntregaTagName = "LugarDestEnt";
        public const string MedioPagoTagName = "MedioPago";
        public const string MediosPagoTagName = "MediosPago";
        public const string MndTasaTagName = "MndTC";
        public const string MntIvaTasaMinTagName = "MntIVATasaMin";
        public const string ModalidadVentaTagName = "ModVenta";
        public const string MontoCfeDeReferenciaTagName = "MntCFERef";
        public const string MontoTagName = "MntSujetoaRet";
        public const string NameTitularMediosPagoTagName = "NomTitularMP";
        public const string NomItemTagName = "NomItem";
        public const string NombreMandanteTagName = "NombreMdte";
        public const string NroCFERefTagName = "NroCFERef";
        public const string PaisRecepTagName = "PaisRecep";
        public const string PrecioUnitarioTagName = "PrecioUnitario";
        public const string RazonRefTagName = "RazonRef";
        public const string RecargoMontoDctoTagName = "RecargoMnt";
        public const string RecargoPctDctoTagName = "RecargoPct";
        public const string ReceptorTagName = "Receptor";
        public const string ReferenciaTagName = "Referencia";
        public const string RetencPercIVATagName = "IndAgenteResp";
        public const string RetencPercTagName = "RetencPercep";
        public const string RznSocRecepTagName = "RznSocRecep";
        public const string SecretoProfesionalTagName = "SecProf";
        public const string SeguroTagName = "Compl_Fiscal_Data";
        public const string SubTotalTagName = "MontoItem";
        /// <summary>
        /// In the DGI format STI_Item entries sit inside SubTotInfo, as Item sits inside Detalle
        /// and MedioPago inside MediosPago.
        /// </summary>
        public const string SubtotalInformativoTagName = "STI_Item";
        public const string SubtotalesInformativosTagName = "SubTotInfo";
        public const string TasaMinTagName = "IVATasaMin";
        public const string TasaTagName = "Tasa";
        public const string TipoCodigoTagName = "TpoCod";
        public const string TipoDeCambioCfeDeReferenciaTagName = "TpoCambioCFERef";
        public const string TipoDocMandanteTagName = "TipoDocMdte";
        public const string TipoDocTagName = "TipoDocRecep";
        public const string TipoMonedaCfeDeReferenciaTagName = "TpoMonedaCFERef";
        public const string Tipo_CFETagName = "TipoCFE";
        public const string TitularMediosPagoTagName = "TitularMP";
        public const string TotalesTagName = "Totales";
        public const string TpoCambioTagName = "TpoCambio";
        public const string TpoMonedaTagName = "TpoMoneda";
        public const string UnidadMedidaTagName = "UniMed";
        public const string ValorRetPercTagName = "ValRetPerc";
        public const string ValorSubtotalTagName = "ValSubtotSTI";
        public const string ValorTagName = "ValorPago";
        public const string ViaTransporteTagName = "ViaTransp";
    }

    /// <summary>IdDoc/SecProf: professional secrecy, or a gender-based-violence case (receiver data in the addenda).</summary>
    public enum RuSeguroType
    {
        /// <summary>
        /// The explicit numbers keep the code read from SecProf fixed even if members are reordered
        /// or added. A number with no member, such as 3, still casts to this enum without error.
        /// </summary>
        SecretoProfesional = 1,
        EstadoViolenciaBasadaEnGenero = 2,
    }

    /// <summary>IdDoc/IndPagCta3ros: paid on behalf of third parties.</summary>
    public enum CtaTercerosType
    {
        /// <summary>
        /// CuentaTerceros (1) is the only named value. default(CtaTercerosType) is 0, which has no
        /// name here.
        /// </summary>
        CuentaTerceros = 1,
    }

    /// <summary>The exchange-rate indicator of a foreign-currency purchase.</summary>
    public enum MndTCType
    {
        /// <summary>
        /// Desconocido is 0, the default of any MndTCType field, so a field that is never set reads
        /// as Desconocido rather than Fija.
        /// </summary>
        Desconocido = 0,
        Fija = 1,
    }
}
