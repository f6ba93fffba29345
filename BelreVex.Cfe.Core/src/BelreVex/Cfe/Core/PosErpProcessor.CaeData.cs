/*
 * Copies a stored CAE record into the CAEData element of a deserialized CFE document, and reads
 * that element back when building ISO 8583 responses. GetCaeForCfe looks up a CAE in the data
 * layer only when the XML has none. It writes the CAE into the document through ApplyCaeData and
 * then checks that today's date lies inside the CAE's validity window. FillIso8583Fields
 * deserializes an issued CFE's stored XML and copies its series, number, CAE block, signing date,
 * certificate, XML and URL into numbered fields, then sets response code 00. It then lets
 * AddSobreStatusField add 99 when the document is queued or its envelope is in any state other
 * than the two accepted ones. ApplyCaeData and FillIso8583Fields recognize the same seven document
 * item types and raise IT99 for any other.
 */
using System;
using System.Globalization;
using System.Web;
using System.Xml.Serialization;
using Trx.Exceptions;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : global::BelreVex.IProcessor
    {
        /// <summary>
        /// Tests cfe.Item against seven document types in turn and replaces the first match's
        /// CAEData with a new block, so any CAE data already on the item is overwritten. Numbers
        /// are formatted with the invariant culture so the XML text does not depend on the
        /// machine's locale. An Item of any other type, including a null Item, falls through every
        /// cast and raises IT99 with an empty message.
        /// </summary>
        private void ApplyCaeData(CFE cfe, Cae cae)
        {
            var factura = cfe.Item as CFEDefTypeEFact;
            if (factura != null)
            {
                var caeData = factura;
                caeData.CAEData = new CAEDataType
                                    {
                                        CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                        DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                        HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                        FecVenc = cae.FechaVencimiento
                                    };
                // The three special-CAE members are set only when the flag is on.
                // CAEEspecialSpecified is what makes XmlSerializer emit the CAEEspecial value, so
                // a normal CAE leaves it false and the element out of the XML.
                if (cae.CaeEspecial)
                {
                    factura.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                    factura.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                    factura.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                }
            }
            else
            {
                var remito = cfe.Item as CFEDefTypeERem;
                if (remito != null)
                {
                    var caeData = remito;
                    caeData.CAEData = new CAEDataType
                                        {
                                            CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                            DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                            HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                            FecVenc = cae.FechaVencimiento
                                        };
                    if (cae.CaeEspecial)
                    {
                        remito.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                        remito.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                        remito.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                    }
                }
                else
                {
                    var resguardo = cfe.Item as CFEDefTypeEResg;
                    if (resguardo != null)
                    {
                        var caeData = resguardo;
                        caeData.CAEData = new CAEDataType
                                            {
                                                CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                                DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                                HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                                FecVenc = cae.FechaVencimiento
                                            };
                        if (cae.CaeEspecial)
                        {
                            resguardo.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                            resguardo.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                            resguardo.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                        }
                    }
                    else
                    {
                        var ticket = cfe.Item as CFEDefTypeETck;
                        if (ticket != null)
                        {
                            var caeData = ticket;
                            caeData.CAEData = new CAEDataType
                                                {
                                                    CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                                    DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                                    HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                                    FecVenc = cae.FechaVencimiento
                                                };
                            if (cae.CaeEspecial)
                            {
                                ticket.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                                ticket.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                                ticket.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                            }
                        }
                        else
                        {
                            var facturaExp = cfe.Item as CFEDefTypeEFact_Exp;
                            if (facturaExp != null)
                            {
                                var caeData = facturaExp;
                                caeData.CAEData = new CAEDataType
                                                    {
                                                        CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                                        DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                                        HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                                        FecVenc = cae.FechaVencimiento
                                                    };
                                if (cae.CaeEspecial)
                                {
                                    facturaExp.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                                    facturaExp.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                                    facturaExp.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                                }
                            }
                            else
                            {
                                var remitoExp = cfe.Item as CFEDefTypeERem_Exp;
                                if (remitoExp != null)
                                {
                                    var caeData = remitoExp;
                                    caeData.CAEData = new CAEDataType
                                                        {
                                                            CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                                            DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                                            HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                                            FecVenc = cae.FechaVencimiento
                                                        };
                                    if (cae.CaeEspecial)
                                    {
                                        remitoExp.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                                        remitoExp.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                                        remitoExp.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                                    }
                                }
                                else
                                {
                                    var boleta = cfe.Item as CFEDefTypeEBoleta;
                                    if (boleta != null)
                                    {
                                        var caeData = boleta;
                                        caeData.CAEData = new CAEDataType
                                                            {
                                                                CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                                                                DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                                                                HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                                                                FecVenc = cae.FechaVencimiento
                                                            };
                                        if (cae.CaeEspecial)
                                        {
                                            boleta.CAEData.CAEEspecialSpecified = cae.CaeEspecial;
                                            boleta.CAEData.CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial);
                                            boleta.CAEData.CausalCAEEsp = cae.CausalCaeEsp;
                                        }
                                    }
                                    else throw new CfeMessageException("IT99", "");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The CAE fields are read from the XML stored on cfeEmitido, not from a Cae record, so
        /// that XML must already hold a CAEData block for one of the seven item types. A missing
        /// FechaFirma throws BugException only after fields 4, 5 and 43 to 46 have been added to
        /// the message.
        /// </summary>
        private void FillIso8583Fields(Iso8583Message responseMessage, CfeEmitido cfeEmitido)
        {
            responseMessage.Fields.Add(4, cfeEmitido.Serie);
            responseMessage.Fields.Add(5, cfeEmitido.Numero.ToString(CultureInfo.InvariantCulture));
            var serializer = new XmlSerializer(typeof(global::BelreVex.Cfe.Common.Xml.Types.CFE));
            // GetCfeObject receives this serializer to turn the stored XML text back into a CFE
            // object whose Item is inspected below.
            var cfeObj = GetCfeObject(cfeEmitido.Xml, serializer);

            // Mirrors the seven-type chain of ApplyCaeData. An item type handled by one chain but
            // not the other would get CAE data written and then be rejected here with IT99, or the
            // reverse.
            CAEDataType caeDataType;
            var factura = cfeObj.Item as CFEDefTypeEFact;
            if (factura != null) caeDataType = factura.CAEData;
            else
    {
                var remito = cfeObj.Item as CFEDefTypeERem;
                if (remito != null) caeDataType = remito.CAEData;
                else
    {
                    var resguardo = cfeObj.Item as CFEDefTypeEResg;
                    if (resguardo != null) caeDataType = resguardo.CAEData;
                    else
    {
                        var ticket = cfeObj.Item as CFEDefTypeETck;
                        if (ticket != null) caeDataType = ticket.CAEData;
                        else
    {
                            var facturaExp = cfeObj.Item as CFEDefTypeEFact_Exp;
                            if (facturaExp != null) caeDataType = facturaExp.CAEData;
                            else
    {
                                var remitoExp = cfeObj.Item as CFEDefTypeERem_Exp;
                                if (remitoExp != null) caeDataType = remitoExp.CAEData;
                                else
    {
                                    var boleta = cfeObj.Item as CFEDefTypeEBoleta;
                                    if (boleta != null) caeDataType = boleta.CAEData;
                                    else throw new CfeMessageException("IT99", "");
                                }
                            }
                        }
                    }
                }
            }

            responseMessage.Fields.Add(43, caeDataType.CAE_ID);
            responseMessage.Fields.Add(44, caeDataType.DNro);
            responseMessage.Fields.Add(45, caeDataType.HNro);
            // Builds a yyyyMMdd-style string by zero-padding month and day to two digits; month 3
            // and day 5 become 03 and 05 after the year.
            responseMessage.Fields.Add(46, String.Format("{0}{1:D02}{2:D02}", caeDataType.FecVenc.Year, caeDataType.FecVenc.Month, caeDataType.FecVenc.Day));

            // The signing date must be set by the time a response is built; its absence is
            // reported as an internal error, not as a message error code.
            if (!cfeEmitido.FechaFirma.HasValue) throw new Trx.Exceptions.BugException();
            responseMessage.Fields.Add(53, cfeEmitido.FechaFirma.Value.ToString("yyyyMMdd"));

            // Field 57 is optional: when no certificate matches the issuer and serial values, the
            // response simply omits it.
            var certificadoFirma = CertificadoFirma.Get(cfeEmitido.EmisorCertificadoFirma, cfeEmitido.SerialCertificadoFirma);
            if (certificadoFirma != null) responseMessage.Fields.Add(57, certificadoFirma.Certificado);

            responseMessage.Fields.Add(60, cfeEmitido.Xml);
            responseMessage.Fields.Add(61, cfeEmitido.UrlPublicacion);
            // Code 00 is added before AddSobreStatusField, which may add field 39 again with 99
            // depending on the queue flag and envelope state.
            responseMessage.Fields.Add(39, "00");

            AddSobreStatusField(responseMessage, cfeEmitido);
        }

        /// <summary>
        /// A true EncoladoDgi adds 99 and returns at once, without reading the envelope or
        /// rejection reasons; a null EncoladoDgi counts as false. With no true queue flag and no
        /// envelope id, nothing is added and field 39 keeps the value the caller set.
        /// </summary>
        private void AddSobreStatusField(Iso8583Message responseMessage, CfeEmitido cfeEmitido)
        {
            if (cfeEmitido.EncoladoDgi.HasValue && cfeEmitido.EncoladoDgi.Value)
            {
                responseMessage.Fields.Add(39, "99");
                return;
            }

            if (cfeEmitido.IdSobreEmitidoDgi.HasValue)
            {
                var sobreEmitido = SobreEmitido.Get(cfeEmitido.IdSobreEmitidoDgi.Value, false, false);
                // Only the Procesado and AceptadoSegundaRespuestaRecibida envelope states leave the success code in
                // place. Rejection reasons are loaded and added for every state.
                if (sobreEmitido.Estado != EstadoSobreEmitido.Procesado && sobreEmitido.Estado != EstadoSobreEmitido.AceptadoSegundaRespuestaRecibida) responseMessage.Fields.Add(39, "99");
                // Rejection reasons are loaded onto cfeEmitido first, because
                // CompleteRejectionReasonFields reads them from that object to fill the response.
                cfeEmitido.LoadMotivoRechazoObsCfeEmitido();
                CompleteRejectionReasonFields(responseMessage, cfeEmitido);
            }
        }

        /// <summary>
        /// Returns null when XmlUtils finds a CAE block already in the CFE XML, so a Cae object
        /// comes back only when one was looked up here. Otherwise the CAE is fetched by company id,
        /// document type, series and number. A missing CAE raises IT99 with the series and number
        /// in the message.
        /// </summary>
        private Cae GetCaeForCfe(ITransactionDescriptor transactionDescriptor, Empresa empresa, CfeTypes cfeType, string serie, global::BelreVex.Cfe.Common.Xml.Types.CFE cfe, int numero)
        {
            var caeDataTypeXml = XmlUtils.GetCaeDataType(cfe);

            Cae cae = null;
            if (caeDataTypeXml == null)
            {
                cae = GetOrCreateDalServices().GetCaeParaTipoSerieNumero(transactionDescriptor, empresa.Id, cfeType, serie, numero, false);
                if (cae == null) throw new CfeMessageException("IT99", String.Format("No existe autorización vigente para la Serie: {0}, Número: {1}", serie, numero));

                // ApplyCaeData runs before the validity check, so cfe already holds the CAE block
                // even when IT05 is thrown just below.
                ApplyCaeData(cfe, cae);

                // Dropping the time of day means a FechaVencimiento at today's midnight is not
                // less than fechaHoy and still passes. A FechaEmision is rejected only when it is
                // later than today's midnight.
                var fechaHoy = DateTime.Now;
                fechaHoy = new DateTime(fechaHoy.Year, fechaHoy.Month, fechaHoy.Day);
                if (cae.FechaVencimiento < fechaHoy || cae.FechaEmision > fechaHoy) throw new CfeMessageException("IT05", "El CAE no se encuentra vigente a la Fecha de Emisión");
            }

            return cae;
        }

        /// <summary>
        /// Reads the seventh comma-separated part of the stored publication URL, URL-decodes it and
        /// adds its first six characters as field 52. An empty URL, or one that does not split into
        /// exactly seven parts, raises code 11. A decoded seventh part shorter than six characters
        /// adds nothing and raises no error.
        /// </summary>
        private void AddPublicationUrlField(Iso8583Message responseMessage, CfeEmitido cfeEmitido)
        {
            if (string.IsNullOrEmpty(cfeEmitido.UrlPublicacion)) throw new CfeMessageException("11", "El CFE no tiene dirección para acceso");

            var url = cfeEmitido.UrlPublicacion.Split(',');
            if (url.Length != 7) throw new CfeMessageException("11", "Dirección CFE Emitido inválida en base de datos");

            // For a seventh part abc%2Bdefg, UrlDecode gives abc+defg and field 52 gets abc+de. A
            // literal plus sign in the raw text would decode to a space instead.
            var cadenaSeguridad = HttpUtility.UrlDecode(url[6]);
            if (string.IsNullOrEmpty(cadenaSeguridad) || cadenaSeguridad.Length < 6) return;
            responseMessage.Fields.Add(52, cadenaSeguridad.Substring(0, 6));
        }
    }
}
