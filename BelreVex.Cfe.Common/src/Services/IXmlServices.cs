/*
 * Declares a WCF contract whose two operations each take XML as a string and return a Cae, with
 * the same ApplicationFault attributes as the system contract.
 */
using System;
using System.ServiceModel;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Xml;


namespace BelreVex.Cfe.Common.Services
{
    #region Service Contract

    [ServiceContract]
    public interface IXmlServices
    {
        /// <summary>
        /// The false default only serves C# callers compiled against this interface, because WCF
        /// metadata carries no default value for desdeIntegracion.
        /// </summary>
        [OperationContract]
        [MapExceptionToFault(typeof (ApplicationException), typeof (ApplicationFault))]
        [FaultContract(typeof (ApplicationFault))]
        Cae ImportCae(string xml, int? idSucursal, int? entregadoHasta, bool desdeIntegracion = false);

        [OperationContract]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        [FaultContract(typeof(ApplicationFault))]
        Cae GetCaeFromXml(string xml);
    }

    #endregion
}
