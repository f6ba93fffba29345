/*
 * Builds an electronic invoice CFE object (its EFact part) from a stored Comprobante and the
 * CfeBaseLocal data attached to it. CrearComprobante passes straight through to
 * CrearComprobanteEFactura, which loads the company and branch and then fills, in order, the
 * document id, emitter, receptor, totals, detail lines, informative subtotals, payment methods,
 * global discounts and surcharges, references and, in one case, a fiscal complement. The esCFNE
 * flag together with the voucher's Emitido state picks one of three ways to fill emitter and
 * receptor. One dictionary is threaded through the detail-line loop and only afterwards handed to
 * the global retention step. Every legend block is capped at 150 characters and throws
 * ApplicationException when longer.
 */
using System;
using System.Collections.Generic;
using static Cylarix.LibUcfe.Xml.Enumerations;

using GestionCFE.GestionLib.Entities;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Xml;

using BelreVex.Cfe.Common.Entities;


namespace Cylarix.GestionLib.Business
{
    /// <summary>
    /// Has no instance state; the empty constructor exists but all work goes through the static
    /// methods below.
    /// </summary>
    public class EFacturaFactory : FactoryBase
    {

        #region Constructors
        public EFacturaFactory()
        {
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Takes the CfeBaseLocal from the voucher itself, so the voucher must be non-null and
        /// carry that data; esCFNE defaults to false, giving a normal invoice.
        /// </summary>
        public static CFE CrearComprobante(Comprobante comprobante, bool esCFNE = false)
        {
            return CrearComprobanteEFactura(comprobante.CfeBaseLocal, comprobante, esCFNE);
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Converts the numeric CFE type through its decimal string, so the enum member is found by
        /// its text form; a value with no matching member depends on what
        /// IdDoc_Fact_TipoCFEFromString does with unknown text.
        /// </summary>
        static IdDoc_Fact_TipoCFE tipoEnNum(int tipoCfe)
        {
            return IdDoc_Fact_TipoCFEFromString(tipoCfe.ToString());
        }
        /// <summary>
        /// Crea un comprobante de factura real o que no se concreta (CFNE) a partir de un comprobante.
        /// </summary>
        static CFE CrearComprobanteEFactura(CfeBaseLocal p, Comprobante localComprobante, bool esCFNE = false)
        {
            // The company is read by p.idEmpresa and the branch by the voucher's Sucursal; when
            // the branch is found, its CodigoComercio is written back onto the voucher, so the
            // caller's object is changed by this call.
            Empresa emp = Empresa.Get(p.idEmpresa);
            Sucursal suc = Sucursal.Get(localComprobante.Sucursal);
            if(suc != null) localComprobante.CodigoComercio = suc.CodigoComercio;

            CFE cfe = new CFE();
            cfe.EFact = new EFact();
            IdDoc_Fact id = cfe.EFact.Encabezado.IdDoc;
            id.TipoCFE = tipoEnNum(localComprobante.tipoCfe);
            // With a series, the series is upper-cased, and the voucher number goes into Nro for a
            // real invoice, while for CFNE the CFNE number plus the suffix "CFNE" goes into
            // InfoAdicionalDoc instead. Without a series, only a CFNE with a non-null NumeroCfne
            // gets that text.
            if (!String.IsNullOrEmpty(localComprobante.Serie))
            {
                id.Serie = localComprobante.Serie.ToUpper();
                if (esCFNE)
                    id.InfoAdicionalDoc = localComprobante.NumeroCfne + "CFNE";
                else
                    id.Nro = localComprobante.Numero;
            }
            else if (esCFNE && localComprobante.NumeroCfne != null)
            {
                id.InfoAdicionalDoc = localComprobante.NumeroCfne + "CFNE";
            }
            // Extra document info from p is appended when InfoAdicionalDoc already holds text from
            // the step above, otherwise it replaces it; e.g. NumeroCfne 45 and p.InfoAdicionalDoc
            // "X" give "45CFNEX".
            if (p.InfoAdicionalDoc != null && id.IsValidInfoAdicionalDoc)
                id.InfoAdicionalDoc += p.InfoAdicionalDoc;
            else if (p.InfoAdicionalDoc != null)
                id.InfoAdicionalDoc = p.InfoAdicionalDoc;

            Emisor emisor;
            Receptor_Fact receptorF;
            Totales xmlTotales;
            XmlObjectCollection<Item_Det_Fact> xmlDetalle;
            int nroLinDet = 1;
            XmlObjectCollection<RetencPercep> retencPercepTotales;
            // Keyed by string with decimal values; the same instance is passed for every detail
            // line and later to agregarRetencionesPercepcionesGlobal, which links per-line
            // retentions to the header totals.
            Dictionary<string, decimal> retencionesPercepcionesGlobal = new Dictionary<string, decimal>();


            //Informacion de leyendas obligatorias
            if ((localComprobante.LeyendasObligatoriasCfe != null) && (localComprobante.LeyendasObligatoriasCfe.Count > 0))
            {
                // Each legend is wrapped as "[[text]]" and legends are joined by
                // Environment.NewLine; e.g. "A" and "B" give "[[A]]", a newline, "[[B]]", which is
                // 10 characters plus the newline length.
                string leyendasObligatorias = "";
                for (int idxLey = 0; idxLey < localComprobante.LeyendasObligatoriasCfe.Count; idxLey++)
                {
                    LeyendaObligatoria ley = localComprobante.LeyendasObligatoriasCfe[idxLey];
                    if (idxLey != 0)//Coloca el espacio entre cada leyenda
                    {
                        leyendasObligatorias += System.Environment.NewLine;
                    }
                    leyendasObligatorias += "[[" + ley.Texto + "]]";
                }
                // When document info already exists, the legends are placed before it on their own
                // line, and the 150 limit is checked against legends plus existing text; otherwise
                // the legends alone become the info.
                if (id.IsValidInfoAdicionalDoc)
                {
                    if ((leyendasObligatorias + id.InfoAdicionalDoc).Length > 150)
                    {
                        throw new ApplicationException("No se puede agregar la leyenda, supera el limite de 150 caracteres.");
                    }
                    id.InfoAdicionalDoc = leyendasObligatorias + System.Environment.NewLine + id.InfoAdicionalDoc;
                }
                else
                {
                    if (leyendasObligatorias.Length > 150)
                    {
                        throw new ApplicationException("No se puede agregar la leyenda, supera el limite de 150 caracteres.");
                    }
                    id.InfoAdicionalDoc = leyendasObligatorias;
                }
            }

            // formaPago is shifted down by one before the cast, so formaPago 1 maps to the enum
            // value whose underlying number is 0.
            id.FchEmis.SetDate(p.FechaComprobante);
            id.FmaPago = (IdDoc_Fact_FmaPago)(p.formaPago - 1);
            // Order matters here: EsLiteralE is checked after detalleConIVA, so when both apply
            // MntBruto ends as n3.
            if (p.detalleConIVA == 1)
                id.MntBruto = IdDoc_Fact_MntBruto.n1;
            if (localComprobante.EsLiteralE)
                id.MntBruto = IdDoc_Fact_MntBruto.n3;

            // Due date and period bounds are nullable and are only written when present, leaving
            // the XML elements unset otherwise.
            if (p.fechaVencimiento != null) {
                id.FchVenc = new LiquidTechnologies.Runtime.Net40.XmlDateTime(p.fechaVencimiento.Value);
            }
            if (p.PeriodoDesde != null)
                id.PeriodoDesde = new LiquidTechnologies.Runtime.Net40.XmlDateTime(p.PeriodoDesde.Value);

            if (p.PeriodoHasta != null)
                id.PeriodoHasta = new LiquidTechnologies.Runtime.Net40.XmlDateTime(p.PeriodoHasta.Value);

            if (localComprobante.TieneSecretoProfesional)
            {
                if (localComprobante.porCuentaAjena)
                    id.SecProf = SecProfType.n1;
                else
                    id.SecProf = SecProfType.n1;
            }

            // Each of these voucher flags only ever sets its element to one fixed enum value; a
            // false flag leaves the element untouched rather than clearing it.
            if (localComprobante.TieneExportacionServicios)
            {
                id.ModVenta = ModVentaType.n90;
            }
            if (localComprobante.NoTieneIvaAlDia)
            {
                id.IVAalDia = IndIVAalDiaType.n1;
            }

            if (localComprobante.esCobranza)
                id.IndCobPropia = IndCobPropiaType.n1;

            if (localComprobante.TieneCuentaTerceros)
            {
                id.IndPagCta3ros = IndPagCta3rosType.n1;
            }

            /* Datos del emisor */
            emisor = cfe.EFact.Encabezado.Emisor;
            // The branch name is cut to its first 20 characters; a 25-character name keeps only
            // characters 0 to 19.
            if (localComprobante.NombreSucursalEnXml)
            {
                emisor.EmiSucursal = suc.Name.Length > 20 ? suc.Name.Substring(0, 20) : suc.Name;
            }

            /* Datos del receptor */
            cfe.EFact.Encabezado.Receptor = new Receptor_Fact();
            receptorF = cfe.EFact.Encabezado.Receptor;

            // Three cases follow: a CFNE not yet emitted swaps roles, so the voucher's counterpart
            // fills the emitter and the company becomes the receptor; an emitted CFNE and a normal
            // invoice both put the company as emitter and the voucher's data as receptor.
            if (esCFNE)
            {
                if (!localComprobante.Emitido)
                {
                    if (localComprobante.DocumentoReceptor != null)
                    {
                        // With receptor document type 2 the voucher document becomes RUCEmisor and
                        // p.InfoAdicional the emitter info; any other type uses the fixed
                        // RUCEmisor literal and moves the document into InfoAdicionalEmisor.
                        if (p.TipoDocRecep == 2)
                        {
                            emisor.RUCEmisor = localComprobante.DocumentoReceptor;
                            emisor.InfoAdicionalEmisor = p.InfoAdicional;
                        }
                        else
                        {
                            emisor.RUCEmisor = "1111111111";
                            emisor.InfoAdicionalEmisor = localComprobante.DocumentoReceptor;
                        }
                    }
                    if (p.RznSocRecep != null)
                        emisor.RznSoc = p.RznSocRecep;
                    // The fiscal address joins address and postal code only when both exist, e.g.
                    // "Calle 1" and 11000 give "Calle 1, CP 11000"; an address alone is used as
                    // is, and no address gives an empty string.
                    if ((p.CP != null) && (p.DirRecep != null))
                        emisor.DomFiscal = p.DirRecep + ", CP " + p.CP.ToString();
                    else if (p.DirRecep != null)
                        emisor.DomFiscal = p.DirRecep;
                    else
                        emisor.DomFiscal = "";
                    // The email presence flag is cleared, and null city or department become empty
                    // strings so these elements are never left null in this branch.
                    emisor.IsValidCorreoEmisor = false;
                    emisor.Ciudad = p.CiudadRecep == null ? ("") : p.CiudadRecep;
                    emisor.Departamento = p.DeptoRecep == null ? ("") : p.DeptoRecep;
                    // Both CFNE branches use a fixed DGI branch code of 1 instead of the branch's
                    // CodigoCasaDgi used for normal invoices.
                    emisor.CdgDGISucur = 1;
                    if (localComprobante.NombreComercialProveedor != null)
                    {
                        emisor.NomComercial = localComprobante.NombreComercialProveedor;
                    }
                    if (localComprobante.Telefono1Proveedor != null)
                    {
                        emisor.Telefono.Add(localComprobante.Telefono1Proveedor);
                    }
                    if (localComprobante.Telefono2Proveedor != null)
                    {
                        emisor.Telefono.Add(localComprobante.Telefono2Proveedor);
                    }

                    // In this swapped case the recipient is always this company with document type
                    // 2 (RUC) and country UY, regardless of voucher data.
                    receptorF.CodPaisRecep = CodPaisType.UY;
                    receptorF.DocRecep = emp.Rut;
                    receptorF.TipoDocRecep = DocType.n2;
                    receptorF.RznSocRecep = emp.RazonSocial;
                    receptorF.DirRecep = emp.DomicilioFiscal;
                    if (!String.IsNullOrEmpty(p.CompraID)) receptorF.CompraID = p.CompraID;
                }
                else
                {
                    // The emitter comes from the company record only; the second phone is added
                    // only when a first phone exists.
                    emisor.RUCEmisor = emp.Rut;
                    emisor.RznSoc = emp.RazonSocial;
                    emisor.DomFiscal = emp.DomicilioFiscal;
                    // The email flag is cleared before the optional email is assigned, so a
                    // company email is the last value written.
                    emisor.IsValidCorreoEmisor = false;
                    if (emp.Telefono1 != null)
                    {
                        emisor.Telefono.Add(emp.Telefono1);
                        if (emp.Telefono2 != null)
                        {
                            emisor.Telefono.Add(emp.Telefono2);
                        }
                    }

                    if (emp.Email != null)
                    {
                        emisor.CorreoEmisor = emp.Email;
                    }
                    emisor.CdgDGISucur = 1;
                    // A null or zero TipoDocRecep leaves the document type at its default;
                    // otherwise the number is matched by its text, e.g. 2 becomes "2".
                    if (p.TipoDocRecep != null && p.TipoDocRecep != 0)
                        receptorF.TipoDocRecep = DocTypeFromString(p.TipoDocRecep.Value.ToString());

                    if (localComprobante.CodigoPais != null) {
                        receptorF.CodPaisRecep = CodPaisTypeFromString(localComprobante.CodigoPais.Code);
                    }
                    if (!String.IsNullOrEmpty(localComprobante.PaisReceptor)) receptorF.PaisRecep = localComprobante.PaisReceptor;
                    if (localComprobante.DocumentoReceptor != null)
                        receptorF.DocRecep = localComprobante.DocumentoReceptor;
                    if (p.RznSocRecep != null)
                        receptorF.RznSocRecep = p.RznSocRecep;
                    if (!String.IsNullOrEmpty(p.DeptoRecep)) receptorF.DeptoRecep = p.DeptoRecep;
                    receptorF.DirRecep = p.DirRecep;
                    receptorF.CiudadRecep = p.CiudadRecep;
                    if (!String.IsNullOrEmpty(localComprobante.PaisReceptor)) receptorF.PaisRecep = localComprobante.PaisReceptor;
                    if (!String.IsNullOrEmpty(p.CompraID)) receptorF.CompraID = p.CompraID;
                    if (!String.IsNullOrEmpty(p.InfoAdicional)) receptorF.InfoAdicional = p.InfoAdicional;
                    if (!String.IsNullOrEmpty(p.LugarDestinoEntrega)) receptorF.LugarDestEnt = p.LugarDestinoEntrega;
                    if (p.CP != null) receptorF.CP = p.CP.Value;
                }
            }
            else
            {
                //Sección OBLIGATORIA para Factura
                emisor.RUCEmisor = emp.Rut;
                emisor.RznSoc = emp.RazonSocial;
                emisor.CdgDGISucur = suc.CodigoCasaDgi;
                // The branch address takes priority over the company's fiscal domicile, which is
                // used only when the branch address is null or empty.
                emisor.DomFiscal = !string.IsNullOrEmpty(suc.Direccion) ? suc.Direccion : emp.DomicilioFiscal;
                emisor.IsValidCorreoEmisor = false;
                // Phones come as a pair from one source: the branch's phones when its first phone
                // is set, otherwise the company's; a second phone is never taken without the first
                // from the same source.
                if (suc.Telefono1 != null)
                {
                    emisor.Telefono.Add(suc.Telefono1);
                    if (suc.Telefono2 != null)
                    {
                        emisor.Telefono.Add(suc.Telefono2);
                    }
                }
                else if (emp.Telefono1 != null)
                {
                    emisor.Telefono.Add(emp.Telefono1);
                    if (emp.Telefono2 != null)
                    {
                        emisor.Telefono.Add(emp.Telefono2);
                    }
                }

                // Branch email first, company email as fallback; with neither, CorreoEmisor stays
                // unset after the flag was cleared just above.
                if (suc.Email != null)
                {
                    emisor.CorreoEmisor = suc.Email;
                }
                else if (emp.Email != null)
                {
                    emisor.CorreoEmisor = emp.Email;
                }
                // Null branch city and department are both replaced by the literal "ciudad".
                emisor.Ciudad = suc.Ciudad == null ? "ciudad" : suc.Ciudad;
                emisor.Departamento = suc.Departamento == null ? "ciudad" : suc.Departamento;
                emisor.CdgDGISucur = suc.CodigoCasaDgi;
                // Emitter legends replace InfoAdicionalEmisor entirely, with no merge with
                // existing text, and throw when the joined block exceeds 150 characters.
                if (localComprobante.LeyendasObligatoriasEmisor != null && localComprobante.LeyendasObligatoriasEmisor.Count > 0)
                {
                    string leyendasObligatorias = "";
                    for (int idxLey = 0; idxLey < localComprobante.LeyendasObligatoriasEmisor.Count; idxLey++)
                    {
                        LeyendaObligatoria ley = localComprobante.LeyendasObligatoriasEmisor[idxLey];
                        if (idxLey != 0)//Coloca el espacio entre cada leyenda
                        {
                            leyendasObligatorias += System.Environment.NewLine;
                        }
                        leyendasObligatorias += "[[" + ley.Texto + "]]";
                    }
                    if (leyendasObligatorias.Length > 150)
                    {
                        throw new ApplicationException("No se puede agregar la leyenda, supera el limite de 150 caracteres.");
                    }
                    emisor.InfoAdicionalEmisor = leyendasObligatorias;
                }

                //Sección OPCIONAL para Factura
                //Identificación del receptor. Datos opcionales depende del requerimiento de cada aplicación.
                if (p.TipoDocRecep != null && p.TipoDocRecep != 0)
                    receptorF.TipoDocRecep = DocTypeFromString(p.TipoDocRecep.Value.ToString());

                if (localComprobante.CodigoPais != null) {
                    receptorF.CodPaisRecep = CodPaisTypeFromString(localComprobante.CodigoPais.Code);
                }
                if (!String.IsNullOrEmpty(localComprobante.PaisReceptor)) receptorF.PaisRecep = localComprobante.PaisReceptor;

                if (localComprobante.DocumentoReceptor != null)
                    receptorF.DocRecep = localComprobante.DocumentoReceptor;
                if (p.RznSocRecep != null)
                    receptorF.RznSocRecep = p.RznSocRecep;
                if (!String.IsNullOrEmpty(p.DeptoRecep)) receptorF.DeptoRecep = p.DeptoRecep;
                if (p.DirRecep != null)
                    receptorF.DirRecep = p.DirRecep;
                if (p.CiudadRecep != null)
                    receptorF.CiudadRecep = p.CiudadRecep;
                if (!String.IsNullOrEmpty(localComprobante.PaisReceptor)) receptorF.PaisRecep = localComprobante.PaisReceptor;
                if (!String.IsNullOrEmpty(p.CompraID)) receptorF.CompraID = p.CompraID;
                if (!String.IsNullOrEmpty(p.InfoAdicional)) receptorF.InfoAdicional = p.InfoAdicional;
                // Client legends go before any receptor info already set from p.InfoAdicional a
                // few lines above, on their own line, so that assignment must stay ahead of this
                // block.
                if (localComprobante.LeyendasObligatoriasCliente != null && localComprobante.LeyendasObligatoriasCliente.Count > 0)
                {
                    string leyendasObligatorias = "";
                    for (int idxLey = 0; idxLey < localComprobante.LeyendasObligatoriasCliente.Count; idxLey++)
                    {
                        LeyendaObligatoria ley = localComprobante.LeyendasObligatoriasCliente[idxLey];
                        if (idxLey != 0)//Coloca el espacio entre cada leyenda
                        {
                            leyendasObligatorias += System.Environment.NewLine;
                        }
                        leyendasObligatorias += "[[" + ley.Texto + "]]";
                    }
                    if (receptorF.IsValidInfoAdicional)
                    {
                        if ((leyendasObligatorias + receptorF.InfoAdicional).Length > 150)
                        {
                            throw new ApplicationException("No se puede agregar la leyenda, supera el limite de 150 caracteres.");
                        }
                        receptorF.InfoAdicional = leyendasObligatorias + System.Environment.NewLine + receptorF.InfoAdicional;
                    }
                    else
                    {
                        if (leyendasObligatorias.Length > 150)
                        {
                            throw new ApplicationException("No se puede agregar la leyenda, supera el limite de 150 caracteres.");
                        }
                        receptorF.InfoAdicional = leyendasObligatorias;
                    }
                }
                if (!String.IsNullOrEmpty(p.LugarDestinoEntrega)) receptorF.LugarDestEnt = p.LugarDestinoEntrega;
                if (p.CP != null)
                    receptorF.CP = p.CP.Value;
            }

            xmlTotales = cfe.EFact.Encabezado.Totales;

            // The basic and minimum rates are fixed values, set regardless of voucher data; the
            // currency is a direct cast of p.moneda to TipMonType.
            xmlTotales.IVATasaBasica = TasaIVAType.n22FullStop000;
            xmlTotales.IVATasaMin = TasaIVAType.n10FullStop000;
            xmlTotales.TpoMoneda = (TipMonType)p.moneda;
            xmlTotales.CantLinDet = p.cantLineas;
            xmlTotales.MntTotal = p.MontoTotal;

            // An exchange rate is written only for currencies other than UYU and only when it is
            // non-null and non-zero.
            if ((xmlTotales.TpoMoneda != TipMonType.UYU) && (p.TipoCambio != null) && (p.TipoCambio != 0))
            {
                xmlTotales.TpoCambio = p.TipoCambio.Value;
            }

            // Each optional amount below follows one rule: its IsValid flag is true only for a
            // non-null, non-zero value, so a zero total such as TotalIvaTasaMinima 0 leaves the
            // element absent and its value untouched.
            xmlTotales.IsValidMntIVATasaBasica = (p.TotalIvaTasaBasica != null) && (p.TotalIvaTasaBasica != 0);
            if ((p.TotalIvaTasaBasica != null) && (p.TotalIvaTasaBasica != 0))
                xmlTotales.MntIVATasaBasica = p.TotalIvaTasaBasica.Value;

            xmlTotales.IsValidMntIVATasaMin = (p.TotalIvaTasaMinima != null) && (p.TotalIvaTasaMinima != 0);
            if ((p.TotalIvaTasaMinima != null) && (p.TotalIvaTasaMinima != 0))
                xmlTotales.MntIVATasaMin = p.TotalIvaTasaMinima.Value;

            xmlTotales.IsValidMntIVAOtra = (p.TotalIvaOtraTasa != null) && (p.TotalIvaOtraTasa != 0);
            if ((p.TotalIvaOtraTasa != null) && (p.TotalIvaOtraTasa != 0))
                xmlTotales.MntIVAOtra = p.TotalIvaOtraTasa.Value;

            xmlTotales.IsValidMntNoGrv = (p.MontoNoGravado != null) && (p.MontoNoGravado != 0);
            if ((p.MontoNoGravado != null) && (p.MontoNoGravado != 0))
                xmlTotales.MntNoGrv = p.MontoNoGravado.Value;

            xmlTotales.IsValidMntExpoyAsim = (p.MontoExportacionYAsimilados != null && p.MontoExportacionYAsimilados != 0);
            if ((p.MontoExportacionYAsimilados != null) && (p.MontoExportacionYAsimilados != 0))
                xmlTotales.MntExpoyAsim = p.MontoExportacionYAsimilados.Value;

            xmlTotales.IsValidMntImpuestoPerc = (p.MontoImpuestoPercibido != null) && (p.MontoImpuestoPercibido != 0);
            if ((p.MontoImpuestoPercibido != null) && (p.MontoImpuestoPercibido != 0))
                xmlTotales.MntImpuestoPerc = p.MontoImpuestoPercibido.Value;

            xmlTotales.IsValidMntIVaenSusp = ((p.MontoIvaEnSuspenso != null) && (p.MontoIvaEnSuspenso != 0));
            if ((p.MontoIvaEnSuspenso != null) && (p.MontoIvaEnSuspenso != 0))
                xmlTotales.MntIVaenSusp = p.MontoIvaEnSuspenso.Value;

            xmlTotales.IsValidMntNetoIVAOtra = (p.MontoNetoIvaOtraTasa != null) && (p.MontoNetoIvaOtraTasa != 0);
            if ((p.MontoNetoIvaOtraTasa != null) && (p.MontoNetoIvaOtraTasa != 0))
                xmlTotales.MntNetoIVAOtra = p.MontoNetoIvaOtraTasa.Value;

            xmlTotales.IsValidMntNetoIVATasaBasica = (p.MontoNetoIvaTasaBasica != null) && (p.MontoNetoIvaTasaBasica != 0);
            if ((p.MontoNetoIvaTasaBasica != null) && (p.MontoNetoIvaTasaBasica != 0))
                xmlTotales.MntNetoIVATasaBasica = p.MontoNetoIvaTasaBasica.Value;

            xmlTotales.IsValidMntNetoIvaTasaMin = (p.MontoNetoIvaTasaMinima != null) && (p.MontoNetoIvaTasaMinima != 0);
            if ((p.MontoNetoIvaTasaMinima != null) && (p.MontoNetoIvaTasaMinima != 0))
                xmlTotales.MntNetoIvaTasaMin = p.MontoNetoIvaTasaMinima.Value;

            xmlTotales.IsValidMntExpoyAsim = p.MontoExportacionYAsimilados != null && p.MontoExportacionYAsimilados != 0;
            if ((p.MontoExportacionYAsimilados != null) && (p.MontoExportacionYAsimilados != 0))
                xmlTotales.MntExpoyAsim = p.MontoExportacionYAsimilados.Value;

            xmlTotales.IsValidMontoNF = (p.MontoNoFacturable != null) && (p.MontoNoFacturable != 0);
            if ((p.MontoNoFacturable != null) && (p.MontoNoFacturable != 0))
                xmlTotales.MontoNF = p.MontoNoFacturable.Value;

            xmlDetalle = cfe.EFact.Detalle.Item;
            nroLinDet = 1;
            retencPercepTotales = xmlTotales.RetencPercep;
            retencionesPercepcionesGlobal = new Dictionary<string, decimal>();
            // Lines are numbered from 1 in list order; each built item is added and then read back
            // at index nroLinDet - 1, which is the item just added as long as the collection was
            // empty before the loop (first line at index 0).
            foreach (DatoDetalle datoDetalle in p.ListaDetalle)
            {
                Item_Det_Fact itemDetalle = GetItemDetalle(localComprobante, nroLinDet, datoDetalle);
                cfe.EFact.Detalle.Item.Add(itemDetalle);
                XmlObjectCollection<RetPerc> dstRetPerceCollection = cfe.EFact.Detalle.Item[nroLinDet - 1].RetencPercep; // Collection Percepciones
                List<RetencionPercepcionDetalle> lstRetPerceDetalle = datoDetalle.LineasRetencionPercepcionDetalle;
                agregarRetencionesPercepcionesDetalle(dstRetPerceCollection, lstRetPerceDetalle, retencionesPercepcionesGlobal);
                nroLinDet++;
            }
            // Numbering restarts at 1 for informative subtotals and again for payment methods, so
            // each section counts its own lines independently.
            nroLinDet = 1;
            if (localComprobante.lineasSubtotalesInformativos != null && localComprobante.lineasSubtotalesInformativos.Count > 0)
            {
                //Items de Subtotales informativos
                cfe.EFact.SubTotInfo = new SubTotInfo();
                foreach (LineaSubtotalInformativo lineaSubtot in localComprobante.lineasSubtotalesInformativos)
                {
                    STI_Item itemRef = GetItemSubTotInf(nroLinDet, lineaSubtot);
                    cfe.EFact.SubTotInfo.STI_Item.Add(itemRef);
                    nroLinDet++;
                }
            }
            nroLinDet = 1;
            if (localComprobante.lineasMedioPago != null && localComprobante.lineasMedioPago.Count > 0)
            {
                //Items de Medios de Pago
                cfe.EFact.MediosPago = new MediosPago();
                foreach (LineaMedioPago lineaMedioPago in localComprobante.lineasMedioPago)
                {
                    MedioPago itemMedioPago = GetItemMedioPago(nroLinDet, lineaMedioPago);
                    cfe.EFact.MediosPago.MedioPago.Add(itemMedioPago);
                    nroLinDet++;
                }
            }
            //Seccion Descuentos Recargos
            if (p.DescuentosRecargos.Count > 0)
            {
                cfe.EFact.DscRcgGlobal = new DscRcgGlobal();
            }
            foreach (DescuentoRecargo lineaDescuento in p.DescuentosRecargos)
            {
                cfe.EFact.DscRcgGlobal.DRG_Item.Add(ObtenerDescuentoRecargoGlobal(lineaDescuento));
            }
            // A null retained total becomes 0, and a zero total marks the element absent.
            xmlTotales.MntTotRetenido = p.TotalMontoRetenido ?? 0;
            xmlTotales.IsValidMntTotRetenido = xmlTotales.MntTotRetenido != default(decimal);
            // Fiscal credits are flagged present only for a non-null, non-zero value; null
            // explicitly clears the flag.
            if (p.TotalMontoCreditosFiscales != null)
            {
                xmlTotales.MntTotCredFisc = p.TotalMontoCreditosFiscales.Value;
                xmlTotales.IsValidMntTotCredFisc = xmlTotales.MntTotCredFisc != default(decimal);
            }
            else
            {
                xmlTotales.IsValidMntTotCredFisc = false;
            }
            // Runs after every detail line has been processed, so the dictionary passed here
            // already holds what all lines contributed.
            agregarRetencionesPercepcionesGlobal(retencPercepTotales, retencionesPercepcionesGlobal);

            // The amount to pay is copied as given, with no check against the other totals.
            xmlTotales.MntPagar = p.TotalMontoPagar;

            cfe.EFact.Referencia = agregarReferencias(localComprobante, false, false);

            // The fiscal complement, built with the company RUT, is added only for third-party
            // vouchers without professional secrecy.
            if (localComprobante.porCuentaAjena && !localComprobante.TieneSecretoProfesional)
            {
                cfe.EFact.Compl_Fiscal = GetCompFiscal(localComprobante, emp.Rut);
            }

            return cfe;
        }
        #endregion
    }
}
