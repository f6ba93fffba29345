/*
 * Checks, decrypts and authenticates requests arriving at an inbox web service, then encrypts the
 * matching responses. ValidateRequest runs first: it applies the optional request-age check and
 * resolves a terminal, branch or company key and IV. It then decrypts ReqEnc as JSON or XML,
 * checks identifiers and verifies an HMAC-SHA1 signature. The key, IV and detected format come
 * back through ref parameters, and EncryptResponse needs them to encrypt the reply in the same
 * format. Each feature is switched on by comparing an appSettings value with one shared resource
 * string. GenerateKeyMaterial and SaveEncryptedKeys create and store the per-terminal or
 * per-branch key and IV that later lookups read.
 */
namespace CfeInbox
{
    internal static class MessageSecurity
    {
        public static string ComputeRequestHmac(Cylarix.Ucfe.Inbox.WebService.ReqBody request, byte[] key)
        {
            // ASCII maps every character outside 0–127 to the same replacement byte, so the digest
            // depends on that encoding and the sender must match it.
            System.Text.Encoding encoding = System.Text.Encoding.ASCII;
            System.Security.Cryptography.HMACSHA1 hmac = new(key);
            hmac.Initialize();

            // The signed text is the request fields joined with no separator, in this exact order;
            // null fields add nothing. Reordering or adding a field changes every digest and
            // breaks verification against existing senders.
            string data = string.Empty;
            data += request.Req.Adenda ?? string.Empty;
            data += request.Req.Certificado ?? string.Empty;
            data += request.Req.CodComercio ?? string.Empty;
            data += request.Req.CodTerminal ?? string.Empty;
            data += request.Req.EstadoSituacion ?? string.Empty;
            data += request.Req.FechaReq ?? string.Empty;
            data += request.Req.HoraReq ?? string.Empty;
            data += request.Req.IdReq ?? string.Empty;
            data += request.Req.NumeroCfe ?? string.Empty;
            data += request.Req.Serie ?? string.Empty;
            data += request.Req.TipoCfe ?? string.Empty;
            // TipoMensaje and Tout are formatted with the invariant culture, so the signed text
            // does not change with the server's regional settings.
            data += request.Req.TipoMensaje.ToString(System.Globalization.CultureInfo.InvariantCulture);
            data += request.Req.Uuid ?? string.Empty;
            data += request.Req.CfeXmlOTexto ?? string.Empty;
            data += request.Req.Impresora ?? string.Empty;
            data += request.RequestDate ?? string.Empty;
            data += request.Tout.ToString(System.Globalization.CultureInfo.InvariantCulture);

            byte[] dataBytes = encoding.GetBytes(data);
            byte[] hash = hmac.ComputeHash(dataBytes);

            // An HMAC-SHA1 digest is 20 bytes, which gives a 28-character Base64 string that
            // ValidateRequest compares ordinally with request.HMAC.
            return System.Convert.ToBase64String(hash);
        }
        public static void SaveEncryptedKeys(string keyMaterial, string codComercio, string codTerminal)
        {
            // keyMaterial is Base64 of UTF-8 text holding two Base64 parts split on ','. Element 0
            // is the IV and element 1 the key, the same order GenerateKeyMaterial concatenates
            // them in. Missing parts throw IndexOutOfRangeException and bad Base64 throws
            // FormatException.
            byte[] key = System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keyMaterial)).Split(new char[] { ',' })[1]);
            byte[] iv = System.Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(keyMaterial)).Split(new char[] { ',' })[0]);

            // A terminal and a branch can both be given, and then both records get the same key
            // and IV. Each value is passed through Password.Encrypt before Update persists it.
            if (codTerminal is not null)
            {
                BelreVex.Cfe.Common.Entities.Caja caja = BelreVex.Cfe.Common.Entities.Caja.Get(codTerminal);
                caja.ClaveInboxWs = BelreVex.Cfe.Common.Entities.Password.Encrypt(key);
                caja.VectorInicializacionInboxWs = BelreVex.Cfe.Common.Entities.Password.Encrypt(iv);
                caja.Update();
            }

            // A null branch code ends the method here, so a call with only a terminal code updates
            // only that terminal.
            if (codComercio is null)
            {
                return;
            }

            BelreVex.Cfe.Common.Entities.Sucursal sucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(codComercio);
            sucursal.ClaveInboxWs = BelreVex.Cfe.Common.Entities.Password.Encrypt(key);
            sucursal.VectorInicializacionInboxWs = BelreVex.Cfe.Common.Entities.Password.Encrypt(iv);
            sucursal.Update();
        }
        public static string GenerateKeyMaterial(int keySize)
        {
            // keySize is in bits and the block size is fixed at 128 bits, so the IV is 16 bytes
            // and the key keySize/8 bytes. With keySize 256 the key is 32 bytes, which
            // ValidateRequest later trims to its first 16 bytes.
            System.Security.Cryptography.RijndaelManaged rijndael = new()
            {
                KeySize = keySize,
                BlockSize = 128,
                Mode = System.Security.Cryptography.CipherMode.CBC,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7,
            };

            rijndael.GenerateIV();
            string iv = System.Convert.ToBase64String(rijndael.IV);
            rijndael.GenerateKey();
            string key = System.Convert.ToBase64String(rijndael.Key);
            // The IV comes first and the key second, joined by resource string 406.
            // SaveEncryptedKeys reads the parts in that order.
            string material = string.Concat(iv, ResourceStrings.GetString(406), key);

            // The joined text is Base64-encoded once more, so the stored or transmitted material
            // is one opaque Base64 string.
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(material));
        }
        /// <summary>
        /// Encrypts UTF-8 text with AES-style Rijndael in CBC mode with PKCS7 padding and returns
        /// Base64. Padding rounds up to the next 16-byte block: 20 bytes of text give 32 bytes, and
        /// exactly 16 bytes also give 32.
        /// </summary>
        public static string EncryptPayload(string plainText, byte[] key, byte[] iv, int keySize)
        {
            System.Security.Cryptography.RijndaelManaged rijndael = new()
            {
                KeySize = keySize,
                BlockSize = 128,
                Mode = System.Security.Cryptography.CipherMode.CBC,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7,
                IV = iv,
                Key = key,
            };
            byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            System.Security.Cryptography.ICryptoTransform encryptor = rijndael.CreateEncryptor();
            byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

            return System.Convert.ToBase64String(cipherBytes);
        }
        /// <summary>
        /// Reverses EncryptPayload with the same key, IV and size. Invalid Base64 throws
        /// FormatException, and a wrong key or IV usually fails the padding check and throws
        /// CryptographicException. ValidateRequest catches both as error 101.
        /// </summary>
        public static string DecryptPayload(string cipherText, byte[] key, byte[] iv, int keySize)
        {
            System.Security.Cryptography.RijndaelManaged rijndael = new()
            {
                KeySize = keySize,
                BlockSize = 128,
                Mode = System.Security.Cryptography.CipherMode.CBC,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7,
                IV = iv,
                Key = key,
            };
            System.Security.Cryptography.ICryptoTransform decryptor = rijndael.CreateDecryptor();
            byte[] cipherBytes = System.Convert.FromBase64CharArray(cipherText.ToCharArray(), 0, cipherText.Length);

            return System.Text.Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
        }
        /// <summary>
        /// Parses XML into a RequerimientoParaUcfe, using resource 409 as the default namespace
        /// that the root must carry. DTDs are prohibited and no resolver is set, so the input
        /// cannot pull in external entities. The result is typed as object, so callers cast it.
        /// </summary>
        public static object DeserializeRequest(string xml)
        {
            System.IO.StringReader stringReader = new(xml);
            System.Xml.Serialization.XmlSerializer serializer = new(typeof(BelreVex.Cfe.Common.Inbox.RequerimientoParaUcfe), ResourceStrings.GetString(409));
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null });
            BelreVex.Cfe.Common.Inbox.RequerimientoParaUcfe requerimiento = (BelreVex.Cfe.Common.Inbox.RequerimientoParaUcfe)serializer.Deserialize(xmlReader);
            return requerimiento;
        }
        /// <summary>
        /// Serializes any object to XML text under the same default namespace that
        /// DeserializeRequest expects, so the two calls round-trip.
        /// </summary>
        public static string SerializeToXml(object value)
        {
            System.Xml.Serialization.XmlSerializer serializer = new(value.GetType(), ResourceStrings.GetString(409));
            System.IO.MemoryStream stream = new();
            System.Xml.XmlTextWriter writer = new(stream, System.Text.Encoding.UTF8)
            {
                Namespaces = true
            };
            serializer.Serialize(writer, value);
            writer.Close();
            stream.Close();
            // GetBuffer returns the whole backing array, including unused capacity, and the UTF-8
            // writer also writes a byte-order mark. Decoding it therefore yields leading and
            // trailing junk around the XML.
            string xml = System.Text.Encoding.UTF8.GetString(stream.GetBuffer());
            // Code 60 is '<' and 62 is '>'. Cutting before the first and after the last removes
            // the mark and the trailing zero characters, leaving only the document.
            xml = xml.Substring(xml.IndexOf(System.Convert.ToChar(60)));
            xml = xml.Substring(0, xml.LastIndexOf(System.Convert.ToChar(62)) + 1);
            return xml;
        }
        /// <summary>
        /// Returns true when the request may be processed and false after setting an error code and
        /// message on response. key and iv are in-out: a terminal lookup replaces them, and a
        /// branch lookup runs only while key is still null. format is set only when ReqEnc is
        /// decrypted, and EncryptResponse needs it.
        /// </summary>
        public static bool ValidateRequest(Trx.Logging.ILogger logger, ref Cylarix.Ucfe.Inbox.WebService.ReqBody request, ref Cylarix.Ucfe.Inbox.WebService.RespBody response, ref byte[] key, ref byte[] iv, ref string format)
        {
            try
            {
                // Optional freshness check. Age is UtcNow minus the parsed RequestDate, compared
                // in minutes with setting 526: with a limit of 5, a request 7 minutes old fails. A
                // null or unparsable date or limit throws and ends as error 500.
                if (GetAppSetting(ResourceStrings.GetString(498)) == ResourceStrings.GetString(523))
                {
                    System.DateTime requestDate = System.DateTime.Parse(request.RequestDate);
                    if ((System.DateTime.UtcNow - requestDate).TotalMinutes > int.Parse(GetAppSetting(ResourceStrings.GetString(526))))
                    {
                        // Setting 555 chooses between rejecting a stale request and only recording
                        // error 201. In the second case validation continues, and the 201 stays on
                        // the response even if the method later returns true.
                        if (GetAppSetting(ResourceStrings.GetString(555)) == ResourceStrings.GetString(523))
                        {
                            response.ErrorCode = 201;
                            response.ErrorMessage = ResourceStrings.GetString(582);
                            logger.Error(ResourceStrings.GetString(643));
                            return false;
                        }
                        else
                        {
                            response.ErrorCode = 201;
                            response.ErrorMessage = ResourceStrings.GetString(582);
                        }
                    }   
                }

                // When neither the encryption setting (714) nor the HMAC setting (737) matches, no
                // key or identifier checks run at all.
                if (GetAppSetting(ResourceStrings.GetString(714)) != ResourceStrings.GetString(523) && GetAppSetting(ResourceStrings.GetString(737)) != ResourceStrings.GetString(523))
                {
                    return true;
                }

                // At least one of the plain Req or the encrypted ReqEnc must be present, otherwise
                // error 303.
                if (request.Req is null && string.IsNullOrEmpty(request.ReqEnc))
                {
                    response.ErrorCode = 303;
                    response.ErrorMessage = ResourceStrings.GetString(752);
                    logger.Error(ResourceStrings.GetString(847));
                    return false;
                }

                if (!string.IsNullOrEmpty(request.CodTerminal))
                {
                    BelreVex.Cfe.Common.Entities.Caja caja = null;
                    try
                    {
                        // Lookup exceptions are discarded, so an unknown terminal and a failing
                        // lookup both end as error 304.
                        caja = BelreVex.Cfe.Common.Entities.Caja.Get(request.CodTerminal, true);
                    }
                    catch (System.Exception)
                    {
                    }

                    if (caja is not null)
                    {
                        key = caja.PlainClaveInboxWs;
                        iv = caja.PlainVectorInicializacionInboxWs;
                    }
                    else
                    {
                        response.ErrorCode = 304;
                        response.ErrorMessage = ResourceStrings.GetString(952);
                        logger.Error(ResourceStrings.GetString(1025));
                        return false;
                    }
                }

                // The branch code is required even when a terminal was found, and a missing code
                // gives error 300. The branch's own key is used when set; otherwise the owning
                // company's key is used. A missing company leaves key null, and the 102 check
                // later catches that.
                if (!string.IsNullOrEmpty(request.CodComercio))
                {
                    if (key is null)
                    {
                        BelreVex.Cfe.Common.Entities.Sucursal sucursal = null;
                        try
                        {
                            sucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(request.CodComercio, true);
                        }
                        catch (System.Exception)
                        {
                        }

                        if (sucursal is not null)
                        {
                            if (sucursal.PlainClaveInboxWs is not null)
                            {
                                key = sucursal.PlainClaveInboxWs;
                                iv = sucursal.PlainVectorInicializacionInboxWs;
                            }
                            else
                            {
                                BelreVex.Cfe.Common.Entities.Empresa empresa = BelreVex.Cfe.Common.Entities.Empresa.Get(sucursal.IdEmpresa, true);
                                if (empresa is not null)
                                {
                                    key = empresa.PlainClaveInboxWs;
                                    iv = empresa.PlainVectorInicializacionInboxWs;
                                }
                            }

                        }
                        else
                        {
                            response.ErrorCode = 305;
                            response.ErrorMessage = ResourceStrings.GetString(1108);
                            logger.Error(ResourceStrings.GetString(1189));
                            return false;
                        }
                    }
                }
                else
                {
                    response.ErrorCode = 300;
                    response.ErrorMessage = ResourceStrings.GetString(1280);
                    logger.Error(ResourceStrings.GetString(1341));
                    return false;
                }

                // Setting 1412 can demand a key without the payload being encrypted. Array.Resize
                // forces both arrays to 16 bytes, as the 128-bit calls below need: a 32-byte key
                // keeps its first 16 bytes, and a 10-byte one is padded with 6 zero bytes.
                if (GetAppSetting(ResourceStrings.GetString(714)) == ResourceStrings.GetString(523) || GetAppSetting(ResourceStrings.GetString(1412)) == ResourceStrings.GetString(523))
                {
                    if (key is null || iv is null)
                    {
                        response.ErrorCode = 102;
                        response.ErrorMessage = ResourceStrings.GetString(1427);
                        logger.Error(ResourceStrings.GetString(1544));
                        return false;
                    }

                    System.Array.Resize(ref key, 16);
                    System.Array.Resize(ref iv, 16);
                }

                if (GetAppSetting(ResourceStrings.GetString(714)) == ResourceStrings.GetString(523))
                {
                    try
                    {
                        // The decrypted text is tried as JSON first and then as XML. The parser
                        // that succeeds sets format, so EncryptResponse answers in the same
                        // representation. Failure of both, or of decryption itself, gives error
                        // 101.
                        string decrypted = DecryptPayload(request.ReqEnc, key, iv, 128);
                        try
                        {
                            request.Req = Newtonsoft.Json.JsonConvert.DeserializeObject<BelreVex.Cfe.Common.Inbox.RequerimientoParaUcfe>(decrypted);
                            format = ResourceStrings.GetString(1671);
                        }
                        catch (System.Exception)
                        {
                            try
                            {
                                request.Req = (BelreVex.Cfe.Common.Inbox.RequerimientoParaUcfe)DeserializeRequest(decrypted);
                                format = ResourceStrings.GetString(1680);
                            }
                            catch (System.Exception xmlException)
                            {
                                response.ErrorCode = 101;
                                response.ErrorMessage = ResourceStrings.GetString(1687);
                                logger.Error(ResourceStrings.GetString(1949) + xmlException.Message + ResourceStrings.GetString(2225) + xmlException.StackTrace);
                                return false;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        response.ErrorCode = 101;
                        response.ErrorMessage = ResourceStrings.GetString(1687);
                        logger.Error(ResourceStrings.GetString(1949) + ex.Message + ResourceStrings.GetString(2225) + ex.StackTrace);
                        return false;
                    }
                }

                // The outer terminal code must equal the one inside the request. The comparison is
                // ordinal, and null equals only null.
                if (request.Req is not null && request.CodTerminal != request.Req.CodTerminal)
                {
                    response.ErrorCode = 302;
                    response.ErrorMessage = ResourceStrings.GetString(2232);
                    logger.Error(ResourceStrings.GetString(2432));
                    return false;
                }

                // The branch code inside the request is compared only when a terminal code was
                // supplied.
                if (!string.IsNullOrEmpty(request.CodTerminal))
                {
                    if (request.Req is not null && request.CodComercio != request.Req.CodComercio)
                    {
                        response.ErrorCode = 301;
                        response.ErrorMessage = ResourceStrings.GetString(2642);
                        logger.Error(ResourceStrings.GetString(2842));
                        return false;
                    }
                }

                if (GetAppSetting(ResourceStrings.GetString(737)) == ResourceStrings.GetString(523))
                {
                    // The HMAC is computed over the decrypted Req with the possibly resized key,
                    // so a sender must sign with the same 16-byte key. A null Req throws here and
                    // ends as error 500.
                    string computedHmac = ComputeRequestHmac(request, key);

                    // Debug-level trace of each signed field, in the same order as the HMAC input,
                    // followed by the received and computed digests.
                    logger.Debug(string.Format(ResourceStrings.GetString(3052)));
                    logger.Debug(string.Format(ResourceStrings.GetString(3117)));
                    logger.Debug(string.Format(ResourceStrings.GetString(3052)));
                    logger.Debug(string.Format(ResourceStrings.GetString(3182), request.Req.Adenda ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3207), request.Req.Certificado ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3242), request.Req.CodComercio ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3277), request.Req.CodTerminal ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3312), request.Req.EstadoSituacion ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3355), request.Req.FechaReq ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3384), request.Req.HoraReq ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3411), request.Req.IdReq ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3434), request.Req.NumeroCfe ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3465), request.Req.Serie ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3488), request.Req.TipoCfe ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3515), request.Req.TipoMensaje.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    logger.Debug(string.Format(ResourceStrings.GetString(3550), request.Req.Uuid ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3571), request.Req.CfeXmlOTexto ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3608), request.Req.Impresora ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3639), request.RequestDate ?? string.Empty));
                    logger.Debug(string.Format(ResourceStrings.GetString(3674), request.Tout.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                    logger.Debug(string.Format(ResourceStrings.GetString(3695), key));
                    logger.Debug(string.Format(ResourceStrings.GetString(3716), request.HMAC));
                    logger.Debug(string.Format(ResourceStrings.GetString(3755), computedHmac));
                    logger.Debug(string.Format(ResourceStrings.GetString(3052)));

                    // The comparison is exact and case-sensitive on the Base64 text, and any
                    // difference gives error 100.
                    if (request.HMAC != computedHmac)
                    {
                        response.ErrorCode = 100;
                        response.ErrorMessage = ResourceStrings.GetString(3796);
                        logger.Error(ResourceStrings.GetString(3851));
                        return false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any unexpected exception becomes error 500, with the exception message returned
                // to the caller.
                response.ErrorCode = 500;
                response.ErrorMessage = ex.Message;
                logger.Error(ex.Message + ResourceStrings.GetString(2225) + ex.StackTrace);
                return false;
            }


            return true;
        }
        /// <summary>
        /// Reads appSettings directly and returns null for an absent key. A missing flag therefore
        /// never equals resource 523 and counts as switched off.
        /// </summary>
        public static string GetAppSetting(string key)
        {
            return System.Configuration.ConfigurationManager.AppSettings[key];
        }
        /// <summary>
        /// Encrypts response.Resp into RespEnc with the key, IV and format that ValidateRequest
        /// produced, and then clears Resp so only the encrypted form is sent. It does nothing when
        /// the encryption setting is off.
        /// </summary>
        public static void EncryptResponse(Trx.Logging.ILogger logger, ref Cylarix.Ucfe.Inbox.WebService.RespBody response, byte[] key, byte[] iv, string format)
        {
            try
            {
                if (GetAppSetting(ResourceStrings.GetString(714)) != ResourceStrings.GetString(523))
                {
                    return;
                }

                if (format == ResourceStrings.GetString(1671))
                {
                    // The Microsoft date format writes dates as "\/Date(milliseconds)\/" in the
                    // JSON reply.
                    Newtonsoft.Json.JsonSerializerSettings settings = new()
                    {
                        DateFormatHandling = Newtonsoft.Json.DateFormatHandling.MicrosoftDateFormat
                    };

                    response.RespEnc = EncryptPayload(Newtonsoft.Json.JsonConvert.SerializeObject(response.Resp, settings), key, iv, 128);
                }
                else if (format == ResourceStrings.GetString(1680))
                {
                    response.RespEnc = EncryptPayload(SerializeToXml(response.Resp), key, iv, 128);
                }
            
                // Resp is cleared even when format matches neither known value. In that case the
                // response carries neither a plain nor an encrypted body.
                response.Resp = null;
            }
            catch (System.Exception ex)
            {
                // On failure the body is also dropped and error 500 is set, but the exception
                // message is only logged, not returned.
                response.ErrorMessage = ResourceStrings.GetString(3916);
                response.ErrorCode = 500;
                logger.Error(ex.Message + ResourceStrings.GetString(2225) + ex.StackTrace);
                response.Resp = null;
            }
        }
    }
}
