/*
 * Implements the DGI gateway contract for documents signed on a PKCS#11 device, but every
 * operation throws the NotSupportedException built by DeviceNotAvailable before touching any
 * argument. That covers sending envelopes and daily reports, querying CFE, envelopes, reports and
 * receivers, and updating contact data. Callers therefore get an exception, never a false result
 * or an empty array, and must be ready to catch it.
 */
using System;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;
using Trx.Logging;

namespace Reports
{
    /// <summary>
    /// The DGI gateway of the documents signed on a PKCS#11 device (Pkcs11CertificateHolder). Stand-in: the
    /// devices are not reached here (see Pkcs11CertificateHolder), so every call fails with NotSupportedException.
    /// </summary>
    internal class DgiSubmissionClient : IDgiGateway
    {
        /// <summary>
        /// Kept from the constructor; the gateway methods each receive their own logger argument.
        /// </summary>
        private readonly ILogger _logger;

        public DgiSubmissionClient(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// One factory gives every method the same message, and a new exception is created per
        /// call, so each throw gets its own stack trace.
        /// </summary>
        private static NotSupportedException DeviceNotAvailable()
        {
            return new NotSupportedException("Firma con dispositivo PKCS#11 no disponible.");
        }

        /// <summary>
        /// Because the method exits by throwing, respuestas is never assigned and neither envelope
        /// is sent.
        /// </summary>
        public bool SendEnvelope(ILogger logger, IDalServices dalServices, ICfeDocument document, SobreEmitido sobre, SobreEmitido otherSobre, out RespuestasDgi respuestas)
        {
            throw DeviceNotAvailable();
        }

        public bool SendReport(ILogger logger, IDalServices dalServices, ICfeDocument document, Reporte reporte)
        {
            throw DeviceNotAvailable();
        }

        public string GetIssuersXml(ILogger logger, ICfeDocument document, DateTime fromDate)
        {
            throw DeviceNotAvailable();
        }

        public string BuildEnvelopeXml(ILogger logger, ICfeDocument document, DateTime fromDate)
        {
            throw DeviceNotAvailable();
        }

        public string ValidarReceptor(ILogger logger, ICfeDocument document, string rut, bool forceConsultDgiWs = false, bool isDgiExcepcionReturnCode = false)
        {
            throw DeviceNotAvailable();
        }

        public DatosCfe[] QueryCfes(ILogger logger, ICfeDocument document, string rut, short cfeType, string series, int number, DateTime fromDate, DateTime toDate)
        {
            throw DeviceNotAvailable();
        }

        public DatosSobre[] QuerySobres(ILogger logger, ICfeDocument document, long id, DateTime fromDate, DateTime toDate)
        {
            throw DeviceNotAvailable();
        }

        public DatosReporte[] QueryReportes(ILogger logger, ICfeDocument document, DateTime date, int sequence, int id)
        {
            throw DeviceNotAvailable();
        }

        public string ActualizarContactoEnDgi(ILogger logger, ICfeDocument document, string rut, string url, string email)
        {
            throw DeviceNotAvailable();
        }
    }
}
