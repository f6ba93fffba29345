/*
 * Checks how the printing helpers treat CFE types that come from XML enum member names.
 * FormatTipoCFE turns a member name into the label that is printed and stored in the Info
 * dataset's TipoCFE column. GetQRCode builds the query URL from that dataset's IdDoc, Emisor and
 * Totales rows. A private helper, reached by reflection, picks the addenda formatter for a type.
 */
using System.Collections.Generic;
using System.Reflection;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.GeneracionRepresentacionImpresa;
using Xunit;

namespace UcfeSuite.Tests.Printing
{
    /// <summary>
    /// The printed representation names a CFE's type from its XML enum member's name (ItemNNN),
    /// so no other member may share an e-Ticket type's value.
    /// </summary>
    public class TipoCfeTests
    {
        [Fact]
        public void UnaNotaDeCreditoDeETicketEnContingenciaTieneSuNombreImpreso()
        {
            Assert.Equal("Nota crédito e-Ticket (contingencia)", Utils.FormatTipoCFE(IdDoc_TckTipoCFE.Item202.ToString()));
        }

        [Fact]
        public void ElQrDeUnRemitoEnContingenciaLlevaSuTipoNumericoYMontoCero()
        {
            var info = new Info();
            var idDoc = info.IdDoc.NewRow();
            idDoc["TipoCFE"] = Utils.FormatTipoCFE(IdDoc_RemTipoCFE.Item281.ToString());
            idDoc["Serie"] = "A";
            idDoc["Nro"] = "7";
            info.IdDoc.Rows.Add(idDoc);
            var emisor = info.Emisor.NewRow();
            emisor["RUCEmisor"] = "210000000017";
            info.Emisor.Rows.Add(emisor);
            // An empty Totales row is enough: the expected URL then carries 0 as its amount.
            info.Totales.Rows.Add(info.Totales.NewRow());

            // Fields in order are issuer RUC, numeric type (281, though the row holds the label),
            // series A, number 7 and amount 0.
            Assert.StartsWith("https://www.efactura.dgi.gub.uy/consultaQR/cfe?210000000017,281,A,7,0,", Utils.GetQRCode(info, PrintingHostTests.Cfe(), "www.efactura.dgi.gub.uy"));
        }

        [Fact]
        public void LaAdendaDeUnDocumentoDeExportacionUsaElFormateadorDeSuTipo()
        {
            // The helper is private and static, so it is found by name and invoked with a null
            // target.
            MethodInfo elegir = typeof(Utils).GetMethod("ObtenerFormaterAdendaCorrecto", BindingFlags.NonPublic | BindingFlags.Static);
            var formateadores = new List<string> { "Fact210000000011", "FExp210000000011", "Rem210000000011", "RExp210000000011" };
            // Type 121 selects the FExp formatter and 124 the RExp one, while 111 gets Fact.
            Assert.Equal("FExp210000000011", elegir.Invoke(null, new object[] { Utils.FormatTipoCFE(IdDoc_Fact_ExpTipoCFE.Item121.ToString()), null, formateadores, "210000000011" }));
            Assert.Equal("RExp210000000011", elegir.Invoke(null, new object[] { Utils.FormatTipoCFE(IdDoc_Rem_ExpTipoCFE.Item124.ToString()), null, formateadores, "210000000011" }));
            Assert.Equal("Fact210000000011", elegir.Invoke(null, new object[] { Utils.FormatTipoCFE(IdDoc_Fact_ExpTipoCFE.Item111.ToString()), null, formateadores, "210000000011" }));
        }
    }
}
