/*
 * Calls ServiciosWebVariosCfeClient over BasicHttpBinding against a LocalHttpStandIn that returns
 * one fixed SOAP reply. The test checks how the reply's data contract is read and what the request
 * carried.
 */
using System;
using System.ServiceModel;
using BelreVex.Cfe.Core.ServiciosWebVarios;
using Xunit;

namespace UcfeSuite.Tests.Wsclients
{
    /// <summary>
    /// The client of the vendor's web services (the DGI issuers file job) against a local SOAP
    /// stand-in on 127.0.0.1 answering in the service's data contract.
    /// </summary>
    [Collection(UcfeSuite.Tests.Common.ServiciosWcfLocales.Nombre)]
    public class ServiciosWebVariosTests
    {
        [Fact]
        public void TheCompressedIssuersFileIsReadUnderItsPlainName()
        {
            // Two result elements are named after compiler-generated backing fields, so the
            // contract serializes those properties under those names. The compressed element's
            // text must be read into the three-byte array asserted below.
            const string answer = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ObtenerArchivoEmisoresDeDGIResponse xmlns=\"http://tempuri.org/\">"
                + "<ObtenerArchivoEmisoresDeDGIResult xmlns:a=\"http://schemas.datacontract.org/2004/07/UcfePublicacionWeb\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">"
                + "<a:XmlFileLastUpdateDate>2026-12-01T00:00:00</a:XmlFileLastUpdateDate>"
                + "<a:_x003C_ResponseCode_x003E_k__BackingField>0</a:_x003C_ResponseCode_x003E_k__BackingField>"
                + "<a:_x003C_XmlEmisoresDeDGIComprimido_x003E_k__BackingField>AQID</a:_x003C_XmlEmisoresDeDGIComprimido_x003E_k__BackingField>"
                + "</ObtenerArchivoEmisoresDeDGIResult></ObtenerArchivoEmisoresDeDGIResponse></s:Body></s:Envelope>";
            using (var web = new LocalHttpStandIn(r => Tuple.Create(200, "text/xml; charset=utf-8", answer)))
            {
                var client = new ServiciosWebVariosCfeClient(new BasicHttpBinding(), new EndpointAddress(web.Url + "ServiciosWebVariosCfe.svc"));

                RespuestaRequerimientoObtenerArchivoDeEmisores respuesta = client.ObtenerArchivoEmisoresDeDGI("token", "211111110011");

                Assert.Equal(new byte[] { 1, 2, 3 }, respuesta.XmlEmisoresDeDGIComprimido);
                web.Requests.TryPeek(out var request);
                // The RUT argument must travel in the request body as a rut element.
                Assert.Contains("<rut>211111110011</rut>", request.Body);
            }
        }
    }
}
