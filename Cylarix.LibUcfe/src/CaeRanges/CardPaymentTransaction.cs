/*
 * Builds an ISO 8583 message of type 900 that carries the trace, terminal, branch and serialized
 * card transaction, then turns the reply into a CardPaymentResult. HandleResponse first checks for
 * response field 39 and hands off to ParseResponse only when it is present.
 */
namespace CaeRanges
{
    using System.Globalization;

    using Trx.Messaging.Iso8583;

    using BelreVex.Cfe.Common.Entities;

    internal class CardPaymentTransaction : CaeRangeRequestBase
    {
        public int Trace { get; set; }

        public string Terminal { get; set; }

        public string Sucursal { get; set; }

        public TransaccionTarjeta TransaccionTarjeta { get; set; }

        public override int[] RequestedFieldNumbers => new[] { 41, 42, 39 };

        public override Iso8583Message CreateRequestMessage()
        {
            var result = new Iso8583Message(900);

            result.Fields.Add(11, this.Trace.ToString(CultureInfo.InvariantCulture));
            // Terminal, Sucursal and TransaccionTarjeta must be non-null here, because each is
            // dereferenced to trim or serialize it.
            result.Fields.Add(41, this.Terminal.Trim());
            result.Fields.Add(42, this.Sucursal.Trim());
            result.Fields.Add(60, this.TransaccionTarjeta.Serialize());

            return result;
        }

        public override object HandleResponse(Iso8583Message message)
        {
            // ParseResponse reads field 39 without checking for it, so it is only reached once
            // that field is known to exist.
            return !message.Fields.Contains(39) ? new CardPaymentResult { Ok = false, Mensaje = "Error de respuesta: no existe campo de codigo de respuesta." } : this.ParseResponse(message);
        }

        public override object ParseResponse(Iso8583Message message)
        {
            return new CardPaymentResult
                       {
                           Ok = message.Fields[39].ToString().Trim() == "00", 
                           Mensaje = message.Fields.Contains(63) ? message.Fields[63].ToString().Trim() : null
                       };
        }
    }
}
