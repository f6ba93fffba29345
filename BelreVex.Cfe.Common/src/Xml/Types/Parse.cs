namespace BelreVex.Cfe.Common.Xml.Types
{
    using System;
    using System.Xml.Serialization;
    using System.Xml;
    using System.ComponentModel;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefType {
        
        private object itemField;
        
        private string versionField;
        
        public CFEDefType() {
            this.versionField = "1.0";
        }

        [System.Xml.Serialization.XmlElementAttribute("eRem_Exp", typeof(CFEDefTypeERem_Exp))]
        [System.Xml.Serialization.XmlElementAttribute("eRem", typeof(CFEDefTypeERem))]
        [System.Xml.Serialization.XmlElementAttribute("eTck", typeof(CFEDefTypeETck))]
        [System.Xml.Serialization.XmlElementAttribute("eResg", typeof(CFEDefTypeEResg))]
        [System.Xml.Serialization.XmlElementAttribute("eFact_Exp", typeof(CFEDefTypeEFact_Exp))]
        [System.Xml.Serialization.XmlElementAttribute("eBoleta", typeof(CFEDefTypeEBoleta))]
        [System.Xml.Serialization.XmlElementAttribute("eFact", typeof(CFEDefTypeEFact))]
        public object Item {
            get { return this.itemField; }
            set { this.itemField = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get { return this.versionField; }
            set { this.versionField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeEBoleta {
        
        private System.DateTime tmstFirmaField;
        
        private CFEDefTypeEBoletaEncabezado encabezadoField;
        
        private Item_Det_Boleta[] detalleField;
        
        private SubTotInfoSTI_Item[] subTotInfoField;
        
        private DscRcgGlobalDRG_Item[] dscRcgGlobalField;
        
        private MediosPagoMedioPago[] mediosPagoField;
        
        private ReferenciaReferencia[] referenciaField;
        
        private CAEDataType cAEDataField;
        
        private Compl_FiscalType compl_FiscalField;

        public CFEDefTypeEBoleta() {
        }

        public System.DateTime TmstFirma {
            get { return this.tmstFirmaField; }
            set { this.tmstFirmaField = value; }
        }

        public CFEDefTypeEBoletaEncabezado Encabezado {
            get { return this.encabezadoField; }
            set { this.encabezadoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Det_Boleta[] Detalle {
            get { return this.detalleField; }
            set { this.detalleField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get { return this.subTotInfoField; }
            set { this.subTotInfoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("DRG_Item", IsNullable=false)]
        public DscRcgGlobalDRG_Item[] DscRcgGlobal {
            get { return this.dscRcgGlobalField; }
            set { this.dscRcgGlobalField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MedioPago", IsNullable=false)]
        public MediosPagoMedioPago[] MediosPago {
            get { return this.mediosPagoField; }
            set { this.mediosPagoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get { return this.referenciaField; }
            set { this.referenciaField = value; }
        }

        public CAEDataType CAEData {
            get { return this.cAEDataField; }
            set { this.cAEDataField = value; }
        }

        public Compl_FiscalType Compl_Fiscal {
            get { return this.compl_FiscalField; }
            set { this.compl_FiscalField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeEBoletaEncabezado {
        
        private IdDoc_Boleta idDocField;
        
        private Emisor emisorField;
        
        private Receptor_Boleta receptorField;
        
        private Totales_Boleta totalesField;

        public CFEDefTypeEBoletaEncabezado() {
        }

        public IdDoc_Boleta IdDoc {
            get { return this.idDocField; }
            set { this.idDocField = value; }
        }

        public Emisor Emisor {
            get { return this.emisorField; }
            set { this.emisorField = value; }
        }

        public Receptor_Boleta Receptor {
            get { return this.receptorField; }
            set { this.receptorField = value; }
        }

        public Totales_Boleta Totales {
            get { return this.totalesField; }
            set { this.totalesField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SubTotInfoSTI_Item {
        
        private string nroSTIField;
        
        private string glosaSTIField;
        
        private string ordenSTIField;
        
        private decimal valSubtotSTIField;

        public SubTotInfoSTI_Item() {
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string NroSTI {
            get { return this.nroSTIField; }
            set { this.nroSTIField = value; }
        }

        public string GlosaSTI {
            get { return this.glosaSTIField; }
            set { this.glosaSTIField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string OrdenSTI {
            get { return this.ordenSTIField; }
            set { this.ordenSTIField = value; }
        }

        public decimal ValSubtotSTI {
            get { return this.valSubtotSTIField; }
            set { this.valSubtotSTIField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DscRcgGlobalDRG_Item {
        
        private string nroLinDRField;
        
        private DscRcgGlobalDRG_ItemTpoMovDR tpoMovDRField;
        
        private TipoDRType tpoDRField;
        
        private string codDRField;
        
        private string glosaDRField;
        
        private decimal valorDRField;
        
        private DscRcgGlobalDRG_ItemIndFactDR indFactDRField;

        public DscRcgGlobalDRG_Item() {
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string NroLinDR {
            get { return this.nroLinDRField; }
            set { this.nroLinDRField = value; }
        }

        public DscRcgGlobalDRG_ItemTpoMovDR TpoMovDR {
            get { return this.tpoMovDRField; }
            set { this.tpoMovDRField = value; }
        }

        public TipoDRType TpoDR {
            get { return this.tpoDRField; }
            set { this.tpoDRField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CodDR {
            get { return this.codDRField; }
            set { this.codDRField = value; }
        }

        public string GlosaDR {
            get { return this.glosaDRField; }
            set { this.glosaDRField = value; }
        }

        public decimal ValorDR {
            get { return this.valorDRField; }
            set { this.valorDRField = value; }
        }

        public DscRcgGlobalDRG_ItemIndFactDR IndFactDR {
            get { return this.indFactDRField; }
            set { this.indFactDRField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MediosPagoMedioPago {
        
        private string nroLinMPField;
        
        private string codMPField;
        
        private string glosaMPField;
        
        private string ordenMPField;
        
        private decimal valorPagoField;

        public MediosPagoMedioPago() {
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinMP {
            get { return this.nroLinMPField; }
            set { this.nroLinMPField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CodMP {
            get { return this.codMPField; }
            set { this.codMPField = value; }
        }

        public string GlosaMP {
            get { return this.glosaMPField; }
            set { this.glosaMPField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string OrdenMP {
            get { return this.ordenMPField; }
            set { this.ordenMPField = value; }
        }

        public decimal ValorPago {
            get { return this.valorPagoField; }
            set { this.valorPagoField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReferenciaReferencia {
        
        private string nroLinRefField;
        
        private ReferenciaReferenciaIndGlobal indGlobalField;
        
        private bool indGlobalFieldSpecified;
        
        private CFEType tpoDocRefField;
        
        private bool tpoDocRefFieldSpecified;
        
        private string serieField;
        
        private string nroCFERefField;
        
        private string razonRefField;
        
        private System.DateTime fechaCFErefField;
        
        private bool fechaCFErefFieldSpecified;
        
        private decimal mntCFErefField;
        
        private bool mntCFErefFieldSpecified;
        
        private TipMonType tpoMonedaRefField;
        
        private bool tpoMonedaRefFieldSpecified;
        
        private decimal tpoCambioRefField;
        
        private bool tpoCambioRefFieldSpecified;

        public ReferenciaReferencia() {
            this.indGlobalField = ReferenciaReferenciaIndGlobal.Item1;
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroLinRef {
            get { return this.nroLinRefField; }
            set { this.nroLinRefField = value; }
        }

        public ReferenciaReferenciaIndGlobal IndGlobal {
            get { return this.indGlobalField; }
            set { this.indGlobalField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndGlobalSpecified {
            get { return this.indGlobalFieldSpecified; }
            set { this.indGlobalFieldSpecified = value; }
        }

        public CFEType TpoDocRef {
            get { return this.tpoDocRefField; }
            set { this.tpoDocRefField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoDocRefSpecified {
            get { return this.tpoDocRefFieldSpecified; }
            set { this.tpoDocRefFieldSpecified = value; }
        }

        public string Serie {
            get { return this.serieField; }
            set { this.serieField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string NroCFERef {
            get { return this.nroCFERefField; }
            set { this.nroCFERefField = value; }
        }

        public string RazonRef {
            get { return this.razonRefField; }
            set { this.razonRefField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FechaCFEref {
            get { return this.fechaCFErefField; }
            set { this.fechaCFErefField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FechaCFErefSpecified {
            get { return this.fechaCFErefFieldSpecified; }
            set { this.fechaCFErefFieldSpecified = value; }
        }

        public decimal MntCFEref {
            get { return this.mntCFErefField; }
            set { this.mntCFErefField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MntCFErefSpecified {
            get { return this.mntCFErefFieldSpecified; }
            set { this.mntCFErefFieldSpecified = value; }
        }

        public TipMonType TpoMonedaRef {
            get { return this.tpoMonedaRefField; }
            set { this.tpoMonedaRefField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoMonedaRefSpecified {
            get { return this.tpoMonedaRefFieldSpecified; }
            set { this.tpoMonedaRefFieldSpecified = value; }
        }

        public decimal TpoCambioRef {
            get { return this.tpoCambioRefField; }
            set { this.tpoCambioRefField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TpoCambioRefSpecified {
            get { return this.tpoCambioRefFieldSpecified; }
            set { this.tpoCambioRefFieldSpecified = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeEFact {
        
        private System.DateTime tmstFirmaField;
        
        private CFEDefTypeEFactEncabezado encabezadoField;
        
        private Item_Det_Fact[] detalleField;
        
        private SubTotInfoSTI_Item[] subTotInfoField;
        
        private DscRcgGlobalDRG_Item[] dscRcgGlobalField;
        
        private MediosPagoMedioPago[] mediosPagoField;
        
        private ReferenciaReferencia[] referenciaField;
        
        private CAEDataType cAEDataField;
        
        private Compl_FiscalType compl_FiscalField;

        public CFEDefTypeEFact() {
        }

        public System.DateTime TmstFirma {
            get { return this.tmstFirmaField; }
            set { this.tmstFirmaField = value; }
        }

        public CFEDefTypeEFactEncabezado Encabezado {
            get { return this.encabezadoField; }
            set { this.encabezadoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Det_Fact[] Detalle {
            get { return this.detalleField; }
            set { this.detalleField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get { return this.subTotInfoField; }
            set { this.subTotInfoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("DRG_Item", IsNullable=false)]
        public DscRcgGlobalDRG_Item[] DscRcgGlobal {
            get { return this.dscRcgGlobalField; }
            set { this.dscRcgGlobalField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MedioPago", IsNullable=false)]
        public MediosPagoMedioPago[] MediosPago {
            get { return this.mediosPagoField; }
            set { this.mediosPagoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get { return this.referenciaField; }
            set { this.referenciaField = value; }
        }

        public CAEDataType CAEData {
            get { return this.cAEDataField; }
            set { this.cAEDataField = value; }
        }

        public Compl_FiscalType Compl_Fiscal {
            get { return this.compl_FiscalField; }
            set { this.compl_FiscalField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeEFactEncabezado {
        
        private IdDoc_Fact idDocField;
        
        private Emisor emisorField;
        
        private Receptor_Fact receptorField;
        
        private Totales totalesField;

        public CFEDefTypeEFactEncabezado() {
        }

        public IdDoc_Fact IdDoc {
            get { return this.idDocField; }
            set { this.idDocField = value; }
        }

        public Emisor Emisor {
            get { return this.emisorField; }
            set { this.emisorField = value; }
        }

        public Receptor_Fact Receptor {
            get { return this.receptorField; }
            set { this.receptorField = value; }
        }

        public Totales Totales {
            get { return this.totalesField; }
            set { this.totalesField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeEFact_Exp {
        
        private System.DateTime tmstFirmaField;
        
        private CFEDefTypeEFact_ExpEncabezado encabezadoField;
        
        private Item_Det_Fact_Exp[] detalleField;
        
        private SubTotInfoSTI_Item[] subTotInfoField;
        
        private DscRcgGlobalDRG_Item[] dscRcgGlobalField;
        
        private MediosPagoMedioPago[] mediosPagoField;
        
        private ReferenciaReferencia[] referenciaField;
        
        private CAEDataType cAEDataField;

        public CFEDefTypeEFact_Exp() {
        }

        public System.DateTime TmstFirma {
            get { return this.tmstFirmaField; }
            set { this.tmstFirmaField = value; }
        }

        public CFEDefTypeEFact_ExpEncabezado Encabezado {
            get { return this.encabezadoField; }
            set { this.encabezadoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Det_Fact_Exp[] Detalle {
            get { return this.detalleField; }
            set { this.detalleField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get { return this.subTotInfoField; }
            set { this.subTotInfoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("DRG_Item", IsNullable=false)]
        public DscRcgGlobalDRG_Item[] DscRcgGlobal {
            get { return this.dscRcgGlobalField; }
            set { this.dscRcgGlobalField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MedioPago", IsNullable=false)]
        public MediosPagoMedioPago[] MediosPago {
            get { return this.mediosPagoField; }
            set { this.mediosPagoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get { return this.referenciaField; }
            set { this.referenciaField = value; }
        }

        public CAEDataType CAEData {
            get { return this.cAEDataField; }
            set { this.cAEDataField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeEFact_ExpEncabezado {
        
        private IdDoc_Fact_Exp idDocField;
        
        private Emisor emisorField;
        
        private Receptor_Fact_Exp receptorField;
        
        private Totales_Fact_Exp totalesField;

        public CFEDefTypeEFact_ExpEncabezado() {
        }

        public IdDoc_Fact_Exp IdDoc {
            get { return this.idDocField; }
            set { this.idDocField = value; }
        }

        public Emisor Emisor {
            get { return this.emisorField; }
            set { this.emisorField = value; }
        }

        public Receptor_Fact_Exp Receptor {
            get { return this.receptorField; }
            set { this.receptorField = value; }
        }

        public Totales_Fact_Exp Totales {
            get { return this.totalesField; }
            set { this.totalesField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeERem {
        
        private System.DateTime tmstFirmaField;
        
        private CFEDefTypeERemEncabezado encabezadoField;
        
        private Item_Rem[] detalleField;
        
        private SubTotInfoSTI_Item[] subTotInfoField;
        
        private ReferenciaReferencia[] referenciaField;
        
        private CAEDataType cAEDataField;

        public CFEDefTypeERem() {
        }

        public System.DateTime TmstFirma {
            get { return this.tmstFirmaField; }
            set { this.tmstFirmaField = value; }
        }

        public CFEDefTypeERemEncabezado Encabezado {
            get { return this.encabezadoField; }
            set { this.encabezadoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Rem[] Detalle {
            get { return this.detalleField; }
            set { this.detalleField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get { return this.subTotInfoField; }
            set { this.subTotInfoField = value; }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get { return this.referenciaField; }
            set { this.referenciaField = value; }
        }

        public CAEDataType CAEData {
            get { return this.cAEDataField; }
            set { this.cAEDataField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeERemEncabezado {
        
        private IdDoc_Rem idDocField;
        
        private Emisor emisorField;
        
        private Receptor_Rem receptorField;
        
        private CFEDefTypeERemEncabezadoTotales totalesField;

        public CFEDefTypeERemEncabezado() {
        }

        public IdDoc_Rem IdDoc {
            get { return this.idDocField; }
            set { this.idDocField = value; }
        }

        public Emisor Emisor {
            get { return this.emisorField; }
            set { this.emisorField = value; }
        }

        public Receptor_Rem Receptor {
            get { return this.receptorField; }
            set { this.receptorField = value; }
        }

        public CFEDefTypeERemEncabezadoTotales Totales {
            get { return this.totalesField; }
            set { this.totalesField = value; }
        }
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://cfe.dgi.gub.uy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CFEDefTypeERemEncabezadoTotales {
        
        private string cantLinDetField;

        public CFEDefTypeERemEncabezadoTotales() {
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantLinDet {
            get { return this.cantLinDetField; }
            set { this.cantLinDetField = value; }
        }
    }
}
