/*
 * Builds an export delivery-note document (a CFE whose ERem_Exp part is filled in) from a
 * Comprobante and the CfeBaseLocal it carries. The public CrearComprobante passes the
 * Comprobante's own CfeBaseLocal to the private overload. That overload loads the Empresa and
 * Sucursal and fills, in order, the IdDoc header, Emisor, Receptor, optional informative
 * subtotals, Totales, detail items and references from agregarReferencias. Mandatory legends are
 * wrapped in markers and merged with existing text under length limits; breaking a limit throws
 * ApplicationException. It writes the branch's CodigoComercio back onto the Comprobante and reads
 * an "ncmAgregado" flag from the current HTTP session, so it needs a request context.
 */
namespace Cylarix.GestionLib.Business
{
    using GestionCFE.GestionLib.Entities;
    using LiquidTechnologies.Runtime.Net40;
    using System;
    using System.Collections.Generic;
    using System.Web;
    using BelreVex.Cfe.Common.Entities;
    using Cylarix.LibUcfe.Xml;
    using Empresa = BelreVex.Cfe.Common.Entities.Empresa;

    /// <summary>
    /// Stateless factory. All its work is done by static methods, so the instance constructor adds
    /// nothing to the build.
    /// </summary>
    public class ERemitoExpFactory : FactoryBase
    {
        public ERemitoExpFactory()
        {
        }

        /// <summary>
        /// Entry point. It uses comprobante.CfeBaseLocal as the source of dates, receptor data,
        /// totals and detail lines, so that property must be set before the call.
        /// </summary>
        public static Cylarix.LibUcfe.Xml.CFE CrearComprobante(Comprobante comprobante)
        {
            return CrearComprobante(comprobante.CfeBaseLocal, comprobante);
        }

        /// <summary>
        /// Two inputs feed the build: cfB supplies base document data and lines, and comprobante
        /// supplies legends, series/number, owner and export options. Returns a new CFE; the only
        /// input it changes is comprobante.CodigoComercio.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE CrearComprobante(CfeBaseLocal cfB, Comprobante comprobante)
        {
            // The counter is reused. It first numbers informative subtotal lines from 1, then
            // restarts at 0 to number detail lines and count them for CantLinDet.
            int num;
            Empresa empresa = Empresa.Get(cfB.idEmpresa);
            BelreVex.Cfe.Common.Entities.Sucursal sucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(comprobante.Sucursal);
            // Side effect on the caller's object: the commerce code always comes from the branch,
            // replacing any value already on the Comprobante.
            comprobante.CodigoComercio = sucursal.CodigoComercio;
            Cylarix.LibUcfe.Xml.CFE cfe = new Cylarix.LibUcfe.Xml.CFE()
            {
                ERem_Exp = new ERem_Exp()
            };
            Cylarix.LibUcfe.Xml.IdDoc_Rem_Exp iD = cfe.ERem_Exp.Encabezado.IdDoc;
            // The numeric value is converted to its text and parsed back, so the numeric
            // values of tipoCfe must match the codes accepted by IdDoc_Rem_Exp_TipoCFEFromString,
            // or parsing fails.
            iD.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Rem_Exp_TipoCFEFromString(comprobante.tipoCfe.ToString());
            // The base document's extra info is copied first, so the CFE legends below can be put
            // in front of it rather than replace it.
            if (cfB.InfoAdicionalDoc != null)
            {
                iD.InfoAdicionalDoc = cfB.InfoAdicionalDoc;
            }
            if (comprobante.LeyendasObligatoriasCfe != null && comprobante.LeyendasObligatoriasCfe.Count > 0)
            {
                // Each legend becomes "#INFOADICDOC#" + text + "#ENDOFINFO#", separated by
                // NewLine. For legends "A" and "B" that is 24 marker characters per legend plus
                // one separator. The markers count toward the 150 limit.
                String leyendasCfe = "";
                for (int i = 0; i < comprobante.LeyendasObligatoriasCfe.Count; i++)
                {
                    LeyendaObligatoria leyendaObligatoria = comprobante.LeyendasObligatoriasCfe[i];
                    if (i != 0)
                    {
                        leyendasCfe += Environment.NewLine;
                    }
                    leyendasCfe = string.Concat(new string[] { leyendasCfe, "#INFOADICDOC#", leyendaObligatoria.Texto, "#ENDOFINFO#" });
                }
                // When doc info already exists, legends go first, then a NewLine, then the
                // existing text, and the combined length is checked. Otherwise the legends alone
                // must fit in 150 characters.
                if (iD.IsValidInfoAdicionalDoc)
                {
                    if ((leyendasCfe + iD.InfoAdicionalDoc).Length > 150)
                    {
                        throw new ApplicationException("La longitud de las leyendas del cfe mas las del emisor exceden de 150 caracteres.");
                    }
                    iD.InfoAdicionalDoc = leyendasCfe + Environment.NewLine + iD.InfoAdicionalDoc;
                }
                else
                {
                    if (leyendasCfe.Length > 150)
                    {
                        throw new ApplicationException("La longitud de las leyendas del emisor exceden de 150 caracteres.");
                    }
                    iD.InfoAdicionalDoc = leyendasCfe;
                }
            }
            // Same text round-trip as TipoCFE: the numeric value of TipoTraslado must match a code
            // that the parser accepts.
            iD.TipoTraslado = Cylarix.LibUcfe.Xml.Enumerations.TipoTrasladoTypeFromString(cfB.TipoTraslado.ToString());
            iD.FchEmis.SetDate(cfB.FechaComprobante);
            // Serie and Nro are set only together. With an empty series, no number is written even
            // if Numero is set.
            if (!string.IsNullOrEmpty(comprobante.Serie))
            {
                iD.Serie = comprobante.Serie.ToUpper();
                iD.Nro = new BigInteger(comprobante.Numero);
            }
            if (comprobante.ClausulaDeVenta != null)
            {
                iD.ClauVenta = comprobante.ClausulaDeVenta;
            }
            // The validity flag follows ClauVenta's presence, so a null clause is marked absent
            // rather than emitted empty.
            iD.IsValidClauVenta = comprobante.ClausulaDeVenta != null;
            iD.ModVenta = Cylarix.LibUcfe.Xml.Enumerations.ModVentaTypeFromString(comprobante.ModalidadDeVenta.ToString());
            iD.ViaTransp = Cylarix.LibUcfe.Xml.Enumerations.ViaTranspTypeFromString(comprobante.ViaDeTransporte.ToString());
            // Owner data is only emitted for third-party goods. Document types 2 and 3 (RUC and
            // CI) put the number in DocProp, and every other type puts it in DocPropExt; the
            // choice object holds only one of these.
            if (comprobante.TieneMercaderiaTerceros)
            {
                // Indicator n1 marks goods as belonging to a third party. It is set only inside
                // this branch, so own goods leave all owner fields unset.
                iD.IndPropiedad = Cylarix.LibUcfe.Xml.Enumerations.IndPropiedadType.n1;
                iD.TipoDocProp = Cylarix.LibUcfe.Xml.Enumerations.DocTypeFromString(comprobante.TipoDocProp.ToString());
                iD.CodPaisProp = Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(comprobante.CodPaisProp.Code);
                iD.IdDoc_Rem_Exp_Choice = new Cylarix.LibUcfe.Xml.IdDoc_Rem_Exp_Choice();
                if (iD.TipoDocProp == Cylarix.LibUcfe.Xml.Enumerations.DocType.n2 || iD.TipoDocProp == Cylarix.LibUcfe.Xml.Enumerations.DocType.n3)
                {
                    iD.IdDoc_Rem_Exp_Choice.DocProp = comprobante.DocProp;
                }
                else
                {
                    iD.IdDoc_Rem_Exp_Choice.DocPropExt = comprobante.DocProp;
                }
                iD.RznSocProp = comprobante.RznSocProp;
            }
            // Professional secrecy is flagged only when true; otherwise SecProf is left untouched.
            if (comprobante.TieneSecretoProfesional)
            {
                iD.SecProf = Cylarix.LibUcfe.Xml.Enumerations.SecProfType.n1;
            }
            Cylarix.LibUcfe.Xml.Emisor emisor = cfe.ERem_Exp.Encabezado.Emisor;
            if (comprobante.NombreSucursalEnXml)
            {
                // Branch names are cut to 20 characters; a 25-character name keeps its first 20.
                // Shorter names pass unchanged.
                emisor.EmiSucursal = (sucursal.Name.Length > 20 ? sucursal.Name.Substring(0, 20) : sucursal.Name);
            }
            emisor.RUCEmisor = empresa.Rut;
            emisor.RznSoc = empresa.RazonSocial;
            emisor.CdgDGISucur = new BigInteger(sucursal.CodigoCasaDgi);
            // The branch address wins when it is non-empty. An empty or null one falls back to the
            // company's fiscal domicile.
            emisor.DomFiscal = (!string.IsNullOrEmpty(sucursal.Direccion) ? sucursal.Direccion : empresa.DomicilioFiscal);
            emisor.Ciudad = sucursal.Ciudad;
            emisor.Departamento = sucursal.Departamento;
            // Emitter legends use the same marker format but replace any InfoAdicionalEmisor
            // outright and are only checked against 150 characters.
            if (comprobante.LeyendasObligatoriasEmisor != null && comprobante.LeyendasObligatoriasEmisor.Count > 0)
            {
                String leyendasEmisor = "";
                for (int j = 0; j < comprobante.LeyendasObligatoriasEmisor.Count; j++)
                {
                    LeyendaObligatoria leyendaObligatoria = comprobante.LeyendasObligatoriasEmisor[j];
                    if (j != 0)
                    {
                        leyendasEmisor += Environment.NewLine;
                    }
                    leyendasEmisor = string.Concat(new string[] { leyendasEmisor, "#INFOADICDOC#", leyendaObligatoria.Texto, "#ENDOFINFO#" });
                }
                if (leyendasEmisor.Length > 150)
                {
                    throw new ApplicationException("La longitud de las leyendas del empresa exceden de 150 caracteres.");
                }
                emisor.InfoAdicionalEmisor = leyendasEmisor;
            }
            // Phones come from one source only. Branch phones are used when branch Telefono1 is
            // set, otherwise company phones. Telefono2 is added only if Telefono1 of the same
            // source was.
            if (sucursal.Telefono1 != null)
            {
                emisor.Telefono.Add(sucursal.Telefono1);
                if (sucursal.Telefono2 != null)
                {
                    emisor.Telefono.Add(sucursal.Telefono2);
                }
            }
            else if (empresa.Telefono1 != null)
            {
                emisor.Telefono.Add(empresa.Telefono1);
                if (empresa.Telefono2 != null)
                {
                    emisor.Telefono.Add(empresa.Telefono2);
                }
            }
            // Email follows the same rule: the branch email, otherwise the company email,
            // otherwise none.
            if (sucursal.Email != null)
            {
                emisor.CorreoEmisor = sucursal.Email;
            }
            else if (empresa.Email != null)
            {
                emisor.CorreoEmisor = empresa.Email;
            }
            // Unlike the other header parts, the receptor is created explicitly here before its
            // fields are filled.
            cfe.ERem_Exp.Encabezado.Receptor = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp();
            Receptor_Rem_Exp receptorRemExp = cfe.ERem_Exp.Encabezado.Receptor;
            Int32? tipoDocRecep = cfB.TipoDocRecep;
            // A null or zero document type leaves TipoDocRecep unset.
            if (tipoDocRecep.HasValue && tipoDocRecep.GetValueOrDefault() != 0)
            {
                receptorRemExp.TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocTypeFromString(tipoDocRecep.Value.ToString());
            }
            if (comprobante.CodigoPais != null)
            {
                receptorRemExp.CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisTypeFromString(comprobante.CodigoPais.Code);
            }
            if (comprobante.DocumentoReceptor != null)
            {
                // Any type value up to 3 puts the number in DocRecep, and a type above 3 or no
                // type puts it in DocRecepExt. Type 2 gives DocRecep; type 4 or null gives
                // DocRecepExt.
                if (tipoDocRecep.GetValueOrDefault() <= 3 && tipoDocRecep.HasValue)
                {
                    receptorRemExp.Receptor_Rem_Exp_Choice = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp_Choice()
                    {
                        DocRecep = comprobante.DocumentoReceptor
                    };
                }
                else
                {
                    receptorRemExp.Receptor_Rem_Exp_Choice = new Cylarix.LibUcfe.Xml.Receptor_Rem_Exp_Choice()
                    {
                        DocRecepExt = comprobante.DocumentoReceptor
                    };
                }
            }
            if (cfB.RznSocRecep != null)
            {
                receptorRemExp.RznSocRecep = cfB.RznSocRecep;
            }
            if (cfB.DirRecep != null)
            {
                receptorRemExp.DirRecep = cfB.DirRecep;
            }
            // Null-only checks on some receptor fields let empty strings through, while fields
            // checked with IsNullOrEmpty are skipped when empty.
            if (!string.IsNullOrEmpty(cfB.DeptoRecep))
            {
                receptorRemExp.DeptoRecep = cfB.DeptoRecep;
            }
            if (cfB.CiudadRecep != null)
            {
                receptorRemExp.CiudadRecep = cfB.CiudadRecep;
            }
            if (!string.IsNullOrEmpty(cfB.CompraID))
            {
                receptorRemExp.CompraID = cfB.CompraID;
            }
            if (!string.IsNullOrEmpty(cfB.InfoAdicional))
            {
                receptorRemExp.InfoAdicional = cfB.InfoAdicional;
            }
            // Client legends are skipped entirely for collection documents, whatever legends the
            // Comprobante holds.
            if (!comprobante.esCobranza && comprobante.LeyendasObligatoriasCliente != null && comprobante.LeyendasObligatoriasCliente.Count > 0)
            {
                String leyendasCliente = "";
                for (int i = 0; i < comprobante.LeyendasObligatoriasCliente.Count; i++)
                {
                    LeyendaObligatoria leyendaObligatoria = comprobante.LeyendasObligatoriasCliente[i];
                    if (i != 0)
                    {
                        leyendasCliente += Environment.NewLine;
                    }
                    leyendasCliente = string.Concat(new string[] { leyendasCliente, "#INFOADICDOC#", leyendaObligatoria.Texto, "#ENDOFINFO#" });
                }
                // This mirrors the doc-level merge: legends first, a NewLine, then the
                // InfoAdicional already taken from cfB, with the combined length checked against
                // 150.
                if (receptorRemExp.IsValidInfoAdicional)
                {
                    if ((leyendasCliente + receptorRemExp.InfoAdicional).Length > 150)
                    {
                        throw new ApplicationException("La longitud de las leyendas del cfe mas las del receptor exceden de 150 caracteres.");
                    }
                    receptorRemExp.InfoAdicional = leyendasCliente + Environment.NewLine + receptorRemExp.InfoAdicional;
                }
                else
                {
                    if (leyendasCliente.Length > 150)
                    {
                        throw new ApplicationException("La longitud de las leyendas del receptor exceden de 150 caracteres.");
                    }
                    receptorRemExp.InfoAdicional = leyendasCliente;
                }
            }
            if (!string.IsNullOrEmpty(cfB.LugarDestinoEntrega))
            {
                receptorRemExp.LugarDestEnt = cfB.LugarDestinoEntrega;
            }
            if (cfB.CP.HasValue)
            {
                receptorRemExp.CP = new BigInteger(cfB.CP.Value);
            }
            if (comprobante.PaisReceptor != null)
            {
                receptorRemExp.PaisRecep = comprobante.PaisReceptor;
            }
            num = 1;
            // Informative subtotals are numbered 1, 2, 3… in list order. The SubTotInfo block is
            // created only when at least one exists.
            if (comprobante.lineasSubtotalesInformativos != null && comprobante.lineasSubtotalesInformativos.Count != 0)
            {
                cfe.ERem_Exp.SubTotInfo = new SubTotInfo();
                foreach (LineaSubtotalInformativo lineasSubtotalesInformativo in comprobante.lineasSubtotalesInformativos)
                {
                    STI_Item itemSubTotInf = GetItemSubTotInf(num, lineasSubtotalesInformativo);
                    cfe.ERem_Exp.SubTotInfo.STI_Item.Add(itemSubTotInf);
                    num++;
                }
            }
            Totales_Rem_Exp totalesRemExp = cfe.ERem_Exp.Encabezado.Totales;
            // Direct cast: cfB.moneda's numeric values must coincide with TipMonType's, since no
            // parsing or check is done.
            totalesRemExp.TpoMoneda = (Cylarix.LibUcfe.Xml.Enumerations.TipMonType)cfB.moneda;
            // Provisional count from the base document, overwritten below by the number of detail
            // lines actually added.
            totalesRemExp.CantLinDet = new BigInteger(cfB.cantLineas);
            totalesRemExp.MntTotal = cfB.MontoTotal;
            decimal? tipoCambio = cfB.TipoCambio;
            // The exchange rate is emitted only for non-UYU currencies with a non-zero rate. For
            // UYU, or a zero or null rate, TpoCambio is left unset.
            if (totalesRemExp.TpoMoneda != Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU && tipoCambio.HasValue && tipoCambio.GetValueOrDefault() != decimal.Zero)
            {
                totalesRemExp.TpoCambio = tipoCambio.Value;
            }
            // Reading .Value on a null nullable throws InvalidOperationException, so
            // MontoExportacionYAsimilados must be set.
            totalesRemExp.MntExpoyAsim = cfB.MontoExportacionYAsimilados.Value;
            num = 0;
            foreach (DatoDetalle item in cfB.ListaDetalle)
            {
                num++;
                Cylarix.LibUcfe.Xml.Item_Rem_Exp itemRemExp = new Cylarix.LibUcfe.Xml.Item_Rem_Exp();
                // Line numbers start at 1 and follow the ListaDetalle order.
                itemRemExp.NroLinDet = new BigInteger(num);
                itemRemExp.Cantidad = item.Cantidad;
                itemRemExp.NomItem = item.Nombre;
                itemRemExp.UniMed = item.UnidadMedida;
                itemRemExp.PrecioUnitario = item.Unitario;
                // An absent description is stored as an empty string and marked invalid, so the
                // product-legend merge below knows to replace it rather than append to it.
                itemRemExp.DscItem = (string.IsNullOrEmpty(item.Descripcion) ? string.Empty : item.Descripcion);
                itemRemExp.IsValidDscItem = !string.IsNullOrEmpty(item.Descripcion);
                itemRemExp.MontoItem = item.Subtotal;
                // A zero unit price forces indicator n8 and ignores the item's own indicator. With
                // a non-zero price, indicator 0 leaves IndFact unset, and other values are parsed
                // from their text.
                if (itemRemExp.PrecioUnitario == decimal.Zero)
                {
                    itemRemExp.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Rem_Exp_IndFact.n8;
                }
                else if (item.IndicadorFacturacion != 0)
                {
                    itemRemExp.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Rem_Exp_IndFactFromString(item.IndicadorFacturacion.ToString());
                }
                // The item's main code is added first, then any additional codes in list order, so
                // the main code always precedes the others in CodItem.
                if (!string.IsNullOrEmpty(item.Codigo))
                {
                    itemRemExp.CodItem.Add(new Cylarix.LibUcfe.Xml.CodItem()
                    {
                        Cod = item.Codigo,
                        TpoCod = item.TipoCodigo
                    });
                }
                if (item.LineasCodigoAdicionalDetalle != null)
                {
                    foreach (CodigoAdicionalDetalle lineasCodigoAdicionalDetalle in item.LineasCodigoAdicionalDetalle)
                    {
                        itemRemExp.CodItem.Add(new Cylarix.LibUcfe.Xml.CodItem()
                        {
                            Cod = lineasCodigoAdicionalDetalle.Codigo,
                            TpoCod = lineasCodigoAdicionalDetalle.TipoCodigo
                        });
                    }
                }
                if (item.LeyendasObligatoriasProducto != null && item.LeyendasObligatoriasProducto.Count > 0)
                {
                    String leyendasProducto = "";
                    for (int i = 0; i < item.LeyendasObligatoriasProducto.Count; i++)
                    {
                        LeyendaObligatoria leyendaObligatoria = item.LeyendasObligatoriasProducto[i];
                        if (i != 0)
                        {
                            leyendasProducto += Environment.NewLine;
                        }
                        leyendasProducto = string.Concat(new string[] { leyendasProducto, "#INFOADICDOC#", leyendaObligatoria.Texto, "#ENDOFINFO#" });
                    }
                    // Product legends use a 1000-character limit. When a description exists, the
                    // output is legends, NewLine, description, and the error message names the
                    // item.
                    if (itemRemExp.IsValidDscItem)
                    {
                        if ((leyendasProducto + itemRemExp.DscItem).Length > 1000)
                        {
                            throw new ApplicationException(string.Concat(new Object[] { "El item: ", itemRemExp.NomItem, " tiene una longitud exceden de los 1,000 caracteres entre las leyendas del producto y el detalle adicional del producto.", Environment.NewLine, "Verificar" }));
                        }
                        itemRemExp.DscItem = leyendasProducto + Environment.NewLine + itemRemExp.DscItem;
                    }
                    else
                    {
                        if (leyendasProducto.Length > 1000)
                        {
                            throw new ApplicationException(string.Concat(new Object[] { "El item: ", itemRemExp.NomItem, " tiene una longitud exceden de los 1,000 caracteres de las leyendas del producto.", Environment.NewLine, "Verificar" }));
                        }
                        itemRemExp.DscItem = leyendasProducto;
                    }
                }
                // HttpContext.Current is null outside a web request, so this line throws there.
                // NCM is emitted only when the session flag is a true Boolean and the item has a
                // non-empty NCM.
                Object ncmAgregado = HttpContext.Current.Session["ncmAgregado"];
                if (!string.IsNullOrEmpty(item.NCM) && ncmAgregado != null && (Boolean)ncmAgregado)
                {
                    itemRemExp.NCM = item.NCM;
                    itemRemExp.IsValidNCM = true;
                }
                cfe.ERem_Exp.Detalle.Item.Add(itemRemExp);
            }
            // Final line count equals the items added. Three details give CantLinDet 3, whatever
            // cfB.cantLineas said.
            totalesRemExp.CantLinDet = new BigInteger(num);
            // The Comprobante and two false flags go to agregarReferencias, and its result
            // replaces the Referencia section.
            cfe.ERem_Exp.Referencia = agregarReferencias(comprobante, false, false);
            return cfe;
        }
    }
}
