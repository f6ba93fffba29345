namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor
    {
        // Field 39 of an ERP's verdict on a received CFE (ConfirmCfeReceived): accepted, or
        // rejected with the reasons in field 40.
        private const string CFE_RECIBIDO_ESTADO_RECHAZO_COMERCIAL = "00";
        private const string CFE_RECIBIDO_ESTADO_CUMPLIDO_CON_RECHAZO_COMERCIAL = "01";
    }

    /// <summary>Names of the company parameters the POS/ERP processor reads.</summary>
    internal static class ParametroNombre
    {
        /// <summary>Merchant number printed in the CFE's QR code, with the date it applies until.</summary>
        public const string PARAM_NRO_COMERCIO_QR = "NRO_COMERCIO_QR";
    }
}

namespace BelreVex.Cfe.Core
{
    /// <summary>Texts of the POS/ERP processor's error answers (field 63).</summary>
    internal static class ResponseMessages
    {
        public const string ErrorNoEsperadoMensaje = "Error no esperado procesando el mensaje, la transacción fue anulada. Verifique operativa y parámetros del mensaje e intente nuevamente.";
    }
}
