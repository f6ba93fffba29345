namespace BelreVex.Cfe.Core.PublicacionWeb
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServicioPublicacionWebCfeClient : System.ServiceModel.ClientBase<global::BelreVex.Cfe.Core.PublicacionWeb.IServicioPublicacionWebCfe>, global::BelreVex.Cfe.Core.PublicacionWeb.IServicioPublicacionWebCfe {
        
        public ServicioPublicacionWebCfeClient() {
        }
        
        public ServicioPublicacionWebCfeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServicioPublicacionWebCfeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicioPublicacionWebCfeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicioPublicacionWebCfeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int RegistrarCertificadoDeFirma(string tokenAcceso, string rut, string emisor, string serial, string descripcion, string certificado) {
            return base.Channel.RegistrarCertificadoDeFirma(tokenAcceso, rut, emisor, serial, descripcion, certificado);
        }
        
        public int PublicarCfe(string tokenAcceso, string rut, int tipoCfe, string serieCfe, int numeroCfe, System.DateTime fechaFirma, System.DateTime fechaComprobante, string emisorCertificadoFirma, string serialCertificadoFirma, string codigoSeguridad, byte[] xmlComprimido, byte[] adendaComprimida) {
            return base.Channel.PublicarCfe(tokenAcceso, rut, tipoCfe, serieCfe, numeroCfe, fechaFirma, fechaComprobante, emisorCertificadoFirma, serialCertificadoFirma, codigoSeguridad, xmlComprimido, adendaComprimida);
        }
        
        public int EchoTest(string tokenAcceso, string rut) {
            return base.Channel.EchoTest(tokenAcceso, rut);
        }
    }
}
#pragma warning restore 1591
