using System.Collections.Generic;

namespace BelreVex.Cfe.Core
{
    // Response codes and texts that the POS/ERP processor (PosErpProcessor*.cs) answers with. No
    // file holds their values: the codes are two-character ISO 8583 field-39 codes like the
    // literals beside them ("00" accepted, "96" internal error), one distinct code per name, and
    // the texts are written from the names. ER19049 (the CFE not yet accepted by DGI) is "99",
    // the code PosErpProcessor.CaeData answers a CFE still waiting for DGI with.

    /// <summary>Codes (ERnnnnn) and texts (ERnnnnnX) of the signed-CFE request.</summary>
    internal static class CRET
    {
        public const string ER00000 = "00";
        public const string ER19000 = "30";
        public const string ER19001 = "05";
        public const string ER19004 = "31";
        public const string ER19049 = "99";

        public const string ER19000F = "El tipo de CFE no es válido.";
        public const string ER19000FF = "El campo 5 no es un número válido.";
        public const string ER19001M = "La caja no está habilitada para enviar CFE firmados.";
        public const string ER19001F = "La empresa todavía no salió a producción.";
        public const string ER19017 = "El campo 11 no es un número válido.";
        public const string ER19030 = "La firma del CFE no es válida.";
        public const string ER19031 = "No se pudieron leer los datos del CFE.";
        public const string ER19032 = "Falta el campo 61.";
        public const string ER19033 = "El RUT emisor del CFE no es el de la empresa.";
        public const string ER19034 = "El CFE ya fue ingresado con otro contenido.";
        public const string ER19043V = "Certificado no vigente";
        public const string ER19049V = "RUT/BPS del certificado inválido";
        public const string ER19051V = "RUT/BPS del certificado distinto al de la empresa";
        public const string ER19049F = "El RUT/BPS del certificado de firma ({0}) no corresponde {1}.";
        public const string ER19049FR = "a la empresa con RUT {0}";
        public const string ER19050FS = "ruc{0}";
        public const string ER19050FB = "bps{0}";
        public const string ErrorEnXmlSinNotasInvalidacion = "CFE {0}-{1} del {2:dd/MM/yyyy} ingresado en un período ya cerrado.";
    }

    internal static class TrxResults
    {
        public const string Ptl002_NegocioRechazado = "002";
        public const string Ptl070_FormatoMensajeInvalido = "070";
    }

    internal static class CfeMessageError
    {
        public const string INVALID_DATA = "13";
        public const string UNSUCCESSFULL_OPERATION = "06";
    }

    internal static class TrxMessages
    {
        public const string MensajeObligatorioIncompleto = "34";
    }

    internal static class Iso8583Fields
    {
        /// <summary>The field that carries the response code.</summary>
        public const string Response_Code = "39";
    }

    internal static class Iso8583TransactionResult
    {
        public const string CodigoOk_ResultadoOk = "00";
    }

    internal static class CfeErpResponseMessages
    {
        public const string CodigoDocumentoConObservacionDgi = "OB";
    }

    internal static class Cadenas
    {
        // A batch line starts with one of the given message types and a '|'.
        public const string REGEX_EXPRESION_LINEA_TRANSACCION = "^(?:";
        public const string REGEX_NO_DELIMITADORES = "|";
        public const string REGEX_EXPRESION_CAMPOS_SECOND_OR_NEXT = @")\|.*$";
    }

    /// <summary>Internal messages: a key gives its response code and its text.</summary>
    internal static class CfeInternalMessagesManager
    {
        public const int CodigoMensajeInternoNumeroInvalido = 1;
        public const int CodigoMensajeInternoDocumentoYaIngresado = 2;
        public const int CodigoMensajeInternoDocumentoIdenticoYaIngresado = 3;
        public const string CodigoDescripcionErrorInesperado = "Error inesperado al procesar el mensaje.";

        private static readonly Dictionary<int, KeyValuePair<string, string>> mensajes = new Dictionary<int, KeyValuePair<string, string>>
        {
            { CodigoMensajeInternoNumeroInvalido, new KeyValuePair<string, string>("12", "El número del comprobante no es válido.") },
            { CodigoMensajeInternoDocumentoYaIngresado, new KeyValuePair<string, string>("94", "El documento ya fue ingresado.") },
            { CodigoMensajeInternoDocumentoIdenticoYaIngresado, new KeyValuePair<string, string>("94", "Un documento idéntico ya fue ingresado.") },
        };

        public static string GetCodigoErrorMensajeInterno(int codigo)
        {
            return mensajes[codigo].Key;
        }

        public static string GetDescripcionMensajeInterno(int codigo)
        {
            return mensajes[codigo].Value;
        }
    }

    internal static class HandlingService
    {
        /// <summary>Response message types: the request's type plus one.</summary>
        public enum MessageHandlingId
        {
            ConsultarCfeResponse = 671,
            EnviarBatchResponse = 701,
            ConsultarEstadoBatchResponse = 711,
            ObtenerBatchResponse = 721,
            GuardarTransaccionTarjetaResponse = 901,
        }
    }
}
