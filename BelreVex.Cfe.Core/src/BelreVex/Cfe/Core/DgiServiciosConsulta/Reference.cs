#pragma warning disable 1591

namespace BelreVex.Cfe.Core.DgiServiciosConsulta {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ConsultaRespuestaReporte : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long idReceptorField;

        public ConsultaRespuestaReporte()
        {
        }
        
        /// <remarks/>
        public long IdReceptor {
            get {
                return this.idReceptorField;
            }
            set {
                this.idReceptorField = value;
                this.RaisePropertyChanged("IdReceptor");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ACKConsultaEstadoCFE : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string estadoCFEField;
        
        private long idEmisorField;
        
        private long idReceptorField;
        
        private eFacParamConsulta paramConsultaField;

        public ACKConsultaEstadoCFE()
        {
        }
        
        /// <remarks/>
        public string EstadoCFE {
            get {
                return this.estadoCFEField;
            }
            set {
                this.estadoCFEField = value;
                this.RaisePropertyChanged("EstadoCFE");
            }
        }

        /// <remarks/>
        public long IdEmisor {
            get {
                return this.idEmisorField;
            }
            set {
                this.idEmisorField = value;
                this.RaisePropertyChanged("IdEmisor");
            }
        }

        /// <remarks/>
        public long IdReceptor {
            get {
                return this.idReceptorField;
            }
            set {
                this.idReceptorField = value;
                this.RaisePropertyChanged("IdReceptor");
            }
        }

        /// <remarks/>
        public eFacParamConsulta ParamConsulta {
            get {
                return this.paramConsultaField;
            }
            set {
                this.paramConsultaField = value;
                this.RaisePropertyChanged("ParamConsulta");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class eFacParamConsulta : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string tokenField;
        
        private System.DateTime fechahoraField;

        public eFacParamConsulta()
        {
        }
        
        /// <remarks/>
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
                this.RaisePropertyChanged("Token");
            }
        }

        /// <remarks/>
        public System.DateTime Fechahora {
            get {
                return this.fechahoraField;
            }
            set {
                this.fechahoraField = value;
                this.RaisePropertyChanged("Fechahora");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ACKConsultaEnviosSobre : object, System.ComponentModel.INotifyPropertyChanged {
        
        private DatosSobre[] coleccionDatosSobreField;

        public ACKConsultaEnviosSobre()
        {
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DatosSobre[] ColeccionDatosSobre {
            get {
                return this.coleccionDatosSobreField;
            }
            set {
                this.coleccionDatosSobreField = value;
                this.RaisePropertyChanged("ColeccionDatosSobre");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class DatosSobre : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string estadoSobreField;
        
        private System.DateTime fechaHoraSobreField;
        
        private long idEmisorField;
        
        private long idReceptorField;
        
        private eFacParamConsulta paramConsultaField;

        public DatosSobre()
        {
        }
        
        /// <remarks/>
        public string EstadoSobre {
            get {
                return this.estadoSobreField;
            }
            set {
                this.estadoSobreField = value;
                this.RaisePropertyChanged("EstadoSobre");
            }
        }

        /// <remarks/>
        public System.DateTime FechaHoraSobre {
            get {
                return this.fechaHoraSobreField;
            }
            set {
                this.fechaHoraSobreField = value;
                this.RaisePropertyChanged("FechaHoraSobre");
            }
        }

        /// <remarks/>
        public long IdEmisor {
            get {
                return this.idEmisorField;
            }
            set {
                this.idEmisorField = value;
                this.RaisePropertyChanged("IdEmisor");
            }
        }

        /// <remarks/>
        public long IdReceptor {
            get {
                return this.idReceptorField;
            }
            set {
                this.idReceptorField = value;
                this.RaisePropertyChanged("IdReceptor");
            }
        }

        /// <remarks/>
        public eFacParamConsulta ParamConsulta {
            get {
                return this.paramConsultaField;
            }
            set {
                this.paramConsultaField = value;
                this.RaisePropertyChanged("ParamConsulta");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ConsultaEnviosSobre : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long idEmisorField;
        
        private long idReceptorField;
        
        private System.DateTime fechaDesdeField;
        
        private System.DateTime fechaHastaField;

        public ConsultaEnviosSobre()
        {
        }
        
        /// <remarks/>
        public long IdEmisor {
            get {
                return this.idEmisorField;
            }
            set {
                this.idEmisorField = value;
                this.RaisePropertyChanged("IdEmisor");
            }
        }

        /// <remarks/>
        public long IdReceptor {
            get {
                return this.idReceptorField;
            }
            set {
                this.idReceptorField = value;
                this.RaisePropertyChanged("IdReceptor");
            }
        }

        /// <remarks/>
        public System.DateTime FechaDesde {
            get {
                return this.fechaDesdeField;
            }
            set {
                this.fechaDesdeField = value;
                this.RaisePropertyChanged("FechaDesde");
            }
        }

        /// <remarks/>
        public System.DateTime FechaHasta {
            get {
                return this.fechaHastaField;
            }
            set {
                this.fechaHastaField = value;
                this.RaisePropertyChanged("FechaHasta");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class DatosReporte : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long idEmisorField;
        
        private long idReceptorField;
        
        private string estadoField;
        
        private System.DateTime fechaHoraRecepcionField;

        public DatosReporte()
        {
        }
        
        /// <remarks/>
        public long IdEmisor {
            get {
                return this.idEmisorField;
            }
            set {
                this.idEmisorField = value;
                this.RaisePropertyChanged("IdEmisor");
            }
        }

        /// <remarks/>
        public long IdReceptor {
            get {
                return this.idReceptorField;
            }
            set {
                this.idReceptorField = value;
                this.RaisePropertyChanged("IdReceptor");
            }
        }

        /// <remarks/>
        public string Estado {
            get {
                return this.estadoField;
            }
            set {
                this.estadoField = value;
                this.RaisePropertyChanged("Estado");
            }
        }

        /// <remarks/>
        public System.DateTime FechaHoraRecepcion {
            get {
                return this.fechaHoraRecepcionField;
            }
            set {
                this.fechaHoraRecepcionField = value;
                this.RaisePropertyChanged("FechaHoraRecepcion");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ACKConsultaEnviosReporte : object, System.ComponentModel.INotifyPropertyChanged {
        
        private DatosReporte[] coleccionDatosReporteField;

        public ACKConsultaEnviosReporte()
        {
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DatosReporte[] ColeccionDatosReporte {
            get {
                return this.coleccionDatosReporteField;
            }
            set {
                this.coleccionDatosReporteField = value;
                this.RaisePropertyChanged("ColeccionDatosReporte");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dgi.gub.uy")]
    public class ConsultaEnviosReporte : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime fechaResumenField;
        
        private sbyte secuenciaField;
        
        private long idEmisorField;

        public ConsultaEnviosReporte()
        {
            this.secuenciaField = ((sbyte)(0));
            this.idEmisorField = ((long)(0));
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime FechaResumen {
            get {
                return this.fechaResumenField;
            }
            set {
                this.fechaResumenField = value;
                this.RaisePropertyChanged("FechaResumen");
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(typeof(sbyte), "0")]
        public sbyte Secuencia {
            get {
                return this.secuenciaField;
            }
            set {
                this.secuenciaField = value;
                this.RaisePropertyChanged("Secuencia");
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(typeof(long), "0")]
        public long IdEmisor {
            get {
                return this.idEmisorField;
            }
            set {
                this.idEmisorField = value;
                this.RaisePropertyChanged("IdEmisor");
            }
        }

        /// <remarks/>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Combine(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged;
                do {
                    propertyChanged = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler2 = ((System.ComponentModel.PropertyChangedEventHandler) (System.Delegate.Remove(propertyChanged, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, handler2, propertyChanged);
                }
                    while ((object)handler != (object)propertyChanged);
            }
        }
        
        /// <remarks/>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
