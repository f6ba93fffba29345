/*
 * Builds an editable voucher model (Comprobante) from a stored order record by parsing the
 * record's XML voucher and copying header, receptor, line, discount, reference and mandate data
 * into it. The XML is read with LINQ to XML. Every element lookup uses one namespace chosen from
 * the root, and one header tag picked from the voucher type. Client and product lookups use the
 * company id held in the current ASP.NET session, so the method must run inside a request whose
 * session holds that id. Every failure is logged and rethrown as a bare UCFEException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.GestionLib.Entities;
using BelreVex.Cfe.Common;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.GestionLib.Exceptions;
using static Cylarix.LibUcfe.Xml.Enumerations;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Web;
using System.Text.RegularExpressions;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using System.Web.Compilation;
using System.Net.Http;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Xml.XPath;
using GestionCFE.Utils;
using Ionic.Zip;
using System.Xml.Serialization;
using static Cylarix.Ucfe.Inbox.Txt2Xml;
using Cylarix.GestionLib.Business;
using BelreVex.Cfe.Common.Entities.MercadoLibre;


namespace Cylarix.GestionLib.Business
{
    public partial class CFEManager
    {
        /// <summary>
        /// Returns null when cfe is null. Otherwise it returns a new Comprobante filled in a fixed
        /// order: header flags, totals, receptor, detail lines, gift cards, global discounts,
        /// references, mandate, and finally the product lookup for each kept line. It also
        /// overwrites cfe.Adenda when professional secrecy applies. NoIvaAlDiaDefecto is copied
        /// into NoTieneIvaAlDia unchanged.
        /// </summary>
        public static GestionCFE.GestionLib.Entities.Comprobante CargarCFEMercadoLibre(BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre cfe, bool NoIvaAlDiaDefecto)
        {
            // Stays null and is returned as such when cfe is null, because every assignment sits
            // inside the null check.
            GestionCFE.GestionLib.Entities.Comprobante comp = null;

            // Every exception below is caught at the end, logged and replaced by an empty
            // UCFEException, so callers only see that the load failed; the cause is only in the
            // log.
            try
            {

                if (cfe != null)
                {
                    // The model takes the record's Id, so later saves can be matched back to this
                    // record.
                    comp = new GestionCFE.GestionLib.Entities.Comprobante();
                    comp.Id = cfe.Id;
                    // Terminal and branch are filled only for records linked to a cash register.
                    // Otherwise Sucursal keeps its default, and that value is what the product
                    // lookup at the end receives.
                    if (cfe.IdCaja != null)
                    {
                        // Caja.Get's result is dereferenced directly, so a register id with no
                        // matching register throws and ends in the catch block.
                        var caja = BelreVex.Cfe.Common.Entities.Caja.Get(cfe.IdCaja.Value);
                        comp.Terminal = caja.CodigoTerminal;
                        comp.Sucursal = caja.IdSucursal;
                    }

                    // CfeBaseLocal has to exist before any of the header, totals or receptor
                    // fields below are written into it.
                    comp.CfeBaseLocal = new GestionCFE.GestionLib.Entities.CfeBaseLocal();
                    comp.CfeBaseLocal.FechaComprobante = cfe.FechaComprobante;

                    comp.UltimoComentario = "";
                    // TipoCfe must have a value; reading .Value on an empty nullable throws and
                    // ends in the catch block.
                    comp.tipoCfe = (int)cfe.TipoCfe.Value;

                    string sTag = "";
                    // Picks the XML body tag and folds each type onto its base code in
                    // comp.tipoCfe. For example, 103 becomes 103 - 2 = 101, then jumps to case 101
                    // and gets "eTck"; 112 becomes 111 and gets "eResg". Types outside these six
                    // keep the raw code and leave sTag empty.
                    switch ((int)cfe.TipoCfe.Value)
                    {
                        case 101:
                            sTag = "eTck";
                            break;
                        case 102:
                            comp.tipoCfe -= 1;
                            goto case 101;
                        case 103:
                            comp.tipoCfe -= 2;
                            goto case 101;
                        case 111:
                            sTag = "eResg";
                            break;
                        case 112:
                            comp.tipoCfe -= 1;
                            goto case 111;
                        case 113:
                            comp.tipoCfe -= 2;
                            goto case 111;

                    }

                    // cfe.Xml must be well-formed XML, or Parse throws into the catch block.
                    XDocument xDoc = XDocument.Parse(cfe.Xml);
                    // Looks for a schemaLocation attribute on the root by local name only,
                    // whatever its namespace prefix. ToList never returns null, so only the Count
                    // test matters.
                    var attributes = xDoc.Root.Attributes().Where(x => x.Name.LocalName == "schemaLocation").ToList();
                    var xName = attributes != null && attributes.Count > 0 ? attributes.First() : null;

                    // Roots that carry schemaLocation are read in the DgiNamespace namespace, and
                    // all other roots in their own default namespace. Every lookup below reuses
                    // this one namespace.
                    XNamespace xContentInArray = xName != null ? (XNamespace)DgiNamespace : xDoc.Root.GetDefaultNamespace();

                    // The header under the sTag body is required; a body or header that is missing
                    // makes the chained Element calls throw.
                    var eTck = xDoc.Root.Element(xContentInArray + sTag).Element(xContentInArray + "Encabezado");
                    var eTck_Idoc = eTck.Element(xContentInArray + "IdDoc");

                    // The payment form is parsed as an integer, so non-numeric text throws.
                    if (eTck_Idoc.Element(xContentInArray + "FmaPago") != null)
                        comp.CfeBaseLocal.formaPago = Int32.Parse(eTck_Idoc.Element(xContentInArray + "FmaPago").Value);
                        // This check stands alone and is not governed by the FmaPago test. Any
                        // MntBruto element, whatever its value, marks the detail as entered with
                        // VAT included, both on the model and on CfeBaseLocal.
                        if (eTck_Idoc.Element(xContentInArray + "MntBruto") != null)
                    {
                        comp.CfeBaseLocal.detalleConIVA = 1;
                        comp.detalleConIVA = true;

                    }
                    
                    if ( eTck_Idoc.Element(xContentInArray + "ClauVenta") != null)
                        comp.ClausulaDeVenta = eTck_Idoc.Element(xContentInArray + "ClauVenta").Value;

                    // The export and tax-free flags compare the raw cfe.TipoCfe, not the folded
                    // comp.tipoCfe. So ModVenta 90 on type 103 sets TieneExportacionServicios, and
                    // ModVenta 90 on type 102 does not.
                    if (eTck_Idoc.Element(xContentInArray + "ModVenta") != null)
                    {
                        comp.ModalidadDeVenta = Int32.Parse(eTck_Idoc.Element(xContentInArray + "ModVenta").Value);
                        if ( comp.ModalidadDeVenta == 90 && ((int)cfe.TipoCfe.Value == 101 || (int)cfe.TipoCfe.Value == 103 || (int)cfe.TipoCfe.Value == 131 || (int)cfe.TipoCfe.Value == 133 || (int)cfe.TipoCfe.Value == 111 || (int)cfe.TipoCfe.Value == 113 || (int)cfe.TipoCfe.Value == 141 || (int)cfe.TipoCfe.Value == 143 || (int)cfe.TipoCfe.Value == 201 || (int)cfe.TipoCfe.Value == 203 || (int)cfe.TipoCfe.Value == 231 || (int)cfe.TipoCfe.Value == 233 || (int)cfe.TipoCfe.Value == 211 || (int)cfe.TipoCfe.Value == 213 || (int)cfe.TipoCfe.Value == 241 || (int)cfe.TipoCfe.Value == 243))
                            comp.TieneExportacionServicios = true;
                        // ModVenta 80 sets TieneTaxFree only for the eight types listed. Other
                        // ModVenta values only fill ModalidadDeVenta.
                        if (comp.ModalidadDeVenta == 80 && ((int)cfe.TipoCfe.Value == 101 || (int)cfe.TipoCfe.Value == 103 || (int)cfe.TipoCfe.Value == 131 || (int)cfe.TipoCfe.Value == 133 || (int)cfe.TipoCfe.Value == 201 || (int)cfe.TipoCfe.Value == 203 || (int)cfe.TipoCfe.Value == 231 || (int)cfe.TipoCfe.Value == 233))
                            comp.TieneTaxFree = true;
                    }

                    comp.NoTieneIvaAlDia = NoIvaAlDiaDefecto;
                    if (eTck_Idoc.Element(xContentInArray + "ViaTransp") != null)
                        comp.ViaDeTransporte = Int32.Parse(eTck_Idoc.Element(xContentInArray + "ViaTransp").Value);
                   
                    // Values 1 or 2 mark professional secrecy. This flag later decides both the
                    // Addenda stripping and where the receptor block is read from.
                    if (eTck_Idoc.Element(xContentInArray + "ContingenciaSigEsSecreto") != null)
                        comp.TieneSecretoProfesional = (Int32.Parse(eTck_Idoc.Element(xContentInArray + "ContingenciaSigEsSecreto").Value) == 1
                                                       || Int32.Parse(eTck_Idoc.Element(xContentInArray + "ContingenciaSigEsSecreto").Value) == 2);

                    // TieneCuentaTerceros is set only when SecProf equals 1. Any other number
                    // leaves it false, and text that is not a number throws.
                    if (eTck_Idoc.Element(xContentInArray + "SecProf") != null)
                        comp.TieneCuentaTerceros = Int32.Parse(eTck_Idoc.Element(xContentInArray + "SecProf").Value) == 1;
                   
                    // CompraID 1 maps to CompraME 0 and CompraID 2 maps to CompraME 1. Any other
                    // number leaves CompraME untouched.
                    if (eTck_Idoc.Element(xContentInArray + "CompraID") != null)
                    {
                        int compraId = Int32.Parse(eTck_Idoc.Element(xContentInArray + "CompraID").Value);
                        if (compraId == 1)
                            comp.CfeBaseLocal.CompraME = 0;
                        else if (compraId == 2)
                            comp.CfeBaseLocal.CompraME = 1;
                    }
                    
                    if (eTck_Idoc.Element(xContentInArray + "InfoAdicionalDoc") != null)
                        comp.CfeBaseLocal.InfoAdicionalDoc = eTck_Idoc.Element(xContentInArray + "InfoAdicionalDoc").Value;

                    // Totales is required; it is dereferenced without a null check.
                    var eTck_Totales = eTck.Element(xContentInArray + "Totales");
                    string Moneda = null;
                    if (eTck_Totales.Element(xContentInArray + "TpoMoneda") != null)
                    {
                        Moneda = eTck_Totales.Element(xContentInArray + "TpoMoneda").Value;
                        // The currency code text must match a TipMonType member name, or
                        // Enum.Parse throws. The text is also kept in Moneda to label the
                        // exchange-rate entry below.
                        comp.CfeBaseLocal.moneda = (int)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), Moneda);
                    }
                    
                    // The local currency is always offered first, with key 1, before any rate from
                    // the XML.
                    if (comp.tiposCambio == null)
                    {
                        comp.tiposCambio = new List<object>();
                        comp.tiposCambio.Add(new { value = "Pesos Uruguayos", key = 1 });
                    }
                    if (eTck_Totales.Element(xContentInArray + "TpoCambio") != null)
                    {
                        if (comp.tiposCambio == null)
                            comp.tiposCambio = new List<object>();                        
                        // The replace turns a dot-decimal value into comma form (38.5 becomes
                        // 38,5), so decimal.Parse reads it as intended only under a culture whose
                        // decimal separator is the comma. Every amount in this method is parsed
                        // the same way.
                        comp.CfeBaseLocal.TipoCambio = decimal.Parse(eTck_Totales.Element(xContentInArray + "TpoCambio").Value.Replace(".", ","));
                        // The second entry pairs the parsed currency code with its rate. Moneda is
                        // null here when TpoMoneda was absent.
                        comp.tiposCambio.Add(new { value = Moneda , key = comp.CfeBaseLocal.TipoCambio });


                    }
                    
                    decimal MontoNoGravado_Tot = 0;
                    // Defaults to 1 so the other-rate calculation for IndFact 4 lines still
                    // divides by a non-zero value when TasaMin is absent.
                    decimal TasaMinima_Tot = 1;


                    if (eTck_Totales.Element(xContentInArray + "TasaMin") != null)
                        TasaMinima_Tot = decimal.Parse(eTck_Totales.Element(xContentInArray + "TasaMin").Value.Replace(".", ","));
                    
                    if (eTck_Totales.Element(xContentInArray + "MntNoGrv") != null)
                        MontoNoGravado_Tot = decimal.Parse(eTck_Totales.Element(xContentInArray + "MntNoGrv").Value.Replace(".", ","));

                    // Keeps the unmodified addenda text, because the next step may strip
                    // cfe.Adenda while the DocSecProf block still has to be searched for in the
                    // original.
                    string AdendaFormateada = cfe.Adenda;
                    // The replacement is written back into the caller's cfe object, so the
                    // stripped text persists beyond this call.
                    if (comp.TieneSecretoProfesional && !string.IsNullOrEmpty(cfe.Adenda))
                    {
                        // Under professional secrecy, the Addenda section is removed from what the
                        // voucher shows. With RegexOptions.Singleline, ".*" crosses line breaks,
                        // so a section spanning several lines also matches.
                        cfe.Adenda = Regex.Replace(cfe.Adenda, "<Addenda>(.*)</Addenda>", "", RegexOptions.Singleline);
                    }
                    // The stored addenda is the stripped text under secrecy and the raw text
                    // otherwise. mustShowAdenda is set to true in both cases.
                    comp.CfeBaseLocal.Adenda = cfe.Adenda;
                    comp.mustShowAdenda = true;


                    XElement eTck_Emisor = null;

                    // Under secrecy with a non-empty addenda, the receptor block comes from the
                    // addenda's DocSecProf section, not from the header. Without secrecy, or with
                    // an empty addenda, the header's Emisor element is used.
                    if (comp.TieneSecretoProfesional && !string.IsNullOrEmpty(AdendaFormateada))
                    { //busco y cargo el bloque profesional
                        try
                        {
                            // Without RegexOptions.Singleline the dots do not cross line breaks,
                            // so only a DocSecProf block written on a single line is matched.
                            Regex regex = new Regex(@"<DocSecProf>.*.*</DocSecProf>", RegexOptions.IgnoreCase);
                            Match matches = regex.Match(AdendaFormateada);
                            if (matches.Success)
                            {
                                // The matched text is parsed as its own document. Its elements
                                // usually have no namespace, so they would not match the
                                // namespaced lookups used below.
                                XDocument secret = XDocument.Parse(matches.Value);
                                //convertir de <tagName xmlns="">  a <tagName xmlns="otra namespace de DGI">
                                foreach (var tag in secret.Descendants() )
                                {
                                    // Renaming stops at the first descendant whose name already
                                    // contains the fixed namespace text. Descendants are visited
                                    // in document order, so elements after it keep their names.
                                    if (tag.Name.ToString().Contains("http://ns.dgi.gub.uy"))
                                        break;
                                    // For an element without a namespace, ToString gives just the
                                    // local name, so "Emisor" becomes the same namespaced name the
                                    // header lookups use.
                                    tag.Name = xContentInArray + tag.Name.ToString();
                                }
                                // Only a direct child named Emisor of the DocSecProf root is
                                // taken.
                                eTck_Emisor = secret.Root.Element(xContentInArray + "Emisor");
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                        eTck_Emisor = eTck.Element(xContentInArray + "Emisor");


                    //Cargar emisor
                    comp.CodigoPais = new GestionCFE.GestionLib.Entities.Pais();
                    // All receptor fields are optional; each one is copied only when its element
                    // is present.
                    if (eTck_Emisor != null)
                    {
                        if (eTck_Emisor.Element(xContentInArray + "TipoDocRecep") != null)
                        {
                            // The document type is kept both on CfeBaseLocal and on comp.TipoDoc,
                            // which the client search below uses.
                            comp.CfeBaseLocal.TipoDocRecep = Int32.Parse(eTck_Emisor.Element(xContentInArray + "TipoDocRecep").Value);
                            comp.TipoDoc = comp.CfeBaseLocal.TipoDocRecep.Value;
                        }

                        if (eTck_Emisor.Element(xContentInArray + "CodPaisRecep") != null)
                        {
                            comp.CodigoPais.Code = eTck_Emisor.Element(xContentInArray + "CodPaisRecep").Value;
                        }
                        if (eTck_Emisor.Element(xContentInArray + "RUCEmisor") != null)
                        {
                            comp.DocumentoReceptor = eTck_Emisor.Element(xContentInArray + "RUCEmisor").Value;
                        }
                        // When both RUCEmisor and RUCRecep are present, RUCRecep is read second
                        // and wins as DocumentoReceptor.
                        if (eTck_Emisor.Element(xContentInArray + "RUCRecep") != null)
                        {
                            comp.DocumentoReceptor = eTck_Emisor.Element(xContentInArray + "RUCRecep").Value;
                        }

                        if (eTck_Emisor.Element(xContentInArray + "DirRecep") != null)
                        {
                            comp.CfeBaseLocal.DirRecep = eTck_Emisor.Element(xContentInArray + "DirRecep").Value;
                        }
                        // The client search runs only when both a document type and a document
                        // number were read. The company id comes from the session, and a missing
                        // session value makes the int cast throw.
                        if (eTck_Emisor.Element(xContentInArray + "TipoDocRecep") != null && (eTck_Emisor.Element(xContentInArray + "RUCEmisor") != null || eTck_Emisor.Element(xContentInArray + "RUCRecep") != null))
                        {
                            BelreVex.Cfe.Common.Entities.ClientesFilter filtro = new BelreVex.Cfe.Common.Entities.ClientesFilter()
                            {
                                NroDocumento = comp.DocumentoReceptor,
                                TipoDocumento = comp.TipoDoc,
                                IdEmpresa = (int)HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ComptadorValues.EmpresaId]
                            };
                            // Only the first client found is used. The null-conditional operators
                            // turn both a null result and an empty result into cl == null.
                            BelreVex.Cfe.Common.Entities.Cliente cl = BelreVex.Cfe.Common.Entities.Cliente.BuscarClientes(filtro, false, true)?.FirstOrDefault();
                            // Additional addresses are checked only when the receptor address
                            // differs from the client's main address. Each match overwrites the
                            // email, so the last matching address wins, and no match leaves the
                            // email unset.
                            if (cl != null && cl.DireccionesAdicionales != null && cl.DireccionesAdicionales.Count > 0 && comp.CfeBaseLocal.DirRecep != cl.Direccion)
                            {
                                foreach (BelreVex.Cfe.Common.Entities.DireccionAdicionalCliente dac in cl.DireccionesAdicionales)
                                {
                                    if (comp.CfeBaseLocal.DirRecep == dac.Direccion)
                                    {
                                        comp.CfeBaseLocal.EmailEnvioRepImpresa = dac.EmailEnvioRepImpresa;
                                    }
                                }
                            }
                            else
                            {
                                // Reached when there is no client, no additional addresses, or the
                                // receptor address equals the main address. The main email is
                                // used, or null when there is no client.
                                comp.CfeBaseLocal.EmailEnvioRepImpresa = cl?.EmailEnvioRepImpresa;
                            }
                        }
                        if (eTck_Emisor.Element(xContentInArray + "RznSocRecep") != null)
                        {
                            comp.CfeBaseLocal.RznSocRecep = eTck_Emisor.Element(xContentInArray + "RznSocRecep").Value;
                        }
                        if (eTck_Emisor.Element(xContentInArray + "CiudadRecep") != null)
                        {
                            comp.CfeBaseLocal.CiudadRecep = eTck_Emisor.Element(xContentInArray + "CiudadRecep").Value;
                        }
                        if (eTck_Emisor.Element(xContentInArray + "DeptoRecep") != null)
                        {
                            comp.CfeBaseLocal.DeptoRecep = eTck_Emisor.Element(xContentInArray + "DeptoRecep").Value;
                        }
                        if (eTck_Emisor.Element(xContentInArray + "PaisRecep") != null)
                        {
                            comp.PaisReceptor = eTck_Emisor.Element(xContentInArray + "PaisRecep").Value;
                            comp.CodigoPais.Nombre = comp.PaisReceptor;
                        }

                        if (eTck_Emisor.Element(xContentInArray + "InfoAdicional") != null)
                        {
                            comp.CfeBaseLocal.InfoAdicional = eTck_Emisor.Element(xContentInArray + "InfoAdicional").Value;
                        }
                        if (eTck_Emisor.Element(xContentInArray + "LugarDestEntrega") != null)
                        {
                            comp.CfeBaseLocal.LugarDestinoEntrega = eTck_Emisor.Element(xContentInArray + "LugarDestEntrega").Value;
                        }
                        if (eTck_Emisor.Element(xContentInArray + "CP") != null)
                        {
                            // Dots are removed before parsing, so "11.200" becomes 11200. Any
                            // other non-digit text throws.
                            comp.CfeBaseLocal.CP = Int32.Parse(eTck_Emisor.Element(xContentInArray + "CP").Value.Replace(".", ""));
                        }
                        if (eTck_Emisor.Element(xContentInArray + "CompraID") != null)
                        {
                            comp.CfeBaseLocal.CompraID = eTck_Emisor.Element(xContentInArray + "CompraID").Value;
                        }
                    }

                    // Detalle is required under the body; each Item child becomes one UI line and
                    // one stored detail line.
                    var eTck_Detalles = xDoc.Root.Element(xContentInArray + sTag).Element(xContentInArray + "Detalle");
                    var lineasDetalle_Det = eTck_Detalles.Elements(xContentInArray + "Item");
                    var listaDetalle = new List<GestionCFE.GestionLib.Entities.Lineasdetalle>();
                    var listaDetalle_Det = new List<GestionCFE.GestionLib.Entities.DatoDetalle>();
                    // The two lists are filled side by side: the Lineasdetalle for the model and
                    // the DatoDetalle for CfeBaseLocal get the same values from each item.
                    foreach (var eTck_Item in lineasDetalle_Det)
                    {

                        var detalle = new GestionCFE.GestionLib.Entities.Lineasdetalle();
                        var detalle_Det = new GestionCFE.GestionLib.Entities.DatoDetalle();

                        // Later steps write into selectedProduct (UniMed, PrecioUnitario,
                        // DescItem, CodItem and the IndFact 4 rate), so they rely on the item
                        // carrying NomItem.
                        if (eTck_Item.Element(xContentInArray + "NomItem") != null)
                        {
                            var selectedProduct = new GestionCFE.GestionLib.Entities.Selectedproduct();
                            selectedProduct.name = eTck_Item.Element(xContentInArray + "NomItem").Value;
                            detalle.selectedProduct = selectedProduct;
                            detalle_Det.Nombre = selectedProduct.name;
                        }
                        
                        if (eTck_Item.Element(xContentInArray + "IndFact") != null)
                        {
                            var indFact = new GestionCFE.GestionLib.Entities.Indicadorfacturacion();
                            indFact.retId = Int32.Parse(eTck_Item.Element(xContentInArray + "IndFact").Value);
                            detalle.IndicadorFacturacion = indFact;
                            detalle_Det.IndicadorFacturacion = indFact.retId;
                            // For indicator 4 the line gets a rate from the document totals:
                            // MntNoGrv × 100 / TasaMin, rounded to two places. With MntNoGrv 50
                            // and TasaMin 10 this gives 500.00; with TasaMin absent it is 50 × 100
                            // / 1 = 5000.00.
                            if (indFact.retId == 4)
                                detalle.selectedProduct.otraTasa = decimal.Round(MontoNoGravado_Tot * 100 / TasaMinima_Tot, 2);
                            // One line with indicator 16 marks the whole voucher as literal E;
                            // later lines cannot clear the mark.
                            if (indFact.retId == 16)
                            {
                                comp.CheckLiteralE = true;
                                comp.EsLiteralE = true;
                            }
                        }
                        
                        if (eTck_Item.Element(xContentInArray + "Cantidad") != null)
                        {
                            detalle.Cantidad = decimal.Parse(eTck_Item.Element(xContentInArray + "Cantidad").Value.Replace(".", ","));
                            detalle_Det.Cantidad = detalle.Cantidad;
                        }

                        if (eTck_Item.Element(xContentInArray + "UniMed") != null)
                        {
                            detalle.selectedProduct.unidad = eTck_Item.Element(xContentInArray + "UniMed").Value;
                            detalle_Det.UnidadMedida = detalle.selectedProduct.unidad;
                        }

                        if (eTck_Item.Element(xContentInArray + "PrecioUnitario") != null)
                        {
                            detalle.selectedProduct.price = decimal.Parse(eTck_Item.Element(xContentInArray + "PrecioUnitario").Value.Replace(".", ","));
                            detalle_Det.Unitario = detalle.selectedProduct.price;
                        }

                        if (eTck_Item.Element(xContentInArray + "DescuentoPct") != null)
                        {
                            detalle.DescuentoPorc = decimal.Parse(eTck_Item.Element(xContentInArray + "DescuentoPct").Value.Replace(".", ","));
                            detalle_Det.DescuentoPorc = detalle.DescuentoPorc;
                        }
                        
                        if (eTck_Item.Element(xContentInArray + "DescuentoMonto") != null)
                        {
                            // An amount discount sets DescuentoTipo to "monto". A percentage
                            // discount on the same item fills DescuentoPorc independently, and
                            // neither one clears the other.
                            detalle.DescuentoValor = decimal.Parse(eTck_Item.Element(xContentInArray + "DescuentoMonto").Value.Replace(".", ","));
                            detalle.DescuentoTipo = "monto";
                            detalle_Det.DescuentoMonto = detalle.DescuentoValor;
                        }

                        if (eTck_Item.Element(xContentInArray + "RecargoPct") != null)
                        {
                            detalle.RecargoPorc = decimal.Parse(eTck_Item.Element(xContentInArray + "RecargoPct").Value.Replace(".", ","));
                            detalle_Det.RecargoPorc = detalle.RecargoPorc;
                        }
                        
                        if (eTck_Item.Element(xContentInArray + "RecargoMonto") != null)
                        {
                            detalle.RecargoValor = decimal.Parse(eTck_Item.Element(xContentInArray + "RecargoMonto").Value.Replace(".", ","));
                            detalle.RecargoTipo = "monto";
                            detalle_Det.RecargoMonto = detalle.RecargoValor;
                        }
                        
                        if (eTck_Item.Element(xContentInArray + "DescItem") != null)
                        {
                            detalle.Descripcion = eTck_Item.Element(xContentInArray + "DescItem").Value;
                            detalle_Det.Descripcion = detalle.Descripcion;
                            detalle.selectedProduct.descripcion = detalle.Descripcion;
                        }

                        if (eTck_Item.Element(xContentInArray + "IndAgenteResponsableInfo") != null)
                        {
                            string indAgenteResponsableInfo = eTck_Item.Element(xContentInArray + "IndAgenteResponsableInfo").Value;
                            // Only "P" and "C" set a flag; any other value leaves both agent flags
                            // false.
                            if (indAgenteResponsableInfo == "P")
                            {
                                detalle.EsAgenteResponsableProducto = true;
                                detalle_Det.EsAgenteResponsableProducto = true;
                            }
                            else if (indAgenteResponsableInfo == "C")
                            {
                                detalle.EsAgenteResponsableConcepto = true;
                                detalle_Det.EsAgenteResponsableConcepto = true;
                            }
                        }

                        // The first CodItem is the main code and is read through Element, which
                        // returns the first match. Every CodItem after it becomes an additional
                        // code.
                        if (eTck_Item.Element(xContentInArray + "CodItem") != null)
                        {
                            if (eTck_Item.Element(xContentInArray + "CodItem").Element(xContentInArray + "TpoCodigo") != null)
                            {
                                detalle.selectedProduct.tipoCodigo = eTck_Item.Element(xContentInArray + "CodItem").Element(xContentInArray + "TpoCodigo").Value;
                                detalle_Det.TipoCodigo = detalle.selectedProduct.tipoCodigo;
                            }
                            if (eTck_Item.Element(xContentInArray + "CodItem").Element(xContentInArray + "CodigoItem") != null)
                            {
                                detalle.selectedProduct.cod = eTck_Item.Element(xContentInArray + "CodItem").Element(xContentInArray + "CodigoItem").Value;
                                detalle_Det.Codigo = detalle.selectedProduct.cod;
                            }

                            // The array has one slot per extra code. With three CodItem elements
                            // it has two slots, and with one it is empty.
                            object[] arrCodigosAdicionales = new object[eTck_Item.Elements(xContentInArray + "CodItem").Count() - 1];
                            List<CodigoAdicionalDetalle> lCodigoAdicionalDetalle = new List<CodigoAdicionalDetalle>();
                            var codigosAdicIterator = eTck_Item.Elements(xContentInArray + "CodItem").GetEnumerator();
                            // The first MoveNext puts the enumerator on the main code and the
                            // second on the first extra code, so the loop starts at index 0 with
                            // the second CodItem.
                            codigosAdicIterator.MoveNext();//el primero no es
                            codigosAdicIterator.MoveNext();
                            for (int i = 0; i < eTck_Item.Elements(xContentInArray + "CodItem").Count() - 1; i++)

                            {
                                CodigoAdicionalDetalle codAdicional = new CodigoAdicionalDetalle();
                                // Each extra CodItem must have both CodigoItem and TpoCodigo, or
                                // .Value on a null element throws.
                                codAdicional.Codigo = codigosAdicIterator.Current.Element(xContentInArray + "CodigoItem").Value;
                                codAdicional.TipoCodigo = codigosAdicIterator.Current.Element(xContentInArray + "TpoCodigo").Value;
                                arrCodigosAdicionales[i] = codAdicional;
                                lCodigoAdicionalDetalle.Add(codAdicional);
                                codigosAdicIterator.MoveNext();
                            }
                            detalle.CodigosAdicionales = arrCodigosAdicionales;
                            detalle_Det.LineasCodigoAdicionalDetalle= lCodigoAdicionalDetalle;
                            
                        }
                        // Elements never returns null, so this block runs for every item. With no
                        // such children, both collections are created empty.
                        if (eTck_Item.Elements(xContentInArray + "RetencionesPercepciones") != null)
                        {
                            object[] arrRetenPercep = new object[eTck_Item.Elements(xContentInArray + "RetencionesPercepciones").Count()];
                            List<RetencionPercepcionDetalle> lRetenPercep = new List<RetencionPercepcionDetalle>();
                            var retIterator = eTck_Item.Elements(xContentInArray + "RetencionesPercepciones").GetEnumerator();
                            retIterator.MoveNext();
                            // The enumerator was advanced once before the loop, so index i reads
                            // the i-th element. Each element must contain all four children parsed
                            // below.
                            for (int i = 0; i < eTck_Item.Elements(xContentInArray + "RetencionesPercepciones").Count(); i++)
                            {
                                RetencionPercepcionDetalle retencionPercepcion = new RetencionPercepcionDetalle();
                                retencionPercepcion.Codigo = retIterator.Current.Element(xContentInArray + "CodImp").Value;
                                retencionPercepcion.Tasa = decimal.Parse(retIterator.Current.Element(xContentInArray + "TasaImp").Value.Replace(".", ","));
                                retencionPercepcion.Monto = decimal.Parse(retIterator.Current.Element(xContentInArray + "MntSujetoaRetPerc").Value.Replace(".", ","));
                                retencionPercepcion.Valor = decimal.Parse(retIterator.Current.Element(xContentInArray + "ValRetPerc").Value.Replace(".", ","));
                                arrRetenPercep[i] = retencionPercepcion;
                                lRetenPercep.Add(retencionPercepcion);
                                retIterator.MoveNext();

                            }
                            detalle.RetPer = arrRetenPercep;
                            detalle_Det.LineasRetencionPercepcionDetalle = lRetenPercep;
                        }

                        if (eTck_Item.Element(xContentInArray + "MontoItem") != null)
                        {
                            // Subtotal comes only from MontoItem. It feeds the global percentage
                            // conversion below, and a line without MontoItem adds nothing there.
                            detalle_Det.Subtotal = decimal.Parse(eTck_Item.Element(xContentInArray + "MontoItem").Value.Replace(".", ","));
                        }

                        if (eTck_Item.Element(xContentInArray + "CodNCM") != null)
                        {
                            detalle.NCM = eTck_Item.Element(xContentInArray + "CodNCM").Value;
                            detalle_Det.NCM = eTck_Item.Element(xContentInArray + "CodNCM").Value;
                        }

                        // A line named "Ajuste de redondeo" with indicator 6 or 7, unit "Unidad"
                        // and quantity 1 is not kept as a product. It only turns on
                        // incluirRedondeo, and so it is also left out of the subtotals used for
                        // global discounts.
                        if (detalle.selectedProduct != null && detalle.selectedProduct.name == "Ajuste de redondeo" && detalle.IndicadorFacturacion != null && (detalle.IndicadorFacturacion.retId == 6 || detalle.IndicadorFacturacion.retId == 7) && detalle.selectedProduct.unidad == "Unidad" && detalle.Cantidad == 1)
                        {
                            comp.incluirRedondeo = true;
                        }
                        else
                        {
                            listaDetalle.Add(detalle);
                            listaDetalle_Det.Add(detalle_Det);
                        }

                    }
                    // Both detail collections are assigned before the global discounts, which read
                    // CfeBaseLocal.ListaDetalle.
                    comp.lineasDetalle = listaDetalle;
                    comp.CfeBaseLocal.ListaDetalle = listaDetalle_Det;

                    // Payment lines always start empty here; only informative subtotal lines are
                    // filled, from gift cards.
                    comp.lineasMedioPago = new List<GestionCFE.GestionLib.Entities.LineaMedioPago>();
                    comp.lineasSubtotalesInformativos = new List<GestionCFE.GestionLib.Entities.LineaSubtotalInformativo>();
                    var GruPagos = xDoc.Root.Element(xContentInArray + sTag).Element(xContentInArray + "GiftCards");
                    // Without a GiftCards element the loop is skipped and the subtotal list stays
                    // empty.
                    var lineasSubInformativos = GruPagos != null ? GruPagos.Elements(xContentInArray + "GiftCard") : null;
                    if (lineasSubInformativos != null)
                        foreach (XElement subTotInf in lineasSubInformativos)
                        {
                            LineaSubtotalInformativo lineaSubtotal = new LineaSubtotalInformativo();
                            if (subTotInf.Element(xContentInArray + "GlosaGiftCard") != null)
                            {
                                lineaSubtotal.Glosa = subTotInf.Element(xContentInArray + "GlosaGiftCard").Value;
                            }
                            if (subTotInf.Element(xContentInArray + "ValorGiftCard") != null)
                            {
                                // Each gift card becomes one informative line; a missing text or
                                // value leaves that property at its default.
                                lineaSubtotal.Valor = decimal.Parse(subTotInf.Element(xContentInArray + "ValorGiftCard").Value.Replace(".", ","));
                            }
                            comp.lineasSubtotalesInformativos.Add(lineaSubtotal);
                        }

                    // Global discounts and surcharges are optional. When present, each DRG child
                    // must have NroLinDR, TpoMovDR, TpoValor, GlosaDR, IndFactDR and ValorDROrMnt,
                    // because those are read without null checks.
                    var Moneyxcept = xDoc.Root.Element(xContentInArray + sTag).Element(xContentInArray + "DscRcgGlobal");
                    var descuentosRecargos = new List<object>();
                    var descRecListCfe = new List<GestionCFE.GestionLib.Entities.DescuentoRecargo>();

                    if (Moneyxcept != null)
                    {
                        GestionCFE.GestionLib.Entities.DescuentoRecargo descuentoRecargo;
                        foreach (XElement eTck_DescRcgGlobal in Moneyxcept.Elements(xContentInArray + "DRG"))
                        {

                            descuentoRecargo = new GestionCFE.GestionLib.Entities.DescuentoRecargo();

                            // Dots are removed before parsing, the same way as the postal code.
                            descuentoRecargo.NroLinea = Int32.Parse(eTck_DescRcgGlobal.Element(xContentInArray + "NroLinDR").Value.Replace(".", ""));
                            
                            // char.Parse needs exactly one character, so an empty or longer
                            // movement type throws.
                            descuentoRecargo.TipoMovimiento = char.Parse(eTck_DescRcgGlobal.Element(xContentInArray + "TpoMovDR").Value);
                            
                            descuentoRecargo.TipoDescuento = Int32.Parse(eTck_DescRcgGlobal.Element(xContentInArray + "TpoValor").Value);
                            
                            if (eTck_DescRcgGlobal.Element(xContentInArray + "CodDRG") != null)
                            {
                                descuentoRecargo.Codigo = Int32.Parse(eTck_DescRcgGlobal.Element(xContentInArray + "CodDRG").Value);
                            }
                            descuentoRecargo.Glosa = eTck_DescRcgGlobal.Element(xContentInArray + "GlosaDR").Value;
                            
                            descuentoRecargo.IndicadorFacturacion = Int32.Parse(eTck_DescRcgGlobal.Element(xContentInArray + "IndFactDR").Value);
                            
                            decimal ValorDRG = decimal.Parse(eTck_DescRcgGlobal.Element(xContentInArray + "ValorDROrMnt").Value.Replace(".", ","));
                            // TpoValor 1 keeps the XML value unchanged. Any other type converts
                            // the amount into a percentage of the kept lines that share its
                            // billing indicator.
                            if (descuentoRecargo.TipoDescuento == 1)
                            {
                                descuentoRecargo.Valor = ValorDRG;
                            }
                            else
                            {
                                // Only kept lines are summed; the rounding-adjustment line was
                                // already left out.
                                decimal TotalParcialIndicador= 0;
                                foreach (DatoDetalle det in comp.CfeBaseLocal.ListaDetalle)
                                {
                                    if (descuentoRecargo.IndicadorFacturacion == det.IndicadorFacturacion)
                                        TotalParcialIndicador += det.Subtotal;
                                }
                                // For example, an amount of 30 against matching subtotals of 120
                                // and 80 gives 100 × 30 / 200 = 15. With no matching subtotal the
                                // value is 0.
                                descuentoRecargo.Valor = TotalParcialIndicador > 0 ? 100 * ValorDRG / TotalParcialIndicador : 0;
                            }
                            // Entries whose value is zero or negative are dropped from both lists,
                            // including the zero from the case with no matching subtotal.
                            if (descuentoRecargo.Valor > 0)
                            { 
                                descuentosRecargos.Add(descuentoRecargo);
                                descRecListCfe.Add(descuentoRecargo);
                            }
                        }
                    }
                    // The untyped list for the model and the typed list on CfeBaseLocal hold the
                    // same objects.
                    comp.descuentosRecargos = descuentosRecargos;
                    comp.CfeBaseLocal.DescuentosRecargos = descRecListCfe;

                    var eTck_Referencia = xDoc.Root.Element(xContentInArray + sTag).Element(xContentInArray + "Referencia");
                    var lineasReferencia = new List<GestionCFE.GestionLib.Entities.LineaReferencia>();
                    // Elements never returns null, so only the outer Referencia element decides
                    // whether references are read.
                    if (eTck_Referencia != null && eTck_Referencia.Elements(xContentInArray + "Referencia") != null)
                    {
                        GestionCFE.GestionLib.Entities.LineaReferencia lineaReferencia;

                        foreach (XElement eTck_Ref in eTck_Referencia.Elements(xContentInArray + "Referencia"))
                        {
                            lineaReferencia = new GestionCFE.GestionLib.Entities.LineaReferencia();
                            // Only the presence of IndGlobal matters; its value is not read.
                            if (eTck_Ref.Element(xContentInArray + "IndGlobal") != null)
                            {
                                lineaReferencia.Global = true;
                            }
                            if (eTck_Ref.Element(xContentInArray + "RazonRef") != null)
                            {
                                lineaReferencia.RazonReferencia = eTck_Ref.Element(xContentInArray + "RazonRef").Value;
                            }

                            // Each reference gets a TipoCFEReferencia object, even when TpoDocRef
                            // is absent.
                            var tipoCFERef = new GestionCFE.GestionLib.Entities.TipoCFEReferencia();
                            if (eTck_Ref.Element(xContentInArray + "TpoDocRef") != null)
                            {
                                tipoCFERef.RefType = Int32.Parse(eTck_Ref.Element(xContentInArray + "TpoDocRef").Value);
                            }
                            lineaReferencia.TipoCFEReferencia = tipoCFERef;
                            if (eTck_Ref.Element(xContentInArray + "Serie") != null)
                            {
                                lineaReferencia.SerieReferencia = eTck_Ref.Element(xContentInArray + "Serie").Value;
                            }
                            if (eTck_Ref.Element(xContentInArray + "NroCFERef") != null)
                            {
                                lineaReferencia.NumeroReferencia = eTck_Ref.Element(xContentInArray + "NroCFERef").Value;
                            }
                            // The referenced amount and currency are read only while
                            // Formato25Activo reports true; otherwise they stay at their defaults.
                            if (UtilsFormato25.Formato25Activo())
                            {
                                //se agrega que cuando esta activo el formato 25 pueda obtener el monto del documento referenciado y el currency del mismo
                                if (eTck_Ref.Element(xContentInArray + "MontoCFERef") != null)
                                {
                                    lineaReferencia.MontoCfeDeReferencia =
                                        decimal.Parse(
                                            eTck_Ref.Element(xContentInArray + "MontoCFERef").Value.Replace(".", ","));
                                }

                                if (eTck_Ref.Element(xContentInArray + "MonedaRef") != null)
                                {
                                    // Moneda is reused here. The document currency and the
                                    // exchange-rate list were built earlier, so overwriting it
                                    // does not change them.
                                    Moneda = eTck_Ref.Element(xContentInArray + "MonedaRef").Value;
                                    lineaReferencia.TipoMonedaCfeDeReferencia =
                                        (int) Enum.Parse(typeof(TipMonType), Moneda);
                                }

                                // Reads MontoCFERef again with the same parse, so the value
                                // already stored is set to the same result.
                                if (eTck_Ref.Element(xContentInArray + "MontoCFERef") != null)
                                {
                                    lineaReferencia.MontoCfeDeReferencia =
                                        decimal.Parse(
                                            eTck_Ref.Element(xContentInArray + "MontoCFERef").Value.Replace(".", ","));
                                }

                            }

                            lineasReferencia.Add(lineaReferencia);

                        }
                    }
                        
                    // Assigned even when there are no references, so the model always gets a list,
                    // possibly an empty one.
                    comp.lineasReferencia = lineasReferencia;

                    // Mandate data is read only from the first Mandante under InfoMandante. The
                    // null-conditional operator skips the whole section when InfoMandante is
                    // missing.
                    var eTck_InfoMandante = xDoc.Root.Element(xContentInArray + sTag).Element(xContentInArray + "InfoMandante")?.Element(xContentInArray + "Mandante");
                    if (eTck_InfoMandante != null)
                    {
                        if (eTck_InfoMandante.Element(xContentInArray + "TpoDocMdte") != null)
                            comp.TipoDocMandante = Int32.Parse(eTck_InfoMandante.Element(xContentInArray + "TpoDocMdte").Value);
                        if (eTck_InfoMandante.Element(xContentInArray + "CodPaisRecepMdte") != null)
                        {
                            // A country object is created only when a country code exists, so
                            // CodigoPaisMandante stays null otherwise.
                            comp.CodigoPaisMandante = new Pais();
                            comp.CodigoPaisMandante.Code = eTck_InfoMandante.Element(xContentInArray + "CodPaisRecepMdte").Value;
                        }
                        if (eTck_InfoMandante.Element(xContentInArray + "DocRecepMdte") != null)
                            comp.DocumentoMandante = eTck_InfoMandante.Element(xContentInArray + "DocRecepMdte").Value;
                        if (eTck_InfoMandante.Element(xContentInArray + "RznSocRecepMdte") != null)
                            comp.NombreMandante = eTck_InfoMandante.Element(xContentInArray + "RznSocRecepMdte").Value;
                    }

                    // This loop runs last, over kept lines only, and needs each line's
                    // selectedProduct to exist.
                    foreach (Lineasdetalle linea in comp.lineasDetalle)
                    {
                        // The catalog is searched by the session's company id, the line's code and
                        // name, and comp.Sucursal. The cast fails when the session holds no
                        // company id.
                        Producto p = Producto.BuscarProductoPorCodigoNombre(
                            (int)HttpContext.Current.Session[BelreVex.Cfe.Common.Constants.ComptadorValues.
                                EmpresaId], linea.selectedProduct.cod, linea.selectedProduct.name, comp.Sucursal, false);
                        if (p != null)
                        {
                            // A product with no PermitirVentaSinStock setting is treated as
                            // allowing sales without stock.
                            linea.selectedProduct.permitirVentaSinStock = p.PermitirVentaSinStock == null || p.PermitirVentaSinStock.Value;
                            linea.selectedProduct.controlarStock = p.ControlarStock;
                            linea.selectedProduct.id = p.Id;
                            // The display label joins code and name with " - ". A line without a
                            // code still gets a label that starts with the separator.
                            linea.selectedProduct.codigoNombre = linea.selectedProduct.cod + " - " +
                                                                    linea.selectedProduct.name;
                            linea.selectedProduct.idStock = p.IdStockProductoSucursal;
                            linea.selectedProduct.idSucStock = p.IdSucursalStock;
                            linea.selectedProduct.stock = p.StockEnSucursal;
                            linea.selectedProduct.productoNuevo = false;
                        }
                        else
                        {
                            // An unmatched line is flagged as a new product, with id, stock
                            // references and stock all zero and both stock flags off.
                            linea.selectedProduct.productoNuevo = true;

                            linea.selectedProduct.permitirVentaSinStock =  false;
                            linea.selectedProduct.controlarStock = false;
                            linea.selectedProduct.id = 0;
                            linea.selectedProduct.codigoNombre = linea.selectedProduct.cod + " - " +
                                                                 linea.selectedProduct.name;
                            linea.selectedProduct.idStock = 0;
                            linea.selectedProduct.idSucStock = 0;
                            linea.selectedProduct.stock = 0;
                        }
                    }
                }
            }

            catch (Exception ex)
            {

                // The original exception is only logged. The UCFEException thrown in its place
                // carries no message and no inner exception.
                Logger.Instance.Log(LogType.Error, ex);
                throw new UCFEException();
            }
			
            // Reached only when no exception occurred. The result is null when cfe was null.
            return comp;
        }

    }
}
