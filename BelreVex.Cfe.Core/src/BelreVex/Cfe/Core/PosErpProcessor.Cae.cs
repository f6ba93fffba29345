    /*
     * Answers three CAE requests sent by a cash register as ISO 8583 messages: reserving a
     * numbering range, importing a CAE from XML, and looking up an existing CAE. A parser for the
     * transaction date and time is also provided. Each handler first resolves the register, branch
     * and company from fields 41 and 42 and checks that the hierarchy is enabled. Bad field
     * formats throw CfeMessageException with Ptl070 and business refusals with Ptl002. The reply
     * is the same message object, with fields added, field 39 set to OK and the type identifier
     * switched to the matching response. AddCaeXmlField adds field 60 only for special CAEs.
     */
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using Trx.Messaging;
    using Trx.Messaging.Iso8583;
    using System.Xml.Serialization;
    using System.Xml;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Core.Services;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Xml;
    using BelreVex.Cfe.Common.Xml.Types;
    using System.Runtime.ExceptionServices;
using BelreVex;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Permite procesar los mensajes del protocolo MTI02XX con destino el ERP de la caja
    /// </summary>
    public partial class PosErpProcessor : IProcessor
    {
        #region methods
        /// <summary>
        /// Obtenga un CAE de la DGI para un comprobante
        /// </summary>
        /// <param name="messageIn">El mensaje de solicitud</param>
        private Iso8583Message RequestCaeRange(Iso8583Message messageIn)
        {
            //Obtenemos sucursal y validamos la caja
            Sucursal suc;
            Empresa emp;
            // ResolveCashRegister fills suc and emp through out parameters, and
            // ValidateEnabledHierarchy needs all three, so these two calls must stay in this
            // order.
            Caja caja = ResolveCashRegister(messageIn.Fields[41].ToString(), messageIn.Fields[42].ToString(), out suc, out emp);
            ValidateEnabledHierarchy(caja, suc, emp);

            // Validate and parse fields
            int tipoCfe;
            // A number with no CfeTypes member fails Enum.IsDefined and gets the same format error
            // as a non-numeric field.
            if (!int.TryParse(messageIn.Fields[3].ToString(), out tipoCfe) || !Enum.IsDefined(typeof(CfeTypes), tipoCfe))
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Tipo CFE no es correcto");

            CfeTypes tipoCfe_ = (CfeTypes)tipoCfe;
            // CFC types are refused as a business error, not a format error, and the message names
            // the other path to use.
            if (XmlUtils.IsCfc(tipoCfe_))
                throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "Para conseguir CAE's de CFC se debe usar InformacionEmpresaCore.AsignarMontoPorEmpresaYSeriePorRango");

            int nroSolicitado;
            // The number from field 11, together with the end date and register id, identifies the
            // request. A repeated request therefore finds the range recorded the first time
            // instead of reserving a new one.
            if (!int.TryParse(messageIn.Fields[11].ToString(), out nroSolicitado))
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Nro Solicitado no es correcto");
            int anio, mes, dia;
            string fecha = messageIn.Fields[13].ToString();
            // The date must be exactly eight digits as yyyyMMdd. The digit checks accept values
            // such as month 13, which only fail in the DateTime constructor below.
            if (string.IsNullOrEmpty(fecha) || fecha.Length != 8 || !int.TryParse(fecha.Substring(0, 4), out anio)
                || !int.TryParse(fecha.Substring(4, 2), out mes) || !int.TryParse(fecha.Substring(6, 2), out dia))
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Fecha Fin no es correcto");
            DateTime fechaFin;
            try
            {
                // The constructor throws for a month above 12 or a day past the end of the month;
                // the catch turns that into the same format error.
                fechaFin = new DateTime(anio, mes, dia);
            }
            catch
            {
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Fecha Fin no es correcto");
            }

            //Solicitamos y obtenemos el rango
            RangoCae rangoInv;
            // The descriptor is disposed right after the lookup, so the reservation below runs
            // outside it.
            using (ITransactionDescriptor td = GetOrCreateDalServices().GetTransactionDescriptor(false))
                rangoInv = GetOrCreateDalServices().GetRangoCaeByIdRequerimiento(td, fechaFin, caja.Id, nroSolicitado);
            // Only a request with no range on record checks PuedeSolicitarRango. A register
            // without that permission still gets back a range that was already recorded for the
            // same request.
            if (rangoInv == null)
            {
                if (!caja.PuedeSolicitarRango)
                    throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "La caja no esta autorizada a solicitar rango de CAE");

                // The quantity to reserve comes from RangoCae.GetCantidadAReservar for this type,
                // company, branch and register; a null result is refused below.
                rangoInv = RangoCae.AssignRangoCae(emp, suc, caja, tipoCfe_, fechaFin, nroSolicitado, RangoCae.GetCantidadAReservar(tipoCfe_, emp, suc, caja), false, false);
                if (rangoInv == null)
                    throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "No se pudo obtener un rango de CAE para el CFE");
            }
            else
            {
                // When a recorded range is found, its type must equal the requested type. Reusing
                // a request number with another type is therefore refused.
                if (tipoCfe_ != rangoInv.TipoCfe) throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "El tipo cfe no coincide con el tipo del CAE encontrado");
            }
            // Obtenemos el CAE
            Cae cae = Cae.Get(rangoInv.IdCae, false, false);

            // Set values to list
            messageIn.Fields.Add(4, rangoInv.Serie);
            // Fields 43 to 45 hold the CAE authorization number and the CAE's from and to numbers,
            // written with the invariant culture so no group separators appear.
            messageIn.Fields.Add(43, cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture));
            messageIn.Fields.Add(44, cae.NumeroDesde.ToString(CultureInfo.InvariantCulture));
            messageIn.Fields.Add(45, cae.NumeroHasta.ToString(CultureInfo.InvariantCulture));
            // Builds yyyyMMdd with zero-padded month and day; for example, month 3 and day 7
            // become "03" and "07" after the four-digit year.
            messageIn.Fields.Add(46, String.Format("{0}{1:00}{2:00}", cae.FechaVencimiento.Year, cae.FechaVencimiento.Month, cae.FechaVencimiento.Day));
            // Fields 47 and 48 carry the range reserved for this request, separate from the CAE's
            // full span in 44 and 45.
            messageIn.Fields.Add(47, rangoInv.NumeroDesde.ToString(CultureInfo.InvariantCulture));
            messageIn.Fields.Add(48, rangoInv.NumeroHasta.ToString(CultureInfo.InvariantCulture));

            AddCaeXmlField(messageIn, cae);

            // Response message
            messageIn.Fields.Add(39, Iso8583TransactionResult.CodigoOk_ResultadoOk);
            // The request object itself is returned, so its incoming fields are echoed back
            // alongside the added ones.
            messageIn.MessageTypeIdentifier = (int)CfeMessageTypes.SolicitudDeRangoDeNumeracionRsp;
            return messageIn;
        }

        private void AddCaeXmlField(Iso8583Message messageIn, Cae cae)
        {
            // Ordinary CAEs leave field 60 out entirely.
            if (!cae.CaeEspecial)
                return;

            // Setting CAEEspecialSpecified to true makes XmlSerializer write the CAEEspecial
            // element, which it would otherwise omit.
            CAEDataType d = new CAEDataType
            {
                CAE_ID = cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture),
                DNro = cae.NumeroDesde.ToString(CultureInfo.InvariantCulture),
                HNro = cae.NumeroHasta.ToString(CultureInfo.InvariantCulture),
                FecVenc = cae.FechaVencimiento,
                CAEEspecialSpecified = true,
                CAEEspecial = MapCaeEspecialType(cae.TipoCaeEspecial),
                CausalCAEEsp = cae.CausalCaeEsp
            };

            XmlSerializer serializer = new XmlSerializer(typeof(CAEDataType));

            using (StringWriter textWriter = new StringWriter())
            {
                serializer.Serialize(textWriter, d);
                // Serializing through a StringWriter gives an XML declaration that names utf-16 as
                // the encoding.
                messageIn.Fields.Add(60, textWriter.ToString());
            }
        }

        private CAEDataTypeCAEEspecial MapCaeEspecialType(int? c)
        {
            // Values 1 to 4 map to Item1 to Item4. Null or any other value falls back to Item1 and
            // is not refused.
            switch (c)
            {
                case 1:
                    return CAEDataTypeCAEEspecial.Item1;
                case 2:
                    return CAEDataTypeCAEEspecial.Item2;
                case 3:
                    return CAEDataTypeCAEEspecial.Item3;
                case 4:
                    return CAEDataTypeCAEEspecial.Item4;
                default:
                    return CAEDataTypeCAEEspecial.Item1;
            }
        }
        /// <summary>
        /// Importa un CAE a partir del XML recibido
        /// </summary>
        /// <param name="messageIn">El mensaje de solicitud</param>
        private Iso8583Message ImportCaeFromXml(Iso8583Message messageIn)
        {
            // Session
            Sucursal suc;
            Empresa emp;
            // Same register resolution and hierarchy check as in RequestCaeRange.
            Caja caja = ResolveCashRegister(messageIn.Fields[41].ToString(), messageIn.Fields[42].ToString(), out suc, out emp);
            ValidateEnabledHierarchy(caja, suc, emp);

            //Validate fields
            if (messageIn.Fields[11].ToString() == null)
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Nro Solicitado no es correcto");

            // Get CAE
            try
            {
                String xmlCae = messageIn.Fields[60].ToString();
                string codigoComercio = (messageIn.Fields[54])?.ToString();
                // Field 54 is optional. A commerce code that matches no branch gives a null id,
                // the same as when the field is absent.
                int? idSucursal = codigoComercio == null ? null : entityServices.GetSucursalByCodigoComercio(codigoComercio, false)?.Id;
                int? cantidad = null;
                // A missing or non-numeric field 5 leaves cantidad null, and the range checks
                // below are then skipped.
                if(int.TryParse(messageIn.Fields[5]?.ToString(), out var cantidadRes))
                    cantidad = cantidadRes;

                //Importamos los cae sin solicitar nuevos
                var service = new XmlServices();
                // The XML is parsed here only to run the checks below before anything is imported.
                Cae cae = service.GetCaeFromXml(xmlCae);

                // The CAE in the XML must belong to the same company as the register.
                if(cae.IdEmpresa != emp.Id)
                {
                    throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "El idEmpresa del Xml no coincide con el de la caja");
                }
                // Together with the next check, this keeps cantidad within the CAE's numbers. For
                // example, with NumeroDesde 1 and NumeroHasta 100, the value 150 fails here, 0
                // fails below, and 50 passes.
                if (cantidad.HasValue && cantidad > cae.NumeroHasta)
                {
                    throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "La cantidad de cfe a abarcar es mayor a los cfe disponibles en el rango del xml");
                }
                if (cantidad.HasValue && cantidad < cae.NumeroDesde)
                {
                    throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "La cantidad de cfe a abarcar es menor a los cfe disponibles en el rango del xml");
                }
                // The XML is passed again and imported with the optional branch id and quantity.
                Cae poCae = service.ImportCae(xmlCae, idSucursal, cantidad, true);
            }
            catch (ApplicationException x)
            {
                // Only ApplicationException and its subclasses are rewrapped, with their message
                // appended; any other exception type propagates unchanged.
                throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "Error actualizando los datos del Cae.\n" + x.Message);

            }

            // Response message
            messageIn.Fields.Add(39, Iso8583TransactionResult.CodigoOk_ResultadoOk);
            messageIn.MessageTypeIdentifier = (int)CfeMessageTypes.CargaCaeRsp;
            messageIn.Fields.Add(11, messageIn.Fields[11].ToString());
            return messageIn;
        }
        /// <summary>
        /// Obtiene el CAE existente para un comprobante
        /// </summary>
        /// <param name="messageIn">El mensaje de solicitud</param>
        private Iso8583Message GetExistingCae(Iso8583Message messageIn)
        {
            // Session
            Sucursal suc;
            Empresa emp;
            Caja caja = ResolveCashRegister(messageIn.Fields[41].ToString(), messageIn.Fields[42].ToString(), out suc, out emp);
            ValidateEnabledHierarchy(caja, suc, emp);

            // Validate and parse fields
            int tipoCfe;
            if (!int.TryParse(messageIn.Fields[3].ToString(), out tipoCfe) || !Enum.IsDefined(typeof(CfeTypes), tipoCfe))
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Tipo CFE no es correcto");
            CfeTypes tipoCfe_ = (CfeTypes)tipoCfe;

            int nroSolicitado;
            // Unlike RequestCaeRange, the number comes from field 5 and the series from field 4.
            if (!int.TryParse(messageIn.Fields[5].ToString(), out nroSolicitado))
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo Nro Solicitado no es correcto");

            // Here permission is checked before every lookup, whereas RequestCaeRange checks it
            // only when reserving a new range.
            if (!caja.PuedeSolicitarRango)
                throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "La caja no esta autorizada a solicitar rango de CAE");

            // Finds the CAE by company, type, series and number; a null result is refused as a
            // business error.
            var cae = Cae.Get(emp.Id, tipoCfe_, (messageIn.Fields[4]).ToString(), nroSolicitado, false);
            if (cae == null)
                throw new CfeMessageException(TrxResults.Ptl002_NegocioRechazado, "No se pudieron encontrar los rangos de cae para el CFE indicado");
            // Set values to list
            messageIn.Fields.Add(43, cae.NumeroAutorizacion.ToString(CultureInfo.InvariantCulture));
            messageIn.Fields.Add(44, cae.NumeroDesde.ToString(CultureInfo.InvariantCulture));
            messageIn.Fields.Add(45, cae.NumeroHasta.ToString(CultureInfo.InvariantCulture));
            // This reply has no series or reserved-range fields (4, 47 and 48); only the CAE data
            // and, for special CAEs, field 60 are added.
            messageIn.Fields.Add(46, String.Format("{0}{1:00}{2:00}", cae.FechaVencimiento.Year, cae.FechaVencimiento.Month, cae.FechaVencimiento.Day));       

            AddCaeXmlField(messageIn, cae);

            // Response message
            messageIn.Fields.Add(39, Iso8583TransactionResult.CodigoOk_ResultadoOk);
            messageIn.MessageTypeIdentifier = (int)CfeMessageTypes.ConsultaCaeRsp;
            return messageIn;
        }
        
        /// <summary>
        /// Combines field 12 (HHmmss) and field 13 (yyyyMMdd) into one DateTime. The time parts are
        /// bounded explicitly; for example, "235960" is refused because seconds are above 59.
        /// Invalid date parts are left to the constructor.
        /// </summary>
        private DateTime ParseTransactionDateTime(Iso8583Message message)
        {
            int hora, minutos, segundos;
            string timestamp = message.Fields[12].ToString();
            if (string.IsNullOrEmpty(timestamp) || timestamp.Length != 6 || !int.TryParse(timestamp.Substring(0, 2), out hora) ||
                !int.TryParse(timestamp.Substring(2, 2), out minutos) || !int.TryParse(timestamp.Substring(4, 2), out segundos) ||
                hora > 23 || minutos > 59 || segundos > 59)
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo hora de la transaccion no es correcto");

            int anio, mes, dia;
            string fecha = message.Fields[13].ToString();
            if (string.IsNullOrEmpty(fecha) || fecha.Length != 8 || !int.TryParse(fecha.Substring(0, 4), out anio) ||
                !int.TryParse(fecha.Substring(4, 2), out mes) || !int.TryParse(fecha.Substring(6, 2), out dia))
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo fecha de la transaccion no es correcto");

            try
            {
                // A day past the end of the month, month 0, or a negative part that passed the
                // digit checks throws here, and the catch reports it as a bad transaction date.
                return new DateTime(anio, mes, dia, hora, minutos, segundos);
            }
            catch
            {
                throw new CfeMessageException(TrxResults.Ptl070_FormatoMensajeInvalido, "El campo fecha de la transaccion no es correcto");
            }
        }
        #endregion
    }
}
