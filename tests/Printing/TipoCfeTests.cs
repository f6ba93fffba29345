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
    }
}
