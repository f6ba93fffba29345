namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class CFEDefTypeERem_Exp {
        private CFEDefTypeERem_ExpEncabezado encabezadoField;

        private Item_Rem_Exp[] detalleField;

        private SubTotInfoSTI_Item[] subTotInfoField;

        private ReferenciaReferencia[] referenciaField;

        private CAEDataType cAEDataField;

        private System.DateTime tmstFirmaField;

        public CFEDefTypeERem_ExpEncabezado Encabezado {
            get {
                return this.encabezadoField;
            }
            set {
                this.encabezadoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Rem_Exp[] Detalle {
            get {
                return this.detalleField;
            }
            set {
                this.detalleField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get {
                return this.subTotInfoField;
            }
            set {
                this.subTotInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get {
                return this.referenciaField;
            }
            set {
                this.referenciaField = value;
            }
        }

        public CAEDataType CAEData {
            get {
                return this.cAEDataField;
            }
            set {
                this.cAEDataField = value;
            }
        }

        public System.DateTime TmstFirma {
            get {
                return this.tmstFirmaField;
            }
            set {
                this.tmstFirmaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class CFEDefTypeERem_ExpEncabezado {

        private IdDoc_Rem_Exp idDocField;

        private Emisor emisorField;

        private Receptor_Rem_Exp receptorField;

        private Totales_Rem_Exp totalesField;

        public IdDoc_Rem_Exp IdDoc {
            get {
                return this.idDocField;
            }
            set {
                this.idDocField = value;
            }
        }

        public Emisor Emisor {
            get {
                return this.emisorField;
            }
            set {
                this.emisorField = value;
            }
        }

        public Receptor_Rem_Exp Receptor {
            get {
                return this.receptorField;
            }
            set {
                this.receptorField = value;
            }
        }

        public Totales_Rem_Exp Totales {
            get {
                return this.totalesField;
            }
            set {
                this.totalesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class CFEDefTypeEResg {
        private CFEDefTypeEResgEncabezado encabezadoField;

        private Item_Resg[] detalleField;

        private SubTotInfoSTI_Item[] subTotInfoField;

        private ReferenciaReferencia[] referenciaField;

        private CAEDataType cAEDataField;

        private System.DateTime tmstFirmaField;

        public CFEDefTypeEResgEncabezado Encabezado {
            get {
                return this.encabezadoField;
            }
            set {
                this.encabezadoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Resg[] Detalle {
            get {
                return this.detalleField;
            }
            set {
                this.detalleField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get {
                return this.subTotInfoField;
            }
            set {
                this.subTotInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get {
                return this.referenciaField;
            }
            set {
                this.referenciaField = value;
            }
        }

        public CAEDataType CAEData {
            get {
                return this.cAEDataField;
            }
            set {
                this.cAEDataField = value;
            }
        }

        public System.DateTime TmstFirma {
            get {
                return this.tmstFirmaField;
            }
            set {
                this.tmstFirmaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class CFEDefTypeEResgEncabezado {
        private IdDoc_Resg idDocField;

        private Emisor emisorField;

        private Receptor_Resg receptorField;

        private Totales_Resg totalesField;

        public IdDoc_Resg IdDoc {
            get {
                return this.idDocField;
            }
            set {
                this.idDocField = value;
            }
        }

        public Emisor Emisor {
            get {
                return this.emisorField;
            }
            set {
                this.emisorField = value;
            }
        }

        public Receptor_Resg Receptor {
            get {
                return this.receptorField;
            }
            set {
                this.receptorField = value;
            }
        }

        public Totales_Resg Totales {
            get {
                return this.totalesField;
            }
            set {
                this.totalesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class CFEDefTypeETck {

        private CFEDefTypeETckEncabezado encabezadoField;

        private Item_Det_Fact[] detalleField;

        private SubTotInfoSTI_Item[] subTotInfoField;

        private DscRcgGlobalDRG_Item[] dscRcgGlobalField;

        private MediosPagoMedioPago[] mediosPagoField;

        private ReferenciaReferencia[] referenciaField;

        private Compl_FiscalType compl_FiscalField;

        private CAEDataType cAEDataField;

        private System.DateTime tmstFirmaField;

        public CFEDefTypeETckEncabezado Encabezado {
            get {
                return this.encabezadoField;
            }
            set {
                this.encabezadoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public Item_Det_Fact[] Detalle {
            get {
                return this.detalleField;
            }
            set {
                this.detalleField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("STI_Item", IsNullable=false)]
        public SubTotInfoSTI_Item[] SubTotInfo {
            get {
                return this.subTotInfoField;
            }
            set {
                this.subTotInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("DRG_Item", IsNullable=false)]
        public DscRcgGlobalDRG_Item[] DscRcgGlobal {
            get {
                return this.dscRcgGlobalField;
            }
            set {
                this.dscRcgGlobalField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MedioPago", IsNullable=false)]
        public MediosPagoMedioPago[] MediosPago {
            get {
                return this.mediosPagoField;
            }
            set {
                this.mediosPagoField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Referencia", IsNullable=false)]
        public ReferenciaReferencia[] Referencia {
            get {
                return this.referenciaField;
            }
            set {
                this.referenciaField = value;
            }
        }

        public Compl_FiscalType Compl_Fiscal {
            get {
                return this.compl_FiscalField;
            }
            set {
                this.compl_FiscalField = value;
            }
        }

        public CAEDataType CAEData {
            get {
                return this.cAEDataField;
            }
            set {
                this.cAEDataField = value;
            }
        }

        public System.DateTime TmstFirma {
            get {
                return this.tmstFirmaField;
            }
            set {
                this.tmstFirmaField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class CFEDefTypeETckEncabezado {
        private IdDoc_Tck idDocField;

        private Emisor emisorField;

        private Receptor_Tck receptorField;

        private Totales totalesField;

        public IdDoc_Tck IdDoc {
            get {
                return this.idDocField;
            }
            set {
                this.idDocField = value;
            }
        }

        public Emisor Emisor {
            get {
                return this.emisorField;
            }
            set {
                this.emisorField = value;
            }
        }

        public Receptor_Tck Receptor {
            get {
                return this.receptorField;
            }
            set {
                this.receptorField = value;
            }
        }

        public Totales Totales {
            get {
                return this.totalesField;
            }
            set {
                this.totalesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class EnvioCFE_entreEmpresas {

        private EnvioCFE_entreEmpresasCaratula caratulaField;

        private CFE_Empresas_Type[] cFE_AdendaField;

        private string versionField;

        public EnvioCFE_entreEmpresas()
        {
            this.versionField = "1.0";
        }
    
        public EnvioCFE_entreEmpresasCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CFE_Adenda")]
        public CFE_Empresas_Type[] CFE_Adenda {
            get {
                return this.cFE_AdendaField;
            }
            set {
                this.cFE_AdendaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.Xml.Serialization.XmlRootAttribute("Reporte", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public class ReporteDefType {
        private ReporteDefTypeCaratula caratulaField;

        private ReporteDefTypeRsmn_Tck rsmn_TckField;

        private ReporteDefTypeRsmn_Tck_Nota_Credito rsmn_Tck_Nota_CreditoField;

        private ReporteDefTypeRsmn_Tck_Nota_Debito rsmn_Tck_Nota_DebitoField;

        private ReporteDefTypeRsmn_Tck_Cont rsmn_Tck_ContField;

        private ReporteDefTypeRsmn_Tck_Cont_Nota_Credito rsmn_Tck_Cont_Nota_CreditoField;

        private ReporteDefTypeRsmn_Tck_Cont_Nota_Debito rsmn_Tck_Cont_Nota_DebitoField;

        private ReporteDefTypeRsmn_Tck_CtaAj rsmn_Tck_CtaAjField;

        private ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAj rsmn_Tck_Nota_Credito_CtaAjField;

        private ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAj rsmn_Tck_Nota_Debito_CtaAjField;

        private ReporteDefTypeRsmn_Tck_CtaAj_Cont rsmn_Tck_CtaAj_ContField;

        private ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_Credito rsmn_Tck_CtaAj_Cont_Nota_CreditoField;

        private ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_Debito rsmn_Tck_CtaAj_Cont_Nota_DebitoField;

        private ReporteDefTypeRsmn_Fac rsmn_FacField;

        private ReporteDefTypeRsmn_Fac_Nota_Credito rsmn_Fac_Nota_CreditoField;

        private ReporteDefTypeRsmn_Fac_Nota_Debito rsmn_Fac_Nota_DebitoField;

        private ReporteDefTypeRsmn_Fac_Cont rsmn_Fac_ContField;

        private ReporteDefTypeRsmn_Fac_Cont_Nota_Credito rsmn_Fac_Cont_Nota_CreditoField;

        private ReporteDefTypeRsmn_Fac_Cont_Nota_Debito rsmn_Fac_Cont_Nota_DebitoField;

        private ReporteDefTypeRsmn_Fac_CtaAj rsmn_Fac_CtaAjField;

        private ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAj rsmn_Fac_Nota_Credito_CtaAjField;

        private ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAj rsmn_Fac_Nota_Debito_CtaAjField;

        private ReporteDefTypeRsmn_Fac_CtaAj_Cont rsmn_Fac_CtaAj_ContField;

        private ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_Credito rsmn_Fac_CtaAj_Cont_Nota_CreditoField;

        private ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_Debito rsmn_Fac_CtaAj_Cont_Nota_DebitoField;

        private ReporteDefTypeRsmn_Fac_Exp rsmn_Fac_ExpField;

        private ReporteDefTypeRsmn_Fac_Exp_Nota_Credito rsmn_Fac_Exp_Nota_CreditoField;

        private ReporteDefTypeRsmn_Fac_Exp_Nota_Debito rsmn_Fac_Exp_Nota_DebitoField;

        private ReporteDefTypeRsmn_Fac_Exp_Cont rsmn_Fac_Exp_ContField;

        private ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_Credito rsmn_Fac_Exp_Cont_Nota_CreditoField;

        private ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_Debito rsmn_Fac_Exp_Cont_Nota_DebitoField;

        private ReporteDefTypeRsmn_Rem rsmn_RemField;

        private ReporteDefTypeRsmn_Rem_Cont rsmn_Rem_ContField;

        private ReporteDefTypeRsmn_Rem_Exp rsmn_Rem_ExpField;

        private ReporteDefTypeRsmn_Rem_Exp_Cont rsmn_Rem_Exp_ContField;

        private ReporteDefTypeRsmn_Resg rsmn_ResgField;

        private ReporteDefTypeRsmn_Resg_Cont rsmn_Resg_ContField;

        private ReporteDefTypeRsmn_Bol rsmn_BolField;

        private ReporteDefTypeRsmn_Bol_Nota_Credito rsmn_Bol_Nota_CreditoField;

        private ReporteDefTypeRsmn_Bol_Nota_Debito rsmn_Bol_Nota_DebitoField;

        private ReporteDefTypeRsmn_Bol_Cont rsmn_Bol_ContField;

        private ReporteDefTypeRsmn_Bol_Cont_Nota_Credito rsmn_Bol_Cont_Nota_CreditoField;

        private ReporteDefTypeRsmn_Bol_Cont_Nota_Debito rsmn_Bol_Cont_Nota_DebitoField;

        public ReporteDefType()
        {
        }

        public ReporteDefTypeCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck Rsmn_Tck
        {
            get
            {
                return this.rsmn_TckField;
            }
            set
            {
                this.rsmn_TckField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Nota_Credito Rsmn_Tck_Nota_Credito {
            get {
                return this.rsmn_Tck_Nota_CreditoField;
            }
            set {
                this.rsmn_Tck_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Nota_Debito Rsmn_Tck_Nota_Debito {
            get {
                return this.rsmn_Tck_Nota_DebitoField;
            }
            set {
                this.rsmn_Tck_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Cont Rsmn_Tck_Cont {
            get {
                return this.rsmn_Tck_ContField;
            }
            set {
                this.rsmn_Tck_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Cont_Nota_Credito Rsmn_Tck_Cont_Nota_Credito {
            get {
                return this.rsmn_Tck_Cont_Nota_CreditoField;
            }
            set {
                this.rsmn_Tck_Cont_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Cont_Nota_Debito Rsmn_Tck_Cont_Nota_Debito {
            get {
                return this.rsmn_Tck_Cont_Nota_DebitoField;
            }
            set {
                this.rsmn_Tck_Cont_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_CtaAj Rsmn_Tck_CtaAj {
            get {
                return this.rsmn_Tck_CtaAjField;
            }
            set {
                this.rsmn_Tck_CtaAjField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAj Rsmn_Tck_Nota_Credito_CtaAj {
            get {
                return this.rsmn_Tck_Nota_Credito_CtaAjField;
            }
            set {
                this.rsmn_Tck_Nota_Credito_CtaAjField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAj Rsmn_Tck_Nota_Debito_CtaAj {
            get {
                return this.rsmn_Tck_Nota_Debito_CtaAjField;
            }
            set {
                this.rsmn_Tck_Nota_Debito_CtaAjField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_CtaAj_Cont Rsmn_Tck_CtaAj_Cont {
            get {
                return this.rsmn_Tck_CtaAj_ContField;
            }
            set {
                this.rsmn_Tck_CtaAj_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_Credito Rsmn_Tck_CtaAj_Cont_Nota_Credito {
            get {
                return this.rsmn_Tck_CtaAj_Cont_Nota_CreditoField;
            }
            set {
                this.rsmn_Tck_CtaAj_Cont_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Tck_CtaAj_Cont_Nota_Debito Rsmn_Tck_CtaAj_Cont_Nota_Debito {
            get {
                return this.rsmn_Tck_CtaAj_Cont_Nota_DebitoField;
            }
            set {
                this.rsmn_Tck_CtaAj_Cont_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac Rsmn_Fac
        {
            get
            {
                return this.rsmn_FacField;
            }
            set
            {
                this.rsmn_FacField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Nota_Credito Rsmn_Fac_Nota_Credito {
            get {
                return this.rsmn_Fac_Nota_CreditoField;
            }
            set {
                this.rsmn_Fac_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Nota_Debito Rsmn_Fac_Nota_Debito {
            get {
                return this.rsmn_Fac_Nota_DebitoField;
            }
            set {
                this.rsmn_Fac_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Cont Rsmn_Fac_Cont {
            get {
                return this.rsmn_Fac_ContField;
            }
            set {
                this.rsmn_Fac_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Cont_Nota_Credito Rsmn_Fac_Cont_Nota_Credito {
            get {
                return this.rsmn_Fac_Cont_Nota_CreditoField;
            }
            set {
                this.rsmn_Fac_Cont_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Cont_Nota_Debito Rsmn_Fac_Cont_Nota_Debito {
            get {
                return this.rsmn_Fac_Cont_Nota_DebitoField;
            }
            set {
                this.rsmn_Fac_Cont_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_CtaAj Rsmn_Fac_CtaAj {
            get {
                return this.rsmn_Fac_CtaAjField;
            }
            set {
                this.rsmn_Fac_CtaAjField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAj Rsmn_Fac_Nota_Credito_CtaAj {
            get {
                return this.rsmn_Fac_Nota_Credito_CtaAjField;
            }
            set {
                this.rsmn_Fac_Nota_Credito_CtaAjField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAj Rsmn_Fac_Nota_Debito_CtaAj {
            get {
                return this.rsmn_Fac_Nota_Debito_CtaAjField;
            }
            set {
                this.rsmn_Fac_Nota_Debito_CtaAjField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_CtaAj_Cont Rsmn_Fac_CtaAj_Cont {
            get {
                return this.rsmn_Fac_CtaAj_ContField;
            }
            set {
                this.rsmn_Fac_CtaAj_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_Credito Rsmn_Fac_CtaAj_Cont_Nota_Credito {
            get {
                return this.rsmn_Fac_CtaAj_Cont_Nota_CreditoField;
            }
            set {
                this.rsmn_Fac_CtaAj_Cont_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_CtaAj_Cont_Nota_Debito Rsmn_Fac_CtaAj_Cont_Nota_Debito {
            get {
                return this.rsmn_Fac_CtaAj_Cont_Nota_DebitoField;
            }
            set {
                this.rsmn_Fac_CtaAj_Cont_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Exp Rsmn_Fac_Exp {
            get {
                return this.rsmn_Fac_ExpField;
            }
            set {
                this.rsmn_Fac_ExpField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Exp_Nota_Credito Rsmn_Fac_Exp_Nota_Credito {
            get {
                return this.rsmn_Fac_Exp_Nota_CreditoField;
            }
            set {
                this.rsmn_Fac_Exp_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Exp_Nota_Debito Rsmn_Fac_Exp_Nota_Debito {
            get {
                return this.rsmn_Fac_Exp_Nota_DebitoField;
            }
            set {
                this.rsmn_Fac_Exp_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Exp_Cont Rsmn_Fac_Exp_Cont {
            get {
                return this.rsmn_Fac_Exp_ContField;
            }
            set {
                this.rsmn_Fac_Exp_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_Credito Rsmn_Fac_Exp_Cont_Nota_Credito {
            get {
                return this.rsmn_Fac_Exp_Cont_Nota_CreditoField;
            }
            set {
                this.rsmn_Fac_Exp_Cont_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Fac_Exp_Cont_Nota_Debito Rsmn_Fac_Exp_Cont_Nota_Debito {
            get {
                return this.rsmn_Fac_Exp_Cont_Nota_DebitoField;
            }
            set {
                this.rsmn_Fac_Exp_Cont_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Rem Rsmn_Rem {
            get {
                return this.rsmn_RemField;
            }
            set {
                this.rsmn_RemField = value;
            }
        }

        public ReporteDefTypeRsmn_Rem_Cont Rsmn_Rem_Cont {
            get {
                return this.rsmn_Rem_ContField;
            }
            set {
                this.rsmn_Rem_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Rem_Exp Rsmn_Rem_Exp {
            get {
                return this.rsmn_Rem_ExpField;
            }
            set {
                this.rsmn_Rem_ExpField = value;
            }
        }

        public ReporteDefTypeRsmn_Rem_Exp_Cont Rsmn_Rem_Exp_Cont {
            get {
                return this.rsmn_Rem_Exp_ContField;
            }
            set {
                this.rsmn_Rem_Exp_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Resg Rsmn_Resg {
            get {
                return this.rsmn_ResgField;
            }
            set {
                this.rsmn_ResgField = value;
            }
        }

        public ReporteDefTypeRsmn_Resg_Cont Rsmn_Resg_Cont {
            get {
                return this.rsmn_Resg_ContField;
            }
            set {
                this.rsmn_Resg_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Bol Rsmn_Bol {
            get {
                return this.rsmn_BolField;
            }
            set {
                this.rsmn_BolField = value;
            }
        }

        public ReporteDefTypeRsmn_Bol_Nota_Credito Rsmn_Bol_Nota_Credito {
            get {
                return this.rsmn_Bol_Nota_CreditoField;
            }
            set {
                this.rsmn_Bol_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Bol_Nota_Debito Rsmn_Bol_Nota_Debito {
            get {
                return this.rsmn_Bol_Nota_DebitoField;
            }
            set {
                this.rsmn_Bol_Nota_DebitoField = value;
            }
        }

        public ReporteDefTypeRsmn_Bol_Cont Rsmn_Bol_Cont {
            get {
                return this.rsmn_Bol_ContField;
            }
            set {
                this.rsmn_Bol_ContField = value;
            }
        }

        public ReporteDefTypeRsmn_Bol_Cont_Nota_Credito Rsmn_Bol_Cont_Nota_Credito {
            get {
                return this.rsmn_Bol_Cont_Nota_CreditoField;
            }
            set {
                this.rsmn_Bol_Cont_Nota_CreditoField = value;
            }
        }

        public ReporteDefTypeRsmn_Bol_Cont_Nota_Debito Rsmn_Bol_Cont_Nota_Debito {
            get {
                return this.rsmn_Bol_Cont_Nota_DebitoField;
            }
            set {
                this.rsmn_Bol_Cont_Nota_DebitoField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public class ReporteDefTypeCaratula {
        private string rUCEmisorField;

        private System.DateTime fechaResumenField;

        private string iDEmisorField;

        private string secEnvioField;

        private System.DateTime tmstFirmaEnvField;

        private string cantComprobantesField;

        private string versionField;

        public ReporteDefTypeCaratula()
        {
            this.versionField = "1.0";
        }

        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FechaResumen {
            get {
                return this.fechaResumenField;
            }
            set {
                this.fechaResumenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDEmisor {
            get {
                return this.iDEmisorField;
            }
            set {
                this.iDEmisorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string SecEnvio {
            get {
                return this.secEnvioField;
            }
            set {
                this.secEnvioField = value;
            }
        }

        public System.DateTime TmstFirmaEnv {
            get {
                return this.tmstFirmaEnvField;
            }
            set {
                this.tmstFirmaEnvField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantComprobantes {
            get {
                return this.cantComprobantesField;
            }
            set {
                this.cantComprobantesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public class RsmnData_Bol_Cont {
        private Montos_BolMnts_Bol_Item[] montosField;

        private string cantCFCEmiField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_Bol_Item", IsNullable=false)]
        public Montos_BolMnts_Bol_Item[] Montos {
            get {
                return this.montosField;
            }
            set {
                this.montosField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantCFCEmi {
            get {
                return this.cantCFCEmiField;
            }
            set {
                this.cantCFCEmiField = value;
            }
        }
    }
}
