using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Xml.Types
{
    /// <summary>
    /// Rechazo del e-TCK.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RechazoCFE_DGIType
    {

        private RechazoCFE_DGITypeMotivo motivoField;

        private RechazoCFE_DGITypeGlosa glosaField;

        private string detalleField;

        public RechazoCFE_DGIType()
        {
        }

        public RechazoCFE_DGITypeMotivo Motivo
        {
            get
            {
                return this.motivoField;
            }
            set
            {
                this.motivoField = value;
            }
        }

        public RechazoCFE_DGITypeGlosa Glosa
        {
            get
            {
                return this.glosaField;
            }
            set
            {
                this.glosaField = value;
            }
        }

        public string Detalle
        {
            get
            {
                return this.detalleField;
            }
            set
            {
                this.detalleField = value;
            }
        }

    }

    /// <summary>
    /// Rechazo de un sobre Completo.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RechazoSobreType
    {

        private RechazoSobreTypeMotivo motivoField;

        private RechazoSobreTypeGlosa glosaField;

        private string detalleField;

        public RechazoSobreType()
        {
        }

        public RechazoSobreTypeMotivo Motivo
        {
            get
            {
                return this.motivoField;
            }
            set
            {
                this.motivoField = value;
            }
        }

        public RechazoSobreTypeGlosa Glosa
        {
            get
            {
                return this.glosaField;
            }
            set
            {
                this.glosaField = value;
            }
        }

        public string Detalle
        {
            get
            {
                return this.detalleField;
            }
            set
            {
                this.detalleField = value;
            }
        }

    }

    /// <summary>
    /// Rechazo del Resguardo.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RechazoRepType
    {

        private RechazoRepTypeMotivo motivoField;

        private RechazoRepTypeGlosa glosaField;

        private string detalleField;

        public RechazoRepType()
        {
        }

        public RechazoRepTypeMotivo Motivo
        {
            get
            {
                return this.motivoField;
            }
            set
            {
                this.motivoField = value;
            }
        }

        public RechazoRepTypeGlosa Glosa
        {
            get
            {
                return this.glosaField;
            }
            set
            {
                this.glosaField = value;
            }
        }

        public string Detalle
        {
            get
            {
                return this.detalleField;
            }
            set
            {
                this.detalleField = value;
            }
        }

    }

    /// <summary>
    /// Estructura para encriptar parametros de Compl Fiscal Nota Transporte.
    /// Requerido para Remitos de Exportacion.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Compl_Fiscal_DataType
    {

        private string rUCEmisorField;

        private DocTypemasNIE tipoDocMdteField;

        private CodPaisType paisField;

        private string docMdteField;

        private string nombreMdteField;

        public Compl_Fiscal_DataType()
        {
        }

        /// <summary>
        /// RUC del Emisor del documento.
        /// </summary>
        public string RUCEmisor
        {
            get
            {
                return this.rUCEmisorField;
            }
            set
            {
                this.rUCEmisorField = value;
            }
        }

        /// <summary>
        /// Tipo de documento del Transportista CI-RUT-OTRO.
        /// </summary>
        public DocTypemasNIE TipoDocMdte
        {
            get
            {
                return this.tipoDocMdteField;
            }
            set
            {
                this.tipoDocMdteField = value;
            }
        }

        /// <summary>
        /// País Emisor.
        /// </summary>
        public CodPaisType Pais
        {
            get
            {
                return this.paisField;
            }
            set
            {
                this.paisField = value;
            }
        }

        /// <summary>
        /// Documento del Transportista.
        /// </summary>
        public string DocMdte
        {
            get
            {
                return this.docMdteField;
            }
            set
            {
                this.docMdteField = value;
            }
        }

        /// <summary>
        /// Nombre del Transportista.
        /// </summary>
        public string NombreMdte
        {
            get
            {
                return this.nombreMdteField;
            }
            set
            {
                this.nombreMdteField = value;
            }
        }
    }


    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Compl_FiscalType
    {

        private object itemField;

        public Compl_FiscalType()
        {
        }

        [System.Xml.Serialization.XmlElementAttribute("Compl_Fiscal_Data", typeof(Compl_Fiscal_DataType))]
        [System.Xml.Serialization.XmlElementAttribute("EncryptedData", typeof(object), Namespace = "http://www.w3.org/2001/04/xmlenc#")]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

    }


    /// <summary>
    /// Estructura de la informacion de Cae.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    public class CAEDataType
    {

        private string cAE_IDField;

        private string dNroField;

        private string hNroField;

        private System.DateTime fecVencField;

        private CAEDataTypeCAEEspecial cAEEspecialField;

        private bool cAEEspecialFieldSpecified;

        private string causalCAEEspField;

        public CAEDataType()
        {
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string CAE_ID
        {
            get
            {
                return this.cAE_IDField;
            }
            set
            {
                this.cAE_IDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string DNro
        {
            get
            {
                return this.dNroField;
            }
            set
            {
                this.dNroField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string HNro
        {
            get
            {
                return this.hNroField;
            }
            set
            {
                this.hNroField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date")]
        public System.DateTime FecVenc
        {
            get
            {
                return this.fecVencField;
            }
            set
            {
                this.fecVencField = value;
            }
        }

        public CAEDataTypeCAEEspecial CAEEspecial
        {
            get
            {
                return this.cAEEspecialField;
            }
            set
            {
                this.cAEEspecialField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CAEEspecialSpecified
        {
            get
            {
                return this.cAEEspecialFieldSpecified;
            }
            set
            {
                this.cAEEspecialFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string CausalCAEEsp
        {
            get
            {
                return this.causalCAEEspField;
            }
            set
            {
                this.causalCAEEspField = value;
            }
        }


    }

    /// <summary>
    /// Estructura generica de una linea de detalle.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Item_Det_Fact
    {

        private string nroLinDetField;

        private Item_Det_FactCodItem[] codItemField;

        private Item_Det_FactIndFact indFactField;

        private Item_Det_FactIndAgenteResp indAgenteRespField;

        private bool indAgenteRespFieldSpecified;

        private string nomItemField;

        private string dscItemField;

        private decimal cantidadField;

        private string uniMedField;

        private decimal precioUnitarioField;

        private decimal descuentoPctField;

        private bool descuentoPctFieldSpecified;

        private decimal descuentoMontoField;

        private bool descuentoMontoFieldSpecified;

        private Item_Det_FactSubDescuento[] subDescuentoField;

        private decimal recargoPctField;

        private bool recargoPctFieldSpecified;

        private decimal recargoMntField;

        private bool recargoMntFieldSpecified;

        private Item_Det_FactSubRecargo[] subRecargoField;

        private RetPerc[] retencPercepField;

        private decimal montoItemField;

        public Item_Det_Fact()
        {
        }

        /// <summary>
        /// Numero de Linea de Detalle.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string NroLinDet
        {
            get
            {
                return this.nroLinDetField;
            }
            set
            {
                this.nroLinDetField = value;
            }
        }

        /// <summary>
        /// Codigos del Items de la linea.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CodItem")]
        public Item_Det_FactCodItem[] CodItem
        {
            get
            {
                return this.codItemField;
            }
            set
            {
                this.codItemField = value;
            }
        }

        /// <summary>
        /// Facturacion del Item.
        /// </summary>
        public Item_Det_FactIndFact IndFact
        {
            get
            {
                return this.indFactField;
            }
            set
            {
                this.indFactField = value;
            }
        }

        /// <summary>
        /// 1 a 5 - Indicador Agente del Item.
        /// </summary>
        public Item_Det_FactIndAgenteResp IndAgenteResp
        {
            get
            {
                return this.indAgenteRespField;
            }
            set
            {
                this.indAgenteRespField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndAgenteRespSpecified
        {
            get
            {
                return this.indAgenteRespFieldSpecified;
            }
            set
            {
                this.indAgenteRespFieldSpecified = value;
            }
        }

        /// <summary>
        /// Nombre del Item.
        /// </summary>
        public string NomItem
        {
            get
            {
                return this.nomItemField;
            }
            set
            {
                this.nomItemField = value;
            }
        }

        /// <summary>
        /// Descripcion del Item.
        /// </summary>
        public string DscItem
        {
            get
            {
                return this.dscItemField;
            }
            set
            {
                this.dscItemField = value;
            }
        }

        /// <summary>
        /// Cantidad del item.
        /// </summary>
        public decimal Cantidad
        {
            get
            {
                return this.cantidadField;
            }
            set
            {
                this.cantidadField = value;
            }
        }

        /// <summary>
        /// Unidad de Medida del Item.
        /// </summary>
        public string UniMed
        {
            get
            {
                return this.uniMedField;
            }
            set
            {
                this.uniMedField = value;
            }
        }

        /// <summary>
        /// Precio Unitaro del Item 10/3/2 para e-factura,
        /// 10/6/2 para otros CFEs.
        /// </summary>
        public decimal PrecioUnitario
        {
            get
            {
                return this.precioUnitarioField;
            }
            set
            {
                this.precioUnitarioField = value;
            }
        }

        /// <summary>
        /// Porcentaje de Descuento en formato %,hasta 2 decimales.
        /// </summary>
        public decimal DescuentoPct
        {
            get
            {
                return this.descuentoPctField;
            }
            set
            {
                this.descuentoPctField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoPctSpecified
        {
            get
            {
                return this.descuentoPctFieldSpecified;
            }
            set
            {
                this.descuentoPctFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto del Descuento otorgado.
        /// </summary>
        public decimal DescuentoMonto
        {
            get
            {
                return this.descuentoMontoField;
            }
            set
            {
                this.descuentoMontoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoMontoSpecified
        {
            get
            {
                return this.descuentoMontoFieldSpecified;
            }
            set
            {
                this.descuentoMontoFieldSpecified = value;
            }
        }

        /// <summary>
        /// Sub-descuentos correspondientes a esta linea de detalle.
        /// Tabla 24.1.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SubDescuento")]
        public Item_Det_FactSubDescuento[] SubDescuento
        {
            get
            {
                return this.subDescuentoField;
            }
            set
            {
                this.subDescuentoField = value;
            }
        }

        /// <summary>
        /// Porcentaje de Recargo en formato %,hasta 2 decimales.
        /// </summary>
        public decimal RecargoPct
        {
            get
            {
                return this.recargoPctField;
            }
            set
            {
                this.recargoPctField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecargoPctSpecified
        {
            get
            {
                return this.recargoPctFieldSpecified;
            }
            set
            {
                this.recargoPctFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto del Recargo otorgado.
        /// </summary>
        public decimal RecargoMnt
        {
            get
            {
                return this.recargoMntField;
            }
            set
            {
                this.recargoMntField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecargoMntSpecified
        {
            get
            {
                return this.recargoMntFieldSpecified;
            }
            set
            {
                this.recargoMntFieldSpecified = value;
            }
        }

        /// <summary>
        /// Sub-recargos correspondientes a esta linea de detalle.
        /// Tabla 24.16.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SubRecargo")]
        public Item_Det_FactSubRecargo[] SubRecargo
        {
            get
            {
                return this.subRecargoField;
            }
            set
            {
                this.subRecargoField = value;
            }
        }

        /// <summary>
        /// Retenciones y Percepciones Correspondientes al Item.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("RetencPercep")]
        public RetPerc[] RetencPercep
        {
            get
            {
                return this.retencPercepField;
            }
            set
            {
                this.retencPercepField = value;
            }
        }

        /// <summary>
        /// Monto Final del Item.
        /// </summary>
        public decimal MontoItem
        {
            get
            {
                return this.montoItemField;
            }
            set
            {
                this.montoItemField = value;
            }
        }
    }

    /// <summary>
    /// Codigos del Items de la linea.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy", AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Item_Det_FactCodItem
    {

        private string tpoCodField;

        private string codField;

        public Item_Det_FactCodItem()
        {
        }

        /// <summary>
        /// Informar POS.
        /// Tabla de Valores:
        /// INT1- PLU Codigo Interno
        /// EAN- EAN13
        /// PROD - Codigo de producto
        /// VEND - Codigo del Vendedor
        /// GG1- Codigo Generico Global - GTIN UPC - 1. GTIN8
        /// GG2- Codigo Generico Global -GTIN UCC -2. GTIN9
        /// GG3- Codigo Generico Global -GTIN UCC -3. GTIN10
        /// GG4- Codigo Generico Global -GTIN Uniforme -4 GTIN-12 (12 or 13 dígitos incluye digito de control)
        /// GG5- Codigo Generico Global -GTIN ITF - GTIN-14 (14 dígitos)
        /// GS1- Codigo de producto establecido por el emisor (8 dígitos)
        /// INT2- Codigo interno secundario.
        /// </summary>
        public string TpoCod
        {
            get
            {
                return this.tpoCodField;
            }
            set
            {
                this.tpoCodField = value;
            }
        }

        /// <summary>
        /// Código u Identificador del Producto- Servicio.
        /// </summary>
        public string Cod
        {
            get
            {
                return this.codField;
            }
            set
            {
                this.codField = value;
            }
        }
    }

    /// <summary>
    /// Sub-descuentos correspondientes a esta linea de detalle.
    /// Tabla 24.1.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy", AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Item_Det_FactSubDescuento
    {

        private Item_Det_FactSubDescuentoDescTipo descTipoField;

        private decimal descValField;

        public Item_Det_FactSubDescuento()
        {
        }

        /// <summary>
        /// Tipo de Descuento. Tabla 24.2
        /// Tener en Cuenta.
        /// El Monto del SubDescuento de cada linea de detalle
        /// se calcula como el valor del Campo Descuento Monto
        /// (en caso de que corresponda) por el porcentaje del
        /// SubDescuento. De cualquier forma, el monto del SubDescuento
        /// no puede ser mayor al Campo Descuento Monto del mismo item.
        /// </summary>
        public Item_Det_FactSubDescuentoDescTipo DescTipo
        {
            get
            {
                return this.descTipoField;
            }
            set
            {
                this.descTipoField = value;
            }
        }

        /// <summary>
        /// Valor del SubDescuento.
        /// Si el valor es Porcentaje, la representacion es en
        /// formato %, con hasta dos digitos. Por Ejemplo, si es
        /// un descuento del 10%, colocar 10.
        /// </summary>
        public decimal DescVal
        {
            get
            {
                return this.descValField;
            }
            set
            {
                this.descValField = value;
            }
        }
    }




    /// <summary>
    /// Sub-recargos correspondientes a esta linea de detalle.
    /// Tabla 24.16.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy", AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Item_Det_FactSubRecargo
    {

        private Item_Det_FactSubRecargoRecargoTipo recargoTipoField;

        private decimal recargoValField;

        public Item_Det_FactSubRecargo()
        {
        }


        public Item_Det_FactSubRecargoRecargoTipo RecargoTipo
        {
            get
            {
                return this.recargoTipoField;
            }
            set
            {
                this.recargoTipoField = value;
            }
        }

        /// <summary>
        /// Tabla 24.16.1
        /// Valor del SubRecargo.
        /// Si el valor es Porcentaje, la representacion es en
        /// formato %, con hasta dos digitos. Por Ejemplo,
        /// si es un subrecargo del 10%, colocar 10.
        /// </summary>
        public decimal RecargoVal
        {
            get
            {
                return this.recargoValField;
            }
            set
            {
                this.recargoValField = value;
            }
        }
    }

    /// <summary>
    /// Totales correspondientes a la Factura.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Totales
    {

        private TipMonType tpoMonedaField;

        private decimal tpoCambioField;

        private bool tpoCambioFieldSpecified;

        private decimal mntNoGrvField;

        private bool mntNoGrvFieldSpecified;

        private decimal mntExpoyAsimField;

        private bool mntExpoyAsimFieldSpecified;

        private decimal mntImpuestoPercField;

        private bool mntImpuestoPercFieldSpecified;

        private decimal mntIVaenSuspField;

        private bool mntIVaenSuspFieldSpecified;

        private decimal mntNetoIvaTasaMinField;

        private bool mntNetoIvaTasaMinFieldSpecified;

        private decimal mntNetoIVATasaBasicaField;

        private bool mntNetoIVATasaBasicaFieldSpecified;

        private decimal mntNetoIVAOtraField;

        private bool mntNetoIVAOtraFieldSpecified;

        private decimal iVATasaMinField;

        private bool iVATasaMinFieldSpecified;

        private decimal iVATasaBasicaField;

        private bool iVATasaBasicaFieldSpecified;

        private decimal mntIVATasaMinField;

        private bool mntIVATasaMinFieldSpecified;

        private decimal mntIVATasaBasicaField;

        private bool mntIVATasaBasicaFieldSpecified;

        private decimal mntIVAOtraField;

        private bool mntIVAOtraFieldSpecified;

        private decimal mntTotalField;

        private decimal mntTotRetenidoField;

        private bool mntTotRetenidoFieldSpecified;

        private decimal mntTotCredFiscField;

        private bool mntTotCredFiscFieldSpecified;

        private string cantLinDetField;

        private TotalesRetencPercep[] retencPercepField;

        private decimal montoNFField;

        private bool montoNFFieldSpecified;

        private decimal mntPagarField;

        public Totales()
        {
        }

        /// <summary>
        /// Tipo de Moneda.
        /// Tabla 24.28.
        /// </summary>
        public TipMonType TpoMoneda
        {
            get
            {
                return this.tpoMonedaField;
            }
            set
            {
                this.tpoMonedaField = value;
            }
        }

        /// <summary>
        /// Cotización vigente del Dolar USA al momento de la factura.
        /// Representado con hasta 3 enteros y tres decimales (3.3)
        /// </summary>
        public decimal TpoCambio
        {
            get
            {
                return this.tpoCambioField;
            }
            set
            {
                this.tpoCambioField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoCambioSpecified
        {
            get
            {
                return this.tpoCambioFieldSpecified;
            }
            set
            {
                this.tpoCambioFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto total no Gravado de la operacion.
        /// </summary>
        public decimal MntNoGrv
        {
            get
            {
                return this.mntNoGrvField;
            }
            set
            {
                this.mntNoGrvField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNoGrvSpecified
        {
            get
            {
                return this.mntNoGrvFieldSpecified;
            }
            set
            {
                this.mntNoGrvFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto total de Exportaciones y asimiladas de la operacion.
        /// </summary>
        public decimal MntExpoyAsim
        {
            get
            {
                return this.mntExpoyAsimField;
            }
            set
            {
                this.mntExpoyAsimField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntExpoyAsimSpecified
        {
            get
            {
                return this.mntExpoyAsimFieldSpecified;
            }
            set
            {
                this.mntExpoyAsimFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Total Impuesto percibido.
        /// Tener en cuenta Aplicable a factura de proveedores extranjeros únicamente.
        /// Le aplica a todos los ítems independientemente de la tasa.
        /// </summary>
        public decimal MntImpuestoPerc
        {
            get
            {
                return this.mntImpuestoPercField;
            }
            set
            {
                this.mntImpuestoPercField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntImpuestoPercSpecified
        {
            get
            {
                return this.mntImpuestoPercFieldSpecified;
            }
            set
            {
                this.mntImpuestoPercFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Total IVA en suspenso.
        /// </summary>
        public decimal MntIVaenSusp
        {
            get
            {
                return this.mntIVaenSuspField;
            }
            set
            {
                this.mntIVaenSuspField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVaenSuspSpecified
        {
            get
            {
                return this.mntIVaenSuspFieldSpecified;
            }
            set
            {
                this.mntIVaenSuspFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Neto Tasa Minima.
        /// </summary>
        public decimal MntNetoIvaTasaMin
        {
            get
            {
                return this.mntNetoIvaTasaMinField;
            }
            set
            {
                this.mntNetoIvaTasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNetoIvaTasaMinSpecified
        {
            get
            {
                return this.mntNetoIvaTasaMinFieldSpecified;
            }
            set
            {
                this.mntNetoIvaTasaMinFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Neto Tasa Basica.
        /// No incluye el monto Neto de exportaciones y Asimiladas.
        /// </summary>
        public decimal MntNetoIVATasaBasica
        {
            get
            {
                return this.mntNetoIVATasaBasicaField;
            }
            set
            {
                this.mntNetoIVATasaBasicaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNetoIVATasaBasicaSpecified
        {
            get
            {
                return this.mntNetoIVATasaBasicaFieldSpecified;
            }
            set
            {
                this.mntNetoIVATasaBasicaFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Neto Tasa Alternativa.
        /// </summary>
        public decimal MntNetoIVAOtra
        {
            get
            {
                return this.mntNetoIVAOtraField;
            }
            set
            {
                this.mntNetoIVAOtraField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntNetoIVAOtraSpecified
        {
            get
            {
                return this.mntNetoIVAOtraFieldSpecified;
            }
            set
            {
                this.mntNetoIVAOtraFieldSpecified = value;
            }
        }

        /// <summary>
        /// IVA de la Tasa Minima.
        /// </summary>
        public decimal IVATasaMin
        {
            get
            {
                return this.iVATasaMinField;
            }
            set
            {
                this.iVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVATasaMinSpecified
        {
            get
            {
                return this.iVATasaMinFieldSpecified;
            }
            set
            {
                this.iVATasaMinFieldSpecified = value;
            }
        }

        /// <summary>
        /// Representa 22%.
        /// </summary>
        public decimal IVATasaBasica
        {
            get
            {
                return this.iVATasaBasicaField;
            }
            set
            {
                this.iVATasaBasicaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IVATasaBasicaSpecified
        {
            get
            {
                return this.iVATasaBasicaFieldSpecified;
            }
            set
            {
                this.iVATasaBasicaFieldSpecified = value;
            }
        }

        /// <summary>
        /// IVA de la Tasa Minima.
        /// </summary>
        public decimal MntIVATasaMin
        {
            get
            {
                return this.mntIVATasaMinField;
            }
            set
            {
                this.mntIVATasaMinField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVATasaMinSpecified
        {
            get
            {
                return this.mntIVATasaMinFieldSpecified;
            }
            set
            {
                this.mntIVATasaMinFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Iva de Tasa Basica.
        /// </summary>
        public decimal MntIVATasaBasica
        {
            get
            {
                return this.mntIVATasaBasicaField;
            }
            set
            {
                this.mntIVATasaBasicaField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVATasaBasicaSpecified
        {
            get
            {
                return this.mntIVATasaBasicaFieldSpecified;
            }
            set
            {
                this.mntIVATasaBasicaFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Iva Tasa Alternativa.
        /// </summary>
        public decimal MntIVAOtra
        {
            get
            {
                return this.mntIVAOtraField;
            }
            set
            {
                this.mntIVAOtraField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntIVAOtraSpecified
        {
            get
            {
                return this.mntIVAOtraFieldSpecified;
            }
            set
            {
                this.mntIVAOtraFieldSpecified = value;
            }
        }

        /// <summary>
        /// Total del monto de la Venta (Suma de todos los campos de Items,
        /// más IVA). Suma HTC para e-factura exportación.
        /// En e-ticket tiene que coincidir con la suma de los importes del
        /// campo FormasPago.
        /// Puede estar vacio si Monto Nofacturable es Distinto de CERO.
        /// </summary>
        public decimal MntTotal
        {
            get
            {
                return this.mntTotalField;
            }
            set
            {
                this.mntTotalField = value;
            }
        }

        /// <summary>
        /// Total del Monto de las Retenciones.
        /// </summary>
        public decimal MntTotRetenido
        {
            get
            {
                return this.mntTotRetenidoField;
            }
            set
            {
                this.mntTotRetenidoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntTotRetenidoSpecified
        {
            get
            {
                return this.mntTotRetenidoFieldSpecified;
            }
            set
            {
                this.mntTotRetenidoFieldSpecified = value;
            }
        }

        /// <summary>
        /// Total de Monto de Credito Fiscal.
        /// </summary>
        public decimal MntTotCredFisc
        {
            get
            {
                return this.mntTotCredFiscField;
            }
            set
            {
                this.mntTotCredFiscField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntTotCredFiscSpecified
        {
            get
            {
                return this.mntTotCredFiscFieldSpecified;
            }
            set
            {
                this.mntTotCredFiscFieldSpecified = value;
            }
        }

        /// <summary>
        /// Cantidad de Lineas de Detalle.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string CantLinDet
        {
            get
            {
                return this.cantLinDetField;
            }
            set
            {
                this.cantLinDetField = value;
            }
        }

        /// <summary>
        /// Representa los totales de cada impuesto retenido o percibido.
        /// No pude haber mas de 20 ocurrencias.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("RetencPercep")]
        public TotalesRetencPercep[] RetencPercep
        {
            get
            {
                return this.retencPercepField;
            }
            set
            {
                this.retencPercepField = value;
            }
        }

        /// <summary>
        /// Monto total No facturable.
        /// Suma de todos los items con indicador de facturacion 2,7,8,9.
        /// </summary>
        public decimal MontoNF
        {
            get
            {
                return this.montoNFField;
            }
            set
            {
                this.montoNFField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MontoNFSpecified
        {
            get
            {
                return this.montoNFFieldSpecified;
            }
            set
            {
                this.montoNFFieldSpecified = value;
            }
        }

        /// <summary>
        /// Monto Total a Pagar.
        /// </summary>
        public decimal MntPagar
        {
            get
            {
                return this.mntPagarField;
            }
            set
            {
                this.mntPagarField = value;
            }
        }
    }


    /// <summary>
    /// Detalle de Impuestos retenidos o percibidos
    /// generado.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy", AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TotalesRetencPercep
    {
        public const string CODIGO_RETENCION_DGI_PREFIJO = "#D10";
        public const string CODIGO_RETENCION_DGI_PREFIJO_ALTERNO = "#D15";

        private string codRetField;

        private decimal valRetPercField;

        public TotalesRetencPercep()
        {
        }

        /// <summary>
        /// Código Retenido o Percibido.
        /// </summary>
        public string CodRet
        {
            get
            {
                return this.codRetField;
            }
            set
            {
                this.codRetField = value;
            }
        }

        /// <summary>
        /// Monto Retenido o Percibido.
        /// </summary>
        public decimal ValRetPerc
        {
            get
            {
                return this.valRetPercField;
            }
            set
            {
                this.valRetPercField = value;
            }
        }
    }


    /// <summary>
    /// Datos del Receptor de la Operacion.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Receptor_Tck
    {

        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string itemField;

        private ItemChoiceType itemElementNameField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cpField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public Receptor_Tck()
        {
        }

        /// <summary>
        /// Tabla 24.14 contiene los tipos de Documentos del Receptor.
        /// </summary>
        public DocType TipoDocRecep
        {
            get
            {
                return this.tipoDocRecepField;
            }
            set
            {
                this.tipoDocRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified
        {
            get
            {
                return this.tipoDocRecepFieldSpecified;
            }
            set
            {
                this.tipoDocRecepFieldSpecified = value;
            }
        }

        /// <summary>
        /// Tabla 24.17, país del receptor.
        /// </summary>
        public CodPaisType CodPaisRecep
        {
            get
            {
                return this.codPaisRecepField;
            }
            set
            {
                this.codPaisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified
        {
            get
            {
                return this.codPaisRecepFieldSpecified;
            }
            set
            {
                this.codPaisRecepFieldSpecified = value;
            }
        }

        /// <summary>
        /// Numero sin DV del Documento de Identidad Nacional segun Tc.CodPaisRecep "UY".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DocRecep", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocRecepExt", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName
        {
            get
            {
                return this.itemElementNameField;
            }
            set
            {
                this.itemElementNameField = value;
            }
        }

        /// <summary>
        /// Razon Social o Nombre del Receptor. White Space Collapse 0 a 150
        /// Razon social si Tipo de Documento es RUC.
        /// </summary>
        public string RznSocRecep
        {
            get
            {
                return this.rznSocRecepField;
            }
            set
            {
                this.rznSocRecepField = value;
            }
        }

        public string DirRecep
        {
            get
            {
                return this.dirRecepField;
            }
            set
            {
                this.dirRecepField = value;
            }
        }

        public string CiudadRecep
        {
            get
            {
                return this.ciudadRecepField;
            }
            set
            {
                this.ciudadRecepField = value;
            }
        }

        public string DeptoRecep
        {
            get
            {
                return this.deptoRecepField;
            }
            set
            {
                this.deptoRecepField = value;
            }
        }

        public string PaisRecep
        {
            get
            {
                return this.paisRecepField;
            }
            set
            {
                this.paisRecepField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string CP
        {
            get
            {
                return this.cpField;
            }
            set
            {
                this.cpField = value;
            }
        }

        public string InfoAdicional
        {
            get
            {
                return this.infoAdicionalField;
            }
            set
            {
                this.infoAdicionalField = value;
            }
        }

        public string LugarDestEnt
        {
            get
            {
                return this.lugarDestEntField;
            }
            set
            {
                this.lugarDestEntField = value;
            }
        }

        public string CompraID
        {
            get
            {
                return this.compraIDField;
            }
            set
            {
                this.compraIDField = value;
            }
        }
    }



    /// <summary>
    /// Datos del Emisor de la operacion.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Emisor
    {

        private string rUCEmisorField;

        private string rznSocField;

        private string nomComercialField;

        private string giroEmisField;

        private string[] telefonoField;

        private string correoEmisorField;

        private string emiSucursalField;

        private string cdgDGISucurField;

        private string domFiscalField;

        private string ciudadField;

        private string departamentoField;

        private string infoAdicionalEmisorField;

        public Emisor()
        {
        }

        /// <summary>
        /// Identificador en el nodo-RUC 12 DIGITOS.
        /// </summary>
        public string RUCEmisor
        {
            get
            {
                return this.rUCEmisorField;
            }
            set
            {
                this.rUCEmisorField = value;
            }
        }

        /// <summary>
        /// Nombre o Razon Social del Emisor.
        /// </summary>
        public string RznSoc
        {
            get
            {
                return this.rznSocField;
            }
            set
            {
                this.rznSocField = value;
            }
        }

        /// <summary>
        /// Nombre Comercial del Emisor.
        /// </summary>
        public string NomComercial
        {
            get
            {
                return this.nomComercialField;
            }
            set
            {
                this.nomComercialField = value;
            }
        }

        /// <summary>
        /// Giro del emisor.
        /// </summary>
        public string GiroEmis
        {
            get
            {
                return this.giroEmisField;
            }
            set
            {
                this.giroEmisField = value;
            }
        }

        /// <summary>
        /// Telefonos del Emisor.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Telefono")]
        public string[] Telefono
        {
            get
            {
                return this.telefonoField;
            }
            set
            {
                this.telefonoField = value;
            }
        }

        /// <summary>
        /// Correo electronico del emisor.
        /// </summary>
        public string CorreoEmisor
        {
            get
            {
                return this.correoEmisorField;
            }
            set
            {
                this.correoEmisorField = value;
            }
        }

        /// <summary>
        /// Nombre de la Sucursal.
        /// </summary>
        public string EmiSucursal
        {
            get
            {
                return this.emiSucursalField;
            }
            set
            {
                this.emiSucursalField = value;
            }
        }

        /// <summary>
        /// Codigo Identificador de Sucursal en DGI. OBLIGATORIO, si esta en DGI.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string CdgDGISucur
        {
            get
            {
                return this.cdgDGISucurField;
            }
            set
            {
                this.cdgDGISucurField = value;
            }
        }

        /// <summary>
        /// Domicilio Fiscal del Emisor.
        /// </summary>
        public string DomFiscal
        {
            get
            {
                return this.domFiscalField;
            }
            set
            {
                this.domFiscalField = value;
            }
        }

        /// <summary>
        /// Ciudad del Emisor.
        /// </summary>
        public string Ciudad
        {
            get
            {
                return this.ciudadField;
            }
            set
            {
                this.ciudadField = value;
            }
        }

        /// <summary>
        /// Departamento del Emisor.
        /// </summary>
        public string Departamento
        {
            get
            {
                return this.departamentoField;
            }
            set
            {
                this.departamentoField = value;
            }
        }

        /// <summary>
        /// Información adicional del emisor.
        /// </summary>
        public string InfoAdicionalEmisor
        {
            get
            {
                return this.infoAdicionalEmisorField;
            }
            set
            {
                this.infoAdicionalEmisorField = value;
            }
        }
    }
}
