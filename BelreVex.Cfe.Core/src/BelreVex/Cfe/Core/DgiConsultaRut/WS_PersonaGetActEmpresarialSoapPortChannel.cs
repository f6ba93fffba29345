// Message and channel types of DGI's RUT query web service (an outside server), written from
// DgiSubmissionService's call: a ChannelFactory on the binding and address that its settings give.
using System.ServiceModel;

namespace BelreVex.Cfe.Core.DgiConsultaRut
{
    public interface WS_PersonaGetActEmpresarialSoapPortChannel : WS_PersonaGetActEmpresarialSoapPort, IClientChannel
    {
    }

    [MessageContract(WrapperName = "WS_PersonaGetActEmpresarial.Execute", WrapperNamespace = "DGI_Modernizacion_Consolidado", IsWrapped = true)]
    public class ExecuteRequest
    {
        [MessageBodyMember(Namespace = "DGI_Modernizacion_Consolidado", Order = 0)]
        public string Rut;

        public ExecuteRequest()
        {
        }

        public ExecuteRequest(string Rut)
        {
            this.Rut = Rut;
        }
    }

    [MessageContract(WrapperName = "WS_PersonaGetActEmpresarial.ExecuteResponse", WrapperNamespace = "DGI_Modernizacion_Consolidado", IsWrapped = true)]
    public class ExecuteResponse
    {
        [MessageBodyMember(Namespace = "DGI_Modernizacion_Consolidado", Order = 0)]
        public string Data;
    }
}
