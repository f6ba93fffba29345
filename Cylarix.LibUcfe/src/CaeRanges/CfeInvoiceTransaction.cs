/*
 * Sends a CFE's type, series and folio number, with trace, terminal and branch, as an ISO 8583
 * message of type 360, and maps the reply to an EstadoCfe. HandleResponse runs ValidateResponse
 * first, which on rejection stores a failure EstadoCfe in Estado and returns false, and that
 * stored value is what gets returned. On acceptance, ParseResponse builds a new EstadoCfe from
 * fields 39 and 63 and this request's own series data.
 */
namespace CaeRanges
{
    using System;
    using System.Globalization;

    using Trx.Messaging.Iso8583;

    using Cylarix.LibUcfe.Entities;

    internal sealed class CfeInvoiceTransaction : CaeRangeRequestBase
    {
        public TipoCfe TipoCfe { get; set; }

        public string Serie { get; set; }

        public long NumeroFolio { get; set; }

        public int Trace { get; set; }

        public string Terminal { get; set; }

        public string Sucursal { get; set; }

        public DateTime FechaHoraEnvio { get; set; }

        public EstadoCfe Estado { get; set; }

        /// <summary>
        /// An accepted reply must carry every one of these fields, or ValidateResponse reports it
        /// as failed.
        /// </summary>
        public override int[] RequestedFieldNumbers => new[] { 3, 4, 5, 39, 41, 42 };

        public override Iso8583Message CreateRequestMessage()
        {
            var result = new Iso8583Message(360);

            // The enum is sent as its integer value, in invariant-culture digits.
            result.Fields.Add(3, ((int)this.TipoCfe).ToString(CultureInfo.InvariantCulture));
            result.Fields.Add(4, this.Serie.Trim());
            result.Fields.Add(5, this.NumeroFolio.ToString(CultureInfo.InvariantCulture));
            result.Fields.Add(11, this.Trace.ToString(CultureInfo.InvariantCulture));
            // Unlike Serie, Terminal and Sucursal are sent untrimmed.
            result.Fields.Add(41, this.Terminal);
            result.Fields.Add(42, this.Sucursal);

            return result;
        }

        protected override bool ValidateResponse(Iso8583Message message)
        {
            // A reply with no response code is recorded as "EE" and PendienteDeEnvio, with the
            // whole message appended to Mensaje.
            if (!message.Fields.Contains(39))
            {
                this.Estado = new EstadoCfe
                                  {
                                      CodigoRespuesta = "EE",
                                      FechaYHoraDeEnvio = this.FechaHoraEnvio,
                                      Error = true,
                                      Mensaje = "Error en la respuesta: no existe campo de respuesta.\n" + message,
                                      PendienteDeEnvio = true
                                  };
                return false;
            }
            string respuesta = message.Fields[39].ToString();

            // Verificar que el resultado sea OK.
            string mensaje = message.Fields.Contains(63) ? message.Fields[63].ToString() : string.Empty;
            // Codes "00", "CE" and "EE" go on to the field check, and any other code is recorded
            // as an error.
            if (!respuesta.Equals("00") && !respuesta.Equals("CE") && !respuesta.Equals("EE"))
            {
                this.Estado = new EstadoCfe
                                  {
                                      FechaYHoraDeEnvio = this.FechaHoraEnvio,
                                      Error = true,
                                      Mensaje = mensaje,
                                      PendienteDeEnvio = this.EsPendienteDeEnvio(respuesta)
                                  };
                // Pending codes are normalized to "EE" while others keep their own value, so "VC"
                // becomes "EE" but an unlisted "XX" stays "XX".
                this.Estado.CodigoRespuesta = this.Estado.PendienteDeEnvio ? "EE" : respuesta;
                return false;
            }

            // An accepted code still fails, as "EE" and pending, unless the reply also carries all
            // the RequestedFieldNumbers fields.
            if (message.Fields.Contains(this.RequestedFieldNumbers))
            {
                return true;
            }

            this.Estado = new EstadoCfe
                              {
                                  CodigoRespuesta = "EE",
                                  FechaYHoraDeEnvio = this.FechaHoraEnvio,
                                  Error = true,
                                  Mensaje = "Error en la respuesta: no existe campo de MAC.\n" + message,
                                  PendienteDeEnvio = true
                              };
            return false;
        }

        /// <summary>
        /// Only the exact, case-sensitive codes VC, TO, TP and TM leave the CFE pending to send.
        /// </summary>
        private bool EsPendienteDeEnvio(string codigoRespuesta)
        {
            return "VC".Equals(codigoRespuesta) || "TO".Equals(codigoRespuesta)
                   || "TP".Equals(codigoRespuesta) || "TM".Equals(codigoRespuesta);
        }

        /// <summary>
        /// This reads field 39 unchecked, so it relies on ValidateResponse having passed, and it
        /// leaves Estado untouched.
        /// </summary>
        public override object ParseResponse(Iso8583Message message)
        {
            return new EstadoCfe
                       {
                           CodigoRespuesta = message.Fields[39].ToString(), 
                           Mensaje = message.Fields.Contains(63) ? message.Fields[63].ToString() : string.Empty, 
                           SerieNumeroCfe = new SerieNumeroCfe
                                                {
                                                    Numero = this.NumeroFolio, 
                                                    Serie = this.Serie, 
                                                    TipoCfe = (TipoCfe)Enum.ToObject(typeof(TipoCfe), this.TipoCfe)
                                                }
                       };
        }

        /// <summary>
        /// On success a fresh ParseResponse result is returned rather than Estado, which only the
        /// failure paths set.
        /// </summary>
        public override object HandleResponse(Iso8583Message message)
        {
            return this.ValidateResponse(message)
                       ? this.ParseResponse(message)
                       : this.Estado;
        }
    }
}
