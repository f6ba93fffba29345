/*
 * Gathers static XML and document-type helpers that keep no state between calls and mostly stand
 * alone. Two methods strip a leading UTF-8 byte order mark: one works on text, and the other works
 * on raw bytes and returns a readable stream. EncriptarXml replaces an element in its document
 * with an XML Encryption block. That block holds a fresh Triple DES key wrapped with the
 * certificate's RSA public key. A group of predicates sorts CfeTypes values into families, with
 * EsTipoEstadoCuenta built on EsEBoleta; the rest escape and unescape XML entities, read receiver
 * fields out of an addenda string by regular expression, read an enum member's XmlEnumAttribute
 * name and turn a billing indicator number into its description.
 */
using LiquidTechnologies.Runtime.Net40;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Xml
{
    public static partial class XmlUtils
    {

        /// <summary>
        /// Handles two forms of a leading byte order mark in text. Null and empty input are
        /// returned as given.
        /// </summary>
        public static string RemoveByteOrderMark(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return xml;

            // The UTF-8 preamble is the three bytes EF BB BF, and decoded as UTF-8 they become the
            // single character U+FEFF, so preamble.Length is 1.
            byte[] utf8Preamble = Encoding.UTF8.GetPreamble();
            string preamble = Encoding.UTF8.GetString(utf8Preamble);
            // Only the first character is re-encoded; when it is U+FEFF its UTF-8 bytes equal the
            // preamble and exactly that one character is cut.
            byte[] chars = Encoding.UTF8.GetBytes(xml.Substring(0, preamble.Length));

            if (utf8Preamble.SequenceEqual(chars))
                return xml.Substring(preamble.Length);

            // Second form: text whose mark bytes were decoded one byte per character by a
            // single-byte code page holds the mark as three characters. When Encoding.Default is
            // such a code page, encoding those three back gives the preamble bytes, and three
            // characters are removed.
            chars = Encoding.Default.GetBytes(xml.Substring(0, utf8Preamble.Length));

            if (utf8Preamble.SequenceEqual(chars))
                return xml.Substring(utf8Preamble.Length);

            return xml;
        }

        /// <summary>
        /// The mark is compared at byte level, so nothing is decoded. Input that is null or shorter
        /// than the three-byte mark yields an empty stream rather than its bytes.
        /// </summary>
        public static System.IO.MemoryStream CreateMemoryStreamWithoutByteOrderMark(byte[] xml)
        {
            var byteOrderMark = new UTF8Encoding(true).GetPreamble();

            if (xml == null || xml.Length < byteOrderMark.Length)
            {
                return new System.IO.MemoryStream();
            }

            // The Where yields each mark byte that differs from the byte at the same index of xml;
            // when none differ, the array starts with the mark.
            if (!byteOrderMark.Where((t, i) => xml[i] != t).Any())
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream();

                // Copies everything after the mark into a new expandable stream, so the returned
                // stream does not share the caller's array.
                for (int i = byteOrderMark.Length; i < xml.Length; i++)
                    stream.WriteByte(xml[i]);

                // The stream is rewound to position 0 before it is returned, the same as the
                // stream returned by the branch below.
                stream.Position = 0;
                return stream;
            }

            // Without a mark the stream wraps the caller's array directly at position 0. It cannot
            // grow, and writes through it change that array.
            return new System.IO.MemoryStream(xml);
        }

        /// <summary>
        /// Encrypts the whole element, tags included, and swaps it for an EncryptedData element in
        /// its document, so the element must sit under a parent node. Afterwards the caller's
        /// reference points to the plaintext element, which is no longer in the tree.
        /// </summary>
        public static void EncriptarXml(XmlElement nodoParaEncriptar, X509Certificate2 cert, string nombreClave)
        {
            // A new provider generates a random session key and IV. The same instance both
            // encrypts the element and has its key wrapped below, so the two steps must use this
            // one object.
            TripleDESCryptoServiceProvider encryptionKey = new TripleDESCryptoServiceProvider();

            EncryptedXml encriptadorXml = new EncryptedXml();
            // The false argument encrypts the element itself rather than only its content, which
            // is why Type is the Element URI. The returned bytes hold the IV followed by the
            // ciphertext.
            var xmlEncriptado = encriptadorXml.EncryptData(nodoParaEncriptar, encryptionKey, false);
            EncryptedData encrypted = new EncryptedData();
            encrypted.Type = "http://www.w3.org/2001/04/xmlenc#Element";
            encrypted.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#tripledes-cbc");

            // The cast requires the certificate's public key to be exposed as
            // RSACryptoServiceProvider; any other RSA implementation throws InvalidCastException
            // here.
            RSACryptoServiceProvider RSALlavePublica = (RSACryptoServiceProvider)cert.PublicKey.Key;

            EncryptedKey encryptedKey = new EncryptedKey();
            // The false flag selects PKCS#1 v1.5 padding instead of OAEP, matching the rsa-1_5 URI
            // set two lines below; changing one means changing the other.
            byte[] encryptedData = EncryptedXml.EncryptKey(encryptionKey.Key, RSALlavePublica, false);
            encryptedKey.CipherData = new CipherData(encryptedData);
            encryptedKey.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#rsa-1_5");
            encrypted.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));

            // The key name lets the receiver choose the private key that unwraps the session key.
            // It is added after the EncryptedKey is attached, which still works because the clause
            // holds that same object and serializes it only when ReplaceElement builds the XML.
            KeyInfoName keyName = new KeyInfoName();
            keyName.Value = nombreClave;
            encryptedKey.KeyInfo.AddClause(keyName);

            encrypted.CipherData.CipherValue = xmlEncriptado;
            // The false argument replaces the whole element with the serialized EncryptedData,
            // consistent with the Element type set above.
            EncryptedXml.ReplaceElement(nodoParaEncriptar, encrypted, false);
        }

        /// <summary>
        /// Six values: EBoletaEntrada and its credit and debit notes, each in normal and
        /// contingency form.
        /// </summary>
        public static bool EsEBoleta(this CfeTypes tipo)
        {
            return tipo == CfeTypes.EBoletaEntrada
                || tipo == CfeTypes.EBoletaEntradaContingencia
                || tipo == CfeTypes.NotaCreditoEBoletaEntrada
                || tipo == CfeTypes.NotaCreditoEBoletaEntradaContingencia
                || tipo == CfeTypes.NotaDebitoEBoletaEntrada
                || tipo == CfeTypes.NotaDebitoEBoletaEntradaContingencia;
        }

        /// <summary>
        /// Twelve values, including the two eBoleta credit notes. EsNotaCreditoMenosBoleta holds
        /// the same list without those two.
        /// </summary>
        public static bool EsNotaCredito(this CfeTypes tipo)
        {
            return tipo == CfeTypes.NotaCreditoETicket
                || tipo == CfeTypes.NotaCreditoETicketContingencia
                || tipo == CfeTypes.NotaCreditoEFactura
                || tipo == CfeTypes.NotaCreditoEFacturaContingencia
                || tipo == CfeTypes.NotaCreditoEFacturaExp
                || tipo == CfeTypes.NotaCreditoEFacturaExpContingencia
                || tipo == CfeTypes.NotaCreditoETicketCtaAjena
                || tipo == CfeTypes.NotaCreditoETicketCtaAjenaContingencia
                || tipo == CfeTypes.NotaCreditoEFacturaCtaAjena
                || tipo == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia
                || tipo == CfeTypes.NotaCreditoEBoletaEntrada
                || tipo == CfeTypes.NotaCreditoEBoletaEntradaContingencia;
        }

        /// <summary>
        /// Unlike EsEBoleta and EsNotaCredito, this method and the next two are plain static
        /// methods, so they cannot be called with extension syntax.
        /// </summary>
        public static bool EsNotaCreditoMenosBoleta(CfeTypes tipo)
        {
            return tipo == CfeTypes.NotaCreditoETicket
                || tipo == CfeTypes.NotaCreditoETicketContingencia
                || tipo == CfeTypes.NotaCreditoEFactura
                || tipo == CfeTypes.NotaCreditoEFacturaContingencia
                || tipo == CfeTypes.NotaCreditoEFacturaExp
                || tipo == CfeTypes.NotaCreditoEFacturaExpContingencia
                || tipo == CfeTypes.NotaCreditoETicketCtaAjena
                || tipo == CfeTypes.NotaCreditoETicketCtaAjenaContingencia
                || tipo == CfeTypes.NotaCreditoEFacturaCtaAjena
                || tipo == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia;
        }

        /// <summary>
        /// Covers twelve debit-note values, the two eBoleta debit notes included.
        /// </summary>
        public static bool EsNotaDebito(CfeTypes tipo)
        {
            return tipo == CfeTypes.NotaDebitoETicket
                || tipo == CfeTypes.NotaDebitoETicketContingencia
                || tipo == CfeTypes.NotaDebitoEFactura
                || tipo == CfeTypes.NotaDebitoEFacturaContingencia
                || tipo == CfeTypes.NotaDebitoEFacturaExp
                || tipo == CfeTypes.NotaDebitoEFacturaExpContingencia
                || tipo == CfeTypes.NotaDebitoETicketCtaAjena
                || tipo == CfeTypes.NotaDebitoETicketCtaAjenaContingencia
                || tipo == CfeTypes.NotaDebitoEFacturaCtaAjena
                || tipo == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia
                || tipo == CfeTypes.NotaDebitoEBoletaEntrada
                || tipo == CfeTypes.NotaDebitoEBoletaEntradaContingencia;
        }

        /// <summary>
        /// Works by exclusion: it returns true for every value not among the six remito and
        /// resguardo types or the six EsEBoleta types, so a new or undefined CfeTypes value counts
        /// as true. For example, NotaDebitoEBoletaEntrada gives false through EsEBoleta, while
        /// NotaCreditoEFactura gives true.
        /// </summary>
        public static bool EsTipoEstadoCuenta(CfeTypes tipo)
        {
            return tipo != CfeTypes.ERemitoExp
                && tipo != CfeTypes.ERemitoExpContingencia
                && tipo != CfeTypes.ERemito
                && tipo != CfeTypes.ERemitoContingencia
                && tipo != CfeTypes.EResguardo
                && tipo != CfeTypes.EResguardoContingencia
                && !EsEBoleta(tipo);
        }

        /// <summary>
        /// The ampersand is replaced first; done later, it would re-escape the entities just
        /// produced and turn "&lt;" into "&amp;amp;lt;" instead of "&amp;lt;". Null and empty input
        /// come back unchanged.
        /// </summary>
        public static string XmlEscape(string unescaped)
        {
            if (string.IsNullOrEmpty(unescaped))
                return unescaped;

            return unescaped.Replace("&", "&amp;")
                .Replace("\"", "&quot;").Replace("'", "&apos;")
                .Replace("<", "&lt;").Replace(">", "&gt;");
        }

        public static string XmlUnescape(string escaped)
        {
            if (string.IsNullOrEmpty(escaped))
                return escaped;

            // "&amp;" is decoded first, so "&amp;lt;" becomes "&lt;" and then "<". Input that was
            // escaped twice is therefore fully unescaped in a single call.
            return escaped.Replace("&amp;", "&")
                .Replace("&quot;", "\"").Replace("&apos;", "'")
                .Replace("&lt;", "<").Replace("&gt;", ">");
        }

        /// <summary>
        /// Mtodo donde pasndole la adenda del comprobante de entrada obtiene la informacin de receptor registrada en el secreto profesional
        /// </summary>
        public static CfeEmitidoReceptor ObtenerInfoReceptorSecretoProfesional(string adenda)
        {
            // Any exception makes the whole method return null and discards fields already read.
            // Examples are int.Parse meeting a non-numeric TipoDocRecep, or IndexOf finding no
            // closing marker so that Substring throws.
            try
            {
                if (string.IsNullOrEmpty(adenda))
                    return null;

                CfeEmitidoReceptor res = null;

                // The addenda carries the receiver block in escaped form; these patterns match the
                // double-escaped spelling, where each tag is written as "&amp;lt;Name&amp;gt;".
                // The receiver is created only when a ReceptorSP block is present; otherwise the
                // method returns null.
                Regex regAdenda = new Regex(@"&amp;lt;ReceptorSP&amp;gt;*(.|\n)*?&amp;lt;/ReceptorSP&amp;gt");

                if (regAdenda.IsMatch(adenda))
                {
                    res = new CfeEmitidoReceptor();
                    // Each field pattern searches the whole addenda, not only the ReceptorSP
                    // block, and only the first match is used. Since .* does not cross line
                    // breaks, a tag and its closing tag must share a line. The greedy .* may run
                    // to a later closing tag on that line, but the value is still cut at the first
                    // following "&amp;lt;".
                    regAdenda = new Regex(@"&amp;lt;TipoDocRecep&amp;gt;.*&amp;lt;/TipoDocRecep&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        // The offset passed to Substring is counted from the start of the match,
                        // and the value then runs up to the next "&amp;lt;". Each offset is tied
                        // to the length of its own tag, so renaming a tag or editing a pattern
                        // means recounting the offset that goes with it.
                        string valor = regAdenda.Match(adenda).Value.Substring(28);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        // A value that is not an integer throws here, and through the catch below
                        // the whole result becomes null.
                        res.TipoDocRecep = int.Parse(valor);
                    }

                    regAdenda = new Regex(@"&amp;lt;CodPaisRecep&amp;gt;.*&amp;lt;/CodPaisRecep&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(28);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.CodPaisRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;DocRecepExt&amp;gt;.*&amp;lt;/DocRecepExt&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        // DocRecepExt and DocRecepCod both fill DocRecep; when both are present,
                        // DocRecepCod, read later, wins.
                        string valor = regAdenda.Match(adenda).Value.Substring(27);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.DocRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;DocRecepCod&amp;gt;.*&amp;lt;/DocRecepCod&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(27);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.DocRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;RznSocRecep&amp;gt;.*&amp;lt;/RznSocRecep&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(27);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.RznSocRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;DirRecep&amp;gt;.*&amp;lt;/DirRecep&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(24);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.DirRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;CiudadRecep&amp;gt;.*&amp;lt;/CiudadRecep&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(27);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.CiudadRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;DeptoRecep&amp;gt;.*&amp;lt;/DeptoRecep&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(26);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.DeptoRecep = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;CP&amp;gt;.*&amp;lt;/CP&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        // Example: "&amp;lt;CP&amp;gt;12345&amp;lt;/CP&amp;gt;" matches up to the
                        // final "&amp;gt". Substring(18) skips the 18-character opening tag and
                        // leaves "12345&amp;lt;/CP&amp;gt", and the cut at "&amp;lt;" leaves
                        // "12345".
                        string valor = regAdenda.Match(adenda).Value.Substring(18);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.Cp = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;InfoAdicionalR&amp;gt;.*&amp;lt;/InfoAdicionalR&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(30);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.InfoAdicional = valor;
                    }

                    regAdenda = new Regex(@"&amp;lt;IdentificacionCompra&amp;gt;.*&amp;lt;/IdentificacionCompra&amp;gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        // IdentificacionCompra is read only in this double-escaped spelling,
                        // because the second pass below has no pattern for it.
                        string valor = regAdenda.Match(adenda).Value.Substring(36);
                        valor = valor.Substring(0, valor.IndexOf("&amp;lt;"));
                        res.IdentificacionCompra = valor;
                    }

                    // A second pass matches the single-escaped spelling "&lt;Name&gt;". Because it
                    // runs after the double-escaped pass, any field found in both spellings keeps
                    // the value from this pass.
                    regAdenda = new Regex(@"&lt;TipoDocRecep&gt;.*&lt;/TipoDocRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(9);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.TipoDocRecep = int.Parse(valor);
                    }

                    regAdenda = new Regex(@"&lt;CodPaisRecep&gt;.*&lt;/CodPaisRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(12);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.CodPaisRecep = valor;
                    }

                    // In this spelling the document tag is DocRecep itself, not DocRecepExt or
                    // DocRecepCod.
                    regAdenda = new Regex(@"&lt;DocRecep&gt;.*&lt;/DocRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(8);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.DocRecep = valor;
                    }

                    regAdenda = new Regex(@"&lt;RznSocRecep&gt;.*&lt;/RznSocRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(8);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.RznSocRecep = valor;
                    }

                    regAdenda = new Regex(@"&lt;DirRecep&gt;.*&lt;/DirRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(13);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.DirRecep = valor;
                    }

                    regAdenda = new Regex(@"&lt;CiudadRecep&gt;.*&lt;/CiudadRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(11);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.CiudadRecep = valor;
                    }

                    regAdenda = new Regex(@"&lt;DeptoRecep&gt;.*&lt;/DeptoRecep&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(10);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.DeptoRecep = valor;
                    }

                    regAdenda = new Regex(@"&lt;CP&gt;.*&lt;/CP&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(7);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.Cp = valor;
                    }

                    regAdenda = new Regex(@"&lt;InfoAdicionalR&gt;.*&lt;/InfoAdicionalR&gt");
                    if (regAdenda.IsMatch(adenda))
                    {
                        string valor = regAdenda.Match(adenda).Value.Substring(10);
                        valor = valor.Substring(0, valor.IndexOf("&lt;"));
                        res.InfoAdicional = valor;
                    }
                }

                // Null when no ReceptorSP block matched. Otherwise the result has only the fields
                // that were found set, and the rest keep their defaults.
                return res;

            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// The struct and IConvertible constraints also admit types such as int, so the IsEnum
        /// check returns null for them. Because value.ToString() gives the member name, a combined
        /// flags value or an undefined number finds no member and also yields null. Otherwise the
        /// Name of the first XmlEnumAttribute is returned, or null when the member has none.
        /// </summary>
        public static string GetXmlEnumAttributeValueFromEnum<TEnum>(this TEnum value)
            where TEnum : struct, IConvertible
        {
            Type type = typeof(TEnum);
            if (!type.IsEnum) return null; //Error

            var memInfo = type.GetMember(value.ToString()).FirstOrDefault();
            if (memInfo == null) return null; //Error

            var attributes = memInfo.GetCustomAttributes(false).OfType<System.Xml.Serialization.XmlEnumAttribute>();
            if (attributes.FirstOrDefault() == null) return null; //Error

            return attributes.FirstOrDefault().Name;
        }

        /// <summary>
        /// Maps indicator codes 1 to 8 and 10 to 17 to their descriptions. Code 9, zero, negatives
        /// and anything above 17 fall through to the default text.
        /// </summary>
        public static string ObtenerIndicadorFacturacion(int indicador)
        {
            switch(indicador)
            {
                case 1: return "Gravado en Tasa Bsica";
                case 2: return "Gravado en Tasa Mnima";
                case 3: return "Productos o Servicios No Facturables. Ser nicamente en el caso de eFactura, eTicket, remitos y/o resguardos. No es exigible la presencia de estas lneas en el caso de notas de crdito ni de notas de dbito, a no ser que se requiera hacer mencin a estas lneas en la adenda";
                case 4: return "Servicio Gravado con Mnima No Imponible";
                case 5: return "Servicio Gravado con Mnima Imponible";
                case 6: return "Productos o Servicios No Facturables Negativos";
                case 7: return "Para ser utilizado por empresas de supermercados (Tasa Mnima Imponible Para Premios) Los descuentos a valor atribuidos a las unidades de venta con valor establecido como las vales se realizarn a este indicador de Lnea sin excepcin";
                case 8: return "Para ser utilizado por empresas de supermercados (No aplica IVA art. 56 del TT) Los descuentos a valor atribuidos a las unidades de venta con valor establecido como las vales se realizarn a este indicador de Lnea sin excepcin";
                case 10: return "Producto o Servicio no facturable neg.decreto 220/98";
                case 11: return "Producto o Servicio no facturable Neg. LSR";
                case 12: return "Entrega gratuita con Construccin";
                case 13: return "Compras de Contado en Efectivo Art. 7 Ley 16.170";
                case 14: return "Igual Tasa a Otros Comprobantes";
                case 15: return "Servicio Pblico en Efectivo o por Precio Unitario";
                case 16: return "Gravado Exportacin exonerada IVA sin transferencia de crdito";
                case 17: return "Gravado Exportacin exonerada IVA con transferencia de crdito";
                default: return "No especificado";
            }
        }

    }
}
