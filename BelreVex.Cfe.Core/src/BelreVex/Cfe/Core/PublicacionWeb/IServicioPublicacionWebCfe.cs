namespace BelreVex.Cfe.Core.PublicacionWeb {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PublicacionWeb.IServicioPublicacionWebCfe")]
    public interface IServicioPublicacionWebCfe {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicioPublicacionWebCfe/RegistrarCertificadoDeFirma", ReplyAction="http://tempuri.org/IServicioPublicacionWebCfe/RegistrarCertificadoDeFirmaResponse")]
        int RegistrarCertificadoDeFirma(string tokenAcceso, string rut, string emisor, string serial, string descripcion, string certificado);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicioPublicacionWebCfe/PublicarCfe", ReplyAction="http://tempuri.org/IServicioPublicacionWebCfe/PublicarCfeResponse")]
        int PublicarCfe(string tokenAcceso, string rut, int tipoCfe, string serieCfe, int numeroCfe, System.DateTime fechaFirma, System.DateTime fechaComprobante, string emisorCertificadoFirma, string serialCertificadoFirma, string codigoSeguridad, byte[] xmlComprimido, byte[] adendaComprimida);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicioPublicacionWebCfe/EchoTest", ReplyAction="http://tempuri.org/IServicioPublicacionWebCfe/EchoTestResponse")]
        int EchoTest(string tokenAcceso, string rut);
    }
}
