/*
 * Imports signed electronic fiscal documents (CFE) and signed reports from XML text into the
 * database for one company, and returns the ids of the new rows. ImportarXml loads the text with
 * whitespace preserved and dispatches on the root element. A SobreXml root is stored as a report
 * through ImportarXmlSimple and ImportarReporte. Every other root goes to ProcessDocument, which
 * handles either an envelope whose CFE nodes are all checked against the envelope's certificate,
 * or a single CFE whose certificate comes from its own signature or from the base64 parameter.
 * Each signature check tries XmlUtils.VerifyXml first and falls back to SecureBlackbox, whose
 * license key ImportarXml sets before anything else runs. ExecImportacionCFE then matches the
 * signature's issuer and serial to that certificate, decides from the RUCs whether the company
 * emitted or received the CFE, builds the entity and inserts it.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using System.Web;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Only static import methods; none of them reads or writes instance state, so the class needs
    /// no instance to be used.
    /// </summary>
    public class ImportacionXml : EntityBase
    {
        public ImportacionXml() : base() { }

        /// <summary>
        /// Importa en la base de datos (en las tablas CFE emitido/recibido) los documentos contenidos en el texto "documento"
        /// </summary>
        /// <param name="documento">Puede ser un reporte de consumo, un CFE o múltiples CFE</param>
        /// <param name="rutEmpresa">Rut de la empresa para la cual se realizará la importación</param>
        /// <param name="urlPublicacionCfeDgi">URL del sitio de publicación de la DGI</param>
        /// <param name="valoresUi">Valores de la UI (para obtener el valor de la UI al momento de la firma) junto con su correspondiente fecha de vigencia</param>
        /// <param name="certificado">Certificado base64 utilizado para firmar el documento. Nulo si se envían múltiples CFE, ya que en ese caso cada uno viene firmado</param>
        public static List<long> ImportarXml(string documento, string rutEmpresa, int idEmpresa, string urlPublicacionCfeDgi, List<ValorUi> valoresUi, string certificado)
        {
            // The license key is set first because both verification paths below may create
            // SecureBlackbox objects, and ImportarXml is the only public entry into them.
            SBUtils.Unit.SetLicenseKey(WebServicesConstants.nativeessentiallicense);
            // Whitespace is preserved because the signature digests cover the exact text, and
            // dropping insignificant whitespace while loading would make a valid signature fail to
            // verify.
            XmlDocument xmlDoc = new XmlDocument { PreserveWhitespace = true };
            // LoadXml throws XmlException for text that is not well-formed, including an empty
            // string, so bad input fails here before any dispatch.
            xmlDoc.LoadXml(documento);

            if (xmlDoc.DocumentElement == null)
                throw new ApplicationException(ConstantesImportacion.DocumentoNoContieneElementos);

            var localName = xmlDoc.DocumentElement.LocalName;
            // A SobreXml root is imported as one report and gives a one-element list. Every other
            // root, including unknown ones, goes to ProcessDocument, which throws NoCFE for roots
            // it does not recognise.
            if (localName == ConstantesImportacion.SobreXml)
            {
                return new List<long> { ImportarXmlSimple(xmlDoc, idEmpresa, rutEmpresa) };
            }

            return ProcessDocument(xmlDoc, idEmpresa, rutEmpresa, urlPublicacionCfeDgi, valoresUi, certificado);
        }

        /// <summary>
        /// Handles two shapes. An envelope (ReporteConsumo or EnvioConsumo root) holds many CFEs
        /// that are all verified with the envelope's certificate. Anything else must be, or must
        /// wrap, a single CfeEmitidoReporte element. Ids are returned in processing order. An
        /// exception from any CFE ends the loop, and no list is returned.
        /// </summary>
        internal static List<long> ProcessDocument(XmlDocument xmlDoc, int idEmpresa, string rutEmpresa, string urlPublicacionCfeDgi, List<ValorUi> valoresUi, string certificado)
        {
            // Shared by both branches. idReceptor is set only for envelopes, so a single CFE skips
            // the receptor match in ExecImportacionCFE.
            X509Certificate2 certificadoFirma = null;
            string adenda = null;
            List<long> res = null;
            string idReceptor = null;

            // Si el XML ingresado es un reporte de consumo, cada uno de sus nodos CFE viene firmado
            if (xmlDoc.DocumentElement.LocalName == ConstantesImportacion.ReporteConsumo || xmlDoc.DocumentElement.LocalName == ConstantesImportacion.EnvioConsumo)
            {
                // Si no hay exactamente un nodo Signature el documento es inválido.
                XmlNodeList signatures = xmlDoc.GetElementsByTagName(ConstantesImportacion.Signature, XmlUtils.DgiNamespace);
                // Exactly one Signature element in XmlUtils.DgiNamespace is accepted; zero or
                // several throw ReporteMalFormado.
                if (signatures.Count != 1)
                    throw new ApplicationException(ConstantesImportacion.ReporteMalFormado);

                var signatureNodeEnvio = signatures.Item(0);
                // Read by position as the value of the first child of the first child of that
                // Signature node; each CFE's receptor RUC is later compared with it.
                idReceptor = signatureNodeEnvio.FirstChild.FirstChild.Value.ToString();
                // This one certificate verifies every CFE in the loop below, so all of them must
                // be signed with the key of the envelope's signer.
                certificadoFirma = XmlUtils.GetX509Certificate2FromSignature(xmlDoc, XmlUtils.DgiNamespace);

                XmlNodeList cfes = xmlDoc.GetElementsByTagName(ConstantesImportacion.CfeEmitido, XmlUtils.DgiNamespace);
                bool especial = false;

                // Two layouts are accepted: CfeEmitido wrappers, each holding a CfeEmitidoReporte
                // child and an optional ReceptorID, or, when no wrapper exists, bare
                // CfeEmitidoReporte elements (especial). If neither is present, NoCFE is thrown.
                if (cfes.Count == 0)
                {
                    especial = true;
                    cfes = xmlDoc.GetElementsByTagName(ConstantesImportacion.CfeEmitidoReporte, XmlUtils.DgiNamespace);
                    if (cfes.Count == 0)
                        throw new ApplicationException(ConstantesImportacion.NoCFE);
                }


                foreach (XmlNode cfeNode in cfes)
                {
                    // Reassigned on every pass, so a CFE without ReceptorID gets a null adenda
                    // rather than the previous CFE's one. In the bare layout the lookup is made on
                    // the CFE element itself.
                    adenda = cfeNode[ConstantesImportacion.ReceptorID]?.InnerXml;

                    var nodoCFE = especial ? cfeNode : cfeNode[ConstantesImportacion.CfeEmitidoReporte];
                    // A wrapper without a CfeEmitidoReporte child aborts the whole import, not
                    // just that CFE.
                    if (nodoCFE == null)
                        throw new ApplicationException(ConstantesImportacion.NoCFE);

                    // Looks for an attribute whose name contains the Xmlns constant and whose
                    // value is the DGI namespace. The result decides whether the placeholder text
                    // is stripped before verification.
                    var todosCamposConNamespace = false;
                    if (nodoCFE.Attributes != null)
                    {
                        foreach (XmlAttribute attribute in nodoCFE.Attributes)
                        {
                            if (attribute.Name.Contains(ConstantesImportacion.Xmlns) && attribute.Value == XmlUtils.DgiNamespace)
                            {
                                todosCamposConNamespace = true;
                                break;
                            }
                        }
                    }

                    // Cargo el XML con el CFE
                    var cfeXmlDoc = new XmlDocument { PreserveWhitespace = true };
                    // String.Replace removes every occurrence of EmprentyNamespacePlaceHolder, and
                    // does so only when the node does not itself declare the DGI namespace. The
                    // CFE is then verified as a standalone document.
                    var replacedOuter = nodoCFE.OuterXml;
                    if (!todosCamposConNamespace)
                        replacedOuter = replacedOuter.Replace(ConstantesImportacion.EmprentyNamespacePlaceHolder, "");
                    cfeXmlDoc.LoadXml(replacedOuter);

                    // Verifico la firma del documento
                    bool firmaValida;
                    // An exception from the .NET-based check counts as an invalid signature, so
                    // the SecureBlackbox check below still gets its chance.
                    try
                    {
                        firmaValida = XmlUtils.VerifyXml(cfeXmlDoc, certificadoFirma);
                    }
                    catch (Exception)
                    {
                        firmaValida = false;
                    }

                    if (!firmaValida)
                    {
                        // Si la firma no se pudo validar es probable está realizada con SBX509.TElXMLVerifier, verificación adicional.
                        SBXMLCore.TElXMLDOMDocument elXmlDoc = new SBXMLCore.TElXMLDOMDocument();

                        // SecureBlackbox works on its own DOM, so the same serialized CFE is
                        // parsed again from a stream, which is disposed right after loading.
                        using (Stream s = StringToStream(cfeXmlDoc.OuterXml))
                            elXmlDoc.LoadFromStream(s, string.Empty, true);

                        SBX509.TElX509Certificate cert = new SBX509.TElX509Certificate();

                        // The envelope certificate is converted so SecureBlackbox verifies with
                        // the same key as the first attempt.
                        cert.FromX509Certificate2(certificadoFirma);
                        firmaValida = ValidateXMLSignatureProgram(elXmlDoc, cert);

                    }

                    // Reached only when both the .NET check and the SecureBlackbox check have
                    // failed.
                    if (!firmaValida)
                        throw new ApplicationException(ConstantesImportacion.ErrorValidandoFirma);

                    // The verified text had the placeholder removed. Reloading from the original
                    // node restores it, so the XML stored for the CFE is the text as received.
                    if (!todosCamposConNamespace)
                        cfeXmlDoc.LoadXml(nodoCFE.OuterXml);

                    if (res == null)
                        res = new List<long>();

                    // Passing idReceptor means a received CFE must name the envelope's receptor;
                    // CFEs emitted by the company are not affected.
                    res.Add(ExecImportacionCFE(cfeXmlDoc, certificadoFirma, rutEmpresa, idEmpresa, urlPublicacionCfeDgi, valoresUi, adenda, idReceptor));
                }
            }
            else
            {
                // XML descargado de la DGI
                if (xmlDoc.DocumentElement.LocalName == ConstantesImportacion.CfeEmitido)
                {
                    // Searched by name in any namespace, and used only when exactly one element
                    // matches; with two or more, the adenda stays null. The content is unescaped
                    // before use.
                    var adendaList = xmlDoc.GetElementsByTagName(ConstantesImportacion.ReceptorID);
                    if (adendaList.Count == 1)
                        adenda = XmlUtils.XmlUnescape((adendaList[0].InnerXml));

                    var cfeEmitidoList = xmlDoc.GetElementsByTagName(ConstantesImportacion.CfeEmitidoReporte, XmlUtils.DgiNamespace);
                    // Replaces the whole document with the inner CfeEmitidoReporte element. If the
                    // count is not exactly one, the root stays CfeEmitido and the next check
                    // throws NoCFE.
                    if (cfeEmitidoList.Count == 1)
                        xmlDoc.LoadXml(cfeEmitidoList[0].OuterXml);
                }

                // From here the root must be CfeEmitidoReporte, either as passed in or as
                // unwrapped above.
                if (xmlDoc.DocumentElement == null || xmlDoc.DocumentElement.LocalName != ConstantesImportacion.CfeEmitidoReporte)
                    throw new ApplicationException(ConstantesImportacion.NoCFE);

                // El nodo no tiene el namespace de la DGI
                if (xmlDoc.DocumentElement.NamespaceURI != XmlUtils.DgiNamespace)
                {
                    var stringDoc = xmlDoc.OuterXml;
                    // CfeReporteNms is inserted into the serialized text 5 characters past the
                    // first occurrence of CfeExtremoCierreFull. The document is then parsed again,
                    // so the signature lookup below runs on the edited text.
                    stringDoc = InsertAt(stringDoc, ConstantesImportacion.CfeReporteNms, stringDoc.IndexOf(ConstantesImportacion.CfeExtremoCierreFull) + 5);
                    xmlDoc.LoadXml(stringDoc);
                }

                var signatureList = xmlDoc.GetElementsByTagName(ConstantesImportacion.Signature, XmlUtils.SignatureNamespace);
                // Exactly one embedded signature supplies the certificate. With none or several,
                // the caller's base64 certificado must be given, or NoFirma is thrown.
                if (signatureList.Count == 1)
                {
                    certificadoFirma = XmlUtils.GetX509Certificate2FromSignature(xmlDoc, XmlUtils.SignatureNamespace);
                }
                else
                {
                    if (string.IsNullOrEmpty(certificado))
                        throw new ApplicationException(ConstantesImportacion.NoFirma);

                    // Convert.FromBase64String throws FormatException on text that is not valid
                    // base64, and the X509Certificate2 constructor throws on bytes that are not a
                    // certificate.
                    byte[] certRaw = Convert.FromBase64String(certificado);
                    certificadoFirma = new X509Certificate2(certRaw);
                }

                // The first attempt verifies the document exactly as loaded.
                var verificacionCertificado = VerificaCertificado(xmlDoc, certificadoFirma);

                var indiceRemoSigna = -1;

                if (!verificacionCertificado)
                {
                    // Corrijo el XML mal formado por la DGI, quitándole el texto que impide validar la firma.
                    var stringDoc = xmlDoc.OuterXml;
                    // Only the first occurrence of the placeholder is removed, and its position is
                    // remembered. If the placeholder is absent, the index is -1 and the retry
                    // verifies the unchanged document.
                    stringDoc = FixMalformedXml(stringDoc, ConstantesImportacion.EmprentyNamespacePlaceHolder, "", out indiceRemoSigna);
                    xmlDoc.LoadXml(stringDoc);
                    verificacionCertificado = VerificaCertificado(xmlDoc, certificadoFirma);
                }

                if (!verificacionCertificado)
                    throw new ApplicationException(ConstantesImportacion.ErrorValidandoFirma);

                if (indiceRemoSigna != -1)
                {
                    // Vuelvo a agregar el texto eliminado anteriormente.
                    var stringDoc = xmlDoc.OuterXml;
                    // The index refers to the text before reloading. It points to the right place
                    // only while reloading and serializing again leave everything before it
                    // unchanged.
                    stringDoc = InsertAt(stringDoc, ConstantesImportacion.EmprentyNamespacePlaceHolder, indiceRemoSigna);
                    xmlDoc.LoadXml(stringDoc);
                }

                if (res == null)
                    res = new List<long>();

                // No idReceptor is passed, so only the company's own RUC decides whether the CFE
                // counts as emitted or received.
                res.Add(ExecImportacionCFE(xmlDoc, certificadoFirma, rutEmpresa, idEmpresa, urlPublicacionCfeDgi, valoresUi, adenda));
            }

            // Never null here: the envelope branch always has at least one CFE, and both branches
            // add an id per CFE or throw.
            return res;
        }

        /// <summary>
        /// Verifica la firma del xml con el certificado indicado
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="certificadoFirma"></param>
        private static bool VerificaCertificado(XmlDocument xmlDoc, X509Certificate2 certificadoFirma)
        {
            // Returns true if either check passes. Exceptions from XmlUtils.VerifyXml are
            // swallowed as failure, but exceptions raised while loading or verifying with
            // SecureBlackbox reach the caller.
            bool firmaValida;
            try
            {
                firmaValida = XmlUtils.VerifyXml(xmlDoc, certificadoFirma);
            }
            catch (Exception)
            {
                firmaValida = false;
            }
            if (!firmaValida)
            {
                // Si la firma no se pudo validar es probable está realizada con SBX509.TElXMLVerifier, verificación adicional.
                SBXMLCore.TElXMLDOMDocument elXmlDoc = new SBXMLCore.TElXMLDOMDocument();

                // This is the same conversion as in the envelope loop: the serialized document is
                // parsed again into a SecureBlackbox DOM through a memory stream.
                using (Stream s = StringToStream(xmlDoc.OuterXml))
                    elXmlDoc.LoadFromStream(s, string.Empty, true);

                SBX509.TElX509Certificate cert = new SBX509.TElX509Certificate();

                cert.FromX509Certificate2(certificadoFirma);
                firmaValida = ValidateXMLSignatureProgram(elXmlDoc, cert);

            }
            return firmaValida;
        }


        /// <summary>
        /// Removes the first exact occurrence of ocurrenceText, puts replace at the same position,
        /// and reports that position. Example: doc "abXcd", ocurrenceText "X", replace "" gives
        /// "abcd" and index 2. An empty doc gives an empty string and -1. An empty search text
        /// returns doc unchanged with -1.
        /// </summary>
        private static string FixMalformedXml(string doc, string ocurrenceText, string replace, out int occurrenceIndex)
        {
            occurrenceIndex = -1;

            if (string.IsNullOrEmpty(doc))
                return string.Empty;

            if (string.IsNullOrEmpty(ocurrenceText))
                return doc;

            // Null becomes empty, because String.Insert throws ArgumentNullException for a null
            // value.
            if (string.IsNullOrEmpty(replace))
                replace = string.Empty;

            // Ordinal comparison matches character by character, with no culture rules that could
            // shift the position.
            occurrenceIndex = doc.IndexOf(ocurrenceText, StringComparison.Ordinal);

            if (occurrenceIndex != -1)
                return doc.Remove(occurrenceIndex, ocurrenceText.Length).Insert(occurrenceIndex, replace);

            return doc;
        }

        /// <summary>
        /// Reverses FixMalformedXml: inserts the text before the character at occurrenceIndex.
        /// Example: "abcd", "X", 2 gives "ab" + "X" + "cd" = "abXcd". An index of -1 leaves doc
        /// unchanged. Any other index must lie between 0 and the string length, or Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string InsertAt(string doc, string insertedText, int occurrenceIndex)
        {
            if (string.IsNullOrEmpty(doc))
                return string.Empty;

            if (string.IsNullOrEmpty(insertedText))
                return doc;

            if (occurrenceIndex != -1)
                return doc.Substring(0, occurrenceIndex) + insertedText + doc.Substring(occurrenceIndex);

            return doc;
        }

        #region helpers of importacion
        /// <summary>
        /// Report path: the certificate is taken from the document's own signature in
        /// SignatureNamespace and goes through the same two-stage check before anything is stored.
        /// </summary>
        private static long ImportarXmlSimple(XmlDocument xmlDoc, int idEmpresa, string rutEmpresa)
        {
            X509Certificate2 certificadoFirma = null;

            // Obtengo y valido el certificado de la firma
            certificadoFirma = XmlUtils.GetX509Certificate2FromSignature(xmlDoc, XmlUtils.SignatureNamespace);
            if (!VerificaCertificado(xmlDoc, certificadoFirma))
                throw new ApplicationException(ConstantesImportacion.ErrorValidandoFirma);

            return ImportarReporte(xmlDoc, certificadoFirma, rutEmpresa, idEmpresa);
        }

        /// <summary>
        /// Reads the first matching element for RUC, sequence and date, each in the DGI namespace.
        /// Each field throws its own exception when it is missing or cannot be parsed.
        /// </summary>
        private static long ImportarReporte(XmlDocument xmlDoc, X509Certificate2 certificadoFirma, string rutEmpresa, int idEmpresa)
        {
            XmlNodeList nodos = xmlDoc.GetElementsByTagName(ConstantesImportacion.RucEmisorReporte, XmlUtils.DgiNamespace);
            if (nodos.Count == 0)
                throw new ApplicationException(ConstantesImportacion.NoRucEmisorReporte);

            string rucEmisor = nodos[0].InnerText;
            // Plain string equality, so the report's RUC must match rutEmpresa character for
            // character.
            if (rucEmisor != rutEmpresa)
                throw new ApplicationException(ConstantesImportacion.RucEmisorReporteNoCoincide);

            nodos = xmlDoc.GetElementsByTagName(ConstantesImportacion.SecuenciaEnvioReporte, XmlUtils.DgiNamespace);
            if (nodos.Count == 0)
                throw new ApplicationException(ConstantesImportacion.NoSecuenciaEnvioReporte);

            int secuenciaEnvio;
            if (!int.TryParse(nodos[0].InnerText, out secuenciaEnvio))
                throw new ApplicationException(ConstantesImportacion.SecuenciaEnvioReporteInvalida);

            nodos = xmlDoc.GetElementsByTagName(ConstantesImportacion.FechaResumenReporte, XmlUtils.DgiNamespace);
            if (nodos.Count == 0)
                throw new ApplicationException(ConstantesImportacion.NoFechaResumenReporte);

            DateTime fechaReporte;
            // Parsed with exactly FormatoFechaResumenReporte under the invariant culture.
            // DateTimeStyles.None rejects surrounding whitespace that the format does not include.
            if (!DateTime.TryParseExact(nodos[0].InnerText, ConstantesImportacion.FormatoFechaResumenReporte, CultureInfo.InvariantCulture, DateTimeStyles.None, out fechaReporte))
                throw new ApplicationException(ConstantesImportacion.FechaResumenReporteInvalida);

            // Imported reports are stored as already accepted, with the import sending mode, and
            // are marked as not needing regeneration.
            var reporte = new Reporte
            {
                IdEmpresa = idEmpresa,
                FechaReporte = fechaReporte,
                ModoDeEnvio = ConstantesImportacion.ModoEnvioImportacion,
                SecuenciaEnvio = secuenciaEnvio,
                DebeRegenerarse = false,
                Estado = EstadoReporte.Aceptado
            };

            // The version keeps the complete signed XML, and its generation date is the local time
            // of the import.
            var version = new VersionReporte
            {
                SecuenciaEnvio = secuenciaEnvio,
                Estado = EstadoReporte.Aceptado,
                FechaGeneracion = DateTime.Now,
                ModoDeEnvio = ConstantesImportacion.ModoEnvioImportacion,
                Xml = xmlDoc.OuterXml
            };

            // The certificate row keeps the issuer, serial, descriptive text and base64 of the
            // certificate exported in X509ContentType.Cert form.
            var certificado = new CertificadoFirma
            {
                Emisor = certificadoFirma.Issuer,
                SerialNumber = certificadoFirma.SerialNumber,
                Description = certificadoFirma.ToString(),
                Certificado = Convert.ToBase64String(certificadoFirma.Export(X509ContentType.Cert))
            };

            return EntityServices.InsertReporteImportacion(reporte, version, certificado);
        }

        /// <summary>
        /// Before routing, requires exactly one signature. The issuer name and serial recorded in
        /// that signature must match the certificate that verified it, so the data cannot point to
        /// a different certificate.
        /// </summary>
        private static long ExecImportacionCFE(XmlDocument xmlDoc, X509Certificate2 certificadoFirma, string rutEmpresa, int idEmpresa, string urlPublicacionCfeDgi, List<ValorUi> valoresUi, string adenda, string idReceptor = null)
        {

            string xml = xmlDoc.OuterXml;
            XmlNodeList certList = xmlDoc.GetElementsByTagName(ConstantesImportacion.Signature, XmlUtils.SignatureNamespace);
            if (certList.Count <= 0)
                throw new ApplicationException(ConstantesImportacion.MenosDeUnaFirma);
            if (certList.Count >= 2)
                throw new ApplicationException(ConstantesImportacion.MasDeUnaFirma);

            string issuerName, serialNumber;
            XmlUtils.GetIssuerNameAndSerialNumber((XmlElement)certList[0], out issuerName, out serialNumber);
            if (!XmlUtils.ValidateIssuerName(certificadoFirma.Issuer, issuerName))
                throw new ApplicationException(ConstantesImportacion.NombreEmisorInvalido);


            // Compared as an exact string with the certificate serial in decimal form, which is
            // how GetCertificateSerialNumberAsDecimal renders it.
            if (serialNumber != XmlUtils.GetCertificateSerialNumberAsDecimal(certificadoFirma))
                throw new ApplicationException(ConstantesImportacion.NumeroSerieCertificadoFirmaInvalido);

            string rucEmisor;
            string rucReceptor;
            bool secretoProfesional = false;
            // Deserializes the CFE to read the emitter RUC, the receptor RUC and the
            // professional-secrecy flag.
            ObtenerStringLocalName(xml, rutEmpresa, adenda, out rucEmisor, out rucReceptor, out secretoProfesional);

            // The emitter test runs first, so a CFE whose emitter and receptor are both the
            // company is imported as emitted.
            if (rutEmpresa == rucEmisor)
                return ImportarCfeEmitido(xml, xmlDoc, certificadoFirma, idEmpresa, rutEmpresa, urlPublicacionCfeDgi, valoresUi, adenda);

            // Example: rutEmpresa "A", rucReceptor "A", idReceptor "B" fails, so
            // ReceptorREmitenteNoCoinciden is thrown. With idReceptor null, as on the single-CFE
            // path, the same CFE is imported as received. The professional-secrecy flag can route
            // a CFE here even with an empty rucReceptor.
            if ((rutEmpresa == rucReceptor || secretoProfesional) && (idReceptor == null || rucReceptor == idReceptor))
                return ImportarCfeRecibido(xml, xmlDoc, certificadoFirma, idEmpresa, rutEmpresa, urlPublicacionCfeDgi, valoresUi, adenda, rucReceptor, secretoProfesional);

            throw new ApplicationException(ConstantesImportacion.ReceptorREmitenteNoCoinciden);
        }

        private static long ImportarCfeEmitido(string xml, XmlDocument xmlDoc, X509Certificate2 certificadoFirma, int idEmpresa, string rutEmpresa, string urlPublicacionCfeDgi, List<ValorUi> valoresUi, string adenda)
        {
            CFE cfe;

            // Cargo los datos del cfe en el objeto correspondiente en la capa de entidades
            var cfeEmitido = ObtenerCFEEmitido(xml, idEmpresa, valoresUi, out cfe, xmlDoc, urlPublicacionCfeDgi, rutEmpresa);

            // Issuer and serial of the verifying certificate are copied onto the entity. Adenda
            // may be null.
            cfeEmitido.EmisorCertificadoFirma = certificadoFirma.Issuer;
            cfeEmitido.SerialCertificadoFirma = certificadoFirma.GetSerialNumberString();
            cfeEmitido.Adenda = adenda;


            // Cargo la información del receptor, para que los proveedores puedan ver las facturas recibidas.
            var cfeReceptor = CfeEmitidoReceptor.ObtenerInfoReceptor(cfe);

            // Built the same way as for reports, and inserted together with the CFE and its
            // receptor data.
            var certificado = new CertificadoFirma
            {
                Emisor = certificadoFirma.Issuer,
                SerialNumber = certificadoFirma.SerialNumber,
                Description = certificadoFirma.ToString(),
                Certificado = Convert.ToBase64String(certificadoFirma.Export(X509ContentType.Cert))
            };
            return EntityServices.InsertCfeEmitidoImportacion(cfeEmitido, cfeReceptor, certificado);
        }

        private static long ImportarCfeRecibido(string xml, XmlDocument xmlDoc, X509Certificate2 certificadoFirma, int idEmpresa, string rutEmpresa, string urlPublicacionCfeDgi, List<ValorUi> valoresUi, string adenda, string rucReceptor, bool secretoProfesional)
        {
            CFE cfe;

            // Extraigo información del documento XML y lo cargo en el objeto correspondiente en la capa de entidades
            CfeRecibido cfeRecibido = ObtenerCFERecibido(xml, idEmpresa, valoresUi, out cfe, xmlDoc, urlPublicacionCfeDgi, rutEmpresa);

            cfeRecibido.Adenda = adenda;

            // Professional secrecy is validated only when the receptor is known and an adenda
            // exists; other secrecy cases are marked as not validated. A CFE without secrecy
            // leaves SecretoProfesionalValidado as built.
            if (!string.IsNullOrEmpty(rucReceptor) && secretoProfesional && !string.IsNullOrEmpty(cfeRecibido.Adenda))
                XmlUtils.ValidarSecretoProfesional(cfeRecibido, certificadoFirma, rucReceptor, null, 1, ConstantesImportacion.CampoEncabezadoIdDocSecretoProf);
            else if (secretoProfesional)
            {
                cfeRecibido.SecretoProfesionalValidado = false;
            }

            // The company's RUC is passed to the insert along with the entity.
            return EntityServices.InsertCfeRecibidoImportacion(cfeRecibido, rutEmpresa);
        }

        /// <summary>
        /// Deserializes the CFE and tests its Item against seven CFE types in turn. For the first
        /// type that matches, it reads the emitter RUC and the receptor RUC and sets the secrecy
        /// flag. If none matches, both RUCs stay empty, so ExecImportacionCFE throws unless
        /// rutEmpresa is itself empty.
        /// </summary>
        private static void ObtenerStringLocalName(string doc, string rutEmpresa, string adenda, out string rucEmisor, out string rucReceptor, out bool secretoProfesional)
        {
            var serializerCfe = new XmlSerializer(typeof(CFE));
            var cfeXml = DeserializeCFE(doc, serializerCfe);

            // Defaults that are returned unchanged when the item is none of the handled types.
            rucEmisor = "";
            rucReceptor = "";
            secretoProfesional = false;

            CFEDefTypeEFact efact = cfeXml.Item as CFEDefTypeEFact;
            if (efact != null)
            {
                CFEDefTypeEFact tipo = efact;
                rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                // For this type the receptor document is read from DocRecep, while the other types
                // read Receptor.Item. It is taken only when TipoDocRecep is DocType.Item2 and the
                // value is not empty.
                if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.DocRecep))
                    rucReceptor = tipo.Encabezado.Receptor.DocRecep;

                if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                {
                    // A substring test: an adenda "X 123 Y" with rutEmpresa "123" makes the
                    // company the receptor, overriding whatever the header held.
                    if (adenda != null && adenda.Contains(rutEmpresa))
                        rucReceptor = rutEmpresa;
                    secretoProfesional = true;
                }
            }
            else
            {
                CFEDefTypeERem remito = cfeXml.Item as CFEDefTypeERem;
                if (remito != null)
                {
                    CFEDefTypeERem tipo = remito;
                    rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                    // Same rules as the first type, reading Receptor.Item.
                    if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.Item))
                        rucReceptor = tipo.Encabezado.Receptor.Item;

                    if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                    {
                        if (adenda != null && adenda.Contains(rutEmpresa))
                            rucReceptor = rutEmpresa;
                        secretoProfesional = true;
                    }
                }
                else
                {
                    CFEDefTypeEResg resg = cfeXml.Item as CFEDefTypeEResg;
                    if (resg != null)
                    {
                        CFEDefTypeEResg tipo = resg;
                        rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                        // Same receptor and secrecy rules, for this type's header.
                        if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.Item))
                            rucReceptor = tipo.Encabezado.Receptor.Item;

                        if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                        {
                            if (adenda != null && adenda.Contains(rutEmpresa))
                                rucReceptor = rutEmpresa;
                            secretoProfesional = true;
                        }
                    }
                    else
                    {
                        CFEDefTypeETck ticket = cfeXml.Item as CFEDefTypeETck;
                        if (ticket != null)
                        {
                            CFEDefTypeETck tipo = ticket;
                            rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                            // Same receptor and secrecy rules, for this type's header.
                            if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.Item))
                                rucReceptor = tipo.Encabezado.Receptor.Item;

                            if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                            {
                                if (adenda != null && adenda.Contains(rutEmpresa))
                                    rucReceptor = rutEmpresa;
                                secretoProfesional = true;
                            }
                        }
                        else
                        {
                            CFEDefTypeEFact_Exp efactExp = cfeXml.Item as CFEDefTypeEFact_Exp;
                            if (efactExp != null)
                            {
                                CFEDefTypeEFact_Exp tipo = efactExp;
                                rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                                // Same receptor and secrecy rules, for this type's header.
                                if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.Item))
                                    rucReceptor = tipo.Encabezado.Receptor.Item;

                                if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                                {
                                    if (adenda != null && adenda.Contains(rutEmpresa))
                                        rucReceptor = rutEmpresa;
                                    secretoProfesional = true;
                                }
                            }
                            else
                            {
                                CFEDefTypeERem_Exp remitoexp = cfeXml.Item as CFEDefTypeERem_Exp;

                                if (remitoexp != null)
                                {
                                    CFEDefTypeERem_Exp tipo = remitoexp;
                                    rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                                    // Same receptor and secrecy rules, for this type's header.
                                    if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.Item))
                                        rucReceptor = tipo.Encabezado.Receptor.Item;

                                    if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                                    {
                                        if (adenda != null && adenda.Contains(rutEmpresa))
                                            rucReceptor = rutEmpresa;
                                        secretoProfesional = true;
                                    }
                                }
                                else
                                {
                                    CFEDefTypeEBoleta boleta = cfeXml.Item as CFEDefTypeEBoleta;
                                    // Last type tested. With no further branch, any other item
                                    // type keeps the empty defaults.
                                    if (boleta != null)
                                    {
                                        CFEDefTypeEBoleta tipo = boleta;
                                        rucEmisor = tipo.Encabezado.Emisor.RUCEmisor;

                                        if (tipo.Encabezado.Receptor != null && tipo.Encabezado.Receptor.TipoDocRecep == DocType.Item2 && !string.IsNullOrEmpty(tipo.Encabezado.Receptor.Item))
                                            rucReceptor = tipo.Encabezado.Receptor.Item;

                                        if (tipo.Encabezado.IdDoc.SecProfSpecified && tipo.Encabezado.IdDoc.SecProf == SecProfType.Item1)
                                        {
                                            if (adenda != null && adenda.Contains(rutEmpresa))
                                                rucReceptor = rutEmpresa;
                                            secretoProfesional = true;
                                        }
                                    }

                                }

                            }

                        }

                    }

                }
            }
        }

        /// <summary>
        /// Valida la firma del documento con SecureBlackbox
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="certificado"></param>
        private static bool ValidateXMLSignatureProgram(SBXMLCore.TElXMLDOMDocument xmldoc, SBX509.TElX509Certificate certificado)
        {
            // Searches under the document element for Signature elements in the xmldsig namespace
            // and uses only the first one found.
            SBXMLCore.TElXMLDOMNodeList signatures = ((SBXMLCore.TElXMLDOMElement)xmldoc.DocumentElement).GetElementsByTagNameNS("http://www.w3.org/2000/09/xmldsig#", "Signature");

            SBXMLSig.TElXMLVerifier verifier = new SBXMLSig.TElXMLVerifier();

            verifier.Load(signatures[0] as SBXMLCore.TElXMLDOMElement);
            // The signer's certificate is given before the check, so the signature is checked
            // with its key and never with key data the signature carries itself.
            verifier.KeyData = new SBXMLSec.TElXMLKeyInfoX509Data(false) { Certificate = certificado };
            // A signature value that does not verify with the given certificate returns false at
            // once, without checking the references.
            if (!verifier.ValidateSignature())
            {
                return false;
            }

            // Validate the hash and check if the document was modified after the signing.
            return (verifier.ValidateReferences());
        }

        /// <summary>
        /// Writes the text with StreamWriter's default UTF-8 encoding and flushes so the bytes
        /// reach the MemoryStream. It then rewinds to position 0 so the reader starts at the
        /// beginning. The writer is left undisposed because disposing it would close the stream;
        /// the caller owns and disposes the returned stream.
        /// </summary>
        private static Stream StringToStream(string s)
        {
            MemoryStream memoryStream = new MemoryStream();
            StreamWriter memoryWriter = new StreamWriter(memoryStream);

            memoryWriter.Write(s);

            memoryWriter.Flush();
            memoryStream.Position = 0;

            return memoryStream;
        }

        private static CFE DeserializeCFE(string doc, XmlSerializer serializerCfe)
        {
            CFE cfeXml;
            try
            {
                // XmlSerializer reports parse and mapping errors as InvalidOperationException,
                // which becomes an ApplicationException with an import message. Other exceptions
                // propagate unchanged.
                cfeXml = (CFE)serializerCfe.Deserialize(new StringReader(doc));
            }
            catch (InvalidOperationException)
            {
                throw new ApplicationException(ConstantesImportacion.ErrorDeserializandoXMLAEntity);
            }

            return cfeXml;
        }

        /// <summary>
        /// Builds the emitted-CFE entity: a new Uuid, the import time as FechaAlta, IdRequerimiento
        /// 1 and the raw XML. It then fills the fields from the deserialized CFE, applies
        /// fallbacks, computes the amount in UI when a total exists, and builds the public URL.
        /// </summary>
        private static CfeEmitido ObtenerCFEEmitido(string xml, int idEmpresa, List<ValorUi> valoresUi, out CFE cfeXml, XmlDocument xmlDoc, string urlPublicacionFront, string rutEmpresa)
        {
            int tasaMinima = 10;
            int tasaBasica = 22;

            int topeUi = 10000;

            #region Carga datos del CFE en la entidad
            var serializerCfe = new XmlSerializer(typeof(CFE));
            cfeXml = DeserializeCFE(xml, serializerCfe);
            var cfe = new CfeEmitido
            {
                IdEmpresa = idEmpresa,
                FechaAlta = DateTime.Now,
                Anulado = false,
                IdRequerimiento = 1,
                Uuid = Guid.NewGuid().ToString(),
                Xml = xml
            };

            string rucEmisor;
            string rucReceptor;
            decimal tipofactura;
            CfeTypes tipoCFE;
            string serie;
            string numero;
            XmlUtils.GetCfeData(cfeXml, cfe, out rucEmisor, out rucReceptor, out tipoCFE, out serie, out numero, out tipofactura);

            // The signing date is required, because the UI lookup and the URL both depend on it.
            if (!cfe.FechaFirma.HasValue)
                throw new ApplicationException(ConstantesImportacion.NoTieneFechaFirma);

            // When the document carries no rate, the fallbacks 10 and 22 are stored.
            if (!cfe.IvaTasaMinima.HasValue)
                cfe.IvaTasaMinima = tasaMinima;
            if (!cfe.IvaTasaBasica.HasValue)
                cfe.IvaTasaBasica = tasaBasica;

            cfe.TipoCfe = tipoCFE;
            cfe.Serie = serie;
            // int.Parse throws FormatException or OverflowException when numero is not a number
            // that fits an int.
            cfe.Numero = int.Parse(numero);

            // Only CFEs with a total get TopeUi, ValorUi and MontoEnUi; otherwise these stay
            // unset.
            if (cfe.MontoTotal.HasValue)
            {
                cfe.TopeUi = topeUi;
                cfe.ValorUi = ObtenerValorUi(valoresUi, cfe.FechaFirma);

                // Sum of up to seven amounts, with each absent amount counting as zero.
                decimal montoGravablePesos = 0;

                if (cfe.MontoNetoIvaTasaBasica.HasValue)
                    montoGravablePesos += cfe.MontoNetoIvaTasaBasica.Value;
                if (cfe.MontoNetoIvaTasaMinima.HasValue)
                    montoGravablePesos += cfe.MontoNetoIvaTasaMinima.Value;
                if (cfe.MontoExportacionYAsimilados.HasValue)
                    montoGravablePesos += cfe.MontoExportacionYAsimilados.Value;
                if (cfe.MontoImpuestoPercibido.HasValue)
                    montoGravablePesos += cfe.MontoImpuestoPercibido.Value;
                if (cfe.MontoIvaEnSuspenso.HasValue)
                    montoGravablePesos += cfe.MontoIvaEnSuspenso.Value;
                if (cfe.MontoNetoIvaOtraTasa.HasValue)
                    montoGravablePesos += cfe.MontoNetoIvaOtraTasa.Value;
                if (cfe.MontoNoGravado.HasValue)
                    montoGravablePesos += cfe.MontoNoGravado.Value;

                // Example: UYU with a sum of 110000 and ValorUi 5.5 gives 20000.0000. In another
                // currency, a sum of 1000 at TipoCambio 40 with ValorUi 5 gives 8000.0000.
                // decimal.Round rounds midpoints to even.
                if (cfe.TipoMoneda == "UYU")
                {
                    cfe.MontoEnUi = decimal.Round(montoGravablePesos / cfe.ValorUi.Value, 4);
                }
                else
                {
                    if (!cfe.TipoCambio.HasValue)
                        throw new ApplicationException(ConstantesImportacion.NoExisteCalculoUi);
                    cfe.MontoEnUi = decimal.Round(montoGravablePesos * cfe.TipoCambio.Value / cfe.ValorUi.Value, 4);
                }
            }
            #endregion Carga datos del CFE en la entidad


            // Le agrego la URL pública
            XmlNodeList signatureList = xmlDoc.GetElementsByTagName(ConstantesImportacion.Signature, XmlUtils.SignatureNamespace);

            // Uses the first Signature in SignatureNamespace; none throws CfeMessageException.
            if (signatureList.Count == 0)
                throw new CfeMessageException(ConstantesImportacion.ErrorValidandoFirma, ConstantesImportacion.NoFirma);

            // InnerText joins the text of every node inside the Signature element into one string.
            string firmaCert = signatureList[0].InnerText;

            // tipofactura is formatted and then has its commas replaced by dots, so a culture with
            // a decimal comma still produces a dot. The signature text is URL-encoded before it
            // goes into the URL, and Serie is trimmed.
            cfe.UrlPublicacion = string.Format(ConstantesImportacion.UrlPublicacionFormat, urlPublicacionFront, rucEmisor, (int)cfe.TipoCfe, cfe.Serie.Trim(), cfe.Numero, string.Format(ConstantesImportacion.UrlCfeTotalFormat, tipofactura).Replace(',', '.'), cfe.FechaFirma.Value.Day, cfe.FechaFirma.Value.Month, cfe.FechaFirma.Value.Year, HttpUtility.UrlEncode(firmaCert));

            return cfe;
        }
        /// <summary>
        /// Same extraction for a received CFE, but with no UI calculation and no public URL.
        /// TestUnitarios is set when the URL equals the test constant.
        /// </summary>
        private static CfeRecibido ObtenerCFERecibido(string xml, int idEmpresa, List<ValorUi> valoresUi, out CFE cfeXml, XmlDocument xmlDoc, string urlPublicacionFront, string rutEmpresa)
        {
            int tasaMinima = 10;
            int tasaBasica = 22;

            #region Carga datos del CFE en la entidad
            var serializerCfe = new XmlSerializer(typeof(CFE));
            cfeXml = DeserializeCFE(xml, serializerCfe);
            var cfeRecibido = new CfeRecibido
            {
                IdEmpresa = idEmpresa,
                Uuid = Guid.NewGuid().ToString(),
                Xml = xml
            };

            if (urlPublicacionFront == ConstantesImportacion.UrlPublicacionTest)
            {
                cfeRecibido.TestUnitarios = true;
            }

            string rucEmisor;
            string rucReceptor;
            decimal tipofactura;
            CfeTypes tipoCFE;
            string serie;
            string numero;
            XmlUtils.GetCfeData(cfeXml, cfeRecibido, out rucEmisor, out rucReceptor, out tipoCFE, out serie, out numero, out tipofactura);


            string identificadorCompra = XmlUtils.GetIdentificadorCompra(cfeXml);
            // A null tuple leaves both the receptor's address and city null.
            Tuple<string, string> domicilioCiudad = XmlUtils.ObtenerDomicilioYCiudadReceptor(cfeXml);
            if (!cfeRecibido.FechaFirma.HasValue)
                throw new ApplicationException(ConstantesImportacion.NoTieneFechaFirma);

            if (!cfeRecibido.IvaTasaMinima.HasValue)
                cfeRecibido.IvaTasaMinima = tasaMinima;
            if (!cfeRecibido.IvaTasaBasica.HasValue)
                cfeRecibido.IvaTasaBasica = tasaBasica;

            cfeRecibido.TipoCfe = tipoCFE;
            cfeRecibido.Serie = serie;
            cfeRecibido.Numero = int.Parse(numero);
            cfeRecibido.RucEmisor = rucEmisor;
            // Received CFEs are stored with Ordinal 1 and as already accepted.
            cfeRecibido.Ordinal = 1;
            cfeRecibido.Estado = EstadoCfeRecibido.Aceptado;
            cfeRecibido.IdentificacionCompra = identificadorCompra;
            cfeRecibido.DomicilioReceptor = domicilioCiudad?.Item1;
            cfeRecibido.CiudadReceptor = domicilioCiudad?.Item2;

            if (cfeRecibido.MontoTotal.HasValue)
            {
                // A CFE in a foreign currency that has a total still needs TipoCambio, even though
                // no UI amount is computed here.
                if (cfeRecibido.TipoMoneda != "UYU")
                    if (!cfeRecibido.TipoCambio.HasValue)
                        throw new ApplicationException(ConstantesImportacion.NoExisteCalculoUi);
            }
            #endregion Carga datos del CFE en la entidad
            return cfeRecibido;
        }

        /// <summary>
        /// Returns the UI value stored for December 31 of the year before signing. Example: a
        /// signing date in 2023 gives fechaValor (2023 - 1) * 10000 + 1231 = 20221231, which must
        /// equal a ValorUi.Fecha exactly.
        /// </summary>
        private static decimal ObtenerValorUi(List<ValorUi> valoresUi, DateTime? fecha)
        {
            if (!fecha.HasValue)
                throw new ApplicationException(ConstantesImportacion.NoTieneFechaFirma);
            int fechaValor = (fecha.Value.Year - 1) * 10000 + 1231;
            foreach (ValorUi ui in valoresUi)
            {
                // The first entry with that date wins.
                if (ui.Fecha == fechaValor)
                    return ui.Valor;
            }
            // Having no entry for that date stops the import rather than computing with a default.
            throw new ApplicationException(ConstantesImportacion.NoConfiguracionValorUi);
        }

        #endregion
    }
}
