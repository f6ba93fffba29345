/*
 * Checks ZlibUtils in two ways. Compressed text must decompress back to the same string. A
 * gzip-compressed, base64-encoded list of issuer RUCs with a leading processing instruction must
 * decompress back to its XML.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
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
            // 0x78 is the first byte of a zlib stream header for deflate with a 32 KB window, so
            // the output is zlib-wrapped rather than raw deflate or gzip.
            Assert.Equal(0x78, packed[0]);
            Assert.Equal(xml, ZlibUtils.ZlibCodecDecompress(packed));
        }

        [Fact]
        public void RucListLongerThanOneBase64LineIsDecompressed()
        {
            // Forty entries of "21" plus a zero-padded ten-digit number, for example i = 1 gives
            // 210000007919. This makes the base64 text long enough to wrap over several lines.
            string xml = "<RUCEmisores>" + string.Concat(Enumerable.Range(1, 40).Select(i => "<RUC>21" + (i * 7919).ToString("0000000000") + "</RUC>")) + "</RUCEmisores>";
            var packed = new MemoryStream();
            // The gzip stream must be disposed before ToArray so its trailer is written, and the
            // using block ensures that.
            using (var gzip = new GZipStream(packed, CompressionMode.Compress))
                gzip.Write(Encoding.UTF8.GetBytes(xml), 0, Encoding.UTF8.GetByteCount(xml));
            // InsertLineBreaks breaks the base64 text every 76 characters, so the decompressor
            // must skip line breaks.
            string published = "<?xml-multiple charset=\"UTF-8\"?>" + Convert.ToBase64String(packed.ToArray(), Base64FormattingOptions.InsertLineBreaks);

            Assert.Equal(xml, ZlibUtils.DescomprimirXmlRucEmisores(published));
        }
    }
}
