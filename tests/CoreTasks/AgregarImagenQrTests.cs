/*
 * Applies AgregarImagenQr to a response (type 311) whose field 61 holds a QR text, decodes field
 * 51 as a bitmap, and checks that the image is square and wider than 21 pixels. A request (type
 * 310) with the same field gets no field 51.
 */
using System.Drawing;
using System.IO;
using BelreVex.Cfe.Core.Postprocesadores;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.CoreTasks
{
    /// <summary>
    /// The response postprocessor that adds the QR image of field 61 as field 51.
    /// </summary>
    public class AgregarImagenQrTests
    {
        [Fact]
        public void SignatureResponseGetsTheQrImageOfItsField61()
        {
            var respuesta = new Iso8583Message(311);
            // The text in field 61 is what the postprocessor encodes as the QR image.
            respuesta.Fields.Add(61, "https://www.efactura.dgi.gub.uy/consultaQR/cfe?211234560018,101,A,15,100.00,13/12/2026,abc");

            new AgregarImagenQr { AnchoImagenEnPixels = 120 }.Postprocesar(respuesta);

            Assert.True(respuesta.Fields.Contains(51));
            // Building a Bitmap from the field's bytes fails unless they are a readable image
            // format, so this also checks the encoding.
            using (var imagen = new Bitmap(new MemoryStream(respuesta.Fields[51].GetBytes())))
            {
                Assert.True(imagen.Width > 21);
                Assert.Equal(imagen.Width, imagen.Height);
            }
        }

        [Fact]
        public void RequestsAreLeftUntouched()
        {
            var requerimiento = new Iso8583Message(310);
            requerimiento.Fields.Add(61, "texto");

            // Uses the default image width. Only the message type differs from the first test.
            new AgregarImagenQr().Postprocesar(requerimiento);

            Assert.False(requerimiento.Fields.Contains(51));
        }
    }
}
