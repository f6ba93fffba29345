// Credentials, site and token types of the MercadoLibre API client (MeliApiService), written from
// their callers (MercadoLibreApi, IMeliApiService).
using System;
using System.Text.Json.Serialization;

namespace MercadoLibre.SDK
{
    public class MeliCredentials
    {
        public MeliCredentials(Meta.MeliSite site, long clientId, string clientSecret, string accessToken = null, string refreshToken = null)
        {
            Site = site;
            ClientId = clientId;
            ClientSecret = clientSecret;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        public Meta.MeliSite Site { get; }

        public long ClientId { get; }

        public string ClientSecret { get; }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}

namespace MercadoLibre.SDK.Meta
{
    /// <summary>
    /// Country sites; each has its own sign-in (authorization) domain.
    /// </summary>
    public enum MeliSite
    {
        Uruguay
    }
}

namespace MercadoLibre.SDK.Models
{
    /// <summary>
    /// Answer of the OAuth token resource (/oauth/token).
    /// </summary>
    public class TokenResponse
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }

        [JsonPropertyName("refresh_token")]
        public string RefreshToken { get; set; }
    }
}

namespace MercadoLibre.SDK.Entities
{
    /// <summary>
    /// The tokens after they changed (TokensChangedEventHandler).
    /// </summary>
    public class MeliTokenEventArgs : EventArgs
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
