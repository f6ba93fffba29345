/*
 * Checks the receptor (recipient) block of a parsed CFE document and reports the first rule it
 * breaks. Validate finds which document variant the CFE's Item holds, then derives its type and
 * the `exporta` flag from SecProf. It then applies that variant's receptor rules. The shared
 * helpers check the address, city and company name, the department and country, and the document
 * number against its type and country code; ValidateRut and ValidateCi do the check-digit
 * arithmetic. Each failure appends one formatted message to the caller's StringBuilder and returns
 * false at once, so at most one message is added per call.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cylarix.LibUcfe.Entities;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.LibUcfe.Dal;
using CaeRanges;

namespace Cylarix.LibUcfe.Validation
{
    /// <summary>
    /// Por Decreto 36/019 del 30/01/2019 se reglamenta el Artículo 72 de la Ley
    /// N° 19.670 referente a la emisión de determinados comprobantes
    /// (e-Remitos y e-Facturas exportación), se deberán brindar los datos del receptor.
    /// </summary>
    public static class VerificarReceptorValidator
    {
        /// <summary>
        /// Decreto 54/018 de 26/02/2018
        /// </summary>
        public static bool Validate(CFE cfe, CfeBase cfeEntity, Pos pos, StringBuilder messages)
        {
            // Each recognised branch below sets tipoCfe and exactly one of the typed references,
            // and leaves the others null. The later if/else chain relies on this to pick the
            // receptor rules.
            TipoCfe tipoCfe;
            CFEDefTypeETck eTck = null;
            CFEDefTypeEFact eFact = null;
            CFEDefTypeEResg eResg = null;
            CFEDefTypeERem eRem = null;
            CFEDefTypeEFact_Exp eFactExp = null;
            CFEDefTypeERem_Exp eRemExp = null;
            CFEDefTypeEBoleta eBoleta = null;

            // Obtengo el tipo de cfe
            var exporta = false;

            // `exporta` is true only when SecProf is present. For invoices and tickets, SecProf
            // may be Item0 or Item1; every other variant accepts only Item0. The flag matters only
            // when the receptor block is missing.
            if (((CFEDefType) cfe).Item is CFEDefTypeEFact)
            {
                eFact = (CFEDefTypeEFact) ((CFEDefType) cfe).Item;
                tipoCfe = eFact.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                // 2020-01-15
                exporta = eFact.Encabezado.IdDoc.SecProfSpecified &&
                          (eFact.Encabezado.IdDoc.SecProf == SecProfType.Item0 ||
                           eFact.Encabezado.IdDoc.SecProf == SecProfType.Item1);
            }
            else if (((CFEDefType) cfe).Item is CFEDefTypeERem)
            {
                eRem = (CFEDefTypeERem) ((CFEDefType) cfe).Item;
                tipoCfe = eRem.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                exporta = eRem.Encabezado.IdDoc.SecProfSpecified && eRem.Encabezado.IdDoc.SecProf == SecProfType.Item0;
            }
            else if (((CFEDefType) cfe).Item is CFEDefTypeEResg)
            {
                eResg = (CFEDefTypeEResg) ((CFEDefType) cfe).Item;
                tipoCfe = eResg.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                exporta = eResg.Encabezado.IdDoc.SecProfSpecified && eResg.Encabezado.IdDoc.SecProf == SecProfType.Item0;
            }
            else if (((CFEDefType) cfe).Item is CFEDefTypeETck)
            {
                eTck = (CFEDefTypeETck) ((CFEDefType) cfe).Item;
                tipoCfe = eTck.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                // 2020-01-15
                exporta = eTck.Encabezado.IdDoc.SecProfSpecified && (eTck.Encabezado.IdDoc.SecProf == SecProfType.Item0 ||
                                                                     eTck.Encabezado.IdDoc.SecProf ==
                                                                     SecProfType
                                                                         .Item1);
            }
            else if (((CFEDefType) cfe).Item is CFEDefTypeEFact_Exp)
            {
                eFactExp = (CFEDefTypeEFact_Exp) ((CFEDefType) cfe).Item;
                tipoCfe = eFactExp.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                exporta = eFactExp.Encabezado.IdDoc.SecProfSpecified &&
                          eFactExp.Encabezado.IdDoc.SecProf == SecProfType.Item0;
            }
            else if (((CFEDefType) cfe).Item is CFEDefTypeERem_Exp)
            {
                eRemExp = (CFEDefTypeERem_Exp) ((CFEDefType) cfe).Item;
                tipoCfe = eRemExp.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                exporta = eRemExp.Encabezado.IdDoc.SecProfSpecified &&
                          eRemExp.Encabezado.IdDoc.SecProf == SecProfType.Item0;
            }
            else if (((CFEDefType) cfe).Item is CFEDefTypeEBoleta)
            {
                eBoleta = (CFEDefTypeEBoleta) ((CFEDefType) cfe).Item;
                tipoCfe = eBoleta.Encabezado.IdDoc.TipoCFE.ToTipoCfe();
                exporta = eBoleta.Encabezado.IdDoc.SecProfSpecified &&
                          eBoleta.Encabezado.IdDoc.SecProf == SecProfType.Item0;
            }
            else
            {
                // An Item of any other type cannot be validated here, so the CFE is rejected
                // before any receptor checks run.
                messages.Append(Strings.EL_CFE_CONTIENE_TIPO_NO_ADMITIDO);
                return false;
            }

            // valido tipo y codigo de país receptor
            var tieneControlesReceptor = ClientParameters.GetInstance().TieneControlesReceptor;

            // Invoices follow the strictest path: they need a receptor with type and country, a
            // non-empty document that passes the RUT check digit, document type Item1 and country
            // Item241, in that order.
            if (eFact != null)
            {
                // Decreto 54/018 de 26/02/2018, valido para exportación si se indica el receptor 
                if (eFact.Encabezado == null || eFact.Encabezado.Receptor == null)
                {
                    // A missing Encabezado or Receptor is accepted only when `exporta` is set;
                    // otherwise the CFE must carry a receptor.
                    if (exporta) return true;
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                    return false;
                }

                if (!eFact.Encabezado.Receptor.TipoDocRecepSpecified ||
                    !eFact.Encabezado.Receptor.CodPaisRecepSpecified)
                {
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                    return false;
                }

                if (String.IsNullOrEmpty(eFact.Encabezado.Receptor.DocRecep))
                {
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_DOCUMENTO_RECEPTOR, tipoCfe));
                    return false;
                }

                // The RUT checksum runs before the document type is compared. A document that
                // fails the checksum therefore gets the RUT message even if TipoDocRecep is also
                // wrong.
                if (!ValidateRut(eFact.Encabezado.Receptor.DocRecep))
                {
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_TIPO_RUT_RECEPTOR, tipoCfe));
                    return false;
                }

                if (eFact.Encabezado.Receptor.TipoDocRecep != DocType.Item1)
                {
                    // The actual TipoDocRecep goes into the message as a second format argument,
                    // so the text can show what was sent.
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_RUT_TIPODOC_RECEPTOR, tipoCfe,
                        eFact.Encabezado.Receptor.TipoDocRecep));
                    return false;
                }

                if (eFact.Encabezado.Receptor.CodPaisRecep != CodPaisType.Item241)
                {
                    // The message receives both the required country code and the one received.
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_RECEPTOR_PAIS_NO_REQUERIDO,
                        tipoCfe,
                        CodPaisType.Item241, eFact.Encabezado.Receptor.CodPaisRecep));
                    return false;
                }

                if (tieneControlesReceptor)
                {
                    // This check runs only when the client settings ask for receptor controls;
                    // otherwise an invoice passes without address, city or company name.
                    if (!ValidarDirCiudadRznSocial(
                        tipoCfe,
                        eFact.Encabezado.Receptor.DirRecep,
                        eFact.Encabezado.Receptor.CiudadRecep,
                        eFact.Encabezado.Receptor.RznSocRecep,
                        messages))
                        return false;
                }
            }
            else if (eTck != null)
            {
                // Tickets have two independent phases. First, a receptor is demanded only when the
                // CFE must be sent to DGI and one of the send conditions below holds. Second,
                // whenever any receptor field is present, the whole set is checked.
                if (CfeRules.MustSendCfeToDgi(tipoCfe, cfeEntity, cfe, pos))
                {
                    // The flag stays false for ticket types outside the listed values, so those
                    // tickets skip the mandatory-receptor phase.
                    var debeValidarReceptor = false;
                    var tipoTck = eTck.Encabezado.IdDoc.TipoCFE;
                    // For the listed ticket types, a receptor is required when the point of sale
                    // sends every CFE to DGI, when the amount exceeds the send threshold, or when
                    // the CFE carries a withholding or perception.
                    if (tipoTck == IdDoc_TckTipoCFE.Item0 ||
                        tipoTck == IdDoc_TckTipoCFE.Item1 ||
                        tipoTck == IdDoc_TckTipoCFE.Item2 ||
                        tipoTck == IdDoc_TckTipoCFE.Item6 ||
                        tipoTck == IdDoc_TckTipoCFE.Item7 ||
                        tipoTck == IdDoc_TckTipoCFE.Item8 ||
                        tipoTck == IdDoc_TckTipoCFE.Item3 ||
                        tipoTck == IdDoc_TckTipoCFE.Item4 ||
                        tipoTck == IdDoc_TckTipoCFE.Item5 ||
                        tipoTck == IdDoc_TckTipoCFE.Item9 ||
                        tipoTck == IdDoc_TckTipoCFE.Item10 ||
                        tipoTck == IdDoc_TckTipoCFE.Item11)
                        debeValidarReceptor = pos.DebeEnviarTodosLosCfeADgi == true ||
                                              CfeRules.ExceedsSendThreshold(cfeEntity, pos) ||
                                              CfeRules.HasWithholdingOrPerception(cfe);

                    if (debeValidarReceptor)
                    {
                        if (eTck.Encabezado == null || eTck.Encabezado.Receptor == null)
                        {
                            if (exporta) return true;
                            messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                            return false;
                        }

                        // Type, country and a non-empty document number (Item) are all required
                        // together before the document is checked against its country.
                        if (!eTck.Encabezado.Receptor.TipoDocRecepSpecified ||
                            !eTck.Encabezado.Receptor.CodPaisRecepSpecified ||
                            String.IsNullOrEmpty(eTck.Encabezado.Receptor.Item))
                        {
                            messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                            return false;
                        }

                        if (!ValidarDocumentoYPais(tipoCfe,
                            eTck.Encabezado.Receptor.TipoDocRecep,
                            eTck.Encabezado.Receptor.Item,
                            eTck.Encabezado.Receptor.CodPaisRecep,
                            messages))
                            return false;
                    }
                }

                // The second phase runs even when the first did not require a receptor. For
                // example, a ticket that sends only a country code, with no type or document, is
                // rejected here as incomplete.
                if (eTck.Encabezado != null && eTck.Encabezado.Receptor != null
                                            && (eTck.Encabezado.Receptor.TipoDocRecepSpecified ||
                                                eTck.Encabezado.Receptor.CodPaisRecepSpecified ||
                                                !string.IsNullOrEmpty(eTck.Encabezado.Receptor.Item)))
                {
                    if (!eTck.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eTck.Encabezado.Receptor.CodPaisRecepSpecified
                        || String.IsNullOrEmpty(eTck.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                        return false;
                    }

                    if (!ValidarDocumentoYPais(tipoCfe,
                        eTck.Encabezado.Receptor.TipoDocRecep,
                        eTck.Encabezado.Receptor.Item,
                        eTck.Encabezado.Receptor.CodPaisRecep,
                        messages))
                        return false;
                }
            }
            else if (eResg != null)
            {
                // Decreto 54/018 de 26/02/2018, valido para exportación si se indica el receptor 
                if (eResg.Encabezado == null || eResg.Encabezado.Receptor == null)
                {
                    if (exporta) return true;
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                    return false;
                }

                if (!eResg.Encabezado.Receptor.TipoDocRecepSpecified ||
                    !eResg.Encabezado.Receptor.CodPaisRecepSpecified ||
                    String.IsNullOrEmpty(eResg.Encabezado.Receptor.Item))
                {
                    messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                    return false;
                }

                // The guard above has already ensured TipoDocRecepSpecified is true at this point,
                // so the document/country check always runs for receipts.
                if (eResg.Encabezado.Receptor.TipoDocRecepSpecified)
                    if (!ValidarDocumentoYPais(tipoCfe,
                        eResg.Encabezado.Receptor.TipoDocRecep,
                        eResg.Encabezado.Receptor.Item,
                        eResg.Encabezado.Receptor.CodPaisRecep,
                        messages))
                        return false;
            }
            else if (eRem != null)
            {
                // Decreto 54/018 de 26/02/2018, valido para exportación si se indica el receptor 
                if (eRem.Encabezado == null || eRem.Encabezado.Receptor == null)
                {
                    if (exporta) return true;
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                    return false;
                }

                if (!eRem.Encabezado.Receptor.TipoDocRecepSpecified ||
                    !eRem.Encabezado.Receptor.CodPaisRecepSpecified ||
                    String.IsNullOrEmpty(eRem.Encabezado.Receptor.Item))
                {
                    messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                    return false;
                }

                if (eRem.Encabezado.Receptor.TipoDocRecepSpecified)
                    if (!ValidarDocumentoYPais(tipoCfe, eRem.Encabezado.Receptor.TipoDocRecep,
                        eRem.Encabezado.Receptor.Item,
                        eRem.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;

                // This runs after the document check, so a bad document is reported ahead of a
                // missing address.
                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(
                        tipoCfe,
                        eRem.Encabezado.Receptor.DirRecep,
                        eRem.Encabezado.Receptor.CiudadRecep,
                        eRem.Encabezado.Receptor.RznSocRecep,
                        messages))
                        return false;
                }
            }
            else if (eFactExp != null)
            {
                // Decreto 54/018 de 26/02/2018, valido para exportación si se indica el receptor 
                if (eFactExp.Encabezado == null || eFactExp.Encabezado.Receptor == null)
                {
                    if (exporta) return true;
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                    return false;
                }

                // If any one of the three is present, all three must be present; if none is
                // present, the block passes this step.
                if (eFactExp.Encabezado.Receptor.TipoDocRecepSpecified ||
                    eFactExp.Encabezado.Receptor.CodPaisRecepSpecified ||
                    !String.IsNullOrEmpty(eFactExp.Encabezado.Receptor.Item))
                {
                    if (!eFactExp.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eFactExp.Encabezado.Receptor.CodPaisRecepSpecified ||
                        String.IsNullOrEmpty(eFactExp.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                        return false;
                    }
                }

                // The document/country check runs only when a document type was given. For
                // example, an export invoice with an empty identification group skips it and goes
                // straight to the address checks.
                if (eFactExp.Encabezado.Receptor.TipoDocRecepSpecified)
                    if (!ValidarDocumentoYPais(tipoCfe, eFactExp.Encabezado.Receptor.TipoDocRecep,
                        eFactExp.Encabezado.Receptor.Item,
                        eFactExp.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;

                // `||` short-circuits, so the department and country are checked only after
                // address, city and company name pass. Each helper appends its own message, so
                // only one message is added.
                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(
                            tipoCfe,
                            eFactExp.Encabezado.Receptor.DirRecep,
                            eFactExp.Encabezado.Receptor.CiudadRecep,
                            eFactExp.Encabezado.Receptor.RznSocRecep,
                            messages) ||
                        !Depto_Pais_RequeridosParaExportacion(
                            tipoCfe,
                            eFactExp.Encabezado.Receptor.DeptoRecep,
                            eFactExp.Encabezado.Receptor.PaisRecep,
                            messages))
                        return false;
                }
            }
            else if (eRemExp != null)
            {
                // Decreto 54/018 de 26/02/2018, valido para exportación si se indica el receptor 
                if (eRemExp.Encabezado == null || eRemExp.Encabezado.Receptor == null)
                {
                    if (exporta) return true;
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                    return false;
                }

                if (eRemExp.Encabezado.Receptor.TipoDocRecepSpecified ||
                    eRemExp.Encabezado.Receptor.CodPaisRecepSpecified ||
                    !String.IsNullOrEmpty(eRemExp.Encabezado.Receptor.Item))
                {
                    if (!eRemExp.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eRemExp.Encabezado.Receptor.CodPaisRecepSpecified ||
                        String.IsNullOrEmpty(eRemExp.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                        return false;
                    }
                }

                if (eRemExp.Encabezado.Receptor.TipoDocRecepSpecified)
                    if (!ValidarDocumentoYPais(tipoCfe, eRemExp.Encabezado.Receptor.TipoDocRecep,
                        eRemExp.Encabezado.Receptor.Item,
                        eRemExp.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;

                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(
                            tipoCfe,
                            eRemExp.Encabezado.Receptor.DirRecep,
                            eRemExp.Encabezado.Receptor.CiudadRecep,
                            eRemExp.Encabezado.Receptor.RznSocRecep,
                            messages) ||
                        !Depto_Pais_RequeridosParaExportacion(
                            tipoCfe,
                            eRemExp.Encabezado.Receptor.DeptoRecep,
                            eRemExp.Encabezado.Receptor.PaisRecep,
                            messages))
                        return false;
                }
            }
            else if (eBoleta != null)
            {
                // Boletas without a receptor pass when `exporta` is set. They also pass when the
                // amount is under the send threshold, there is no withholding or perception, and
                // IndCompraMEReventa is present with value Item0 or Item1. All other boletas
                // without a receptor are rejected.
                if (eBoleta.Encabezado == null || eBoleta.Encabezado.Receptor == null)
                {
                    if (exporta) return true;
                    if (!CfeRules.ExceedsSendThreshold(cfeEntity, pos) && !CfeRules.HasWithholdingOrPerception(cfe) &&
                        eBoleta.Encabezado.IdDoc.IndCompraMEReventaSpecified &&
                        (eBoleta.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Item0 ||
                         eBoleta.Encabezado.IdDoc.IndCompraMEReventa == IndCompraMEReventaType.Item1))
                        return true;
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RECEPTOR, tipoCfe));
                    return false;
                }

                // Unlike the other variants, a boleta receptor must carry a document number even
                // before its type and country are considered.
                if (string.IsNullOrEmpty(eBoleta.Encabezado.Receptor.Item))
                {
                    messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_DOCUMENTO_RECEPTOR, tipoCfe));
                    return false;
                }

                // Item is known to be non-empty here, so this condition always holds and the inner
                // check always requires type and country for boletas.
                if (eBoleta.Encabezado.Receptor.TipoDocRecepSpecified ||
                    eBoleta.Encabezado.Receptor.CodPaisRecepSpecified ||
                    !String.IsNullOrEmpty(eBoleta.Encabezado.Receptor.Item))
                {
                    if (!eBoleta.Encabezado.Receptor.TipoDocRecepSpecified ||
                        !eBoleta.Encabezado.Receptor.CodPaisRecepSpecified ||
                        String.IsNullOrEmpty(eBoleta.Encabezado.Receptor.Item))
                    {
                        messages.Append(string.Format(Strings.EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, tipoCfe));
                        return false;
                    }
                }

                // TipoDocRecepSpecified is guaranteed true after the previous step, so every
                // boleta with a receptor gets its document validated against the country.
                if (eBoleta.Encabezado.Receptor.TipoDocRecepSpecified)
                    if (!ValidarDocumentoYPais(tipoCfe, eBoleta.Encabezado.Receptor.TipoDocRecep,
                        eBoleta.Encabezado.Receptor.Item,
                        eBoleta.Encabezado.Receptor.CodPaisRecep, messages))
                        return false;

                if (tieneControlesReceptor)
                {
                    if (!ValidarDirCiudadRznSocial(
                        tipoCfe,
                        eBoleta.Encabezado.Receptor.DirRecep,
                        eBoleta.Encabezado.Receptor.CiudadRecep,
                        eBoleta.Encabezado.Receptor.RznSocRecep,
                        messages))
                        return false;
                }
            }

            // This is reached when the chosen branch found no problem. No message has been
            // appended in that case.
            return true;
        }

        /// <summary>
        /// The fields are checked in order: address, then city, then company name. The first empty
        /// or null field produces its message and stops the check, so a receptor missing all three
        /// reports only the address.
        /// </summary>
        public static bool ValidarDirCiudadRznSocial(
            TipoCfe tipoCfe,
            string dirRecep,
            string ciudadRecep,
            string rznSocial,
            StringBuilder messages)
        {
            if (String.IsNullOrEmpty(dirRecep))
            {
                messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_DIRECCION_RECEPTOR, tipoCfe));
                return false;
            }

            if (String.IsNullOrEmpty(ciudadRecep))
            {
                messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_CIUDAD_RECEPTOR, tipoCfe));
                return false;
            }

            if (String.IsNullOrEmpty(rznSocial))
            {
                messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_RZNSOCIAL_RECEPTOR, tipoCfe));
                return false;
            }

            return true;
        }

        // Portado de BelreVexCFE
        public static bool ValidateRut(string rut)
        {
            // The digit test runs on the raw string, so surrounding spaces fail here. An empty
            // string passes this test and is then rejected by the length check.
            if (!rut.All(char.IsDigit))
                return false;
            
            // Fewer than twelve characters cannot hold eleven weighted digits plus a check digit.
            // Longer strings are accepted here, but only their first twelve characters are used
            // below.
            if (rut.Length < 12)
                return false;

            // An all-zero number would produce a matching check digit of 0, so it is rejected
            // explicitly.
            if (rut == "000000000000")
                return false;

            var counter = 0;
            rut = rut.Trim();
            // The twelfth character is the check digit, and the first eleven are the weighted
            // body.
            var d1 = Convert.ToInt32(rut.Substring(11, 1));
            rut = rut.Substring(0, 11);

            // The body digits are weighted 4,3,2,9,8,7,6,5,4,3,2 from left to right and summed.
            counter += Convert.ToInt32(rut.Substring(0, 1)) * 4;
            counter += Convert.ToInt32(rut.Substring(1, 1)) * 3;
            counter += Convert.ToInt32(rut.Substring(2, 1)) * 2;
            counter += Convert.ToInt32(rut.Substring(3, 1)) * 9;
            counter += Convert.ToInt32(rut.Substring(4, 1)) * 8;
            counter += Convert.ToInt32(rut.Substring(5, 1)) * 7;
            counter += Convert.ToInt32(rut.Substring(6, 1)) * 6;
            counter += Convert.ToInt32(rut.Substring(7, 1)) * 5;
            counter += Convert.ToInt32(rut.Substring(8, 1)) * 4;
            counter += Convert.ToInt32(rut.Substring(9, 1)) * 3;
            counter += Convert.ToInt32(rut.Substring(10, 1)) * 2;

            // Integer division makes this the remainder of counter divided by 11. The Convert call
            // does not change the value.
            var resto = counter - (Convert.ToInt32(counter / 11) * 11);
            var dv = 11 - resto;

            // For example, the body 21000000001 gives 2·4 + 1·3 + 1·2 = 13; 13 mod 11 = 2, so dv =
            // 9 and 210000000019 passes. A remainder of 0 gives 11, which is mapped to 0. A
            // remainder of 1 gives 10, which is mapped to -1 and can never equal a digit, so such
            // bodies always fail.
            switch (dv)
            {
                case 11:
                    dv = 0;
                    break;
                case 10:
                    dv = -1;
                    break;
            }

            // d1 is a single digit from 0 to 9, so the number is valid only when the computed
            // check digit falls in that range and matches it.
            return dv == d1;
        }

        // Portado de BelreVexCFE
        public static bool ValidateCi(string ci)
        {
            // An empty string passes the digit test, is padded to eight zeros, and is then
            // rejected by the all-zero check.
            if (!ci.All(char.IsDigit))
                return false;

            var counter = 0;
            // Shorter numbers are left-padded to eight digits, so 1234 is treated as 00001234.
            // Anything longer than eight digits is rejected just below.
            ci = ci.Trim().PadLeft(8, '0');

            if (ci.Length > 8)
                return false;

            if (ci == "00000000")
                return false;

            // The last of the eight digits is the check digit; the first seven are weighted.
            var d1 = Convert.ToInt32(ci.Substring(7, 1));
            ci = ci.Substring(0, 7);

            // The body digits are weighted 2,9,8,7,6,3,4 from left to right and summed.
            counter += Convert.ToInt32(ci.Substring(0, 1)) * 2;
            counter += Convert.ToInt32(ci.Substring(1, 1)) * 9;
            counter += Convert.ToInt32(ci.Substring(2, 1)) * 8;
            counter += Convert.ToInt32(ci.Substring(3, 1)) * 7;
            counter += Convert.ToInt32(ci.Substring(4, 1)) * 6;
            counter += Convert.ToInt32(ci.Substring(5, 1)) * 3;
            counter += Convert.ToInt32(ci.Substring(6, 1)) * 4;

            // The check digit is 10 minus the sum mod 10, with 10 written as 0. For example,
            // 1234567 sums to 2+18+24+28+30+18+28 = 148; 148 mod 10 = 8, so the check digit is 2
            // and 12345672 passes. Padded 00001234 sums to 24, which needs 6 rather than 4, so it
            // fails.
            if (10 - counter % 10 == 10)
            {
                if (d1 == 0)
                    return true;
            }
            else if ((10 - counter % 10) == d1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Department and country are checked in that order; the first missing one appends its
        /// message and returns false. Validate calls this only for export invoices and export
        /// remitos, and only after the address checks pass.
        /// </summary>
        private static bool Depto_Pais_RequeridosParaExportacion(TipoCfe tipoCfe, string deptoRecep, string paisRecep,
            StringBuilder messages)
        {
            if (String.IsNullOrEmpty(deptoRecep))
            {
                messages.Append(string.Format(Strings.UCFE_EL_CFE_PREC_DEPTO_RECEPTOR, tipoCfe));
                return false;
            }

            if (String.IsNullOrEmpty(paisRecep))
            {
                messages.Append(string.Format(Strings.UCFE_EL_CFE_PREC_PAIS_RECEPTOR, tipoCfe));
                return false;
            }

            return true;
        }

        // Validar por hecho PEN141017 que fue actualizado en FacturacionElectronicaTFE
        public static bool ValidarDocumentoYPais(TipoCfe tipoCfe,
            DocType tipoDocRecep,
            string docReceptor,
            CodPaisType codPaisRecep,
            StringBuilder messages,
            bool propietarioMercaderiaTerceros = false)
        {
            // Only document types Item0, Item1 and Item2 are tied to country Item241, and only
            // Item5 is tied to a fixed country list. Any other type returns true without checks.
            // The optional flag only switches the article passed into the message text; Validate
            // always leaves it false.
            switch (tipoDocRecep)
            {
                case DocType.Item0:
                case DocType.Item1:
                case DocType.Item2:
                    // With country Item241, each of the three types gets its own check. Item1 must
                    // pass the RUT check digit and Item2 the CI check digit. Item0 must start with
                    // 2 and the remainder must pass the CI check, so 212345672 passes because
                    // 12345672 does.
                    if (codPaisRecep == CodPaisType.Item241)
                    {
                        if (tipoDocRecep == DocType.Item1 && !ValidateRut(docReceptor))
                        {
                            messages.Append(String.Format(Strings.UCFE_EL_CFE_PRECISA_TIPO_RUT_RECEPTOR, tipoCfe,
                                propietarioMercaderiaTerceros ? Strings.PREPOSICION_LA : Strings.PREPOSICION_EL));
                            return false;
                        }

                        if (tipoDocRecep == DocType.Item2 && !ValidateCi(docReceptor))
                        {
                            messages.Append(String.Format(Strings.UCFE_EL_CFE_PRECISA_TIPO_CI_RECEPTOR, tipoCfe,
                                propietarioMercaderiaTerceros ? Strings.PREPOSICION_LA : Strings.PREPOSICION_EL));
                            return false;
                        }

                        if (tipoDocRecep == DocType.Item0 &&
                            (!docReceptor.StartsWith("2") || !ValidateCi(docReceptor.Substring(1))))
                        {
                            messages.Append(String.Format(Strings.UCFE_EL_CFE_PRECISA_TIPO_OTROS_RECEPTOR, tipoCfe,
                                propietarioMercaderiaTerceros ? Strings.PREPOSICION_LA : Strings.PREPOSICION_EL));
                            return false;
                        }
                    }
                    else
                    {
                        // Any other country with these document types is rejected. The message
                        // receives the required and the received country, plus a phrase chosen
                        // from the document type.
                        messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_TIPOPAIS_RECEPTOR, tipoCfe, CodPaisType.Item241, codPaisRecep,
                            tipoDocRecep == DocType.Item1 ? Strings.PREPOSICION_DEL_RUT :
                            tipoDocRecep == DocType.Item2 ? Strings.PREPOSICION_DCI : Strings.PREPOSICION_DE_OTROS));
                        return false;
                    }
                    break;
                case DocType.Item5:
                    // Type Item5 is accepted only with one of four country codes; the document
                    // number itself is not checked for this type.
                    if (codPaisRecep != CodPaisType.Item10 &&
                        codPaisRecep != CodPaisType.Item31 &&
                        codPaisRecep != CodPaisType.Item47 &&
                        codPaisRecep != CodPaisType.Item190)
                    {
                        // All four allowed codes and the received one go into the message, in that
                        // order.
                        messages.Append(string.Format(Strings.UCFE_EL_CFE_PRECISA_PAIS2_RECEPTOR, tipoCfe,
                            CodPaisType.Item10,
                            CodPaisType.Item31,
                            CodPaisType.Item47,
                            CodPaisType.Item190,
                            codPaisRecep));
                        return false;
                    }
                    // Reaching the end means the type and country pair passed, or the type has no
                    // rule here, so true is returned without appending anything.
                    break;
            }

            return true;
        }
    }
}
