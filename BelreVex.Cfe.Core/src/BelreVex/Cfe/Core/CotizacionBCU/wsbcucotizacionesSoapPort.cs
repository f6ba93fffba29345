using System;

namespace BelreVex.Cfe.Core.CotizacionBCU
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="Cotiza", ConfigurationName="CotizacionBCU.wsbcucotizacionesSoapPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface wsbcucotizacionesSoapPort
    {
        [System.ServiceModel.OperationContractAttribute(Action="Cotizaaction/AWSBCUCOTIZACIONES.Execute", ReplyAction="*")]
        ExecuteResponse Execute(ExecuteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="Cotizaaction/AWSBCUCOTIZACIONES.Execute", ReplyAction="*")]
        System.Threading.Tasks.Task<ExecuteResponse> ExecuteAsync(ExecuteRequest request);
    }
}
