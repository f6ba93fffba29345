/*
 * Exercises the generated DGI SOAP clients end to end over BasicHttpBinding. A test starts a
 * LocalHttpStandIn whose responder returns a canned SOAP 1.1 envelope built by Soap, then calls
 * one operation and checks the values the client read back from that envelope. It then takes the
 * first recorded request and inspects the operation element inside its Body through RequestBody.
 * The last test skips HTTP and feeds a signed answer straight to the signed message encoder,
 * expecting a throw. The xUnit collection attribute runs these tests serially with the others in
 * that collection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.DgiServiciosConsulta;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Core.EnvioWebService;
using Xunit;

namespace UcfeSuite.Tests.Wsclients
{
    /// <summary>
    /// DGI's web service clients against a local SOAP stand-in on 127.0.0.1: what they put in the
    /// request and what they read from DGI's answer.
    /// </summary>
    [Collection(UcfeSuite.Tests.Common.ServiciosWcfLocales.Nombre)]
    public class DgiWebServicesTests
    {
        /// <summary>
        /// Adding a local name to this namespace gives the qualified XName the assertions compare
        /// against, e.g. Dgi + "Datain".
        /// </summary>
        private static readonly XNamespace Dgi = "http://dgi.gub.uy";

        /// <summary>
        /// The tuple is what the responder returns: status 200, the content type, then the body
        /// wrapped in a SOAP 1.1 envelope, which BasicHttpBinding expects by default.
        /// </summary>
        private static Tuple<int, string, string> Soap(string body)
        {
            return Tuple.Create(200, "text/xml; charset=utf-8",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>");
        }

        private static XElement RequestBody(LocalHttpStandIn.Received request)
        {
            // Single on both steps fails the test if the envelope has no Body or more than one
            // element in it; that one element is the operation's wrapper.
            return XDocument.Parse(request.Body).Descendants(XName.Get("Body", "http://schemas.xmlsoap.org/soap/envelope/")).Single().Elements().Single();
        }

        [Fact]
        public void AnEnvelopeGoesInDatainAndTheAcknowledgementComesFromDataout()
        {
            using (var dgi = new LocalHttpStandIn(r => Soap("<WS_eFactura.EFACRECEPCIONSOBREResponse xmlns=\"http://dgi.gub.uy\"><Dataout><xmlData>&lt;ACKSobre&gt;BS&lt;/ACKSobre&gt;</xmlData></Dataout></WS_eFactura.EFACRECEPCIONSOBREResponse>")))
            {
                // The path after the URL is free, because the responder ignores the request and
                // answers every call the same way.
                var client = new WS_eFacturaSoapPortClient(new BasicHttpBinding(), new EndpointAddress(dgi.Url + "ePrueba/ws_eprueba"));

                // xmlData is a string, so the inner XML travels escaped as text; that is why the
                // canned answer holds &lt;ACKSobre&gt; and the client hands back plain markup.
                Data answer = client.EFACRECEPCIONSOBRE(new Data { xmlData = "<EnvioCFE/>" });

                Assert.Equal("<ACKSobre>BS</ACKSobre>", answer.xmlData);
                // Only one call was made, so the first recorded request is the one
                // EFACRECEPCIONSOBRE sent.
                dgi.Requests.TryPeek(out var request);
                // The header value is pinned character for character, including its surrounding
                // quotes.
                Assert.Equal("\"http://dgi.gub.uyaction/AWS_EFACTURA.EFACRECEPCIONSOBRE\"", request.Headers["SOAPAction"]);
                XElement body = RequestBody(request);
                Assert.Equal(Dgi + "WS_eFactura.EFACRECEPCIONSOBRE", body.Name);
                // Value unescapes the text, so equality with the literal shows the payload went as
                // escaped text inside Datain/xmlData, not as child elements.
                Assert.Equal("<EnvioCFE/>", body.Element(Dgi + "Datain").Element(Dgi + "xmlData").Value);
            }
        }

        [Fact]
        public void AnEnvelopeForAReceiverTravelsInTheSameDgiDataShape()
        {
            using (var receptor = new LocalHttpStandIn(r => Soap("<WS_eFactura_Intercambio.SOBREResponse xmlns=\"http://dgi.gub.uy\"><Dataout><xmlData>&lt;ACKSobre/&gt;</xmlData></Dataout></WS_eFactura_Intercambio.SOBREResponse>")))
            {
                // A raw channel on the message contract is used here, so the request object
                // carries Datain explicitly and the response exposes Dataout, unlike the client
                // above that takes and returns Data directly.
                WS_efactura_intercambioChannel channel = new ChannelFactory<WS_efactura_intercambioChannel>(new BasicHttpBinding(), receptor.Url + "intercambio").CreateChannel();

                WS_eFactura_IntercambioSOBREResponse answer = channel.WS_eFactura_IntercambioSOBRE(new WS_eFactura_IntercambioSOBRERequest { Datain = new Data { xmlData = "<EnvioCFE_entreEmpresas/>" } });

                Assert.Equal("<ACKSobre/>", answer.Dataout.xmlData);
                receptor.Requests.TryPeek(out var request);
                XElement body = RequestBody(request);
                Assert.Equal(Dgi + "WS_eFactura_Intercambio.SOBRE", body.Name);
                Assert.Equal("<EnvioCFE_entreEmpresas/>", body.Element(Dgi + "Datain").Element(Dgi + "xmlData").Value);
            }
        }

        [Fact]
        public void TheCfeStatusQuerySendsTheCfeIdAndReadsStateAndToken()
        {
            using (var dgi = new LocalHttpStandIn(r => Soap("<WS_eFactura_Consultas.EFACCONSULTARESTADOCFEResponse xmlns=\"http://dgi.gub.uy\"><Ackconsultaestadocfe><EstadoCFE>AE</EstadoCFE><IdEmisor>5</IdEmisor><IdReceptor>777</IdReceptor><ParamConsulta><Token>dG9rZW4=</Token><Fechahora>2026-12-13T10:00:00</Fechahora></ParamConsulta></Ackconsultaestadocfe></WS_eFactura_Consultas.EFACCONSULTARESTADOCFEResponse>")))
            {
                var client = new WS_eFactura_ConsultasSoapPortClient(new BasicHttpBinding(), new EndpointAddress(dgi.Url + "ePrueba/ws_consultas"));

                // The CFEId argument is serialized under a Cfeid element of the operation, as the
                // assertions below read it.
                ACKConsultaEstadoCFE ack = client.EFACCONSULTARESTADOCFE(new CFEId { TipoCFE = 111, Serie = "A", Nro = 42 });

                Assert.Equal("AE", ack.EstadoCFE);
                Assert.Equal(777, ack.IdReceptor);
                Assert.Equal("dG9rZW4=", ack.ParamConsulta.Token);
                dgi.Requests.TryPeek(out var request);
                XElement cfeId = RequestBody(request).Element(Dgi + "Cfeid");
                // Numeric members are written as their decimal text, so 111 and 42 compare as
                // strings.
                Assert.Equal("111", cfeId.Element(Dgi + "TipoCFE").Value);
                Assert.Equal("A", cfeId.Element(Dgi + "Serie").Value);
                Assert.Equal("42", cfeId.Element(Dgi + "Nro").Value);
            }
        }

        [Fact]
        public void TheReceivedCfesQueryReadsEveryDatosCfeOfTheCollection()
        {
            // {0} is TipoCFE and {1} is Nro; the answer below holds two entries, (111, 7) then
            // (101, 8), differing in nothing else.
            const string cfe = "<DatosCFE><TipoCFE>{0}</TipoCFE><Serie>A</Serie><Nro>{1}</Nro><RucEmisor>211111110011</RucEmisor><Estado>AE</Estado><FechaHora>2026-12-01T09:30:00</FechaHora><Moneda>UYU</Moneda><TotalNeto>100</TotalNeto><TotalIVA>22</TotalIVA><MontoTotal>122.5</MontoTotal><TotalRetenido>0</TotalRetenido></DatosCFE>";
            using (var dgi = new LocalHttpStandIn(r => Soap("<WS_eFactura_Consultas.EFACCONSULTARCFERECIBIDOSResponse xmlns=\"http://dgi.gub.uy\"><Ackconsultacferecibidos><ColeccionDatosCFE>"
                + string.Format(cfe, 111, 7) + string.Format(cfe, 101, 8) + "</ColeccionDatosCFE></Ackconsultacferecibidos></WS_eFactura_Consultas.EFACCONSULTARCFERECIBIDOSResponse>")))
            {
                var client = new WS_eFactura_ConsultasSoapPortClient(new BasicHttpBinding(), new EndpointAddress(dgi.Url + "ePrueba/ws_consultas"));

                ACKConsultaCFERecibidos ack = client.EFACCONSULTARCFERECIBIDOS(new ConsultaCFERecibidos { RUCEmisor = "211111110011", TipoCFE = 111, FechaDesde = new DateTime(2026, 12, 1), FechaHasta = new DateTime(2026, 12, 2) });

                // Comparing the whole sequence checks both that there are two entries and that
                // document order is kept.
                Assert.Equal(new short[] { 111, 101 }, ack.ColeccionDatosCFE.Select(d => d.TipoCFE));
                Assert.Equal(8, ack.ColeccionDatosCFE[1].Nro);
                // MontoTotal carries a fractional value, 122.5, which must come through unrounded,
                // while TotalIVA is a whole 22.
                Assert.Equal(122.5, ack.ColeccionDatosCFE[0].MontoTotal);
                Assert.Equal(22, ack.ColeccionDatosCFE[0].TotalIVA);
                dgi.Requests.TryPeek(out var request);
                Assert.Equal("211111110011", RequestBody(request).Element(Dgi + "Consultacferecibidos").Element(Dgi + "RUCEmisor").Value);
            }
        }

        [Fact]
        public void AnAnswerSignedWithACertificateOfNoTrustedChainIsRefused()
        {
            // DGI's answer, signed with a certificate the test makes and carried in its own security
            // header; the signature sits beside that header, as the encoder reads the certificate
            // from the header's whole text.
            var certificado = UcfeSuite.Tests.Common.CfeSignatureTests.CertificadoDePrueba("CN=Respuesta sin cadena " + Guid.NewGuid().ToString("N"));
            // PreserveWhitespace stops the document being reformatted, so the OuterXml bytes
            // handed to the encoder match what was signed.
            var respuesta = new XmlDocument { PreserveWhitespace = true };
            respuesta.LoadXml("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Header><wsse:Security xmlns:wsse=\"" + XmlUtils.WsseNamespace + "\"><wsse:BinarySecurityToken>"
                + Convert.ToBase64String(certificado.RawData) + "</wsse:BinarySecurityToken></wsse:Security></s:Header><s:Body><WS_eFactura.EFACRECEPCIONSOBREResponse xmlns=\"http://dgi.gub.uy\"><Dataout><xmlData>&lt;ACKSobre/&gt;</xmlData></Dataout></WS_eFactura.EFACRECEPCIONSOBREResponse></s:Body></s:Envelope>");
            var firma = new SignedXml(respuesta) { SigningKey = certificado.PrivateKey };
            // An empty URI references the whole document; the enveloped transform leaves the
            // Signature element out of the digest so it can be placed inside that document
            // afterwards.
            var referencia = new Reference("");
            referencia.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            firma.AddReference(referencia);
            firma.ComputeSignature();
            respuesta.DocumentElement.FirstChild.AppendChild(respuesta.ImportNode(firma.GetXml(), true));

            // The encoder factory is found by name in the assembly of DgiWsWcfUtils and built
            // through a non-public constructor, hence reflection; the arguments are content type,
            // charset, SOAP 1.1 and null for the last parameter.
            var fabrica = (MessageEncoderFactory)Activator.CreateInstance(typeof(DgiWsWcfUtils).Assembly.GetType("Reports.SignedMessageEncoderFactory", true),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "text/xml", "utf-8", MessageVersion.Soap11, null }, null);
            byte[] bytes = Encoding.UTF8.GetBytes(respuesta.OuterXml);
            // ReadMessage expects a buffer taken from the BufferManager it is given; TakeBuffer
            // may return a larger array, so the segment length comes from bytes.Length rather than
            // buffer.Length.
            BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
            byte[] buffer = buffers.TakeBuffer(bytes.Length);
            Array.Copy(bytes, buffer, bytes.Length);

            // Mono's chain validation refuses the certificate with an ArgumentException.
            Assert.Throws<ArgumentException>(() => fabrica.Encoder.ReadMessage(new ArraySegment<byte>(buffer, 0, bytes.Length), buffers, "text/xml"));
        }
    }
}
