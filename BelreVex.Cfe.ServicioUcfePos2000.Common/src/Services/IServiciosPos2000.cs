/*
 * Defines a WCF service contract for POS 2000 transactions: one operation starts a transaction on
 * a terminal code, and two others query or cancel a transaction by its Guid, all returning the
 * same result type. Every operation declares ApplicationFault as its fault contract and pairs
 * ApplicationException with it through the mapping attribute.
 */
using System;
using System.ServiceModel;
using BelreVex.Cfe.ServicioUcfePos2000.Common.Services.Wcf;
using MapExceptionToFault = BelreVex.Cfe.Common.Services.Wcf.MapExceptionToFaultAttribute;

namespace BelreVex.Cfe.ServicioUcfePos2000.Common.Services
{
    /// <summary>
    /// Only members marked OperationContract are exposed by the service.
    /// </summary>
    [ServiceContract]
    public interface IServiciosPos2000
    {
        /// <summary>
        /// The FaultContract lets clients catch FaultException&lt;ApplicationFault&gt; instead of a
        /// generic fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        ResultadoProcesamientoPos2000 IniciarTransaccionPos2000(string codigoTerminal, int timeout, RequerimientoPos2000 requerimiento, int tiempoEspera);

        /// <summary>
        /// Querying identifies the transaction by Guid alone, with no terminal code or timeout.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        ResultadoProcesamientoPos2000 ConsultarTransaccionPos2000(Guid identificador, int tiempoEspera);

        /// <summary>
        /// Unlike starting and querying, cancelling takes no tiempoEspera argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ApplicationFault))]
        [MapExceptionToFault(typeof(ApplicationException), typeof(ApplicationFault))]
        ResultadoProcesamientoPos2000 CancelarTransaccionPos2000(Guid identificador);
    }
}
