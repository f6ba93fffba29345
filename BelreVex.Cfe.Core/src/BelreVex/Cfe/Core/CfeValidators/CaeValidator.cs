/*
 * Checks that the CAE authorization carried inside a signed CFE matches the one stored for the
 * issuing company, branch and register, and that the CFE falls inside it. Validate first reads the
 * type, series, number, signing timestamp and CAE data from whichever document variant cfe.Item
 * holds. It then looks up the numbering range (RangoCae) for the number and the Cae that range
 * points to. The stored Cae must agree field by field with the XML copy, and the signing day must
 * lie within the Cae's dates. Each failure appends a reason to messages and returns false; the
 * last check, on the preceding number, only adds to messages.
 */
using System;
using System.Text;

using BelreVex.Cfe.Common;

using BelreVex.Cfe.Common.Xml;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.CfeValidators
{
    /// <summary>
    /// Holds no state, so each Validate call works only from its arguments and the lookups it
    /// makes.
    /// </summary>
    public class CaeValidator : ICfeValidator
    {
        public CaeValidator()
        {
            // Por ahora no se necesitan parámetros!
        }

        /// <summary>
        /// Returns true when the CFE needs no CAE check or passes every check, and returns false at
        /// the first failure after appending the reason to messages. sucursal and caja may be null.
        /// </summary>
        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, CFE cfe, string xml, StringBuilder messages)
        {
            CfeTypes tipo;
            string serie;
            string cfeNum;
            DateTime tmstFirma;
            CAEDataType caeData;

            // The document variants are tried one after another with as-casts, and the first match
            // fills all five locals from the same-named members Encabezado.IdDoc, TmstFirma and
            // CAEData.
            var eFactura = cfe.Item as CFEDefTypeEFact;
            if (eFactura != null) {
                tipo = XmlUtils.ConvertXmlCfeTypes(eFactura.Encabezado.IdDoc.TipoCFE);
                serie= eFactura.Encabezado.IdDoc.Serie;
                cfeNum= eFactura.Encabezado.IdDoc.Nro;
                tmstFirma = eFactura.TmstFirma;
                caeData= eFactura.CAEData; 
            }
            else
            {
                var eRemito = cfe.Item as CFEDefTypeERem;
                if (eRemito != null) {
                    tipo = XmlUtils.ConvertXmlCfeTypes(eRemito.Encabezado.IdDoc.TipoCFE);
                    serie = eRemito.Encabezado.IdDoc.Serie;
                    cfeNum = eRemito.Encabezado.IdDoc.Nro;
                    tmstFirma = eRemito.TmstFirma;
                    caeData = eRemito.CAEData;                    
                }
                else
                {
                    var eResguardo = cfe.Item as CFEDefTypeEResg;
                    if (eResguardo != null) {
                        tipo = XmlUtils.ConvertXmlCfeTypes(eResguardo.Encabezado.IdDoc.TipoCFE);
                        serie = eResguardo.Encabezado.IdDoc.Serie;
                        cfeNum = eResguardo.Encabezado.IdDoc.Nro;
                        tmstFirma = eResguardo.TmstFirma;
                        caeData = eResguardo.CAEData;
                    }
                    else
                    {
                        var eTicket = cfe.Item as CFEDefTypeETck;
                        if (eTicket != null) {
                            tipo = XmlUtils.ConvertXmlCfeTypes(eTicket.Encabezado.IdDoc.TipoCFE);
                            serie = eTicket.Encabezado.IdDoc.Serie;
                            cfeNum = eTicket.Encabezado.IdDoc.Nro;
                            tmstFirma = eTicket.TmstFirma;
                            caeData = eTicket.CAEData;
                        }
                        else
                        {
                            var eFacturaExportacion = cfe.Item as CFEDefTypeEFact_Exp;
                            if (eFacturaExportacion != null) {
                                tipo = XmlUtils.ConvertXmlCfeTypes(eFacturaExportacion.Encabezado.IdDoc.TipoCFE);
                                serie = eFacturaExportacion.Encabezado.IdDoc.Serie;
                                cfeNum = eFacturaExportacion.Encabezado.IdDoc.Nro;
                                tmstFirma = eFacturaExportacion.TmstFirma;
                                caeData = eFacturaExportacion.CAEData;
                            }
                            else
                            {
                                var eRemitoExportacion = cfe.Item as CFEDefTypeERem_Exp;
                                if (eRemitoExportacion != null) {
                                    tipo = XmlUtils.ConvertXmlCfeTypes(eRemitoExportacion.Encabezado.IdDoc.TipoCFE);
                                    serie = eRemitoExportacion.Encabezado.IdDoc.Serie;
                                    cfeNum = eRemitoExportacion.Encabezado.IdDoc.Nro;
                                    tmstFirma = eRemitoExportacion.TmstFirma;
                                    caeData = eRemitoExportacion.CAEData;
                                }
                                else
                                {
                                    var eBoleta = cfe.Item as CFEDefTypeEBoleta;
                                    if (eBoleta != null) {
                                        tipo = XmlUtils.ConvertXmlCfeTypes(eBoleta.Encabezado.IdDoc.TipoCFE);
                                        serie = eBoleta.Encabezado.IdDoc.Serie;
                                        cfeNum = eBoleta.Encabezado.IdDoc.Nro;
                                        tmstFirma = eBoleta.TmstFirma;
                                        caeData = eBoleta.CAEData;
                                    }
                                    else
                                    {
                                        // For any other item type the locals stay unassigned, so
                                        // the method has to stop here.
                                        messages.Append("Tipo de CFE desconocido");
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Types for which XmlUtils.IsCfc returns true skip every CAE check.
            var soyCfc = XmlUtils.IsCfc(tipo);
            if (soyCfc)
                // No hay nada para revisar con CAE.
                return true;

            if (!soyCfc)
            {
                if (serie == null || cfeNum == null)
                    // Si no tiene serie ni número, entonces no se verifica (porque lleva la serie A Contado y el número 1)!
                    return true;
            }

            int numeroInt;
            // A number such as "00123" parses to 123, while text that is not numeric or is outside
            // the Int32 range is rejected.
            if (!Int32.TryParse(cfeNum, out numeroInt))
            {
                messages.Append("Formato de número de CFE inválido");
                return false;
            }

            // A CFE without CAEData passes with no range or date check.
            if (caeData != null)
            {
                RangoCae rangoCae = null;
                // Existe el CAE, verificarlo!
                var sucursalId = sucursal != null ? (int?)sucursal.Id : null;
                // Together with the line above, a missing branch or register becomes a null id,
                // which the RangoCae lookups receive as it is.
                var cajaId = caja != null ? (int?)caja.Id : null;

                int rangoDesde;
                // DNro and HNro are the first and last numbers of the range as written in the XML,
                // and both are compared with the stored Cae further down.
                if (!int.TryParse(caeData.DNro, out rangoDesde))
                {
                    messages.Append(string.Format("El CAE tiene un rango desde inválido: {0}", caeData.DNro));
                    return false;
                }

                int rangoHasta;
                if (!int.TryParse(caeData.HNro, out rangoHasta))
                {
                    messages.Append(string.Format("El CAE tiene un rango hasta inválido: {0}", caeData.HNro));
                    return false;
                }

                long numeroAutorizacion;
                // CAE_ID is parsed as a long so that it can be compared with
                // cae.NumeroAutorizacion.
                if (!long.TryParse(caeData.CAE_ID, out numeroAutorizacion))
                {
                    messages.Append(string.Format("El CAE tiene un número de CAE inválido: {0}", caeData.CAE_ID));
                    return false;
                }

                var cae_especial = caeData.CAEEspecialSpecified;
                int? tipo_cae_especial = null;
                // The special kind is taken from the XML enum attribute text and parsed with
                // int.Parse, so attribute text that is not numeric throws here instead of
                // appending a message.
                if (cae_especial)
                    tipo_cae_especial = int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(caeData.CAEEspecial));
                var causal_cae_esp = caeData.CausalCAEEsp;

                Cae cae;
                if (soyCfc)
                {
                    // Buscar por serie y número máximo de los locales
                    cae = Cae.Get(empresa.Id, tipo, serie, numeroInt);
                    if (cae == null)
                    {
                        messages.Append(string.Format("Resolución inexistente para la secuencia número {0}, serie {1}. Por favor verifique!", serie, numeroInt));
                        return false;
                    }
                }
                else
                {
                    // Buscar por donde cae el CFE => buscar por serie / número!
                    rangoCae = RangoCae.GetParaNumeroYSerie(tipo, empresa.Id, sucursalId, cajaId, serie, numeroInt);
                    // With no matching range for this type, company, branch, register, series and
                    // number, the CFE cannot be tied to any stored authorization.
                    if (rangoCae == null)
                    {
                        messages.Append(string.Format(@"No se encuentra una autorización (CAE) válida para este CFE. Por favor verifique si los rangos de numeración se cargaron correctamente!"));
                        return false;
                    }
                    // The range holds only IdCae, so the authorization is loaded separately, and
                    // an id with no matching row is reported as a data problem.
                    cae = Cae.Get(rangoCae.IdCae);
                    if (cae == null)
                    {
                        messages.Append(string.Format(@"La resolución con id {0} no existe, el rango de numeración con id {1} apunta a una resolución inexistente. Por favor contáctese con soporte!", rangoCae.IdCae, rangoCae.Id));
                        return false;
                    }
                }

                // A stored special CAE with no kind is treated as kind 1 before the comparison, so
                // an XML that declares kind 1 matches it; this only assigns to the loaded object,
                // and nothing here saves it.
                if (cae.CaeEspecial && cae.TipoCaeEspecial == null)
                    cae.TipoCaeEspecial = 1;

                // Validar que el CAE en el XML es igual al CAE persistido.
                if (cae.NumeroAutorizacion != numeroAutorizacion ||
                    cae.NumeroDesde != rangoDesde ||
                    cae.NumeroHasta != rangoHasta ||
                    cae.FechaVencimiento != caeData.FecVenc ||
                    cae.CaeEspecial != cae_especial ||
                    cae.TipoCaeEspecial != tipo_cae_especial ||
                    (cae.CausalCaeEsp != null ? cae.CausalCaeEsp.Trim() : null) != (causal_cae_esp != null ? causal_cae_esp.Trim() : null))
                {
                    // All seven fields must match. The cause text is compared after trimming, so "
                    // X " equals "X", and a null cause equals only a null cause. Both sides are
                    // written out in full so that the differing field can be found.
                    messages.AppendLine(@"El CAE presente en el CFE no coincide con el almacenado.");
                    if (rangoCae != null)
                        messages.AppendLine(string.Format(@"También se puede buscar en la tabla de resoluciones por Id {0}.", rangoCae.Id));
                    messages.AppendLine(string.Format(@"CAE en XML = {0}, Rango En XML = {1} a {2}, Vencimiento en XML = {3}, Especial? = {4}, Tipo Especial = {5}, Causal Especial = {6}. Por favor verifique!",
                        numeroAutorizacion, rangoDesde, rangoHasta, caeData.FecVenc, cae_especial ? "SI" : "NO", tipo_cae_especial != null ? tipo_cae_especial.Value.ToString() : "<no especificado>", causal_cae_esp ?? "<no especificado>"));
                    messages.Append(string.Format(@"CAE en Base de Datos = {0}, Rango En Base de Datos = {1} a {2}, Vencimiento en Base de Datos = {3}, Especial? = {4}, Tipo Especial = {5}, Causal Especial = {6}, Resolución Id # {7}. Por favor verifique!",
                        cae.NumeroAutorizacion, cae.NumeroDesde, cae.NumeroHasta, cae.FechaVencimiento, cae.CaeEspecial ? "SI" : "NO", cae.TipoCaeEspecial != null ? cae.TipoCaeEspecial.Value.ToString() : "<no especificado>", cae.CausalCaeEsp ?? "<no especificado>", cae.Id));
                    return false;
                }

                // A signing timestamp left at DateTime.MinValue is replaced with the current time.
                // The time of day is then dropped, so a CFE signed late on the expiry day still
                // passes.
                if (tmstFirma == DateTime.MinValue) tmstFirma = DateTime.Now;
                tmstFirma = new DateTime(tmstFirma.Year, tmstFirma.Month, tmstFirma.Day);
                // Both bounds are inclusive at day level: a signing day equal to FechaEmision or
                // to FechaVencimiento is accepted.
                if (cae.FechaVencimiento < tmstFirma || cae.FechaEmision > tmstFirma)
                {
                    messages.AppendLine(@"El CFE está fuera de rango de fechas del CAE. No está permitido utilizar un CAE vencido o tratar de adelantar el mismo.");
                    return false;
                }

                if (rangoCae == null)
                    return true;

                // Verificar que los límites están bien!
                if (!(serie == "A" && numeroInt == 1)) // Si estamos queriendo emitir el 1, no pasa nada (porque es CONTADO, siempre se permite el 1).
                {
                    // The check below looks at the number just before this one. Inside a range it
                    // is numeroInt - 1 in the same series, so 150 checks 149. At the first number
                    // of a range it is the last number of the previous range, which may be in
                    // another series.
                    int numero;
                    string serie2;
                    var criteria_venc = false;
                    if (numeroInt == rangoCae.NumeroDesde)
                    {
                        // Desde
                        rangoCae = RangoCae.GetPrev(tipo, empresa.Id, sucursalId, cajaId, rangoCae.Id);
                        if (rangoCae == null)
                            return true; // Puede ser el primer rango creado!
                        // From here on, rangoCae and cae refer to the previous range and its
                        // authorization, and criteria_venc records whether that authorization had
                        // already expired by the signing day.
                        cae = Cae.Get(rangoCae.IdCae);

                        if (cae.FechaVencimiento < tmstFirma)
                            criteria_venc = true;

                        numero = rangoCae.NumeroHasta;
                        serie2 = rangoCae.Serie;
                    }
                    else
                    {
                        numero = numeroInt - 1;
                        serie2 = serie;
                    }
                    // Ranges marked Anulado skip the check. For the first number of a range, this
                    // is the previous range's flag.
                    if (!rangoCae.Anulado)
                    {
                        // A predecessor that was never issued only appends a message, with an
                        // extra line when the previous authorization has expired, and the method
                        // still returns true.
                        if (!CfeEmitido.ExistsInDb(empresa.Id, tipo, serie2, numero))
                        {
                            messages.Append(string.Format("El CFE para la serie {0} número {1} del R.N. id {2} no está emitido!",
                                serie2, numero, rangoCae.Id));
                            if (criteria_venc)
                                messages.AppendLine(@"ADICIONALMENTE, no se puede emitir el CAE anterior que está vencido.");
                            else
                                messages.AppendLine();
                        }
                    }
                }
            }
            return true;
        }
    }
}
