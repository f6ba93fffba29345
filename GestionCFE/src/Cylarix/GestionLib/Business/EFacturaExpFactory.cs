using System;
using System.Collections.Generic;
using System.Web;
using LiquidTechnologies.Runtime.Net40;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using GestionCFE.GestionLib.Entities;
using BelreVex.Cfe.Common.Entities;

namespace Cylarix.GestionLib.Business
{
    /// <summary>
    /// Clase equivalente a un comprobante a nivel lógico
    /// </summary>
    public class EFacturaExpFactory : FactoryBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public EFacturaExpFactory()
        {
        }

        /// <summary>
        /// Método que retorna un CFE con un comprobante completo
        /// </summary>
        /// <returns></returns>
        public static CFE CrearComprobante(Comprobante comprobante)
        {
            return crearComprobanteFE(comprobante.CfeBaseLocal, comprobante);
        }


        /// <summary>
        /// Obtener el tipo de CFE de acuerdo al enum
        /// </summary>
        /// <param name="idTipoCfe"></param>
        /// <returns></returns>
        static IdDoc_Fact_Exp_TipoCFE GetTipoIdDoc_FactExpTipoCFE(int idTipoCfe)
        {
            // The integer is converted to text because the enum parser takes the code as a string.
            return IdDoc_Fact_Exp_TipoCFEFromString(idTipoCfe.ToString());
        }

        public static Item_Det_Fact_Exp GetItemDetalle(Comprobante cfc, int NroLinea, DatoDetalle dd)
        {
            Item_Det_Fact_Exp item = new Item_Det_Fact_Exp();
            item.NroLinDet = (BigInteger)NroLinea;
            item.IndFact = (Item_Det_Fact_Exp_IndFact)FactoryBase.obtenerIndicadorFacturacion(cfc.tipoCfe, dd.IndicadorFacturacion);
            item.NomItem = dd.Nombre;
            item.Cantidad = dd.Cantidad;
            item.UniMed = dd.UnidadMedida;
            item.MontoItem = dd.Subtotal;
            item.PrecioUnitario = dd.Unitario;
            item.DescuentoMonto = dd.DescuentoMonto ?? 0;
            // Each discount and surcharge flag is true only for a value above zero. Null or zero
            // leaves the field at 0 and marks it invalid, so it is not emitted.
            item.IsValidDescuentoMonto = dd.DescuentoMonto != null ? dd.DescuentoMonto > 0 : false;
            item.DescuentoPct = dd.DescuentoPorc ?? 0;
            item.IsValidDescuentoPct = dd.DescuentoPorc != null ? dd.DescuentoPorc > 0 : false;
            item.RecargoMnt = dd.RecargoMonto ?? 0;
            item.IsValidRecargoMnt = dd.RecargoMonto != null ? dd.RecargoMonto > 0 : false;
            item.RecargoPct = dd.RecargoPorc ?? 0;
            item.IsValidRecargoPct = dd.RecargoPorc != null ? dd.RecargoPorc > 0 : false;
            item.DscItem = string.IsNullOrEmpty(dd.Descripcion) ? string.Empty : dd.Descripcion;
            // An empty or null description leaves DscItem invalid unless mandatory legends fill it
            // below.
            item.IsValidDscItem = string.IsNullOrEmpty(dd.Descripcion) ? false : true;

            // leyendas obligatorias
            if (dd.LeyendasObligatoriasProducto != null && dd.LeyendasObligatoriasProducto.Count > 0)
            {
                string aux = "";
                for (int i = 0; i < dd.LeyendasObligatoriasProducto.Count; i++)
                {
                    LeyendaObligatoria l = dd.LeyendasObligatoriasProducto[i];
                    if (i != 0)
                    {
                        // Legends are joined one per line, each in brackets. For example, texts
                        // "A" and "B" give "[A]" newline "[B]".
                        aux = aux + Environment.NewLine;
                    }
                    aux = aux + "[" + l.Texto + "]";
                }

                if (item.IsValidDscItem)
                {
                    // The 1000-character limit is checked against the joined legends plus the
                    // existing description. The check happens before the legends are placed ahead
                    // of the description.
                    if ((aux + item.DscItem).Length > 1000)
                        throw new ApplicationException("Largo de leyendas mayor al maximo permitido del item: " + item.NomItem);
                    //leyendasobligatorias/key 0 => leyendas
                    item.DscItem = aux + Environment.NewLine + item.DscItem;
                }
                else
                {
                    if (aux.Length > 1000)
                        throw new ApplicationException("Largo de leyendas mayor al maximo permitido del item: " + item.NomItem);
                    item.DscItem = aux;
                }
            }

            // The main code is added only when present. The additional codes follow it, so the
            // main code stays first in CodItem.
            if (!string.IsNullOrEmpty(dd.Codigo))
            {
                item.CodItem.Add(new CodItemB { Cod = dd.Codigo, TpoCod = dd.TipoCodigo });
            }

            //Agregar la lineas de codigos adicionales por detalle si es que existen
            if (dd.LineasCodigoAdicionalDetalle != null)
            {
                foreach (var cad in dd.LineasCodigoAdicionalDetalle)
                {
                    item.CodItem.Add(new CodItemB { Cod = cad.Codigo, TpoCod = cad.TipoCodigo });
                }
            }
            // This reads the session of the current HTTP request, so GetItemDetalle needs a live
            // request with session state. A stored value that is not a bool throws at the cast.
            var accionItemNCM = HttpContext.Current.Session["PermisosNCMTrasladoSinValorComercial"]; 
            // NCM is emitted only when the item has one and the session permission is true.
            // Otherwise the NCM field stays invalid and is left out.
            if (!string.IsNullOrEmpty(dd.NCM) && accionItemNCM != null && (bool)accionItemNCM)
            {
                item.NCM = dd.NCM;
                item.IsValidNCM = true;
            }

            return item;
        }

        /// <summary>
        /// Creación de CFE
        /// </summary>
        /// <param name="cfb"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        static CFE crearComprobanteFE(CfeBaseLocal cfb, Comprobante c)
        {
            Empresa e = Empresa.Get(cfb.idEmpresa);
            Sucursal s = Sucursal.Get(c.Sucursal);

            // This writes the branch's commerce code back into the incoming Comprobante, so the
            // caller sees it changed.
            c.CodigoComercio = s.CodigoComercio;

            CFE TCFE = new CFE { EFact_Exp = new EFact_Exp() };

            #region EFact_Exp
            #region Encabezado 
            #region IdDoc
            //Identificación  del Documento (IdDoc)
            IdDoc_Fact_Exp idDoc = TCFE.EFact_Exp.Encabezado.IdDoc;

            // The numeric CFE type is parsed through its string form and must name a valid export
            // type.
            idDoc.TipoCFE = GetTipoIdDoc_FactExpTipoCFE(c.tipoCfe);

            //NUMERO Y SERIE DE CFE
            if (!string.IsNullOrEmpty(c.Serie))
            {
                idDoc.Serie = c.Serie.ToUpper();
                idDoc.Nro = (BigInteger)c.Numero;
            }

            // This must run before the legend block, which checks IsValidInfoAdicionalDoc to
            // decide whether to prepend or replace.
            if (cfb.InfoAdicionalDoc != null)
                idDoc.InfoAdicionalDoc = cfb.InfoAdicionalDoc;

            // leyendas obligatorias

            if (c.LeyendasObligatoriasCfe != null && c.LeyendasObligatoriasCfe.Count > 0)
            {
                string aux = "";
                for (int i = 0; i < c.LeyendasObligatoriasCfe.Count; i++)
                {
                    LeyendaObligatoria l = c.LeyendasObligatoriasCfe[i];
                    if (i != 0)
                    {
                        aux = aux + Environment.NewLine;
                    }
                    aux = aux + "[" + l.Texto + "]";
                }

                if (idDoc.IsValidInfoAdicionalDoc)
                {
                    // Document-level legends share InfoAdicionalDoc with cfb.InfoAdicionalDoc and
                    // are limited to 150 characters together. Exceeding that throws instead of
                    // truncating.
                    if ((aux + idDoc.InfoAdicionalDoc).Length > 150)
                        throw new ApplicationException("Comprobante Electronico - Largo de leyendas obligatorias del comprobante mayor al maximo permitido");
                    //leyendasobligatorias/key 0 => leyendas
                    idDoc.InfoAdicionalDoc = aux + Environment.NewLine + idDoc.InfoAdicionalDoc;
                }
                else
                {
                    if (aux.Length > 150)
                        throw new ApplicationException("Comprobante Electronico - Largo de leyendas obligatorias del comprobante mayor al maximo permitido");
                    idDoc.InfoAdicionalDoc = aux;
                }
            }

            // The emission date comes from the base record. The due date and period dates below
            // are expected not to be earlier than this date.
            idDoc.FchEmis.SetDate(cfb.FechaComprobante);

            //Campo Forma de pago exportación es opcional, Valores posibles: 1: Contado ,2: Crédito ,3: Sin definir 
            idDoc.FmaPago = (IdDoc_Fact_Exp_FmaPago)(cfb.formaPago - 1);

            //Tipo de Monto de la suma de las Lineas de Detalle (MntBruto) es opcional, 0: CFE emitido con IVA incluido , 2: CFE emitido como exportación y asimilados
            if (cfb.detalleConIVA == 1)
                idDoc.MntBruto = IdDoc_Fact_Exp_MntBruto.n1;

            // This runs after the IVA-included check, so a literal E document always ends with
            // Item2, even when detalleConIVA is 1.
            if (c.EsLiteralE)
                idDoc.MntBruto = IdDoc_Fact_Exp_MntBruto.n2;

            if (cfb.fechaVencimiento != null)
            {
                //Fecha de Vencimiento es opcional, debe ser mayor o igual a la Fecha de emisión
                idDoc.FchVenc = new XmlDateTime(cfb.fechaVencimiento.Value);
            }

            if (cfb.PeriodoDesde != null)
            {
                //Período de Facturación Desde es opcional, debe ser mayor o igual a la Fecha de emisión
                idDoc.PeriodoDesde = new XmlDateTime(cfb.PeriodoDesde.Value);
            }

            if (cfb.PeriodoHasta != null)
            {
                //Período de Facturación Hasta es opcional, debe ser mayor o igual a la Fecha de emisión
                idDoc.PeriodoHasta = new XmlDateTime(cfb.PeriodoHasta.Value);
            }

            //Clausula de Venta, Debe ser uno de los siguientes valores:

            //1 : EXW-EN FABRICA
            //2 : FCA-LIBRE TRANSPORTISTA
            //3 : CPT-TRANSPORTE PAGADO A
            //4 : CIP-TRANSPORTE Y SEGURO PAGADO A
            //5 : DAP-ENTREGADA EN LUGAR
            //6 : DPU – ENTREGADA EN LUGAR DESCARGADA
            //7 : DDP-ENTREGADA CON IMPUESTOS PAGADOS
            //8 : FAS-FRANCO AL COSTADO DEL BUQUE
            //9 : FOB-FRANCO A BORDO
            //10 : CFR-COSTO Y FLETE
            //11 : CSIF-COSTO, SEGURO Y FLETE
            //12 : CFI-COSTO YFLETE INCLUIDO
            //13 : SEC-SIN EXPECIFICAR
            idDoc.ClauVenta = c.ClausulaDeVenta;


            //Modalidad de Venta, Debe ser uno de los siguientes valores:

            //1 : ORDEN DE COMPRA ABIERTA-CVE
            //2 : ORDEN DE COMPRA ABIERTA-SIN CVE
            //3 : CONTRATO DE COMPRA ABIERTO
            //4 : BASE CVE NUMERO DE CARTA DE CUPO DE CVE
            //5 : BASE CVE  NUMERO O REFERENCIA DEL CONTRATO DE COMPRA O DEL PEDIDO.
            //6 : BASE CLEARING NUMERO O REFERENCIA DEL CONTRATO O ACUERDO DE CLEARING.
            //7 : SEC SIN ESPECIFICAR
            //8 : COMERCIO ELECTRONICO: VENTAS REALIZADAS TOTAL O PARCIALMENTE POR INTERNET
            idDoc.ModVenta = ModVentaTypeFromString( c.ModalidadDeVenta.ToString());


            //Vía de Transporte, Debe ser uno de los siguientes valores:

            //1 : MARITIMA / FLUVIAL
            //2 : TERRESTRE
            //3 : AÉREA
            //4 : CORREO
            //5 : ARRASTRE
            //6 : POR ENLACES PROPIOS

            idDoc.ViaTransp = ViaTranspTypeFromString(c.ViaDeTransporte.ToString());

            //Secreto Profesional, este flag indica la presencia o no de secreto profesional.
            if (c.TieneSecretoProfesional)
            {
                // Item0 is written only when the flag is set. Otherwise the field keeps its
                // default.
                idDoc.SecProf = SecProfType.n1;
            }

            if (c.NoTieneIvaAlDia)
            {
                // Item0 is set only when the document lacks IVA up to date.
                idDoc.IVAalDia = IndIVAalDiaType.n1;
            }

            //Cuenta de Terceros
            if (c.TieneCuentaTerceros)
                idDoc.IndPagCta3ros = IndPagCta3rosType.n1;
            #endregion
            #region Emisor 

            Emisor emisor = TCFE.EFact_Exp.Encabezado.Emisor;

            if (c.NombreSucursalEnXml)
            {
                // The branch name is cut to its first 20 characters. For example, a 25-character
                // name keeps only characters 1 to 20.
                emisor.EmiSucursal = s.Name.Length > 20 ? s.Name.Substring(0, 20) : s.Name;
            }
            emisor.RUCEmisor = e.Rut;
            emisor.RznSoc = e.RazonSocial;
            // The explicit BigInteger cast requires the branch DGI house code to be present.
            emisor.CdgDGISucur = (BigInteger)s.CodigoCasaDgi;
            // An empty or null branch address falls back to the company's fiscal address.
            emisor.DomFiscal = !string.IsNullOrEmpty(s.Direccion) ? s.Direccion : e.DomicilioFiscal;
            emisor.IsValidCorreoEmisor = false;

            #region Telefonos
            // Branch phones take precedence over company phones. A second phone is added only when
            // the first one exists, and company phones are used only when the branch has no first
            // phone.
            if (s.Telefono1 != null)
            {
                emisor.Telefono.Add(s.Telefono1);
                if (s.Telefono2 != null)
                {
                    emisor.Telefono.Add(s.Telefono2);
                }
            }
            else
            {
                if (e.Telefono1 != null)
                {
                    emisor.Telefono.Add(e.Telefono1);
                    if (e.Telefono2 != null)
                    {
                        emisor.Telefono.Add(e.Telefono2);
                    }

                }
            }
            #endregion
            // The branch email wins over the company email. If both are null, CorreoEmisor stays
            // invalid, as set above.
            if (s.Email != null)
            {
                emisor.CorreoEmisor = s.Email;
            }
            else
            if (e.Email != null)
            {
                emisor.CorreoEmisor = e.Email;
            }

            emisor.Ciudad = s.Ciudad ?? "neg";
            emisor.Departamento = s.Departamento ?? "neg";

            // leyendas obligatorias 

            if (c.LeyendasObligatoriasEmisor != null && c.LeyendasObligatoriasEmisor.Count > 0)
            {
                string aux = "";
                for (int i = 0; i < c.LeyendasObligatoriasEmisor.Count; i++)
                {
                    LeyendaObligatoria l = c.LeyendasObligatoriasEmisor[i];
                    if (i != 0)
                    {
                        aux = aux + Environment.NewLine;
                    }
                    aux = aux + "[" + l.Texto + "]";
                }

                // Issuer legends are capped at 150 characters and replace InfoAdicionalEmisor
                // entirely. Nothing is prepended here, unlike the document and customer legends.
                if (aux.Length > 150)
                    throw new ApplicationException("Comprobante Electronico - Largo de leyendas obligatorias de emisor mayor al maximo permitido");


                emisor.InfoAdicionalEmisor = aux;
            }


            #endregion
            #region Receptor 
            TCFE.EFact_Exp.Encabezado.Receptor = new Receptor_Fact_Exp();
            Receptor_Fact_Exp receptor = TCFE.EFact_Exp.Encabezado.Receptor;

            // A null or zero document type leaves TipoDocRecep unset. Any other value must parse
            // as a DocType.
            if (cfb.TipoDocRecep != null && cfb.TipoDocRecep != 0)
                receptor.TipoDocRecep = DocTypeFromString(((int)cfb.TipoDocRecep).ToString());

            if (c.CodigoPais != null)
            {
                // The receiver's country code is parsed from the country's Code string, and it
                // must match a CodPaisType value.
                receptor.CodPaisRecep = CodPaisTypeFromString(c.CodigoPais.Code);
            }
            if (c.DocumentoReceptor != null)
            {
                // Document types up to 3 go in DocRecep and every other type goes in DocRecepExt.
                // A null TipoDocRecep makes the lifted comparison false, so the document then
                // lands in DocRecepExt.
                if (cfb.TipoDocRecep <= 3)
                {
                    receptor.Receptor_Fact_Exp_Choice = new Receptor_Fact_Exp_Choice
                    {
                        DocRecep = c.DocumentoReceptor
                    };
                }
                else
                {
                    receptor.Receptor_Fact_Exp_Choice = new Receptor_Fact_Exp_Choice
                    {
                        DocRecepExt = c.DocumentoReceptor
                    };
                }
            }

            if (cfb.RznSocRecep != null)
                receptor.RznSocRecep = cfb.RznSocRecep;

            if (cfb.DirRecep != null)
                receptor.DirRecep = cfb.DirRecep;

            if (!string.IsNullOrEmpty(cfb.DeptoRecep))
                receptor.DeptoRecep = cfb.DeptoRecep;

            if (cfb.DirRecep != null)
                receptor.DirRecep = cfb.DirRecep;

            if (cfb.CiudadRecep != null)
                receptor.CiudadRecep = cfb.CiudadRecep;


            if (c.PaisReceptor != null)
                receptor.PaisRecep = c.PaisReceptor;


            //Compra ID es opcional, 0-70  car. Indica el número de la orden de compra del adquirente 

            if (!String.IsNullOrEmpty(cfb.CompraID))
                receptor.CompraID = cfb.CompraID;

            //Información adicional del receptor es opcional
            if (!string.IsNullOrEmpty(cfb.InfoAdicional))
                receptor.InfoAdicional = cfb.InfoAdicional;

            // leyendas obligatorias

            if (c.LeyendasObligatoriasCliente != null && c.LeyendasObligatoriasCliente.Count > 0)
            {
                // This must run after InfoAdicional is assigned from cfb, because that assignment
                // decides whether the field is valid.
                string aux = "";
                for (int i = 0; i < c.LeyendasObligatoriasCliente.Count; i++)
                {
                    LeyendaObligatoria l = c.LeyendasObligatoriasCliente[i];
                    if (i != 0)
                    {
                        aux = aux + Environment.NewLine;
                    }
                    aux = aux + "[" + l.Texto + "]";
                }

                // Customer legends are placed ahead of InfoAdicional when that field is already
                // set, with a combined limit of 150 characters. Otherwise they become the whole
                // field.
                if (receptor.IsValidInfoAdicional)
                {
                    if ((aux + receptor.InfoAdicional).Length > 150)
                        throw new ApplicationException("Comprobante Electronico - Largo de leyendas obligatorias de cliente mayor al maximo permitido");
                    //leyendasobligatorias/key 0 => leyendas
                    receptor.InfoAdicional = aux + Environment.NewLine + receptor.InfoAdicional;
                }
                else
                {
                    if (aux.Length > 150)
                        throw new ApplicationException("Comprobante Electronico - Largo de leyendas obligatorias de cliente mayor al maximo permitido");
                    receptor.InfoAdicional = aux;
                }
            }


            if (!String.IsNullOrEmpty(cfb.LugarDestinoEntrega))
                receptor.LugarDestEnt = cfb.LugarDestinoEntrega;

            // The postal code is written only when present.
            if (cfb.CP != null)
                receptor.CP = (BigInteger?)cfb.CP;

            #endregion
            #region Totales 
            // Crea el objeto que contiene la información de los Totales
            // de los importes del CFE
            Totales_Fact_Exp totales = TCFE.EFact_Exp.Encabezado.Totales;

            //Tipo Moneda Transacción. Código de 3 caracteres para la moneda en la que se genera la transacción.
            totales.TpoMoneda = (TipMonType)cfb.moneda;
            // The line count comes from cfb, not from the number of detail items built below.
            totales.CantLinDet = (BigInteger)cfb.cantLineas;

            totales.MntTotal = cfb.MontoTotal;
            totales.MntPagar = cfb.TotalMontoPagar;

            // Transactions in UYU carry no exchange rate. Any other currency gets TpoCambio only
            // when a non-zero rate is supplied.
            switch (totales.TpoMoneda)
            {
                case TipMonType.UYU:
                    break;
                default:
                    if ((cfb.TipoCambio != null) && (cfb.TipoCambio != 0))
                        totales.TpoCambio = (decimal)cfb.TipoCambio;
                    break;
            }

            totales.MntExpoyAsim = (decimal)cfb.MontoExportacionYAsimilados;

            // The assignment inside the condition sets IsValidMontoNF as well as testing it. A
            // zero non-billable amount marks the field as absent, and any other value is written.
            if (totales.IsValidMontoNF = (cfb.MontoNoFacturable != null && cfb.MontoNoFacturable != 0))
                totales.MontoNF = (decimal)cfb.MontoNoFacturable;

            #endregion
            #region ItemDetalle
            //Detalle de los bienes y/o servicios

            var itemDetalle = TCFE.EFact_Exp.Detalle.Item;
            // Detail, informative subtotal and payment lines are each numbered from 1. That is why
            // linea is reset before every section.
            int linea = 1;
            Dictionary<string, decimal> montosimpuesto = new Dictionary<string, decimal>();
            foreach (var dato in cfb.ListaDetalle)
            {
                Item_Det_Fact_Exp itemFac = GetItemDetalle(c, linea, dato);
                TCFE.EFact_Exp.Detalle.Item.Add(itemFac);
                linea++;
            }
            #endregion
            //AGREGO SUBTOTALES INFORMATIVOS 
            linea = 1;
            // SubTotInfo is created only when there are lines, so an empty or null list leaves the
            // section out.
            if (c.lineasSubtotalesInformativos != null && c.lineasSubtotalesInformativos.Count != 0)
            {
                TCFE.EFact_Exp.SubTotInfo = new SubTotInfo();

                foreach (var linSub in c.lineasSubtotalesInformativos)
                {
                    STI_Item sti = GetItemSubTotInf(linea, linSub);
                    TCFE.EFact_Exp.SubTotInfo.STI_Item.Add(sti);
                    linea++;
                } //Fin foreach
            } //Fin c.lineasSubtotalesInformativos != null 
            #region Medios de Pago
            //MediosPago
            linea = 1;
            // MediosPago is created only when there are payment lines. A null or empty list omits
            // the section.
            if (c.lineasMedioPago != null && c.lineasMedioPago.Count != 0)
            {
                TCFE.EFact_Exp.MediosPago = new MediosPago();

                foreach (var linMed in c.lineasMedioPago)
                {

                    MedioPago sti = GetItemMedioPago(linea, linMed);
                    TCFE.EFact_Exp.MediosPago.MedioPago.Add(sti);
                    linea++;
                } //Fin foreach
            } //Fin c.lineasMedioPago != null 
            #endregion

            // DscRcgGlobal is created only for a non-empty list. The loop below adds to it, so it
            // depends on this check having run. DescuentosRecargos must not be null, because Count
            // is read directly.
            if (cfb.DescuentosRecargos.Count > 0)
            {
                TCFE.EFact_Exp.DscRcgGlobal = new DscRcgGlobal();
            }

            foreach (var dr in (cfb.DescuentosRecargos))
            {
                // Each global discount or surcharge is converted in list order.
                TCFE.EFact_Exp.DscRcgGlobal.DRG_Item.Add(ObtenerDescuentoRecargoGlobal(dr));
            }


            // MntPagar is assigned again from the same source after all sections are built.
            totales.MntPagar = cfb.TotalMontoPagar;
            TCFE.EFact_Exp.Referencia = FactoryBase.agregarReferencias(c, false, false);



            #endregion
            #endregion

            return TCFE;
        }

    }
}
