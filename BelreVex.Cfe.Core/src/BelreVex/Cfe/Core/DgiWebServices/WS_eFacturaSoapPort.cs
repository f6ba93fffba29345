using System;

namespace BelreVex.Cfe.Core.DgiWebServices
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dgi.gub.uy", ConfigurationName="DgiWebServices.WS_eFacturaSoapPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface WS_eFacturaSoapPort
    {
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA.EFACCONSULTARESTADOENVIO", ReplyAction="*")]
        EFACCONSULTARESTADOENVIOResponse EFACCONSULTARESTADOENVIO(EFACCONSULTARESTADOENVIORequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA.EFACRECEPCIONREPORTE", ReplyAction="*")]
        EFACRECEPCIONREPORTEResponse EFACRECEPCIONREPORTE(EFACRECEPCIONREPORTERequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA.EFACRECEPCIONSOBRE", ReplyAction="*")]
        EFACRECEPCIONSOBREResponse EFACRECEPCIONSOBRE(EFACRECEPCIONSOBRERequest request);
    }
}
