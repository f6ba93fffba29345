using BelreVex.Cfe.Common.Utils;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    public class ZlibUtilsTests
    {
        [Fact]
        public void CompressedTextComesBackEqual()
        {
            string xml = "<CFE><eTck><Encabezado><IdDoc><TipoCFE>101</TipoCFE></IdDoc></Encabezado></eTck></CFE>";
            byte[] packed = ZlibUtils.ZlibCodecCompress(xml);
            Assert.Equal(0x78, packed[0]);
            Assert.Equal(xml, ZlibUtils.ZlibCodecDecompress(packed));
        }
    }
}
