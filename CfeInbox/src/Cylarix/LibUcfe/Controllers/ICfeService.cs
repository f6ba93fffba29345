using System;
using System.Xml.Serialization;
using System.ServiceModel;
using Trx.Messaging;
using Trx.Messaging.Iso8583;

namespace Cylarix.LibUcfe.Controllers
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.vendor.example/ucfe/inbox/webservice", ConfigurationName="Cylarix.LibUcfe.Controllers.ICfeService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICfeService
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://www.vendor.example/ucfe/inbox/webservice/ICfeService/Invoke", ReplyAction = "http://www.vendor.example/ucfe/inbox/webservice/ICfeService/InvokeResponse")]
        RespBody Invoke(ReqBody req);

    }
}
