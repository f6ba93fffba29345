/*
 * Turns the text of field 61 of a type 311 or 341 ISO 8583 message into a QR image and adds the
 * image bytes as field 51. Messages whose field 3 names a CFC type are skipped. CalculateFixedSize
 * derives the image side from AnchoImagenEnPixels by snapping it to a whole number of modules, and
 * ImageFormat sets the encoding, bitmap by default.
 */
namespace BelreVex.Cfe.Core.Postprocesadores
{
    public class AgregarImagenQr : Common.IPostprocesadorRequerimiento
    {
        private int _fieldWidth = 100;
        private System.Drawing.Imaging.ImageFormat _imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;

        public AgregarImagenQr()
        {
        }

        /// <summary>
        /// Ancho de la imagen resultante en pixels. La altura seá la misma.
        /// </summary>
        public int AnchoImagenEnPixels
        {
            get { return _fieldWidth; }
            set { _fieldWidth = value; }
        }

        public System.Drawing.Imaging.ImageFormat ImageFormat
        {
            get { return _imageFormat; }
            set { _imageFormat = value; }
        }

        /// <summary>
        /// Returns a pixel width that is a whole multiple of the module count, which is the code
        /// size plus the quiet zone on both sides. With 25 modules: if GetSize reports CodeWidth
        /// 100 and ModuleSize 4, nothing is missing, so maxSize is kept. With CodeWidth 100 and
        /// ModuleSize 3, 25 pixels are missing and 100/25 = 4 is under 6, so modules grow to 4
        /// pixels and 100 is returned. With CodeWidth 90 and ModuleSize 3, 15 are missing and 90/15
        /// = 6, so the result is 75.
        /// </summary>
        private static int CalculateFixedSize(int maxSize, int qrsize, Gma.QrCodeNet.Encoding.Windows.Render.QuietZoneModules quietZone)
        {
            Gma.QrCodeNet.Encoding.Windows.Render.FixedCodeSize size = new Gma.QrCodeNet.Encoding.Windows.Render.FixedCodeSize(maxSize, quietZone);
            Gma.QrCodeNet.Encoding.Windows.Render.DrawingSize ds = size.GetSize(qrsize);
            int missing = (ds.CodeWidth - (ds.ModuleSize * (qrsize + (2 * (int)quietZone)))); // in pixels.
            if (missing == 0)
                return (maxSize); // Size was OK.

            if ((ds.CodeWidth / missing) < 6) // Missing width larger than a module (squares us 1/6)
            {
                // One module reduction is acceptable.
                return ((ds.ModuleSize + 1) * (qrsize + (2 * (int)quietZone)));
            }

            return (ds.ModuleSize * (qrsize + (2 * (int)quietZone)));
        }

        public void Postprocesar(Trx.Messaging.Iso8583.Iso8583Message msg)
        {
            if ((msg.MessageTypeIdentifier != 311 &&
                msg.MessageTypeIdentifier != 341))
            {
                // Only response needs postprocessing.
                return;
            }

            if (msg.Fields.Contains(61) == false)
                return;

            // Comprobrobamos que el tipo de mensaje no es CFC
            if (msg.Fields.Contains(3))
            {
                int tipo;
                // Only a numeric field 3 that is a defined CfeTypes value is tested with IsCfc.
                // Any other value falls through, and the QR image is added.
                if (int.TryParse(msg.Fields[3].ToString(), out tipo) && System.Enum.IsDefined(typeof(Common.CfeTypes), tipo) &&
                    Common.Xml.XmlUtils.IsCfc((Common.CfeTypes)tipo))
                    // no se debe agregar el código qr a un CFC
                    return;
            }

            string strQr = msg.Fields[61].Value.ToString();
            var qrGenerator = new Gma.QrCodeNet.Encoding.QrEncoder(Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.M);
            Gma.QrCodeNet.Encoding.QrCode qrCode;
            var result = qrGenerator.TryEncode(strQr, out qrCode);

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // When encoding gives no matrix, sizing uses 21 modules, the side of the smallest
                // QR code.
                int fixedSize = (qrCode.Matrix == null ? (CalculateFixedSize(_fieldWidth, 21, Gma.QrCodeNet.Encoding.Windows.Render.QuietZoneModules.Two)) : (CalculateFixedSize(_fieldWidth, qrCode.Matrix.Width, Gma.QrCodeNet.Encoding.Windows.Render.QuietZoneModules.Two)));

                var renderer = new Gma.QrCodeNet.Encoding.Windows.Render.GraphicsRenderer(new Gma.QrCodeNet.Encoding.Windows.Render.FixedCodeSize(fixedSize, Gma.QrCodeNet.Encoding.Windows.Render.QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
                renderer.WriteToStream(qrCode.Matrix, _imageFormat, ms);

                msg.Fields.Add(51, ms.ToArray());
            }
        }
    }
}
