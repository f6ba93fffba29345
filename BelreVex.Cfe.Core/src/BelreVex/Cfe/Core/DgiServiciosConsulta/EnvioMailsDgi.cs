using System;

namespace BelreVex.Cfe.Core.DgiServiciosConsulta
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ConsultaCFERecibidos : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string rUCEmisorField;
        
        private short tipoCFEField;
        
        private string serieField;
        
        private int nroField;
        
        private System.DateTime fechaDesdeField;
        
        private System.DateTime fechaHastaField;
        
        public string RUCEmisor {
            get {
                return this.rUCEmisorField;
            }
            set {
                this.rUCEmisorField = value;
                this.RaisePropertyChanged("RUCEmisor");
            }
        }
        
        public short TipoCFE {
            get {
                return this.tipoCFEField;
            }
            set {
                this.tipoCFEField = value;
                this.RaisePropertyChanged("TipoCFE");
            }
        }
        
        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
                this.RaisePropertyChanged("Serie");
            }
        }
        
        public int Nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
                this.RaisePropertyChanged("Nro");
            }
        }
        
        public System.DateTime FechaDesde {
            get {
                return this.fechaDesdeField;
            }
            set {
                this.fechaDesdeField = value;
                this.RaisePropertyChanged("FechaDesde");
            }
        }
        
        public System.DateTime FechaHasta {
            get {
                return this.fechaHastaField;
            }
            set {
                this.fechaHastaField = value;
                this.RaisePropertyChanged("FechaHasta");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="RucEmisoresMail.RucEmisoresMailItem", Namespace="http://dgi.gub.uy")]
    public class RucEmisoresMailRucEmisoresMailItem : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string rUCField;
        
        private string dENOMINACIONField;
        
        private System.DateTime fECHA_INICIOField;
        
        private System.DateTime fECHA_FINField;
        
        private string mAILField;
        
        public string RUC {
            get {
                return this.rUCField;
            }
            set {
                this.rUCField = value;
                this.RaisePropertyChanged("RUC");
            }
        }
        
        public string DENOMINACION {
            get {
                return this.dENOMINACIONField;
            }
            set {
                this.dENOMINACIONField = value;
                this.RaisePropertyChanged("DENOMINACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FECHA_INICIO {
            get {
                return this.fECHA_INICIOField;
            }
            set {
                this.fECHA_INICIOField = value;
                this.RaisePropertyChanged("FECHA_INICIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FECHA_FIN {
            get {
                return this.fECHA_FINField;
            }
            set {
                this.fECHA_FINField = value;
                this.RaisePropertyChanged("FECHA_FIN");
            }
        }
        
        public string MAIL {
            get {
                return this.mAILField;
            }
            set {
                this.mAILField = value;
                this.RaisePropertyChanged("MAIL");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
