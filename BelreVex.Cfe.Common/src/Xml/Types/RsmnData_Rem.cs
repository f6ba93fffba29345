namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    public partial class RsmnData_Rem {
        private Montos_RemMnts_Rem_Item[] montosField;
        
        private string cantDocsUtilField;
        
        private string cantDocsAnuladosField;
        
        private string cantDocsEmiField;
        
        private RngDocsUtilRDU_Item[] rngDocsUtilField;
        
        private RngDocsAnuladosRDA_Item[] rngDocsAnuladosField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Mnts_Rem_Item", IsNullable=false)]
        public Montos_RemMnts_Rem_Item[] Montos {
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
}
