/*
 * Builds a remito-type CFE object from a local Comprobante and its CfeBaseLocal, filling the
 * header's identification, issuer and receiver sections first, then informative subtotals, detail
 * items, the line count and references. Company and branch records are loaded by id and supply the
 * issuer data, with branch values taking precedence over company values for address, phones and
 * email. Each list of mandatory legends (document, issuer, client and product) is wrapped in
 * markers, joined with new lines and placed ahead of any existing free text, and a length cap
 * throws ApplicationException when exceeded. Building also writes the branch's commerce code back
 * into the caller's Comprobante.
 */
#region

using System;
using LiquidTechnologies.Runtime.Net40;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;

#endregion

namespace Cylarix.GestionLib.Business
{
    /// <summary>
    /// Every member shown is static, so separate calls share no state between documents.
    /// </summary>
    public class ERemitoFactory : FactoryBase
    {
        /// <summary>
        ///     Transforma un Comprobante del modelo de Log a XML de DGI
        /// </summary>
        public static CFE CrearComprobante(GestionCFE.GestionLib.Entities.Comprobante comprobante)
        {
            // Uses the Comprobante's own CfeBaseLocal as the base data; a null CfeBaseLocal fails
            // with NullReferenceException when the private overload reads idEmpresa.
            return CrearComprobante(comprobante.CfeBaseLocal, comprobante);
        }

        private static IdDoc_Rem_TipoCFE ObtenerTipoComprobanteDGI(int tipoCFE)
        {
            // Goes through the number's string form, so tipoCFE 5 is looked up as "5" by the
            // enumeration's FromString helper.
            return IdDoc_Rem_TipoCFEFromString(tipoCFE.ToString());
        }

        /// <summary>
        ///     Transforma un Comprobante del modelo de Log a XML de DGI
        /// </summary>
        private static CFE CrearComprobante(GestionCFE.GestionLib.Entities.CfeBaseLocal CfeBase, GestionCFE.GestionLib.Entities.Comprobante comprobante)
        {
            var empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(CfeBase.idEmpresa);
            var sucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(comprobante.Sucursal);

            // Mutates the caller's object before any XML is built, so the code stays set even if a
            // later step throws.
            comprobante.CodigoComercio = sucursal.CodigoComercio;

            // Encabezado.IdDoc, Emisor, Totales and Detail are read below without ever being
            // assigned, so they must already exist once ERem is constructed; only Receptor is
            // replaced explicitly.
            var cfe = new CFE {ERem = new ERem()};
            var eIdDoc = cfe.ERem.Encabezado.IdDoc;
            eIdDoc.TipoCFE = ObtenerTipoComprobanteDGI(comprobante.tipoCfe);

            // Base free text is copied first so that the document legends below can be placed in
            // front of it.
            if (CfeBase.InfoAdicionalDoc != null)
                eIdDoc.InfoAdicionalDoc = CfeBase.InfoAdicionalDoc;

            #region Leyendas Obligatorias

            #region Leyendas Obligatorias del Comprobante

            // Each legend becomes "<INI+-->" + text + "<+-FIN>", which adds 15 characters per
            // legend, and legends are joined with Environment.NewLine; two legends "A" and "B"
            // yield "<INI+-->A<+-FIN>", a new line, then "<INI+-->B<+-FIN>".
            if (comprobante.LeyendasObligatoriasCfe != null && comprobante.LeyendasObligatoriasCfe.Count > 0)
            {
                var CfeLeyendasObligatorias = "";
                for (var l = 0; l < comprobante.LeyendasObligatoriasCfe.Count; l++)
                {
                    var leyenda = comprobante.LeyendasObligatoriasCfe[l];
                    if (l != 0) CfeLeyendasObligatorias += Environment.NewLine;
                    CfeLeyendasObligatorias += @"<INI+-->" + leyenda.Texto + "<+-FIN>";
                }
                // When the field already holds text, the legends go first, followed by a new line
                // and the old text. The 150-character cap is checked against legends plus existing
                // text, so a single 140-character legend (155 characters once wrapped) throws even
                // when the field is empty.
                if (eIdDoc.IsValidInfoAdicionalDoc)
                {
                    if ((CfeLeyendasObligatorias + eIdDoc.InfoAdicionalDoc).Length > 150)
                        throw new ApplicationException("No se pudo transformar a XML, por excesiva longitud de Leyendas Obligatorias del Comprobante.");
                    eIdDoc.InfoAdicionalDoc = CfeLeyendasObligatorias + Environment.NewLine + eIdDoc.InfoAdicionalDoc;
                }
                else
                {
                    if (CfeLeyendasObligatorias.Length > 150)
                        throw new ApplicationException("No se pudo transformar a XML, por excesiva longitud de Leyendas Obligatorias del Comprobante.");
                    eIdDoc.InfoAdicionalDoc = CfeLeyendasObligatorias;
                }
            }

            #endregion

            #endregion
            eIdDoc.FchEmis.SetDate(CfeBase.FechaComprobante);

            // Series and number are set together and only when a series exists; the series is
            // upper-cased, so "a" becomes "A".
            if (!String.IsNullOrEmpty(comprobante.Serie))
            {
                eIdDoc.Serie = comprobante.Serie.ToUpper();
                eIdDoc.Nro = comprobante.Numero;
            }
            // Converted through its string form, in the same way as the document type.
            eIdDoc.TipoTraslado = TipoTrasladoTypeFromString(CfeBase.TipoTraslado.ToString());

            // Third-party goods fill the owner block. The owner's document number goes into
            // DocProp for the two listed document types and into DocPropExt for every other type.
            if (comprobante.TieneMercaderiaTerceros)
            {
                eIdDoc.IndPropiedad = IndPropiedadType.n1;
                eIdDoc.TipoDocProp = DocTypeFromString(comprobante.TipoDocProp.ToString());
                eIdDoc.CodPaisProp = CodPaisTypeFromString(comprobante.CodPaisProp.Code);
                eIdDoc.IdDoc_Rem_Choice = new IdDoc_Rem_Choice();
                if (eIdDoc.TipoDocProp == DocType.n2 || eIdDoc.TipoDocProp == DocType.n3)// RUT o CI
                    eIdDoc.IdDoc_Rem_Choice.DocProp = comprobante.DocProp;
                else
                    eIdDoc.IdDoc_Rem_Choice.DocPropExt = comprobante.DocProp;
                eIdDoc.RznSocProp = comprobante.RznSocProp;
            }

            // The flag is only ever set, never cleared, so a false value leaves the field at its
            // default.
            if (comprobante.TieneSecretoProfesional)
            {
                eIdDoc.SecProf = SecProfType.n1;
            }

            #region Emisor

            var eEmisor = cfe.ERem.Encabezado.Emisor;

            if (comprobante.NombreSucursalEnXml)
            {
                // Names are cut to 20 characters, so a 25-character branch name keeps only its
                // first 20.
                eEmisor.EmiSucursal = sucursal.Name.Length > 20 ? sucursal.Name.Substring(0, 20) : sucursal.Name;
            }

            eEmisor.RUCEmisor = empresa.Rut;
            eEmisor.RznSoc = empresa.RazonSocial;
            eEmisor.CdgDGISucur = sucursal.CodigoCasaDgi;
            // Falls back to the company's fiscal address when the branch address is null or empty.
            eEmisor.DomFiscal = !String.IsNullOrEmpty(sucursal.Direccion) ? sucursal.Direccion : empresa.DomicilioFiscal;
            eEmisor.Ciudad = sucursal.Ciudad;
            eEmisor.Departamento = sucursal.Departamento;

            #region Leyendas Obligatorias

            #region Leyendas Obligatorias del Emisor por las características de operación

            // Skipped for collection documents. Unlike the document and client legends, these
            // replace InfoAdicionalEmisor outright and never merge with existing text; the
            // 150-character cap still applies.
            if (!comprobante.esCobranza && comprobante.LeyendasObligatoriasEmisor != null && comprobante.LeyendasObligatoriasEmisor.Count > 0)
            {
                var emisorLeyendasObligatorias = "";
                for (var l = 0; l < comprobante.LeyendasObligatoriasEmisor.Count; l++)
                {
                    var leyenda = comprobante.LeyendasObligatoriasEmisor[l];
                    if (l != 0) emisorLeyendasObligatorias += Environment.NewLine;
                    emisorLeyendasObligatorias += @"<INI+-->" + leyenda.Texto + "<+-FIN>";
                }
                if (emisorLeyendasObligatorias.Length > 150)
                    throw new ApplicationException("La leyenda (Info Adicional Emisor) supera la máxima longitud permitida en este campo, 150 caracteres");
                eEmisor.InfoAdicionalEmisor = emisorLeyendasObligatorias;
            }

            #endregion

            #endregion

            // Phones come from a single source. If the branch has Telefono1, only branch phones
            // are used; company phones are used only when the branch has none. In both cases
            // Telefono2 is added only when Telefono1 is present.
            if (sucursal.Telefono1 != null)
            {
                eEmisor.Telefono.Add(sucursal.Telefono1);
                if (sucursal.Telefono2 != null)
                {
                    eEmisor.Telefono.Add(sucursal.Telefono2);
                }
            }
            else if (empresa.Telefono1 != null)
            {
                eEmisor.Telefono.Add(empresa.Telefono1);
                if (empresa.Telefono2 != null)
                {
                    eEmisor.Telefono.Add(empresa.Telefono2);
                }
            }

            // Branch email wins; the company email is used only when the branch email is null.
            if (sucursal.Email != null)
            {
                eEmisor.CorreoEmisor = sucursal.Email;
            }
            else if (empresa.Email != null)
            {
                eEmisor.CorreoEmisor = empresa.Email;
            }

            #endregion

            #region Receptor

            cfe.ERem.Encabezado.Receptor = new Receptor_Rem();
            var eRec = cfe.ERem.Encabezado.Receptor;

            // A document type of 0 is treated as absent and left unset.
            if (CfeBase.TipoDocRecep != null && CfeBase.TipoDocRecep != 0)
                eRec.TipoDocRecep = DocTypeFromString(CfeBase.TipoDocRecep.ToString());

            if (comprobante.CodigoPais != null)
                eRec.CodPaisRecep = CodPaisTypeFromString(comprobante.CodigoPais.Code);
            if (!String.IsNullOrEmpty(comprobante.PaisReceptor))
                eRec.PaisRecep = comprobante.PaisReceptor;

            if (comprobante.DocumentoReceptor != null)
            {
                // Types up to 3 put the number in DocRecep, and higher types put it in
                // DocRecepExt.
                if (CfeBase.TipoDocRecep <= 3)
                {
                    eRec.Receptor_Rem_Choice = new Receptor_Rem_Choice { DocRecep = comprobante.DocumentoReceptor };
                }
                else
                {
                    eRec.Receptor_Rem_Choice = new Receptor_Rem_Choice { DocRecepExt = comprobante.DocumentoReceptor };
                }
            }

            if (CfeBase.RznSocRecep != null)
                eRec.RznSocRecep = CfeBase.RznSocRecep;
            if (CfeBase.DirRecep != null)
                eRec.DirRecep = CfeBase.DirRecep;
            if (CfeBase.CiudadRecep != null)
                eRec.CiudadRecep = CfeBase.CiudadRecep;
            if (!String.IsNullOrEmpty(CfeBase.DeptoRecep))
                eRec.DeptoRecep = CfeBase.DeptoRecep;
            if (!String.IsNullOrEmpty(CfeBase.CompraID))
                eRec.CompraID = CfeBase.CompraID;
            // Set before the client legends so that those legends are placed in front of this
            // text.
            if (!String.IsNullOrEmpty(CfeBase.InfoAdicional))
                eRec.InfoAdicional = CfeBase.InfoAdicional;

            #region Leyendas Obligatorias

            #region Leyendas Obligatorias del Cliente

            // Same wrapping and 150-character rule as the document legends, and skipped for
            // collection documents like the issuer legends.
            if (!comprobante.esCobranza && comprobante.LeyendasObligatoriasCliente != null && comprobante.LeyendasObligatoriasCliente.Count > 0)
            {
                var clienteLeyendasObligatorias = "";

                for (var l = 0; l < comprobante.LeyendasObligatoriasCliente.Count; l++)
                {
                    var leyenda = comprobante.LeyendasObligatoriasCliente[l];
                    if (l != 0) clienteLeyendasObligatorias += Environment.NewLine;
                    clienteLeyendasObligatorias += @"<INI+-->" + leyenda.Texto + "<+-FIN>";
                }
                if (eRec.IsValidInfoAdicional)
                {
                    if ((clienteLeyendasObligatorias + eRec.InfoAdicional).Length > 150)
                        throw new ApplicationException("No se pudo transformar a XML, por excesiva longitud de Leyendas Obligatorias del Cliente.");
                    eRec.InfoAdicional = clienteLeyendasObligatorias + Environment.NewLine + eRec.InfoAdicional;
                }
                else
                {
                    if (clienteLeyendasObligatorias.Length > 150)
                        throw new ApplicationException("No se pudo transformar a XML, por excesiva longitud de Leyendas Obligatorias del Cliente.");
                    eRec.InfoAdicional = clienteLeyendasObligatorias;
                }
            }

            #endregion

            #endregion

            if (!String.IsNullOrEmpty(CfeBase.LugarDestinoEntrega))
                eRec.LugarDestEnt = CfeBase.LugarDestinoEntrega;

            if (CfeBase.CP != null)
                eRec.CP = CfeBase.CP;

            #endregion

            // Informative subtotal lines are numbered from 1 in list order; an empty or null list
            // leaves SubTotInfo unset.
            var nroLinDet = 1;

            if (comprobante.lineasSubtotalesInformativos != null && comprobante.lineasSubtotalesInformativos.Count != 0)
            {
                cfe.ERem.SubTotInfo = new SubTotInfo();
                foreach (var linea in comprobante.lineasSubtotalesInformativos)
                {
                    var stiItem = GetItemSubTotInf(nroLinDet, linea);
                    cfe.ERem.SubTotInfo.STI_Item.Add(stiItem);
                    nroLinDet++;
                }
            }

            var eTotales = cfe.ERem.Encabezado.Totales;

            // Reset so that detail lines get their own 1-based numbering, separate from the
            // subtotal lines.
            nroLinDet = 0;

            // Lineas de Detalle

            foreach (GestionCFE.GestionLib.Entities.DatoDetalle CeDetalle in CfeBase.ListaDetalle)
            {
                nroLinDet++;
                var eDet = new Item_Rem();
                eDet.NroLinDet = nroLinDet;

                eDet.Cantidad = CeDetalle.Cantidad;
                eDet.NomItem = CeDetalle.Nombre;
                // A missing description is stored as an empty string but marked invalid. That
                // keeps it out of the output and makes product legends replace it rather than be
                // placed in front of it.
                eDet.DscItem = String.IsNullOrEmpty(CeDetalle.Descripcion) ? String.Empty : CeDetalle.Descripcion;
                eDet.IsValidDscItem = !String.IsNullOrEmpty(CeDetalle.Descripcion);

                eDet.UniMed = CeDetalle.UnidadMedida;

                #region Indicador de Facturacion

                // An indicator of 0 leaves IndFact unset; any other value is mapped using the
                // document type and cast to the item enumeration.
                if (CeDetalle.IndicadorFacturacion != 0)
                    eDet.IndFact = (Item_Rem_IndFact) obtenerIndicadorFacturacion(comprobante.tipoCfe, CeDetalle.IndicadorFacturacion);

                #endregion

                #region Codigos

                // The main code, when present, is added first, followed by the additional codes in
                // list order.
                if (!String.IsNullOrEmpty(CeDetalle.Codigo))
                {
                    eDet.CodItem.Add(new CodItemA {Cod = CeDetalle.Codigo, TpoCod = CeDetalle.TipoCodigo});
                }
                
                if(CeDetalle.LineasCodigoAdicionalDetalle!=null)
                {
                    foreach (var Cod in CeDetalle.LineasCodigoAdicionalDetalle)
                    {
                        eDet.CodItem.Add(new CodItemA { Cod = Cod.Codigo, TpoCod = Cod.TipoCodigo });
                    }                
                }

                #endregion

                #region Leyendas Obligatorias

                #region Leyendas Obligatorias del Producto

                // Same wrapping and merge rule as the other legends, but with a 1000-character cap
                // checked against legends plus description; the error message names the item.
                if (CeDetalle.LeyendasObligatoriasProducto != null && CeDetalle.LeyendasObligatoriasProducto.Count > 0)
                {
                    var productoLeyendasObligatorias = "";

                    for (var l = 0; l < CeDetalle.LeyendasObligatoriasProducto.Count; l++)
                    {
                        var leyProd = CeDetalle.LeyendasObligatoriasProducto[l];
                        if (l != 0) productoLeyendasObligatorias += Environment.NewLine;
                        productoLeyendasObligatorias += @"<INI+-->" + leyProd.Texto + "<+-FIN>";
                    }
                    if (eDet.IsValidDscItem)
                    {
                        if ((productoLeyendasObligatorias + eDet.DscItem).Length > 1000)
                            throw new ApplicationException("No se pudo transformar a XML el item '" + eDet.NomItem + "', por excesiva longitud de Leyendas Obligatorias del Producto.");
                        eDet.DscItem = productoLeyendasObligatorias + Environment.NewLine + eDet.DscItem;
                    }
                    else
                    {
                        if (productoLeyendasObligatorias.Length > 1000)
                            throw new ApplicationException("No se pudo transformar a XML el item '" + eDet.NomItem + "', por excesiva longitud de Leyendas Obligatorias del Producto.");
                        eDet.DscItem = productoLeyendasObligatorias;
                    }
                }

                #endregion

                #endregion

                cfe.ERem.Detalle.Item.Add(eDet);
            }

            // After the loop the counter equals the number of detail items, so three items give 3
            // and an empty list gives 0.
            eTotales.CantLinDet = nroLinDet;

            // Referencias

            cfe.ERem.Referencia = agregarReferencias(comprobante, false, true);

            // References are attached just before returning, so the result is complete only after
            // every earlier section has been built without throwing.
            return cfe;
        }
    }
}
