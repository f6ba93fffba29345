/*
 * Holds string constants: templates in .NET composite format syntax, whose numbered placeholders
 * such as {0} are filled in by a formatting call, and fixed texts with no placeholders. A format
 * call needs more arguments than the template's highest index, or it throws FormatException.
 */
namespace GestionCFE
{
    /// <summary>Texts of the customers and suppliers screen (ClientController): its log lines and messages.</summary>
    public static class Textos
    {
        public const string CLIENTSEARCH_TEXT = "CLIENTSEARCH TEXT {0} {1} {2} {3}";
        public const string CLIENTSEARCH_TEXT2 = "CLIENTSEARCH TEXT2 {0} {1} {2}";
        public const string CONSULTANDO_CFE_EMITIDOS_COBRANZA = "CONSULTANDO CFE EMITIDOS COBRANZA {0} {1}";
        public const string CONSULTANDO_CFE_PEND_CANCEL = "CONSULTANDO CFE PEND CANCEL {0} {1}";
        public const string CONSULTANDO_CFE_REC_COBRANZA = "CONSULTANDO CFE REC COBRANZA {0} {1}";
        public const string CONSULTANDO_DOMICILIOS = "CONSULTANDO DOMICILIOS {0} {1} {2}";
        public const string CONSULTANDO_PENDIENTES_INICIALIZACION = "CONSULTANDO PENDIENTES INICIALIZACION {0} {1}";
        public const string CONSULTA_RUT_ER0R = "CONSULTA RUT ER0R";
        public const string CONSULTA_RUT_ER1 = "CONSULTA RUT ER1";
        public const string CUST_DEL_ERROR = "CUST DEL ERROR";
        /// <summary>
        /// Members without placeholders are fixed texts; formatting one with extra arguments leaves
        /// it unchanged, since unused arguments are ignored.
        /// </summary>
        public const string CreError0 = "CreError0";
        public const string CreatingClient = "CreatingClient {0} {1} {2}";
        public const string DELETING_CLIENT_ID_TEXT = "DELETING CLIENT ID TEXT {0} {1}";
        public const string ERR = "ERR";
        public const string ERROR_SERVIDOR_DGI = "ERROR SERVIDOR DGI";
        public const string ErrorServidor = "ErrorServidor";
        /// <summary>
        /// Takes four arguments, {0} to {3}; the next constant differs by a doubled underscore and
        /// a doubled space and takes five, so the two are not interchangeable.
        /// </summary>
        public const string GET_CLIENTS_FILTRADOS_TEXT = "GET CLIENTS FILTRADOS TEXT {0} {1} {2} {3}";
        public const string GET_CLIENTS__FILTRADOS_TEXT = "GET CLIENTS  FILTRADOS TEXT {0} {1} {2} {3} {4}";
        public const string GET_CLIENT_ID_TEXT = "GET CLIENT ID TEXT {0} {1} {2}";
        public const string GET_prov_ID_TEXT = "GET prov ID TEXT {0} {1}";
        public const string GetClientsForGet = "GetClientsForGet {0} {1}";
        public const string GetClientsForRecibo = "GetClientsForRecibo {0} {1} {2} {3}";
        public const string ImportingClient = "ImportingClient {0} {1} {2}";
        public const string InitializationError = "InitializationError";
        public const string InitializationNCError = "InitializationNCError";
        public const string InitializationNCPostError = "InitializationNCPostError";
        public const string InitializationPostError = "InitializationPostError";
        public const string PUEDE_CONTINUAR_INGRESO_REMITO = "PUEDE CONTINUAR INGRESO REMITO";
        public const string PostRecibosProveedorStringError = "PostRecibosProveedorStringError";
        public const string RUT_INVALIDO = "RUT INVALIDO";
        public const string RUT_SIN_ACT_ECO = "RUT SIN ACT ECO";
        public const string TIPO_NO_IMPLEMENTADO = "TIPO NO IMPLEMENTADO";
        /// <summary>
        /// Takes three arguments, {0} to {2}, like CreatingClient and ImportingClient.
        /// </summary>
        public const string UPDATING_CLIENT_TEXT = "UPDATING CLIENT TEXT {0} {1} {2}";
    }
}
