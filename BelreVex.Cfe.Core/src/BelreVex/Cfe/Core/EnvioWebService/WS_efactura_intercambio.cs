using System;

namespace BelreVex.Cfe.Core.EnvioWebService
{
    [System.ServiceModel.ServiceContract(Namespace = "http://dgi.gub.uy", ConfigurationName = "EnvioWebService.WS_efactura_intercambio")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface WS_efactura_intercambio
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.SOBRE", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.SOBREResponse")]
        WS_eFactura_IntercambioSOBREResponse WS_eFactura_IntercambioSOBRE(WS_eFactura_IntercambioSOBRERequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.SOBRE", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.SOBREResponse")]
        System.Threading.Tasks.Task<WS_eFactura_IntercambioSOBREResponse> WS_eFactura_IntercambioSOBREAsync(WS_eFactura_IntercambioSOBRERequest request);


        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.RESPUESTASOBRE", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.RESPUESTASOBREResponse")]
        WS_eFactura_IntercambioRESPUESTASOBREResponse WS_eFactura_IntercambioRESPUESTASOBRE(WS_eFactura_IntercambioRESPUESTASOBRERequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.RESPUESTASOBRE", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.RESPUESTASOBREResponse")]
        System.Threading.Tasks.Task<WS_eFactura_IntercambioRESPUESTASOBREResponse> WS_eFactura_IntercambioRESPUESTASOBREAsync(WS_eFactura_IntercambioRESPUESTASOBRERequest request);


        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.RESPUESTACFES", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.RESPUESTACFESResponse")]
        WS_eFactura_IntercambioRESPUESTACFESResponse WS_eFactura_IntercambioRESPUESTACFES(WS_eFactura_IntercambioRESPUESTACFESRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.RESPUESTACFES", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.RESPUESTACFESResponse")]
        System.Threading.Tasks.Task<WS_eFactura_IntercambioRESPUESTACFESResponse> WS_eFactura_IntercambioRESPUESTACFESAsync(WS_eFactura_IntercambioRESPUESTACFESRequest request);


        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.NOTIFICACIONANULACIONCFE", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.NOTIFICACIONANULACIONCFEResponse")]
        WS_eFactura_IntercambioNOTIFICACIONANULACIONCFEResponse WS_eFactura_IntercambioNOTIFICACIONANULACIONCFE(WS_eFactura_IntercambioNOTIFICACIONANULACIONCFERequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://dgi.gub.uyaction/AWS_EFACTURA_INTERCAMBIO.NOTIFICACIONANULACIONCFE", ReplyAction = "http://dgi.gub.uy/WS_efactura_intercambio/WS_eFactura_Intercambio.NOTIFICACIONANULACIONCFEResponse")]
        System.Threading.Tasks.Task<WS_eFactura_IntercambioNOTIFICACIONANULACIONCFEResponse> WS_eFactura_IntercambioNOTIFICACIONANULACIONCFEAsync(WS_eFactura_IntercambioNOTIFICACIONANULACIONCFERequest request);

    }
}
