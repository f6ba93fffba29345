/*
 * Builds an e-Resguardo CFE object from a Comprobante and its CfeBaseLocal, filling IdDoc, Emisor,
 * Receptor, informative subtotals, totals, detail lines with their retention and perception
 * entries, and references. CrearComprobante is the public entry and hands the comprobante's
 * CfeBaseLocal to one private builder that fills the sections in a fixed order. When esCFNE is set
 * and the comprobante is not Emitido, the counterparty's data go into the Emisor block and the
 * company goes into the Receptor block. Otherwise the company, or the company and its branch, is
 * the emitter. Retention amounts are summed per code in a dictionary while detail lines are built,
 * and only written as header totals after all lines exist.
 */
using System;
using System.Collections.Generic;

using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.GestionLib.Entities;

namespace Cylarix.GestionLib.Business
{
    /// <summary>
    /// Clase que encapsula la lógica de construcción del e-Resguardo
    /// </summary>
    public class EResguardoFactory : FactoryBase
    {
        /// <summary>
        /// Crea un <see cref="CFE" /> del tipo e-Resguardo
        /// </summary>
        public static CFE CrearComprobante(Comprobante comprobante, bool esCFNE = false)
        {
            // Both the base data and the comprobante itself feed the builder; esCFNE defaults to
            // false, which selects the path where the company and its branch are the emitter.
            return CrearComprobanteEResguardo(comprobante.CfeBaseLocal, comprobante, esCFNE);
        }

        /// <summary>
        /// Converts the numeric CFE type read from the database into the library enum by passing
        /// its decimal text to IdDoc_Resg_TipoCFEFromString, so which numbers are accepted depends
        /// on that conversion.
        /// </summary>
        private static IdDoc_Resg_TipoCFE getTipoCfe(int tipoCfeFrmDb)
        {
            return Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Resg_TipoCFEFromString(tipoCfeFrmDb.ToString());
        }

        /// <summary>
        /// Several later steps read values written by earlier ones, so the order matters:
        /// InfoAdicionalDoc first gets the CFNE number, then the base text, then the legends are
        /// put in front of it.
        /// </summary>
        private static CFE CrearComprobanteEResguardo(CfeBaseLocal comprobanteBase, Comprobante comprobante, bool esCFNE = false)
        {
            // Carga de datos de emisor ...
            var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(comprobanteBase.idEmpresa);
            // When the branch is found, its CodigoComercio is copied onto the comprobante, which
            // changes the caller's object as a side effect.
            var sucursal = Sucursal.Get(comprobante.Sucursal);
            if (sucursal != null)
                comprobante.CodigoComercio = sucursal.CodigoComercio;
            // Only EResg is created here; the code then reads Encabezado, IdDoc, Emisor, Totales
            // and Detalle without creating them, so it relies on EResg's constructor to provide
            // them.
            var cfe = new CFE { EResg = new EResg() };

            // *****************************************
            // Encabezado > IdDoc
            // *****************************************
            var idDoc = cfe.EResg.Encabezado.IdDoc;
            idDoc.TipoCFE = getTipoCfe(comprobante.tipoCfe);
            idDoc.FchEmis.SetDate(comprobanteBase.FechaComprobante);
            // Reads a flag from the current web session, so this needs an HttpContext. The value
            // date is written only when the base has FechaValor and the flag holds true; a stored
            // value that is not a bool makes the cast throw.
            var esCFNEVal = System.Web.HttpContext.Current.Session["enviar_fecha_valor"];
            if (comprobanteBase.FechaValor.HasValue && esCFNEVal != null && (bool)esCFNEVal)
            {
                idDoc.FchValor = new LiquidTechnologies.Runtime.Net40.XmlDateTime(comprobanteBase.FechaValor.Value);
                // Marks the optional FchValor element as present after it is assigned.
                idDoc.IsValidFchValor = true;
            }
            // The series is stored in upper case. For a CFNE the number is not put in Nro but in
            // InfoAdicionalDoc followed by a dash, e.g. NumeroCfne 123 gives "123-", to which the
            // base text is appended below.
            if (!String.IsNullOrEmpty(comprobante.Serie))
            {
                idDoc.Serie = comprobante.Serie.ToUpper();
                if (esCFNE)
                    idDoc.InfoAdicionalDoc = comprobante.NumeroCfne + "-";
                else
                    idDoc.Nro = comprobante.Numero;
            }
            else if (esCFNE)
            {
                // Without a series only the CFNE path writes the number text, and only when
                // NumeroCfne is not null; a non-CFNE without a series gets no Nro.
                if (comprobante.NumeroCfne != null)
                    idDoc.InfoAdicionalDoc = comprobante.NumeroCfne + "-";
            }

            // If InfoAdicionalDoc was already set above, the base text is appended after it, e.g.
            // "123-" and "abc" give "123-abc"; otherwise the base text becomes the whole value.
            if (comprobanteBase.InfoAdicionalDoc != null && idDoc.IsValidInfoAdicionalDoc)
                idDoc.InfoAdicionalDoc = idDoc.InfoAdicionalDoc + comprobanteBase.InfoAdicionalDoc;
            else if (comprobanteBase.InfoAdicionalDoc != null)
                idDoc.InfoAdicionalDoc = comprobanteBase.InfoAdicionalDoc;

            // Each legend is wrapped in brackets and joined with Environment.NewLine, so legends A
            // and B become "[A]" + NewLine + "[B]"; an empty or null list leaves InfoAdicionalDoc
            // as it is.
            if (comprobante.LeyendasObligatoriasCfe != null && comprobante.LeyendasObligatoriasCfe.Count > 0)
            {
                string leyendasObligatorias = "";
                for (int i = 0; i < comprobante.LeyendasObligatoriasCfe.Count; i++)
                {
                    LeyendaObligatoria leyenda = comprobante.LeyendasObligatoriasCfe[i];
                    if (i != 0)
                    {
                        leyendasObligatorias += System.Environment.NewLine;
                    }
                    leyendasObligatorias += "[" + leyenda.Texto + "]";
                }
                if (idDoc.IsValidInfoAdicionalDoc)
                {
                    // When InfoAdicionalDoc already holds text, the legends are put in front of
                    // it; if legends plus that text exceed 150 characters an ApplicationException
                    // is thrown and no CFE is returned.
                    if ((leyendasObligatorias + idDoc.InfoAdicionalDoc).Length > 150)
                    {
                        throw new ApplicationException("Las leyendas obligatorias + InfoAdicionalDoc superan los 150 caracteres.");
                    }
                    idDoc.InfoAdicionalDoc = leyendasObligatorias + System.Environment.NewLine + idDoc.InfoAdicionalDoc;
                }
                else
                {
                    // With no earlier text the legends alone are checked against 150 characters
                    // and become the whole InfoAdicionalDoc.
                    if (leyendasObligatorias.Length > 150)
                    {
                        throw new ApplicationException("Las leyendas obligatorias superan los 150 caracteres.");
                    }
                    idDoc.InfoAdicionalDoc = leyendasObligatorias;
                }
            }

            // SecProf is set only when the flag is true; otherwise the element is left as EResg
            // created it.
            if (comprobante.TieneSecretoProfesional)
            {
                idDoc.SecProf = SecProfType.n1;
            }

            // *****************************************
            // Encabezado > Emisor
            // *****************************************
            var emisor = cfe.EResg.Encabezado.Emisor;
            if (comprobante.NombreSucursalEnXml)
            {
                // The branch name is cut to its first 20 characters, e.g. a 25-character name
                // keeps characters 1 to 20.
                emisor.EmiSucursal = (sucursal.Name.Length > 20) ? sucursal.Name.Substring(0, 20) : sucursal.Name;
            }

            // *****************************************
            // Encabezado > Receptor
            // *****************************************
            cfe.EResg.Encabezado.Receptor = new Receptor_Resg();
            // Receptor is created explicitly above before any of its fields are assigned.
            var receptor = cfe.EResg.Encabezado.Receptor;
            // For a CFNE that is not Emitido the roles swap: the receptor data stored in the base
            // fill the Emisor block, and the company fills the Receptor block as document type n2,
            // country UY, with its Rut.
            if (esCFNE)
            {
                if (!comprobante.Emitido)
                {
                    if (comprobante.DocumentoReceptor != null)
                    {
                        // Document type 2 puts the document into RUCEmisor and copies the base
                        // InfoAdicional to InfoAdicionalEmisor; any other type writes a fixed
                        // string of twelve zeros as RUCEmisor and moves the document into
                        // InfoAdicionalEmisor.
                        if (comprobanteBase.TipoDocRecep == 2)
                        {
                            emisor.RUCEmisor = comprobante.DocumentoReceptor;
                            if (!string.IsNullOrEmpty(comprobanteBase.InfoAdicional))
                                emisor.InfoAdicionalEmisor = comprobanteBase.InfoAdicional;
                        }
                        else
                        {
                            emisor.RUCEmisor = "000000000000";
                            emisor.InfoAdicionalEmisor = comprobante.DocumentoReceptor;
                        }
                    }
                    if (comprobanteBase.RznSocRecep != null)
                        emisor.RznSoc = comprobanteBase.RznSocRecep;
                    // DomFiscal is "address, postcode" when both exist, e.g. "X" and 11000 give
                    // "X, 11000", the address alone without a postcode, and an empty string when
                    // no address exists.
                    if (comprobanteBase.CP.HasValue && comprobanteBase.DirRecep != null)
                    {
                        emisor.DomFiscal = comprobanteBase.DirRecep + ", " + comprobanteBase.CP.ToString();
                    }
                    else if (comprobanteBase.DirRecep != null)
                    {
                        emisor.DomFiscal = comprobanteBase.DirRecep;
                    }
                    else
                    {
                        emisor.DomFiscal = "";
                    }
                    // CorreoEmisor is marked absent, null city and department become empty
                    // strings, and CdgDGISucur is fixed at 1 on this path.
                    emisor.IsValidCorreoEmisor = false;
                    emisor.Ciudad = (comprobanteBase.CiudadRecep == null) ? "" : comprobanteBase.CiudadRecep;
                    emisor.Departamento = (comprobanteBase.DeptoRecep == null) ? "" : comprobanteBase.DeptoRecep;
                    emisor.CdgDGISucur = 1;

                    if (comprobante.NombreComercialProveedor != null)
                    {
                        emisor.NomComercial = comprobante.NombreComercialProveedor;
                    }
                    if (comprobante.Telefono1Proveedor != null)
                    {
                        // The supplier's two phones are added independently, in order, so the
                        // second can be present without the first.
                        emisor.Telefono.Add(comprobante.Telefono1Proveedor);
                    }
                    if (comprobante.Telefono2Proveedor != null)
                    {
                        emisor.Telefono.Add(comprobante.Telefono2Proveedor);
                    }

                    receptor.CodPaisRecep = CodPaisType.UY;
                    receptor.TipoDocRecep = DocType.n2;
                    receptor.RznSocRecep = empresa.RazonSocial;
                    receptor.DirRecep = empresa.DomicilioFiscal;
                    receptor.Receptor_Resg_Choice = new Receptor_Resg_Choice { DocRecep = empresa.Rut };
                }
                else
                {
                    // For an Emitido CFNE the company is the emitter; its second phone is added
                    // only when the first exists.
                    emisor.RUCEmisor = empresa.Rut;
                    emisor.RznSoc = empresa.RazonSocial;
                    emisor.DomFiscal = empresa.DomicilioFiscal;
                    if (empresa.Telefono1 != null)
                    {
                        emisor.Telefono.Add(empresa.Telefono1);
                        if (empresa.Telefono2 != null)
                        {
                            emisor.Telefono.Add(empresa.Telefono2);
                        }
                    }
                    if (empresa.Email != null)
                    {
                        emisor.CorreoEmisor = empresa.Email;
                    }

                    // A null or zero document type leaves the receptor's TipoDocRecep unset; other
                    // values are parsed from their decimal text.
                    if (comprobanteBase.TipoDocRecep.HasValue && comprobanteBase.TipoDocRecep != 0)
                        receptor.TipoDocRecep = DocTypeFromString(comprobanteBase.TipoDocRecep.Value.ToString());

                    if (comprobante.CodigoPais != null)
                        receptor.CodPaisRecep = CodPaisTypeFromString(comprobante.CodigoPais.Code);

                    if (!string.IsNullOrEmpty(comprobante.PaisReceptor))
                        receptor.PaisRecep = comprobante.PaisReceptor;

                    if (comprobante.DocumentoReceptor != null)
                    {
                        // Types up to 3 put the document in DocRecep and higher ones in
                        // DocRecepExt; a null TipoDocRecep makes the lifted comparison false, so
                        // the document goes to DocRecepExt.
                        if (comprobanteBase.TipoDocRecep <= 3)
                        {
                            receptor.Receptor_Resg_Choice = new Receptor_Resg_Choice { DocRecep = comprobante.DocumentoReceptor };
                        }
                        else
                        {
                            receptor.Receptor_Resg_Choice = new Receptor_Resg_Choice { DocRecepExt = comprobante.DocumentoReceptor };
                        }
                    }
                    if (comprobanteBase.RznSocRecep != null)
                        receptor.RznSocRecep = comprobanteBase.RznSocRecep;
                    if (comprobanteBase.DirRecep != null)
                        receptor.DirRecep = comprobanteBase.DirRecep;
                    if (comprobanteBase.CiudadRecep != null)
                        receptor.CiudadRecep = comprobanteBase.CiudadRecep;
                    if (!string.IsNullOrEmpty(comprobanteBase.DeptoRecep))
                        receptor.DeptoRecep = comprobanteBase.DeptoRecep;
                    if (!string.IsNullOrEmpty(comprobanteBase.InfoAdicional))
                        receptor.InfoAdicional = comprobanteBase.InfoAdicional;

                    // The postcode is copied only when present and converted to the library's
                    // BigInteger.
                    if (comprobanteBase.CP.HasValue)
                        receptor.CP = comprobanteBase.CP.HasValue ? (LiquidTechnologies.Runtime.Net40.BigInteger)comprobanteBase.CP.GetValueOrDefault() : null;
                }
            }
            else
            {
                // Regular path: the company gives RUT and name, the branch gives the DGI branch
                // code, city and department, and DomFiscal falls back to the company's address
                // when the branch address is empty.
                emisor.RUCEmisor = empresa.Rut;
                emisor.RznSoc = empresa.RazonSocial;
                emisor.CdgDGISucur = sucursal.CodigoCasaDgi;
                emisor.DomFiscal = !string.IsNullOrEmpty(sucursal.Direccion) ? sucursal.Direccion : empresa.DomicilioFiscal;
                emisor.Ciudad = sucursal.Ciudad;
                emisor.Departamento = sucursal.Departamento;
                // Emitter legends are skipped for cobranza; they are joined like the others, over
                // 150 characters throws, and the result replaces InfoAdicionalEmisor.
                if (!comprobante.esCobranza && comprobante.LeyendasObligatoriasEmisor != null && comprobante.LeyendasObligatoriasEmisor.Count > 0)
                {
                    string leyendasObligatoriasEmisor = "";
                    for (int i = 0; i < comprobante.LeyendasObligatoriasEmisor.Count; i++)
                    {
                        LeyendaObligatoria leyenda = comprobante.LeyendasObligatoriasEmisor[i];
                        if (i != 0)
                        {
                            leyendasObligatoriasEmisor += System.Environment.NewLine;
                        }
                        leyendasObligatoriasEmisor += "[" + leyenda.Texto + "]";
                    }
                    if (leyendasObligatoriasEmisor.Length > 150)
                    {
                        throw new ApplicationException("Las leyendas obligatorias exceden los 150 caracteres.");
                    }
                    emisor.InfoAdicionalEmisor = leyendasObligatoriasEmisor;
                }
                // Phones come either all from the branch, when its first phone exists, or all from
                // the company; the two sources are never mixed. The email falls back from branch
                // to company the same way.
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
                if (sucursal.Email != null)
                {
                    emisor.CorreoEmisor = sucursal.Email;
                }
                else if (empresa.Email != null)
                {
                    emisor.CorreoEmisor = empresa.Email;
                }

                if (comprobanteBase.TipoDocRecep.HasValue && comprobanteBase.TipoDocRecep != 0)
                    receptor.TipoDocRecep = DocTypeFromString(comprobanteBase.TipoDocRecep.Value.ToString());

                if (comprobante.CodigoPais != null)
                    receptor.CodPaisRecep = CodPaisTypeFromString(comprobante.CodigoPais.Code);

                if (!string.IsNullOrEmpty(comprobante.PaisReceptor))
                    receptor.PaisRecep = comprobante.PaisReceptor;

                if (comprobante.DocumentoReceptor != null)
                {
                    if (comprobanteBase.TipoDocRecep <= 3)
                    {
                        receptor.Receptor_Resg_Choice = new Receptor_Resg_Choice { DocRecep = comprobante.DocumentoReceptor };
                    }
                    else
                    {
                        receptor.Receptor_Resg_Choice = new Receptor_Resg_Choice { DocRecepExt = comprobante.DocumentoReceptor };
                    }
                }
                if (comprobanteBase.RznSocRecep != null)
                    receptor.RznSocRecep = comprobanteBase.RznSocRecep;
                if (comprobanteBase.DirRecep != null)
                    receptor.DirRecep = comprobanteBase.DirRecep;
                if (comprobanteBase.CiudadRecep != null)
                    receptor.CiudadRecep = comprobanteBase.CiudadRecep;
                if (!string.IsNullOrEmpty(comprobanteBase.DeptoRecep))
                    receptor.DeptoRecep = comprobanteBase.DeptoRecep;
                if (!string.IsNullOrEmpty(comprobanteBase.InfoAdicional))
                    receptor.InfoAdicional = comprobanteBase.InfoAdicional;

                // Client legends follow the same rule as the IdDoc ones: they go in front of the
                // InfoAdicional set just above, with the 150-character limit checked before
                // writing.
                if (!comprobante.esCobranza && comprobante.LeyendasObligatoriasCliente != null && comprobante.LeyendasObligatoriasCliente.Count > 0)
                {
                    string leyendasObligatorias = "";
                    for (int i = 0; i < comprobante.LeyendasObligatoriasCliente.Count; i++)
                    {
                        LeyendaObligatoria leyenda = comprobante.LeyendasObligatoriasCliente[i];
                        if (i != 0)
                        {
                            leyendasObligatorias += System.Environment.NewLine;
                        }
                        leyendasObligatorias += "[" + leyenda.Texto + "]";
                    }

                    if (receptor.IsValidInfoAdicional)
                    {
                        if ((leyendasObligatorias + receptor.InfoAdicional).Length > 150)
                        {
                            throw new ApplicationException("Las leyendas obligatorias + InfoAdicional del cliente exceden los 150 caracteres.");
                        }
                        receptor.InfoAdicional = leyendasObligatorias + System.Environment.NewLine + receptor.InfoAdicional;
                    }
                    else
                    {
                        if (leyendasObligatorias.Length > 150)
                        {
                            throw new ApplicationException("Las leyendas obligatorias exceden los 150 caracteres.");
                        }
                        receptor.InfoAdicional = leyendasObligatorias;
                    }
                }

                if (comprobanteBase.CP.HasValue)
                    receptor.CP = comprobanteBase.CP.HasValue ? (LiquidTechnologies.Runtime.Net40.BigInteger)comprobanteBase.CP.GetValueOrDefault() : null;
                
            }

            // *****************************************
            // SubTotInfo
            // *****************************************
            int nroItem = 1;
            // SubTotInfo is created only when informative lines exist, and its items are numbered
            // from 1 in list order.
            if (comprobante.lineasSubtotalesInformativos != null && comprobante.lineasSubtotalesInformativos.Count != 0)
            {
                cfe.EResg.SubTotInfo = new SubTotInfo();
                foreach (LineaSubtotalInformativo lineaSubtotInf in comprobante.lineasSubtotalesInformativos)
                {
                    STI_Item itemSubTotInf = GetItemSubTotInf(nroItem, lineaSubtotInf);
                    cfe.EResg.SubTotInfo.STI_Item.Add(itemSubTotInf);
                    nroItem++;
                }
            }

            // *****************************************
            // Encabezado > Totales
            // *****************************************
            var totales = cfe.EResg.Encabezado.Totales;

            // moneda is cast straight to TipMonType, so the stored number must match the enum's
            // numeric values. The exchange rate is written only for a non-UYU currency with a
            // non-null, non-zero rate.
            totales.TpoMoneda = (TipMonType)comprobanteBase.moneda;
            if (totales.TpoMoneda != TipMonType.UYU && comprobanteBase.TipoCambio != null && comprobanteBase.TipoCambio != 0)
            {
                totales.TpoCambio = comprobanteBase.TipoCambio.Value;
            }

            // TotalMontoRetenido.Value throws InvalidOperationException when the base total is
            // null.
            totales.MntTotRetenido = comprobanteBase.TotalMontoRetenido.Value;
            var retencPercep = totales.RetencPercep;
            Dictionary<string, decimal> computoTotalesRetencPercep = new Dictionary<string, decimal>();

            // nroItem is reset and reused as the detail line counter; after the loop it equals the
            // number of detail lines, e.g. three lines get NroLinDet 1, 2, 3 and CantLinDet 3.
            nroItem = 0;
            foreach (DatoDetalle datoDetalle in comprobanteBase.ListaDetalle)
            {
                nroItem++;
                Item_Resg item = new Item_Resg();
                item.NroLinDet = nroItem;
                // IndFact is set only for a non-zero indicator; obtenerIndicadorFacturacion gets
                // the fixed value 282 with the indicator, and its result is cast to
                // Item_Resg_IndFact.
                if (datoDetalle.IndicadorFacturacion != 0)
                {
                    item.IndFact = (Item_Resg_IndFact)obtenerIndicadorFacturacion(282, datoDetalle.IndicadorFacturacion);
                }
                cfe.EResg.Detalle.Item.Add(item);
                // Reads back by index the item just added, so its retention collection gets the
                // line's entries.
                XmlObjectCollection<RetPerc_Resg> itemRetencPercep = cfe.EResg.Detalle.Item[nroItem - 1].RetencPercep;
                List<RetencionPercepcionDetalle> lorp = datoDetalle.LineasRetencionPercepcionDetalle;
                ComputarTotalesRetencPercepcion(itemRetencPercep, lorp, computoTotalesRetencPercep, datoDetalle.IndicadorFacturacion);
            }

            totales.MntTotRetenido = comprobanteBase.TotalMontoRetenido.Value;
            // MntTotCredFisc is marked present only when the base value is non-null and non-zero.
            if (comprobanteBase.TotalMontoCreditosFiscales != null)
            {
                totales.MntTotCredFisc = comprobanteBase.TotalMontoCreditosFiscales.Value;
                totales.IsValidMntTotCredFisc = totales.MntTotCredFisc != 0;
            }
            else
            {
                totales.IsValidMntTotCredFisc = false;
            }
            // The per-code totals must be computed only after every detail line has run through
            // ComputarTotalesRetencPercepcion, because each call can still change a code's total.
            // The returned sum is not used and not compared with MntTotRetenido.
            ComputarTotalesRetencionPercepcion(retencPercep, computoTotalesRetencPercep);
            // CantLinDet takes the final counter from the detail loop.
            totales.CantLinDet = nroItem;

            // References are built by FactoryBase.agregarReferencias from the comprobante, with
            // esCFNE passed through.
            cfe.EResg.Referencia = FactoryBase.agregarReferencias(comprobante, esCFNE, false);
            return cfe;
        }

        /// <summary>
        /// Adds one RetPerc_Resg per retention line to the item and keeps a running total per code
        /// in the shared dictionary. Lines with indicator 9 subtract, so code A with 10 on a normal
        /// line and 4 on an indicator 9 line nets 6. An empty list adds nothing; a null list makes
        /// the foreach throw.
        /// </summary>
        private static void ComputarTotalesRetencPercepcion(XmlObjectCollection<RetPerc_Resg> retPercList, List<RetencionPercepcionDetalle> lorp, Dictionary<string, decimal> totalesPorCodigoRet, int indicadorFacturacion)
        {
            foreach (RetencionPercepcionDetalle rpd in lorp)
            {
                RetPerc_Resg retPerc = new RetPerc_Resg();
                // Monto goes through Convert.ToDecimal before it is stored as the amount subject
                // to retention.
                retPerc.MntSujetoaRet = Convert.ToDecimal(rpd.Monto);
                retPerc.CodRet = rpd.Codigo;
                retPerc.ValRetPerc = rpd.Valor;
                if (!string.IsNullOrEmpty(rpd.InfoAdicional))
                {
                    retPerc.InfoAdicionalRet = rpd.InfoAdicional;
                }
                if (rpd.Tasa.HasValue)
                    retPerc.Tasa = rpd.Tasa.Value;

                retPercList.Add(retPerc);

                // An existing code total is read and then adjusted; a new code starts at its
                // value, or at the negated value for indicator 9, e.g. 5 becomes -5.
                if (totalesPorCodigoRet.ContainsKey(rpd.Codigo))
                {
                    decimal valorTotalesCodigo;
                    totalesPorCodigoRet.TryGetValue(rpd.Codigo, out valorTotalesCodigo);
                    if (indicadorFacturacion != 9)
                        totalesPorCodigoRet[rpd.Codigo] = valorTotalesCodigo + rpd.Valor;
                    else
                        totalesPorCodigoRet[rpd.Codigo] = valorTotalesCodigo - rpd.Valor;

                }
                else
                {
                    if (indicadorFacturacion != 9)
                        totalesPorCodigoRet.Add(rpd.Codigo, rpd.Valor);
                    else
                        totalesPorCodigoRet.Add(rpd.Codigo, rpd.Valor * -1);
                }
            }
        }

        /// <summary>
        /// Writes one RetencPercepB per code with its net total, in the dictionary's enumeration
        /// order, and sums those totals; e.g. A at 6 and B at -2 give two entries and a sum of 4.
        /// </summary>
        private static decimal ComputarTotalesRetencionPercepcion(XmlObjectCollection<RetencPercepB> retPercList, Dictionary<string, decimal> totalesPorCodigoRet)
        {
            decimal totalRetenido = 0;
            foreach (var totalPorCodigoRet in totalesPorCodigoRet)
            {
                totalRetenido += totalPorCodigoRet.Value;
                retPercList.Add(new RetencPercepB { CodRet = totalPorCodigoRet.Key, ValRetPerc = totalPorCodigoRet.Value });

            }
            return totalRetenido;
        }
    }
}
