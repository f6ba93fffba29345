/*
 * Static helpers that turn a deserialized CFE into the tables of the report DataSet and then add
 * the derived data the printed layouts need. LoadReportTables flattens the CFE through GetAttribs
 * into a map from property name to object, then fills each table of the same name, routing enum
 * values through ObtenerEnumerado into the Spanish labels of the Format* methods.
 * ReportGenerator.PrepareReport calls LoadReportTables, LoadComplementoFiscal and
 * LoadExtraInformation in that order, and the later steps match on the labels the earlier ones
 * wrote, so changing a label's text changes behaviour downstream. Several methods are hand-kept
 * inverses: FormatTipoCFE with ReFormatTipoCfe, and FormatTpoMoneda with FormatSimboloMoneda and
 * ReformatTipoMoneda. The rest builds the QR link from the signed XML, picks the ReporteProp
 * configuration file, stamps page footers on a PDF, and writes PDFs with a matching properties
 * file into a spool folder.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Trx.Exceptions;
using Trx.Utilities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using System.Data.SqlClient;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Trx.Utilities.Dom2Obj;
using System.Data.Odbc;
using BelreVex.Cfe.Common.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Xml.Schema;
using System.Data.Common;
using System.Security.Cryptography.X509Certificates;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Summary description for Utils.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Every country code other than Item260 prints as its enum name.
        /// </summary>
        public static string FormatCodPais(CodPaisType c)
        {
            switch (c)
            {
                case CodPaisType.Item260:
                    return "Otro";
                default:
                    return c.ToString();
            }

        }

        /// <summary>
        /// The codes 1, 2, 3, 8 and 9 are the only ones recognised. Any other value prints "error".
        /// </summary>
        public static string FormatViaTransporte(int viaTransporte)
        {
            // Reached through ObtenerValor for any property named ViaTransp, whose raw value is a
            // plain int rather than an enum. The label replaces the number before the row reaches
            // the report, so a CFE carrying 2 prints "Aéreo". Codes 4 to 7 have no case and fall
            // through to the default.
            switch (viaTransporte)
            {
                case 1:
                    return "Marítimo";
                case 2:
                    return "Aéreo";
                case 3:
                    return "Terrestre";
                case 8:
                    return "N/A";
                case 9:
                    return "Otro";
                default:
                    // An unknown code prints the literal text "error" on the document instead of
                    // throwing, so one bad value does not stop the rest of the report from being
                    // generated.
                    return "error";
            }
        }

        /// <summary>
        /// Same approach as FormatViaTransporte, reached through ObtenerValor for any property
        /// named ModVenta. The accepted codes are sparse, so 90 and 99 must be listed on their own,
        /// and every value from 5 to 89 prints "error".
        /// </summary>
        public static string FormatModalidadVta(int modalidadVta)
        {
            switch (modalidadVta)
            {
                case 1:
                    return "Régimen General";
                case 2:
                    return "Consignación";
                case 3:
                    return "Precio Revisable";
                case 4:
                    return "Bienes propios a exclaves aduaneros";
                case 90:
                    return "Régimen General - Exportación de servicios";
                case 99:
                    return "Otras transacciones";
            }
            // The switch has no default, so every value without a case leaves the switch and
            // returns here; a new code needs its own case above or it keeps printing "error".
            return "error";
        }

        /// <summary>
        /// Reached from ObtenerEnumerado for TipoTrasladoType. Item1 and Item2 are the only members
        /// given a label, and any other value prints "error".
        /// </summary>
        public static string FormatTipoTraslado(TipoTrasladoType t)
        {
            switch (t)
            {
                case TipoTrasladoType.Item1:
                    return "Venta";
                case TipoTrasladoType.Item2:
                    return "Traslados internos";
                default:
                    return "error";
            }
        }

        /// <summary>
        /// DocType pairs a numbered member (ItemN) with a named one that share one label, so both
        /// spellings of a document type print the same text. NIE has only its named member in this
        /// switch. ObtenerEnumerado calls this for every property of type DocType, such as the
        /// receptor's document type.
        /// </summary>
        public static string FormatDocType(DocType d)
        {
            switch (d)
            {
                // NIE has no numbered twin here, so it is the only document type that matches on a
                // single member.
                case DocType.NIE:
                    return "NIE";
                case DocType.Item2:
                case DocType.RUC:
                    return "RUC";
                case DocType.Item3:
                case DocType.CI:
                    return "CI";
                case DocType.Item4:
                case DocType.Otro:
                    return "Otro";
                case DocType.Item5:
                case DocType.Pasaporte:
                    return "Pasaporte";
                case DocType.Item6:
                case DocType.DNI:
                    return "DNI";
                case DocType.Item7:
                case DocType.NIFE:
                    return "NIFE";
                default://no deberia pasar por aca
                    return "error";
            }
        }

        /// <summary>
        /// Mirrors FormatDocType for the DocTypemasNIE enum. LoadComplementoFiscal calls it
        /// directly for TipoDocMdte, and ObtenerEnumerado calls it for any other property of this
        /// type. The two switches hold the same labels and must be edited together for the printed
        /// texts to stay alike.
        /// </summary>
        public static string FormatDocTypemasNIE(DocTypemasNIE d)
        {
            switch (d)
            {
                case DocTypemasNIE.NIE:
                    return "NIE";
                case DocTypemasNIE.Item2:
                case DocTypemasNIE.RUC:
                    return "RUC";
                case DocTypemasNIE.Item3:
                case DocTypemasNIE.CI:
                    return "CI";
                case DocTypemasNIE.Item4:
                case DocTypemasNIE.Otro:
                    return "Otro";
                case DocTypemasNIE.Item5:
                case DocTypemasNIE.Pasaporte:
                    return "Pasaporte";
                case DocTypemasNIE.Item6:
                case DocTypemasNIE.DNI:
                    return "DNI";
                case DocTypemasNIE.Item7:
                case DocTypemasNIE.NIFE:
                    return "NIFE";
                default://no deberia pasar por aca
                    return "error";
            }
        }

        /// <summary>
        /// The Spanish names returned here are matched word for word later: FormatSimboloMoneda
        /// picks the symbol from them and ReformatTipoMoneda turns them back into ISO codes.
        /// Editing one label here without editing those two switches makes the symbol fall back to
        /// the name and leaves the code unrestored.
        /// </summary>
        public static string FormatTpoMoneda(TipMonType tipo)
        {
            switch (tipo)
            {
                case TipMonType.ARS:
                    return "Peso argentino";
                case TipMonType.BRL:
                    return "Real brasileño";
                case TipMonType.CAD:
                    return "Dólar canadiense";
                case TipMonType.CLP:
                    return "Peso chileno";
                case TipMonType.CNY:
                    return "Yuan Renminbi de China";
                case TipMonType.COP:
                    return "Peso colombiano";
                case TipMonType.EUR:
                    return "Euro";
                case TipMonType.JPY:
                    return "Yen japonés";
                case TipMonType.MXN:
                    return "Peso mexicano";
                case TipMonType.PYG:
                    return "Guaraní paraguyo";
                case TipMonType.PEN:
                    return "Nuevo sol peruano";
                case TipMonType.USD:
                    return "Dólar estadounidense";
                case TipMonType.UYU:
                    return "Peso uruguayo";
                case TipMonType.VEF:
                    return "Bolívar fuerte venezolano";
                default:
                    // A currency with no case prints its enum member name, and both
                    // FormatSimboloMoneda and ReformatTipoMoneda pass such a name through
                    // unchanged, so it appears as-is in both the symbol and the currency cells.
                    return tipo.ToString();
            }
        }

        /// <summary>
        /// The input is the enum's ToString() name ("Item1"/"Item2"), not a number.
        /// </summary>
        public static string FormatFmaPago(string forma)
        {
            // Reached from ObtenerEnumerado for the four FmaPago enum types of invoices, tickets,
            // export invoices and boletas, each first converted to its member name with
            // ToString().
            switch (forma)
            {
                case "Item1":
                    return "Contado";
                case "Item2":
                    return "Crédito";
                default:
                    return "error";
            }
        }

        /// <summary>
        /// The input is the enum member name "ItemNNN", where NNN is the numeric CFE type.
        /// ReFormatTipoCfe maps the names back to the numeric type.
        /// </summary>
        public static string FormatTipoCFE(string tipo)
        {
            // The returned label becomes IdDoc.TipoCFE. ReportGenerator and the methods below
            // choose layouts, property files and behaviour with Contains on it, and GetQRCode
            // compares it exactly, so a label must keep the substrings those checks look for, such
            // as "e-Ticket", "e-Factura", "Exportación", "Nota" and "Venta por Cuenta Ajena".
            switch (tipo)
            {
                case "Item111":
                    return "e-Factura";
                case "Item112":
                    return "Nota crédito e-Factura";
                case "Item113":
                    return "Nota débito e-Factura";
                case "Item101":
                    return "e-Ticket";
                case "Item102":
                    return "Nota crédito e-Ticket";
                case "Item103":
                    return "Nota débito e-Ticket";
                case "Item181":
                    return "e-Remito";
                case "Item182":
                    return "e-Resguardo";
                case "Item121":
                    return "e-Factura Exportación";
                // The export notes read "Nota de Crédito de e-Factura Exportación", which still
                // contains "e-Factura Exportación", so every Contains check groups them with the
                // export invoice and they use the same layout and property files.
                case "Item122":
                    return "Nota de Crédito de e-Factura Exportación";
                case "Item123":
                    return "Nota de Débito de e-Factura Exportación";
                case "Item124":
                    return "e-Remito de Exportación";
                case "Item131":
                    return "e-Ticket Venta por Cuenta Ajena";
                case "Item132":
                    return "Nota de Crédito de e-Ticket Venta por Cuenta Ajena";
                case "Item133":
                    return "Nota de Débito de e-Ticket Venta por Cuenta Ajena";
                case "Item141":
                    return "e-Factura Venta por Cuenta Ajena";
                case "Item142":
                    return "Nota de Crédito de e-Factura Venta por Cuenta Ajena";
                case "Item143":
                    return "Nota de Débito de e-Factura Venta por Cuenta Ajena";
                case "Item151":
                    return "e-Boleta de entrada";
                case "Item152":
                    return "Nota de Crédito de e-Boleta de entrada";
                case "Item153":
                    return "Nota de Débito de e-Boleta de entrada";
                // Contingency types end with " (contingencia)", so Contains checks treat each one
                // like its base type. GetQRCode compares exactly and therefore lists both forms
                // side by side.
                case "Item211":
                    return "e-Factura (contingencia)";
                case "Item212":
                    return "Nota crédito e-Factura (contingencia)";
                case "Item213":
                    return "Nota débito e-Factura (contingencia)";
                case "Item201":
                    return "e-Ticket (contingencia)";
                case "Item202":
                    return "Nota crédito e-Ticket (contingencia)";
                case "Item203":
                    return "Nota débito e-Ticket (contingencia)";
                case "Item281":
                    return "e-Remito (contingencia)";
                case "Item282":
                    return "e-Resguardo (contingencia)";
                case "Item221":
                    return "e-Factura Exportación (contingencia)";
                case "Item222":
                    return "Nota de Crédito de e-Factura Exportación (contingencia)";
                case "Item223":
                    return "Nota de Débito de e-Factura Exportación (contingencia)";
                case "Item224":
                    return "e-Remito de Exportación (contingencia)";
                case "Item231":
                    return "e-Ticket Venta por Cuenta Ajena (contingencia)";
                case "Item232":
                    return "Nota de Crédito de e-Ticket Venta por Cuenta Ajena (contingencia)";
                case "Item233":
                    return "Nota de Débito de e-Ticket Venta por Cuenta Ajena (contingencia)";
                case "Item241":
                    return "e-Factura Venta por Cuenta Ajena (contingencia)";
                case "Item242":
                    return "Nota de Crédito de e-Factura Venta por Cuenta Ajena (contingencia)";
                case "Item243":
                    return "Nota de Débito de e-Factura Venta por Cuenta Ajena (contingencia)";
                case "Item251":
                    return "e-Boleta de entrada (contingencia)";
                case "Item252":
                    return "Nota de Crédito de e-Boleta de entrada (contingencia)";
                case "Item253":
                    return "Nota de Débito de e-Boleta de entrada (contingencia)";
                // An unknown name prints "error". ReFormatTipoCfe maps "error" to "error" again,
                // so the QR link would carry that text as its type. ObtenerNombreReporte finds
                // none of its substrings in it and throws "tipo de comprobante desconocido".
                default:
                    return "error";
            }
        }

        /// <summary>
        /// Used twice by LoadExtraInformation: for the DescRet column of every RetencPercep row,
        /// and on e-Resguardo documents for the item name, where the code is the first '|' field of
        /// the joined RetencPercep string that LoadReportTables built.
        /// </summary>
        public static string FormatDescRet(string codRet)
        {
            // Dashes and slashes are removed first, so a code written with separators (dashes or
            // slashes) matches the 7-digit keys below. Unknown codes are returned stripped but
            // otherwise unchanged.
            codRet = codRet.Replace("-", ""); codRet = codRet.Replace("/", "");
            // For example "1144-131" and "1144/131" both become "1144131" and print "RETENCION
            // MENSUAL PF". A code with other separators, such as spaces or dots, reaches the
            // default unchanged.
            switch (codRet)
            {
                case "1144131":
                    return "RETENCION MENSUAL PF";
                case "1144132":
                    return "AJUSTE ANUAL PF";
                case "1144133":
                    return "RETENCION COMPLEMENTARIA";
                case "1144134":
                    return "AFAP- RETENCION MENSUAL";
                case "1144135":
                    return "RETENCION CORRESP. A EJERCICIOS ANTERIORES";
                case "1144137":
                    return "RETENCION MENSUAL NF";
                case "1144138":
                    return "AJUSTE ANUAL NF";
                case "1144139":
                    return "FONASA - RETENCION MENSUAL";
                case "1145141":
                    return "RETENCION MENSUAL";
                case "1145142":
                    return "AJUSTE ANUAL";
                case "1145143":
                    return "RETENCION COMPLEMENTARIA";
                case "1145145":
                    return "RETENCION CORRESP. A EJERCICIOS ANTERIORES";
                case "1146051":
                    return "RET. S/INT. DE DEPOSITOS M/N Y UI A MAS DE 1 AÑO";
                case "1146052":
                    return "RET. S/INT. DE DEPOSITOS M/N A 1 AÑO O MENOS";
                case "1146053":
                    return "RET. S/INT. DE OBL Y OTROS TITULOS A MAS DE 3 AÑOS";
                case "1146054":
                    return "RET. S/RESTANTES RENTAS FINANCIERAS";
                case "1146061":
                    return "RET. S/RENTAS VITALICIAS, SEGUROS Y SIMILAR";
                case "1146062":
                    return "RET. S/RESTANTES RENTAS DE CAPITAL MOBILIARIO";
                case "1146063":
                    return "RET. S/DIVIDENDOS Y UTILIDADES PAGADAS";
                case "1146064":
                    return "RET. S/DER. FEDERATIVOS, DE IMAGEN Y SIM DEP. ";
                case "1146065":
                    return "RET. S/DERECHOS DE AUTOR DE OBRAS LIT, ART O CIENTIFICAS";
                case "1146066":
                    return "RET. S/DIVID. Y UTIL. ORIGEN - NUM. 2, ART.3, T.7";
                case "1146067":
                    return "RET. S/REND. CAP. MOB. PROV. DE ENTIDAD. NO RESIDEN.";
                case "1146081":
                    return "RET. POR INC. PATRIMONIALES S/BS. MUEBLES ADQ. REMATE";
                case "1146082":
                    return "RET. POR OTROS INC. PATRIMONIALES - Art 44 BIS DEC. 148/007";
                case "1146085":
                    return "RET. POR INC. PATRIM. S/PREMIOS JUEGOS AZAR -CARRERAS CABALLOS";
                case "1146136":
                    return "RET. S/RENTAS DE TRABAJADORES INDEPENDIENTE";
                case "1146153":
                    return "RET. S/REND DE OBL Y OTROS TITULOS A MAS DE 3 AÑOS";
                case "1146154":
                    return "RET. S/RESTANTES RENTAS FINANCIERAS";
                case "1146161":
                    return "RET. S/RENTAS VITALICIAS, SEGUROS Y SIMILARES";
                case "1146162":
                    return "RET. S/RESTANTES RENTAS DE CAPITAL MOBILIARIO";
                case "1146163":
                    return "RET. S/DIVIDENDOS Y UTILIDADES PAGADAS";
                case "1146164":
                    return "RET. S/DER. FEDERATIVOS, DE IMAGEN Y SIM DEP. ";
                case "1146165":
                    return "RET. S/DERECHOS DE AUTOR DE OBRAS LIT, ART O CIENTIFICAS";
                case "1146166":
                    return "RET. S/DIVID. Y UTIL. ORIGEN - NUM. 2, ART.3, T.7";
                case "1146167":
                    return "RET. S/REND. CAP. MOB. PROV. DE ENTIDAD. NO RESIDEN.";
                case "1146171":
                    return "RET. S/ARREND Y OTRAS RENTAS DE CAPITAL INMOBILIARIO";
                case "1146172":
                    return "RET. S/ARREND REALIZADA POR OTRO AGENTE";
                case "1146175":
                    return "RET. S/ARREND. REALIZ. A LA ENTIDAD ADMINSTRADORA";
                case "1146176":
                    return "RET. S/ARRENDAMIENTOS A TURISTAS";
                case "1146181":
                    return "RET. POR INC. PATRIMONIALES S/BS. MUEBLES ADQ. REM";
                case "1146182":
                    return "RET. POR OTROS INC. PATRIMONIALES - Art 44 BIS DEC. 148/007";
                case "1146185":
                    return "RET. POR INC. PATRIM. S/PREMIOS JUEGOS AZAR -CARRERAS CABALLOS";
                case "1246031":
                    return "RET. S/RENTAS DE TRABAJADORES DEPENDIENTES";
                case "1246036":
                    return "RET. S/RENTAS DE TRABAJADORES INDEPENDIENTES";
                case "1246037":
                    return "RET. S/RENTAS TRABAJ. INDEPEND.–CONV. DOBLE IMPOS";
                case "1246041":
                    return "RET. S/PASIVIDADES";
                case "1246051":
                    return "RET. S/INT. DE DEPOSITOS M/N Y UI A MAS DE UN AÑO";
                case "1246052":
                    return "RET. S/INT. DE DEPOSITOS M/N A 1 AÑO O MENOS";
                case "1246053":
                    return "RET. S/INT. DE OBL Y OTROS TITULOS A MAS DE 3 AÑOS";
                case "1246054":
                    return "RET. S/RESTANTES RENTAS FINANCIERAS";
                case "1246055":
                    return "RET. S/ INTERESES – CONV. DOBLE IMPOS";
                case "1246056":
                    return "RET. S/ INTERESES – BONT";
                case "1246061":
                    return "RET. S/RENTAS VITALICIAS. SEGUROS Y SIMILARES";
                case "1246062":
                    return "RET. S/RESTANTES RENTAS DE CAPITAL MOBILIARIO";
                case "1246063":
                    return "RET. S/DIVIDENDOS Y UTILIDADES PAGADAS";
                case "1246064":
                    return "RET. S/DER FEDERATIVOS Y SIM DE DEP. ";
                case "1246065":
                    return "RET. S/DIVID. Y UTILID. PAGADAS–CONV. DOBLE IMPOS";
                case "1246066":
                    return "RET. S/DER FEDE, IMAG, SIM DE DEP.–CONV DOBLE IMPOS";
                case "1246067":
                    return "RET. S/GANAN. DE CAPITAL MOBILIA.–CONV DOBLE IMPOS";
                case "1246071":
                    return "RET. S/ARREND Y OTRAS RENTAS DE CAPITAL INMOBILIARIO";
                case "1246072":
                    return "RET. S/ARREND REALIZADA POR OTRO AGENTE";
                case "1246076":
                    return "RET. SOBRE ARRENDAMIENTOS A TURISTAS";
                case "1246081":
                    return "RET. POR INC. PATRIMONIALES S/BS. MUEBLES ADQ. REMATE ";
                case "1246082":
                    return "RET. POR OTROS INC. PATRIMONIALES SEGUN DTO. 155/008 ";
                case "1246091":
                    return "RET. S/RENTAS DE ACT. EMPRESARIALES Y ASIMILADAS";
                case "1246092":
                    return "RET. S/RENTAS DE ACT. EMPRESARIALES INTERNACIONAL";
                case "1246093":
                    return "RET. S/ RENTAS DE ACT. EMPRESAR.–CONV DOBLE IMPOS";
                case "1246131":
                    return "RET. S/RENTAS DE TRABAJADORES DEPENDIENTES";
                case "1246136":
                    return "RET. S/RENTAS DE TRABAJADORES INDEPENDIENTES";
                case "1246137":
                    return "RET. S/RENTAS TRABAJ. INDEPEND.–CONV. DOBLE IMPOS";
                case "1246141":
                    return "RET. S/PASIVIDADES";
                case "1246153":
                    return "RET. S/INT. DE OBL Y OTROS TITULOS A MAS DE 3 AÑOS";
                case "1246154":
                    return "RET. S/RESTANTES RENTAS FINANCIERAS";
                case "1246155":
                    return "RET. S/ INTERESES – CONV. DOBLE IMPOS.";
                case "1246156":
                    return "RET. S/ INTERESES – BONT";
                case "1246161":
                    return "RET. S/RENTAS VITALICIAS. SEGUROS Y SIMILARES";
                case "1246162":
                    return "RET. S/RESTANTES RENTAS DE CAPITAL MOBILIARIO";
                case "1246163":
                    return "RET. S/DIVIDENDOS Y UTILIDADES PAGADAS";
                case "1246164":
                    return "RET. S/DER FEDERATIVOS Y SIM DE DEP. ";
                case "1246165":
                    return "RET. S/DIVID. Y UTILID. PAGADAS–CONV. DOBLE IMPOS.";
                case "1246166":
                    return "RET. S/DER FEDE, IMAG, SIM DE DEP.–CONV DOBLE IMPO";
                case "1246167":
                    return "RET. S/GANAN. DE CAPITAL MOBILIA.–CONV DOBLE IMPOS";
                case "1246168":
                    return "RET. S/DER FEDE, IMAG, SIM DE DEP.– BONT";
                case "1246169":
                    return "RET. S/GANAN. DE CAPITAL MOBILIA.– BONT";
                case "1246171":
                    return "RET. S/ARREND Y OTRAS RENTAS DE CAPITAL INMOBILIARIO";
                case "1246172":
                    return "RET. S/ARREND REALIZADA POR OTRO AGENTE\u00A0\u00A0\u00A0\u00A0\u00A0";
                case "1246175":
                    return "RET. S/ARREND. REALIZ. A LA ENTIDAD ADMINSTRADORA";
                case "1246176":
                    return "RET. S/ARRENDAMIENTOS A TURISTAS";
                case "1246177":
                    return "RET. S/ARRENDAMIENTOS - BONT";
                case "1246178":
                    return "RET. S/ARREND REALIZADA POR OTRO AGENTE - BONT";
                case "1246179":
                    return "RET. S/ARRENDAMIENTOS A TURISTAS - BONT";
                case "1246181":
                    return "RET. POR INC. PATRIMONIALES S/BS. MUEBLES ADQ. REMATE";
                case "1246182":
                    return "RET. POR OTROS INC. PATRIMONIALES SEGUN DTO. 155/008 ";
                case "1246183":
                    return "RET. S/INCREMENTOS PATRIMONIALES - CONV DOBLE IMPOS";
                case "1246184":
                    return "RET. S/INCREMENTOS PATRIMONIALES - BONT";
                case "1246185":
                    return "RET. POR INC. PATRIM. S/PREMIOS JUEGOS AZAR -CARRERAS CABALLOS";
                case "1246191":
                    return "RET. S/RENTAS DE ACT. EMPRESARIALES Y ASIMILADAS";
                case "1246192":
                    return "RET. S/RENTAS DE ACT. EMPRESARIALES INTERNACIONAL";
                case "1246193":
                    return "RET. S/ RENTAS DE ACT. EMPRESAR.–CONV DOBLE IMPOS";
                case "1246194":
                    return "RET. S/ RENTAS DE ACT. EMPRESAR.– BONT";
                case "1246195":
                    return "RET. S/RENTAS X IMPORTACION BIENES - ENTID. BONT VINCULADA";
                case "1246196":
                    return "RESP. SOLIDARIO X EXPORTACION BIENES - ENTID. BONT VINCULADA";
                case "1700048":
                    return "ITP - IMPUESTO A LAS TRANSMISIONES PATRIMONIALES";
                case "1700082":
                    return "IRPF - INCREMENTOS PATRIMONIALES - AG. RET.";
                case "1700083":
                    return "IRNR - INCREMENTOS PATRIMONIALES - AG. RET.";
                case "1701048":
                    return "ITP - IMPUESTO A LAS TRANSMISIONES PATRIMONIALES";
                case "1701082":
                    return "IRPF - INCREMENTOS PATRIMONIALES - AG. RET.";
                case "1701083":
                    return "IRNR - INCREMENTOS PATRIMONIALES - AG. RET.";
                case "1845141":
                    return "RETENCION MENSUAL";
                case "1845142":
                    return "AJUSTE ANUAL";
                case "1845143":
                    return "RETENCION COMPLEMENTARIA";
                case "1845145":
                    return "RETENCION CORRESP A EJERCICIOS ANTERIORES";
                case "1845199":
                    return "RETENCION ADICIONAL AL IMPUESTO";
                case "1892202":
                    return "SEGUROS - INCENDIO";
                case "1892205":
                    return "SEGUROS - VEHICULOS AUTOMOT. O REMOLCAD.";
                case "1892208":
                    return "SEGUROS - ROBO Y RIESGOS SIMILARES";
                case "1892211":
                    return "SEGUROS - RESPONSABILIDAD CIVIL";
                case "1892214":
                    return "SEGUROS - CAUCION";
                case "1892217":
                    return "SEGUROS - TRANSPORTE";
                case "1892220":
                    return "SEGUROS - MARITIMOS";
                case "1892223":
                    return "SSEGUROS - ULT. INC. ART. 2 LEY 16426, INTERPRE. POR LEY 16851";
                case "1892226":
                    return "SEGUROS - OTROS";
                case "1892229":
                    return "SEGUROS - VIDA";
                case "1892232":
                    return "SEGUROS - VIDA OTROS";
                case "1901010":
                    return "IMPUESTO EMERGENCIA SANITARIA COVID - 19";
                case "2142011":
                    return "AG.RET-ADICIONAL MEVIR PLAZA (COD.574) ";
                case "2142012":
                    return "AG.RET-ADICIONAL INIA PLAZA (COD.576) ";
                case "2142021":
                    return "AG.RET-ADICIONAL MEVIR EXPORTACION (COD.584) ";
                case "2142022":
                    return "AG.RET-ADICIONAL INIA EXPORTACION (COD.586) ";
                case "2142101":
                    return "AG.RET-IMEBA MIGRACION ";
                case "2142110":
                    return "AG.RET-IMEBA PLAZA-LANAS (COD.572) ";
                case "2142111":
                    return "AG.RET-IMEBA PLAZA-CUEROS (COD.572) ";
                case "2142112":
                    return "AG.RET-IMEBA PLAZA-GANADO BOVINO (COD.572) ";
                case "2142113":
                    return "AG.RET-IMEBA PLAZA-GANADO OVINO (COD.572) ";
                case "2142114":
                    return "AG.RET-IMEBA PLAZA-GANADO SUINO (COD.572) ";
                case "2142115":
                    return "AG.RET-IMEBA PLAZA-CEREALES Y OLEAGIN.(COD.572) ";
                case "2142116":
                    return "AG.RET-IMEBA PLAZA-LECHE (COD.572) ";
                case "2142117":
                    return "AG.RET-IMEBA PLAZA-PROD.DE AVICULTURA (COD.572)  ";
                case "2142118":
                    return "AG.RET-IMEBA PLAZA-PROD.DE APICULTURA (COD.572)  ";
                case "2142119":
                    return "AG.RET-IMEBA PLAZA-PROD.DE CUNICULTURA (COD.572)  ";
                case "2142120":
                    return "AG.RET-IMEBA PLAZA-FLORES Y SEMILLAS (COD.572)  ";
                case "2142121":
                    return "AG.RET-IMEBA PLAZA-HORTICULTURA Y FRUTIC.(COD.572) ";
                case "2142122":
                    return "AG.RET-IMEBA PLAZA-CITRUS (COD.572) ";
                case "2142123":
                    return "AG.RET-IMEBA PLAZA-RANICULTURA (COD.572)";
                case "2142124":
                    return "AG.RET-IMEBA PLAZA-HELICICULTURA(COD.572)";
                case "2142125":
                    return "AG.RET-IMEBA PLAZA-CRIA DE NANDU(COD.572)";
                case "2142126":
                    return "AG.RET-IMEBA PLAZA-CRIA DE NUTRIAS(COD.572)";
                case "2142127":
                    return "AG.RET-IMEBA PLAZA-PRODUCTOS DE ORIGEN FORESTAL(COD.572) ";
                case "2142128":
                    return "AG.RET-IMEBA PLAZA - RESTANTES PRODUCTOS AGROP. (COD.572)";
                case "2142129":
                    return "AG.RET- IMEBA PLAZA - CAÑA DE AZUCAR (COD.572)";
                case "2142210":
                    return "AG.RET-IMEBA EXPORTACION-LANAS (COD.582) ";
                case "2142211":
                    return "AG.RET-IMEBA EXPORTACION-CUEROS (COD.582) ";
                case "2142212":
                    return "AG.RET-IMEBA EXPORTACION-GANADO BOVINO (COD.582) ";
                case "2142213":
                    return "AG.RET-IMEBA EXPORTACION-GANADO OVINO (COD.582) ";
                case "2142214":
                    return "AG.RET-IMEBA EXPORTACION-GANADO SUINO (COD.582) ";
                case "2142215":
                    return "AG.RET-IMEBA EXPORTACION-CEREALES Y OLEAGIN.(COD.582) ";
                case "2142216":
                    return "AG.RET-IMEBA EXPORTACION-LECHE (COD.582) ";
                case "2142217":
                    return "AG.RET-IMEBA EXPORTACION-PROD.DE AVICULTURA (COD.582)  ";
                case "2142218":
                    return "AG.RET-IMEBA EXPORTACION-PROD.DE APICULTURA (COD.582)  ";
                case "2142219":
                    return "AG.RET-IMEBA EXPORTACION-PROD.DE CUNICULTURA (COD.582)  ";
                case "2142220":
                    return "AG.RET-IMEBA EXPORTACION-FLORES Y SEMILLAS (COD.582)  ";
                case "2142221":
                    return "AG.RET-IMEBA EXPORTACION-HORTICULTURA Y FRUTIC.(COD.582)   ";
                case "2142222":
                    return "AG.RET-IMEBA EXPORTACION-CITRUS (COD.582) ";
                case "2142223":
                    return "AG.RET-IMEBA EXP.-RANICULTURA (COD.572)";
                case "2142224":
                    return "AG.RET-IMEBA EXP.-HELICICULTURA(COD.572)";
                case "2142225":
                    return "AG.RET-IMEBA EXP.-CRIA DE NANDU(COD.572)";
                case "2142226":
                    return "AG.RET-IMEBA EXP-CRIA DE NUTRIAS(COD.572)";
                case "2142227":
                    return "AG.RET-IMEBA EXP.-PRODUCTOS DE ORIGEN FORESTAL(COD.572) ";
                case "2142228":
                    return "AG.RET-IMEBA EXP-RESTANTES PRODUCTOS AGROP.(COD.572)";
                case "2142229":
                    return "AG.RET- IMEBA EXP - CAÑA DE AZUCAR (COD.572)";
                case "2180048":
                    return "ITP - IMPUESTO A LAS TRASMISIONES PATRIMONIALES ";
                case "2180049":
                    return "ITP - ADICIONAL IMPUESTO A LAS TRASMISIONES PATRIMONIALES ";
                case "2181040":
                    return "REDUCCION DEL IVA – DECRETO 203/014";
                case "2181410":
                    return "REDUCCION ALICUOTA LEY 17.934 ";
                case "2181411":
                    return "REDUCCION ALICUOTA ART.5 DEC. 288/012 ";
                case "2181412":
                    return "CRED. ARRENDAMIENTO TERMINALES ART.12 DEC. 288/012";
                case "2181413":
                    return "REDUCCION TOTAL DEL IVA A TURISTAS NO RESIDENTES";
                case "2181414":
                    return "CREDITO ARRENDAMIENTO A TURISTAS NO RESIDENTES";
                case "2181415":
                    return "REDUCCION DEL IVA - ART.10 DEC. 203/014";
                case "2181416":
                    return "CREDITO PROVEEDOR SOFTWARE HABILITADO - ART. 4 DEC. 206/019";
                case "2181417":
                    return "REDUCCION IVA TEMPORADA DEC. 304/020 - REG. GENERAL";
                case "2181420":
                    return "REDUCCION ALICUOTA LEY 17.934 - IVA MINIMO";
                case "2181421":
                    return "REDUCCION ALICUOTA ART.6 DEC. 288/012";
                case "2181422":
                    return "CRED. ARRENDAMIENTO TERMINALES ART.13 DEC. 288/012";
                case "2181423":
                    return "REDUCCION TOTAL DEL IVA A TURISTAS NO RESIDENTES - IVA MINIMO";
                case "2181425":
                    return "REDUCCION DEL IVA - ART.13 DEC. 203/014";
                case "2181426":
                    return "CREDITO PROVEEDOR SOFTWARE HABILITADO - ART.5 DEC. 206/019";
                case "2181427":
                    return "REDUCCION IVA TEMPORADA DEC. 304/020 - IVA MINIMO";
                case "2181440":
                    return "IMPUTACION DE DIVIDENDOS Y UTILID. FICTOS A CONTRIB. DE IRAE";
                // Many labels in this table end in one or more ordinary spaces. These are returned
                // exactly as written, so a comparison against one of these descriptions must
                // include its spaces.
                case "2183010":
                    return "IVA ";
                case "2183011":
                    return "IVA BANCA DE CUBIERTA COLECTIVA ";
                case "2183021":
                    return "IRIC - REGALIAS, ARREND., USO Y CESION DE USO DE EQUIP. ";
                case "2183022":
                    return "IRIC - REMUNERACIONES DE SERVICIOS TECNICOS ";
                case "2183023":
                    return "IRIC - DIVIDENDOS ";
                case "2183024":
                    return "IRIC - UTILIDADES PERSONAS DEL EXTERIOR ";
                case "2183025":
                    return "IRIC - DERECHOS DE AUTOR ";
                case "2183030":
                    return "IMPUESTO AL PATRIMONIO ";
                case "2183031":
                    return "IMPUESTO AL PATRIMONIO - CONVENIO DOBLE IMPOSICION";
                case "2183040":
                    return "IMPUESTO A LAS COMISIONES ";
                case "2183041":
                    return "IMP. A LA  COMPRA VTA  BS. MUEBLES EN REMATE PUBLICO ";
                case "2183042":
                    return "IMPUESTO A LOS ACTIVOS DE EMPRESAS BANCARIAS ";
                case "2183043":
                    return "IMP. A LOS INGRESOS DE LOS ORGANIZADORES DE SORTEOS ";
                case "2183044":
                    return "IMP.A LAS RETRIB. POR SERV.AL ESTADO (ART.587 LEY 17.296) ";
                case "2183045":
                    return "ADIC. IMP. A LAS RETRIB. PERSONALES (ART.7 LEY 17.453) ";
                case "2183046":
                    return "IMPUESTO DE CONTROL DEL SISTEMA FINANCIERO ";
                case "2183047":
                    return "IMPUESTO A LAS RETRIB.PERSONALES (ART.7 LEY 17.502) ";
                case "2183051":
                    return "IVA - FRIGORIFICOS Y MATADEROS ";
                case "2183052":
                    return "IVA - INAVI ";
                case "2183060":
                    return "IMESI ";
                case "2183070":
                    return "IMP. A LAS CESIONES DE DERECHOS SOBRE DEPORTISTAS ";
                case "2183080":
                    return "IMP. ESPECIFICO A LAS APUESTAS A TRAVES DE MAQ. ELECT. O AUTO.";
                case "2183110":
                    return "IVA - PRESTACIONES SERVICIOS DE SALUD (ART.8 BIS DTO. 220/98) ";
                case "2183111":
                    return "IVA -CONTRATOS CONSULT. CON EL  ESTADO (ART.7 DTO. 220/98) ";
                case "2183112":
                    return "IVA - CORREDORES DE SEGUROS (RES. 406/82) ";
                case "2183113":
                    return "IVA - CORREDORES DE BOLSA (RES.10/83) ";
                case "2183114":
                    return "IVA - EMP.SEGURIDAD, VIGILANCIA Y LIMPIEZA (D.194/00 Y 528/03)";
                case "2183115":
                    return "IVA - EMP. TRANSPORTISTAS PROFESIONALES DE CARGA ";
                case "2183116":
                    return "IVA - ENTIDADES ASEGURADORAS ( DTO. 336/03) ";
                case "2183117":
                    return "IVA - TRANSPORTE TERRESTRE DE PASAJEROS ( DTO. 405/03) ";
                case "2183118":
                    return "IVA - COMPRAS DEL ESTADO (DTOS. 528/03 Y 319/06) ";
                case "2183119":
                    return "IVA - OTRAS RETENCIONES ";
                case "2183121":
                    return "IRIC/IRAE- EMP. SEGURIDAD, VIGILANCIA Y LIMPIEZA (DTO.194/00) ";
                case "2183122":
                    return "IRIC/IRAE EMP- CONTRAT.DE OBRAS PUBLIC.VIALES (DTO.271/90) ";
                case "2183123":
                    return "IRIC/IRAE - OTRAS RETENCIONES ";
                case "2183124":
                    return "IRAE - INSTITUCIONES DEPORTIVAS";
                case "2183131":
                    return "IMPUESTO AL PATRIMONIO - CONVENIO DOBLE IMPOSICION";
                case "2183141":
                    return "IMPUESTO AL PATRIMONIO ";
                case "2183151":
                    return "IMP. COMISIONES . CORREDORES DE SEG. (ART. 8 DTO. 691/90) ";
                case "2183152":
                    return "IMP. COMISIONES - REMATADORES (ART.10 DTO.691/90) ";
                case "2183153":
                    return "IMP. COMISIONES - OTRAS RETENCIONES ";
                case "2183160":
                    return "OBLIGACIONES TRIBUT.-ADMINIST. DE CRED.CONTRIB. LIT. E ";
                case "2183161":
                    return "OBLIGACIONES TRIBUT.-ADMINIST. DE CRED. TASA 5% ";
                case "2183162":
                    return "OBLIGACIONES TRIBUT.-ADMINIST. DE CRED. TASA 2% ";
                case "2183163":
                    return "OBLIGACIONES TRIBUT.-ADMINIST. DE CRED. LEY 17.934 ";
                case "2183164":
                    return "OBLIGACIONES TRIBUTARIAS DE TERCEROS - MISANEX ";
                case "2183165":
                    return "OBLIGACIONES TRIBUTARIAS DE TERCEROS - DTO. 134/2009 ";
                case "2183166":
                    return "OBLIGACIONES TRIB.- ADM. DE TARJETAS DEC.288/012";
                case "2183167":
                    return "OBLIGACIONES TRIB.- OPERACIONES DEL ART. 1 DEC. 203/014.";
                case "2183168":
                    return "OBLIGACIONES TRIB.- OPERACIONES DEL ART. 2 DEC. 203/014";
                case "2183169":
                    return "OBLIGACIONES TRIB.- OPERACIONES DEL ART. 3 DEC. 203/014";
                case "2183170":
                    return "COFIS";
                case "2183171":
                    return "OTT - APPS TRANSPORTE (Nº 3º RES. 1810/2017)";
                case "2183211":
                    return "IVA - FRIGORIF. Y MATAD. CARNE FRESCA (ART.9 DTO.220/98) ";
                case "2183212":
                    return "IVA - FRIGORIF. Y MATADEROS FAENA (ART.12 DTO.220/98) ";
                case "2183213":
                    return "IVA - GRASAS Y LUBRICANTES (ART.14 DTO.220/98) ";
                case "2183214":
                    return "IVA - VENTA DIRECTA (ART.16 DTO.220/98) ";
                case "2183215":
                    return "IVA - VEHICULOS AUTOMOTORES (ART.20 DTO.220/98) ";
                case "2183216":
                    return "IVA - INAVI ";
                case "2183217":
                    return "IVA - FABRICANTES E IMPORT. DE PREFORMAS P.E.T. ";
                case "2183218":
                    return "IVA -  ESTABLECIMIENTOS DE FAENA DE AVES (DTO. 621/2006) ";
                case "2183219":
                    return "IVA GAS OIL ";
                case "2183220":
                    return "IVA - OTRAS PERCEPCIONES ";
                case "2183221":
                    return "IVA - FUEGOS ARTIFICIALES (RES 4080/2013)";
                case "2183228":
                    return "IRIC/IRAE - ESTABLECIMIENTOS DE FAENA DE AVES (DTO. 621/2006) ";
                case "2183229":
                    return "IRAE - OTRAS PERCEPCIONES";
                case "2192202":
                    return "SEGUROS - INCENDIO ";
                case "2192205":
                    return "SEGUROS - VEHICULOS AUTOMOT. O REMOLCAD. ";
                case "2192208":
                    return "SEGUROS - ROBO Y RIESGOS SIMILARES ";
                case "2192211":
                    return "SEGUROS - RESPONSABILIDAD CIVIL ";
                case "2192214":
                    return "SEGUROS - CAUCION ";
                case "2192217":
                    return "SEGUROS - TRANSPORTE ";
                case "2192220":
                    return "SEGUROS - MARITIMOS ";
                case "2192223":
                    return "SEGUROS - ULT. INC. ART. 2 LEY 16426, INTERPRE. POR LEY 16851";
                case "2192226":
                    return "SEGUROS - OTROS ";
                case "2192229":
                    return "SEGUROS - VIDA ";
                case "2192232":
                    return "SEGUROS - VIDA OTROS ";
                default:
                    // Unlike the other formatters in this class, which print "error", an unknown
                    // retention code is returned as its digits without separators, so the reader
                    // still sees which code the CFE carried.
                    return codRet;
            }
        }

        /// <summary>
        /// Turns an "ItemN" enum name into the plain number N for 1..17. The legend in
        /// LoadExtraInformation parses these numbers back.
        /// </summary>
        public static string FormatIndFact(string ind)
        {
            // Reached from ObtenerEnumerado for the six IndFact enum types of the item classes,
            // each turned into its member name first. The number written here is what
            // LoadExtraInformation later parses to build the indicator legend.
            switch (ind)
            {
                case "Item1":
                    return "1";
                case "Item2":
                    return "2";
                case "Item3":
                    return "3";
                case "Item4":
                    return "4";
                case "Item5":
                    return "5";
                case "Item6":
                    return "6";
                case "Item7":
                    return "7";
                case "Item8":
                    return "8";
                case "Item9":
                    return "9";
                case "Item10":
                    return "10";
                case "Item11":
                    return "11";
                case "Item12":
                    return "12";
                case "Item13":
                    return "13";
                case "Item14":
                    return "14";
                case "Item15":
                    return "15";
                case "Item16":
                    return "16";
                case "Item17":
                    return "17";
                default:
                    return "error";
            }
        }

        /// <summary>
        /// Maps the names given by FormatTipoCFE, contingency ones included, back to the numeric
        /// CFE type; any other name returns "error".
        /// </summary>
        public static string ReFormatTipoCfe(string tipo)
        {
            // GetQRCode uses this to put the numeric type into the QR link; for example "Nota
            // crédito e-Ticket" gives "102". The match is exact and case-sensitive, so the input
            // must be FormatTipoCFE's text unchanged. A label edited in one switch and not in the
            // other turns the type into "error".
            switch (tipo)
            {
                case "e-Factura":
                    return "111";
                case "Nota crédito e-Factura":
                    return "112";
                case "Nota débito e-Factura":
                    return "113";
                case "e-Ticket":
                    return "101";
                case "Nota crédito e-Ticket":
                    return "102";
                case "Nota débito e-Ticket":
                    return "103";
                case "e-Remito":
                    return "181";
                case "e-Resguardo":
                    return "182";
                case "e-Factura Exportación":
                    return "121";
                case "Nota de Crédito de e-Factura Exportación":
                    return "122";
                case "Nota de Débito de e-Factura Exportación":
                    return "123";
                case "e-Remito de Exportación":
                    return "124";
                case "e-Ticket Venta por Cuenta Ajena":
                    return "131";
                case "Nota de Crédito de e-Ticket Venta por Cuenta Ajena":
                    return "132";
                case "Nota de Débito de e-Ticket Venta por Cuenta Ajena":
                    return "133";
                case "e-Factura Venta por Cuenta Ajena":
                    return "141";
                case "Nota de Crédito de e-Factura Venta por Cuenta Ajena":
                    return "142";
                case "Nota de Débito de e-Factura Venta por Cuenta Ajena":
                    return "143";
                case "e-Boleta de entrada":
                    return "151";
                case "Nota de Crédito de e-Boleta de entrada":
                    return "152";
                case "Nota de Débito de e-Boleta de entrada":
                    return "153";
                case "e-Factura (contingencia)":
                    return "211";
                case "Nota crédito e-Factura (contingencia)":
                    return "212";
                case "Nota débito e-Factura (contingencia)":
                    return "213";
                case "e-Ticket (contingencia)":
                    return "201";
                case "Nota crédito e-Ticket (contingencia)":
                    return "202";
                case "Nota débito e-Ticket (contingencia)":
                    return "203";
                case "e-Remito (contingencia)":
                    return "281";
                case "e-Resguardo (contingencia)":
                    return "282";
                case "e-Factura Exportación (contingencia)":
                    return "221";
                case "Nota de Crédito de e-Factura Exportación (contingencia)":
                    return "222";
                case "Nota de Débito de e-Factura Exportación (contingencia)":
                    return "223";
                case "e-Remito de Exportación (contingencia)":
                    return "224";
                case "e-Ticket Venta por Cuenta Ajena (contingencia)":
                    return "231";
                case "Nota de Crédito de e-Ticket Venta por Cuenta Ajena (contingencia)":
                    return "232";
                case "Nota de Débito de e-Ticket Venta por Cuenta Ajena (contingencia)":
                    return "233";
                case "e-Factura Venta por Cuenta Ajena (contingencia)":
                    return "241";
                case "Nota de Crédito de e-Factura Venta por Cuenta Ajena (contingencia)":
                    return "242";
                case "Nota de Débito de e-Factura Venta por Cuenta Ajena (contingencia)":
                    return "243";
                case "e-Boleta de entrada (contingencia)":
                    return "251";
                case "Nota de Crédito de e-Boleta de entrada (contingencia)":
                    return "252";
                case "Nota de Débito de e-Boleta de entrada (contingencia)":
                    return "253";
                default:
                    return "error";
            }
        }
        /// <summary>
        /// Stamps "date time   Pág. i/n" centred at x = position, y = 15 on every page. The input
        /// stream is only read. The returned stream stays open because CloseStream is false, and
        /// its position is left at the end.
        /// </summary>
        public static MemoryStream createFooter(MemoryStream pdfTemp, int position)
        {
            // ToArray copies the whole buffer regardless of the stream's Position, so the caller's
            // stream can sit anywhere and remains the caller's to dispose.
            PdfReader pdfReader = new PdfReader(pdfTemp.ToArray());

            MemoryStream output = new MemoryStream();
            // The stamper writes the modified document into output as it is closed, so output
            // holds a complete PDF only after stamper.Close below.
            PdfStamper stamper = new PdfStamper(pdfReader, output);
            stamper.Writer.CloseStream = false;

            // The page count is read once before the loop, so every page shows the same total; a
            // three-page PDF gets footers ending in 1/3, 2/3 and 3/3.
            int pagecount = pdfReader.NumberOfPages;
            int i = 1;
            while (i <= pagecount)
            {
                // The text is drawn on the under-content layer, so page content drawn over that
                // area hides it.
                ColumnText.ShowTextAligned(stamper.GetUnderContent(i), Element.ALIGN_CENTER,
                                            new Phrase(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "   Pág. " + i + "/" + pagecount, new iTextSharp.text.Font(BaseFont.CreateFont("Helvetica", "Cp1252", false), 9f)),
                                            position, 15, 0);
                i++;
            }
            // The stamper is closed before the reader because closing it still reads the original
            // pages from pdfReader to write the result.
            stamper.Close();
            pdfReader.Close();
            // A caller must set Position to 0, or use ToArray, before it reads the returned
            // stream.
            return output;
        }

        /// <summary>
        /// Fills each table of the report DataSet whose name matches a property gathered from the
        /// CFE. Arrays of System types give one row per element in column 0. Arrays of classes give
        /// one row per element, mapped by column name. A single object gives exactly one row.
        /// </summary>
        public static void LoadReportTables(CFE cfe, Info ds)
        {
            // The map is built once per CFE and then looked up by table name, so each DataSet
            // table that should get rows must be named exactly like a property of the CFE classes
            // that GetAttribs registers.
            Dictionary<string, object> attribs = new Dictionary<string, object>();
            // The flattened map is keyed by property name, so two nested classes with a property
            // of the same name would collide. Dictionary.Add then throws.
            GetAttribs(ref attribs, cfe.Item, "");
            // Each table reads only its own entry of the map, so the order in which tables are
            // visited does not change the rows they receive.
            foreach (DataTable dataTable in ds.Tables)
            {
                // A row is made up front for every table. For a table with no entry it is never
                // added, and a row from NewRow that is not added leaves the table unchanged.
                DataRow row = dataTable.NewRow();
                // A table with no matching key, or whose value is null, is left with no rows.
                if (attribs.ContainsKey(dataTable.TableName))
                {
                    object value = attribs[dataTable.TableName];
                    if (value != null)
                    {
                        Type t = value.GetType();
                        if (t.IsArray)
                        {
                            // An array whose element type name contains "System" (for example
                            // string[]) is treated as scalar values. Any other array is mapped
                            // property by property.
                            if (t.FullName.Contains("System"))
                            {
                                // Each element goes into the first column only, so a table fed
                                // from an array of simple values is expected to hold one column;
                                // for a string array of three values the table gets three rows.
                                Array items = (Array)value;
                                for (int i = 0; i <= items.Length - 1; i++)
                                {
                                    row[0] = items.GetValue(i);
                                    dataTable.Rows.Add(row);
                                    // A fresh row is needed after each Add, because a DataRow can
                                    // belong to a table only once.
                                    row = dataTable.NewRow();
                                }
                            }
                            else
                            {
                                // Each element is read by its own runtime type, so elements of
                                // different classes in one array fill whichever of their
                                // properties share a name with the table's columns.
                                IEnumerable collection = (IEnumerable)value;
                                IEnumerator enumerator = collection.GetEnumerator();
                                while (enumerator.MoveNext())
                                {
                                    // Only properties whose name matches a column are read. The
                                    // rest of the element is ignored, and a column with no
                                    // matching property stays DBNull.
                                    PropertyInfo[] classItemProperties = enumerator.Current.GetType().GetProperties();
                                    foreach (PropertyInfo propertyInfo in classItemProperties)
                                    {
                                        if (dataTable.Columns.Contains(propertyInfo.Name))
                                        {
                                            // Properties that come with an "XSpecified" partner
                                            // are read only when that flag is true. Otherwise they
                                            // count as absent and the column stays DBNull.
                                            object o = ObtenerValorSpecified(enumerator.Current.GetType().GetProperty(propertyInfo.Name + "Specified"), enumerator.Current, propertyInfo);
                                            // A null o also stands for a Specified flag that is
                                            // false, so an optional field that is switched off
                                            // leaves its cell DBNull, exactly like a field that is
                                            // absent.
                                            if (o != null)
                                            {
                                                // A nested array (such as the retentions of an item)
                                                // is flattened into one string. Elements are split
                                                // by ';' and fields by '|', in reflection order.
                                                // InfoAdicionalRet is always moved to the end of its
                                                // element.
                                                if (propertyInfo.PropertyType.IsArray)
                                                {
                                                    IEnumerable coll = (IEnumerable)o;
                                                    IEnumerator enum1 = coll.GetEnumerator();
                                                    String retenc = "";
                                                    while (enum1.MoveNext())
                                                    {
                                                        // The ';' is added only when text has already been
                                                        // written, so an element that produced nothing at
                                                        // the start does not leave a leading ';' before the
                                                        // next one.
                                                        if (!string.IsNullOrEmpty(retenc))
                                                            retenc += ";";
                                                        // writeDivider starts false for each element, so the
                                                        // first field is written without a leading '|';
                                                        // every later field that is not a Specified flag
                                                        // gets its '|' first.
                                                        bool writeDivider = false;
                                                        string infoAdic = null;
                                                        bool hasAdic = false;
                                                        bool omitir = false;
                                                        foreach (PropertyInfo pro in enum1.Current.GetType().GetProperties())
                                                        {
                                                            // omitir suppresses the separator on the property
                                                            // after InfoAdicionalRet, since that value was not
                                                            // written at its place in the sequence.
                                                            if (omitir) omitir = false;
                                                            else if (writeDivider)
                                                                retenc += "|";
                                                            writeDivider = true;

                                                            // Specified flags are not data. They write nothing
                                                            // and also cancel the next separator.
                                                            if (pro.Name.Contains("Specified"))
                                                            {
                                                                writeDivider = false;
                                                                continue;
                                                            }
                                                            object obj = ObtenerValorSpecified(enum1.Current.GetType().GetProperty(pro.Name + "Specified"), enum1.Current, pro);
                                                            // The '|' for a property was already added above,
                                                            // before its value, so a field that is null still
                                                            // keeps its separator and the positions of the later
                                                            // fields do not shift.
                                                            if (obj != null && pro.Name != "InfoAdicionalRet")
                                                                retenc += string.Format(CultureInfo.InvariantCulture, "{0}", pro.GetValue(enum1.Current, null));
                                                            if (pro.Name == "InfoAdicionalRet")
                                                            {
                                                                if (obj != null)
                                                                    infoAdic = pro.GetValue(enum1.Current, null).ToString();
                                                                hasAdic = true; omitir = true;
                                                            }
                                                        }
                                                        // The extra info is appended as the last field even
                                                        // when it is null, so the field count stays the
                                                        // same. For example "code|rate|amount|" when no
                                                        // extra info is present.
                                                        if (hasAdic)
                                                            retenc = retenc + "|" + infoAdic;
                                                    }
                                                    // If every element produced empty text the cell is
                                                    // left DBNull rather than set to an empty string,
                                                    // and LoadExtraInformation's IsNullOrEmpty check
                                                    // skips such rows.
                                                    if (!string.IsNullOrEmpty(retenc))
                                                        row[propertyInfo.Name] = retenc;
                                                    // continue skips the enum/scalar assignment below,
                                                    // because the column already holds the joined
                                                    // string.
                                                    continue;
                                                }
                                                // The enum value is read again from the element, not
                                                // taken from o, but o was checked above, so a
                                                // switched-off Specified flag still keeps the column
                                                // DBNull.
                                                if (propertyInfo.PropertyType.IsEnum)
                                                {
                                                    row[propertyInfo.Name] = ObtenerEnumerado(propertyInfo.PropertyType.Name, propertyInfo.GetValue(enumerator.Current, null));
                                                }
                                                else
                                                    row[propertyInfo.Name] = ObtenerValor(o, propertyInfo.Name);
                                            }
                                        }
                                    }
                                    // Exactly one row is added per element, even when none of its
                                    // properties matched a column, so an array of three items
                                    // always gives three rows.
                                    dataTable.Rows.Add(row);
                                    row = dataTable.NewRow();
                                }
                            }
                            // Array values are fully handled above. The single-object mapping
                            // below applies only to non-array values.
                            continue;
                        }
                        // A single object is mapped like an array element, but without the
                        // nested-array joining, and its enum and ViaTransp/ModVenta translation
                        // follows the same rules.
                        PropertyInfo[] properties = t.GetProperties();
                        foreach (PropertyInfo propertyInfo in properties)
                        {
                            if (dataTable.Columns.Contains(propertyInfo.Name))
                            {
                                object o = ObtenerValorSpecified(t.GetProperty(propertyInfo.Name + "Specified"), value, propertyInfo);
                                if (o != null)
                                {
                                    if (propertyInfo.PropertyType.IsEnum)
                                    {
                                        // The continue skips only the ObtenerValor call below, so
                                        // an enum property never reaches the ViaTransp or ModVenta
                                        // translation.
                                        row[propertyInfo.Name] = ObtenerEnumerado(propertyInfo.PropertyType.Name, o);
                                        continue;
                                    }
                                    row[propertyInfo.Name] = ObtenerValor(o, propertyInfo.Name);
                                }
                            }
                        }
                        // A single object always adds exactly one row, even when none of its
                        // properties matched a column of the table.
                        dataTable.Rows.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Only ViaTransp and ModVenta get translated here, because they are plain ints rather than
        /// enums. The (int) cast throws if these columns ever hold another type.
        /// </summary>
        private static object ObtenerValor(object value, String name)
        {
            // The match is on the property name, not on its class, so a ViaTransp or ModVenta
            // property in any class is translated; for example the value 1 becomes "Marítimo".
            if (name == "ViaTransp")
                return FormatViaTransporte((int)value);
            else if (name == "ModVenta")
                return FormatModalidadVta((int)value);
            return value;
        }

        // Este metodo obtiene todas las propiedades, el magico que se usa es que los atributos mas simples terminan
        // en instancias del tipo System.*, de esta forma puedo identificar de forma facil que atributo obtener.

        internal static void GetAttribs(ref Dictionary<string, object> attribs, object cfe, string attribName)
        {
            // Each nested object is passed on with the name of the property that held it, so the
            // map key for an object is that property name, not its class name; LoadReportTables
            // then finds it by table name.
            Type t = cfe.GetType();
            // add is set by the first leaf property and never reset within this call, so one
            // value-type or System.* property is enough for the whole object to be stored under
            // attribName.
            bool add = false;
            // Strings are classes whose type name contains "System", so they count as leaf
            // properties; properties whose types are classes of the CFE schema do not.
            foreach (PropertyInfo info in t.GetProperties())
            {
                // A class counts as a leaf (add = true) when it has any value-type or System.*
                // property, and is then stored under its parent property name. Arrays are stored
                // as they are. Other non-null classes are walked recursively.
                if (!info.PropertyType.IsClass)
                    add = true;
                else if (info.PropertyType.IsArray)
                    attribs.Add(info.Name, info.GetValue(cfe, null));
                else if (info.PropertyType.ToString().Contains("System"))
                    add = true;
                else if (info.GetValue(cfe, null) != null)
                    GetAttribs(ref attribs, info.GetValue(cfe, null), info.Name);
                else
                    attribs.Add(info.Name, null);
            }
            if (add)
            {
                // The root call passes "", so the CFE item itself is never added as an entry.
                if (attribName != "")
                {
                    // The object is stored only after all its properties were walked, so the
                    // nested objects reached through recursion get their entries before their
                    // parent does.
                    attribs.Add(attribName, cfe);
                }
            }
        }

        /// <summary>
        /// Returns null when the paired Specified flag exists and is false. With no flag present,
        /// the property value is returned as it is, and that value may also be null.
        /// </summary>
        private static object ObtenerValorSpecified(PropertyInfo specified, Object value, PropertyInfo property)
        {
            // The flag is found by name (property name + "Specified"), so any property with that
            // name is read as the flag, and its value must be a bool or the cast throws.
            if (specified != null)
            {
                if ((bool)specified.GetValue(value, null)) return property.GetValue(value, null);
            }
            else return property.GetValue(value, null);
            return null;
        }

        /// <summary>
        /// Dispatches on the enum's type name, so renaming a generated enum type silently falls
        /// through to ToString() and prints the raw "ItemNNN" text.
        /// </summary>
        private static string ObtenerEnumerado(string name, object c)
        {
            switch (name)
            {
                // The six IndFact enums of the item classes differ only in their type names, so
                // each needs its own case and cast before FormatIndFact receives the member name.
                case "Item_Det_FactIndFact":
                    return FormatIndFact(((Item_Det_FactIndFact)c).ToString());
                case "Item_Det_Fact_ExpIndFact":
                    return FormatIndFact(((Item_Det_Fact_ExpIndFact)c).ToString());
                case "Item_RemIndFact":
                    return FormatIndFact(((Item_RemIndFact)c).ToString());
                case "Item_Rem_ExpIndFact":
                    return FormatIndFact(((Item_Rem_ExpIndFact)c).ToString());
                case "Item_ResgIndFact":
                    return FormatIndFact(((Item_ResgIndFact)c).ToString());
                case "Item_Det_BoletaIndFact":
                    return FormatIndFact(((Item_Det_BoletaIndFact)c).ToString());
                case "IdDoc_FactTipoCFE":
                    return FormatTipoCFE(((IdDoc_FactTipoCFE)c).ToString());
                case "IdDoc_Fact_ExpTipoCFE":
                    return FormatTipoCFE(((IdDoc_Fact_ExpTipoCFE)c).ToString());
                case "IdDoc_TckTipoCFE":
                    return FormatTipoCFE(((IdDoc_TckTipoCFE)c).ToString());
                case "IdDoc_RemTipoCFE":
                    return FormatTipoCFE(((IdDoc_RemTipoCFE)c).ToString());
                case "IdDoc_Rem_ExpTipoCFE":
                    return FormatTipoCFE(((IdDoc_Rem_ExpTipoCFE)c).ToString());
                case "IdDoc_ResgTipoCFE":
                    return FormatTipoCFE(((IdDoc_ResgTipoCFE)c).ToString());
                case "IdDoc_BoletaTipoCFE":
                    return FormatTipoCFE(((IdDoc_BoletaTipoCFE)c).ToString());
                case "IdDoc_FactFmaPago":
                    return FormatFmaPago(((IdDoc_FactFmaPago)c).ToString());
                case "IdDoc_TckFmaPago":
                    return FormatFmaPago(((IdDoc_TckFmaPago)c).ToString());
                case "IdDoc_Fact_ExpFmaPago":
                    return FormatFmaPago(((IdDoc_Fact_ExpFmaPago)c).ToString());
                case "IdDoc_BoletaFmaPago":
                    return FormatFmaPago(((IdDoc_BoletaFmaPago)c).ToString());
                // From here on the cases are shared types rather than per-document ones. Most pass
                // the enum value itself to a formatter that switches on members; CFEType goes
                // through its member name like the TipoCFE cases above.
                case "TipMonType":
                    return FormatTpoMoneda((TipMonType)c);
                case "CFEType":
                    return FormatTipoCFE(((CFEType)c).ToString());
                case "DocType":
                    return FormatDocType((DocType)c);
                case "DocTypemasNIE":
                    return FormatDocTypemasNIE((DocTypemasNIE)c);
                case "CodPaisType":
                    return FormatCodPais((CodPaisType)c);
                case "TipoTrasladoType":
                    return FormatTipoTraslado((TipoTrasladoType)c);
                case "IndIVAalDiaType":
                    return FormatIvaAlDia((IndIVAalDiaType)c);
                case "CAEDataTypeCAEEspecial":
                    return FormatCaeEspecial((CAEDataTypeCAEEspecial)c);
                case "SecProfType":
                    return FormatSecretoProf((SecProfType)c);
                case "IndCobPropiaType":
                    return FormatIndCobranza((IndCobPropiaType)c);
                case "IndPagCta3rosType":
                    return FormatIndPagCta3ros((IndPagCta3rosType)c);
                default:
                    return c.ToString();
            }
        }

        /// <summary>
        /// Item1 to Item4 get their labels here; any other member prints its raw name, since the
        /// default returns ToString().
        /// </summary>
        private static string FormatCaeEspecial(CAEDataTypeCAEEspecial caeEspecial)
        {
            switch (caeEspecial)
            {
                case CAEDataTypeCAEEspecial.Item1:
                    return "Exonerado";
                case CAEDataTypeCAEEspecial.Item2:
                    return "IVA mínimo";
                case CAEDataTypeCAEEspecial.Item3:
                    return "Monotributo";
                case CAEDataTypeCAEEspecial.Item4:
                    return "Monotributo MIDES";
                default:
                    return caeEspecial.ToString();
            }
        }

        /// <summary>
        /// Only Item0 gets a label; any other member keeps its raw member name on the report.
        /// </summary>
        private static string FormatIvaAlDia(IndIVAalDiaType ivaAlDia)
        {
            switch (ivaAlDia)
            {
                case IndIVAalDiaType.Item0:
                    return "No IVA al día";
                default:
                    return ivaAlDia.ToString();
            }
        }

        /// <summary>
        /// The printed number is one higher than the member suffix: Item0 gives "1" and Item1 gives
        /// "2". Other members keep their raw names.
        /// </summary>
        public static string FormatSecretoProf(SecProfType secretoProf)
        {
            switch (secretoProf)
            {
                case SecProfType.Item0:
                    return "1";
                case SecProfType.Item1:
                    return "2";
                default:
                    return secretoProf.ToString();
            }
        }

        /// <summary>
        /// Item0 is printed as "1"; any other member keeps its raw name.
        /// </summary>
        public static string FormatIndPagCta3ros(IndPagCta3rosType indPagCta3Ros)
        {
            switch (indPagCta3Ros)
            {
                case IndPagCta3rosType.Item0:
                    return "1";
                default:
                    return indPagCta3Ros.ToString();
            }
        }

        /// <summary>
        /// Same pattern as FormatIndPagCta3ros: Item0 is printed as "1", and every other member
        /// prints its raw name.
        /// </summary>
        public static string FormatIndCobranza(IndCobPropiaType indCobranza)
        {
            switch (indCobranza)
            {
                case IndCobPropiaType.Item0:
                    return "1";
                default:
                    return indCobranza.ToString();
            }
        }

        /// <summary>
        /// Cargo información adicional que es utilizada luego para generar el reporte.
        /// </summary>
        /// <param name="info">DataSet con la información siendo utilizada</param>
        /// <param name="pms">Parámetros de generación del reporte</param>
        public static void LoadExtraInformation(Info info, ParametrosBaseGenRepImpresa pms, string UrlPublicacionCfeDgi, string tipoCfe, ConfigurationReport configurationReport)
        {

            // Global discounts (TpoMovDR "D") are subtracted and every other movement type is
            // added. So discounts of 100 and a surcharge of 30 give -70.
            decimal dscRcgGlobal = 0;
            // The Count check only skips an empty loop. With no rows the total stays 0, and that 0
            // is still written to TotalDscRegGlobal.
            if (info.DscRcgGlobal.Rows.Count > 0)
            {
                foreach (DataRow r in info.DscRcgGlobal.Rows)
                {
                    // Equals compares the cell with the string "D" exactly, so "d", any other text
                    // or DBNull counts as a surcharge and is added.
                    if (r["TpoMovDR"].Equals("D"))
                    {
                        // Convert.ToDecimal throws on DBNull, so every row of DscRcgGlobal must
                        // carry a ValorDR for this loop to finish.
                        dscRcgGlobal -= Convert.ToDecimal(r["ValorDR"]);

                    }
                    else
                    {
                        dscRcgGlobal += Convert.ToDecimal(r["ValorDR"]);
                    }
                }
            }
            // The Otros row is filled over the whole method and added to its table only at the
            // end, so an exception anywhere before that leaves Otros with no row.
            DataRow otros = info.Otros.NewRow();
            otros["ResNro"] = pms.ResolucionDgi;
            // e-Ticket documents point to the issuer's publication site. All other types use the
            // DGI URL passed in.
            otros["Portal"] = EsPortalDGI(info.IdDoc[0].TipoCFE) ? UrlPublicacionCfeDgi : pms.SitioPublicacion;
            otros["CodSeg"] = pms.CodigoSeguridad;
            otros["CodigoComercio"] = pms.CodigoComercio;
            otros["TotalDscRegGlobal"] = dscRcgGlobal;
            // en resguardo carga en detalle las referencias
            if (info.IdDoc[0].TipoCFE.Contains("e-Resguardo") && configurationReport.ReferenciasResguardo)
            {
                // Each reference becomes one more detail line after the CFE's own items.
                // ReportGenerator.Renderizar runs later and counts these lines too when it splits
                // detail lines into pages.
                foreach (DataRow r in info.Referencia.Rows)
                {
                    DataRow detalle = info.Detalle.NewRow();
                    // References are shown as '#'-separated detail items in the order
                    // type#serie#number#date#reason. A missing reference date leaves that field
                    // empty, so the field count stays fixed.
                    detalle["NomItem"] = string.Concat(r["TpoDocRef"], "#", r["Serie"], "#", r["NroCFERef"], "#", r["FechaCFEref"] == DBNull.Value ? "" : ((DateTime)r["FechaCFEref"]).ToString("dd/MM/yyyy"), "#", r["RazonRef"]);
                    info.Detalle.Rows.Add(detalle);
                }

            }

            // Adenda formatters are found by method name on FormateadorAdenda. Any public method
            // counts, including inherited ones such as ToString, and the matching in
            // ObtenerFormaterAdendaCorrecto is by substring.
            var formatersAdenda = typeof(FormateadorAdenda).GetMethods().Select(m => m.Name).ToList();
            // verifica si su ruc tiene formater de adenda
            var formatter = ObtenerFormaterAdendaCorrecto(tipoCfe, pms.Parametros, formatersAdenda, info.Emisor[0].RUCEmisor);
            // A chosen formatter takes precedence over the tag check below, so its output is used
            // even when the adenda text starts with that tag.
            if (formatter != null)
            {
                // The chosen formatter is invoked statically with (pms, info) and must return a
                // string. That result replaces the adenda text.
                pms.Adenda = (string)typeof(FormateadorAdenda).GetMethod(formatter).Invoke(null, new object[] { pms, info });
            }
            else if (!string.IsNullOrEmpty(pms.Adenda) && pms.Adenda.StartsWith("<Rondanet>"))
            {
                // Without an issuer formatter, adenda text that opens with this tag is rewritten
                // by a fixed method of FormateadorAdenda that takes only the text.
                pms.Adenda = FormateadorAdenda.Dalmetix(pms.Adenda);
            }


            if (pms.Adenda != null) // si hay adenda busco si tiene una firma en el final y la elimino
            {
                // The greedy pattern takes everything from the first <Signature to the last
                // </Signature>. Whatever lies between two signatures is removed along with them.
                String signature = Regex.Match(pms.Adenda, "<Signature[\\S\\s]*</Signature>").Value;
                // The trailing marker line is added only when a signature was found and removed,
                // so an adenda without one is left unchanged.
                if (!string.IsNullOrEmpty(signature))
                {
                    // Replace removes every occurrence of the matched text, so if the same text
                    // appears again elsewhere in the adenda, that copy goes too.
                    pms.Adenda = pms.Adenda.Replace(signature, "");
                    pms.Adenda += "\r\nFirmado digitalmente";
                }
            }



            // pms.Adenda itself was changed above, so any later user of pms sees the same
            // formatted, signature-free text that the report prints.
            otros["Adenda"] = pms.Adenda;


            // Receptor documents are copied from the generic "Item" column into both display
            // columns for every type other than plain e-Factura. Export invoices are included
            // again because they contain "EXPORTACIÓN".
            if ((!tipoCfe.Contains("e-Factura") || tipoCfe.ToUpper().Contains("EXPORTACIÓN")) && info.Receptor.Count > 0)
            {
                // The generic Item column holds whichever document choice the CFE used. Copying it
                // into DocRecep and DocRecepExt lets a layout bind either column and show the same
                // value.
                info.Receptor[0]["DocRecep"] = info.Receptor[0]["Item"];
                info.Receptor[0]["DocRecepExt"] = info.Receptor[0]["Item"];
            }
            // Remitos and export documents get the same copy for DocProp and DocPropExt, taken
            // from the Item column of IdDoc.
            if ((tipoCfe.Contains("e-Remito") || tipoCfe.ToUpper().Contains("EXPORTACIÓN")) && info.IdDoc.Count > 0)
            {
                info.IdDoc[0]["DocProp"] = info.IdDoc[0]["Item"];
                info.IdDoc[0]["DocPropExt"] = info.IdDoc[0]["Item"];
            }
            // Equals(1) compares a boxed int exactly. If the column holds another numeric type or
            // DBNull, the text is not set.
            if (info.IdDoc[0]["IndPagCta3ros"].Equals(1))
                info.IdDoc[0]["IndPagCta3rosText"] = "Pagos por cuenta de terceros";

            // The signature time is read from the raw XML rather than from the DataSet.
            // ObtenerFechaFirma throws when the element is missing, which stops this method before
            // the Otros row is added.
            info.IdDoc[0]["TmstFirma"] = ObtenerFechaFirma(pms.Xml);
            // DescRet is filled for every retention row, whatever the CFE type, before the
            // e-Resguardo detail lines below reuse FormatDescRet.
            foreach (DataRow r in info.RetencPercep.Rows)
            {
                r["DescRet"] = FormatDescRet(r["CodRet"].ToString());
            }
            // This maps the already translated currency name (from FormatTpoMoneda), not the ISO
            // code.
            info.Totales[0]["SimboloMoneda"] = FormatSimboloMoneda(info.Totales[0]["TpoMoneda"].ToString());
            // ind gathers each indicator once, in the order first seen; it is sorted only
            // afterwards, when the legend is built.
            List<int> ind = new List<int>();
            foreach (DataRow r in info.Detalle.Rows)
            {
                if (r["IndFact"] != DBNull.Value)
                {
                    // IndFact was stored as its formatted text ("1".."17") by FormatIndFact. A
                    // value of "error" would make int.Parse throw.
                    int i = int.Parse(r["IndFact"].ToString());
                    if (!ind.Contains(i))
                        ind.Add(i);
                }
                // For e-Resguardo the item name becomes the description of the first retention
                // code in the joined string, so "1144131|..." prints "RETENCION MENSUAL PF".
                // Reference lines added above have no RetencPercep and keep their text.
                if (tipoCfe.Contains("e-Resguardo") && !string.IsNullOrEmpty(r["RetencPercep"].ToString()))
                    r["NomItem"] = FormatDescRet(r["RetencPercep"].ToString().Split('|')[0]);
            }
            // With no item carrying IndFact, Indicadores is never set and stays DBNull in the
            // Otros row.
            if (ind.Count > 0)
            {
                // The legend lists each indicator used once, in ascending order. For example,
                // items with 3, 1 and 3 give "* 1- No gravado, 3- IVA tasa básica".
                ind = ind.OrderBy(i => i).ToList();
                string aclaracion = "* ";
                // Each known indicator adds its label followed by ", ", so the string always ends
                // in a separator that the Substring below removes.
                foreach (int i in ind)
                {
                    switch (i)
                    {
                        case 1:
                            aclaracion += "1- No gravado, ";
                            break;
                        case 2:
                            aclaracion += "2- IVA tasa mínima, ";
                            break;
                        case 3:
                            aclaracion += "3- IVA tasa básica, ";
                            break;
                        case 4:
                            aclaracion += "4- IVA otra tasa, ";
                            break;
                        case 5:
                            aclaracion += "5- Entrega gratuita, ";
                            break;
                        case 6:
                            aclaracion += "6- No facturable, ";
                            break;
                        case 7:
                            aclaracion += "7- No facturable negativo, ";
                            break;
                        case 8:
                            aclaracion += "8- Item a rebajar, ";
                            break;
                        case 9:
                            aclaracion += "9- Item a anular, ";
                            break;
                        case 10:
                            aclaracion += "10- Exportación y asimiladas, ";
                            break;
                        case 11:
                            aclaracion += "11- Impuesto percibido, ";
                            break;
                        case 12:
                            aclaracion += "12- IVA en suspenso, ";
                            break;
                        case 13:
                            aclaracion += "13- Vendido por un no contribuyente, ";
                            break;
                        case 14:
                            aclaracion += "14- Vendido por un contribuyente Monotributo, ";
                            break;
                        case 15:
                            aclaracion += "15- Vendido por un contribuyente IMEBA, ";
                            break;
                        case 16:
                            aclaracion += "16- IVA mínimo o Monotributo, ";
                            break;
                        case 17:
                            aclaracion += "17- Compra de moneda extranjera para reventa, ";
                            break;
                    }
                }
                // Removes the trailing ", ". Values outside 1..17 add no text, so if only such
                // values occur this trims "* " to an empty string.
                otros["Indicadores"] = aclaracion.Substring(0, aclaracion.Length - 2);
            }
            // One Otros row is added per call, so calling this twice on the same DataSet leaves
            // two rows.
            info.Otros.Rows.Add(otros);
        }

        /// <summary>
        /// The input is the Spanish name produced by FormatTpoMoneda. Currencies without a symbol
        /// are returned unchanged as their name.
        /// </summary>
        private static object FormatSimboloMoneda(string tipoMoneda)
        {
            // Several pesos share "$", so the symbol alone does not tell them apart; "Peso
            // uruguayo" and "Peso chileno" both give "$". Currencies such as the yuan and the
            // guaraní have no case and show their full name as the symbol.
            switch (tipoMoneda)
            {
                case "Peso argentino":
                case "Peso chileno":
                case "Peso colombiano":
                case "Peso mexicano":
                case "Peso uruguayo":
                    return "$";
                case "Real brasileño":
                    return "R$";
                case "Dólar canadiense":
                    return "C$";
                case "Euro":
                    return "€";
                case "Yen japonés":
                    return "¥";
                case "Dólar estadounidense":
                    return "US$";
                case "Bolívar fuerte venezolano":
                    return "BsF";
                default:
                    return tipoMoneda;
            }
        }


        // si el ruc tiene un formater para su tipo de documento entonces lo usa
        private static string ObtenerFormaterAdendaCorrecto(string tipoCfe, NameValueCollection parametros, List<string> formatersAdenda, string rucEmisor)
        {
            // The last formatter that matches the RUC wins. Among them, a later non-matching one
            // still replaces an earlier type-specific match through the fallback below.
            if (formatersAdenda == null) return null;
            // formatterADevolver stays null until a method name containing the issuer's RUC is
            // found, and every later match can replace it, so the order of GetMethods decides
            // ties.
            string formatterADevolver = null;
            foreach (var formatter in formatersAdenda)
            {
                if (formatter.Contains(rucEmisor))
                {
                    // aux is the "reporte" parameter without commas; with "A,B" and an e-Ticket, a
                    // method whose name contains the RUC and "TckAB" is chosen. Without the
                    // parameter aux stays "" and the plain "Tck" part is enough.
                    string aux = "";
                    if (parametros != null && parametros["reporte"] != null)
                    {
                        aux = parametros["reporte"].Replace(",", "");
                        // A method whose name contains "reporte" is chosen whenever the parameter
                        // is present, whatever the CFE type, although a type-specific match below
                        // in the same pass can replace it.
                        if (formatter.Contains("reporte"))
                        {
                            formatterADevolver = formatter;
                        }
                    }
                    // Cuenta Ajena types have no branch of their own here, so they look for the
                    // Tck or Fact name exactly like their base types.
                    if (tipoCfe.Contains("e-Ticket"))
                    {
                        if (formatter.Contains("Tck" + aux)) formatterADevolver = formatter;
                    }
                    else if (tipoCfe.Contains("e-Factura Exportación"))
                    {
                        if (formatter.Contains("FExp" + aux)) formatterADevolver = formatter;
                    }
                    else if (tipoCfe.Contains("e-Factura"))
                    {
                        // e-Factura Exportación was tested above, so this branch gets plain
                        // invoices, their notes, their contingency forms and the Cuenta Ajena
                        // invoices.
                        if (formatter.Contains("Fact" + aux)) formatterADevolver = formatter;
                    }
                    else if (tipoCfe.Contains("e-Remito de Exportación"))
                    {
                        if (formatter.Contains("RExp" + aux)) formatterADevolver = formatter;
                    }
                    else if (tipoCfe.Contains("e-Remito"))
                    {
                        if (formatter.Contains("Rem" + aux)) formatterADevolver = formatter;
                    }
                    else if (tipoCfe.Contains("e-Resguardo"))
                    {
                        if (formatter.Contains("Resg" + aux)) formatterADevolver = formatter;
                    }
                    else if (tipoCfe.Contains("e-Boleta"))
                    {
                        if (formatter.Contains("Boleta" + aux)) formatterADevolver = formatter;
                    }

                    if (formatterADevolver == null)
                        formatterADevolver = formatter;

                }
            }
            return formatterADevolver;
        }
        private static bool EsPortalDGI(string tipoCfe)
        {
            // Any type whose name contains "e-Ticket", including its notes and contingency
            // variants, is not published on the DGI portal.
            if (tipoCfe.Contains("e-Ticket")) return false;
            return true;
        }

        /// <summary>
        /// Runs in PrepareReport right after LoadReportTables, which is what can leave a row in
        /// Compl_Fiscal for the Rows[0] lookup below to take.
        /// </summary>
        public static void LoadComplementoFiscal(Info info, CFE cfe, string tipoCfe)
        {
            try
            {

                Compl_Fiscal_DataType complFiscal = null;
                // Only the two Venta por Cuenta Ajena types carry a fiscal complement. Any other
                // type throws, and the empty catch swallows that along with every other failure,
                // leaving the table unchanged.
                if (tipoCfe.Contains("e-Ticket Venta por Cuenta Ajena"))
                {
                    // cfe.Item is cast to the ticket or invoice class and its Compl_Fiscal.Item to
                    // the fiscal data type; a CFE whose classes differ makes the cast throw, which
                    // the catch below absorbs.
                    complFiscal = (Compl_Fiscal_DataType)((CFEDefTypeETck)cfe.Item).Compl_Fiscal.Item;
                }
                else if (tipoCfe.Contains("e-Factura Venta por Cuenta Ajena"))
                {
                    complFiscal = (Compl_Fiscal_DataType)((CFEDefTypeEFact)cfe.Item).Compl_Fiscal.Item;
                }
                else throw new Exception("Complemento fiscal desconocido");
                // Rows[0] must already exist in the table, or the indexer throws and the catch
                // hides the error. Adding that same row again throws, and that exception is
                // swallowed too.
                DataRow compl = info.Compl_Fiscal.Rows[0];

                compl["RUCEmisor"] = complFiscal.RUCEmisor;
                // The document type goes through FormatDocTypemasNIE, so the cell holds a label
                // such as "RUC" or "CI", not the enum value.
                compl["TipoDocMdte"] = FormatDocTypemasNIE(complFiscal.TipoDocMdte);
                compl["Pais"] = complFiscal.Pais;
                compl["DocMdte"] = complFiscal.DocMdte;
                compl["NombreMdte"] = complFiscal.NombreMdte;
                info.Compl_Fiscal.Rows.Add(compl);

            }
            catch { }
        }

        private static string ObtenerHash(String xml)
        {

            // The XML is parsed again on each call, so GetQRCode parses it twice: once here and
            // once in ObtenerFechaFirma.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // Only the first DigestValue in the XML-DSig namespace is used. With no signature the
            // call throws with code "96" instead of producing a QR link without a hash.
            XmlNodeList nodeDigest = doc.GetElementsByTagName("DigestValue", "http://www.w3.org/2000/09/xmldsig#");
            if (nodeDigest.Count == 0) throw new CfeMessageException("96", "Hash de CFE no encontrado");
            String value = nodeDigest[0].InnerText;

            // The base64 digest can hold '+', '/' and '=', which are reserved in a query string,
            // so it is URL-encoded before it goes into the QR link.
            return HttpUtility.UrlEncode(value);
        }

        private static DateTime ObtenerFechaFirma(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // TmstFirma is looked up in the DGI CFE namespace. A missing element throws code "96",
            // and the text is parsed with the current culture's DateTime.Parse.
            XmlNodeList nodeDigest = doc.GetElementsByTagName("TmstFirma", "http://cfe.dgi.gub.uy");
            if (nodeDigest.Count == 0) throw new CfeMessageException("96", "Fecha de firma no encontrada");
            // DateTime.Parse converts a timestamp that carries a UTC offset into the machine's
            // local time, so the date printed in the QR link follows the server's time zone.
            return DateTime.Parse(nodeDigest[0].InnerText);
        }

        public static string GetQRCode(Info info, String xml, string urlPublicacionCfeDgi)
        {
            // The hash is read first, so a CFE without a signature fails here before any other
            // field of the link is built.
            String hash = ObtenerHash(xml);
            // Only the date part of the signature time enters the link, written as dd/MM/yyyy.
            String firma = ObtenerFechaFirma(xml).ToString("dd/MM/yyyy");
            // The amount uses two decimals in the current culture and any comma then becomes a
            // point; under a comma-decimal culture 1234.5 gives "1234,50" and then "1234.50". The
            // 0.00 pattern produces no group separator, so no other comma is turned into a point.
            String monto;
            // The QR amount depends on the document type: e-Remito always shows 0, e-Resguardo
            // shows the total withheld, e-Remito de Exportación shows MntTotal and everything else
            // shows MntPagar. Each contingency variant shows the same as its type.
            if (info.IdDoc[0].TipoCFE == "e-Remito" || info.IdDoc[0].TipoCFE == "e-Remito (contingencia)")
                monto = "0";
            else if (info.IdDoc[0].TipoCFE == "e-Resguardo" || info.IdDoc[0].TipoCFE == "e-Resguardo (contingencia)")
                monto = string.Format("{0:0.00}", info.Totales[0].MntTotRetenido).Replace(',', '.');
            else if (info.IdDoc[0].TipoCFE == "e-Remito de Exportación" || info.IdDoc[0].TipoCFE == "e-Remito de Exportación (contingencia)")
                monto = string.Format("{0:0.00}", info.Totales[0].MntTotal).Replace(',', '.');
            else
                monto = string.Format("{0:0.00}", info.Totales[0].MntPagar).Replace(',', '.');
            // The URL is checked only after the hash and date were read, so a missing signature is
            // reported before a missing URL.
            if (urlPublicacionCfeDgi == null) throw new BugException();
            // Only this exact host string is expanded to the full QR query endpoint. Any other
            // value is used as given, so it must already be a full URL.
            if (urlPublicacionCfeDgi == "www.efactura.dgi.gub.uy") urlPublicacionCfeDgi = "https://www.efactura.dgi.gub.uy/consultaQR/cfe";
            // The QR link is the portal URL, a '?', then seven comma-separated fields: emisor RUC,
            // numeric CFE type, serie, number, amount, signature date and the URL-encoded digest.
            // Serie and number become empty when null, so commas never shift position.
            return string.Format("{0}?{1},{2},{3},{4},{5},{6},{7}", urlPublicacionCfeDgi, info.Emisor[0].RUCEmisor, ReFormatTipoCfe(info.IdDoc[0].TipoCFE), info.IdDoc[0].IsSerieNull() ? "" : info.IdDoc[0].Serie, info.IdDoc[0].IsNroNull() ? "" : info.IdDoc[0].Nro, monto, firma, hash);
        }

        /// <summary>
        /// The base ReporteProp.xml is used unless a more specific file exists. The "reporte"
        /// parameter, with commas removed, is appended as a suffix to every candidate name.
        /// </summary>
        public static ConfigurationReport LoadPropertiesFile(NameValueCollection parametros, string carpetaReportes, string tipoCfe, bool cobranza)
        {
            // Paths are built with "/" instead of Path.Combine; on Windows, File.Exists and the
            // digester accept either separator.
            string pathProperties = carpetaReportes + "/ReporteProp.xml";
            // With a "reporte" parameter of "A,B", aux is "AB", so for an e-Factura the candidates
            // are ReportePropAB.xml and then ReporteFactPropAB.xml, each used only when it exists
            // and the later one winning.
            string aux = "";
            if (parametros != null && parametros["reporte"] != null)
            {
                aux = parametros["reporte"].Replace(",", "");
                // The suffixed base file replaces ReporteProp.xml only when it exists, and a
                // type-specific file found below can still replace it.
                if (File.Exists(carpetaReportes + "/ReporteProp" + aux + ".xml"))
                {
                    pathProperties = carpetaReportes + "/ReporteProp" + aux + ".xml";
                }
            }

            // The Cuenta Ajena checks must come before the plain e-Ticket/e-Factura checks,
            // because those substrings also match them.
            if (tipoCfe.Contains("e-Ticket Venta por Cuenta Ajena"))
            {
                if (File.Exists(carpetaReportes + "/ReporteTckCAProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteTckCAProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Factura Venta por Cuenta Ajena"))
            {
                if (File.Exists(carpetaReportes + "/ReporteFactCAProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteFactCAProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Ticket"))
            {
                // A non-short-circuit '&' evaluates both sides. The collection template (TCob) is
                // then overridden whenever ReporteTckProp exists, so it is used only when that
                // file is absent.
                if (File.Exists(carpetaReportes + "/ReporteTCobProp" + aux + ".xml") & cobranza)
                    pathProperties = carpetaReportes + "/ReporteTCobProp" + aux + ".xml";
                if (File.Exists(carpetaReportes + "/ReporteTckProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteTckProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Factura Exportación"))
            {
                if (File.Exists(carpetaReportes + "/ReporteFExpProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteFExpProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Factura"))
            {
                // Same two steps as for e-Ticket: whenever ReporteFactProp exists it replaces
                // ReporteFCobProp, even for collection invoices.
                if (File.Exists(carpetaReportes + "/ReporteFCobProp" + aux + ".xml") & cobranza)
                    pathProperties = carpetaReportes + "/ReporteFCobProp" + aux + ".xml";
                if (File.Exists(carpetaReportes + "/ReporteFactProp" + aux + ".xml"))
                {
                    pathProperties = carpetaReportes + "/ReporteFactProp" + aux + ".xml";
                }
            }
            else if (tipoCfe.Contains("e-Remito de Exportación"))
            {
                if (File.Exists(carpetaReportes + "/ReporteRExpProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteRExpProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Remito"))
            {
                if (File.Exists(carpetaReportes + "/ReporteRemProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteRemProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Resguardo"))
            {
                if (File.Exists(carpetaReportes + "/ReporteResgProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteResgProp" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Boleta"))
            {
                if (File.Exists(carpetaReportes + "/ReporteBoletaProp" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteBoletaProp" + aux + ".xml";
            }
            else throw new Exception("tipo de comprobante desconocido");
            // The result is null if the file digests to some other type.
            return Digester.DigestFile(pathProperties) as ConfigurationReport;
        }

        /// <summary>
        /// Roll (narrow paper) variant of LoadPropertiesFile, with the same lookup order and suffix
        /// rules but no collection templates.
        /// </summary>
        public static ConfigurationReport LoadPropertiesRollFile(NameValueCollection parametros, string carpetaReportes, string tipoCfe)
        {
            // Starts from ReportePropRoll.xml. For "reporte" "A,B" and an e-Remito the candidates
            // are ReportePropRollAB.xml and then ReporteRemPropRollAB.xml, each used only when it
            // exists and the later one winning.
            string pathProperties = carpetaReportes + "/ReportePropRoll.xml";
            string aux = "";
            if (parametros != null && parametros["reporte"] != null)
            {
                aux = parametros["reporte"].Replace(",", "");
                if (File.Exists(carpetaReportes + "/ReportePropRoll" + aux + ".xml"))
                {
                    pathProperties = carpetaReportes + "/ReportePropRoll" + aux + ".xml";
                }
            }
            if (tipoCfe.Contains("e-Ticket Venta por Cuenta Ajena"))
            {
                if (File.Exists(carpetaReportes + "/ReporteTckCAPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteTckCAPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Factura Venta por Cuenta Ajena"))
            {
                if (File.Exists(carpetaReportes + "/ReporteFactCAPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteFactCAPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Ticket"))
            {
                if (File.Exists(carpetaReportes + "/ReporteTckPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteTckPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Factura Exportación"))
            {
                if (File.Exists(carpetaReportes + "/ReporteFExpPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteFExpPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Factura"))
            {
                if (File.Exists(carpetaReportes + "/ReporteFactPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteFactPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Remito de Exportación"))
            {
                if (File.Exists(carpetaReportes + "/ReporteRExpPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteRExpPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Remito"))
            {
                if (File.Exists(carpetaReportes + "/ReporteRemPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteRemPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Resguardo"))
            {
                if (File.Exists(carpetaReportes + "/ReporteResgPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteResgPropRoll" + aux + ".xml";
            }
            else if (tipoCfe.Contains("e-Boleta"))
            {
                if (File.Exists(carpetaReportes + "/ReporteBoletaPropRoll" + aux + ".xml"))
                    pathProperties = carpetaReportes + "/ReporteBoletaPropRoll" + aux + ".xml";
            }
            else throw new Exception("tipo de comprobante desconocido");
            // As in LoadPropertiesFile, a file that digests to another type gives null here.
            return Digester.DigestFile(pathProperties) as ConfigurationReport;
        }
        public static void PrintAsyncPdf(string impresora, byte[] buffer, ParametrosBaseGenRepImpresa pms, int copias)
        {
            // An empty printer name or the dummy printer name means nothing is spooled.
            if (!string.IsNullOrEmpty(impresora) && impresora != "DummyUcfePrinter")
            {
                // The spool folder comes from the DirectorioSpool parameter; Path.Combine throws
                // when that parameter is missing and the value is null.
                string directorioSpool = pms.Parametros["DirectorioSpool"];
                string nombreBaseArchivo =
                    Path.Combine(directorioSpool, Utils.GenerateFileName());
                // The PDF and its .properties file share a base name, so a spool consumer can pair
                // them.
                string pdfFilePath = string.Format("{0}.pdf", nombreBaseArchivo);
                string propFilePath = string.Format("{0}.properties", nombreBaseArchivo);

                // File.OpenWrite does not truncate an existing file. The timestamp+GUID name keeps
                // every file new, so no old bytes remain after the buffer.
                using (FileStream fs = File.OpenWrite(pdfFilePath))
                {
                    // The PDF is written and closed by this using block before the properties file
                    // is created, so it is complete on disk when its .properties partner appears.
                    fs.Write(buffer, 0, buffer.Length);
                }

                StringBuilder sb = new StringBuilder();
                // The properties file holds plain key=value lines: Impresora, Copias, then one
                // Parametro.* line per parameter; for printer "P1" and 2 copies it starts with
                // "Impresora=P1" and "Copias=2".
                sb.AppendLine(string.Format("Impresora={0}", impresora));
                sb.AppendLine(string.Format("Copias={0}", copias));
                // Parametros was already indexed above to get the spool folder, so a null
                // collection throws before this check is reached.
                if (pms.Parametros != null)
                {
                    foreach (string s in pms.Parametros.AllKeys)
                    {
                        // Each parameter is written as "Parametro.key=value" on its own line.
                        // Values that contain line breaks would split across lines.
                        sb.AppendLine(string.Format("Parametro.{0}={1}", s, pms.Parametros[s]));
                    }
                }

                // WriteAllText writes UTF-8 without a byte order mark, so accented printer names
                // and parameter values are stored as UTF-8.
                File.WriteAllText(propFilePath, sb.ToString());
            }
        }
        /// <summary>
        /// Called by PrintAsyncPdf once per spooled document to get the base name shared by its
        /// .pdf and .properties files.
        /// </summary>
        public static string GenerateFileName()
        {
            // A millisecond timestamp followed by a GUID: the prefix keeps files in chronological
            // order and the GUID keeps them unique. Example: "20240101120000123_<guid>".
            return string.Format("{0}_{1}",
                DateTime.Now.ToString("yyyyMMddHHmmssfff"),
                Guid.NewGuid().ToString());
        }
        /// <summary>
        /// The inverse of FormatTpoMoneda, plus the two Uruguayan index units. Unknown names pass
        /// through unchanged.
        /// </summary>
        public static string ReformatTipoMoneda(string tipoMoneda)
        {
            // PrepareReport calls this when TipoMonedaEstandar is set, after LoadExtraInformation
            // has already chosen the symbol from the Spanish name, so the symbol stays while the
            // currency cell becomes the code; "Dólar estadounidense" keeps "US$" and shows "USD".
            switch (tipoMoneda)
            {
                case "Peso argentino": return "ARS";
                case "Real brasileño": return "BRL";
                case "Dólar canadiense": return "CAD";
                case "Peso chileno": return "CLP";
                case "Yuan Renminbi de China": return "CNY";
                case "Peso colombiano": return "COP";
                case "Euro": return "EUR";
                case "Yen japonés": return "JPY";
                case "Peso mexicano": return "MXN";
                case "Guaraní paraguyo": return "PYG";
                case "Nuevo sol peruano": return "PEN";
                case "Dólar estadounidense": return "USD";
                // These two names have no counterpart in FormatTpoMoneda, which prints currencies
                // it has no case for by their enum member name.
                case "Unidad indexada uruguaya": return "UYI";
                case "Unidad reajustable uruguaya": return "UYR";
                case "Peso uruguayo": return "UYU";
                case "Bolívar fuerte venezolano": return "VEF";
                default: return tipoMoneda;
            }
        }
    }
}
