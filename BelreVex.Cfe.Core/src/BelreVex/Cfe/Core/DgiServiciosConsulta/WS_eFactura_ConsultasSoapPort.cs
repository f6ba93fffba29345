using System;

namespace BelreVex.Cfe.Core.DgiServiciosConsulta
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dgi.gub.uy", ConfigurationName="DgiServiciosConsulta.WS_eFactura_ConsultasSoapPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface WS_eFactura_ConsultasSoapPort
    {
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARCFERECIBIDOS", ReplyAction="*")]
        EFACCONSULTARCFERECIBIDOSResponse EFACCONSULTARCFERECIBIDOS(EFACCONSULTARCFERECIBIDOSRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARENVIOSCFE", ReplyAction="*")]
        EFACCONSULTARENVIOSCFEResponse EFACCONSULTARENVIOSCFE(EFACCONSULTARENVIOSCFERequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARENVIOSREPORTE", ReplyAction="*")]
        EFACCONSULTARENVIOSREPORTEResponse EFACCONSULTARENVIOSREPORTE(EFACCONSULTARENVIOSREPORTERequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARENVIOSSOBRE", ReplyAction="*")]
        EFACCONSULTARENVIOSSOBREResponse EFACCONSULTARENVIOSSOBRE(EFACCONSULTARENVIOSSOBRERequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARESTADOCFE", ReplyAction="*")]
        EFACCONSULTARESTADOCFEResponse EFACCONSULTARESTADOCFE(EFACCONSULTARESTADOCFERequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARRESPUESTAREPORTE", ReplyAction="*")]
        EFACCONSULTARRESPUESTAREPORTEResponse EFACCONSULTARRESPUESTAREPORTE(EFACCONSULTARRESPUESTAREPORTERequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARRUCEMISORES", ReplyAction="*")]
        EFACCONSULTARRUCEMISORESResponse EFACCONSULTARRUCEMISORES(EFACCONSULTARRUCEMISORESRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARRUCEMISORESTRANSICION", ReplyAction="*")]
        EFACCONSULTARRUCEMISORESTRANSICIONResponse EFACCONSULTARRUCEMISORESTRANSICION(EFACCONSULTARRUCEMISORESTRANSICIONRequest request);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACTURA_CONSULTAS.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO", ReplyAction="*")]
        EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDORequest request);
    }
}
