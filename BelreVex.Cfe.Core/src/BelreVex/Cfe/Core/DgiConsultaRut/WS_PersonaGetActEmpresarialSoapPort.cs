using System;

namespace BelreVex.Cfe.Core.DgiConsultaRut
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="DGI_Modernizacion_Consolidado", ConfigurationName="DgiConsultaRut.WS_PersonaGetActEmpresarialSoapPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface WS_PersonaGetActEmpresarialSoapPort
    {
        [System.ServiceModel.OperationContractAttribute(Action="DGI_Modernizacion_Consolidadoaction/AWS_PERSONAGETACTEMPRESARIAL.Execute", ReplyAction="*")]
        ExecuteResponse Execute(ExecuteRequest request);
    }
}
