namespace BelreVex.Cfe.Common.Xml.Types {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cfe.dgi.gub.uy", AnonymousType=true)]
    public class ACKCFEdefType_PartesCaratula {
        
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
        
        public string RUCReceptor {
            get {
                return this.rUCReceptorField;
            }
            set {
                this.rUCReceptorField = value;
            }
        }
        
        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string IDRespuesta {
            get {
                return this.iDRespuestaField;
            }
            set {
                this.iDRespuestaField = value;
            }
        }
        
        public string NomArch {
            get {
                return this.nomArchField;
            }
            set {
                this.nomArchField = value;
            }
        }
        
        public System.DateTime FecHRecibido {
            get {
                return this.fecHRecibidoField;
            }
            set {
                this.fecHRecibidoField = value;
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
        public string IDReceptor {
            get {
                return this.iDReceptorField;
            }
            set {
                this.iDReceptorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantenSobre {
            get {
                return this.cantenSobreField;
            }
            set {
                this.cantenSobreField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantResponden {
            get {
                return this.cantRespondenField;
            }
            set {
                this.cantRespondenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFEAceptados {
            get {
                return this.cantCFEAceptadosField;
            }
            set {
                this.cantCFEAceptadosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFERechazados {
            get {
                return this.cantCFERechazadosField;
            }
            set {
                this.cantCFERechazadosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFCAceptados {
            get {
                return this.cantCFCAceptadosField;
            }
            set {
                this.cantCFCAceptadosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantCFCObservados {
            get {
                return this.cantCFCObservadosField;
            }
            set {
                this.cantCFCObservadosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CantOtrosRechazados {
            get {
                return this.cantOtrosRechazadosField;
            }
            set {
                this.cantOtrosRechazadosField = value;
            }
        }
        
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
