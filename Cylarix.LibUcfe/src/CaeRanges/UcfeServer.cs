using System;
using Trx.Messaging.Iso8583;
using Cylarix.LibUcfe.Controllers;

namespace CaeRanges
{
    /// <summary>
    /// The UCFE server as the point of sale's background jobs see it: each request is packed, sent
    /// over the point of sale's server link and its response handled by the request itself.
    /// </summary>
    internal class UcfeServer
    {
        private readonly ServerController controller;

        public UcfeServer(ServerController controller)
        {
            this.controller = controller;
        }

        /// <summary>The link is started and connected.</summary>
        public bool IsActive
        {
            get { return controller.IsStarted && controller.Channel.IsConnected; }
        }

        /// <summary>
        /// Sends the request and returns what its HandleResponse makes of the answer; null when no
        /// answer came within the timeout (milliseconds).
        /// </summary>
        public object SendRequest(CaeRangeRequestBase request, int timeout)
        {
            var sent = controller.Channel.SendExpectingResponse(request.CreateRequestMessage(), timeout, false, null);
            if (!sent.Successful)
                throw new ApplicationException("Could not send the request to the UCFE server: " + (sent.Message ?? sent.Error?.Message));
            if (!sent.Request.WaitResponse())
                return null;
            return request.HandleResponse((Iso8583Message)sent.Request.ReceivedMessage);
        }
    }

    /// <summary>Messages of the CAE range jobs' log (their resource file is not in these sources).</summary>
    internal static class Resources
    {
        public const string ErrorControlandoColaSolicitudRangosCAE = "Error controlando la cola de solicitudes de rangos CAE.";
        public const string ErrorControlandoRangosCAEDisponibles = "Error controlando los rangos CAE disponibles.";
        public const string ErrorObteniendoSolicitudRangosCAE = "Error obteniendo la solicitud de rangos CAE: {0}";
    }
}
