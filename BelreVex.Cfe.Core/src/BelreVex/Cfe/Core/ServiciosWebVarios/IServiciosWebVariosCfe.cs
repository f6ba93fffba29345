namespace BelreVex.Cfe.Core.ServiciosWebVarios {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiciosWebVarios.IServiciosWebVariosCfe")]
    public interface IServiciosWebVariosCfe {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiciosWebVariosCfe/ObtenerArchivoEmisoresDeDGI", ReplyAction="http://tempuri.org/IServiciosWebVariosCfe/ObtenerArchivoEmisoresDeDGIResponse")]
        RespuestaRequerimientoObtenerArchivoDeEmisores ObtenerArchivoEmisoresDeDGI(string tokenAcceso, string rut);
    }
}
