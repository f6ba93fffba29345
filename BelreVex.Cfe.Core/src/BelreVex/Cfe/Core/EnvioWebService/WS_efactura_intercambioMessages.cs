// Message and channel types of the DGI intercambio web service that a receiving company exposes
// (an outside server at the receiver's UrlWebService), written from ConectorReceptorWS's calls:
// the envelope XML goes in Datain.xmlData, the receiver's answer comes back in Dataout.xmlData.
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using BelreVex.Cfe.Core.DgiWebServices;

namespace BelreVex.Cfe.Core.EnvioWebService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface WS_efactura_intercambioChannel : WS_efactura_intercambio, IClientChannel
    {
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.SOBRE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioSOBRERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.SOBREResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioSOBREResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.RESPUESTASOBRE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioRESPUESTASOBRERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.RESPUESTASOBREResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioRESPUESTASOBREResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.RESPUESTACFES", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioRESPUESTACFESRequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.RESPUESTACFESResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioRESPUESTACFESResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.NOTIFICACIONANULACIONCFE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioNOTIFICACIONANULACIONCFERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Intercambio.NOTIFICACIONANULACIONCFEResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class WS_eFactura_IntercambioNOTIFICACIONANULACIONCFEResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;
    }
}
