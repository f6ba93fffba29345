namespace BelreVex.Cfe.Core.DgiWebServices {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WS_eFacturaSoapPortClient : System.ServiceModel.ClientBase<WS_eFacturaSoapPort>, WS_eFacturaSoapPort {

        public WS_eFacturaSoapPortClient() {
        }

        public WS_eFacturaSoapPortClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public WS_eFacturaSoapPortClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public WS_eFacturaSoapPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public WS_eFacturaSoapPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACCONSULTARESTADOENVIOResponse WS_eFacturaSoapPort.EFACCONSULTARESTADOENVIO(EFACCONSULTARESTADOENVIORequest request) {
            return base.Channel.EFACCONSULTARESTADOENVIO(request);
        }

        public Data EFACCONSULTARESTADOENVIO(Data Datain) {
            EFACCONSULTARESTADOENVIORequest inValue = new EFACCONSULTARESTADOENVIORequest();
            inValue.Datain = Datain;
            EFACCONSULTARESTADOENVIOResponse retVal = ((WS_eFacturaSoapPort)(this)).EFACCONSULTARESTADOENVIO(inValue);
            return retVal.Dataout;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACRECEPCIONREPORTEResponse WS_eFacturaSoapPort.EFACRECEPCIONREPORTE(EFACRECEPCIONREPORTERequest request) {
            return base.Channel.EFACRECEPCIONREPORTE(request);
        }

        public Data EFACRECEPCIONREPORTE(Data Datain) {
            EFACRECEPCIONREPORTERequest inValue = new EFACRECEPCIONREPORTERequest();
            inValue.Datain = Datain;
            EFACRECEPCIONREPORTEResponse retVal = ((WS_eFacturaSoapPort)(this)).EFACRECEPCIONREPORTE(inValue);
            return retVal.Dataout;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EFACRECEPCIONSOBREResponse WS_eFacturaSoapPort.EFACRECEPCIONSOBRE(EFACRECEPCIONSOBRERequest request) {
            return base.Channel.EFACRECEPCIONSOBRE(request);
        }

        public Data EFACRECEPCIONSOBRE(Data Datain) {
            EFACRECEPCIONSOBRERequest inValue = new EFACRECEPCIONSOBRERequest();
            inValue.Datain = Datain;
            EFACRECEPCIONSOBREResponse retVal = ((WS_eFacturaSoapPort)(this)).EFACRECEPCIONSOBRE(inValue);
            return retVal.Dataout;
        }
    }
}
