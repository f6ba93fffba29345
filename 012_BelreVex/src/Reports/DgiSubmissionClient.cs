using System;
using System.Net.Security;
using System.ServiceModel;
using System.Xml.Linq;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.DgiActualizacionDatos;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Dal;
using Trx.Logging;
using Consultas = BelreVex.Cfe.Core.DgiServiciosConsulta;

namespace Reports
{
    /// <summary>
    /// The DGI gateway of the documents signed on a PKCS#11 device (LogKind). Stand-in: the
    /// devices are not reached here (see LogKind), so those calls fail with NotSupportedException.
    /// DgiSubmissionService hands it the issuers list and the contact update of a certificate
    /// (CertificateInfo): those go to DGI's consultas and solicitud web services (outside servers,
    /// at the addresses the parameters give), signed with the certificate as the other calls are.
    /// </summary>
    internal class DgiSubmissionClient : IDgiGateway
    {
        private readonly ILogger _logger;

        private DgiWsSendingParameters _sendingParameters;

        public DgiSubmissionClient(ILogger logger)
        {
            _logger = logger;
        }

        private static NotSupportedException DeviceNotAvailable()
        {
            return new NotSupportedException("Firma con dispositivo PKCS#11 no disponible.");
        }

        public bool SendEnvelope(ILogger logger, IDalServices dalServices, ICfeDocument document, SobreEmitido sobre, SobreEmitido otherSobre, out RespuestasDgi respuestas)
        {
            throw DeviceNotAvailable();
        }

        public bool SendReport(ILogger logger, IDalServices dalServices, ICfeDocument document, Reporte reporte)
        {
            throw DeviceNotAvailable();
        }

        /// <summary>
        /// The compressed list of the issuers that changed since fromDate (as
        /// ZlibUtils.DescomprimirXmlRucEmisores reads it); null when DGI sends none.
        /// </summary>
        public string GetIssuersXml(ILogger logger, ICfeDocument document, DateTime fromDate)
        {
            CertificateInfo certificateInfo = document as CertificateInfo;
            if (certificateInfo == null)
                throw DeviceNotAvailable();
            DgiWsSendingParameters parametros = SendingParameters;
            ChannelFactory<Consultas.WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<Consultas.WS_eFactura_ConsultasSoapPortChannel>(parametros.DgiWsConsultaBinding, parametros.DgiWsConsultaAddress);
            try
            {
                Consultas.WS_eFactura_ConsultasSoapPortChannel channel = CreateSignedChannel(channelFactory, certificateInfo);
                Consultas.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse response = channel.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO(new Consultas.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDORequest
                {
                    Consultarucemisores = new Consultas.ConsultaRUCEmisores { FechaDesde = fromDate }
                });
                ((ICommunicationObject)channel).Close();
                return response == null ? null : response.Rucemisorestransicionmailcomprimido;
            }
            finally
            {
                ((IDisposable)channelFactory).Dispose();
            }
        }

        public string BuildEnvelopeXml(ILogger logger, ICfeDocument document, DateTime fromDate)
        {
            throw DeviceNotAvailable();
        }

        public string BuildCfeXml(ILogger logger, ICfeDocument document, string content, bool firstFlag = false, bool secondFlag = false)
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

        /// <summary>
        /// Sends the company's exchange URL or technical contact mail (a null one is left out) to
        /// the address of UrlWebServiceActualizacionContactoDgi and returns DGI's answer text. A
        /// failure is logged and gives null, so the caller goes on with the next company.
        /// </summary>
        public string ActualizarContactoEnDgi(ILogger logger, ICfeDocument document, string rut, string url, string email)
        {
            CertificateInfo certificateInfo = document as CertificateInfo;
            if (certificateInfo == null)
                throw DeviceNotAvailable();
            try
            {
                XNamespace dgi = XmlUtils.DgiNamespace;
                XElement solicitud = new XElement(dgi + "ActualizarContacto",
                    new XAttribute(XNamespace.Xmlns + "ns1", dgi.NamespaceName),
                    new XElement("RUC", rut),
                    url == null ? null : new XElement("URL", url),
                    email == null ? null : new XElement("Mail", email));
                ChannelFactory<WS_eFacSolicitudSoapPortChannel> channelFactory = new ChannelFactory<WS_eFacSolicitudSoapPortChannel>(SendingParameters.DgiWsConsultaBinding,
                    new EndpointAddress(ParametrosManager.GetInstance().GetParametros().UrlWebServiceActualizacionContactoDgi));
                try
                {
                    WS_eFacSolicitudSoapPortChannel channel = CreateSignedChannel(channelFactory, certificateInfo);
                    EFACSOLACTUALIZARCONTACTOResponse response = channel.EFACSOLACTUALIZARCONTACTO(new EFACSOLACTUALIZARCONTACTORequest
                    {
                        Datain = new Data { xmlData = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + solicitud.ToString(SaveOptions.DisableFormatting) }
                    });
                    ((ICommunicationObject)channel).Close();
                    return response == null || response.Dataout == null ? null : response.Dataout.xmlData;
                }
                finally
                {
                    ((IDisposable)channelFactory).Dispose();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }

        private DgiWsSendingParameters SendingParameters
        {
            get { return _sendingParameters ?? (_sendingParameters = DgiWsSendingParameters.NewInstance(_logger)); }
        }

        /// <summary>
        /// Signs the messages with the company's certificate, as DgiSubmissionService does.
        /// </summary>
        private static T CreateSignedChannel<T>(ChannelFactory<T> channelFactory, CertificateInfo certificateInfo)
        {
            channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
            channelFactory.Credentials.ClientCertificate.Certificate = certificateInfo.Certificate;
            channelFactory.Credentials.ServiceCertificate.DefaultCertificate = certificateInfo.Certificate;
            channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
            return channelFactory.CreateChannel();
        }
    }
}
