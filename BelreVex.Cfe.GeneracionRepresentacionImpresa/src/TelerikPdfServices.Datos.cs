/*
 * Holds the flat row classes that the object-data-source templates bind to, and the loaders that
 * fill them from a deserialized CFE. LoadCfeBaseTelerik copies the header sections and the
 * repeated sections out of a dictionary keyed by section name, matching properties by name through
 * Copiar. LoadExtraInformationTelerik then adds the printing parameters and, for e-Resguardo,
 * turns the references into detail lines, so it must run after the header and the reference list
 * are loaded. LoadComplementoFiscalTelerik adds the mandate data, and CfeCollection hands the
 * filled header and lists to the template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using Entity.Cfe;

namespace Entity.Cfe
{
    /// <summary>
    /// Header of a CFE as the Telerik templates bind it (one row): document, issuer, receiver,
    /// totals, printing extras and fiscal complement.
    /// </summary>
    internal class CfeBase
    {
        /// <summary>
        /// Copiar fills these properties when an XML section has a property of the same name with a
        /// compatible value. The rest keep their defaults, such as null, 0, or DateTime.MinValue
        /// for FchEmis.
        /// </summary>
        public string TipoCFE { get; set; }
        public string Serie { get; set; }
        public string Nro { get; set; }
        public DateTime FchEmis { get; set; }
        public string FmaPago { get; set; }
        public string RUCEmisor { get; set; }
        public string RznSoc { get; set; }
        public string NomComercial { get; set; }
        public string DomFiscal { get; set; }
        public string Ciudad { get; set; }
        public string Departamento { get; set; }
        public string TipoDocRecep { get; set; }
        /// <summary>
        /// No XML section has a DocRecep property; it is set from the receiver's Item after the
        /// sections are copied.
        /// </summary>
        public string DocRecep { get; set; }
        public string RznSocRecep { get; set; }
        public string DirRecep { get; set; }
        public string TpoMoneda { get; set; }
        public decimal TpoCambio { get; set; }
        public decimal MntNoGrv { get; set; }
        public decimal MntNetoIvaTasaMin { get; set; }
        public decimal MntNetoIVATasaBasica { get; set; }
        public decimal MntIVATasaMin { get; set; }
        public decimal MntIVATasaBasica { get; set; }
        public decimal MntTotal { get; set; }
        public decimal MntTotRetenido { get; set; }
        public decimal MntPagar { get; set; }
        /// <summary>
        /// ResNro through Adenda come from the generation parameters in
        /// LoadExtraInformationTelerik, not from the CFE.
        /// </summary>
        public string ResNro { get; set; }
        public string Portal { get; set; }
        public string CodSeg { get; set; }
        public string CodigoComercio { get; set; }
        public string Adenda { get; set; }
        /// <summary>
        /// LoadComplementoFiscalTelerik sets these one by one: no XML property is named
        /// RUCEmisorMdte, and RUCEmisor already holds the issuer.
        /// </summary>
        public string RUCEmisorMdte { get; set; }
        public string TipoDocMdte { get; set; }
        public string DocMdte { get; set; }
        public string NombreMdte { get; set; }
    }

    internal class CfeDetalle
    {
        public string NroLinDet { get; set; }
        public string IndFact { get; set; }
        public string NomItem { get; set; }
        public string DscItem { get; set; }
        public decimal Cantidad { get; set; }
        public string UniMed { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal DescuentoMonto { get; set; }
        public decimal MontoItem { get; set; }
    }

    internal class CfeDscRcgGlobal
    {
        public string NroLinDR { get; set; }
        public string TpoMovDR { get; set; }
        public string GlosaDR { get; set; }
        public decimal ValorDR { get; set; }
    }

    internal class CfeMediosPago
    {
        public string NroLinMP { get; set; }
        public string GlosaMP { get; set; }
        public decimal ValorPago { get; set; }
    }

    internal class CfeReferencias
    {
        public string NroLinRef { get; set; }
        public string TpoDocRef { get; set; }
        public string Serie { get; set; }
        public string NroCFERef { get; set; }
        public string RazonRef { get; set; }
        /// <summary>
        /// DateTime.MinValue here means the XML gave no date; the e-Resguardo detail lines print it
        /// as an empty field.
        /// </summary>
        public DateTime FechaCFEref { get; set; }
    }

    internal class CfeRetencPercep
    {
        public string CodRet { get; set; }
        public decimal ValRetPerc { get; set; }
    }

    internal class CfeSubTotInfo
    {
        public string NroSTI { get; set; }
        public string GlosaSTI { get; set; }
        public decimal ValSubtotSTI { get; set; }
    }
}

namespace TrxCfeCommon
{
    /// <summary>
    /// The object data source of the Telerik templates: each member hands the report the rows it
    /// was given as its parameter.
    /// </summary>
    internal class CfeCollection
    {
        /// <summary>
        /// The header is a single object, wrapped in a one-element list so the template can bind it
        /// like the other sections.
        /// </summary>
        public List<CfeBase> GetCfeBaseList(CfeBase cfe) => new List<CfeBase> { cfe };
        /// <summary>
        /// The lists come back exactly as passed in, already filled by the loaders.
        /// </summary>
        public List<CfeDetalle> GetCfeDetalleList(List<CfeDetalle> cfeDetails) => cfeDetails;
        public List<CfeDscRcgGlobal> GetCfeDscRcgGlobalList(List<CfeDscRcgGlobal> cfeDscRcgGlobal) => cfeDscRcgGlobal;
        public List<CfeMediosPago> GetCfeMediosPagoList(List<CfeMediosPago> cfeMediosPago) => cfeMediosPago;
        public List<CfeReferencias> GetCfeReferenciasList(List<CfeReferencias> cfeReferencias) => cfeReferencias;
        public List<CfeRetencPercep> GetCfeRetencPercepList(List<CfeRetencPercep> cfeRetencPercep) => cfeRetencPercep;
        public List<CfeSubTotInfo> GetSubTotInfoList(List<CfeSubTotInfo> cfeSubTotInfo) => cfeSubTotInfo;
    }
}

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Fills the Telerik data rows from the CFE, with the same flattening and value formatting as
    /// the RDLC reports.
    /// </summary>
    public static partial class Utils
    {
        internal static void LoadCfeBaseTelerik(CFE cfe, Dictionary<string, object> mapper, CfeBase cfeBase,
            List<CfeDetalle> cfeDetails, List<CfeDscRcgGlobal> cfeDscRcgGlobal, List<CfeMediosPago> cfeMediosPago,
            List<CfeReferencias> cfeReferencias, List<CfeRetencPercep> cfeRetencPercep, List<CfeSubTotInfo> cfeSubTotInfo)
        {
            // The four sections are copied into one header in this order. A property name present
            // in two sections ends with the later section's non-null value, and a missing or null
            // section is skipped.
            foreach (var seccion in new[] { "IdDoc", "Emisor", "Receptor", "Totales" })
            {
                object valor;
                if (mapper.TryGetValue(seccion, out valor) && valor != null) Copiar(valor, cfeBase);
            }
            object receptor;
            // The receiver's document number is the choice element "Item" of the XML type.
            if (mapper.TryGetValue("Receptor", out receptor) && receptor != null)
                cfeBase.DocRecep = receptor.GetType().GetProperty("Item")?.GetValue(receptor, null) as string;
            // Lists are appended to, not cleared. A section missing from mapper leaves its list as
            // it was.
            CargarLista(mapper, "Detalle", cfeDetails);
            CargarLista(mapper, "DscRcgGlobal", cfeDscRcgGlobal);
            CargarLista(mapper, "MediosPago", cfeMediosPago);
            CargarLista(mapper, "Referencia", cfeReferencias);
            CargarLista(mapper, "RetencPercep", cfeRetencPercep);
            CargarLista(mapper, "SubTotInfo", cfeSubTotInfo);
        }

        /// <summary>
        /// The printing extras of LoadExtraInformation: resolution, publication site, security code,
        /// shop code and the adenda without its signature; e-Resguardo references become detail
        /// lines "type#serie#number#date#reason".
        /// </summary>
        internal static void LoadExtraInformationTelerik(CFE cfe, CfeBase cfeBase, ParametrosBaseGenRepImpresa pms,
            List<CfeDetalle> cfeDetails, List<CfeRetencPercep> cfeRetencPercep, List<CfeReferencias> cfeReferencias)
        {
            cfeBase.ResNro = pms.ResolucionDgi;
            // EsPortalDGI decides the site: the DGI publication URL for the types it accepts, the
            // issuer's site for the rest.
            cfeBase.Portal = EsPortalDGI(cfeBase.TipoCFE) ? pms.UrlPublicacionCfeDgi : pms.SitioPublicacion;
            cfeBase.CodSeg = pms.CodigoSeguridad;
            cfeBase.CodigoComercio = pms.CodigoComercio;
            cfeBase.Adenda = pms.Adenda;
            if (cfeBase.Adenda != null)
            {
                // The pattern is greedy, so it spans from the first <Signature to the last
                // </Signature>. For "x<Signature>a</Signature>y" the adenda becomes "xy" followed
                // by "\r\nFirmado digitalmente".
                string signature = Regex.Match(cfeBase.Adenda, "<Signature[\\S\\s]*</Signature>").Value;
                if (!string.IsNullOrEmpty(signature))
                    cfeBase.Adenda = cfeBase.Adenda.Replace(signature, "") + "\r\nFirmado digitalmente";
            }
            // TipoCFE and the reference list must already be loaded, or no lines are added. A
            // reference with TpoDocRef "e-Factura", Serie "A", NroCFERef "15", no date and
            // RazonRef "Pago" yields NomItem "e-Factura#A#15##Pago", with every other detail field
            // at its default.
            if (cfeBase.TipoCFE != null && cfeBase.TipoCFE.Contains("e-Resguardo"))
            {
                foreach (var r in cfeReferencias)
                    cfeDetails.Add(new CfeDetalle
                    {
                        NomItem = string.Concat(r.TpoDocRef, "#", r.Serie, "#", r.NroCFERef, "#",
                            r.FechaCFEref == DateTime.MinValue ? "" : r.FechaCFEref.ToString("dd/MM/yyyy"), "#", r.RazonRef)
                    });
            }
        }

        /// <summary>
        /// Only the Venta por Cuenta Ajena documents carry a fiscal complement; others leave the
        /// header as it is.
        /// </summary>
        internal static void LoadComplementoFiscalTelerik(CFE cfe, CfeBase cfeBase)
        {
            // Only the e-Ticket and e-Factura XML types have Compl_Fiscal. For any other item
            // type, or when its Item is not a Compl_Fiscal_DataType, the casts give null.
            var complFiscal = ((cfe.Item as CFEDefTypeETck)?.Compl_Fiscal?.Item
                ?? (cfe.Item as CFEDefTypeEFact)?.Compl_Fiscal?.Item) as Compl_Fiscal_DataType;
            if (complFiscal == null) return;
            cfeBase.RUCEmisorMdte = complFiscal.RUCEmisor;
            // The mandate's document type goes through FormatDocTypemasNIE rather than being
            // copied raw.
            cfeBase.TipoDocMdte = FormatDocTypemasNIE(complFiscal.TipoDocMdte);
            cfeBase.DocMdte = complFiscal.DocMdte;
            cfeBase.NombreMdte = complFiscal.NombreMdte;
        }

        private static void CargarLista<T>(Dictionary<string, object> mapper, string clave, List<T> lista) where T : new()
        {
            object valor;
            // A missing key, or a value that is not a collection, leaves the list untouched;
            // otherwise each element becomes one new row.
            if (!mapper.TryGetValue(clave, out valor) || !(valor is IEnumerable)) return;
            foreach (var elemento in (IEnumerable)valor)
            {
                var fila = new T();
                Copiar(elemento, fila);
                lista.Add(fila);
            }
        }

        // Copies each property of the XML object into the row property of the same name; enums are
        // written with their printed text, absent optional values (XSpecified false) are skipped.
        private static void Copiar(object origen, object destino)
        {
            var tipo = origen.GetType();
            foreach (var propiedad in destino.GetType().GetProperties())
            {
                var fuente = tipo.GetProperty(propiedad.Name);
                if (fuente == null) continue;
                var valor = ObtenerValorSpecified(tipo.GetProperty(propiedad.Name + "Specified"), origen, fuente);
                if (valor == null) continue;
                // Enum values are turned into their printed text, looked up by the enum's type
                // name, before any string conversion.
                if (fuente.PropertyType.IsEnum) valor = ObtenerEnumerado(fuente.PropertyType.Name, valor);
                // InvariantCulture keeps numbers in one form whatever the machine's culture:
                // decimal 1234.5 becomes "1234.5", never "1234,5".
                if (propiedad.PropertyType == typeof(string)) valor = Convert.ToString(valor, CultureInfo.InvariantCulture);
                // A value whose type does not fit is dropped without error. For example, an int
                // source for a decimal row property leaves that property at 0.
                if (propiedad.PropertyType.IsAssignableFrom(valor.GetType())) propiedad.SetValue(destino, valor, null);
            }
        }
    }
}

namespace Trx
{
    /// <summary>
    /// The name TelerikPdfServices aliases as Utils. Inside its namespace the calls bind to
    /// GeneracionRepresentacionImpresa.Utils, which holds the Telerik loaders.
    /// </summary>
    internal static class Utils
    {
    }
}
