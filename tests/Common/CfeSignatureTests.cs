using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using BelreVex.Cfe.Common.Xml;
using Trx.Logging;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    /// <summary>
    /// A CFE signed by XmlUtils with a certificate the test makes verifies, and the same CFE with
    /// one value changed after signing does not.
    /// </summary>
    public class CfeSignatureTests
    {
        private const string Cfe =
            "<CFE version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><eTck><TmstFirma>2024-05-02T10:00:00-03:00</TmstFirma>" +
            "<Encabezado><IdDoc><TipoCFE>101</TipoCFE><Serie>A</Serie><Nro>15</Nro><FchEmis>2024-05-02</FchEmis></IdDoc>" +
            "<Emisor><RUCEmisor>219999830019</RUCEmisor><RznSoc>Empresa de prueba</RznSoc></Emisor>" +
            "<Totales><TpoMoneda>UYU</TpoMoneda><MntTotal>122.00</MntTotal><MntPagar>122.00</MntPagar></Totales></Encabezado>" +
            "</eTck></CFE>";

        /// <summary>
        /// Self-signed RSA certificate with its private key. Mono has no CertificateRequest, so it
        /// is built with Mono's own Mono.Security certificate builder, loaded by name.
        /// </summary>
        internal static X509Certificate2 CertificadoDePrueba(string sujeto = "CN=Firma de prueba")
        {
            var rsa = new RSACryptoServiceProvider(2048) { PersistKeyInCsp = false };
            var monoSecurity = Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            var tipo = monoSecurity.GetType("Mono.Security.X509.X509CertificateBuilder", true);
            object builder = Activator.CreateInstance(tipo, (byte)3);
            tipo.GetProperty("SerialNumber").SetValue(builder, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            tipo.GetProperty("IssuerName").SetValue(builder, sujeto);
            tipo.GetProperty("SubjectName").SetValue(builder, sujeto);
            tipo.GetProperty("NotBefore").SetValue(builder, DateTime.UtcNow.AddDays(-1));
            tipo.GetProperty("NotAfter").SetValue(builder, DateTime.UtcNow.AddDays(30));
            tipo.GetProperty("SubjectPublicKey").SetValue(builder, rsa);
            tipo.GetProperty("Hash").SetValue(builder, "SHA256");
            var der = (byte[])tipo.GetMethod("Sign", new[] { typeof(AsymmetricAlgorithm) }).Invoke(builder, new object[] { rsa });
            // Certificate and key go together through a PKCS#12 file, the way a signing certificate
            // is usually installed.
            var pkcs12 = monoSecurity.GetType("Mono.Security.X509.PKCS12", true);
            object archivo = Activator.CreateInstance(pkcs12);
            pkcs12.GetProperty("Password").SetValue(archivo, "prueba");
            object certificadoMono = Activator.CreateInstance(monoSecurity.GetType("Mono.Security.X509.X509Certificate", true), der);
            pkcs12.GetMethod("AddCertificate", new[] { certificadoMono.GetType() }).Invoke(archivo, new[] { certificadoMono });
            pkcs12.GetMethod("AddPkcs8ShroudedKeyBag", new[] { typeof(AsymmetricAlgorithm) }).Invoke(archivo, new object[] { rsa });
            var pfx = (byte[])pkcs12.GetMethod("GetBytes", Type.EmptyTypes).Invoke(archivo, null);
            var certificado = new X509Certificate2(pfx, "prueba", X509KeyStorageFlags.Exportable);
            // Mono may now and then come back without the key: read the file again, then attach
            // the key directly, and failing both start again with a new key.
            for (int intento = 0; intento < 5 && !certificado.HasPrivateKey; intento++)
                certificado = new X509Certificate2(pfx, "prueba", X509KeyStorageFlags.Exportable);
            if (!certificado.HasPrivateKey)
                try { certificado.PrivateKey = rsa; } catch (PlatformNotSupportedException) { }
            return certificado.HasPrivateKey ? certificado : CertificadoDePrueba(sujeto);
        }

        [Fact]
        public void SignedCfeVerifiesAndAChangedValueFails()
        {
            var certificado = CertificadoDePrueba();
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(Cfe);

            XmlUtils.SignXml(doc, certificado, true, new LogUnit("firma"));

            var firmado = new XmlDocument { PreserveWhitespace = true };
            firmado.LoadXml(doc.OuterXml);
            Assert.True(XmlUtils.VerifyXml(firmado, certificado));
            Assert.Equal(certificado.Thumbprint, XmlUtils.GetX509Certificate2FromSignature(firmado, XmlUtils.SignatureNamespace).Thumbprint);

            var alterado = new XmlDocument { PreserveWhitespace = true };
            alterado.LoadXml(doc.OuterXml.Replace("<MntPagar>122.00</MntPagar>", "<MntPagar>12.00</MntPagar>"));
            Assert.False(XmlUtils.VerifyXml(alterado, certificado));
        }

        [Fact]
        public void SigningNeedsThePrivateKey()
        {
            var publico = new X509Certificate2(CertificadoDePrueba().Export(X509ContentType.Cert));
            var doc = new XmlDocument();
            doc.LoadXml(Cfe);
            Assert.Throws<CryptographicException>(() => XmlUtils.SignXml(doc, publico, true, null));
        }
    }
}
