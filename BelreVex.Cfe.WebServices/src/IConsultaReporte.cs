/*
 * Declares a WCF contract with one operation returning XML for a RUT and report date.
 */
using System;
using System.ServiceModel;

namespace BelreVex.Cfe.WebServices
{
    [ServiceContract(Namespace = @"http://consulta.example/")]
    public interface IConsultaReporte
    {
        [OperationContract]
        string ObtenerXml(string rut, DateTime fechaReporte);
    }
}
