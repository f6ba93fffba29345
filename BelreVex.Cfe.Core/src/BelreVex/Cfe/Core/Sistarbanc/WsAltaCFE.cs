namespace BelreVex.Cfe.Core.Sistarbanc {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", ConfigurationName="Sistarbanc.WsAltaCFE")]
    public interface WsAltaCFE {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        altaCFEResponse altaCFE(altaCFERequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<altaCFEResponse> altaCFEAsync(altaCFERequest request);
    }
}
