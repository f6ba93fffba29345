// Message and channel types of DGI's WS_eFacSolicitud web service (an outside server), written in
// the form of its siblings in DgiWebServices: the request XML goes in Datain.xmlData, the answer
// comes back in Dataout.xmlData.
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using BelreVex.Cfe.Core.DgiWebServices;

namespace BelreVex.Cfe.Core.DgiActualizacionDatos
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFacSolicitud.EFACSOLACTUALIZARCONTACTO", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACSOLACTUALIZARCONTACTORequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFacSolicitud.EFACSOLACTUALIZARCONTACTOResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACSOLACTUALIZARCONTACTOResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;
    }
}
