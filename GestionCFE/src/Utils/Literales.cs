/*
 * Holds the fixed pieces that the Microsoft sign-in callback joins. The token endpoint is the
 * login host, then the tenant segment, then the v2.0 token path. The request body is a
 * form-encoded string built by appending client_id, return_url, the code with
 * grant_type=authorization_code, redirect_uri and client_secret. The call is an HTTP POST, and the
 * access token is read from the answer under access_token.
 */
namespace GestionCFE.Utils
{
    /// <summary>
    /// Fixed texts of the Microsoft sign-in callback (MicrosoftController): the session keys, the
    /// state's parts, and the OAuth 2.0 token request of the Microsoft identity platform.
    /// </summary>
    public static class Literales
    {
        public const string MicrosoftAuthStateLiteral = "MicrosoftAuthState";
        public const string MicrosoftStateParamSeparator = "|";
        public const string MicrosoftReturnUrlKeyBackoffice = "Backoffice";
        public const string MicrosoftReturnUrlKeyClientes = "Clientes";
        public const string MicrosoftResultTokenBackofficeSessionKey = "MicrosoftTokenBackoffice";
        public const string MicrosoftResultTokenClientesSessionKey = "MicrosoftTokenClientes";

        public const string MicrosoftLoginUrl = "https://login.microsoftonline.com/";
        public const string MicrosoftTokenPathSegment = "common";
        public const string MicrosoftOAuthTokenAPI = "/oauth2/v2.0/token";
        public const string MicrosoftAuthorizePayMVCRedirectUri = "/Microsoft/Autorizar";
        /// <summary>
        /// Only client_id has no leading ampersand, so it must open the body; every later piece
        /// starts with its own ampersand.
        /// </summary>
        public const string MicrosoftTokenBodyClientId = "client_id=";
        public const string MicrosoftTokenBodyReturnUrl = "&return_url=";
        public const string MicrosoftTokenBodyCode = "&grant_type=authorization_code&code=";
        public const string MicrosoftTokenBodyRedirectUri = "&redirect_uri=";
        public const string MicrosoftTokenBodyClientSecret = "&client_secret=";
        public const string MicrosoftTokenResponseKeyAccessToken = "access_token";
        public const string HTTPPOST = "POST";

        public const string MicrosoftOAuthAuthorizeErrorOcurredLiteral = "Error al autorizar el acceso con Microsoft";
    }
}
