/*
 * Contract for exchanging envelopes with a counterparty: send an issued envelope to a receiver,
 * answer a received envelope to its issuer, or inform a receiver about a voided issued CFE. Each
 * call takes a logger, a module name and the company.
 */
using Trx.Logging;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Conectores
{
    public interface IConectorReceptor
    {
        bool EnviarSobre(
               ILogger logger
            ,  string nombreModulo
            ,  Empresa empresa
            ,  SobreEmitido sobreEmitido
            ,  EmisorReceptor receptor
            );

        /// <summary>
        /// Two flags let one call request the first response, the second, or both.
        /// </summary>
        bool ResponderSobre(
               ILogger logger
            ,  string nombreModulo
            ,  Empresa empresa
            ,  SobreRecibido sobreRecibido
            ,  EmisorReceptor emisor
            ,  bool enviarPrimera
            ,  bool enviarSegunda
            );

        void InformarCfeRechazadoDgi(
                ILogger logger
            ,   string nombreModulo
            ,   Empresa empresa
            ,   CfeEmitidoAvisoAnuladoAlReceptor xmlCfeEmitidoAnulado
            ,   EmisorReceptor receptor
            );
    }
}
