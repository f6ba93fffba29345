/*
 * Checks three XmlUtils helpers for received CFEs: reading the professional-secrecy receiver out
 * of an escaped addenda, refusing a secrecy block signed by a certificate other than the issuer's,
 * and turning each remito kind's description back into that kind. The signing test borrows the
 * certificates that CfeSignatureTests generates, so it also needs Mono.Security to load.
 */
using System.Xml;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using Trx.Logging;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    /// <summary>
    /// The receiver kept under professional secrecy is read back from a CFE's addenda.
    /// </summary>
    public class ReceptorSecretoProfesionalTests
    {
        [Fact]
        public void TheReceiverOfAnAddendaIsReadWithEachFieldWhole()
        {
            // The markup is escaped twice (&amp;lt; for <). The test expects every field to be
            // read whole, including the accented company name.
            const string adenda = "&amp;lt;ReceptorSP&amp;gt;&amp;lt;TipoDocRecep&amp;gt;4&amp;lt;/TipoDocRecep&amp;gt;"
                + "&amp;lt;CodPaisRecep&amp;gt;AR&amp;lt;/CodPaisRecep&amp;gt;&amp;lt;DocRecepExt&amp;gt;X123&amp;lt;/DocRecepExt&amp;gt;"
                + "&amp;lt;RznSocRecep&amp;gt;Ana Pérez&amp;lt;/RznSocRecep&amp;gt;&amp;lt;/ReceptorSP&amp;gt;";

            var receptor = XmlUtils.ObtenerInfoReceptorSecretoProfesional(adenda);

            Assert.NotNull(receptor);
            Assert.Equal(4, receptor.TipoDocRecep);
            Assert.Equal("AR", receptor.CodPaisRecep);
            // The value is taken from the DocRecepExt element and is exposed on the result as
            // DocRecep.
            Assert.Equal("X123", receptor.DocRecep);
            Assert.Equal("Ana Pérez", receptor.RznSocRecep);
        }

        [Fact]
        public void ABlockSignedWithAnotherCertificateDoesNotValidateTheSecret()
        {
            var emisor = CfeSignatureTests.CertificadoDePrueba("CN=Emisor de prueba");
            var bloque = new XmlDocument { PreserveWhitespace = true };
            bloque.LoadXml("<cfe:secretoProfesional xmlns:cfe=\"http://cfe.dgi.gub.uy\"><subtipo>111</subtipo><serie>A</serie>"
                + "<nroCFE>5</nroCFE><rutReceptor>219999830019</rutReceptor></cfe:secretoProfesional>");
            // The block is signed with a second, separately generated certificate, while the
            // validator gets the issuer's certificate. So the signature is well formed but does
            // not belong to the issuer.
            XmlUtils.SignXml(bloque, CfeSignatureTests.CertificadoDePrueba("CN=Otro firmante"), true, new LogUnit("firma"));
            var cfeRecibido = new CfeRecibido { TipoCfe = CfeTypes.EFactura, Serie = "A", Numero = 5, Adenda = bloque.OuterXml };

            // The outcome is read from the CfeRecibido's SecretoProfesionalValidado, not from
            // anything this call returns.
            XmlUtils.ValidarSecretoProfesional(cfeRecibido, emisor, "219999830019", null);

            Assert.False(cfeRecibido.SecretoProfesionalValidado);
        }

        [Theory]
        [InlineData(CfeTypes.ERemito)]
        [InlineData(CfeTypes.ERemitoContingencia)]
        [InlineData(CfeTypes.ERemitoExp)]
        public void ARemitoDescriptionRevertsToItsOwnKind(CfeTypes tipo)
        {
            // Description and reversal must round-trip: each of the three remito kinds has to come
            // back as itself, not as any other kind.
            Assert.True(XmlUtils.RevertDescripcionTipoCfe(tipo.DescripcionTipoCfe(), out CfeTypes revertido));
            Assert.Equal(tipo, revertido);
        }
    }
}
