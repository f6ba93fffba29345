using System;

namespace BelreVex.Cfe.Core.DgiActualizacionDatos
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dgi.gub.uy", ConfigurationName="DgiActualizacionDatos.WS_eFacSolicitudSoapPort")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface WS_eFacSolicitudSoapPort
    {
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACSOLICITUD.EFACSOLACTUALIZARCONTACTO", ReplyAction="*")]
        EFACSOLACTUALIZARCONTACTOResponse EFACSOLACTUALIZARCONTACTO(EFACSOLACTUALIZARCONTACTORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://dgi.gub.uyaction/AWS_EFACSOLICITUD.EFACSOLACTUALIZARCONTACTO", ReplyAction="*")]
        System.Threading.Tasks.Task<EFACSOLACTUALIZARCONTACTOResponse> EFACSOLACTUALIZARCONTACTOAsync(EFACSOLACTUALIZARCONTACTORequest request);
    }
}
