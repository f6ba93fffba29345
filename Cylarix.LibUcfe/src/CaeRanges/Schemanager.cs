/*
 * Builds ISO 8583 request messages that ask a server for CAE ranges, and turns the replies into
 * RangoCae objects. A caller builds the request with CreateRequestMessage, sends it, and passes
 * the reply to HandleResponse, which runs ValidateResponse before ParseResponse. CaeRangeRequest
 * asks by CFE type, trace, date, terminal and branch with message type 220. CaeRangeFolioRequest
 * asks for a given series and folio number with message type 230. Both read the CAE id, CAE
 * numbers and expiry date from fields 43 to 46, plus optional XML in field 60. Only the folio
 * handler fills the range bounds from the CAE numbers instead of fields 47 and 48.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.LibUcfe.Dal;
using Cylarix.LibUcfe.Entities;

namespace CaeRanges
{
    /// <summary>
    /// Abstract base class for handlers that manage the construction of ISO 8583 Messages. 
    /// </summary>
    internal abstract class CaeRangeRequestBase
    {
        /// <summary>
        /// A message of this type is sent to the SERVER to request caes. 
        /// </summary>
        /// <returns>
        /// The message.
        /// </returns>
        public abstract Iso8583Message CreateRequestMessage();

        /// <summary>
        /// This method is called after a response has been received and validated.
        /// </summary>
        /// <param name="resMessage">Message received.</param>
        /// <returns>
        /// The processed message, internal format.
        /// </returns>
        public abstract object ParseResponse(Iso8583Message resMessage);

        /// <summary>
        /// Validates the response and, if it is valid, processes it.
        /// </summary>
        /// <param name="resMessage">Message received.</param>
        /// <returns>
        /// The processed message, internal format, or null if the response is not to be processed.
        /// </returns>
        public virtual object HandleResponse(Iso8583Message resMessage)
        {
            // A null from here means the response code was filtered out by ValidateResponse.
            // ParseResponse can also return null for SIN_RANGO, so a null result does not tell the
            // caller which of the two cases happened.
            return ValidateResponse(resMessage) ? ParseResponse(resMessage) : null;
        }

        /// <summary>
        /// First-pass validation of incoming responses. 
        /// </summary>
        /// <param name="resMessage">Message received.</param>
        /// <returns>True if the message is to be forwarded to ParseResponse.</returns>
        protected virtual bool ValidateResponse(Iso8583Message resMessage)
        {
            // A reply without a response code is treated as malformed and throws. Only a present
            // but unlisted code leads to a quiet false.
            if (!resMessage.Fields.Contains(39))
            {
                throw new ApplicationException("Field 39 (response code) not found: " + resMessage);
            }

            string rc = resMessage.Fields[39].ToString();
            // Codes outside ResponseCodes.Process are dropped here, so ParseResponse only ever
            // sees codes from that list.
            if (!ResponseCodes.Process.Contains(rc))
            {
                return false;
            }
            // Only the basic approval is checked for its payload fields. Any other code in Process
            // goes on to ParseResponse without this check.
            if (rc == ResponseCodes.APROBADA_BASICO)
            {
                // The field list comes from the concrete handler, so each subclass decides which
                // fields an approval must carry.
                if (!resMessage.Fields.Contains(RequestedFieldNumbers))
                    throw new ApplicationException("Expected fields not found in APROBADA_BASICO response: " +
                                                   resMessage);
            }
            return true;
        }

        /// <summary>
        /// Fields expected in an approved response.
        /// </summary>
        public abstract int[] RequestedFieldNumbers { get; }
    }

    /// <summary>
    /// Message elaboration for cae range requests.
    /// </summary>
    internal class CaeRangeRequest : CaeRangeRequestBase
    {
        /// <summary>
        /// Packs the request.
        /// </summary>
        /// <returns>Request packed in ISO 8583</returns>
        public override Iso8583Message CreateRequestMessage()
        {
            // Message type 220 identifies a range request. The folio request uses 230.
            Iso8583Message reqMessage = new Iso8583Message(220);
            reqMessage.Fields.Add(3, Solicitud.CfeType.ToString(CultureInfo.InvariantCulture));
            reqMessage.Fields.Add(11, Solicitud.Trace.ToString(CultureInfo.InvariantCulture));
            // Field 13 holds the request date as four-digit year, two-digit month and two-digit
            // day with zero padding, so month 3 is written as "03".
            reqMessage.Fields.Add(13,
                                  string.Format(CultureInfo.InvariantCulture, "{0:D4}{1:D2}{2:D2}", Solicitud.RequestDate.Year, Solicitud.RequestDate.Month, Solicitud.RequestDate.Day));
            // Terminal and branch are trimmed before packing. Solicitud must be set before this
            // call, or these accesses fail.
            reqMessage.Fields.Add(41, Solicitud.Terminal.Trim());
            reqMessage.Fields.Add(42, Solicitud.Sucursal.Trim());

            return reqMessage;
        }

        /// <summary>
        /// Processes response
        /// </summary>
        /// <param name="resMessage">Response Message</param>
        /// <returns>null if no range is available, else the cae range</returns>
        public override object ParseResponse(Iso8583Message resMessage)
        {
            string rc = resMessage.Fields[39].ToString();
            // Besides approval and SIN_RANGO, any other code that passed validation ends here as
            // an exception.
            if (!rc.Equals(ResponseCodes.APROBADA_BASICO))
            {
                if (rc.Equals(ResponseCodes.SIN_RANGO))
                    return null;
                throw new ApplicationException(string.Format("Unexpected response code: {0}", rc));
            }

            long caeId;
            // Each numeric field is parsed separately, so a failure message names the field that
            // broke and includes the whole reply.
            if (!long.TryParse(resMessage.Fields[43].ToString(), out caeId))
                throw new ApplicationException("Error parsing CAEID: " + resMessage);

            int caeNumeroDesde;
            if (!int.TryParse(resMessage.Fields[44].ToString(), out caeNumeroDesde))
                throw new ApplicationException("Error parsing CAENUMBER_START: " + resMessage);

            int caeNumeroHasta;
            if (!int.TryParse(resMessage.Fields[45].ToString(), out caeNumeroHasta))
                throw new ApplicationException("Error parsing CAENUMBER_END: " + resMessage);

            int iy;
            int im;
            int id;
            string fch = resMessage.Fields[46].ToString();
            // The expiry date must be exactly eight digits in year, month, day order. A wrong
            // length or a non-numeric part throws ApplicationException.
            if (string.IsNullOrWhiteSpace(fch) || fch.Length != 8 ||
                !int.TryParse(fch.Substring(0, 4), out iy) || !int.TryParse(fch.Substring(4, 2), out im) ||
                !int.TryParse(fch.Substring(6, 2), out id))
                throw new ApplicationException("Error parsing CAEEXPIREDATE: " + resMessage);
            // TryParse only checks that the parts are numbers. An impossible month or day, such as
            // month 13, makes this constructor throw ArgumentOutOfRangeException instead of
            // ApplicationException.
            DateTime caeFechaVencimiento = new DateTime(iy, im, id);

            int iRangoNumeroDesde;
            // Fields 47 and 48 carry the range bounds for this request type. They are kept
            // separate from the CAE numbers in fields 44 and 45.
            if (!int.TryParse(resMessage.Fields[47].ToString(),
                              out iRangoNumeroDesde))
                throw new ApplicationException("Error parsing RANGONUMBER_START: " + resMessage);

            int iRangoNumeroHasta;
            if (!int.TryParse(resMessage.Fields[48].ToString(),
                              out iRangoNumeroHasta))
                throw new ApplicationException("Error parsing RANGONUMBER_END: " + resMessage);

            // The series comes from field 4, which is one of the fields an approval is required to
            // carry.
            RangoCae rangoCae = new RangoCae
            {
                Serie = resMessage.Fields[4].ToString(),
                CaeId = caeId,
                CaeNumeroDesde = caeNumeroDesde,
                CaeNumeroHasta = caeNumeroHasta,
                CaeFechaVencimiento = caeFechaVencimiento,
                RangoNumeroDesde = iRangoNumeroDesde,
                RangoNumeroHasta = iRangoNumeroHasta
            };

            #region CAE Especial

            // Field 60 is optional. When it is absent, the range keeps its default special-CAE
            // values.
            if (resMessage.Fields.Contains(60))
            {
                XmlSerializer s = new XmlSerializer(typeof(CAEDataType));
                try
                {
                    CAEDataType caeXml = (CAEDataType) s.Deserialize(new System.IO.StringReader(resMessage.Fields[60].ToString()));
                    // The special flags are set only when the XML actually contains the
                    // CAEEspecial element. Otherwise the deserialized data is ignored.
                    if (caeXml.CAEEspecialSpecified)
                    {
                        rangoCae.CaeEspecial = true;
                        rangoCae.CausalCaeEsp = caeXml.CausalCAEEsp;
                        rangoCae.TipoCaeEspecial =
                            int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(caeXml.CAEEspecial));
                    }
                }
                catch (Exception)
                {
                    // Any failure inside the block becomes this exception, including bad XML and a
                    // non-numeric enum attribute. The inner exception is not kept.
                    throw new ApplicationException("Error parsing CAEDATA: " + resMessage);
                }
            }

            #endregion

            // The returned object is the RangoCae that HandleResponse passes on to its caller.
            return rangoCae;
        }

        /// <summary>
        /// Supplies the CFE type, trace, date, terminal and branch that CreateRequestMessage packs.
        /// It must be assigned first.
        /// </summary>
        public SolicitudRangosCae Solicitud { get; set; }

        #region IMsgHandler Members

        /// <summary>
        /// Expected values in the response.
        /// </summary>
        public override int[] RequestedFieldNumbers => new[]
                                        {
                                            4, 43, 44, 45, 46, 47, 48
                                        };

        #endregion
    }

    /// <summary>
    /// CAE request for a given series and folio number.
    /// </summary>
    internal sealed class CaeRangeFolioRequest : CaeRangeRequestBase
    {
        /// <summary>
        /// Only the terminal and branch are taken from here. Type, series, folio and trace come
        /// from this class's own properties.
        /// </summary>
        public SolicitudRangosCae Solicitud { get; set; }

        public int TipoCfe { get; set; }

        public string Serie { get; set; }

        public long NumeroFolio { get; set; }

        public int Trace { get; set; }

        /// <summary>
        /// Structures the request message.
        /// </summary>
        /// <returns>Request packed in ISO 8583</returns>
        public override Iso8583Message CreateRequestMessage()
        {
            // Message type 230 marks a folio lookup. Fields 4 and 5 carry the series and folio
            // that the range request does not send.
            Iso8583Message reqMessage = new Iso8583Message(230);
            reqMessage.Fields.Add(3, TipoCfe.ToString(CultureInfo.InvariantCulture));
            // Serie is trimmed before packing, so it must be set before the request is built.
            reqMessage.Fields.Add(4, Serie.Trim());
            reqMessage.Fields.Add(5, NumeroFolio.ToString(CultureInfo.InvariantCulture));
            reqMessage.Fields.Add(11, Trace.ToString(CultureInfo.InvariantCulture));
            reqMessage.Fields.Add(41, Solicitud.Terminal.Trim());
            reqMessage.Fields.Add(42, Solicitud.Sucursal.Trim());

            return reqMessage;
        }

        /// <summary>
        /// Processes the response.
        /// </summary>
        /// <param name="resMessage">Response</param>
        /// <returns>null if no range is available; the cae range, elsewhere</returns>
        public override object ParseResponse(Iso8583Message resMessage)
        {
            string rc = resMessage.Fields[39].ToString();
            // Response codes are handled as in the range request. The error text names the folio
            // request so the two cases can be told apart in logs.
            if (!rc.Equals(ResponseCodes.APROBADA_BASICO))
            {
                if (rc.Equals(ResponseCodes.SIN_RANGO))
                    return null;
                throw new ApplicationException(string.Format("Unexpected response code for folio request: {0}", rc));
            }

            long caeId;
            if (!long.TryParse(resMessage.Fields[43].ToString(), out caeId))
                throw new ApplicationException("Error parsing CAEID: " + resMessage);

            int caeNumeroDesde;
            if (!int.TryParse(resMessage.Fields[44].ToString(), out caeNumeroDesde))
                throw new ApplicationException("Error parsing CAENUMBER_START: " + resMessage);

            int caeNumeroHasta;
            if (!int.TryParse(resMessage.Fields[45].ToString(), out caeNumeroHasta))
                throw new ApplicationException("Error parsing CAENUMBER_END: " + resMessage);

            int iy;
            int im;
            int id;
            string fch = resMessage.Fields[46].ToString();
            if (string.IsNullOrWhiteSpace(fch) || fch.Length != 8 ||
                !int.TryParse(fch.Substring(0, 4), out iy) || !int.TryParse(fch.Substring(4, 2), out im) ||
                !int.TryParse(fch.Substring(6, 2), out id))
                throw new ApplicationException("Error parsing CAEEXPIREDATE: " + resMessage);
            // The same eight-digit date rule applies. An impossible date escapes as
            // ArgumentOutOfRangeException.
            DateTime caeFechaVencimiento = new DateTime(iy, im, id);

            // This reply has no separate range bounds, so the CAE numbers are reused. For example,
            // CAE numbers 1 to 500 give a range of 1 to 500. For that reason RequestedFieldNumbers
            // lists no field 47 or 48.
            int rangoNumeroSerie = caeNumeroDesde;
            int rangoNumeroHasta = caeNumeroHasta;

            RangoCae rangoCae = new RangoCae
            {
                Serie = resMessage.Fields[4].ToString(),
                CaeId = caeId,
                CaeNumeroDesde = caeNumeroDesde,
                CaeNumeroHasta = caeNumeroHasta,
                CaeFechaVencimiento = caeFechaVencimiento,
                RangoNumeroDesde = rangoNumeroSerie,
                RangoNumeroHasta = rangoNumeroHasta
            };

            #region CAE Especial

            // The optional special-CAE data in field 60 is read exactly as in CaeRangeRequest.
            if (resMessage.Fields.Contains(60))
            {
                XmlSerializer s = new XmlSerializer(typeof(CAEDataType));
                try
                {
                    CAEDataType caeXml = (CAEDataType) s.Deserialize(new System.IO.StringReader(resMessage.Fields[60].ToString()));
                    if (caeXml.CAEEspecialSpecified)
                    {
                        rangoCae.CaeEspecial = true;
                        rangoCae.CausalCaeEsp = caeXml.CausalCAEEsp;
                        rangoCae.TipoCaeEspecial =
                            int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(caeXml.CAEEspecial));
                    }
                }
                catch (Exception)
                {
                    // All XML and enum failures are wrapped here, and the original exception is
                    // dropped.
                    throw new ApplicationException("Error parsing CAEDATA: " + resMessage);
                }
            }

            #endregion

            // Always returns a range here. A null result can only come from the SIN_RANGO branch
            // above.
            return rangoCae;
        }

        /// <summary>
        /// Expected fields in the response.
        /// </summary>
        public override int[] RequestedFieldNumbers => new[]
                                        {
                                            4, 11, 39, 43, 44, 45, 46
                                        };
    }

}
