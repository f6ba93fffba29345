namespace BelreVex.Cfe.Core.DgiServiciosConsulta {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WS_eFactura_ConsultasSoapPortClient : System.ServiceModel.ClientBase<WS_eFactura_ConsultasSoapPort>, WS_eFactura_ConsultasSoapPort {
        
        public WS_eFactura_ConsultasSoapPortClient() {
        }
        
        public WS_eFactura_ConsultasSoapPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WS_eFactura_ConsultasSoapPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WS_eFactura_ConsultasSoapPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WS_eFactura_ConsultasSoapPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARCFERECIBIDOSResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARCFERECIBIDOS(EFACCONSULTARCFERECIBIDOSRequest request) {
            return base.Channel.EFACCONSULTARCFERECIBIDOS(request);
        }
        
        public ACKConsultaCFERecibidos EFACCONSULTARCFERECIBIDOS(ConsultaCFERecibidos Consultacferecibidos) {
            EFACCONSULTARCFERECIBIDOSRequest inValue = new EFACCONSULTARCFERECIBIDOSRequest();
            inValue.Consultacferecibidos = Consultacferecibidos;
            EFACCONSULTARCFERECIBIDOSResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARCFERECIBIDOS(inValue);
            return retVal.Ackconsultacferecibidos;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARENVIOSCFEResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARENVIOSCFE(EFACCONSULTARENVIOSCFERequest request) {
            return base.Channel.EFACCONSULTARENVIOSCFE(request);
        }
        
        public ACKConsultaEnviosCFE EFACCONSULTARENVIOSCFE(CFEId Cfeid) {
            EFACCONSULTARENVIOSCFERequest inValue = new EFACCONSULTARENVIOSCFERequest();
            inValue.Cfeid = Cfeid;
            EFACCONSULTARENVIOSCFEResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARENVIOSCFE(inValue);
            return retVal.Ackconsultaenvioscfe;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARENVIOSREPORTEResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARENVIOSREPORTE(EFACCONSULTARENVIOSREPORTERequest request) {
            return base.Channel.EFACCONSULTARENVIOSREPORTE(request);
        }
        
        public ACKConsultaEnviosReporte EFACCONSULTARENVIOSREPORTE(ConsultaEnviosReporte Consultaenviosreporte) {
            EFACCONSULTARENVIOSREPORTERequest inValue = new EFACCONSULTARENVIOSREPORTERequest();
            inValue.Consultaenviosreporte = Consultaenviosreporte;
            EFACCONSULTARENVIOSREPORTEResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARENVIOSREPORTE(inValue);
            return retVal.Ackconsultaenviosreporte;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARENVIOSSOBREResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARENVIOSSOBRE(EFACCONSULTARENVIOSSOBRERequest request) {
            return base.Channel.EFACCONSULTARENVIOSSOBRE(request);
        }
        
        public ACKConsultaEnviosSobre EFACCONSULTARENVIOSSOBRE(ConsultaEnviosSobre Consultaenviossobre) {
            EFACCONSULTARENVIOSSOBRERequest inValue = new EFACCONSULTARENVIOSSOBRERequest();
            inValue.Consultaenviossobre = Consultaenviossobre;
            EFACCONSULTARENVIOSSOBREResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARENVIOSSOBRE(inValue);
            return retVal.Ackconsultaenviossobre;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARESTADOCFEResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARESTADOCFE(EFACCONSULTARESTADOCFERequest request) {
            return base.Channel.EFACCONSULTARESTADOCFE(request);
        }
        
        public ACKConsultaEstadoCFE EFACCONSULTARESTADOCFE(CFEId Cfeid) {
            EFACCONSULTARESTADOCFERequest inValue = new EFACCONSULTARESTADOCFERequest();
            inValue.Cfeid = Cfeid;
            EFACCONSULTARESTADOCFEResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARESTADOCFE(inValue);
            return retVal.Ackconsultaestadocfe;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARRESPUESTAREPORTEResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARRESPUESTAREPORTE(EFACCONSULTARRESPUESTAREPORTERequest request) {
            return base.Channel.EFACCONSULTARRESPUESTAREPORTE(request);
        }
        
        public string EFACCONSULTARRESPUESTAREPORTE(ConsultaRespuestaReporte Consultarespuestareporte) {
            EFACCONSULTARRESPUESTAREPORTERequest inValue = new EFACCONSULTARRESPUESTAREPORTERequest();
            inValue.Consultarespuestareporte = Consultarespuestareporte;
            EFACCONSULTARRESPUESTAREPORTEResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARRESPUESTAREPORTE(inValue);
            return retVal.Ackrepdiario;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARRUCEMISORESResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARRUCEMISORES(EFACCONSULTARRUCEMISORESRequest request) {
            return base.Channel.EFACCONSULTARRUCEMISORES(request);
        }
        
        public RucEmisoresMailRucEmisoresMailItem[] EFACCONSULTARRUCEMISORES(ConsultaRUCEmisores Consultarucemisores) {
            EFACCONSULTARRUCEMISORESRequest inValue = new EFACCONSULTARRUCEMISORESRequest();
            inValue.Consultarucemisores = Consultarucemisores;
            EFACCONSULTARRUCEMISORESResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARRUCEMISORES(inValue);
            return retVal.Rucemisoresmail;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARRUCEMISORESTRANSICIONResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARRUCEMISORESTRANSICION(EFACCONSULTARRUCEMISORESTRANSICIONRequest request) {
            return base.Channel.EFACCONSULTARRUCEMISORESTRANSICION(request);
        }
        
        public RucEmisoresMailRucEmisoresMailItem[] EFACCONSULTARRUCEMISORESTRANSICION(ConsultaRUCEmisores Consultarucemisores) {
            EFACCONSULTARRUCEMISORESTRANSICIONRequest inValue = new EFACCONSULTARRUCEMISORESTRANSICIONRequest();
            inValue.Consultarucemisores = Consultarucemisores;
            EFACCONSULTARRUCEMISORESTRANSICIONResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARRUCEMISORESTRANSICION(inValue);
            return retVal.Rucemisoresmail;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse WS_eFactura_ConsultasSoapPort.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDORequest request) {
            return base.Channel.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(request);
        }
        
        public string EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(ConsultaRUCEmisores Consultarucemisores) {
            EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDORequest inValue = new EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDORequest();
            inValue.Consultarucemisores = Consultarucemisores;
            EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse retVal = ((WS_eFactura_ConsultasSoapPort)(this)).EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(inValue);
            return retVal.Rucemisorestransicionmailcomprimido;
        }
    }
}
