/*
 * Calls the WCF ReceptionServices contract over BasicHttpBinding against LocalHttpStandIn, which
 * returns one fixed SOAP 1.1 envelope whatever it is asked. The first test checks how the error
 * code, the status enum and the optional PaidDate are read from the response. It then parses the
 * captured request to see how the document id was written. The second test checks that a textual
 * error code maps to its enum member, along with its message.
 */
using System;
using System.ServiceModel;
using System.Xml.Linq;
using BelreVex.Cfe.Core.Pfe;
using Xunit;

namespace UcfeSuite.Tests.Wsclients
{
    /// <summary>
    /// PFE's ReceptionServices channel (the one PlataformasPagoTask opens) against a local SOAP
    /// stand-in on 127.0.0.1.
    /// </summary>
    [Collection(UcfeSuite.Tests.Common.ServiciosWcfLocales.Nombre)]
    public class PfeReceptionServicesTests
    {
        private static ReceptionServicesChannel Channel(LocalHttpStandIn pfe)
        {
            // A new ChannelFactory is built for each call; the local server answers any path, so
            // the pfe/ReceptionServices suffix only shapes the request URL.
            return new ChannelFactory<ReceptionServicesChannel>(new BasicHttpBinding(), pfe.Url + "pfe/ReceptionServices").CreateChannel();
        }

        /// <summary>
        /// Wraps a body fragment in a SOAP 1.1 envelope with status 200 and the text/xml content
        /// type that BasicHttpBinding expects.
        /// </summary>
        private static Tuple<int, string, string> Soap(string body)
        {
            return Tuple.Create(200, "text/xml; charset=utf-8",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>");
        }

        [Fact]
        public void TheDocumentInfoQueryReadsStatusAndAPaidDateMarkedAsGiven()
        {
            using (var pfe = new LocalHttpStandIn(r => Soap("<ns2:getDocumentInfoResponse xmlns:ns2=\"http://services.pfe.com.uy/\"><GetDocumentInfoResponse><ErrorCode>0</ErrorCode><Info><DPEStatus>PAID</DPEStatus><PaidDate>2026-12-10T15:20:00</PaidDate></Info></GetDocumentInfoResponse></ns2:getDocumentInfoResponse>")))
            {
                getDocumentInfoResponse response = Channel(pfe).getDocumentInfo(new getDocumentInfo
                {
                    DPE = new DPEId { DPEType = 111, DPESerialCode = "A", DPENumber = 42, DPESellerRUT = "211111110011" }
                });

                Assert.Equal(ErrorCode.Item0, response.GetDocumentInfoResponse1.ErrorCode);
                Assert.Equal(DPEStatus.PAID, response.GetDocumentInfoResponse1.Info.DPEStatus);
                // PaidDateSpecified is the companion flag that must be true for PaidDate to count
                // as present.
                Assert.True(response.GetDocumentInfoResponse1.Info.PaidDateSpecified);
                Assert.Equal(new DateTime(2026, 12, 10, 15, 20, 0), response.GetDocumentInfoResponse1.Info.PaidDate);
                // TryPeek reads the first and only request without removing it.
                pfe.Requests.TryPeek(out var request);
                // Walks Envelope, Body and getDocumentInfo in their namespaces; the DPE element
                // and its children carry no namespace.
                XElement dpe = XDocument.Parse(request.Body).Root.Element(XName.Get("Body", "http://schemas.xmlsoap.org/soap/envelope/"))
                    .Element(XName.Get("getDocumentInfo", "http://services.pfe.com.uy/")).Element("DPE");
                Assert.Equal("42", dpe.Element("DPENumber").Value);
                Assert.Equal("211111110011", dpe.Element("DPESellerRUT").Value);
            }
        }

        [Fact]
        public void ARefusedDocumentComesBackWithThePlatformsErrorCodeAndMessage()
        {
            using (var pfe = new LocalHttpStandIn(r => Soap("<ns2:receiveDocumentResponse xmlns:ns2=\"http://services.pfe.com.uy/\"><ReceiveDocumentResponse><ErrorCode>DPE-00003</ErrorCode><ErrorMessage>Documento duplicado</ErrorMessage></ReceiveDocumentResponse></ns2:receiveDocumentResponse>")))
            {
                // The fixed reply does not depend on the request, so only the first constructor
                // argument is set.
                receiveDocumentResponse response = Channel(pfe).receiveDocument(new receiveDocument("PENGRT4=", null, null, null));

                // The error code text DPE-00003 must map to DpeError00003.
                Assert.Equal(ErrorCode.DpeError00003, response.ReceiveDocumentResponse1.ErrorCode);
                Assert.Equal("Documento duplicado", response.ReceiveDocumentResponse1.ErrorMessage);
            }
        }
    }
}
