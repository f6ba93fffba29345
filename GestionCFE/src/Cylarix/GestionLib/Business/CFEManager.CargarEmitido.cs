/*
 * Turns one issued CfeEmitido into an editable Comprobante draft by parsing its stored XML and
 * copying header, receiver, detail, payment, subtotal, discount, reference and transport-insurance
 * data into both the Comprobante and its CfeBaseLocal. CargarCFE first normalizes the draft type
 * and picks the XML root child name, and every later lookup goes through that name and the chosen
 * namespace. The flags repetirCfe, volverAEmitirCfe and emitirCobranza, plus any non-null
 * camposRemito defaults, decide which parts are copied, overridden or replaced. Client and product
 * lookups read "IdEmpresa" from the current HTTP session, so the call needs an active web request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

using BelreVex.Cfe.Common.Entities;
using GestionCFE.GestionLib.Entities;
using GestionCFE.GestionLib.Exceptions;
using GestionCFE.Utils;
using static Cylarix.LibUcfe.Xml.Enumerations;
using Cylarix.GestionUcfe;
using Cylarix.GestionUcfe.Logging;

namespace Cylarix.GestionLib.Business
{
    public partial class CFEManager
    {
        #region CargarCFE

        /// <summary>
        /// Builds an editable Comprobante from an issued CfeEmitido by reading its stored XML.
        /// Returns null when cfe is null. Any failure, including a missing XML element or a value
        /// that does not parse, is logged and rethrown as a UCFEException with no detail, so
        /// callers never see the underlying exception type.
        /// </summary>
        public static Comprobante CargarCFE(CfeEmitido cfe, bool NoIvaAlDiaDefecto, bool repetirCfe = false, CamposRecuperarRemito camposRemito = null, bool volverAEmitirCfe = false, bool emitirCobranza = false)
        {
            // Declared outside the try so the final return can reach it. It is assigned only
            // inside the non-null branch, so a null cfe skips all parsing and lookups.
            Comprobante c = null;
            try
            {
                if (cfe != null)
                {
                    c = new Comprobante();
                    // The draft carries the source document's Id, not a new one.
                    c.Id = cfe.Id;

                    // With no register id, Terminal and Sucursal keep their defaults. Sucursal is
                    // later passed to the product lookup, so those lines are matched against that
                    // default branch value.
                    if (cfe.IdCaja != null)
                    {

                        // The register's terminal code and branch id are copied as they are. If
                        // Caja.Get returns null, the next line throws, and the outer catch turns
                        // it into UCFEException.
                        Caja caja = Caja.Get(cfe.IdCaja.Value);
                        c.Terminal = caja.CodigoTerminal;
                        c.Sucursal = caja.IdSucursal;
                        // The disabled check applies only when re-issuing. Repeats and other
                        // drafts keep the terminal even if the register is disabled.
                        if (volverAEmitirCfe)
                        {
                            // A null Deshabilitada counts as enabled. Only an explicit true clears
                            // the terminal. The branch id set above is kept either way.
                            if (caja.Deshabilitada != null && caja.Deshabilitada.Value)
                            {
                                c.Terminal = "";
                            }
                        }
                    }

                    // CfeBaseLocal is created before any other field is set, because every later
                    // step writes payment, currency, receiver and detail data into it.
                    c.CfeBaseLocal = new CfeBaseLocal();
                    c.UltimoComentario = "";

                    // Only a re-issue keeps the source's dates, series and number and marks the
                    // draft as already numbered. In every other mode these fields keep their
                    // defaults here.
                    if (volverAEmitirCfe)
                    {
                        c.CfeBaseLocal.FechaComprobante = cfe.FechaComprobante;
                        c.CfeBaseLocal.fechaVencimiento = cfe.FechaVencimiento;
                        c.TieneSerieYNumero = true;
                        c.Serie = cfe.Serie;
                        c.Numero = cfe.Numero;
                    }
                    
                    // By default the draft type is the source type plus one. The switch below then
                    // subtracts offsets so that every variant of a family collapses to that
                    // family's base code before the +1 applies. For example, source 112 starts at
                    // 113, goes to 112 after "-1", and matches 111 + 1. Source 243 starts at 244,
                    // goes to 144 after "-100", to 114 after "-30", and to 112 after "-2", which
                    // is 111 + 1. When repeating, the result is the family's base code itself.
                    if (!repetirCfe)
                        c.tipoCfe = (int)cfe.TipoCfe + 1;
                    else
                    {
                        // For a repeat, the offsets in the switch reduce the source code straight
                        // to the family base. For example, repeating 242 gives 242, then 142 after
                        // "-100", 112 after "-30" and 111 after "-1".
                        c.tipoCfe = (int)cfe.TipoCfe;
                    }
                    // Every case that ends the switch with a break assigns this. It must name the
                    // element directly under the XML root that holds Encabezado, Detalle and the
                    // other blocks.
                    string tipoCfeString = "";
                    #region Select tipo cfe
                    // The switch has two jobs: it normalizes c.tipoCfe and it picks the XML root
                    // child name (tipoCfeString) that every later lookup depends on. A type not
                    // listed here leaves tipoCfeString empty, and the Encabezado lookup then fails
                    // with a null reference.
                    switch ((int)cfe.TipoCfe)
                    {
                        // The e-ticket base code needs no adjustment. A non-repeat draft of 101
                        // ends as 102, and a repeat ends as 101.
                        case 101:
                            tipoCfeString = Constants.ETicket;
                            break;

                        // A non-repeat draft of 102 starts at 103 and ends at 102 after "-1", the
                        // same result as for 101.
                        case 102:
                            c.tipoCfe -= 1;
                            goto case 101;

                        // A non-repeat draft of 103 starts at 104 and ends at 102 after "-2".
                        case 103:
                            c.tipoCfe -= 2;
                            goto case 101;

                        // In the 13x and 14x codes the porCuentaAjena flag is set and 30 is
                        // removed. Each one then jumps to the matching 10x or 11x case, which
                        // removes the remaining offset.
                        case 131:
                            // porCuentaAjena is only ever set to true in this switch. Sources
                            // outside the 13x, 14x, 23x and 24x codes leave it at its default.
                            c.porCuentaAjena = true;
                            c.tipoCfe -= 30;
                            goto case 101;

                        case 132:
                            c.porCuentaAjena = true;
                            c.tipoCfe -= 30;
                            goto case 102;

                        case 133:
                            c.porCuentaAjena = true;
                            c.tipoCfe -= 30;
                            goto case 103;

                        // The 2xx codes first remove 100 and then follow the matching 1xx path. A
                        // non-repeat draft of 201 starts at 202 and ends at 102.
                        case 201:
                            c.tipoCfe -= 100;
                            goto case 101;

                        case 202:
                            c.tipoCfe -= 1;
                            goto case 201;

                        case 203:
                            c.tipoCfe -= 2;
                            goto case 201;

                        // 231 goes through three steps. A non-repeat draft starts at 232, goes to
                        // 132 after "-100", then to 102 after "-30" in case 131.
                        case 231:
                            c.tipoCfe -= 100;
                            goto case 131;

                        case 232:
                            c.tipoCfe -= 100;
                            goto case 132;

                        case 233:
                            c.tipoCfe -= 100;
                            goto case 133;

                        // The invoice base code needs no adjustment. A non-repeat draft of 111
                        // ends as 112.
                        case 111:
                            tipoCfeString = Constants.Factura;
                            break;

                        case 112:
                            c.tipoCfe -= 1;
                            goto case 111;

                        case 113:
                            c.tipoCfe -= 2;
                            goto case 111;

                        case 141:
                            c.porCuentaAjena = true;
                            c.tipoCfe -= 30;
                            goto case 111;

                        case 142:
                            c.porCuentaAjena = true;
                            c.tipoCfe -= 30;
                            goto case 112;

                        case 143:
                            c.porCuentaAjena = true;
                            c.tipoCfe -= 30;
                            goto case 113;

                        // For 181, 281, 124 and 224 the type comes entirely from camposRemito,
                        // replacing the offset arithmetic. camposRemito must therefore be non-null
                        // for these types, or a NullReferenceException is raised here.
                        case 181:
                            // This assignment replaces whatever offset arithmetic ran before, so
                            // for remitos neither the initial +1 nor repetirCfe affects the
                            // resulting type.
                            c.tipoCfe = camposRemito.TipoCfeOrigen;
                            tipoCfeString = Constants.RemitoTag;
                            break;

                        // A non-repeat draft of 211 starts at 212 and ends at 112 after "-100".
                        case 211:
                            c.tipoCfe -= 100;
                            goto case 111;

                        case 212:
                            c.tipoCfe -= 1;
                            goto case 211;

                        case 213:
                            c.tipoCfe -= 2;
                            goto case 211;

                        // A non-repeat draft of 241 starts at 242, goes to 142 after "-100", and
                        // ends at 112 after "-30" in case 141.
                        case 241:
                            c.tipoCfe -= 100;
                            goto case 141;

                        case 242:
                            c.tipoCfe -= 100;
                            goto case 142;

                        case 243:
                            c.tipoCfe -= 100;
                            goto case 143;

                        // The "-100" here is overwritten by case 181, which assigns the type from
                        // camposRemito. Only the tag choice from that case matters.
                        case 281:
                            c.tipoCfe -= 100;
                            goto case 181;

                        case 124:
                            c.tipoCfe = camposRemito.TipoCfeOrigen;
                            // The export remito's element name is a literal here, unlike the
                            // Constants tags used for the other families.
                            tipoCfeString = "RemitoExportacion";
                            break;

                        case 121:
                            // Receipts use their own root element. A non-repeat draft of 121 ends
                            // as 122.
                            tipoCfeString = "Resguardo";
                            break;

                        case 122:
                            c.tipoCfe -= 1;
                            goto case 121;

                        case 123:
                            c.tipoCfe -= 2;
                            goto case 121;

                        // A non-repeat draft of 221 starts at 222 and ends at 122 after "-100".
                        case 221:
                            c.tipoCfe -= 100;
                            goto case 121;

                        case 222:
                            c.tipoCfe -= 1;
                            goto case 221;

                        case 223:
                            c.tipoCfe -= 2;
                            goto case 221;

                        // As with 281, the "-100" is overwritten by case 124, which takes the type
                        // from camposRemito.
                        case 224:
                            c.tipoCfe -= 100;
                            goto case 124;

                        // Collection notes use their own root element. A non-repeat draft of 151
                        // ends as 152.
                        case 151:
                            tipoCfeString = "NotaDeCobranza";
                            break;

                        case 152:
                            c.tipoCfe -= 1;
                            goto case 151;

                        case 153:
                            c.tipoCfe -= 2;
                            goto case 151;

                        // Unlike the other 2x1 codes, this one jumps straight to the base case. A
                        // non-repeat draft of 251 starts at 252 and ends at 152.
                        case 251:
                            c.tipoCfe -= 100;
                            goto case 151;

                        case 252:
                            c.tipoCfe -= 100;
                            goto case 152;

                        // A non-repeat draft of 253 starts at 254, goes to 154 after "-100", and
                        // ends at 152 after "-2" in case 153.
                        case 253:
                            c.tipoCfe -= 100;
                            goto case 153;
                    }
                    #endregion
                    // The XML has to be a complete, well-formed document. A null or malformed Xml
                    // throws, and the outer catch turns that into UCFEException.
                    XDocument doc = XDocument.Parse(cfe.Xml);

                    // The DGI namespace is used when any root attribute declares it, with or
                    // without a prefix. Otherwise the root's default namespace is used. Every
                    // element name below is qualified with ns, so a wrong namespace makes every
                    // optional field read as missing.
                    List<XAttribute> listaNamespaceDgi = doc.Root.Attributes().Where(X => X.Value == DgiNamespace).ToList();
                    // Only the presence of a matching attribute matters. Its name and prefix are
                    // not used, because ns is then built from DgiNamespace itself.
                    XAttribute AtributoNamespaceDgi = listaNamespaceDgi?.Count > 0 ? listaNamespaceDgi.First() : null;
                    XNamespace ns;
                    if (AtributoNamespaceDgi != null)
                    {
                        ns = DgiNamespace;
                    }
                    else
                        ns = doc.Root.GetDefaultNamespace();

                    // Both Element calls return null when missing, so a missing type element or
                    // Encabezado throws on the next line. Detalle, MediosPago, Referencia and the
                    // other blocks are fetched again later from the same type element.
                    XElement Encabezado = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.EncabezadoTagName);
                    // Emisor must exist. Every header field read through the rest of this section
                    // comes from it, and a missing Emisor throws on the first lookup.
                    XElement Emisor = Encabezado.Element(ns + Constants.EmisorTagName);

                    if (Emisor.Element(ns + Constants.Tipo_CFETagName) != null)
                    {
                        // The value must be a plain integer. Any other text throws and aborts the
                        // whole load through the outer catch.
                        c.CfeBaseLocal.formaPago = Int32.Parse(Emisor.Element(ns + Constants.Tipo_CFETagName).Value);
                    }

                    // Collection notes always go out as cash, whatever payment form the source
                    // document had.
                    if (emitirCobranza)
                    {
                        c.CfeBaseLocal.formaPago = 1; //CONTADO
                    }

                    if (Emisor.Element(ns + Constants.FchEmisionTagName) != null)
                    {
                        // DateTime.Parse uses the current culture. A value that culture cannot
                        // read throws and aborts the load.
                        c.CfeBaseLocal.PeriodoDesde = DateTime.Parse(Emisor.Element(ns + Constants.FchEmisionTagName).Value);
                    }

                    if (Emisor.Element(ns + Constants.FchVencTagName) != null)
                    {
                        // PeriodoHasta is filled from the element named by FchVencTagName in the
                        // same way as PeriodoDesde, and stays unset when that element is absent.
                        c.CfeBaseLocal.PeriodoHasta = DateTime.Parse(Emisor.Element(ns + Constants.FchVencTagName).Value);
                    }

                    // Remito defaults are applied after the XML values, so they win over what the
                    // source document says.
                    if (camposRemito != null)
                    {
                        // FORMA DE PAGO
                        c.CfeBaseLocal.formaPago = camposRemito.FormaDePagoDefecto;
                    }

                    //IVA
                    if (Emisor.Element(ns + Constants.IVATagName) != null)
                    {
                        // The flag is kept in two forms, 1 or 0 on CfeBaseLocal and true or false
                        // on the Comprobante. Every branch that changes it sets both so they do
                        // not diverge.
                        c.CfeBaseLocal.detalleConIVA = 1;
                        c.detalleConIVA = true;
                    }
                    // Precedence for the VAT-included flag: the XML sets it, a collection note
                    // clears it, and a remito default can set it again.
                    if (emitirCobranza)
                    {
                        c.CfeBaseLocal.detalleConIVA = 0;
                        c.detalleConIVA = false;
                    }

                    if (camposRemito != null && camposRemito.LineasIVAIncluidoDefecto)
                    {
                        //Seteo el iva
                        c.CfeBaseLocal.detalleConIVA = 1;
                        c.detalleConIVA = true;
                    }

                    if (Emisor.Element(ns + Constants.ClausulaVentaTagName) != null)
                    {
                        // The clause is copied as raw text, with no check against any list of
                        // codes.
                        c.ClausulaDeVenta = Emisor.Element(ns + Constants.ClausulaVentaTagName).Value;
                    }
                    //TAX FREE
                    if (Emisor.Element(ns + Constants.ModalidadVentaTagName) != null)
                    {
                        // The mode is stored for every document type. A non-numeric value throws
                        // here and aborts the load.
                        c.ModalidadDeVenta = Int32.Parse(Emisor.Element(ns + Constants.ModalidadVentaTagName).Value);
                        // Mode 90, the service export mode, is honored only for the invoice and
                        // ticket base types and their contingency variants. Mode 80, tax free, is
                        // honored only for the ticket family. For other types the mode is still
                        // stored, but no flag is set.
                        if (c.ModalidadDeVenta == 90 && ((int)cfe.TipoCfe == 101 || (int)cfe.TipoCfe == 103 || (int)cfe.TipoCfe == 131 || (int)cfe.TipoCfe == 133 || (int)cfe.TipoCfe == 111 || (int)cfe.TipoCfe == 113 || (int)cfe.TipoCfe == 141 || (int)cfe.TipoCfe == 143 || (int)cfe.TipoCfe == 201 || (int)cfe.TipoCfe == 203 || (int)cfe.TipoCfe == 231 || (int)cfe.TipoCfe == 233 || (int)cfe.TipoCfe == 211 || (int)cfe.TipoCfe == 213 || (int)cfe.TipoCfe == 241 || (int)cfe.TipoCfe == 243))
                            c.TieneExportacionServicios = true;

                        // For example, a 211 source with mode 90 sets TieneExportacionServicios,
                        // but with mode 80 it sets neither flag, because 211 is not in the
                        // tax-free list.
                        if (c.ModalidadDeVenta == 80 && ((int)cfe.TipoCfe == 101 || (int)cfe.TipoCfe == 103 || (int)cfe.TipoCfe == 131 || (int)cfe.TipoCfe == 133 || (int)cfe.TipoCfe == 201 || (int)cfe.TipoCfe == 203 || (int)cfe.TipoCfe == 231 || (int)cfe.TipoCfe == 233))
                            c.TieneTaxFree = true;
                    }

                    if (camposRemito != null && camposRemito.ExportacionServiciosDefecto)
                    {
                        // The remito default can only turn export of services on. It never clears
                        // a flag that the XML already set.
                        c.TieneExportacionServicios = true;
                    }

                    //IVA AL DIA
                    c.NoTieneIvaAlDia = NoIvaAlDiaDefecto;
                    if (camposRemito != null && camposRemito.RedondeoDefecto)
                    {
                        // Like the export default, the rounding default only sets the flag. It can
                        // also be set later by a global-discount detail line.
                        c.incluirRedondeo = true;
                    }

                    if (Emisor.Element(ns + Constants.ViaTransporteTagName) != null)
                    {
                        // The transport code is stored as an integer. Non-numeric text throws.
                        c.ViaDeTransporte = Int32.Parse(Emisor.Element(ns + Constants.ViaTransporteTagName).Value);
                    }

                    // When this element is absent, TieneSecretoProfesional stays false and the
                    // receiver is read from the header further below.
                    if (Emisor.Element(ns + Constants.SecretoProfesionalTagName) != null)
                    {
                        // True when the code equals either the professional-secrecy value or the
                        // gender-based-violence value. Both cases make the receiver data come from
                        // the adenda further below instead of from the header.
                        c.TieneSecretoProfesional = ((Int32.Parse(Emisor.Element(ns + Constants.SecretoProfesionalTagName).Value) == (int)RuSeguroType.SecretoProfesional) || (Int32.Parse(Emisor.Element(ns + Constants.SecretoProfesionalTagName).Value) == (int)RuSeguroType.EstadoViolenciaBasadaEnGenero));
                    }

                    if (Emisor.Element(ns + Constants.CtaTercerosTagName) != null)
                    {
                        // Only the exact CuentaTerceros code gives true. Any other number gives
                        // false.
                        c.TieneCuentaTerceros = (Int32.Parse(Emisor.Element(ns + Constants.CtaTercerosTagName).Value) == (int)CtaTercerosType.CuentaTerceros);
                    }

                    if (Emisor.Element(ns + Constants.MndTasaTagName) != null)
                    {
                        // Only the two listed codes change CompraME. Any other numeric value
                        // leaves it at its default.
                        int mndTC = Int32.Parse(Emisor.Element(ns + Constants.MndTasaTagName).Value);

                        if (mndTC == (int)MndTCType.Desconocido) c.CfeBaseLocal.CompraME = 0;
                        else if (mndTC == (int)MndTCType.Fija) c.CfeBaseLocal.CompraME = 1;
                    }
                    // For remitos the additional document info is copied only when repeating.
                    if ((repetirCfe || !tipoCfeString.Contains(Constants.RemitoTag)) && Emisor.Element(ns + Constants.InfoAdicionalDocTagName) != null)
                    {
                        // For non-remito types the info is always copied when present. For remitos
                        // it is copied only on a repeat.
                        c.CfeBaseLocal.InfoAdicionalDoc = Emisor.Element(ns + Constants.InfoAdicionalDocTagName).Value;
                    }
                    // Totales must exist inside Encabezado, or the currency lookup on the next
                    // line throws.
                    XElement Totales = Encabezado.Element(ns + Constants.TotalesTagName);

                    // monedaTC labels the exchange-rate entry added below. It stays null when
                    // TpoMoneda is absent, and the reference loop further down reuses the
                    // variable.
                    String monedaTC = null;
                    if (Totales.Element(ns + Constants.TpoMonedaTagName) != null)
                    {
                        monedaTC = Totales.Element(ns + Constants.TpoMonedaTagName).Value;

                        // The text is parsed by TipMonType member name. An unknown code throws.
                        c.CfeBaseLocal.moneda = (Int32)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), monedaTC);
                    }

                    // The remito default currency replaces CfeBaseLocal.moneda. The exchange-rate
                    // entry below still uses the currency text read from the XML in monedaTC.
                    if (camposRemito != null)
                    {
                        //MONEDA
                        c.CfeBaseLocal.moneda = camposRemito.MonedaDefecto;
                    }


                    // The peso entry at rate 1 is always added first, so any foreign currency rate
                    // is appended after it.
                    if (c.tiposCambio == null)
                    {
                        // Entries are anonymous objects with currency and exchRate members, so
                        // readers of tiposCambio see them only as object.
                        c.tiposCambio = new List<object>();
                        c.tiposCambio.Add(new
                        {
                            currency = Constants.Peso,
                            exchRate = 1
                        });
                    }

                    if (Totales.Element(ns + Constants.TpoCambioTagName) != null)
                    {
                        if (c.tiposCambio == null)
                            c.tiposCambio = new List<object>();

                        // Decimal values in the XML use '.' as the separator. Replacing it with
                        // ',' assumes the current culture reads ',' as the decimal point. Under a
                        // culture that uses '.', the value would be read wrongly or rejected. The
                        // same pattern is used for every decimal parsed below.
                        c.CfeBaseLocal.TipoCambio = Decimal.Parse(Totales.Element(ns + Constants.TpoCambioTagName).Value.Replace(".", ","));
                        // The entry pairs the XML currency text with the parsed rate. When
                        // TpoMoneda was absent, currency is null here.
                        c.tiposCambio.Add(new
                        {
                            currency = monedaTC,
                            exchRate = c.CfeBaseLocal.TipoCambio
                        });

                    }

                    // MntIVATasaMin stays 0 when its element is absent, so an indicator-4 line
                    // then gets an other-rate of 0.
                    Decimal MntIVATasaMin = 0;
                    // TasaMin starts at 1 so the division further below never divides by zero when
                    // the minimum rate is absent.
                    Decimal TasaMin = 1;
                    // For example, TasaMin "1000.00" becomes "1000,00" before parsing and, under a
                    // comma-decimal culture, reads as 1000.
                    if (Totales.Element(ns + Constants.TasaMinTagName) != null)
                        TasaMin = Decimal.Parse(Totales.Element(ns + Constants.TasaMinTagName).Value.Replace(".", ","));
                    if (Totales.Element(ns + Constants.MntIvaTasaMinTagName) != null)
                        MntIVATasaMin = Decimal.Parse(Totales.Element(ns + Constants.MntIvaTasaMinTagName).Value.Replace(".", ","));

                    // The original adenda is captured before it is changed, because the receiver
                    // extraction further below still needs the protected block.
                    string adenda = cfe.Adenda;
                    // Only a repeat carries the adenda into the draft. In the other modes
                    // CfeBaseLocal.Adenda and mustShowAdenda are not set here.
                    if (repetirCfe)
                    {
                        // When the draft repeats a protected document, the block holding receiver
                        // identity is removed from the adenda that is carried over. The greedy
                        // ".*" removes everything from the first opening tag to the last closing
                        // tag. Without RegexOptions.Singleline it does not cross newlines.
                        if (c.TieneSecretoProfesional && !String.IsNullOrEmpty(cfe.Adenda))
                        {
                            // The result is written back to the cfe passed in, so the caller's
                            // object also loses the block. The local adenda copy keeps it for
                            // receiver extraction.
                            cfe.Adenda = Regex.Replace(cfe.Adenda, @"\<" + Constants.IdEstadoViolenciaBasadaEnGeneroTag + ".*" + Constants.IdEstadoViolenciaBasadaEnGeneroTag + @"\>", "");
                        }
                        // On a repeat the adenda is always carried over, whether or not the
                        // document is protected.
                        c.CfeBaseLocal.Adenda = cfe.Adenda;
                        c.mustShowAdenda = true;
                    }
                    XElement Receptor = null;
                    // For protected documents the receiver is rebuilt from the block embedded in
                    // the adenda. Each element is renamed into ns until the adenda tag is reached,
                    // so the usual ns-qualified lookups work. Any parse failure is swallowed,
                    // which leaves Receptor null, and no receiver fields are copied.
                    if (c.TieneSecretoProfesional && !String.IsNullOrEmpty(adenda))
                    {
                        try
                        {
                            // IgnoreCase applies to the tag text. Without Singleline the match
                            // cannot span line breaks, so a block split across lines is not found
                            // and Receptor stays null.
                            Regex rx = new Regex(@"<" + Constants.IdEstadoViolenciaBasadaEnGeneroTag + ".*" + Constants.IdEstadoViolenciaBasadaEnGeneroTag + @">", RegexOptions.IgnoreCase);
                            Match m = rx.Match(adenda);
                            if (m.Success)
                            {
                                // The matched text must be one well-formed XML fragment with a
                                // single root. Otherwise Parse throws and the empty catch swallows
                                // it.
                                XDocument xml = XDocument.Parse(m.Value);
                                // Descendants are visited in document order, so elements that
                                // follow the first name containing AddendaTag keep their original
                                // names.
                                foreach (XElement xe in xml.Descendants())
                                {
                                    if (xe.Name.ToString().Contains(Constants.AddendaTag))
                                    {
                                        break;
                                    }
                                    xe.Name = ns + xe.Name.ToString();
                                }
                                // The first Receptor anywhere in the block is used. If none
                                // carries the ns-qualified name, Receptor stays null.
                                Receptor = xml.Descendants(ns + Constants.ReceptorTagName).FirstOrDefault();
                            }

                        }
                        catch (Exception)
                        {

                        }
                    }
                    else
                        Receptor = Encabezado.Element(ns + Constants.ReceptorTagName);
                    // CodigoPais is always created, even without a receiver, so Code and Nombre
                    // can be set independently below.
                    c.CodigoPais = new Pais();
                    if (Receptor != null)
                    {
                        if (Receptor.Element(ns + Constants.TipoDocTagName) != null)
                        {
                            // The nullable TipoDocRecep is read back with .Value right after being
                            // set, so TipoDoc always matches it.
                            c.CfeBaseLocal.TipoDocRecep = Int32.Parse(Receptor.Element(ns + Constants.TipoDocTagName).Value);
                            c.TipoDoc = c.CfeBaseLocal.TipoDocRecep.Value;
                        }
                        if (Receptor.Element(ns + Constants.CodPaisTagName) != null)
                        {
                            // The country code is stored as text on the Pais object. Nombre is
                            // filled separately from PaisRecep.
                            c.CodigoPais.Code = Receptor.Element(ns + Constants.CodPaisTagName).Value;
                        }
                        if (Receptor.Element(ns + Constants.DocTagName) != null)
                        {
                            c.DocumentoReceptor = Receptor.Element(ns + Constants.DocTagName).Value;
                        }
                        // When both document elements exist, DocOtros overwrites Doc.
                        if (Receptor.Element(ns + Constants.DocOtrosTagName) != null)
                        {
                            c.DocumentoReceptor = Receptor.Element(ns + Constants.DocOtrosTagName).Value;
                        }
                        if (Receptor.Element(ns + Constants.DirRecepTagName) != null)
                        {
                            // DirRecep must be set before the email lookup below, because that
                            // lookup compares it with the client's addresses.
                            c.CfeBaseLocal.DirRecep = Receptor.Element(ns + Constants.DirRecepTagName).Value;
                        }
                        //EMAIL DE ENVIO DE REPRESENTACION IMPRESA
                        if (Receptor.Element(ns + Constants.TipoDocTagName) != null && (Receptor.Element(ns + Constants.DocTagName) != null || Receptor.Element(ns + Constants.DocOtrosTagName) != null))
                        {
                            // Requires an active HTTP session holding "IdEmpresa", or this throws.
                            // First() throws when the search returns an empty list. Only a null
                            // result reaches the cli?.EmailEnvioRepImpresa fallback.
                            ClientesFilter cf = new ClientesFilter() { NroDocumento = c.DocumentoReceptor, TipoDocumento = c.TipoDoc, IdEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"] };
                            // The filter uses DocumentoReceptor and TipoDoc set above, so those
                            // assignments must stay before this lookup.
                            Cliente cli = Cliente.BuscarClientes(cf, false, true)?.First();
                            // When the receiver address matches one of the client's additional
                            // addresses, that address's email is used. If the address is not the
                            // client's main one and no additional address matches, the email stays
                            // unset.
                            if (cli != null && cli.DireccionesAdicionales != null && cli.DireccionesAdicionales.Count > 0 && c.CfeBaseLocal.DirRecep != cli.Direccion)
                            {
                                // Every additional address is checked. If several have the same
                                // address, the last match's email wins.
                                foreach (DireccionAdicionalCliente d in cli.DireccionesAdicionales)
                                {
                                    if (c.CfeBaseLocal.DirRecep == d.Direccion)
                                    {
                                        c.CfeBaseLocal.EmailEnvioRepImpresa = d.EmailEnvioRepImpresa;
                                    }
                                }
                            }
                            else
                            {
                                // This runs when the client is null, has no additional addresses,
                                // or the receiver address equals the main address. A null client
                                // gives a null email.
                                c.CfeBaseLocal.EmailEnvioRepImpresa = cli?.EmailEnvioRepImpresa;
                            }
                        }
                        if (Receptor.Element(ns + Constants.RznSocRecepTagName) != null)
                        {
                            // The receiver's name, city, department, country and additional info
                            // are each copied only when their element exists. Missing ones keep
                            // their defaults.
                            c.CfeBaseLocal.RznSocRecep = Receptor.Element(ns + Constants.RznSocRecepTagName).Value;
                        }
                        if (Receptor.Element(ns + Constants.CiudadRecepTagName) != null)
                        {
                            c.CfeBaseLocal.CiudadRecep = Receptor.Element(ns + Constants.CiudadRecepTagName).Value;
                        }
                        if (Receptor.Element(ns + Constants.DeptoRecepTagName) != null)
                        {
                            c.CfeBaseLocal.DeptoRecep = Receptor.Element(ns + Constants.DeptoRecepTagName).Value;
                        }
                        if (Receptor.Element(ns + Constants.PaisRecepTagName) != null)
                        {
                            c.PaisReceptor = Receptor.Element(ns + Constants.PaisRecepTagName).Value;
                            // The country name goes both to PaisReceptor and to the Pais object
                            // that already holds the code.
                            c.CodigoPais.Nombre = c.PaisReceptor;
                        }
                        if (Receptor.Element(ns + Constants.InfoAdicionalTagName) != null)
                        {
                            c.CfeBaseLocal.InfoAdicional = Receptor.Element(ns + Constants.InfoAdicionalTagName).Value;
                        }
                        if (repetirCfe)
                        {
                            if (Receptor.Element(ns + Constants.LugarDestEntregaTagName) != null)
                            {
                                // The delivery place is copied only on a repeat. Other drafts
                                // leave it unset even when the XML has it.
                                c.CfeBaseLocal.LugarDestinoEntrega = Receptor.Element(ns + Constants.LugarDestEntregaTagName).Value;
                            }
                        }
                        if (Receptor.Element(ns + Constants.CPTagName) != null)
                        {
                            // Dots are stripped so that a postal code with thousand separators
                            // parses as an integer.
                            c.CfeBaseLocal.CP = Int32.Parse(Receptor.Element(ns + Constants.CPTagName).Value.Replace(".", ""));
                        }
                        if (Receptor.Element(ns + Constants.CompraIDTagName) != null)
                        {
                            // The purchase id is copied as text.
                            c.CfeBaseLocal.CompraID = Receptor.Element(ns + Constants.CompraIDTagName).Value;
                        }
                    }

                    // Detalle must exist in the type element, or the Elements call on the next
                    // line throws.
                    XElement Detalle = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.DetalleTagName);
                    IEnumerable<XElement> lineas = Detalle.Elements(ns + Constants.ItemTagName);

                    // The two lists are parallel. Each kept item adds one Lineasdetalle to the
                    // Comprobante list and one DatoDetalle to the CfeBaseLocal list, so their
                    // indexes match.
                    List<Lineasdetalle> listaCompletaDetalle = new List<Lineasdetalle>();
                    List<DatoDetalle> ListaDetalle = new List<DatoDetalle>();
                    Lineasdetalle ld;
                    DatoDetalle dd;
                    foreach (XElement el in lineas)
                    {
                        ld = new Lineasdetalle();
                        dd = new DatoDetalle();

                        // selectedProduct is created only here. A line without NomItem has none,
                        // which affects every later assignment to ld.selectedProduct in this loop.
                        if (el.Element(ns + Constants.NomItemTagName) != null)
                        {
                            Selectedproduct sp = new Selectedproduct();
                            sp.name = el.Element(ns + Constants.NomItemTagName).Value;
                            ld.selectedProduct = sp;
                            dd.Nombre = sp.name;
                        }

                        if (el.Element(ns + Constants.IndFactTagName) != null)
                        {
                            Indicadorfacturacion iaf = new Indicadorfacturacion();
                            // retId must be numeric. Non-numeric text throws and aborts the whole
                            // load.
                            iaf.retId = Int32.Parse(el.Element(ns + Constants.IndFactTagName).Value);
                            ld.IndicadorFacturacion = iaf;
                            dd.IndicadorFacturacion = iaf.retId;

                            // Indicator 4 is the other-rate line. Its percentage is derived as the
                            // tax amount over the taxed base. For example, a tax of 100 on a base
                            // of 1000 gives 10.00. If the base element is absent, the rate divides
                            // by 1.
                            if (iaf.retId == 4)
                                ld.selectedProduct.otraTasa = Decimal.Round(MntIVATasaMin * 100 / TasaMin, 2);

                            // Indicator 16 sets the literal E flags for the whole draft. No later
                            // line clears them.
                            if (iaf.retId == 16)
                            {
                                c.CheckLiteralE = true;
                                c.EsLiteralE = true;
                            }

                        }

                        // A remito default indicator replaces the one read from the line,
                        // including the rate and literal E handling. When the line has no NomItem,
                        // selectedProduct is null, and indicator 4 throws here. The same holds for
                        // the unit, price and code assignments below.
                        if (camposRemito != null)
                        {
                            Indicadorfacturacion iaf = new Indicadorfacturacion();
                            // The remito indicator is applied to every line, also to lines that
                            // had no IndFact element.
                            iaf.retId = camposRemito.IndicadorDefecto;
                            ld.IndicadorFacturacion = iaf;
                            dd.IndicadorFacturacion = iaf.retId;

                            if (iaf.retId == 4)
                                ld.selectedProduct.otraTasa = Decimal.Round(MntIVATasaMin * 100 / TasaMin, 2);

                            if (iaf.retId == 16)
                            {
                                c.CheckLiteralE = true;
                                c.EsLiteralE = true;
                            }
                        }

                        if (el.Element(ns + Constants.CantidadTagName) != null)
                        {
                            // The quantity is stored on both objects. Lines without Cantidad keep
                            // the default, which can keep the global-discount check below from
                            // matching.
                            ld.Cantidad = Decimal.Parse(el.Element(ns + Constants.CantidadTagName).Value.Replace(".", ","));
                            dd.Cantidad = ld.Cantidad;
                        }

                        if (el.Element(ns + Constants.UnidadMedidaTagName) != null)
                        {
                            ld.selectedProduct.unidad = el.Element(ns + Constants.UnidadMedidaTagName).Value;
                            dd.UnidadMedida = ld.selectedProduct.unidad;
                        }

                        if (el.Element(ns + Constants.PrecioUnitarioTagName) != null)
                        {
                            // The unit price goes into selectedProduct and into Unitario on the
                            // DatoDetalle.
                            ld.selectedProduct.price = Decimal.Parse(el.Element(ns + Constants.PrecioUnitarioTagName).Value.Replace(".", ","));
                            dd.Unitario = ld.selectedProduct.price;
                        }

                        if (el.Element(ns + Constants.DescuentoPctDctoTagName) != null)
                        {
                            ld.DescuentoPorc = Decimal.Parse(el.Element(ns + Constants.DescuentoPctDctoTagName).Value.Replace(".", ","));
                            dd.DescuentoPorc = ld.DescuentoPorc;
                        }

                        if (el.Element(ns + Constants.DescuentoMontoDctoTagName) != null)
                        {
                            // An amount discount also sets DescuentoTipo. A percentage discount
                            // sets only DescuentoPorc and leaves the type unset.
                            ld.DescuentoValor = Decimal.Parse(el.Element(ns + Constants.DescuentoMontoDctoTagName).Value.Replace(".", ","));
                            ld.DescuentoTipo = Constants.DescuentoMonto;
                            dd.DescuentoMonto = ld.DescuentoValor;
                        }

                        if (el.Element(ns + Constants.RecargoPctDctoTagName) != null)
                        {
                            ld.RecargoPorc = Decimal.Parse(el.Element(ns + Constants.RecargoPctDctoTagName).Value.Replace(".", ","));
                            dd.RecargoPorc = ld.RecargoPorc;

                        }

                        if (el.Element(ns + Constants.RecargoMontoDctoTagName) != null)
                        {
                            ld.RecargoValor = Decimal.Parse(el.Element(ns + Constants.RecargoMontoDctoTagName).Value.Replace(".", ","));
                            // The surcharge type is set with the same DescuentoMonto constant used
                            // for amount discounts.
                            ld.RecargoTipo = Constants.DescuentoMonto;
                            dd.RecargoMonto = ld.RecargoValor;
                        }

                        if (el.Element(ns + Constants.DescripcionTagName) != null)
                        {
                            ld.Descripcion = el.Element(ns + Constants.DescripcionTagName).Value;
                            dd.Descripcion = ld.Descripcion;
                            // The description is stored on the line, on the DatoDetalle and on
                            // selectedProduct.
                            ld.selectedProduct.descripcion = ld.Descripcion;
                        }

                        if (el.Element(ns + Constants.RetencPercIVATagName) != null)
                        {
                            string retencPercIva = el.Element(ns + Constants.RetencPercIVATagName).Value;
                            // Only the exact Retencion or Percepcion text sets a flag. Any other
                            // value leaves both flags false.
                            if (retencPercIva == Constants.Retencion)
                            {
                                ld.EsAgenteResponsableProducto = true;
                                dd.EsAgenteResponsableProducto = true;
                            }
                            else if (retencPercIva == Constants.Percepcion)
                            {
                                ld.EsAgenteResponsableConcepto = true;
                                dd.EsAgenteResponsableConcepto = true;
                            }
                        }

                        if (el.Element(ns + Constants.CodIVATagName) != null)
                        {
                            // Element returns the first CodItem, so the main type and code come
                            // from the first entry only.
                            if (el.Element(ns + Constants.CodIVATagName).Element(ns + Constants.TipoCodigoTagName) != null)
                            {
                                ld.selectedProduct.tipoCodigo = el.Element(ns + Constants.CodIVATagName).Element(ns + Constants.TipoCodigoTagName).Value;
                                dd.TipoCodigo = ld.selectedProduct.tipoCodigo;
                            }
                            if (el.Element(ns + Constants.CodIVATagName).Element(ns + Constants.CodigoTagName) != null)
                            {
                                ld.selectedProduct.cod = el.Element(ns + Constants.CodIVATagName).Element(ns + Constants.CodigoTagName).Value;
                                dd.Codigo = ld.selectedProduct.cod;
                            }

                            // The first CodItem supplies the main code. The remaining ones become
                            // additional codes, which is why the enumerator is advanced twice
                            // before the loop and the count is reduced by one. For example, three
                            // CodItem elements give two additional codes.
                            object[] array = new object[el.Elements(ns + Constants.CodIVATagName).Count() - 1];
                            List<CodigoAdicionalDetalle> ListaCodigoAdicionalDetalle = new List<CodigoAdicionalDetalle>();
                            var posRecorrer = el.Elements(ns + Constants.CodIVATagName).GetEnumerator();
                            posRecorrer.MoveNext();
                            posRecorrer.MoveNext();
                            // With a single CodItem the count minus one is 0, so the loop does not
                            // run and the line gets an empty array and list. Each additional entry
                            // must have both Codigo and TipoCodigo, or Value throws.
                            for (int i = 0; i < el.Elements(ns + Constants.CodIVATagName).Count() - 1; i++)
                            {
                                CodigoAdicionalDetalle ca = new CodigoAdicionalDetalle();
                                ca.Codigo = posRecorrer.Current.Element(ns + Constants.CodigoTagName).Value;
                                ca.TipoCodigo = posRecorrer.Current.Element(ns + Constants.TipoCodigoTagName).Value;
                                array[i] = ca;
                                ListaCodigoAdicionalDetalle.Add(ca);
                                posRecorrer.MoveNext();
                            }
                            // The same CodigoAdicionalDetalle objects are in both the object array
                            // and the typed list.
                            ld.CodigosAdicionales = array;
                            dd.LineasCodigoAdicionalDetalle = ListaCodigoAdicionalDetalle;
                        }

                        // Elements() never returns null, so this block always runs. A line with no
                        // entries gets an empty array. Each entry must contain all four children,
                        // or Value throws.
                        if (el.Elements(ns + Constants.RetencPercTagName) != null)
                        {

                            object[] array = new object[el.Elements(ns + Constants.RetencPercTagName).Count()];
                            List<RetencionPercepcionDetalle> ListaRetencionPercepcionDetalle = new List<RetencionPercepcionDetalle>();
                            var posRecorrer = el.Elements(ns + Constants.RetencPercTagName).GetEnumerator();
                            // A single MoveNext puts Current on the first entry, because here
                            // every entry is copied. Compare the CodItem loop, which skips the
                            // first.
                            posRecorrer.MoveNext();
                            for (int i = 0; i < el.Elements(ns + Constants.RetencPercTagName).Count(); i++)
                            {
                                RetencionPercepcionDetalle rp = new RetencionPercepcionDetalle();
                                rp.Codigo = posRecorrer.Current.Element(ns + Constants.CodRetPercTagName).Value;
                                rp.Tasa = Decimal.Parse(posRecorrer.Current.Element(ns + Constants.TasaTagName).Value.Replace(".", ","));
                                rp.Monto = Decimal.Parse(posRecorrer.Current.Element(ns + Constants.MontoTagName).Value.Replace(".", ","));
                                rp.Valor = Decimal.Parse(posRecorrer.Current.Element(ns + Constants.ValorRetPercTagName).Value.Replace(".", ","));
                                array[i] = rp;
                                ListaRetencionPercepcionDetalle.Add(rp);
                                posRecorrer.MoveNext();
                            }
                            // As with the codes, the array and the list share the same
                            // RetencionPercepcionDetalle objects.
                            ld.RetPer = array;
                            dd.LineasRetencionPercepcionDetalle = ListaRetencionPercepcionDetalle;
                        }
                        if (el.Element(ns + Constants.SubTotalTagName) != null)
                        {
                            // Lines without SubTotal keep the default subtotal. That lowers the
                            // base used later to turn global discounts into percentages.
                            dd.Subtotal = Decimal.Parse(el.Element(ns + Constants.SubTotalTagName).Value.Replace(".", ","));
                        }


                        if (el.Element(ns + Constants.CodNCMTagName) != null)
                        {
                            ld.NCM = el.Element(ns + Constants.CodNCMTagName).Value;
                            // The NCM code is read twice and stored on both objects.
                            dd.NCM = el.Element(ns + Constants.CodNCMTagName).Value;
                        }

                        // A "global discount" line with indicator 6 or 7, the default unit and
                        // quantity 1 is not copied. Instead it turns rounding on for the draft.
                        if (ld.selectedProduct != null && ld.selectedProduct.name == Constants.DescuentoGlobal && ld.IndicadorFacturacion != null && (ld.IndicadorFacturacion.retId == 6 || ld.IndicadorFacturacion.retId == 7) && ld.selectedProduct.unidad == Constants.UnidadMedidaDefecto && ld.Cantidad == 1)
                        {
                            c.incluirRedondeo = true;
                        }
                        else
                        {
                            // Only kept lines are added. A skipped global-discount line
                            // contributes nothing to the subtotal bases used for global
                            // percentages.
                            listaCompletaDetalle.Add(ld);
                            ListaDetalle.Add(dd);
                        }
                    }

                    // These assignments are replaced below for a collection note, so for that mode
                    // the lines parsed above end up unused.
                    c.lineasDetalle = listaCompletaDetalle;
                    c.CfeBaseLocal.ListaDetalle = ListaDetalle;
                    // For a collection note, every copied line is replaced by one line, at
                    // indicator 6, whose price is the source document's total and whose name
                    // identifies the source document. MontoTotal must have a value.
                    if (emitirCobranza)
                    {
                        listaCompletaDetalle = new List<Lineasdetalle>();
                        ListaDetalle = new List<DatoDetalle>();
                        ld = new Lineasdetalle();
                        dd = new DatoDetalle();
                        Selectedproduct sp = new Selectedproduct();
                        // The item name is CFEManager.tipoCfeString's text for the source type and
                        // Cobranza, then the series and the number, each separated by a space.
                        string nombreItem = CFEManager.tipoCfeString((int)cfe.TipoCfe, cfe.Cobranza) + " " + cfe.Serie + " " + cfe.Numero.ToString();
                        sp.name = nombreItem;
                        ld.selectedProduct = sp;
                        dd.Nombre = sp.name;

                        Indicadorfacturacion iaf = new Indicadorfacturacion();
                        // The replacement line always uses indicator 6, whatever indicators the
                        // source lines had.
                        iaf.retId = 6;
                        ld.IndicadorFacturacion = iaf;
                        dd.IndicadorFacturacion = iaf.retId;

                        ld.Cantidad = 1;
                        dd.Cantidad = 1;

                        ld.selectedProduct.unidad = Constants.UnidadMedidaDefecto;
                        dd.UnidadMedida = Constants.UnidadMedidaDefecto;

                        // Quantity is 1, so unit price and subtotal both equal the source total.
                        ld.selectedProduct.price = cfe.MontoTotal.Value;
                        dd.Unitario = ld.selectedProduct.price;

                        dd.Subtotal = cfe.MontoTotal.Value;

                        listaCompletaDetalle.Add(ld);
                        ListaDetalle.Add(dd);

                        c.lineasDetalle = listaCompletaDetalle;
                        c.CfeBaseLocal.ListaDetalle = ListaDetalle;

                    }

                    // The payment list is always non-null. It stays empty unless re-issuing.
                    c.lineasMedioPago = new List<LineaMedioPago>();

                    if (volverAEmitirCfe)
                    {
                        XElement mediosDePago = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.MediosPagoTagName);
                        List<LineaMedioPago> lineasMedioPago = new List<LineaMedioPago>();
                        // Elements never returns null, so in practice only mediosDePago is
                        // checked. An absent block gives an empty list.
                        if (mediosDePago != null && mediosDePago.Elements(ns + Constants.MedioPagoTagName) != null)
                        {
                            LineaMedioPago lmp;
                            foreach (XElement el in mediosDePago.Elements(ns + Constants.MedioPagoTagName))
                            {
                                lmp = new LineaMedioPago();
                                if (el.Element(ns + Constants.ValorTagName) != null)
                                {
                                    // Each payment field is optional. A missing element leaves
                                    // that property at its default, and a non-numeric code or
                                    // holder type throws.
                                    lmp.Valor = Decimal.Parse(el.Element(ns + Constants.ValorTagName).Value.Replace(".", ","));
                                }
                                if (el.Element(ns + Constants.GlosaMediosPagoTagName) != null)
                                {
                                    lmp.Glosa = el.Element(ns + Constants.GlosaMediosPagoTagName).Value;
                                }

                                if (el.Element(ns + Constants.CodMediosPagoTagName) != null)
                                {
                                    lmp.Codigo = Int32.Parse(el.Element(ns + Constants.CodMediosPagoTagName).Value);
                                }

                                if (el.Element(ns + Constants.TitularMediosPagoTagName) != null)
                                {
                                    lmp.Titular = Int32.Parse(el.Element(ns + Constants.TitularMediosPagoTagName).Value);
                                }

                                if (el.Element(ns + Constants.NameTitularMediosPagoTagName) != null)
                                {
                                    lmp.NameTitular = el.Element(ns + Constants.NameTitularMediosPagoTagName).Value;
                                }

                                lineasMedioPago.Add(lmp);
                            }
                        }
                        c.lineasMedioPago = lineasMedioPago;
                    }

                    // Informative subtotals are copied in every mode. The ?. on the next line
                    // makes a missing block yield no lines instead of throwing.
                    c.lineasSubtotalesInformativos = new List<LineaSubtotalInformativo>();

                    XElement subtotalesInformativos = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.SubtotalesInformativosTagName);
                    IEnumerable<XElement> lineasSubtotalesInformativos = subtotalesInformativos?.Elements(ns + Constants.SubtotalInformativoTagName);

                    if (lineasSubtotalesInformativos != null)
                    {
                        foreach (XElement el in lineasSubtotalesInformativos)
                        {
                            LineaSubtotalInformativo lsi = new LineaSubtotalInformativo();

                            if (el.Element(ns + Constants.GlosaSubtotalTagName) != null)
                            {
                                lsi.Glosa = el.Element(ns + Constants.GlosaSubtotalTagName).Value;
                            }
                            if (el.Element(ns + Constants.ValorSubtotalTagName) != null)
                            {
                                // The subtotal value uses the same dot-to-comma decimal parsing as
                                // the rest of the document.
                                lsi.Valor = Decimal.Parse(el.Element(ns + Constants.ValorSubtotalTagName).Value.Replace(".", ","));
                            }

                            c.lineasSubtotalesInformativos.Add(lsi);
                        }
                    }
                    // Global discounts and surcharges are optional as a block. An absent block
                    // leaves both result lists empty.
                    XElement DscRcgGlbal = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.DescuentosRecargosTagName);
                    List<object> listaDescuentosRecargos = new List<object>();
                    List<DescuentoRecargo> lineasDescuentoRecargo = new List<DescuentoRecargo>();
                    if (DscRcgGlbal != null)
                    {
                        DescuentoRecargo dr;

                        foreach (XElement el in DscRcgGlbal.Elements(ns + Constants.DescuentoRecargoTagName))
                        {
                            dr = new DescuentoRecargo();

                            // Line number, movement type, value type, gloss, indicator and value
                            // are required in each entry, and any missing one throws. Only the
                            // global code is optional.
                            dr.NroLinea = int.Parse(el.Element(ns + Constants.DscRcgNroLinTagName).Value.Replace(".", ""));
                            // char.Parse needs exactly one character. An empty or longer value
                            // throws.
                            dr.TipoMovimiento = char.Parse(el.Element(ns + Constants.DscRcgTpoMovTagName).Value);
                            dr.TipoDescuento = int.Parse(el.Element(ns + Constants.DscRcgTpoValorTagName).Value);

                            if (el.Element(ns + Constants.DscRcgCodDRGlobalTagName) != null)
                            {
                                dr.Codigo = Int32.Parse(el.Element(ns + Constants.DscRcgCodDRGlobalTagName).Value);
                            }

                            dr.Glosa = el.Element(ns + Constants.DscRcgGlosaTagName).Value;
                            // The indicator is compared later with each detail line's indicator to
                            // build the percentage base.
                            dr.IndicadorFacturacion = Int32.Parse(el.Element(ns + Constants.DscRcgIndFactTagName).Value);
                            Decimal dscRcgValor = Decimal.Parse(el.Element(ns + Constants.DscRcgValorTagName).Value.Replace(".", ","));
                            // Type 1 values are amounts and are kept as they are. Any other type
                            // is converted to a percentage of the subtotals of detail lines that
                            // share the same indicator. For example, 50 over 1000 of subtotals
                            // gives 5. The conversion uses the detail built above, which for a
                            // collection note is the single replacement line.
                            if (dr.TipoDescuento == 1)
                            {
                                dr.Valor = dscRcgValor;
                            }
                            else
                            {
                                Decimal porcFacturado = 0;
                                foreach (DatoDetalle det in c.CfeBaseLocal.ListaDetalle)
                                {
                                    if (dr.IndicadorFacturacion == det.IndicadorFacturacion)
                                        porcFacturado += det.Subtotal;
                                }
                                // For example, a 30 surcharge over subtotals of 200 and 100 with
                                // the same indicator gives 100 × 30 / 300 = 10.
                                dr.Valor = porcFacturado > 0 ? (100 * dscRcgValor) / porcFacturado : 0;
                            }

                            // Entries that compute to zero are dropped. This includes percentages
                            // where no detail line shares the indicator.
                            if (dr.Valor > 0)
                            {
                                // The same DescuentoRecargo object is added to both lists.
                                listaDescuentosRecargos.Add(dr);
                                lineasDescuentoRecargo.Add(dr);
                            }
                        }
                    }

                    c.descuentosRecargos = listaDescuentosRecargos;
                    c.CfeBaseLocal.DescuentosRecargos = lineasDescuentoRecargo;
                    // A collection note always ends with no global discounts or surcharges,
                    // whatever the XML had. The values computed above are discarded.
                    if (emitirCobranza)
                    {
                        c.descuentosRecargos = new List<object>();
                        c.CfeBaseLocal.DescuentosRecargos = new List<DescuentoRecargo>();
                    }

                    List<LineaReferencia> lineasReferencia = new List<LineaReferencia>();

                    // Every draft except a repeat references the source document. The date is
                    // moved forward three hours before being stored.
                    if (!repetirCfe)
                    {
                        // The reference type is the source's original type code, not the
                        // normalized draft type.
                        LineaReferencia linea = new LineaReferencia
                        {
                            TipoCFEReferencia = new TipoCFEReferencia
                            {
                                RefType = (int)cfe.TipoCfe
                            },
                            FechaCFEReferencia = cfe.FechaComprobante.AddHours(3),
                            SerieReferencia = cfe.Serie,
                            NumeroReferencia = cfe.Numero.ToString()
                        };

                        // The referenced amount, currency and rate are filled only while format 25
                        // is active. An unknown currency code throws.
                        if (UtilsFormato25.Formato25Activo())
                        {
                            // The referenced amount is the amount to pay, not MontoTotal, which
                            // the collection line uses.
                            linea.MontoCfeDeReferencia = cfe.MontoTotalAPagar;
                            if (!string.IsNullOrEmpty(cfe.TipoMoneda))
                            {
                                linea.TipoMonedaCfeDeReferencia = (int)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), cfe.TipoMoneda);
                            }
                            else
                            {
                                linea.TipoMonedaCfeDeReferencia = null;
                            }
                            // The source rate is copied as it is, including when the currency is
                            // null.
                            linea.TipoDeCambioCfeDeReferencia = cfe.TipoCambio;
                        }

                        lineasReferencia.Add(linea);
                    }

                    // When re-issuing, the source document's own references are appended after the
                    // reference to the source document. The IndRef value is stored as the
                    // reference type, and NroCFERef is stored as the series.
                    if (volverAEmitirCfe)
                    {
                        // The container and each entry use the same ReferenciaTagName, so entries
                        // are the same-named children of the block.
                        XElement Referencia = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.ReferenciaTagName);
                        if (Referencia != null && Referencia.Elements(ns + Constants.ReferenciaTagName) != null)
                        {
                            LineaReferencia linea;
                            foreach (XElement el in Referencia.Elements(ns + Constants.ReferenciaTagName))
                            {
                                linea = new LineaReferencia();

                                if (el.Element(ns + Constants.GDocTagName) != null)
                                {
                                    // Global is only ever set to true here. Without GDoc it keeps
                                    // its default.
                                    linea.Global = true;
                                }

                                if (el.Element(ns + Constants.RazonRefTagName) != null)
                                {
                                    linea.RazonReferencia = el.Element(ns + Constants.RazonRefTagName).Value;
                                }
                                else
                                {
                                    linea.RazonReferencia = "";
                                }

                                TipoCFEReferencia tipoCFERef = new TipoCFEReferencia();
                                if (el.Element(ns + Constants.IndRefTagName) != null)
                                {
                                    // Without IndRef, RefType keeps its default on the new
                                    // TipoCFEReferencia.
                                    tipoCFERef.RefType = Int32.Parse(el.Element(ns + Constants.IndRefTagName).Value);
                                }
                                linea.TipoCFEReferencia = tipoCFERef;

                                if (el.Element(ns + Constants.NroCFERefTagName) != null)
                                {
                                    linea.SerieReferencia = el.Element(ns + Constants.NroCFERefTagName).Value;
                                }
                                else
                                {
                                    linea.SerieReferencia = "";
                                }
                                if (el.Element(ns + Constants.CodCFERefTagName) != null)
                                {
                                    linea.NumeroReferencia = el.Element(ns + Constants.CodCFERefTagName).Value;
                                }
                                else
                                {
                                    linea.NumeroReferencia = "";
                                }
                                if (el.Element(ns + Constants.FchCFERefTagName) != null)
                                {
                                    // The date from the XML is stored without the three-hour shift
                                    // applied to the source-document reference above.
                                    linea.FechaCFEReferencia = DateTime.Parse(el.Element(ns + Constants.FchCFERefTagName).Value);
                                }
                                if (UtilsFormato25.Formato25Activo())
                                {
                                    if (el.Element(ns + Constants.MontoCfeDeReferenciaTagName) != null)
                                    {
                                        linea.MontoCfeDeReferencia = Decimal.Parse(el.Element(ns + Constants.MontoCfeDeReferenciaTagName).Value.Replace(".", ","));
                                    }
                                    if (el.Element(ns + Constants.TipoMonedaCfeDeReferenciaTagName) != null)
                                    {
                                        // This reuses monedaTC. The exchange-rate entry was
                                        // already added, so overwriting it here does not change
                                        // tiposCambio.
                                        monedaTC = el.Element(ns + Constants.TipoMonedaCfeDeReferenciaTagName).Value;
                                        linea.TipoMonedaCfeDeReferencia = (int)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), monedaTC);
                                    }

                                    if (el.Element(ns + Constants.TipoDeCambioCfeDeReferenciaTagName) != null)
                                    {
                                        linea.TipoDeCambioCfeDeReferencia = Decimal.Parse(el.Element(ns + Constants.TipoDeCambioCfeDeReferenciaTagName).Value.Replace(".", ","));
                                    }
                                }

                                lineasReferencia.Add(linea);
                            }
                        }
                    }

                    c.lineasReferencia = lineasReferencia;

                    // The ?. makes a missing transport complement give null, so non-remito
                    // documents skip this block.
                    XElement compSegurRemito = doc.Root.Element(ns + tipoCfeString).Element(ns + Constants.ComplementoTransporteTagName)?.Element(ns + Constants.SeguroTagName);
                    if (compSegurRemito != null)
                    {
                        if (compSegurRemito.Element(ns + Constants.TipoDocMandanteTagName) != null)
                        {
                            c.TipoDocMandante = Int32.Parse(compSegurRemito.Element(ns + Constants.TipoDocMandanteTagName).Value);
                        }
                        if (compSegurRemito.Element(ns + Constants.CodPaisMandanteTagName) != null)
                        {
                            // CodigoPaisMandante is created only when a country code is present.
                            // Otherwise it keeps its default.
                            c.CodigoPaisMandante = new Pais();
                            c.CodigoPaisMandante.Code = compSegurRemito.Element(ns + Constants.CodPaisMandanteTagName).Value;
                        }
                        if (compSegurRemito.Element(ns + Constants.DocMandanteTagName) != null)
                        {
                            c.DocumentoMandante = compSegurRemito.Element(ns + Constants.DocMandanteTagName).Value;
                        }
                        if (compSegurRemito.Element(ns + Constants.NombreMandanteTagName) != null)
                        {
                            c.NombreMandante = compSegurRemito.Element(ns + Constants.NombreMandanteTagName).Value;
                        }
                    }

                    // Each line is matched to a stock product by code and name within the branch.
                    // Lines with no match are marked as new products, with stock control off and
                    // every id set to zero. A null PermitirVentaSinStock counts as allowed. Every
                    // line must have a selectedProduct, or this loop throws.
                    foreach (var linea in c.lineasDetalle)
                    {
                        // The company comes from the session and the branch from the register, or
                        // the default Sucursal when there was none. The collection line has no cod
                        // assigned, so it is searched by name alone.
                        Producto prod = Producto.BuscarProductoPorCodigoNombre((int)System.Web.HttpContext.Current.Session["IdEmpresa"], linea.selectedProduct.cod, linea.selectedProduct.name, c.Sucursal, false);

                        if (prod != null)
                        {
                            linea.selectedProduct.permitirVentaSinStock = !prod.PermitirVentaSinStock.HasValue || prod.PermitirVentaSinStock.Value;
                            linea.selectedProduct.controlarStock = prod.ControlarStock;
                            linea.selectedProduct.id = prod.Id;
                            // With a null cod, C# string concatenation gives " - " followed by the
                            // name.
                            linea.selectedProduct.codigoNombre = linea.selectedProduct.cod + " - " + linea.selectedProduct.name;
                            linea.selectedProduct.idStock = prod.IdStockProductoSucursal;
                            linea.selectedProduct.idSucStock = prod.IdSucursalStock;
                            linea.selectedProduct.stock = prod.StockEnSucursal;
                            // Found products take their id, stock ids and stock quantity from the
                            // lookup result for the given branch.
                            linea.selectedProduct.productoNuevo = false;
                        }
                        else
                        {
                            linea.selectedProduct.productoNuevo = true;
                            linea.selectedProduct.permitirVentaSinStock = false;
                            linea.selectedProduct.controlarStock = false;
                            linea.selectedProduct.id = 0;
                            // New products get the same "cod - name" text as found ones, so the
                            // display value does not show whether a match happened.
                            linea.selectedProduct.codigoNombre = linea.selectedProduct.cod + " - " + linea.selectedProduct.name;
                            linea.selectedProduct.idStock = 0;
                            linea.selectedProduct.idSucStock = 0;
                            linea.selectedProduct.stock = 0;
                        }
                    }

                    // The POS-paid flag is copied in every mode, collection notes included.
                    c.PagadoConPOS = cfe.PagadoConPOS;

                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, ex);
                // Only the log keeps the original exception. The thrown UCFEException carries no
                // message or inner exception.
                throw new UCFEException();
            }

            // Returns null only when cfe was null. Any failure leaves through the throw above,
            // never through this return.
            return c;
        }
        #endregion
    }
}
