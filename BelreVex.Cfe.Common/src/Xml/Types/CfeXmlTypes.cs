namespace BelreVex.Cfe.Common.Xml.Types {
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class Receptor_Fact_Exp {
        
        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string itemField;

        private ItemChoiceType3 itemElementNameField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cpField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public Receptor_Fact_Exp() {
        }
        
        public DocType TipoDocRecep {
            get {
                return this.tipoDocRecepField;
            }
            set {
                this.tipoDocRecepField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified {
            get {
                return this.tipoDocRecepFieldSpecified;
            }
            set {
                this.tipoDocRecepFieldSpecified = value;
            }
        }
        
        public CodPaisType CodPaisRecep {
            get {
                return this.codPaisRecepField;
            }
            set {
                this.codPaisRecepField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified {
            get {
                return this.codPaisRecepFieldSpecified;
            }
            set {
                this.codPaisRecepFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DocRecepExt", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("DocRecep", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType3 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string RznSocRecep {
            get {
                return this.rznSocRecepField;
            }
            set {
                this.rznSocRecepField = value;
            }
        }
        
        public string DirRecep {
            get {
                return this.dirRecepField;
            }
            set {
                this.dirRecepField = value;
            }
        }
        
        public string CiudadRecep {
            get {
                return this.ciudadRecepField;
            }
            set {
                this.ciudadRecepField = value;
            }
        }
        
        public string DeptoRecep {
            get {
                return this.deptoRecepField;
            }
            set {
                this.deptoRecepField = value;
            }
        }
        
        public string PaisRecep {
            get {
                return this.paisRecepField;
            }
            set {
                this.paisRecepField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CP {
            get {
                return this.cpField;
            }
            set {
                this.cpField = value;
            }
        }
        
        public string InfoAdicional {
            get {
                return this.infoAdicionalField;
            }
            set {
                this.infoAdicionalField = value;
            }
        }
        
        public string LugarDestEnt {
            get {
                return this.lugarDestEntField;
            }
            set {
                this.lugarDestEntField = value;
            }
        }
        
        public string CompraID {
            get {
                return this.compraIDField;
            }
            set {
                this.compraIDField = value;
            }
        }
    }
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Receptor_Fact {
        
        private DocType tipoDocRecepField;

        private bool tipoDocRecepFieldSpecified;

        private CodPaisType codPaisRecepField;

        private bool codPaisRecepFieldSpecified;

        private string docRecepField;

        private string rznSocRecepField;

        private string dirRecepField;

        private string ciudadRecepField;

        private string deptoRecepField;

        private string paisRecepField;

        private string cpField;

        private string infoAdicionalField;

        private string lugarDestEntField;

        private string compraIDField;

        public Receptor_Fact() {
            this.tipoDocRecepField = DocType.Item2;
            this.codPaisRecepField = CodPaisType.UY;
        }
        
        public DocType TipoDocRecep {
            get {
                return this.tipoDocRecepField;
            }
            set {
                this.tipoDocRecepField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TipoDocRecepSpecified {
            get {
                return this.tipoDocRecepFieldSpecified;
            }
            set {
                this.tipoDocRecepFieldSpecified = value;
            }
        }
        
        public CodPaisType CodPaisRecep {
            get {
                return this.codPaisRecepField;
            }
            set {
                this.codPaisRecepField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CodPaisRecepSpecified {
            get {
                return this.codPaisRecepFieldSpecified;
            }
            set {
                this.codPaisRecepFieldSpecified = value;
            }
        }
        
        public string DocRecep {
            get {
                return this.docRecepField;
            }
            set {
                this.docRecepField = value;
            }
        }
        
        public string RznSocRecep {
            get {
                return this.rznSocRecepField;
            }
            set {
                this.rznSocRecepField = value;
            }
        }
        
        public string DirRecep {
            get {
                return this.dirRecepField;
            }
            set {
                this.dirRecepField = value;
            }
        }
        
        public string CiudadRecep {
            get {
                return this.ciudadRecepField;
            }
            set {
                this.ciudadRecepField = value;
            }
        }
        
        public string DeptoRecep {
            get {
                return this.deptoRecepField;
            }
            set {
                this.deptoRecepField = value;
            }
        }
        
        public string PaisRecep {
            get {
                return this.paisRecepField;
            }
            set {
                this.paisRecepField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CP {
            get {
                return this.cpField;
            }
            set {
                this.cpField = value;
            }
        }
        
        public string InfoAdicional {
            get {
                return this.infoAdicionalField;
            }
            set {
                this.infoAdicionalField = value;
            }
        }
        
        public string LugarDestEnt {
            get {
                return this.lugarDestEntField;
            }
            set {
                this.lugarDestEntField = value;
            }
        }
        
        public string CompraID {
            get {
                return this.compraIDField;
            }
            set {
                this.compraIDField = value;
            }
        }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Item_Det_Boleta {
        
        private string nroLinDetField;

        private Item_Det_BoletaCodItem[] codItemField;

        private Item_Det_BoletaIndFact indFactField;

        private Item_Det_BoletaIndAgenteResp indAgenteRespField;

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

        private Item_Det_BoletaSubDescuento[] subDescuentoField;

        private decimal recargoPctField;

        private bool recargoPctFieldSpecified;

        private decimal recargoMntField;

        private bool recargoMntFieldSpecified;

        private Item_Det_BoletaSubRecargo[] subRecargoField;

        private RetPerc[] retencPercepField;

        private decimal montoItemField;

        public Item_Det_Boleta() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinDet {
            get {
                return this.nroLinDetField;
            }
            set {
                this.nroLinDetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CodItem")]
        public Item_Det_BoletaCodItem[] CodItem {
            get {
                return this.codItemField;
            }
            set {
                this.codItemField = value;
            }
        }
        
        public Item_Det_BoletaIndFact IndFact {
            get {
                return this.indFactField;
            }
            set {
                this.indFactField = value;
            }
        }
        
        public Item_Det_BoletaIndAgenteResp IndAgenteResp {
            get {
                return this.indAgenteRespField;
            }
            set {
                this.indAgenteRespField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndAgenteRespSpecified {
            get {
                return this.indAgenteRespFieldSpecified;
            }
            set {
                this.indAgenteRespFieldSpecified = value;
            }
        }
        
        public string NomItem {
            get {
                return this.nomItemField;
            }
            set {
                this.nomItemField = value;
            }
        }
        
        public string DscItem {
            get {
                return this.dscItemField;
            }
            set {
                this.dscItemField = value;
            }
        }
        
        public decimal Cantidad {
            get {
                return this.cantidadField;
            }
            set {
                this.cantidadField = value;
            }
        }
        
        public string UniMed {
            get {
                return this.uniMedField;
            }
            set {
                this.uniMedField = value;
            }
        }
        
        public decimal PrecioUnitario {
            get {
                return this.precioUnitarioField;
            }
            set {
                this.precioUnitarioField = value;
            }
        }
        
        public decimal DescuentoPct {
            get {
                return this.descuentoPctField;
            }
            set {
                this.descuentoPctField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoPctSpecified {
            get {
                return this.descuentoPctFieldSpecified;
            }
            set {
                this.descuentoPctFieldSpecified = value;
            }
        }
        
        public decimal DescuentoMonto {
            get {
                return this.descuentoMontoField;
            }
            set {
                this.descuentoMontoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoMontoSpecified {
            get {
                return this.descuentoMontoFieldSpecified;
            }
            set {
                this.descuentoMontoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SubDescuento")]
        public Item_Det_BoletaSubDescuento[] SubDescuento {
            get {
                return this.subDescuentoField;
            }
            set {
                this.subDescuentoField = value;
            }
        }
        
        public decimal RecargoPct {
            get {
                return this.recargoPctField;
            }
            set {
                this.recargoPctField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecargoPctSpecified {
            get {
                return this.recargoPctFieldSpecified;
            }
            set {
                this.recargoPctFieldSpecified = value;
            }
        }
        
        public decimal RecargoMnt {
            get {
                return this.recargoMntField;
            }
            set {
                this.recargoMntField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecargoMntSpecified {
            get {
                return this.recargoMntFieldSpecified;
            }
            set {
                this.recargoMntFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SubRecargo")]
        public Item_Det_BoletaSubRecargo[] SubRecargo {
            get {
                return this.subRecargoField;
            }
            set {
                this.subRecargoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RetencPercep")]
        public RetPerc[] RetencPercep {
            get {
                return this.retencPercepField;
            }
            set {
                this.retencPercepField = value;
            }
        }
        
        public decimal MontoItem {
            get {
                return this.montoItemField;
            }
            set {
                this.montoItemField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Det_BoletaCodItem {
        
        private string tpoCodField;

        private string codField;

        public Item_Det_BoletaCodItem() {
        }
        
        public string TpoCod {
            get {
                return this.tpoCodField;
            }
            set {
                this.tpoCodField = value;
            }
        }
        
        public string Cod {
            get {
                return this.codField;
            }
            set {
                this.codField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Det_BoletaSubDescuento {
        
        private Item_Det_BoletaSubDescuentoDescTipo descTipoField;

        private decimal descValField;

        public Item_Det_BoletaSubDescuento() {
        }
        
        public Item_Det_BoletaSubDescuentoDescTipo DescTipo {
            get {
                return this.descTipoField;
            }
            set {
                this.descTipoField = value;
            }
        }
        
        public decimal DescVal {
            get {
                return this.descValField;
            }
            set {
                this.descValField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Det_BoletaSubRecargo {
        
        private Item_Det_BoletaSubRecargoRecargoTipo recargoTipoField;

        private decimal recargoValField;

        public Item_Det_BoletaSubRecargo() {
        }
        
        public Item_Det_BoletaSubRecargoRecargoTipo RecargoTipo {
            get {
                return this.recargoTipoField;
            }
            set {
                this.recargoTipoField = value;
            }
        }
        
        public decimal RecargoVal {
            get {
                return this.recargoValField;
            }
            set {
                this.recargoValField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class RetPerc {
        
        private string codRetField;

        private decimal tasaField;

        private bool tasaFieldSpecified;

        private decimal mntSujetoaRetField;

        private bool mntSujetoaRetFieldSpecified;

        private string infoAdicionalRetField;

        private decimal valRetPercField;

        public RetPerc() {
        }
        
        public string CodRet {
            get {
                return this.codRetField;
            }
            set {
                this.codRetField = value;
            }
        }
        
        public decimal Tasa {
            get {
                return this.tasaField;
            }
            set {
                this.tasaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TasaSpecified {
            get {
                return this.tasaFieldSpecified;
            }
            set {
                this.tasaFieldSpecified = value;
            }
        }
        
        public decimal MntSujetoaRet {
            get {
                return this.mntSujetoaRetField;
            }
            set {
                this.mntSujetoaRetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntSujetoaRetSpecified {
            get {
                return this.mntSujetoaRetFieldSpecified;
            }
            set {
                this.mntSujetoaRetFieldSpecified = value;
            }
        }
        
        public string InfoAdicionalRet {
            get {
                return this.infoAdicionalRetField;
            }
            set {
                this.infoAdicionalRetField = value;
            }
        }
        
        public decimal ValRetPerc {
            get {
                return this.valRetPercField;
            }
            set {
                this.valRetPercField = value;
            }
        }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RetPerc_Resg {
        
        private string codRetField;

        private decimal tasaField;

        private bool tasaFieldSpecified;

        private decimal mntSujetoaRetField;

        private string infoAdicionalRetField;

        private decimal valRetPercField;

        public RetPerc_Resg() {
        }
        
        public string CodRet {
            get {
                return this.codRetField;
            }
            set {
                this.codRetField = value;
            }
        }
        
        public decimal Tasa {
            get {
                return this.tasaField;
            }
            set {
                this.tasaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TasaSpecified {
            get {
                return this.tasaFieldSpecified;
            }
            set {
                this.tasaFieldSpecified = value;
            }
        }
        
        public decimal MntSujetoaRet {
            get {
                return this.mntSujetoaRetField;
            }
            set {
                this.mntSujetoaRetField = value;
            }
        }
        
        public string InfoAdicionalRet {
            get {
                return this.infoAdicionalRetField;
            }
            set {
                this.infoAdicionalRetField = value;
            }
        }
        
        public decimal ValRetPerc {
            get {
                return this.valRetPercField;
            }
            set {
                this.valRetPercField = value;
            }
        }
    }

    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Resg {
        
        private string nroLinDetField;

        private Item_ResgIndFact indFactField;

        private bool indFactFieldSpecified;

        private RetPerc_Resg[] retencPercepField;

        public Item_Resg() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinDet {
            get {
                return this.nroLinDetField;
            }
            set {
                this.nroLinDetField = value;
            }
        }
        
        public Item_ResgIndFact IndFact {
            get {
                return this.indFactField;
            }
            set {
                this.indFactField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndFactSpecified {
            get {
                return this.indFactFieldSpecified;
            }
            set {
                this.indFactFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RetencPercep")]
        public RetPerc_Resg[] RetencPercep {
            get {
                return this.retencPercepField;
            }
            set {
                this.retencPercepField = value;
            }
        }
    }

    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Rem {
        
        private string nroLinDetField;

        private Item_RemCodItem[] codItemField;

        private Item_RemIndFact indFactField;

        private bool indFactFieldSpecified;

        private string nomItemField;

        private string dscItemField;

        private decimal cantidadField;

        private string uniMedField;

        public Item_Rem() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinDet {
            get {
                return this.nroLinDetField;
            }
            set {
                this.nroLinDetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CodItem")]
        public Item_RemCodItem[] CodItem {
            get {
                return this.codItemField;
            }
            set {
                this.codItemField = value;
            }
        }
        
        public Item_RemIndFact IndFact {
            get {
                return this.indFactField;
            }
            set {
                this.indFactField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndFactSpecified {
            get {
                return this.indFactFieldSpecified;
            }
            set {
                this.indFactFieldSpecified = value;
            }
        }
        
        public string NomItem {
            get {
                return this.nomItemField;
            }
            set {
                this.nomItemField = value;
            }
        }
        
        public string DscItem {
            get {
                return this.dscItemField;
            }
            set {
                this.dscItemField = value;
            }
        }
        
        public decimal Cantidad {
            get {
                return this.cantidadField;
            }
            set {
                this.cantidadField = value;
            }
        }
        
        public string UniMed {
            get {
                return this.uniMedField;
            }
            set {
                this.uniMedField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_RemCodItem {
        
        private string tpoCodField;

        private string codField;

        public Item_RemCodItem() {
        }
        
        public string TpoCod {
            get {
                return this.tpoCodField;
            }
            set {
                this.tpoCodField = value;
            }
        }
        
        public string Cod {
            get {
                return this.codField;
            }
            set {
                this.codField = value;
            }
        }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Rem_Exp {
        
        private string nroLinDetField;

        private Item_Rem_ExpCodItem[] codItemField;

        private Item_Rem_ExpIndFact indFactField;

        private bool indFactFieldSpecified;

        private string nomItemField;

        private string nCMField;

        private string dscItemField;

        private decimal cantidadField;

        private string uniMedField;

        private decimal precioUnitarioField;

        private decimal montoItemField;

        public Item_Rem_Exp() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinDet {
            get {
                return this.nroLinDetField;
            }
            set {
                this.nroLinDetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CodItem")]
        public Item_Rem_ExpCodItem[] CodItem {
            get {
                return this.codItemField;
            }
            set {
                this.codItemField = value;
            }
        }
        
        public Item_Rem_ExpIndFact IndFact {
            get {
                return this.indFactField;
            }
            set {
                this.indFactField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndFactSpecified {
            get {
                return this.indFactFieldSpecified;
            }
            set {
                this.indFactFieldSpecified = value;
            }
        }
        
        public string NomItem {
            get {
                return this.nomItemField;
            }
            set {
                this.nomItemField = value;
            }
        }
        
        public string NCM {
            get {
                return this.nCMField;
            }
            set {
                this.nCMField = value;
            }
        }
        
        public string DscItem {
            get {
                return this.dscItemField;
            }
            set {
                this.dscItemField = value;
            }
        }
        
        public decimal Cantidad {
            get {
                return this.cantidadField;
            }
            set {
                this.cantidadField = value;
            }
        }
        
        public string UniMed {
            get {
                return this.uniMedField;
            }
            set {
                this.uniMedField = value;
            }
        }
        
        public decimal PrecioUnitario {
            get {
                return this.precioUnitarioField;
            }
            set {
                this.precioUnitarioField = value;
            }
        }
        
        public decimal MontoItem {
            get {
                return this.montoItemField;
            }
            set {
                this.montoItemField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Rem_ExpCodItem {
        
        private string tpoCodField;

        private string codField;

        public Item_Rem_ExpCodItem() {
        }
        
        public string TpoCod {
            get {
                return this.tpoCodField;
            }
            set {
                this.tpoCodField = value;
            }
        }
        
        public string Cod {
            get {
                return this.codField;
            }
            set {
                this.codField = value;
            }
        }
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Det_Fact_Exp {
        
        private string nroLinDetField;

        private Item_Det_Fact_ExpCodItem[] codItemField;

        private Item_Det_Fact_ExpIndFact indFactField;

        private string nomItemField;

        private string nCMField;

        private string dscItemField;

        private decimal cantidadField;

        private string uniMedField;

        private decimal precioUnitarioField;

        private decimal descuentoPctField;

        private bool descuentoPctFieldSpecified;

        private decimal descuentoMontoField;

        private bool descuentoMontoFieldSpecified;

        private Item_Det_Fact_ExpSubDescuento[] subDescuentoField;

        private decimal recargoPctField;

        private bool recargoPctFieldSpecified;

        private decimal recargoMntField;

        private bool recargoMntFieldSpecified;

        private Item_Det_Fact_ExpSubRecargo[] subRecargoField;

        private decimal montoItemField;

        public Item_Det_Fact_Exp() {
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinDet {
            get {
                return this.nroLinDetField;
            }
            set {
                this.nroLinDetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CodItem")]
        public Item_Det_Fact_ExpCodItem[] CodItem {
            get {
                return this.codItemField;
            }
            set {
                this.codItemField = value;
            }
        }
        
        public Item_Det_Fact_ExpIndFact IndFact {
            get {
                return this.indFactField;
            }
            set {
                this.indFactField = value;
            }
        }
        
        public string NomItem {
            get {
                return this.nomItemField;
            }
            set {
                this.nomItemField = value;
            }
        }
        
        public string NCM {
            get {
                return this.nCMField;
            }
            set {
                this.nCMField = value;
            }
        }
        
        public string DscItem {
            get {
                return this.dscItemField;
            }
            set {
                this.dscItemField = value;
            }
        }
        
        public decimal Cantidad {
            get {
                return this.cantidadField;
            }
            set {
                this.cantidadField = value;
            }
        }
        
        public string UniMed {
            get {
                return this.uniMedField;
            }
            set {
                this.uniMedField = value;
            }
        }
        
        public decimal PrecioUnitario {
            get {
                return this.precioUnitarioField;
            }
            set {
                this.precioUnitarioField = value;
            }
        }
        
        public decimal DescuentoPct {
            get {
                return this.descuentoPctField;
            }
            set {
                this.descuentoPctField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoPctSpecified {
            get {
                return this.descuentoPctFieldSpecified;
            }
            set {
                this.descuentoPctFieldSpecified = value;
            }
        }
        
        public decimal DescuentoMonto {
            get {
                return this.descuentoMontoField;
            }
            set {
                this.descuentoMontoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescuentoMontoSpecified {
            get {
                return this.descuentoMontoFieldSpecified;
            }
            set {
                this.descuentoMontoFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SubDescuento")]
        public Item_Det_Fact_ExpSubDescuento[] SubDescuento {
            get {
                return this.subDescuentoField;
            }
            set {
                this.subDescuentoField = value;
            }
        }
        
        public decimal RecargoPct {
            get {
                return this.recargoPctField;
            }
            set {
                this.recargoPctField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecargoPctSpecified {
            get {
                return this.recargoPctFieldSpecified;
            }
            set {
                this.recargoPctFieldSpecified = value;
            }
        }
        
        public decimal RecargoMnt {
            get {
                return this.recargoMntField;
            }
            set {
                this.recargoMntField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecargoMntSpecified {
            get {
                return this.recargoMntFieldSpecified;
            }
            set {
                this.recargoMntFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SubRecargo")]
        public Item_Det_Fact_ExpSubRecargo[] SubRecargo {
            get {
                return this.subRecargoField;
            }
            set {
                this.subRecargoField = value;
            }
        }
        
        public decimal MontoItem {
            get {
                return this.montoItemField;
            }
            set {
                this.montoItemField = value;
            }
        }
    }

    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public class Item_Det_Fact_ExpCodItem {
        
        private string tpoCodField;

        private string codField;

        public Item_Det_Fact_ExpCodItem() {
        }
        
        public string TpoCod {
            get {
                return this.tpoCodField;
            }
            set {
                this.tpoCodField = value;
            }
        }
        
        public string Cod {
            get {
                return this.codField;
            }
            set {
                this.codField = value;
            }
        }
    }

    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Item_Det_Fact_ExpSubDescuento {
        
        private Item_Det_Fact_ExpSubDescuentoDescTipo descTipoField;

        private decimal descValField;

        public Item_Det_Fact_ExpSubDescuento() {
        }
        
        public Item_Det_Fact_ExpSubDescuentoDescTipo DescTipo {
            get {
                return this.descTipoField;
            }
            set {
                this.descTipoField = value;
            }
        }
        
        public decimal DescVal {
            get {
                return this.descValField;
            }
            set {
                this.descValField = value;
            }
        }
    }
    
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class Item_Det_Fact_ExpSubRecargo {
        
        private Item_Det_Fact_ExpSubRecargoRecargoTipo recargoTipoField;

        private decimal recargoValField;

        public Item_Det_Fact_ExpSubRecargo() {
        }
        
        public Item_Det_Fact_ExpSubRecargoRecargoTipo RecargoTipo {
            get {
                return this.recargoTipoField;
            }
            set {
                this.recargoTipoField = value;
            }
        }
        
        public decimal RecargoVal {
            get {
                return this.recargoValField;
            }
            set {
                this.recargoValField = value;
            }
        }
    }
}
