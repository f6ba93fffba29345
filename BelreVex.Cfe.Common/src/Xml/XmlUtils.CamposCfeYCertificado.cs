/*
 * Reads and fills fields of a CFE whose Item holds one of several document-header classes, and
 * handles signature certificate data and rejection codes. Each header class has its own
 * Encabezado, so every CFE helper tests Item against each concrete type in turn and returns a
 * neutral value (null, false or no change) when nothing matches. The certificate helpers read
 * X509IssuerName and X509SerialNumber elements in the SignatureNamespace member's namespace and
 * compare issuer names component by component. The remaining helpers turn enum values into text
 * through this class's two lookup dictionaries and map DGI rejection codes to the matching enums.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Trx.Exceptions;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Xml
{
    public static partial class XmlUtils
    {
        /// <summary>
        /// Sets NroInterno only when it is null or empty, so an existing internal number is kept: a
        /// second call with another uuid leaves the first value in place. Each matching branch
        /// returns at once, and an Item of any unlisted type leaves the CFE unchanged. This list
        /// includes e-Resguardo, which ObtenerIdentificacionCompra does not handle.
        /// </summary>
        public static void AssignUuid(CFE cfe, string uuid)
        {
            if (cfe.Item is CFEDefTypeEFact cfeEFact)
            {
                if (string.IsNullOrEmpty(cfeEFact.Encabezado.IdDoc.NroInterno))
                    cfeEFact.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }

            if (cfe.Item is CFEDefTypeERem cfeERem)
            {
                if (string.IsNullOrEmpty(cfeERem.Encabezado.IdDoc.NroInterno))
                    cfeERem.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }

            if (cfe.Item is CFEDefTypeEResg cfeEResg)
            {
                if (string.IsNullOrEmpty(cfeEResg.Encabezado.IdDoc.NroInterno))
                    cfeEResg.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }

            if (cfe.Item is CFEDefTypeETck cfeETck)
            {
                if (string.IsNullOrEmpty(cfeETck.Encabezado.IdDoc.NroInterno))
                    cfeETck.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }

            if (cfe.Item is CFEDefTypeEFact_Exp cfeEFact_Exp)
            {
                if (string.IsNullOrEmpty(cfeEFact_Exp.Encabezado.IdDoc.NroInterno))
                    cfeEFact_Exp.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }

            if (cfe.Item is CFEDefTypeERem_Exp cfeERem_Exp)
            {
                if (string.IsNullOrEmpty(cfeERem_Exp.Encabezado.IdDoc.NroInterno))
                    cfeERem_Exp.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }

            if (cfe.Item is CFEDefTypeEBoleta cfeEBoleta)
            {
                if (string.IsNullOrEmpty(cfeEBoleta.Encabezado.IdDoc.NroInterno))
                    cfeEBoleta.Encabezado.IdDoc.NroInterno = uuid;
                return;
            }
        }

        /// <summary>
        /// Obtiene el "Identificador correspondiente a la compra según el negocio principal del emisor
        /// Sólo es obligatorio o procedente para e-Factura y/o e-Ticket, Factura de Exportación o e-Boleta."
        /// </summary>
        /// <param name="cfe"></param>
        /// <returns></returns>
        public static string? ObtenerIdentificacionCompra(CFE cfe)
        {
            // Only one branch can run because of the else-if chain. CompraID is returned as
            // stored, and may itself be null even when a Receptor exists.
            if (cfe.Item is CFEDefTypeEFact cfeEFact)
            {
                if (cfeEFact.Encabezado.Receptor != null)
                {
                    return cfeEFact.Encabezado.Receptor.CompraID;
                }
            }
            else if (cfe.Item is CFEDefTypeERem cfeERem)
            {
                if (cfeERem.Encabezado.Receptor != null)
                {
                    return cfeERem.Encabezado.Receptor.CompraID;
                }
            }
            else if (cfe.Item is CFEDefTypeETck cfeETick)
            {
                if (cfeETick.Encabezado.Receptor != null)
                {
                    return cfeETick.Encabezado.Receptor.CompraID;
                }
            }
            else if (cfe.Item is CFEDefTypeEFact_Exp cfeEFact_Exp)
            {
                if (cfeEFact_Exp.Encabezado.Receptor != null)
                {
                    return cfeEFact_Exp.Encabezado.Receptor.CompraID;
                }
            }
            else if (cfe.Item is CFEDefTypeERem_Exp cfeERem_Exp)
            {
                if (cfeERem_Exp.Encabezado.Receptor is not null)
                {
                    return cfeERem_Exp.Encabezado.Receptor.CompraID;
                }
            }
            else if (cfe.Item is CFEDefTypeEBoleta cfeEBoleta)
            {
                if (cfeEBoleta.Encabezado.Receptor is not null)
                {
                    return cfeEBoleta.Encabezado.Receptor.CompraID;
                }
            }
            // Reached when Receptor is null or Item is not one of the six listed types (an
            // e-Resguardo included), so callers cannot tell a missing receptor from a missing
            // CompraID.
            return null;
        }

        /// <summary>
        /// Obtiene el domicilio y ciudad del receptor
        /// </summary>
        /// <param name="cfe"></param>
        /// <returns></returns>
        public static Tuple<string?, string?>? ObtenerDomicilioYCiudadReceptor(CFE cfe)
        {
            // Item1 is the address (DirRecep) and Item2 the city (CiudadRecep); either may be null
            // inside a non-null tuple.
            if (cfe.Item is CFEDefTypeEFact cfeEFact)
            {
                if (cfeEFact.Encabezado.Receptor != null)
                {
                    return new Tuple<string?, string?>(cfeEFact.Encabezado.Receptor.DirRecep, cfeEFact.Encabezado.Receptor.CiudadRecep);
                }
            }
            else if (cfe.Item is CFEDefTypeERem cfeERem)
            {
                if (cfeERem.Encabezado.Receptor != null)
                {
                    return new Tuple<string?, string?>(cfeERem.Encabezado.Receptor.DirRecep, cfeERem.Encabezado.Receptor.CiudadRecep);
                }
            }
            else if (cfe.Item is CFEDefTypeETck cfeETick)
            {
                if (cfeETick.Encabezado.Receptor != null)
                {
                    return new Tuple<string?, string?>(cfeETick.Encabezado.Receptor.DirRecep, cfeETick.Encabezado.Receptor.CiudadRecep);
                }
            }
            else if (cfe.Item is CFEDefTypeEFact_Exp cfeEFact_Exp)
            {
                if (cfeEFact_Exp.Encabezado.Receptor != null)
                {
                    return new Tuple<string?, string?>(cfeEFact_Exp.Encabezado.Receptor.DirRecep, cfeEFact_Exp.Encabezado.Receptor.CiudadRecep);
                }
            }
            else if (cfe.Item is CFEDefTypeERem_Exp cfeERem_Exp)
            {
                if (cfeERem_Exp.Encabezado.Receptor != null)
                {
                    return new Tuple<string?, string?>(cfeERem_Exp.Encabezado.Receptor.DirRecep, cfeERem_Exp.Encabezado.Receptor.CiudadRecep);
                }
            }
            else if (cfe.Item is CFEDefTypeEBoleta cfeEBoleta)
            {
                if (cfeEBoleta.Encabezado.Receptor != null)
                {
                    return new Tuple<string?, string?>(cfeEBoleta.Encabezado.Receptor.DirRecep, cfeEBoleta.Encabezado.Receptor.CiudadRecep);
                }
            }
            // A null tuple means either that there is no receptor or that the document type is not
            // listed here, which includes e-Resguardo.
            return null;
        }

        /// <summary>
        /// Returns the issuer's business name from Emisor, or null when Emisor is absent. This list
        /// covers e-Resguardo but not e-Boleta, so an e-Boleta yields null.
        /// </summary>
        public static string? ObtenerRazonSocialEmisor(CFE cfe)
        {
            if (cfe.Item is CFEDefTypeEFact cfeEFact)
            {
                if (cfeEFact.Encabezado.Emisor != null)
                {
                    return cfeEFact.Encabezado.Emisor.RznSoc;
                }
            }
            else if (cfe.Item is CFEDefTypeERem cfeERem)
            {
                if (cfeERem.Encabezado.Emisor != null)
                {
                    return cfeERem.Encabezado.Emisor.RznSoc;
                }
            }
            else if (cfe.Item is CFEDefTypeETck cfeETick)
            {
                if (cfeETick.Encabezado.Emisor != null)
                {
                    return cfeETick.Encabezado.Emisor.RznSoc;
                }
            }
            else if (cfe.Item is CFEDefTypeEFact_Exp cfeEFact_Exp)
            {
                if (cfeEFact_Exp.Encabezado.Emisor != null)
                {
                    return cfeEFact_Exp.Encabezado.Emisor.RznSoc;
                }
            }
            else if (cfe.Item is CFEDefTypeERem_Exp cfeERem_Exp)
            {
                if (cfeERem_Exp.Encabezado.Emisor != null)
                {
                    return cfeERem_Exp.Encabezado.Emisor.RznSoc;
                }
            }
            else if (cfe.Item is CFEDefTypeEResg cfeEResg)
            {
                if (cfeEResg.Encabezado.Emisor != null)
                {
                    return cfeEResg.Encabezado.Emisor.RznSoc;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies TmstFirma, converted with ToLocalTime to the machine's time zone, into
        /// cfeEntity.FechaFirma. Returns false only for an unlisted Item type, and in that case
        /// FechaFirma is left untouched.
        /// </summary>
        public static bool GetCfeFechaFirma(CFE cfe, CfeBase cfeEntity)
        {
            if (cfe.Item is CFEDefTypeEFact cfeEFact)
            {
                cfeEntity.FechaFirma = cfeEFact.TmstFirma.ToLocalTime();
            }
            else if (cfe.Item is CFEDefTypeERem cfeERem)
            {
                cfeEntity.FechaFirma = cfeERem.TmstFirma.ToLocalTime();
            }
            else if (cfe.Item is CFEDefTypeEResg cfeEResg)
            {
                cfeEntity.FechaFirma = cfeEResg.TmstFirma.ToLocalTime();
            }
            else if (cfe.Item is CFEDefTypeETck cfeETick)
            {
                cfeEntity.FechaFirma = cfeETick.TmstFirma.ToLocalTime();
            }
            else if (cfe.Item is CFEDefTypeEFact_Exp cfeEFact_Exp)
            {
                cfeEntity.FechaFirma = cfeEFact_Exp.TmstFirma.ToLocalTime();
            }
            else if (cfe.Item is CFEDefTypeERem_Exp cfeERem_Exp)
            {
                cfeEntity.FechaFirma = cfeERem_Exp.TmstFirma.ToLocalTime();
            }
            else if (cfe.Item is CFEDefTypeEBoleta cfeEBoleta)
            {
                cfeEntity.FechaFirma = cfeEBoleta.TmstFirma.ToLocalTime();
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches the whole subtree of signatureElement and takes the first match in document
        /// order for each element name.
        /// </summary>
        public static void GetIssuerNameAndSerialNumber(XmlElement signatureElement, out string issuerName, out string serialNumber)
        {
            // Both outputs start as null so that every early return leaves them in a defined
            // state.
            issuerName = null;
            serialNumber = null;

            var x509IssuerSerialXml = signatureElement.GetElementsByTagName("X509IssuerName", SignatureNamespace);
            // Without an issuer name the serial number lookup is skipped too, so serialNumber
            // stays null even if an X509SerialNumber element exists.
            if (x509IssuerSerialXml.Count == 0)
            {
                return;
            }

            // Only the first node is used; if it is not an XmlElement, issuerName stays null.
            if (x509IssuerSerialXml.Count > 0 && x509IssuerSerialXml[0] is XmlElement x509IssuerSerialElement)
            {
                issuerName = x509IssuerSerialElement.InnerText;
            }
            // The same variable is reused for the serial number search, which is independent of
            // the issuer result.
            x509IssuerSerialXml = signatureElement.GetElementsByTagName("X509SerialNumber", SignatureNamespace);
            if (x509IssuerSerialXml.Count > 0 && x509IssuerSerialXml[0] is XmlElement x509SerialNumberElement)
            {
                serialNumber = x509SerialNumberElement.InnerText;
            }
        }

        /// <summary>
        /// X509Certificate2.SerialNumber is a hexadecimal string, while the XML-DSig
        /// X509SerialNumber element holds the decimal integer. Serializing the pair through
        /// KeyInfoX509Data and reading that element back therefore yields the decimal form; for
        /// example, a hex serial "1A" comes out as "26".
        /// </summary>
        public static string? GetCertificateSerialNumberAsDecimal(X509Certificate2 certificate)
        {
            var keyInfoXData = new KeyInfoX509Data();

            // A missing issuer name or serial number raises BugException rather than returning
            // null.
            if (certificate.IssuerName == null || certificate.IssuerName.Name == null)
                throw new BugException();

            if (certificate.SerialNumber == null)
                throw new BugException();
            keyInfoXData.AddIssuerSerial(certificate.IssuerName.Name, certificate.SerialNumber);
            XmlElement keyInfo = keyInfoXData.GetXml();
            var serialNumber = keyInfo.GetElementsByTagName("X509SerialNumber", SignatureNamespace);
            // The result is null only when the generated KeyInfo XML has no X509SerialNumber
            // element.
            if (serialNumber.Count == 0)
            {
                return null;
            }
            else
            {
                return serialNumber[0].InnerText;
            }
        }

        /// <summary>
        /// Returns the dictionary text when the enum value has an entry, and otherwise falls back
        /// to the enum member's name.
        /// </summary>
        public static string GetRechazoReporteTypeGlosaDescription(RechazoRepTypeGlosa glosa)
        {
            if (RechazoRepTypeGlosaToCode.ContainsKey(glosa))
                return RechazoRepTypeGlosaToCode[glosa];
            return glosa.ToString();
        }

        /// <summary>
        /// Same fallback as the rejection-report glosa: the mapped text when present, otherwise the
        /// enum member name.
        /// </summary>
        public static string GetMotAulacionEmisorGlosaDescription(CFEsAnuladosdefTypeCFEAnuladoMotivo_Glosa glosa)
        {
            if (CFEsAnuladosdefTypeCFEAnuladoMotivo_GlosaToCode.ContainsKey(glosa))
                return CFEsAnuladosdefTypeCFEAnuladoMotivo_GlosaToCode[glosa];
            return glosa.ToString();
        }

        /// <summary>
        /// Treats both strings as comma-separated lists of name components and compares them as
        /// multisets, ignoring order, surrounding spaces and letter case. For example, "CN=A, O=B"
        /// and "o=b,cn=a" give true. Because each matched entry is used up, "CN=A,CN=A" against
        /// "CN=A,O=B" gives false: the second CN=A finds no unused partner.
        /// </summary>
        public static bool ValidateIssuerName(string in1, string in2)
        {
            var s1 = in1.Split(new[] { ',' });
            var s2 = in2.Split(new[] { ',' });

            // Lists of different lengths cannot pair one-to-one, so they fail before any string
            // work.
            if (s1.Length != s2.Length)
                return false;

            foreach (var v1 in s1)
            {
                var v1_ = v1.Trim().ToUpper();
                var encontrado = false;
                for (int x = 0; x < s2.Length; x++)
                {
                    string s2_;

                    // A null entry marks a component of in2 already matched by an earlier
                    // component of in1.
                    if (s2[x] == null)
                        continue;

                    s2_ = s2[x].Trim().ToUpper();
                    if (v1_ == s2_)
                    {
                        encontrado = true;
                        // Using up the match stops one component of in2 from satisfying two equal
                        // components of in1.
                        s2[x] = null;
                        break;
                    }
                }

                // Any component without an unused partner ends the check at once.
                if (!encontrado)
                    return false;
            }

            // Every component of in1 found a distinct partner and the lengths are equal, so every
            // entry of in2 was used as well.
            return true;
        }

        /// <summary>
        /// Accepts only the codes E01–E05 and E07–E09; any other string, E06 or null included,
        /// matches no case and falls through to the exception.
        /// </summary>
        public static RechazoCFE_DGITypeMotivo GetRechazoCfeDgiTypeMotivo(string motivo)
        {
            switch (motivo)
            {
                case "E01":
                    return RechazoCFE_DGITypeMotivo.E01;
                case "E02":
                    return RechazoCFE_DGITypeMotivo.E02;
                case "E03":
                    return RechazoCFE_DGITypeMotivo.E03;
                case "E04":
                    return RechazoCFE_DGITypeMotivo.E04;
                case "E05":
                    return RechazoCFE_DGITypeMotivo.E05;
                case "E07":
                    return RechazoCFE_DGITypeMotivo.E07;
                case "E08":
                    return RechazoCFE_DGITypeMotivo.E08;
                case "E09":
                    return RechazoCFE_DGITypeMotivo.E09;
            }

            // The message includes the rejected code; for null the placeholder formats as empty
            // text.
            throw new ApplicationException(string.Format("Motivo de rechazo no soportado {0}", motivo));
        }

        /// <summary>
        /// Accepts the same code set as GetRechazoCfeDgiTypeMotivo and maps each code to its glosa
        /// enum. The two switches must stay in step so that a code accepted by one is accepted by
        /// the other.
        /// </summary>
        public static RechazoCFE_DGITypeGlosa GetRechazoCfeDgiTypeGlosa(string motivo)
        {
            switch (motivo)
            {
                case "E01":
                    return RechazoCFE_DGITypeGlosa.TipoyNºdeCFEyafuereportadocomoanulado;
                case "E02":
                    return RechazoCFE_DGITypeGlosa.TipoyNºdeCFEyaexisteenlosregistros;
                case "E03":
                    return RechazoCFE_DGITypeGlosa.TipoyNºdeCFEnosecorrespondenconelCAE;
                case "E04":
                    return RechazoCFE_DGITypeGlosa.Firmaelectrónicanoesválida;
                case "E05":
                    return RechazoCFE_DGITypeGlosa.NocumplevalidacionesdeFormatocomprobantes;
                case "E07":
                    return RechazoCFE_DGITypeGlosa.FechaFirmadeCFEnosecorrespondeconfechaCAE;
                case "E08":
                    return RechazoCFE_DGITypeGlosa.NocoincideRUCdeCFEyComplementoFiscal;
                case "E09":
                    return RechazoCFE_DGITypeGlosa.RUCemisoryotipodeCFEnosecorrespondenconelCAE;
            }

            // Unknown codes, E06 and null all reach this throw, as in the motive mapping.
            throw new ApplicationException(string.Format("Motivo de rechazo no soportado {0}", motivo));
        }
    }
}
