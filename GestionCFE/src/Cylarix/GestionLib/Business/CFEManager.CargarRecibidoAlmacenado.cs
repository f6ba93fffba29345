/*
 * Turns two kinds of input into the Comprobante model used by CFEManager. A received CFE has its
 * XML read into a mostly empty document that carries its receiver data, currency, one
 * retention/perception amount and a reference back to itself. A stored CFE has its JSON model
 * deserialized and then completed with user, series, product and terminal data from the store and
 * the current web session. A third entry point builds a CfeInfo by handing the stored CFE to
 * ArmarCfeInfo. Each public method logs any exception through Logger.Instance and throws a new
 * UCFEException in its place, so callers see neither the original exception type nor its message.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using GestionCFE.GestionLib.Entities;
using BelreVex.Cfe.Common.Entities;
using System.Xml.Schema;
using System.Linq;
using Cylarix.GestionUcfe.Logging;
using System.Globalization;
using Newtonsoft.Json;
using GestionCFE.GestionLib.Exceptions;
using static Cylarix.LibUcfe.Xml.Enumerations;
using System.Web;

namespace Cylarix.GestionLib.Business
{
    public partial class CFEManager
    {
        /// <summary>
        /// Builds a Comprobante from a received CFE by reading its XML. NoIvaAlDiaDefecto is copied
        /// straight into NoTieneIvaAlDia, and a null cfe returns null.
        /// </summary>
        public static Comprobante CargarCFERecibido(CfeRecibido cfe, bool NoIvaAlDiaDefecto)
        {
            Comprobante comprobante = null;
            try
            {
                if (cfe != null)
                {
                    comprobante = new Comprobante();
                    comprobante.Id = cfe.Id;
                    comprobante.CfeBaseLocal = new CfeBaseLocal();
                    comprobante.UltimoComentario = "";

                    string nodoConTipoCfe = "";
                    // Codes above 200 are brought down by 100 before the switch, so they land on
                    // the same cases as their lower counterparts; for example 211 selects the 111
                    // case and the eFact node. The adjustment inside each case uses the unreduced
                    // code, so for 211 tipoCfe is reduced by 100, while for 111 it is reduced by
                    // 0.
                    int tipoCfeRecibido = (int)cfe.TipoCfe;

                    // A code that matches no case leaves nodoConTipoCfe empty, so the element
                    // lookup below fails and the call ends in UCFEException.
                    switch (tipoCfeRecibido > 200 ? tipoCfeRecibido - 100 : tipoCfeRecibido)
                    {
                        case 101:
                        case 102:
                        case 103:
                        case 131:
                        case 132:
                        case 133:
                            comprobante.tipoCfe -= tipoCfeRecibido - 101;
                            nodoConTipoCfe = "eTck";
                            break;
                        case 111:
                        case 112:
                        case 113:
                        case 141:
                        case 142:
                        case 143:
                            comprobante.tipoCfe -= tipoCfeRecibido - 111;
                            nodoConTipoCfe = "eFact";
                            break;
                        case 121:
                        case 122:
                        case 123:
                            comprobante.tipoCfe -= tipoCfeRecibido - 121;
                            nodoConTipoCfe = "eTck";
                            break;
                        case 151:
                        case 152:
                        case 153:
                            comprobante.tipoCfe -= tipoCfeRecibido - 151;
                            nodoConTipoCfe = "eTck";
                            break;
                    }

                    // XDocument.Parse throws on null or malformed XML, and that exception reaches
                    // the catch like every other failure here.
                    XDocument xml = XDocument.Parse(cfe.Xml);

                    // A root that carries a noNamespaceSchemaLocation attribute is read in
                    // DgiNamespace; otherwise the root's own default namespace is used, so
                    // elements are found in either form of the document.
                    var atributosSchemaLocation = xml.Root.Attributes()
                     ?.Where(x => x.Name.LocalName == "noNamespaceSchemaLocation")
                     .ToList();
                    XNamespace ns;
                    if (atributosSchemaLocation?.Count > 0)
                    {
                        ns = DgiNamespace;
                    }
                    else
                    {
                        ns = xml.Root.GetDefaultNamespace();
                    }

                    // Both the type node and its Encabezado are required; if either is absent, the
                    // chained Element call throws.
                    XElement xmlEncabezado = xml.Root.Element(ns + nodoConTipoCfe).Element(ns + "Encabezado");

                    XElement xmlTotales = xmlEncabezado.Element(ns + "Totales");

                    comprobante.NoTieneIvaAlDia = NoIvaAlDiaDefecto;


                    //moneda
                    comprobante.tiposCambio = new List<object>();
                    // The exchange-rate list starts with a single UYU entry at rate 1, and no
                    // other rate is read from the XML.
                    comprobante.tiposCambio.Add(new
                    {
                        Moneda = "UYU",
                        Value = 1
                    });
                    // Totales must be present. Both the currency and TotIVAPer at line 160 are
                    // read from it, and a missing element throws here, which the catch turns into
                    // UCFEException.
                    XElement detallesTotales = xmlTotales;
                    string TipoMonedaReceptor = null;
                    // TpoMoneda is optional. When present, its text must be a TipMonType member
                    // name or number, or Enum.Parse throws and the whole load fails. Without it,
                    // moneda keeps whatever value a new CfeBaseLocal starts with.
                    if (detallesTotales.Element(ns + "TpoMoneda") != null)
                    {
                        TipoMonedaReceptor = detallesTotales.Element(ns + "TpoMoneda").Value;

                        comprobante.CfeBaseLocal.moneda = (int)Enum.Parse(typeof (TipMonType), TipoMonedaReceptor);
                    }

                    XElement xmlReceptorDetalles = xmlEncabezado.Element(ns + "Receptor");

                    comprobante.CodigoPais = new Pais();

                    // TipoDocRecep and TipoDoc are set to 2 whenever a Receptor element exists,
                    // even if DocRecep itself is absent. Each of the other receiver fields is
                    // copied only when its element is present, and the rest stay unset.
                    if (xmlReceptorDetalles != null)
                    {
                        comprobante.CfeBaseLocal.TipoDocRecep = 2;
                        comprobante.TipoDoc = 2;

                        if (xmlReceptorDetalles.Element(ns + "DocRecep") != null)
                        {
                            // DocumentoReceptor takes the receiver's document number.
                            comprobante.DocumentoReceptor = xmlReceptorDetalles.Element(ns + "DocRecep").Value;
                        }
                        if (xmlReceptorDetalles.Element(ns + "RznSocRecep") != null)
                        {
                            comprobante.CfeBaseLocal.RznSocRecep = xmlReceptorDetalles.Element(ns + "RznSocRecep").Value;
                        }
                        if (xmlReceptorDetalles.Element(ns + "DirRecep") != null)
                        {
                            comprobante.CfeBaseLocal.DirRecep = xmlReceptorDetalles.Element(ns + "DirRecep").Value;
                        }
                        if (xmlReceptorDetalles.Element(ns + "CiudadRecep") != null)
                        {
                            comprobante.CfeBaseLocal.CiudadRecep = xmlReceptorDetalles.Element(ns + "CiudadRecep").Value;
                        }
                        if (xmlReceptorDetalles.Element(ns + "DeptoRecep") != null)
                        {
                            comprobante.CfeBaseLocal.DeptoRecep = xmlReceptorDetalles.Element(ns + "DeptoRecep").Value;
                        }
                    }
                    
                    XElement xmlDetalle = xml.Root.Element(ns + nodoConTipoCfe).Element(ns + "Detalle");

                    // The document gets exactly one detail line, built here with an empty product
                    // and one retention/perception entry. The same RetencionPercepcionDetalle
                    // instance goes both into LineaDetalle.RetPer and into DatoDetalle's list, so
                    // a change made through one is seen through the other.
                    List<Lineasdetalle> lineasDetalle = new List<Lineasdetalle>();
                    List<DatoDetalle> ListaDetalle = new List<DatoDetalle>();
                    Lineasdetalle LineaDetalle = new Lineasdetalle ();
                    DatoDetalle DatoDetalle = new DatoDetalle ();
                    object[] Ret = new object[1];
                    List<RetencionPercepcionDetalle> RetencionPercepcionDetalleSaved = new List<RetencionPercepcionDetalle>();
                    RetencionPercepcionDetalle RetencionPercepcionDetalleCap = new RetencionPercepcionDetalle();
                    Indicadorfacturacion IndiFactu = new Indicadorfacturacion();
                    Selectedproduct selectedproduct = new Selectedproduct();
                    selectedproduct.leyendasObligatorias = new List<LeyendaObligatoria>();
                    LineaDetalle.selectedProduct = selectedproduct;
                    DatoDetalle.Nombre = selectedproduct.name;
                    LineaDetalle.IndicadorFacturacion = IndiFactu;
                    DatoDetalle.IndicadorFacturacion = 0;
                    // TotIVAPer is required. Its dot is swapped for the current culture's decimal
                    // separator before parsing, so "1234.56" becomes "1234,56" under a comma
                    // culture and parses to 1234.56 either way.
                    RetencionPercepcionDetalleCap.Monto = decimal.Parse(detallesTotales.Element(ns + "TotIVAPer").Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    Ret[0] = RetencionPercepcionDetalleCap;
                    RetencionPercepcionDetalleSaved.Add(RetencionPercepcionDetalleCap);
                    LineaDetalle.RetPer = Ret;
                    DatoDetalle.LineasRetencionPercepcionDetalle = RetencionPercepcionDetalleSaved;
                    lineasDetalle.Add(LineaDetalle);
                    ListaDetalle.Add(DatoDetalle);
                    comprobante.lineasDetalle = lineasDetalle;
                    comprobante.CfeBaseLocal.ListaDetalle = ListaDetalle;
                    comprobante.lineasMedioPago = new List<LineaMedioPago>();
                    comprobante.lineasSubtotalesInformativos = new List<LineaSubtotalInformativo>();
                    // Discounts and surcharges, payment lines and informative subtotals all start
                    // as empty lists, so consumers can iterate them without null checks.
                    List<object> DescuentosRecargos = new List<object> ();
                    List<DescuentoRecargo> DescuentosRecargosSaved = new List<DescuentoRecargo>();
                    comprobante.descuentosRecargos = DescuentosRecargos;
                    comprobante.CfeBaseLocal.DescuentosRecargos = DescuentosRecargosSaved;
                    List<LineaReferencia> ReferenciaList = new List<LineaReferencia>();
                    // The one reference line points at the received CFE itself: its unreduced
                    // TipoCfe, its series, its number as text and FechaComprobante moved forward
                    // three hours.
                    ReferenciaList.Add(new LineaReferencia
                    {
                        TipoCFEReferencia = new TipoCFEReferencia
                        {
                            RefType = (int)cfe.TipoCfe
                        },
                        FechaCFEReferencia = cfe.FechaComprobante.AddHours(3),
                        SerieReferencia = cfe.Serie,
                        NumeroReferencia = cfe.Numero.ToString()
                    });
                    comprobante.lineasReferencia = ReferenciaList;
                    return comprobante;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                throw new UCFEException();
            }

            // Reached only when cfe is null, so the result is null.
            return comprobante;
        }

        /// <summary>
        /// Rebuilds a Comprobante from a stored JSON model, then overwrites Id with the given id
        /// and fills in fields kept outside the JSON.
        /// </summary>
        public static Comprobante CargarCFE(long id, CfeAlmacenado cfeAlmacenado)
        {
            Comprobante comprobante = null;
            try
            {
                if (cfeAlmacenado != null)
                {
                    string modelo = cfeAlmacenado.Modelo;
                    // Only models containing the "docsxmuc" text go through the regex rewrite; any
                    // other model is deserialized exactly as stored.
                    if (cfeAlmacenado.Modelo.Contains("docsxmuc"))
                    {
                        Regex rgxArchivo = new Regex(@"(?=\{)[^\}]*(?<=\})");
                        modelo = rgxArchivo.Replace(cfeAlmacenado.Modelo, match =>
                        {
                            var lenguaje = match.Groups[1].Value;
                            var reemplazo = match.Groups[0].Value
                                              .Replace(lenguaje, "");
                            reemplazo = reemplazo + "\":\"" + lenguaje + "\"";
                            return reemplazo;
                        });
                    }
                    string auxiliar = modelo;
                    // Empty Cd and FchEmis values are replaced with "0" and a minimum-date string
                    // before deserializing, so those fields are read from a number and a date text
                    // instead of an empty string.
                    auxiliar = auxiliar.Replace($"\"Cd\":\"\"", $"\"Cd\":\"0\"");
                    auxiliar = auxiliar.Replace($"\"FchEmis\":\"\"", $"\"FchEmis\":\"01/01/0001 0:00:00\"");
                    comprobante = JsonConvert.DeserializeObject<Comprobante>(auxiliar);
                    
                    comprobante.Id = id;
                    // The user shown is the last updater, falling back to the creator when no
                    // update user is recorded; a missing update date becomes DateTime.MinValue.
                    comprobante.User = string.IsNullOrEmpty(cfeAlmacenado.UsuarioUltimaActualizacion) ? cfeAlmacenado.UsuarioCreacion : cfeAlmacenado.UsuarioUltimaActualizacion;
                    comprobante.FechaUltimaActualizacion = cfeAlmacenado.FechaUltimaActualizacion.HasValue ? cfeAlmacenado.FechaUltimaActualizacion.Value : DateTime.MinValue;

                    // A non-empty series means the document has a series and number, so Numero
                    // must then hold a value; a null Numero throws and the load ends in
                    // UCFEException.
                    if (!string.IsNullOrEmpty(cfeAlmacenado.Serie))
                    {
                        comprobante.TieneSerieYNumero = true;
                        comprobante.Serie = cfeAlmacenado.Serie;
                        comprobante.Numero = cfeAlmacenado.Numero.Value;
                    }
                    else
                    {
                        comprobante.TieneSerieYNumero = false;
                    }

                    comprobante.UltimoComentario = string.Empty;

                    // Both reductions apply in order when both flags are set. For example, a
                    // stored tipoCfe of 231 with both flags set ends at 101, and 131 with only
                    // porCuentaAjena set also ends at 101.
                    if (comprobante.esContingencia)
                    {
                        comprobante.tipoCfe -= 100;
                    }
                    if (comprobante.porCuentaAjena)
                    {
                        comprobante.tipoCfe -= 30;
                    }
                    if (comprobante.tiposCambio == null)
                    {
                        comprobante.tiposCambio = new List<object>();

              }
                    // CfeBaseLocal must be present in the JSON. DocumentoReceptor is overwritten
                    // only when DocRecep is not null.
                    if (comprobante.CfeBaseLocal.DocRecep != null)
                    {
                        comprobante.DocumentoReceptor = comprobante.CfeBaseLocal.DocRecep;
                    }
                    // Setear atributos productos
                    foreach (Lineasdetalle lineaDetalle in comprobante.lineasDetalle)
                    {
                        Producto producto = BelreVex.Cfe.Common.Entities.Producto.BuscarProductoPorCodigoNombre((int)HttpContext.Current.Session["TipoBusqProdServicio"], lineaDetalle.selectedProduct.cod, lineaDetalle.selectedProduct.name, comprobante.Sucursal, false);
                        if (producto != null)
                        {
                            // A product with no PermitirVentaSinStock value is treated as allowing
                            // sale without stock. codigoNombre joins code and name, so cod "A1"
                            // and name "Tornillo" give "A1 - Tornillo".
                            lineaDetalle.selectedProduct.permitirVentaSinStock = !producto.PermitirVentaSinStock.HasValue || producto.PermitirVentaSinStock.Value;
                            lineaDetalle.selectedProduct.controlarStock = producto.ControlarStock;
                            lineaDetalle.selectedProduct.id = producto.Id;
                            lineaDetalle.selectedProduct.codigoNombre = lineaDetalle.selectedProduct.cod + " - " + lineaDetalle.selectedProduct.name;                            
                            lineaDetalle.selectedProduct.idStock = producto.IdStockProductoSucursal;
                            lineaDetalle.selectedProduct.idSucStock = producto.IdSucursalStock;
                            lineaDetalle.selectedProduct.stock = producto.StockEnSucursal;
                            lineaDetalle.selectedProduct.productoNuevo = false;

                        }
                        else
                        {
                            // An unmatched line is marked as a new product with zero ids and zero
                            // stock and both stock flags off, but it keeps its code and name.
                            lineaDetalle.selectedProduct.productoNuevo = true;
                            lineaDetalle.selectedProduct.permitirVentaSinStock = false;
                            lineaDetalle.selectedProduct.controlarStock = false;
                            lineaDetalle.selectedProduct.id = 0;
                            lineaDetalle.selectedProduct.codigoNombre = lineaDetalle.selectedProduct.cod + " - " + lineaDetalle.selectedProduct.name;
                            lineaDetalle.selectedProduct.idStock = 0;
                            lineaDetalle.selectedProduct.idSucStock = 0;
                            lineaDetalle.selectedProduct.stock = 0;
                        }                        
                    }

                    // Missing payment and informative-subtotal lists become empty lists, so later
                    // code can iterate them.
                    if (comprobante.lineasMedioPago == null)
                    {
                        comprobante.lineasMedioPago = new List<LineaMedioPago>();
                    }

                    if (comprobante.lineasSubtotalesInformativos == null)
                    {
                        comprobante.lineasSubtotalesInformativos = new List<LineaSubtotalInformativo>();
                    }

                    // The terminal is checked only for documents with a series and number. It is
                    // cleared when Caja.Get finds no box or finds one marked disabled.
                    if (comprobante.TieneSerieYNumero)
                    {
                        Caja caja = Caja.Get(comprobante.Terminal);
                        if (caja == null || (caja.Deshabilitada.HasValue && caja.Deshabilitada.Value))
                        {
                            comprobante.Terminal = "";
                        }
                    }
                }
                // Returns null when cfeAlmacenado is null.
                return comprobante;
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                throw new UCFEException();
            }
        }
        /// <summary>
        /// Builds the same replacement as the lambda in CargarCFE. It removes group 1's text from
        /// the whole match and appends a quoted ":" pair carrying that text, so a match "{es}" with
        /// group 1 "es" becomes {}":"es".
        /// </summary>
        private static string ReemplazarValorMatch(Match match)
        {
            string lenguaje = match.Groups[1].Value;
            string valor = match.Groups[0]
                          .Value.Replace(lenguaje, "");
            valor = valor + "\":\"" + lenguaje + "\"";
            return valor;
        }

        /// <summary>
        /// Builds the CfeInfo through ArmarCfeInfo, turning any failure into a logged UCFEException
        /// in the same way as the loaders above.
        /// </summary>
        public static CfeInfo CargarCFEInfo(long id, CfeAlmacenado cfeAlmacenado)
        {
            try
            {
                return ArmarCfeInfo(cfeAlmacenado);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, e);
                throw new UCFEException();
            }
        }
    }
}
