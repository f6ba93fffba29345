namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public partial class RsmnData_Bol {
        private Montos_BolMnts_Bol_Item[] montosField;
        
        private string cantDocsUtilField;
        
        private string cantDocsAnuladosField;
        
        private string cantDocsEmiField;
        
        private RngDocsUtilRDU_Item[] rngDocsUtilField;
        
        private RngDocsAnuladosRDA_Item[] rngDocsAnuladosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_Bol_Item", IsNullable=false)]
        public Montos_BolMnts_Bol_Item[] Montos {
            get {
                return this.montosField;
            }
            set {
                this.montosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantDocsUtil {
            get {
                return this.cantDocsUtilField;
            }
            set {
                this.cantDocsUtilField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantDocsAnulados {
            get {
                return this.cantDocsAnuladosField;
            }
            set {
                this.cantDocsAnuladosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CantDocsEmi {
            get {
                return this.cantDocsEmiField;
            }
            set {
                this.cantDocsEmiField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("RDU_Item", IsNullable=false)]
        public RngDocsUtilRDU_Item[] RngDocsUtil {
            get {
                return this.rngDocsUtilField;
            }
            set {
                this.rngDocsUtilField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("RDA_Item", IsNullable=false)]
        public RngDocsAnuladosRDA_Item[] RngDocsAnulados {
            get {
                return this.rngDocsAnuladosField;
            }
            set {
                this.rngDocsAnuladosField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public partial class RngDocsUtilRDU_Item {
        private string serieField;
        
        private string nroDesdeField;
        
        private string nroHastaField;
        
        /// <remarks/>
        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string NroDesde {
            get {
                return this.nroDesdeField;
            }
            set {
                this.nroDesdeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string NroHasta {
            get {
                return this.nroHastaField;
            }
            set {
                this.nroHastaField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public partial class RngDocsAnuladosRDA_Item {
        private string serieField;
        
        private string nroDesdeField;
        
        private string nroHastaField;
        
        /// <remarks/>
        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string NroDesde {
            get {
                return this.nroDesdeField;
            }
            set {
                this.nroDesdeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string NroHasta {
            get {
                return this.nroHastaField;
            }
            set {
                this.nroHastaField = value;
            }
        }
    }
}
