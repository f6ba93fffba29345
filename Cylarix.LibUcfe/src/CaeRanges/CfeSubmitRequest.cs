/*
 * Builds a message type 310 request that carries one signed CFE with its type, series, folio,
 * trace, registration time, terminal, branch and optional addenda, then turns the reply into an
 * EstadoCfe. HandleResponse is the entry point for a reply. ValidateResponse sorts out failed
 * replies and stores an error EstadoCfe in Estado, and only a reply that passes goes on to
 * ParseResponse to build a success state. FechaHoraEnvio is copied into every state built here, so
 * it should be set before a reply is handled.
 */
namespace CaeRanges
{
    class CfeSubmitRequest : CaeRangeRequestBase
    {
        public string UuId { get; set; }
        public int TipoCfe { get; set; }
        public string Serie { get; set; }
        public long NumeroFolio { get; set; }

        public int Trace { get; set; }
        public System.DateTime FechaHoraAlta { get; set; }
        public string Terminal { get; set; }
        public string Sucursal { get; set; }
        public string Adenda { get; set; }

        public string CfeFirmado { get; set; }

        public System.DateTime FechaHoraEnvio { get; set; }
        public Cylarix.LibUcfe.Entities.EstadoCfe Estado { get; set; }

        /// <summary>
        /// These are the fields a reply must carry before ValidateResponse accepts it; each read
        /// returns a new array.
        /// </summary>
        public override int[] RequestedFieldNumbers
        {
            get
            {
                return new int[] { 2, 11, 39, 41, 42 };
            }
        }

        public override Trx.Messaging.Iso8583.Iso8583Message CreateRequestMessage()
        {
            Trx.Messaging.Iso8583.Iso8583Message message = new Trx.Messaging.Iso8583.Iso8583Message(310);

            message.Fields.Add(2, UuId);
            // Numbers are formatted with the invariant culture so the field text does not depend
            // on the machine's regional settings.
            message.Fields.Add(3, TipoCfe.ToString(System.Globalization.CultureInfo.InvariantCulture));
            message.Fields.Add(4, Serie);
            message.Fields.Add(5, NumeroFolio.ToString(System.Globalization.CultureInfo.InvariantCulture));
            message.Fields.Add(11, Trace.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // FechaHoraAlta is split into time (field 12) and date (field 13). Each is built from
            // a string-table format, with hour, minute and second or year, month and day as
            // arguments.
            message.Fields.Add(12, string.Format(StringTable.Get(24973), FechaHoraAlta.Hour, FechaHoraAlta.Minute, FechaHoraAlta.Second));
            message.Fields.Add(13, string.Format(StringTable.Get(25010), FechaHoraAlta.Year, FechaHoraAlta.Month, FechaHoraAlta.Day));
            // Terminal and Sucursal are trimmed, and a null value throws here, so both must be set
            // before the message is built.
            message.Fields.Add(41, Terminal.Trim());
            message.Fields.Add(42, Sucursal.Trim());
            // Field 56 is left out entirely when there is no addenda, rather than sent empty.
            if (!string.IsNullOrEmpty(Adenda))
                message.Fields.Add(56, Adenda);
            message.Fields.Add(60, CfeFirmado);

            return message;
        }

        /// <summary>
        /// Returns true only when field 39 holds one of three accepted string-table codes and the
        /// reply carries every field in RequestedFieldNumbers. Each false path first stores an
        /// error EstadoCfe in Estado.
        /// </summary>
        protected override bool ValidateResponse(Trx.Messaging.Iso8583.Iso8583Message message)
        {
            // With no response code, the state is marked pending and the whole message text is
            // appended to a string-table message.
            if (!message.Fields.Contains(39))
            {
                Estado = new Cylarix.LibUcfe.Entities.EstadoCfe()
                {
                    CodigoRespuesta = StringTable.Get(25616),
                    FechaYHoraDeEnvio = FechaHoraEnvio,
                    Error = true,
                    Mensaje = StringTable.Get(25311) + message,
                    PendienteDeEnvio = true
                };
                return false;
            }

            string responseCode = message.Fields[39].ToString();
            // When field 63 is present, its text becomes Mensaje on the error state.
            string responseMessage = message.Fields.Contains(63) ? message.Fields[63].ToString() : string.Empty;
            // Any code outside the three accepted ones is an error, and IsPendingResponseCode
            // decides whether it stays pending.
            if (responseCode != StringTable.Get(6427)
                && responseCode != StringTable.Get(25416)
                && responseCode != StringTable.Get(25306))
            {
                Estado = new Cylarix.LibUcfe.Entities.EstadoCfe()
                {
                    CodigoRespuesta = responseCode,
                    FechaYHoraDeEnvio = FechaHoraEnvio,
                    Error = true,
                    Mensaje = responseMessage,
                    PendienteDeEnvio = IsPendingResponseCode(responseCode)
                };
                return false;
            }

            else if (!message.Fields.Contains(RequestedFieldNumbers))
            {
                // An accepted code with missing required fields is still an error; it is kept
                // pending and the message text is appended.
                Estado = new Cylarix.LibUcfe.Entities.EstadoCfe()
                {
                    CodigoRespuesta = responseCode,
                    FechaYHoraDeEnvio = FechaHoraEnvio,
                    Error = true,
                    Mensaje = StringTable.Get(25421) + message,
                    PendienteDeEnvio = true
                };
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when the code equals one of five string-table entries, one of which is the code
        /// that ValidateResponse uses when field 39 is missing.
        /// </summary>
        private bool IsPendingResponseCode(string responseCode)
        {
            return StringTable.Get(25601).Equals(responseCode)
                || StringTable.Get(25606).Equals(responseCode)
                || StringTable.Get(25611).Equals(responseCode)
                || StringTable.Get(25616).Equals(responseCode)
                || StringTable.Get(25621).Equals(responseCode);
        }

        /// <summary>
        /// ValidateResponse must run first because it sets Estado on failure. The result is either
        /// the parsed success state or that stored error state.
        /// </summary>
        public override object HandleResponse(Trx.Messaging.Iso8583.Iso8583Message message)
        {
            return ValidateResponse(message) ? ParseResponse(message) : (object)Estado;
        }

        /// <summary>
        /// Relies on field 39 being present, which ValidateResponse checks. The series and number
        /// block comes from this request's own properties, not from the reply, and TipoCfe is cast
        /// to the enum without a range check.
        /// </summary>
        public override object ParseResponse(Trx.Messaging.Iso8583.Iso8583Message message)
        {
            Cylarix.LibUcfe.Entities.EstadoCfe estado = new Cylarix.LibUcfe.Entities.EstadoCfe()
            {
                FechaYHoraDeEnvio = FechaHoraEnvio,
                CodigoRespuesta = message.Fields[39].ToString(),
                Error = false,
                Guid = UuId,
                SerieNumeroCfe = new Cylarix.LibUcfe.Entities.SerieNumeroCfe()
                {
                    Numero = NumeroFolio,
                    Serie = Serie,
                    TipoCfe = (Cylarix.LibUcfe.Entities.TipoCfe)TipoCfe
                }
            };

            // Optional reply fields: 61 fills DatosQr and 63 fills Mensaje.
            if (message.Fields.Contains(61))
                estado.DatosQr = message.Fields[61].ToString();

            if (message.Fields.Contains(63))
                estado.Mensaje = message.Fields[63].ToString();

            // CAE data is filled only when fields 43, 44 and 45 are all present; if any is
            // missing, the block is skipped. Each field must parse as a number, or an
            // ApplicationException carrying the message text is thrown. The authorization is
            // stored back as invariant text.
            if (message.Fields.Contains(new int[] { 43, 44, 45 }))
            {
                if (!long.TryParse(message.Fields[43].ToString(), out long autorizacion))
                    throw new System.ApplicationException(StringTable.Get(25626) + message);

                if (!int.TryParse(message.Fields[44].ToString(), out int numeroDesde))
                    throw new System.ApplicationException(StringTable.Get(25794) + message);

                if (!int.TryParse(message.Fields[45].ToString(), out int numeroHasta))
                    throw new System.ApplicationException(StringTable.Get(25962) + message);

                estado.DatosCae = new Cylarix.LibUcfe.Entities.DatosCae()
                {
                    Autorizacion = autorizacion.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    NumeroDesde = numeroDesde,
                    NumeroHasta = numeroHasta
                };
            }

            return estado;
        }
    }
}
