namespace BelreVex.Cfe.Common.Xml.Types
{
    using System;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy")]
    [System.Xml.Serialization.XmlRootAttribute("ACKCFE", Namespace="http://cfe.dgi.gub.uy", IsNullable=false)]
    public partial class ACKCFEdefType {
        
        private ACKCFEdefTypeCaratula caratulaField;
        
        private ACKCFEdefTypeACKCFE_Det[] aCKCFE_DetField;
        
        private string versionField;

        public ACKCFEdefType() {
            this.versionField = "1.0";
        }
        
        /// <remarks/>
        public ACKCFEdefTypeCaratula Caratula {
            get {
                return this.caratulaField;
            }
            set {
                this.caratulaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ACKCFE_Det")]
        public ACKCFEdefTypeACKCFE_Det[] ACKCFE_Det {
            get {
                return this.aCKCFE_DetField;
            }
            set {
                this.aCKCFE_DetField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://cfe.dgi.gub.uy")]
    public partial class ACKCFEdefTypeCaratula {
        
        private string rUCReceptorField;
        
        private string rUCEmisorField;
        
        private string iDRespuestaField;
        
        private string nomArchField;
        
        private System.DateTime fecHRecibidoField;
        
        private string iDEmisorField;
        
        private string iDReceptorField;
        
        private string cantenSobreField;
        
        private string cantRespondenField;
        
        private string cantCFEAceptadosField;
        
        private string cantCFERechazadosField;
        
        private string cantCFCAceptadosField;

        private string cantCFCObservadosField;

        private string cantOtrosRechazadosField;

        private System.DateTime tmstField;

        /// <remarks/>
        public string RUCReceptor {
            get {
                return this.rUCReceptorField;
            }
            set {
                this.rUCReceptorField = value;
            }
        }
        
        /// <remarks/>
        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDRespuesta {
            get {
                return this.iDRespuestaField;
            }
            set {
                this.iDRespuestaField = value;
            }
        }
        
        /// <remarks/>
        public string NomArch {
            get {
                return this.nomArchField;
            }
            set {
                this.nomArchField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime FecHRecibido {
            get {
                return this.fecHRecibidoField;
            }
            set {
                this.fecHRecibidoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDEmisor {
            get {
                return this.iDEmisorField;
            }
            set {
                this.iDEmisorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDReceptor {
            get {
                return this.iDReceptorField;
            }
            set {
                this.iDReceptorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantenSobre {
            get {
                return this.cantenSobreField;
            }
            set {
                this.cantenSobreField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantResponden {
            get {
                return this.cantRespondenField;
            }
            set {
                this.cantRespondenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFEAceptados {
            get {
                return this.cantCFEAceptadosField;
            }
            set {
                this.cantCFEAceptadosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFERechazados {
            get {
                return this.cantCFERechazadosField;
            }
            set {
                this.cantCFERechazadosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFCAceptados {
            get {
                return this.cantCFCAceptadosField;
            }
            set {
                this.cantCFCAceptadosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFCObservados {
            get {
                return this.cantCFCObservadosField;
            }
            set {
                this.cantCFCObservadosField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantOtrosRechazados {
            get {
                return this.cantOtrosRechazadosField;
            }
            set {
                this.cantOtrosRechazadosField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Tmst {
            get {
                return this.tmstField;
            }
            set {
                this.tmstField = value;
            }
        }
    }
}
