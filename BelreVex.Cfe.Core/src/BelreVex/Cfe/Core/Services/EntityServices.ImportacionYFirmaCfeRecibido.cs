/*
 * Stores a received electronic document that comes from an import, and provides helpers for
 * checking an XML signature, turning a string into a stream and replacing the first regex match.
 * The import first rejects a duplicate. It then wraps the document in a received envelope counted
 * as one document. In a single transaction it inserts the envelope together with the document,
 * updates the supplier account, inserts references and writes one log row for the document and one
 * for the envelope, then commits. The signature helper checks one Signature element against a
 * certificate the caller supplies. When the normal reference check fails, it falls back to
 * recomputing the first reference's digest over a separately supplied document.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using SBUtils;
using SBX509;
using SBXMLCore;
using SBXMLSec;
using SBXMLSig;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Clase de servicios de obtención o procesamiento de entidades.
    /// </summary>
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Inserta un CFE recibido procedente de importación.
        /// </summary>
        public long InsertCfeRecibidoImportacion(CfeRecibido cfeRecibido, string rutEmpresa)
        {
            // A document with the same company, issuer RUC, type, series and number already stored
            // stops the import early with -1, and nothing is written.
            if (CfeRecibido.Get(cfeRecibido.IdEmpresa, cfeRecibido.RucEmisor, cfeRecibido.TipoCfe, cfeRecibido.Serie, cfeRecibido.Numero, false, false, false) != null)
                return -1;

            // The envelope is built already marked as processed and holds exactly one document.
            // Its file name joins the issuer RUC with the current time in default formatting.
            var sobreRecibido = new SobreRecibido
            {
                ModoDeRecepcion = "C267F8D551E76E6A88B1C58D7C58F7EFB3189AC4F1CF122A95E838254E08739E",
                IdEmpresa = cfeRecibido.IdEmpresa,
                RutReceptor = rutEmpresa,
                RucEmisor = cfeRecibido.RucEmisor,
                IdEmisor = 1,
                CantidadComprobantes = 1,
                FechaHoraSobre = DateTime.Now,
                Estado = EstadoSobreRecibido.Procesado,
                FechaHoraAlta = DateTime.Now,
                Token = Encoding.Default.GetBytes(string.Format("{0}-{1}", 1, Guid.NewGuid())),
                CantidadCfeProcesados = 1,
                Xml = "",
                FileName = $"{cfeRecibido.RucEmisor}-{DateTime.Now}"
            };

            using (ITransactionDescriptor dt = dalServices.GetTransactionDescriptor(true))
            {
                // Everything from here to the commit shares one transaction. cfeRecibido.Id and
                // sobreRecibido.Id are read further down, for the log rows and for the return
                // value.
                dalServices.InsertSobreRecibido(dt, sobreRecibido, new[] { cfeRecibido });

                Cliente cliente;
                UpdateCuentaProveedor(dt, cfeRecibido, TipoReferencia.CfeRecibido, out cliente, cfeRecibido.TestUnitarios, false);
                InsertReferencias(dt, cfeRecibido, TipoReferencia.CfeRecibido);

                // With no session user, both log rows record "Sistema".
                var usu = GetSessionUser();
                var usuario = usu == null ? "Sistema" : usu.Login;

                dalServices.InsertBitacoraCfeRecibido(dt,
                    new BitacoraCfeRecibido
                    {
                        IdCfeRecibido = cfeRecibido.Id,
                        FechaEntrada = DateTime.Now,
                        Usuario = usuario,
                        Comentario = "1"
                    });
                dalServices.InsertBitacoraSobreRecibido(dt, new BitacoraSobreRecibido
                {
                    IdSobreRecibido = sobreRecibido.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = usuario,
                    Comentario = string.Empty
                });

                // Without this commit, none of the inserts or updates above take effect through
                // this descriptor.
                dt.Transaction.Commit();
            }

            return cfeRecibido.Id;
        }

        /// <summary>
        /// Crea un stream posicionado al inicio con el texto indicado.
        /// </summary>
        /// <param name="text">Texto a escribir en el stream</param>
        /// <returns>Stream con el texto</returns>
        internal static Stream CreateStreamFromString(string text)
        {
            // The writer is left undisposed on purpose, because disposing a StreamWriter also
            // closes the MemoryStream it wraps. Flush pushes the UTF-8 bytes into the stream and
            // Position = 0 lets readers start from the first byte.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(text);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Valida la firma XML de un documento.
        /// </summary>
        /// <param name="document">Documento</param>
        /// <param name="certificate">Certificado</param>
        /// <param name="referencedDocument">Documento referenciado por la firma</param>
        /// <returns>Validación del documento</returns>
        internal static bool ValidateXmlSignature(TElXMLDOMDocument document, TElX509Certificate certificate, TElXMLDOMDocument referencedDocument = null)
        {
            if (document == null)
                throw new ArgumentNullException("c7ecfafb864a3b8081c51098539ac0ee9");

            if (certificate == null)
                throw new ArgumentNullException("cc087e967ae857ddcd1aa3eadbc39206f");

            // Exactly one Signature element is accepted. None throws CryptographicException, and
            // two or more throw NotSupportedException.
            TElXMLDOMNodeList signatureNodes = document.DocumentElement.GetElementsByTagNameNS("ce8c8431f82e97a7154fa1e111c5420ff", "c6f7f1a3bce0b8d5b454af4c7abbe5d0c");
            if (signatureNodes.Length <= 0)
                throw new CryptographicException("Signature not found for verification");

            if (signatureNodes.Length >= 2)
                throw new NotSupportedException("Verification of documents with several Signature nodes is not supported");

            var result = false;

            using (var verifier = new TElXMLVerifier())
            {
                // The given certificate is supplied before the check, so the signature is checked
                // with its key and never with key data the signature carries itself.
                verifier.Load(signatureNodes[0] as TElXMLDOMElement);
                verifier.KeyData = new TElXMLKeyInfoX509Data(false) { Certificate = certificate };
                // A bad signature value returns false at once, before any reference is looked at.
                if (!verifier.ValidateSignature())
                    return false;

                // When a reference does not verify and a separate document is given, the first
                // reference is pointed at that document's root element. Its digest is then
                // recomputed and compared with the digest the signature carried. Without a
                // separate document the check fails.
                if (!verifier.ValidateReferences())
                {
                    if (referencedDocument == null)
                        return false;

                    TElXMLReference reference = verifier.References[0];

                    reference.X509Certificate = certificate;

                    reference.URINode = referencedDocument.DocumentElement;

                    // The stored digest is read before UpdateDigestValue replaces it, so the
                    // comparison below sets the signed value against the recomputed one.
                    var digestValue = reference.DigestValue;

                    try
                    {
                        reference.UpdateDigestValue();
                    }
                    catch (Exception)
                    {
                        // Any failure while recomputing counts as an invalid signature rather than
                        // an exception for the caller.
                        return false;
                    }

                    if (!__Global.CompareMem(reference.DigestValue, digestValue))
                        return false;
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reemplaza la primera coincidencia del patrón en el texto.
        /// </summary>
        /// <param name="input">Texto de entrada</param>
        /// <param name="pattern">Texto a buscar</param>
        /// <param name="replacement">Texto de reemplazo</param>
        /// <returns>Texto con la primera coincidencia reemplazada</returns>
        private static string ReplaceFirstMatch(string input, string pattern, string replacement)
        {
            // Empty or null input gives an empty string, and an empty pattern returns the input
            // unchanged.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            if (string.IsNullOrEmpty(pattern))
                return input;

            if (string.IsNullOrEmpty(replacement))
                replacement = string.Empty;

            // The pattern is appended to a fixed prefix and compiled as a regular expression, so
            // its special characters act as regex syntax and not as literal text.
            var regex = new Regex("c35e6a37f7cfb1be065ee7b0ee9a15375" + pattern);

            // A count of 1 replaces only the leftmost match and leaves later matches as they are.
            return regex.Replace(input, replacement, 1);
        }
    }
}
