// Client, message and data types of Sistarbanc's WsAltaCFE web service (an outside payment
// platform), written from PlataformasPagoTask's call: the endpoint comes from the system setting
// Constants.EndPointSistarbanc; the answer is an error code (0 = accepted) and its description.
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BelreVex.Cfe.Core.Sistarbanc
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class Resultado
    {
        public int codigoError { get; set; }

        public string descripcionError { get; set; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "altaCFE", WrapperNamespace = "https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", IsWrapped = true)]
    public class altaCFERequest
    {
        [MessageBodyMember(Namespace = "https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", Order = 0)]
        public string idOrganismo;

        [MessageBodyMember(Namespace = "https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", Order = 1)]
        public string tipoServicio;

        [MessageBodyMember(Namespace = "https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", Order = 2)]
        public string xmlCFE;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "altaCFEResponse", WrapperNamespace = "https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", IsWrapped = true)]
    public class altaCFEResponse
    {
        [MessageBodyMember(Namespace = "https://spf.sistarbanc.com.uy/spfws/services/WsAltaCFE", Order = 0)]
        public Resultado altaCFEReturn;
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class WsAltaCFEClient : ClientBase<WsAltaCFE>
    {
        public WsAltaCFEClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public Resultado altaCFE(string idOrganismo, string tipoServicio, string xmlCFE)
        {
            return Channel.altaCFE(new altaCFERequest { idOrganismo = idOrganismo, tipoServicio = tipoServicio, xmlCFE = xmlCFE }).altaCFEReturn;
        }
    }
}
