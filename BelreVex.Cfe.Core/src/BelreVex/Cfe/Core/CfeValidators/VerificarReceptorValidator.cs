/*
 * Decides whether the receptor (receiving party) section of an electronic CFE document is
 * acceptable, and appends a Spanish error text to a shared StringBuilder when it is not. Validate
 * finds which concrete document type sits in cfe.Item and then runs the rule set for that type.
 * Those rule sets share a few helpers: ValidarDocumentoYPais checks the document type and number
 * against the country code, ValidateRUT and ValidateCI test check digits, and two emptiness
 * helpers cover the address fields. For tickets and boletas, the amount-threshold helpers decide
 * whether a receptor is mandatory at all. Every path that returns false has first appended exactly
 * one message, so callers can read the reason from messages.
 */
using System;
using System.Linq;
using System.Text;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.CfeValidators
{
    /// <summary>
    /// Stateless apart from the cached parameters manager, so one instance can check any number of
    /// documents; which checks run depends on flags read from ParametrosManager at call time.
    /// </summary>
    public class VerificarReceptorValidator : ICfeValidator
    {
        /// <summary>
        /// Singleton handle used by the instance methods to read feature flags and the UI
        /// threshold; the static ValidarDocumentoYPais calls GetInstance itself because it cannot
        /// reach this field.
        /// </summary>
        private readonly ParametrosManager _parametrosManager = ParametrosManager.GetInstance();

        /// <summary>
        /// Returns true when an e-Ticket-family document must carry a receptor: company policy, a
        /// non-ticket type, a perception/retention, a missing exchange rate, or a total above the
        /// UI threshold each force it.
        /// </summary>
        private bool ShouldIncludeReceptorInCfe(CfeTypes tipoCfe, CfeBase cfeEntity, Empresa empresa,
            CFE cfe)
        {
            // Unsigned documents are valued as of now, so the UI rate and the threshold both come
            // from the current date.
            var fechaFirma = cfeEntity.FechaFirma ?? DateTime.Now;
            var valorUi = UiValueFactory.GetInstance().GetValorUiByFecha(fechaFirma, true);

            // Sums the seven nullable amount fields, skipping nulls; with every field null the
            // total stays 0 and the threshold test below fails.
            decimal montoCalcularTope = 0;
            if (cfeEntity.MontoNoGravado.HasValue)
                montoCalcularTope += cfeEntity.MontoNoGravado.Value;
            if (cfeEntity.MontoExportacionYAsimilados.HasValue)
                montoCalcularTope += cfeEntity.MontoExportacionYAsimilados.Value;
            if (cfeEntity.MontoImpuestoPercibido.HasValue)
                montoCalcularTope += cfeEntity.MontoImpuestoPercibido.Value;
            if (cfeEntity.MontoIvaEnSuspenso.HasValue)
                montoCalcularTope += cfeEntity.MontoIvaEnSuspenso.Value;
            if (cfeEntity.MontoNetoIvaTasaMinima.HasValue)
                montoCalcularTope += cfeEntity.MontoNetoIvaTasaMinima.Value;
            if (cfeEntity.MontoNetoIvaTasaBasica.HasValue)
                montoCalcularTope += cfeEntity.MontoNetoIvaTasaBasica.Value;
            if (cfeEntity.MontoNetoIvaOtraTasa.HasValue)
                montoCalcularTope += cfeEntity.MontoNetoIvaOtraTasa.Value;

            // A null currency is treated like local pesos and is not converted; any other name is
            // multiplied by TipoCambio, e.g. 1000 in a foreign currency at rate 40 becomes 40000.
            if (cfeEntity.TipoMoneda != null &&
                cfeEntity.TipoMoneda != "Pesos Uruguayos")
            {
                // Without an exchange rate the amount cannot be valued, so the receptor is
                // required rather than risking a wrong conversion; this return happens before the
                // company and type checks below.
                if (!cfeEntity.TipoCambio.HasValue)
                    return true;
                montoCalcularTope *= cfeEntity.TipoCambio.Value;
            }

            // Converts the local-currency total into UI units, e.g. 60000 / 6 = 10000 UI; a zero
            // UI rate yields 0 instead of dividing by zero, so the threshold test then fails for
            // any non-negative threshold.
            var ui = (valorUi.Valor == 0) ? 0 : (montoCalcularTope / valorUi.Valor);

            // `&&` binds tighter than `||`, so this reads as three alternatives: the company flag
            // is true, the type is none of the six e-Ticket variants, or PosErpProcessor reports a
            // perception or retention.
            if (empresa.DebeEnviarTodosLosCfeADgi.HasValue && empresa.DebeEnviarTodosLosCfeADgi.Value ||
                tipoCfe != CfeTypes.eTicket &&
                tipoCfe != CfeTypes.NotaCreditoETicket &&
                tipoCfe != CfeTypes.NotaDebitoETicket &&
                tipoCfe != CfeTypes.ETicketContingencia &&
                tipoCfe != CfeTypes.NotaCreditoETicketContingencia &&
                tipoCfe != CfeTypes.NotaDebitoETicketContingencia ||
                PosErpProcessor.HasPerceptionRetention(cfe))
                return true;

            // Strictly greater: a total exactly equal to the threshold for that date does not
            // require a receptor.
            return ui > _parametrosManager.GetParametros().GetMontoEnUiParaEnviarDgi(fechaFirma);
        }

        /// <summary>
        /// Same amount-to-UI computation as ShouldIncludeReceptorInCfe, without the company, type
        /// and perception checks. Validate uses it for e-Tickets and e-Boletas to decide whether
        /// the amount alone makes a receptor mandatory; a missing exchange rate on a foreign
        /// currency again answers true.
        /// </summary>
        private bool ShouldValidateEticket(CfeTypes tipoCfe, CfeBase cfeEntity)
        {
            var fechaFirma = cfeEntity.FechaFirma ?? DateTime.Now;
            var valorUi = UiValueFactory.GetInstance().GetValorUiByFecha(fechaFirma, true);

            decimal montoCalcularTope = 0;
            if (cfeEntity.MontoNoGravado.HasValue)
                montoCalcularTope += cfeEntity.MontoNoGravado.Value;
            if (cfeEntity.MontoExportacionYAsimilados.HasValue)
                montoCalcularTope += cfeEntity.MontoExportacionYAsimilados.Value;
            if (cfeEntity.MontoImpuestoPercibido.HasValue)
                montoCalcularTope += cfeEntity.MontoImpuestoPercibido.Value;
            if (cfeEntity.MontoIvaEnSuspenso.HasValue)
                montoCalcularTope += cfeEntity.MontoIvaEnSuspenso.Value;
            if (cfeEntity.MontoNetoIvaTasaMinima.HasValue)
                montoCalcularTope += cfeEntity.MontoNetoIvaTasaMinima.Value;
            if (cfeEntity.MontoNetoIvaTasaBasica.HasValue)
                montoCalcularTope += cfeEntity.MontoNetoIvaTasaBasica.Value;
            if (cfeEntity.MontoNetoIvaOtraTasa.HasValue)
                montoCalcularTope += cfeEntity.MontoNetoIvaOtraTasa.Value;

            if (cfeEntity.TipoMoneda != null &&
                cfeEntity.TipoMoneda != "Pesos Uruguayos")
            {
                if (!cfeEntity.TipoCambio.HasValue)
                    return true;
                montoCalcularTope *= cfeEntity.TipoCambio.Value;
            }

            var ui = (valorUi.Valor == 0) ? 0 : (montoCalcularTope / valorUi.Valor);

            return ui > _parametrosManager.GetParametros().GetMontoEnUiParaEnviarDgi(fechaFirma);
        }

        /// <summary>
        /// Checks a receptor's document type, number and country as one unit, and is also used for
        /// third-party goods owners through propietarioMercaderiaTerceros. docReceptorName is the
        /// element-name text that Validate passes from ItemElementName, so the literal comparisons
        /// below depend on those names exactly. Document types not listed in the switch pass
        /// without checks.
        /// </summary>
        public static bool ValidarDocumentoYPais(CfeTypes tipoCfe, DocType tipoDocRecep, string docReceptor,
            string docReceptorName, CodPaisType codPaisRecep, StringBuilder messages,
            bool propietarioMercaderiaTerceros = false)
        {
            // The element-name restrictions only apply when the new-controls parameter is on; the
            // digit and country rules further down apply regardless.
            var tieneControlesNuevos = ParametrosManager.GetInstance().TieneControlesNuevos();
            switch (tipoDocRecep)
            {
                // Domestic document types: these must have Uruguay as the country and a valid
                // check digit.
                case DocType.DNI:
                case DocType.RUT:
                case DocType.CI:
                    // A domestic document type cannot be combined with the "en tránsito" element
                    // for a receptor, or with the "Propietario de la Mercadería" element for a
                    // goods owner; the flag selects which of the two pairs applies, and Validate
                    // always leaves it false.
                    if (!propietarioMercaderiaTerceros && tieneControlesNuevos &&
                        docReceptorName == "en tránsito")
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no puede usar Número de Documento en País de Domicilio para Tipo de Documento de Receptor = en tránsito para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    if (propietarioMercaderiaTerceros && tieneControlesNuevos &&
                        docReceptorName == "Propietario de la Mercadería")
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no puede usar Número de Documento en País de Domicilio para Tipo de Documento de Receptor = Propietario de la Mercadería para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    // The null checks come before ValidateRUT and ValidateCI so those helpers
                    // always get a string to test.
                    if (codPaisRecep == CodPaisType.Uruguay)
                    {
                        if (tipoDocRecep == DocType.RUT && (docReceptor == null || !ValidateRUT(docReceptor)))
                        {
                            messages.Append(string.Format(
                                "Datos del receptor no válidos; el RUT {1} no pasa la validación del dígito verificador para CFE {0}",
                                tipoCfe, propietarioMercaderiaTerceros ? "del propietario de la mercadería" :
                                    "del receptor"));
                            return false;
                        }

                        if (tipoDocRecep == DocType.CI && (docReceptor == null || !ValidateCI(docReceptor)))
                        {
                            messages.Append(string.Format(
                                "Datos del receptor no válidos; la Cédula de Identidad {1} no pasa la validación del dígito verificador para CFE {0}",
                                tipoCfe, propietarioMercaderiaTerceros ? "del propietario de la mercadería" :
                                    "del receptor"));
                            return false;
                        }

                        // A DNI counts here only in the form "PAU-" followed by a cédula, whose
                        // digits after the four-character prefix must pass ValidateCI, e.g.
                        // "PAU-12345672".
                        if (tipoDocRecep == DocType.DNI &&
                            (docReceptor == null || !docReceptor.StartsWith("PAU-") || !ValidateCI(docReceptor.Substring(4))))
                        {
                            messages.Append(string.Format(
                                "Datos del receptor no válidos; la Cédula de Identidad {1} no pasa la validación del dígito verificador para CFE {0}",
                                tipoCfe, propietarioMercaderiaTerceros ? "del propietario de la mercadería" :
                                    "del receptor"));
                            return false;
                        }
                    }
                    else
                    {
                        // Any non-Uruguay country with a domestic type fails; the {3} placeholder
                        // names which of the three types was used.
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; el tipo de documento de receptor es {3} pero el código de país del mismo '{2}' es distinto al Código de Uruguay '{1}' para CFE {0}",
                            tipoCfe, CodPaisType.Uruguay, codPaisRecep,
                            tipoDocRecep == DocType.DNI ? "DNI" :
                            tipoDocRecep == DocType.RUT ? "RUT" : "Cédula de Identidad"));
                        return false;
                    }

                    break;
                // Foreign document types share the element-name restriction; only passports also
                // carry a country rule.
                case DocType.Otros:
                case DocType.NIFE:
                case DocType.PASAPORTE:
                case DocType.Nro_docEnPaisDeOrigen:
                    if (!propietarioMercaderiaTerceros && tieneControlesNuevos &&
                        docReceptorName == "en tránsito")
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no puede usar Número de Documento en País de Origen para Tipo de Documento de Receptor = en tránsito para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    if (propietarioMercaderiaTerceros && tieneControlesNuevos &&
                        docReceptorName == "Propietario de la Mercadería")
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no puede usar Número de Documento en País de Origen para Tipo de Documento de Receptor = Propietario de la Mercadería para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    // A passport is accepted only for Argentina, Brasil, Chile or Paraguay; NIFE,
                    // Otros and Nro_docEnPaisDeOrigen take any country.
                    if (tipoDocRecep == DocType.PASAPORTE && codPaisRecep != CodPaisType.Argentina &&
                        codPaisRecep != CodPaisType.Brasil &&
                        codPaisRecep != CodPaisType.Chile &&
                        codPaisRecep != CodPaisType.Paraguay)
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; el tipo de documento de receptor es Pasaporte pero el código de país del mismo '{5}' no es igual a '{1}', '{2}', '{3}' o '{4}' para CFE {0}",
                            tipoCfe, CodPaisType.Argentina, CodPaisType.Brasil,
                            CodPaisType.Chile, CodPaisType.Paraguay,
                            codPaisRecep));
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Checks direction, city and business name in that order and stops at the first empty or
        /// null one, so at most one message is appended per call.
        /// </summary>
        public bool ValidarDirCiudadRznSocial(CfeTypes tipoCfe, string dirRecep, string ciudadRecep, string rznSocial,
            StringBuilder messages)
        {
            if (string.IsNullOrEmpty(dirRecep))
            {
                messages.Append(string.Format(
                    "Datos del receptor no válidos; la Dirección del receptor no debe estar vacía para CFE {0}",
                    tipoCfe));
                return false;
            }

            if (string.IsNullOrEmpty(ciudadRecep))
            {
                messages.Append(string.Format(
                    "Datos del receptor no válidos; la Ciudad del receptor no debe estar vacía para CFE {0}",
                    tipoCfe));
                return false;
            }

            if (string.IsNullOrEmpty(rznSocial))
            {
                messages.Append(string.Format(
                    "Datos del receptor no válidos; el nombre o razón social del receptor no debe estar vacía para CFE {0}",
                    tipoCfe));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entry point. It first identifies the concrete document type, then runs exactly one
        /// branch of the else-if chain below, because only one of the typed locals is non-null
        /// after the switch. A return of true means either the receptor passed, or the document is
        /// allowed to omit it. sucursal, caja and xml are not read here.
        /// </summary>
        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity,
            CFE cfe,
            string xml, StringBuilder messages)
        {
            CfeTypes tipoCfe;
            CFEDefTypeETck eTicket = null;
            CFEDefTypeEFact eFactura = null;
            CFEDefTypeEResg eResguardo = null;
            CFEDefTypeERem eRemito = null;
            CFEDefTypeEFact_Exp eFacturaExportacion = null;
            CFEDefTypeERem_Exp eRemitoExportacion = null;
            CFEDefTypeEBoleta eBoleta = null;
            var encabezadoTieneReceptor = false;
            // Each case stores the typed item, maps its XML TipoCFE to CfeTypes for messages, and
            // records whether SecProf declares a receptor.
            switch (cfe.Item)
            {
                case CFEDefTypeEFact _:
                    eFactura = (CFEDefTypeEFact)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eFactura.Encabezado.IdDoc.TipoCFE);
                    // e-Factura and e-Ticket accept Comercial_o_Fiscal or Transporte here; the
                    // other types accept only Comercial_o_Fiscal. A true value later lets a
                    // document with no Receptor element pass.
                    encabezadoTieneReceptor = eFactura.Encabezado.IdDoc.SecProfSpecified &&
                                              (eFactura.Encabezado.IdDoc.SecProf == SecProfType.Comercial_o_Fiscal ||
                                               eFactura.Encabezado.IdDoc.SecProf == SecProfType.Transporte);
                    break;
                case CFEDefTypeERem _:
                    eRemito = (CFEDefTypeERem)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eRemito.Encabezado.IdDoc.TipoCFE);
                    encabezadoTieneReceptor = eRemito.Encabezado.IdDoc.SecProfSpecified &&
                                              eRemito.Encabezado.IdDoc.SecProf == SecProfType.Comercial_o_Fiscal;
                    break;
                case CFEDefTypeEResg _:
                    eResguardo = (CFEDefTypeEResg)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eResguardo.Encabezado.IdDoc.TipoCFE);
                    encabezadoTieneReceptor = eResguardo.Encabezado.IdDoc.SecProfSpecified &&
                                              eResguardo.Encabezado.IdDoc.SecProf == SecProfType.Comercial_o_Fiscal;
                    break;
                case CFEDefTypeETck _:
                    eTicket = (CFEDefTypeETck)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eTicket.Encabezado.IdDoc.TipoCFE);
                    encabezadoTieneReceptor = eTicket.Encabezado.IdDoc.SecProfSpecified &&
                                              (eTicket.Encabezado.IdDoc.SecProf ==
                                               SecProfType.Comercial_o_Fiscal ||
                                               eTicket.Encabezado.IdDoc.SecProf ==
                                               SecProfType.Transporte);
                    break;
                case CFEDefTypeEFact_Exp _:
                    eFacturaExportacion = (CFEDefTypeEFact_Exp)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eFacturaExportacion.Encabezado.IdDoc.TipoCFE);
                    encabezadoTieneReceptor = eFacturaExportacion.Encabezado.IdDoc.SecProfSpecified &&
                                              eFacturaExportacion.Encabezado.IdDoc.SecProf ==
                                              SecProfType.Comercial_o_Fiscal;
                    break;
                case CFEDefTypeERem_Exp _:
                    eRemitoExportacion = (CFEDefTypeERem_Exp)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eRemitoExportacion.Encabezado.IdDoc.TipoCFE);
                    encabezadoTieneReceptor = eRemitoExportacion.Encabezado.IdDoc.SecProfSpecified &&
                                              eRemitoExportacion.Encabezado.IdDoc.SecProf ==
                                              SecProfType.Comercial_o_Fiscal;
                    break;
                case CFEDefTypeEBoleta _:
                    eBoleta = (CFEDefTypeEBoleta)cfe.Item;
                    tipoCfe = XmlUtils.ConvertXmlCfeTypes(eBoleta.Encabezado.IdDoc.TipoCFE);
                    encabezadoTieneReceptor = eBoleta.Encabezado.IdDoc.SecProfSpecified &&
                                              eBoleta.Encabezado.IdDoc.SecProf == SecProfType.Comercial_o_Fiscal;
                    break;
                // Any item type not handled above is rejected with a fixed internal-error text
                // before tipoCfe is needed.
                default:
                    messages.Append("Datos del receptor no válidos; Error interno (DT&E)");
                    return false;
            }

            // Address and mandatory-field checks run only when receptor controls are on, and, for
            // already signed documents, only when the separate signed-CFE flag is also on.
            var tieneControlesReceptor =
                _parametrosManager.TieneControlesReceptor() && (!cfeEntity.FechaFirma.HasValue || _parametrosManager.TieneControlesReceptorCfeFirmados());

            // e-Factura: the receptor must be a Uruguayan RUT that is present, well formed and
            // passes the check digit; the address fields are then checked only under receptor
            // controls.
            if (eFactura != null)
            {
                // The same missing-receptor rule recurs in every branch: a missing header or
                // Receptor is fine only when SecProf declared a receptor.
                if (eFactura.Encabezado == null || eFactura.Encabezado.Receptor == null)
                {
                    if (encabezadoTieneReceptor)
                        return true;
                    messages.Append(string.Format("Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (!eFactura.Encabezado.Receptor.TipoDocRecepSpecified ||
                    !eFactura.Encabezado.Receptor.CodPaisRecepSpecified)
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep del receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (string.IsNullOrEmpty(eFactura.Encabezado.Receptor.DocRecep))
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; el Nro de Documento del receptor no se encuentra presente para CFE {0}",
                        tipoCfe));
                    return false;
                }

                // DocRecep is run through ValidateRUT before TipoDocRecep is compared, so the
                // check-digit message appears whenever the number fails, whatever type was
                // declared.
                if (!ValidateRUT(eFactura.Encabezado.Receptor.DocRecep))
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; el RUT del receptor no pasa la validación del dígito verificador para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (eFactura.Encabezado.Receptor.TipoDocRecep != DocType.RUT)
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; se debe utilizar TipoDocRecep igual a RUT (2) cuando CFE es igual a 111-113, 121 o 123 para CFE {0} y TipoDocRecep igual a {1}",
                        tipoCfe, eFactura.Encabezado.Receptor.TipoDocRecep));
                    return false;
                }

                if (eFactura.Encabezado.Receptor.CodPaisRecep != CodPaisType.Uruguay)
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; el código de país del mismo '{2}' es distinto al Código de Uruguay '{1}' para CFE {0}",
                        tipoCfe, CodPaisType.Uruguay, eFactura.Encabezado.Receptor.CodPaisRecep));
                    return false;
                }

                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(tipoCfe, eFactura.Encabezado.Receptor.DirRecep,
                        eFactura.Encabezado.Receptor.CiudadRecep, eFactura.Encabezado.Receptor.RznSocRecep, messages))
                        return false;
                }
            }
            else if (eTicket != null)
            {
                // First stage: a receptor becomes mandatory when ShouldIncludeReceptorInCfe holds,
                // the XML type is one of the twelve listed ticket codes, and either the company
                // requires receptors, the amount passes the threshold, or there is a
                // perception/retention.
                if (ShouldIncludeReceptorInCfe(tipoCfe, cfeEntity, empresa, cfe) &&
                    (eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item101 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item102 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item103 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item201 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item202 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item203 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item131 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item132 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item133 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item231 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item232 ||
                     eTicket.Encabezado.IdDoc.TipoCFE == IdDoc_TckTipoCFE.Item233)
                    && (empresa.ReceptorObligatorio || ShouldValidateEticket(tipoCfe, cfeEntity) ||
                        PosErpProcessor.HasPerceptionRetention(cfe)))
                {
                    if (eTicket.Encabezado == null || eTicket.Encabezado.Receptor == null)
                    {
                        if (encabezadoTieneReceptor)
                            return true;
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    // Receptor.Item carries the document number for this schema type; type,
                    // country and number must all be present.
                    if (!eTicket.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eTicket.Encabezado.Receptor.CodPaisRecepSpecified ||
                        string.IsNullOrEmpty(eTicket.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    if (!ValidarDocumentoYPais(tipoCfe, eTicket.Encabezado.Receptor.TipoDocRecep,
                        eTicket.Encabezado.Receptor.Item, eTicket.Encabezado.Receptor.ItemElementName.ToString(),
                        eTicket.Encabezado.Receptor.CodPaisRecep, messages)) return false;
                }

                // Second stage, independent of the first: with new controls on, a receptor that
                // has any of type, country or number filled in must have all three, and they must
                // pass ValidarDocumentoYPais. A fully empty receptor skips this stage.
                var tieneControlesNuevos = _parametrosManager.TieneControlesNuevos();
                if (tieneControlesNuevos && eTicket.Encabezado != null && eTicket.Encabezado.Receptor != null &&
                    (eTicket.Encabezado.Receptor.TipoDocRecepSpecified ||
                     eTicket.Encabezado.Receptor.CodPaisRecepSpecified ||
                     !string.IsNullOrEmpty(eTicket.Encabezado.Receptor.Item)))
                {
                    if (!eTicket.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eTicket.Encabezado.Receptor.CodPaisRecepSpecified ||
                        string.IsNullOrEmpty(eTicket.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                            tipoCfe));
                        return false;
                    }

                    if (!ValidarDocumentoYPais(tipoCfe, eTicket.Encabezado.Receptor.TipoDocRecep,
                        eTicket.Encabezado.Receptor.Item, eTicket.Encabezado.Receptor.ItemElementName.ToString(),
                        eTicket.Encabezado.Receptor.CodPaisRecep, messages)) return false;
                }
            }
            else if (eResguardo != null)
            {
                // e-Resguardo: a receptor element is always needed, unless SecProf declares one;
                // completeness of its fields is enforced only under receptor controls.
                if (eResguardo.Encabezado == null || eResguardo.Encabezado.Receptor == null)
                {
                    if (encabezadoTieneReceptor)
                        return true;
                    messages.Append(string.Format("Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (tieneControlesReceptor && (!eResguardo.Encabezado.Receptor.TipoDocRecepSpecified ||
                                               !eResguardo.Encabezado.Receptor.CodPaisRecepSpecified ||
                                               string.IsNullOrEmpty(eResguardo.Encabezado.Receptor.Item)))
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                // The document is checked whenever a type is given, even with receptor controls
                // off; without a type nothing further is tested.
                if (eResguardo.Encabezado.Receptor.TipoDocRecepSpecified && !ValidarDocumentoYPais(tipoCfe,
                    eResguardo.Encabezado.Receptor.TipoDocRecep, eResguardo.Encabezado.Receptor.Item,
                    eResguardo.Encabezado.Receptor.ItemElementName.ToString(),
                    eResguardo.Encabezado.Receptor.CodPaisRecep, messages))
                    return false;
            }
            else if (eRemito != null)
            {
                // e-Remito follows the e-Resguardo rules and also requires address, city and name
                // under receptor controls.
                if (eRemito.Encabezado == null || eRemito.Encabezado.Receptor == null)
                {
                    if (encabezadoTieneReceptor)
                        return true;
                    messages.Append(string.Format("Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (tieneControlesReceptor && (!eRemito.Encabezado.Receptor.TipoDocRecepSpecified ||
                                               !eRemito.Encabezado.Receptor.CodPaisRecepSpecified ||
                                               string.IsNullOrEmpty(eRemito.Encabezado.Receptor.Item)))
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (eRemito.Encabezado.Receptor.TipoDocRecepSpecified)
                {
                    if (!ValidarDocumentoYPais(tipoCfe, eRemito.Encabezado.Receptor.TipoDocRecep,
                        eRemito.Encabezado.Receptor.Item, eRemito.Encabezado.Receptor.ItemElementName.ToString(),
                        eRemito.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;
                }

                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(tipoCfe, eRemito.Encabezado.Receptor.DirRecep,
                        eRemito.Encabezado.Receptor.CiudadRecep, eRemito.Encabezado.Receptor.RznSocRecep, messages))
                        return false;
                }
            }
            else if (eFacturaExportacion != null)
            {
                if (eFacturaExportacion.Encabezado == null || eFacturaExportacion.Encabezado.Receptor == null)
                {
                    if (encabezadoTieneReceptor)
                        return true;
                    messages.Append(string.Format("Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                // Export documents treat type, country and number as all-or-nothing: a receptor
                // with none of them passes this step, but a partial one fails.
                if (eFacturaExportacion.Encabezado.Receptor.TipoDocRecepSpecified ||
                    eFacturaExportacion.Encabezado.Receptor.CodPaisRecepSpecified ||
                    !string.IsNullOrEmpty(eFacturaExportacion.Encabezado.Receptor.Item))
                {
                    if (!eFacturaExportacion.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eFacturaExportacion.Encabezado.Receptor.CodPaisRecepSpecified ||
                        string.IsNullOrEmpty(eFacturaExportacion.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                            tipoCfe));
                        return false;
                    }
                }

                if (eFacturaExportacion.Encabezado.Receptor.TipoDocRecepSpecified)
                {
                    if (!ValidarDocumentoYPais(tipoCfe, eFacturaExportacion.Encabezado.Receptor.TipoDocRecep,
                        eFacturaExportacion.Encabezado.Receptor.Item,
                        eFacturaExportacion.Encabezado.Receptor.ItemElementName.ToString(),
                        eFacturaExportacion.Encabezado.Receptor.CodPaisRecep,
                        messages))
                        return false;
                }

                if (tieneControlesReceptor)
                {
                    // Short-circuit: if address, city or name is empty, ValidarDeptoPais is not
                    // called, so only one message is appended.
                    if (!ValidarDirCiudadRznSocial(tipoCfe, eFacturaExportacion.Encabezado.Receptor.DirRecep,
                            eFacturaExportacion.Encabezado.Receptor.CiudadRecep,
                            eFacturaExportacion.Encabezado.Receptor.RznSocRecep, messages) ||
                        !ValidarDeptoPais(tipoCfe, eFacturaExportacion.Encabezado.Receptor.DeptoRecep,
                            eFacturaExportacion.Encabezado.Receptor.PaisRecep, messages))
                        return false;
                }
            }
            else if (eRemitoExportacion != null)
            {
                // e-Remito de exportación uses the same all-or-nothing, document and address rules
                // as the export invoice above.
                if (eRemitoExportacion.Encabezado == null || eRemitoExportacion.Encabezado.Receptor == null)
                {
                    if (encabezadoTieneReceptor)
                        return true;
                    messages.Append(string.Format("Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                if (eRemitoExportacion.Encabezado.Receptor.TipoDocRecepSpecified ||
                    eRemitoExportacion.Encabezado.Receptor.CodPaisRecepSpecified ||
                    !string.IsNullOrEmpty(eRemitoExportacion.Encabezado.Receptor.Item))
                {
                    if (!eRemitoExportacion.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eRemitoExportacion.Encabezado.Receptor.CodPaisRecepSpecified ||
                        string.IsNullOrEmpty(eRemitoExportacion.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                            tipoCfe));
                        return false;
                    }
                }

                if (eRemitoExportacion.Encabezado.Receptor.TipoDocRecepSpecified)
                {
                    if (!ValidarDocumentoYPais(tipoCfe, eRemitoExportacion.Encabezado.Receptor.TipoDocRecep,
                        eRemitoExportacion.Encabezado.Receptor.Item,
                        eRemitoExportacion.Encabezado.Receptor.ItemElementName.ToString(),
                        eRemitoExportacion.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;
                }

                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(tipoCfe, eRemitoExportacion.Encabezado.Receptor.DirRecep,
                            eRemitoExportacion.Encabezado.Receptor.CiudadRecep,
                            eRemitoExportacion.Encabezado.Receptor.RznSocRecep, messages) ||
                        !ValidarDeptoPais(tipoCfe, eRemitoExportacion.Encabezado.Receptor.DeptoRecep,
                            eRemitoExportacion.Encabezado.Receptor.PaisRecep, messages))
                        return false;
                }
            }
            else if (eBoleta != null)
            {
                // e-Boleta: a missing receptor is allowed when SecProf declares one, or when the
                // amount is under the threshold, there is no perception/retention and
                // IndCompraMEReventa is 1 or 2.
                if (eBoleta.Encabezado == null || eBoleta.Encabezado.Receptor == null)
                {
                    if (encabezadoTieneReceptor)
                        return true;

                    if (!ShouldValidateEticket(tipoCfe, cfeEntity) &&
                        !PosErpProcessor.HasPerceptionRetention(cfe) &&
                        eBoleta.Encabezado.IdDoc.IndCompraMEReventaSpecified &&
                        (eBoleta.Encabezado.IdDoc.IndCompraMEReventa ==
                         IndCompraMEReventaType
                             .Item1 ||
                         eBoleta.Encabezado.IdDoc.IndCompraMEReventa ==
                         IndCompraMEReventaType
                             .Item2))
                        return true;

                    messages.Append(string.Format(
                        "Datos del receptor no válidos; no se encontró receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                // Unlike the other branches, the document number is always required once a
                // receptor element exists.
                if (string.IsNullOrEmpty(eBoleta.Encabezado.Receptor.Item))
                {
                    messages.Append(string.Format(
                        "Datos del receptor no válidos; no se especificó Nro de Documento del receptor para CFE {0}",
                        tipoCfe));
                    return false;
                }

                // The number is known to be non-empty at this point, so this block always runs; in
                // effect, TipoDocRecep and CodPaisRecep are both mandatory for e-Boleta.
                if (eBoleta.Encabezado.Receptor.TipoDocRecepSpecified ||
                    eBoleta.Encabezado.Receptor.CodPaisRecepSpecified ||
                    !string.IsNullOrEmpty(eBoleta.Encabezado.Receptor.Item))
                {
                    if (!eBoleta.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eBoleta.Encabezado.Receptor.CodPaisRecepSpecified ||
                        string.IsNullOrEmpty(eBoleta.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(
                            "Datos del receptor no válidos; no se especificó TipoDocRecep o CodPaisRecep, o Nro de Documento, del receptor para CFE {0}",
                            tipoCfe));
                        return false;
                    }
                }

                if (eBoleta.Encabezado.Receptor.TipoDocRecepSpecified)
                {
                    if (!ValidarDocumentoYPais(tipoCfe, eBoleta.Encabezado.Receptor.TipoDocRecep,
                        eBoleta.Encabezado.Receptor.Item,
                        eBoleta.Encabezado.Receptor.ItemElementName.ToString(),
                        eBoleta.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;

                    // A RUT receptor without IndCompraMEReventa 1 or 2 is checked against the
                    // registered issuer data for that RUT.
                    if (eBoleta.Encabezado.Receptor.TipoDocRecep == DocType.RUT &&
                        (!eBoleta.Encabezado.IdDoc.IndCompraMEReventaSpecified ||
                         (eBoleta.Encabezado.IdDoc.IndCompraMEReventa !=
                          IndCompraMEReventaType
                              .Item1 &&
                          eBoleta.Encabezado.IdDoc.IndCompraMEReventa !=
                          IndCompraMEReventaType
                              .Item2)))
                    {
                        var rut = eBoleta.Encabezado.Receptor.Item.Trim();
                        // The number is trimmed before lookup; an unregistered RUT, or one whose
                        // FechaBaja has already passed, is not restricted further.
                        var emisorReceptor = EmisorReceptor.Get(rut);
                        if (emisorReceptor != null && (!emisorReceptor.FechaBaja.HasValue ||
                                                       emisorReceptor.FechaBaja.Value > DateTime.Now))
                        {
                            // Inclusive comparison: a comprobante dated exactly four calendar
                            // months after the issuer's start date already fails, as does any
                            // later date; earlier comprobantes pass.
                            var diferenciaEntreFechas =
                                emisorReceptor.FechaInicioEmisor.AddMonths(4) <= cfeEntity.FechaComprobante;
                            if (diferenciaEntreFechas)
                            {
                                messages.Append(string.Format(
                                    "Datos del receptor no válidos;  Se debe utilizar IndCompraMEReventa igual a 1 o 2 si lleva RUT en receptor para CFE {0}",
                                    tipoCfe));
                                return false;
                            }
                        }
                    }
                }

                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(tipoCfe, eBoleta.Encabezado.Receptor.DirRecep,
                        eBoleta.Encabezado.Receptor.CiudadRecep,
                        eBoleta.Encabezado.Receptor.RznSocRecep, messages)) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Export-only companion to ValidarDirCiudadRznSocial that checks department and then
        /// country. It stops at the first empty value.
        /// </summary>
        private bool ValidarDeptoPais(CfeTypes tipoCfe, string deptoRecep,
            string paisRecep, StringBuilder messages)
        {
            if (string.IsNullOrEmpty(deptoRecep))
            {
                messages.Append(string.Format("Datos del receptor no válidos; el Departamento del receptor no debe estar vacío para CFE {0}",
                    tipoCfe));
                return false;
            }

            if (string.IsNullOrEmpty(paisRecep))
            {
                messages.Append(string.Format("Datos del receptor no válidos; el País del receptor no debe estar vacío para CFE {0}",
                    tipoCfe));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a twelve-digit RUT: the first eleven digits are weighted 4,3,2,9,8,7,6,5,4,3,2,
        /// and the sum decides the expected twelfth digit. An empty string passes the digit test
        /// but fails the length test, and all zeros are rejected explicitly.
        /// </summary>
        public static bool ValidateRUT(string rut)
        {
            if (!rut.All(char.IsDigit))
                return false;
            if (rut.Length < 12)
                return false;
            
            if (rut == "000000000000")
                return false;

            var acumulador = 0;
            rut = rut.Trim();
            // The twelfth character is the check digit, and only the first eleven are weighted.
            var digitoChequeo = Convert.ToInt32(rut.Substring(11, 1));
            rut = rut.Substring(0, 11);
            // Worked example: for "11000000000" the sum is 1*4 + 1*3 = 7, so "110000000004" is
            // valid.
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(0, 1)) * 4);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(1, 1)) * 3);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(2, 1)) * 2);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(3, 1)) * 9);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(4, 1)) * 8);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(5, 1)) * 7);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(6, 1)) * 6);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(7, 1)) * 5);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(8, 1)) * 4);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(9, 1)) * 3);
            acumulador = acumulador + (Convert.ToInt32(rut.Substring(10, 1)) * 2);

            // Integer remainder of the sum by 11, e.g. 7 stays 7, and 11 - 7 gives check digit 4.
            var resto = acumulador - (Convert.ToInt32(acumulador / 11) * 11);
            var digitoVerificador = 11 - resto;
            // A remainder of 0 maps to check digit 0, e.g. "21000000000" sums to 8 + 3 = 11, so
            // "210000000000" is valid.
            if (digitoVerificador == 11)
            {
                digitoVerificador = 0;
            }
            else
            {
                // A remainder of 1 maps to -1, which no parsed digit can equal, so such numbers
                // always fail; e.g. "30000000000" sums to 12.
                if (digitoVerificador == 10)
                {
                    digitoVerificador = -1;
                }
            }

            return digitoVerificador == digitoChequeo;
        }

        /// <summary>
        /// Checks a Uruguayan cédula of up to eight digits by left-padding with zeros, weighting
        /// the first seven by 2,9,8,7,6,3,4 and comparing the last digit with 10 minus the sum
        /// modulo 10, where 10 means 0.
        /// </summary>
        public static bool ValidateCI(string ci)
        {
            if (!ci.All(char.IsDigit))
                return false;
            
            var acumulador = 0;
            // Padding lets seven-digit cédulas be checked the same way, e.g. "1234567" becomes
            // "01234567"; nine or more digits are rejected.
            ci = ci.Trim().PadLeft(8, '0');
            if (ci.Length > 8)
                return false;
            
            // An empty or all-zero input pads to eight zeros and is rejected here.
            if (ci == "00000000")
                return false;
            
            var digitoChequeo = Convert.ToInt32(ci.Substring(7, 1));
            ci = ci.Substring(0, 7);
            // Worked example: for "1234567" the sum is 2 + 18 + 24 + 28 + 30 + 18 + 28 = 148, and
            // 10 - 8 = 2, so "12345672" is valid.
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(0, 1)) * 2);
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(1, 1)) * 9);
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(2, 1)) * 8);
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(3, 1)) * 7);
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(4, 1)) * 6);
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(5, 1)) * 3);
            acumulador = acumulador + (Convert.ToInt32(ci.Substring(6, 1)) * 4);

            // When the sum is a multiple of 10 the expression gives 10, which stands for check
            // digit 0; any other check digit then falls through to false.
            if ((10 - acumulador % 10) == 10)
            {
                if (digitoChequeo == 0)
                    return true;
            }
            else
                return (10 - acumulador % 10) == digitoChequeo;

            return false;
        }
    }
}
