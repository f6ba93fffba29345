/*
 * Turns a line-based ticket description ("roll") into one string of ESC/POS printer commands and
 * sends it to a named printer through RawPrinterHelper. GenerateRoll copies the print settings
 * from ConfigurationReport into instance fields and splits the roll into lines. Each line goes to
 * PrintPinta, which reads the first character of the code before '^' and dispatches to a builder
 * for text, columns, boxed grids, separators, cuts, barcodes, logos or QR codes. Images are
 * thresholded to monochrome dots and sent as 24-dot bit-image bands, or, for one logo type,
 * printed as a separate GDI PrintDocument job. Most builders read the fields GenerateRoll sets, so
 * it must run first, and an exception while building a line turns that line into empty output
 * without stopping the ticket.
 */
namespace RenlaNor.Server
{
    using Gma.QrCodeNet.Encoding;
    using Gma.QrCodeNet.Encoding.Windows.Render;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using BelreVex.Cfe.GeneracionRepresentacionImpresa;

    /// <summary>
    /// Clase para imprimir tickets en ESC/POS desde c#
    /// </summary>
    public class EscPosPrinter
    {
        private const byte EscPosEmphasizedOff = 0;
        private const byte EscPosEmphasizedOn = 1;
        private const byte EscPosItalicOn = 8;
        private const byte EscPosUnderlineOn = 16;
        private const byte EscPosWidthExpanded = 32;
        private const byte EscPosHeightExpanded = 64;
        private const byte EscPosCondensedOn = 128;

        private const byte EscPosAlignLeft = 0x00;
        private const byte EscPosAlignCenter = 0x01;
        private const byte EscPosAlignRight = 0x02;

        /// <summary>
        /// Prefix bytes of ESC/POS commands: ESC for reset, text mode, tables and bit images; GS
        /// for cutting, margins, reverse printing and barcodes.
        /// </summary>
        private const byte EscPosEsc = 27;
        private const byte EscPosGs = 29;

        private const byte EscPosLineFeed = 10;


        /// <summary>
        /// Line width in characters. PrintType3 and PrintType9 always size themselves from it, and
        /// the column layouts use it when the line's second code character is '1', taking
        /// rollIWidth2 otherwise.
        /// </summary>
        private int rollIWidth;
        private int rollIWidth2;
        private string imagenesComprobanteDirectory;
        private string rutEmisor;
        private string codigoComercio;
        /// <summary>
        /// Extra horizontal offset: added in full to the ESC \ start position of raster images, and
        /// at half value to the left edge of the GDI-printed image.
        /// </summary>
        private int centerImage;
        private int leftMargin;
        /// <summary>
        /// When true, a type '5' logo line is printed as its own GDI job instead of as raster bytes
        /// inside the roll.
        /// </summary>
        private bool useGdiPrint;


        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public EscPosPrinter()
        {
        }

        /// <summary>
        /// Imprime un ticket
        /// </summary>
        /// <param name="roll">Cadena con las caracteristicas fuente y tipo de impresion del ticket</param>
        /// <param name="impresora">Nombre de la impresora</param>
        /// <param name="copias">Numero de copias a imprimir</param>
        /// <param name="repImpresasDirectory">Directorio donde estan las imagenes del ticket</param>
        /// <param name="codigoComercio">Código de comercio</param>
        public void PrintRoll(string roll, string impresora, int copias, ConfigurationReport configurationReport, string repImpresasDirectory, string codigoComercio)
        {
            // The command string is built once and resent for each copy. Side effects of building,
            // such as the GDI logo job, happen once, before any copy is sent, even when copias is
            // zero or negative.
            var rollData = this.GenerateRoll(roll, configurationReport, repImpresasDirectory, codigoComercio, impresora);

            for (int i = 0; i < copias; i++)
            {
                // The result is not checked, so a failed send does not stop the remaining copies.
                var printed = RawPrinterHelper.SendStringToPrinter(impresora, rollData);
            }
        }

        /// <summary>
        /// Generar comandos ESC/POS para la impresora a partir de un "roll" (que implementa un formato propio) 
        /// </summary>
        /// <param name="roll">Cadena con las caracteristicas fuente y tipo de impresion del ticket</param>
        /// <param name="configurationReport">Objeto de configuración de impresion</param>
        /// <param name="repImpresasDirectory">Directorio donde estan las imagenes del ticket</param>
        /// <param name="codigoComercio">Código de comercio</param>
        /// <param name="impresora">Nombre de la impresora</param>
        /// <returns></returns>
        public string GenerateRoll(string roll, ConfigurationReport configurationReport, string repImpresasDirectory, string codigoComercio, string impresora = null)
        {
            // The builders read these fields instead of taking them as arguments; each
            // GenerateRoll call overwrites the values left by the previous one.
            this.rollIWidth = configurationReport.RollIWidth;
            this.rollIWidth2 = configurationReport.RollIWidth2;
            this.imagenesComprobanteDirectory = repImpresasDirectory;
            this.rutEmisor = configurationReport.RutEmisor;
            this.codigoComercio = codigoComercio?.Trim();
            this.centerImage = configurationReport.CenterImage;
            this.leftMargin = configurationReport.LeftMargin;
            this.useGdiPrint = configurationReport.UseGdiPrint;

            // Every '^>' becomes '^', so a text part that starts with '>' loses that character
            // before parsing.
            var m_Regex = new Regex(@"\^>");
            roll = m_Regex.Replace(roll, "^");

            // A line feed is appended after every element whatever PrintPinta returns, so each
            // element, including an empty one, takes one printed line.
            var totalPinta = roll.Split(new string[3] { Environment.NewLine, "\n", "\r" }, StringSplitOptions.None);

            string rollData = "";

            // ESC @ resets the printer, then ESC t selects character table 16; builders that
            // switch to table 0 select 16 again when done.
            rollData += Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x40 });

            rollData += Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });
            int iP = 0;
            foreach (var pinta in totalPinta)
            {
                // The GS L margin is re-sent before every line. totalPinta is passed by reference
                // so PrintPinta can store the expanded form of a continuation line for the lines
                // after it.
                rollData += this.LeftMargin() + this.PrintPinta(pinta, ref totalPinta, iP, impresora);
                rollData += Encoding.ASCII.GetString(new byte[] { EscPosLineFeed });
                iP++;
            }
            //Se corta el papel
            rollData += Encoding.ASCII.GetString(new byte[] { EscPosLineFeed, EscPosLineFeed, EscPosLineFeed, EscPosLineFeed, EscPosLineFeed, EscPosLineFeed }); //6 lineas en blanco
            // The six line feeds above feed paper before GS V with mode 1 requests the cut.
            rollData += Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x56, 0x01 }); //Cortar papel

            return rollData;
        }

        /// <summary>
        /// Retorna el margen izquierdo
        /// </summary>
        /// <returns></returns>
        private string LeftMargin()
        {
            // GS L takes the margin as a low and a high byte; only the low byte of leftMargin is
            // sent with a zero high byte, so values above 255 wrap. Zero or negative sends no
            // command.
            if (this.leftMargin > 0)
            {
                return Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x4C, (byte)this.leftMargin, 0 });
            }

            return "";
        }

        /// <summary>
        /// Generar comandos ESC/POS para imprimir una linea de "roll"
        /// </summary>
        /// <param name="pinta">Linea original del "roll"</param>
        /// <param name="totalPinta">Todas las lineas del "roll", se pueden utilizar en el momento de la impresion, para obstener datos extras</param>
        /// <param name="iP">Indice actual del roll</param>
        /// <param name="impresora">Nombre de la impresora</param>
        /// <returns>Comandos ESC/POS para imprimir una linea de roll</returns>
        private string PrintPinta(string pinta, ref string[] totalPinta, int iP, string impresora)
        {
            try
            {
                // A line without '|' is a continuation: it takes the previous line's code up to
                // and including its first '^'. Previous "113^Precio|" and current "12,50" give
                // "113^12,50". On the first line the index -1 throws and the catch returns empty;
                // a previous line with no '^' adds nothing.
                if (!pinta.Contains("|"))
                {
                    pinta = totalPinta[iP - 1].Substring(0, totalPinta[iP - 1].IndexOf('^') + 1) + pinta;
                    // Storing the expanded line lets a run of continuation lines all inherit the
                    // code of the first line that had one.
                    totalPinta[iP] = pinta;
                }

                // pin[0] is the code, whose first character picks the line type and whose later
                // characters are type-specific modifiers; pin[1] is the text, and any further '^'
                // pieces are ignored.
                var pin = pinta.Split(new char[] { '^' });

                // An empty code makes this index throw, so the line prints nothing.
                switch (pin[0][0])
                {
                    case '0': // Imagen logo del comercio
                        {
                            // The fixed logo file is rasterised at size 1 from "#1". Table 16 is
                            // selected again because the image command starts with ESC @, which
                            // resets it.
                            return this.GetImagePrintCommand(Path.Combine(imagenesComprobanteDirectory, "logocomprobante.jpg"), "#1") + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });
                        }
                    case '1':
                        {
                            return this.PrintType1(pin);
                        }
                    case '2':
                        {
                            return this.PrintType2(pin);
                        }
                    case '3':
                        {
                            return this.PrintType3(pin);
                        }
                    case '4': // vacio
                        {
                            return this.PrintType4();
                        }
                    case '5':
                        {
                            // Looks first for an image named from rutEmisor and the trimmed
                            // codigoComercio, then falls back to one named from rutEmisor alone;
                            // with neither present GetImagePrintCommand returns empty.
                            string fileName = Path.Combine(this.imagenesComprobanteDirectory, string.Format("{0}_{1}.jpg", this.rutEmisor, this.codigoComercio));
                            if (!File.Exists(fileName))
                                fileName = Path.Combine(this.imagenesComprobanteDirectory, this.rutEmisor + ".jpg");

                            // On the GDI path the image is printed as its own job right now, ahead
                            // of the roll data, and this line of the roll stays empty.
                            return this.useGdiPrint ? this.PrintFrom_X_Y(fileName, impresora) : this.GetImagePrintCommand(fileName, "#1") + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });
                        }
                    case '6':// imprime codigo QR con el texto que le pasa como parametro
                        {
                            // pin[1] is rendered as a 200-pixel QR PNG; pin[0] supplies the
                            // error-correction level (third character) and the raster size (second
                            // character, default 3 when the code is just "6").
                            return this.GetImagePrintCommand(GetQR(pin[1], pin[0]), pin[0]) + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });
                        }
                    case '7':
                        {
                            // Only the second code character is passed; a one-character code
                            // throws here and yields an empty line.
                            return this.PrintType7(pin[0][1]);
                        }
                    case '8':
                        {
                            return this.PrintType8(pin);
                        }
                    case '9':
                        {
                            return this.PrintType9();
                        }
                    default:
                        // Any unlisted first character, letters included, is printed as plain
                        // text.
                        return this.PrintType1(pin);

                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing or building a line ends here, so a malformed line
                // prints blank and the rest of the ticket continues.
                return "";
            }
        }

        private string PrintFrom_X_Y(string fileName, string impresora)
        {
            // Without a printer name, as when GenerateRoll is called only to obtain the string,
            // nothing is printed and the line is empty.
            if (!string.IsNullOrEmpty(impresora))
            {
                // The printer receives ESC @ as a separate raw job before the GDI job is spooled.
                RawPrinterHelper.SendStringToPrinter(impresora, Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x40 })); // se inicializa la impresora
                // StandardPrintController prints without showing a progress dialog.
                PrintDocument pd = new PrintDocument
                {
                    PrintController = new StandardPrintController(),
                    PrinterSettings = { PrinterName = impresora },
                };
                pd.PrintPage += (sender, args) =>
                {
                    this.PrintImageFrom_X_Y(fileName, args);
                };
                // Print runs synchronously, raising PrintPage once to draw the image through
                // PrintImageFrom_X_Y.
                pd.Print();
            }
            return "";
        }

        private void PrintImageFrom_X_Y(string fileName, PrintPageEventArgs args)
        {
            // Positions and sizes below are in points (1/72 inch), not pixels.
            args.Graphics.PageUnit = GraphicsUnit.Point;
            var srcImage = new Bitmap(fileName);

            double width = srcImage.Width;
            double height = srcImage.Height;
            // The direction is fixed by the original width: images wider than 200 only shrink,
            // others only grow, each step 10% on both axes so the aspect ratio is kept.
            var decreasedWidthBy90 = width > 200;
            var widthPx = 0;


            while (true)
            {
                // Shrinking stops at the first width of 200 or less; 500 goes 450, 405, 364.5 and
                // so on, ending near 193.7 after nine steps.
                if (decreasedWidthBy90 && width > 200)
                {
                    width *= 0.9;
                    height *= 0.9;
                    continue;
                }
                // Growing stops at the first width above 200; 150 goes 165, 181.5, 199.65 and ends
                // near 219.6.
                if (!decreasedWidthBy90 && width <= 200)
                {
                    width *= 1.1;
                    height *= 1.1;
                    continue;
                }
                // Centres the scaled width within 200 points, shifted by half of centerImage. With
                // centerImage 0, width 193.7 gives (200 - 193) / 2 = 3, and width 219.6 gives (200
                // - 219) / 2 = -9 with integer division.
                widthPx = (200 + this.centerImage / 2 - (int)width) / 2;
                break;
            }

            var destRect = new Rectangle(widthPx, 0, (int)width, (int)height);

            args.Graphics.DrawImage(srcImage, destRect.X, destRect.Y, destRect.Width, destRect.Height);
            // Each job prints exactly one page.
            args.HasMorePages = false;
        }

        /// <summary>
        /// Imprime corte, apertura de caja y codigo de barras
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private string PrintType8(string[] line)
        {
            try
            {
                // The second code character picks the action. '1' sends a GS V cut, then ESC @ and
                // ESC t 16 so later lines start from reset state with table 16.
                if (line[0][1] == '1') // Comando para hacer el corte
                    return Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x56, 0x01, 49 }) + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x40 }) + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });
                else if (line[0][1] == '2') // Comando para apertura de caja
                {
                    // ESC p pulses a cash-drawer connector, with the connector and timing given by
                    // the following bytes.
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x70, 0x30, 0x37, 0x79 });
                }
                else if (line[0][1] == '3') // Imagen codigo de barras ojo decodificador parametrizado con el estilo 
                {
                    // The third code character selects the barcode variant, the fourth the module
                    // width digit, and pin[1] is the data; codes too short throw and the catch
                    // returns empty.
                    return this.imageBarCode(line[0][2], line[0][3], line[1]);
                }
                else
                    return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Genera imagen code 128 
        /// </summary>
        /// <param name="level"></param>
        /// <param name="height"></param>
        /// <param name="txBarCode"></param>
        /// <returns></returns>
        private string imageBarCode(char level, char height, string txBarCode)
        {
            // Bar height is fixed at 100 dots by GS h; the height parameter does not change it.
            string codigo = System.Text.Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x68, 100 }); //Hight of bar code
            // GS w takes the height character as a digit, so '3' gives module width 3; a non-digit
            // makes Byte.Parse throw and the caller's catch empties the line.
            codigo += System.Text.Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x77, Byte.Parse(height.ToString()) }); //width of bar code
            // GS f selects the font of the human-readable text and GS H 2 places it below the
            // bars.
            codigo += System.Text.Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x66, 0x02 }); //Human readable character below
            codigo += System.Text.Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x48, 0x02 }); //Position of HIR

            // Variant '1' uses the length-prefixed GS k form with symbology byte 0x45 and sends
            // the data unchanged.
            if (level == '1')
            {
                codigo += System.Text.Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x6B, 0x45, (byte)txBarCode.Length }); //CODE128                
                codigo += txBarCode;
            }
            else if (level == '2')
            {
                // Variant '2' uses symbology byte 0x49 with the data prefixed by "{B", the CODE128
                // code set B selector; the length byte counts those two bytes, so "ABC" sends
                // length 5.
                codigo += System.Text.Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x6B, 0x49, (byte)(txBarCode.Length + 2), 0x7B, 0x42 }); //CODE128
                byte[] arrNameValues = new byte[txBarCode.Length];

                for (int i = 0; i < txBarCode.Length; i++)
                {
                    // Each character keeps only its low 8 bits; the ASCII decoding that follows
                    // turns any byte above 127 into '?'.
                    arrNameValues[i] = (byte)txBarCode[i];
                }

                codigo += System.Text.Encoding.ASCII.GetString(arrNameValues);
            }

            // A zero byte is appended in every case; with a variant other than '1' or '2' only the
            // settings and this byte are sent.
            codigo += System.Text.Encoding.ASCII.GetString(new byte[] { 0 });

            return codigo;

        }

        /// <summary>
        /// Obtenes los bytes que representan al qr
        /// </summary>
        /// <param name="qr"></param>
        /// <param name="level">modificadores del tipo 6; el tercer caracter indica el nivel de correccion de error</param>
        /// <returns></returns>
        private byte[] GetQR(string qr, string level)
        {
            // H is used when the modifier string has fewer than three characters or its third
            // character is not '1' to '4'.
            ErrorCorrectionLevel lvl = ErrorCorrectionLevel.H;

            if (level.Length > 2)
                switch (level[2])
                {
                    case '1': lvl = ErrorCorrectionLevel.H; break;
                    case '2': lvl = ErrorCorrectionLevel.Q; break;
                    case '3': lvl = ErrorCorrectionLevel.M; break;
                    case '4': lvl = ErrorCorrectionLevel.L; break;
                    default: break;
                }


            var qrEncoder = new QrEncoder(lvl);
            QrCode qrCode;
            qrEncoder.TryEncode(qr, out qrCode);

            // The QR is drawn 200 pixels square, black on white, with no quiet zone, then saved as
            // PNG so it goes through the same bitmap loader as image files.
            var renderer = new GraphicsRenderer(
                            new FixedCodeSize(200, QuietZoneModules.Zero),
                            Brushes.Black,
                            Brushes.White);

            using (var stream = new System.IO.MemoryStream())
            {
                renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);

                // The stream is rewound and its whole length copied into the returned array.
                byte[] fileData = new byte[stream.Length];
                stream.Position = 0;
                var c = stream.Read(fileData, 0, (int)stream.Length);
                return fileData;
            }
        }

        /// <summary>
        /// Imprime cabecera de comercio
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string PrintType7(char s)
        {
            // Second code character '1' selects the COMERCIO heading; any other selects TICKET
            // VENTA.
            string center = s == '1' ? "COMERCIO" : "TICKET VENTA";
            // ISO-8859-1 maps each byte 0 to 255 to the char with the same code, so this is the
            // single raw byte 0xDC used as padding.
            string c = Encoding.GetEncoding(28591).GetString(new byte[] { 0xDC });

            // Pads to rollIWidth2 characters, adding a pair on both sides while more than two
            // remain and single characters on the left for the last two. For width 32 and COMERCIO
            // (8), 24 are added: eleven pairs then two singles, giving 13 left and 11 right. A
            // longer heading is not padded.
            for (int i = this.rollIWidth2 - center.Length, d = 0; d < i; d++)
            {
                if (d < i - 2)
                {
                    center = c + center + c;
                    d++;
                }
                else
                    center = c + center;
            }

            // The heading is printed with table 0 and ESC ! 1 (only bit 0 set), then table 16 is
            // restored.
            return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 0 }) + this.SetFontTypes('2', '1') + center + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 }); ;
        }

        /// <summary>
        /// Imprime tipo3 - grilla y grilla complete
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private string PrintType3(string[] line)
        {
            string data = "";

            var pin = line[0];
            var val = line[1];

            // Code characters: [1] the font bit for the cell text, [2] its size style, [3] the
            // cell alignment passed to FormatText (1 left, 3 right, anything else centred).
            char ColWidth = pin[1];

            char fontSize = pin[2];
            char innerBorders = pin[3];

            data += this.SetFontTypes(ColWidth, fontSize); // tipo de letra normal ( no condensada)
            // Borders use SetFontTypes('1', '5'), mode byte 48, whose bit 32 doubles character
            // width, so rollIWidth / 2 border characters cover rollIWidth single-width columns.
            data += this.SetFontTypes('1', '5'); //doble altura
            int width = this.rollIWidth / 2; //tamaño de la tabla

            data += Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 0 });

            // Top row: byte 218, width - 2 copies of byte 196 and byte 191, written as raw bytes
            // through ISO-8859-1 while table 0 is active.
            data += Encoding.GetEncoding(28591).GetString(new byte[] { 218 });
            for (int i = 0; i < width - 2; i++)
            {
                data += Encoding.GetEncoding(28591).GetString(new byte[] { 196 });
            }
            data += Encoding.GetEncoding(28591).GetString(new byte[] { 191 });

            // Each '&' separated value becomes one bordered row; rows are concatenated with no
            // line feed between them.
            var vals = val.Split(new char[] { '&' });


            foreach (var v in vals)
            {
                data += Encoding.GetEncoding(28591).GetString(new byte[] { 179 });
                data += this.SetFontTypes('1', fontSize); //cambia a tiipo de letra proporcional

                // Sizes 4 and above get width - 2 characters, smaller sizes width * 2 - 4. For
                // rollIWidth 48, width is 24, so 22 or 44. A non-digit size makes int.Parse throw.
                int formattedWidth = int.Parse(fontSize.ToString()) >= 4 ? width - 2 : width * 2 - 4;

                data += this.FormatText(v, formattedWidth, int.Parse(innerBorders.ToString()));
                data += this.SetFontTypes('1', '5'); //doble columna
                data += Encoding.GetEncoding(28591).GetString(new byte[] { 179 });

            }

            // The bottom row mirrors the top with bytes 192, 196 and 217.
            data += Encoding.GetEncoding(28591).GetString(new byte[] { 192 });
            for (int i = 0; i < width - 2; i++)
            {
                data += Encoding.GetEncoding(28591).GetString(new byte[] { 196 });
            }
            data += Encoding.GetEncoding(28591).GetString(new byte[] { 217 });

            data += Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });

            // Padding placeholders from FormatText become literal '|' characters only here, after
            // all widths were counted with each placeholder as one position.
            return data.Replace("&pipe;", "|");
        }

        /// <summary>
        /// tipo2 - linea - linea titulo - linea
        /// </summary>
        /// <param name="line">Columnas del tipo de impresion</param>
        /// <returns></returns>
        private string PrintType2(string[] line)
        {
            // GS B 1 turns on reverse (white on black) printing for the text line and GS B 0 turns
            // it off.
            return Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x42, 1 }) + this.PrintType1(line) + Encoding.ASCII.GetString(new byte[] { EscPosGs, 0x42, 0 });
        }

        /// <summary>
        /// Tipo1 - c1 texto
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private string PrintType1(string[] line)
        {
            string data = "";

            var pin = line[0];
            var val = line[1];

            // Code characters: [1] '1' clears the font bit and selects rollIWidth, anything else
            // sets it and selects rollIWidth2; [2] the size style; [3] the layout: 1 to 3 align
            // the text, 4 splits it into two columns, 5 into three.
            char ColWidth = pin[1];

            char fontSize = pin[2];
            char alignment = pin[3];

            data += this.SetFontTypes(ColWidth, fontSize); // cambiar tamaño de fuente 
            // A non-digit layout character makes int.Parse throw, so the line prints empty.
            if (int.Parse(alignment.ToString()) == 4)
            {
                data += this.PrintType4(val, ColWidth, fontSize);
            }
            else if (int.Parse(alignment.ToString()) == 5)
            {
                data += this.PrintType5(val, ColWidth, fontSize);
            }
            else
            {
                // For characters other than '1' to '3' SetAlignment sends nothing, so the
                // alignment last sent to the printer stays in effect.
                data += this.SetAlignment(alignment) + val;
            }

            // #547B markers are expanded after layout, so their tag text already counted toward
            // any column widths.
            data = this.ProcessImages(data, ColWidth, fontSize);

            return data.Replace("&pipe;", "|");
        }

        /// <summary>
        /// Busca y reemplaza en el texto de salida por imagenes ESC/pos
        /// </summary>
        /// <param name="textout"></param>
        /// <param name="ColWidth"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        private string ProcessImages(string textout, char ColWidth, char fontSize)
        {
            // The greedy pattern runs from the first "#547B" to the last '#' on the line, so two
            // markers on one line form a single match.
            Regex m_Regex = new Regex("#547B(.*)#");

            MatchCollection matches = m_Regex.Matches(textout);

            foreach (var v in matches)
            {

                bool bold = false;
                bool italic = false;
                // The mode byte starts from the line's font bit; '&lt;formato&gt;' adds 8 and
                // '&lt;ancho&gt;' adds 32, so both on a '1' line give 40.
                byte modificadoresTextoComando = ColWidth == '1' ? (byte)0 : (byte)1;


                // Tags are matched in their HTML-escaped form; the bold and italic flags only add
                // extra commands through SetFontTypes(byte, bool, bool).
                if (v.ToString().Contains("&lt;negrita&gt;"))
                    bold = true;

                if (v.ToString().Contains("&lt;italica&gt;"))
                    italic = true;

                if (v.ToString().Contains("&lt;formato&gt;"))
                    modificadoresTextoComando = (byte)(modificadoresTextoComando + 8);

                if (v.ToString().Contains("&lt;ancho&gt;"))
                    modificadoresTextoComando = (byte)(modificadoresTextoComando + 32);

                // The printed text is the part before any '&lt;salto&gt;', then only what follows
                // its last literal '>'; with no '>' the whole part, marker included, is kept.
                string val = v.ToString().Split(new string[] { "&lt;salto&gt;" }, StringSplitOptions.None)[0];
                val = val.Substring(val.LastIndexOf('>') + 1, val.Length - (val.LastIndexOf('>') + 1));

                // Each occurrence is replaced by the styled text followed by the line's own ESC !
                // font command for the rest of the line.
                textout = textout.Replace(v.ToString(),
                    this.SetFontTypes(modificadoresTextoComando, italic, bold) + (val) + this.SetFontTypes(ColWidth, fontSize));
            }


            return textout;
        }

        /// <summary>
        /// Imprime linea separadora
        /// </summary>
        /// <returns></returns>
        private string PrintType9()
        {
            // ESC ! 0 and table 0, then rollIWidth copies of byte 205, then table 16 again.
            string data = this.SetFontTypes('1', '1') + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 0 });

            for (int i = 0; i < this.rollIWidth; i++)
            {
                data += Encoding.GetEncoding(28591).GetString(new byte[] { 205 });
            }

            return data + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x74, 16 });
        }

        /// <summary>
        /// Imprime cadena vacia
        /// </summary>
        /// <returns></returns>
        private string PrintType4()
        {
            // A type '4' line sends nothing, so GenerateRoll emits only the margin and a line
            // feed: a blank line.
            return "";
        }

        /// <summary>
        /// Fits val into exactly with positions: longer text is cut to its first with characters;
        /// shorter text is padded with '&amp;pipe;' units, each counting as one position.
        /// formateado 1 pads right, 3 pads left, any other value centres with the odd unit on the
        /// left.
        /// </summary>
        private string FormatText(string val, int with, int formateado)
        {
            if (val.Length > with)
            {
                return val.Substring(0, with);
            }
            else
            {
                // Centring example: "ab" into 7 needs 5 units; d = 0 and d = 2 each add a pair and
                // advance d twice, then d = 4 adds one on the left, for 3 left and 2 right.
                for (int i = with - val.Length, d = 0; d < i; d++)
                {
                    switch (formateado)
                    {
                        case 1:
                            val += "&pipe;";
                            break;
                        case 3:
                            val = "&pipe;" + val;
                            break;
                        default:
                            if (d < i - 2)
                            {
                                val = "&pipe;" + val + "&pipe;";
                                d++;
                            }
                            else
                                val = "&pipe;" + val;
                            break;
                    }
                }

                return val;
            }

        }

        /// <summary>
        /// Imprimie Izquieda-Centro-Derecha
        /// </summary>
        /// <param name="val"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private string PrintType5(string val, char c1, char c2)
        {
            // Needs at least three '&' parts; fewer makes the index throw and the line prints
            // empty, extras are ignored.
            string[] vals = val.Split(new char[] { '&' });

            string left = vals[0];
            string center = vals[1];
            string right = vals[2];

            // Sizes 4 and above halve the width, then each column gets a third, rounded down. For
            // rollIWidth 48: size '1' gives 16 each, size '5' gives 24 and then 8 each.
            int with = c1 == '1' ? this.rollIWidth : this.rollIWidth2;
            with = int.Parse(c2.ToString()) >= 4 ? with / 2 : with;

            // Left text is padded on the right, centre text centred (formateado 2), right text
            // padded on the left.
            return this.FormatText(left, with / 3, 1) + this.FormatText(center, with / 3, 2) + this.FormatText(right, with / 3, 3);
        }

        private string PrintType4(string val, char c1, char c2)
        {
            // Needs at least two '&' parts; the width rule matches PrintType5 but splits in
            // halves, so 48 gives 24 and 24.
            string[] vals = val.Split(new char[] { '&' });

            string left = vals[0];
            string right = vals[1];

            int with = c1 == '1' ? this.rollIWidth : this.rollIWidth2;
            with = int.Parse(c2.ToString()) >= 4 ? with / 2 : with;

            return this.FormatText(left, with / 2, 1) + this.FormatText(right, with / 2, 3);
        }

        /// <summary>
        /// Cambiar alineacion del texto
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string SetAlignment(char s)
        {
            // ESC a with 0, 1 or 2 for the characters '1', '2' and '3'.
            switch (s)
            {
                case '1':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x61, EscPosAlignLeft });
                case '2':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x61, EscPosAlignCenter });
                case '3':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x61, EscPosAlignRight });
                default:
                    return "";
            }
        }

        /// <summary>
        /// Seteo tipos de letra
        /// </summary>
        /// <param name="EscposPrinterCharacterSizes"></param>
        /// <param name="HightExpanded"></param>
        /// <param name="WidthExpanded"></param>
        /// <returns></returns>
        private string SetFontTypes(byte EscposPrinterCharacterSizes, bool HightExpanded, bool WidthExpanded)
        {
            // Sends ESC ! with the mode byte as given, then ESC - 1 when the first flag is set and
            // ESC 4 when the second is; ProcessImages passes its italic flag first and bold
            // second.
            string escOperations = Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, EscposPrinterCharacterSizes });

            if (HightExpanded)
                escOperations += Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x2d, 1 });
            if (WidthExpanded)
                escOperations += Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x34 });

            return escOperations;
        }

        /// <summary>
        /// Seteo tipo de letra
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private string SetFontTypes(char c1, char c2)
        {
            // c1 sets bit 0 of the ESC ! mode byte (the font bit): 0 for '1', 1 otherwise. c2 adds
            // the fixed values below, so c1 '2' with c2 '8' gives 1 + 56 = 57; an unknown c2 sends
            // nothing and the previous mode stays.
            byte columnas = c1 == '1' ? (byte)0 : (byte)1;

            switch (c2)
            {
                case '1':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, columnas }); //normal
                case '2':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 8) }); //italic
                case '3':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 16) }); //underline
                case '4':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 16 + 8) }); //underline italic
                case '5':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 32 + 16) }); //underline altura
                case '6':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 32) }); //ancho
                case '7':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 32 + 8) }); //ancho italic    
                case '8':
                    return Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x21, (byte)(columnas + 32 + 16 + 8) }); //ancho underline
                default:
                    return "";
            }
        }

        /// <summary>
        /// Convierte imagen a comando ESC/POS
        /// </summary>
        /// <param name="file">bytes de la imagen</param>
        /// <param name="modificadores">el segundo caracter indica el tamaño de la imagen</param>
        /// <returns></returns>
        public string GetImagePrintCommand(byte[] file, string modificadores)
        {
            // Size 3 applies only to a one-character modifier; otherwise the second character must
            // be a digit or int.Parse throws.
            var size = 3;

            if (modificadores.Length > 1)
                size = int.Parse(modificadores[1].ToString());

            BitmapData data = this.ConvertBmpToBitmapData(file, size);

            return this.GetImagePrintCommand(data, size);
        }

        public string GetImagePrintCommand(string fileName, string modificadores)
        {
            // A missing file gives empty output instead of an exception; the default size here is
            // 1.
            if (!File.Exists(fileName))
                return "";

            var size = 1;

            if (modificadores.Length > 1)
                size = int.Parse(modificadores[1].ToString());

            var data = this.ConvertBmpToBitmapData(fileName, size);

            return this.GetImagePrintCommand(data, size);
        }

        private string GetImagePrintCommand(BitmapData bitmapData, int s)
        {
            //get dots for image
            var dots = bitmapData.Dots;
            // nL and nH for ESC * are the first two bytes of the int, on little-endian machines
            // its low and high bytes, so width 497 sends 241 and 1.
            var buffersize = BitConverter.GetBytes(bitmapData.Width);
            int offset = 0;
            MemoryStream stream = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(stream);

            // Inicializar
            bw.Write('\x1B');
            bw.Write('@');
            // ESC 3 24 sets line spacing to one band height of 24 dots so bands print without
            // gaps; ESC 2 after the loop restores default spacing. Char writes go through the
            // BinaryWriter's UTF-8 encoding, one byte each for these characters.
            bw.Write('\x1B');
            bw.Write('3');
            bw.Write((byte)24);

            // Each pass prints one 24-dot band whose top row is offset.
            while (offset < bitmapData.Height)
            {
                bw.Write('\x1B');
                bw.Write('\\');
                // ESC \ start position: 150 for size 3, 75 for size 2, 0 otherwise, plus
                // centerImage (size 3 with centerImage 10 gives 160). This value and the 0 after
                // it are written as four-byte ints.
                bw.Write((s == 3 ? 150 : (s == 2 ? 75 : 0)) + this.centerImage);
                bw.Write(0);

                bw.Write('\x1B');
                bw.Write('*');
                // ESC * mode 33 is 24-dot double-density bit image: each column is three bytes of
                // eight dots.
                bw.Write((byte)33);
                bw.Write(buffersize[0]);
                bw.Write(buffersize[1]);
                for (int x = 0; x < bitmapData.Width; x++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        byte slice = 0;
                        for (int b = 0; b < 8; b++)
                        {
                            // Row v of the dot array for bit b of slice k, with the most
                            // significant bit as the top dot; offset 24, k 1, b 0 gives row 32.
                            int v = (offset / 8 + k) * 8 + b;
                            int i = v * bitmapData.Width + x;
                            bool vv = false;
                            // Rows below the image bottom fall outside dots and print blank,
                            // padding the last band to 24 rows.
                            if (dots.Length > i)
                            {
                                vv = dots[i];
                            }

                            slice |= (byte)((vv ? 1 : 0) << (7 - b));
                        }

                        bw.Write(slice);
                    }
                }
                offset += 24;
                bw.Write('\n');

            }
            bw.Flush();
            var image = stream.ToArray();
            // ISO-8859-1 maps each byte to the char with the same code, so the binary image data
            // survives inside the returned string.
            return Encoding.GetEncoding(28591).GetString(image) + Encoding.ASCII.GetString(new byte[] { EscPosEsc, 0x32 });
        }

        private BitmapData ConvertBmpToBitmapData(byte[] file, int s)
        {
            // Both loaders dispose the decoded Bitmap once the dots are extracted; the returned
            // BitmapData holds only the bit array and sizes.
            using (var ms = new System.IO.MemoryStream(file))
            {
                using (var bitmap = new System.Drawing.Bitmap(ms))
                {
                    return this.ConvertBmpToBitmapData(bitmap, s);
                }
            }
        }

        private BitmapData ConvertBmpToBitmapData(string fileName, int s)
        {
            using (var bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(fileName))
            {
                return this.ConvertBmpToBitmapData(bitmap, s);
            }
        }

        /// <summary>
        /// Convierte de Bitmap a comando ESC/POS
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="s">tamaño de la imágen</param>
        /// <returns></returns>
        private BitmapData ConvertBmpToBitmapData(Bitmap bmp, int s)
        {
            // Pixels with luminance below 127 become printed dots.
            var threshold = 127;
            var index = 0;
            // Target width in dots: 203 for size 3 or any unlisted size, 355.25 for size 2, 497.35
            // for size 1; height scales by the same factor. A 400 x 200 image at size 3 gives
            // scale 0.5075 and 203 x 101 dots.
            double multiplier = 203;

            if (s == 2)
                multiplier = multiplier * 1.75;

            if (s == 1)
                multiplier = multiplier * 2.45;

            double scale = multiplier / bmp.Width;
            int heigh = (int)(bmp.Height * scale);
            int width = (int)(bmp.Width * scale);
            int xheigh = width * heigh;

            var dimensions = new BitArray(xheigh);

            //create monochrome array
            for (var y = 0; y < heigh; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    // Nearest-neighbour sampling: each dot reads the source pixel at its
                    // coordinates divided by scale.
                    var color = bmp.GetPixel((int)(x / scale), (int)(y / scale));
                    var luminance = (int)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);

                    // Dots are stored row by row at index y * width + x, the layout
                    // GetImagePrintCommand reads back.
                    dimensions[index] = luminance < threshold;
                    index++;
                }
            }
            return new BitmapData
            {
                Dots = dimensions,
                Height = (int)(bmp.Height * scale),
                Width = (int)(bmp.Width * scale)
            };
        }
    }
}
