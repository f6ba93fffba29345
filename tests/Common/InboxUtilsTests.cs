/*
 * Maps one fully filled signing request to an ISO 8583 message together with a user name, then
 * maps that message back. The test checks the message type and two fields by their InboxUtils
 * field numbers, and then every property after the round trip. Impresora is left empty, which also
 * shows that an empty property produces no field and comes back as null rather than empty.
 */
using BelreVex.Cfe.Common.Inbox;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.Common
{
    /// <summary>
    /// A CFE signing request goes to an ISO 8583 message and back through InboxUtils.
    /// </summary>
    public class InboxUtilsTests
    {
        /// <summary>
        /// Each string property holds a different value, so a field mapped to the wrong property
        /// fails the comparison on the way back. TipoMensaje 310 becomes the message type
        /// identifier.
        /// </summary>
        private static RequerimientoParaUcfe Requerimiento()
        {
            return new RequerimientoParaUcfe
            {
                TipoMensaje = 310,
                Uuid = "6f1c2b7e-0d1e-4c56-9a1b-2d3e4f5a6b7c",
                TipoCfe = "101",
                Serie = "A",
                NumeroCfe = "15",
                IdReq = "42",
                HoraReq = "101500",
                FechaReq = "20240502",
                CodTerminal = "CAJA01",
                CodComercio = "COM01",
                Adenda = "Gracias por su compra",
                CfeXmlOTexto = "<CFE version=\"1.0\" xmlns=\"http://cfe.dgi.gub.uy\"><eTck /></CFE>",
                RutEmisor = "219999830019",
                EmailEnvioPdfReceptor = "cliente@example.com",
                TipoNotificacion = "1",
                Impresora = ""
            };
        }

        [Fact]
        public void RequestMapsToIso8583AndBackEqual()
        {
            var req = Requerimiento();
            // The second argument is the requesting user. It has no property on the request and
            // travels in its own field.
            Iso8583Message msg = InboxUtils.RequerimientoParaUcfe2Msg(req, "operador");

            Assert.Equal(310, msg.MessageTypeIdentifier);
            Assert.Equal("101", msg.Fields[InboxUtils.TipoCfe].ToString());
            Assert.Equal("operador", msg.Fields[InboxUtils.UsuarioRequerimiento].ToString());
            // An empty property is left out, not sent as an empty field.
            Assert.False(msg.Fields.Contains(InboxUtils.Impresora));

            var vuelta = InboxUtils.Msg2RequerimientoParaUcfe(msg);
            Assert.Equal(req.TipoMensaje, vuelta.TipoMensaje);
            Assert.Equal(req.Uuid, vuelta.Uuid);
            Assert.Equal(req.TipoCfe, vuelta.TipoCfe);
            Assert.Equal(req.Serie, vuelta.Serie);
            Assert.Equal(req.NumeroCfe, vuelta.NumeroCfe);
            Assert.Equal(req.IdReq, vuelta.IdReq);
            Assert.Equal(req.HoraReq, vuelta.HoraReq);
            Assert.Equal(req.FechaReq, vuelta.FechaReq);
            Assert.Equal(req.CodTerminal, vuelta.CodTerminal);
            Assert.Equal(req.CodComercio, vuelta.CodComercio);
            Assert.Equal(req.Adenda, vuelta.Adenda);
            Assert.Equal(req.CfeXmlOTexto, vuelta.CfeXmlOTexto);
            Assert.Equal(req.RutEmisor, vuelta.RutEmisor);
            Assert.Equal(req.EmailEnvioPdfReceptor, vuelta.EmailEnvioPdfReceptor);
            Assert.Equal(req.TipoNotificacion, vuelta.TipoNotificacion);
            // Empty in, null out: because an empty field is not sent, the round trip does not give
            // back the empty string.
            Assert.Null(vuelta.Impresora);
        }
    }
}
