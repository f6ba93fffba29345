namespace BelreVex.Cfe.Core
{
    // Codes (..._INV, MSG_FORMAT_INVALIDO) and texts of the checks of the terminal, branch and
    // company that a POS/ERP request names; no file holds their values (see PosErpProcessorCodes.cs).
    public partial class PosErpProcessor
    {
        private const string MSG_FORMAT_INVALIDO = "12";
        private const string MSG_CAJA_INFORMADA_INV = "58";
        private const string MSG_COMERCIO_INFORMADO_INV = "03";
        private const string MSG_MENSAJE_NO_SOPORTADO = "Mensaje no soportado.";
        private const string MSG_CAJA_INFORMADA_NO_EXISTE = "La caja informada no existe.";
        private const string MSG_CAJA_INFORMADA_DESHABILITADA = "La caja informada está deshabilitada.";
        private const string MSG_COMERCIO_INFORMADO_NO_PERTENECE = "El comercio informado no es el de la caja.";
        private const string MSG_COMERCIO_INFORMADO_DESHABILITADA = "El comercio informado está deshabilitado.";
        private const string MSG_EMPRESA_FIRMA_DESHABILITADA = "La empresa del comercio está deshabilitada.";
        private const string MSG_SUCURSAL_ID_ERROR_CODER = "No se encontró la sucursal {0} de la caja {1}.";
        private const string MSG_EMPRESA_FIRMA_NO_ENCONTRADA_POR_ID_CODER = "No se encontró la empresa {0} de la sucursal {1} (comercio {2}).";
    }
}
