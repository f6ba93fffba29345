// Client of MercadoLibre's HTTP API (an outside server), written from its callers (IMeliApiService,
// MercadoLibreApi): requests go to the HttpClient's BaseAddress, else to the appSettings key
// "MercadoLibre.ApiUrl", else to MercadoLibre's public API; they are signed with the access token
// of Credentials, and tokens come from /oauth/token.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using HttpParamsUtility;
using MercadoLibre.SDK.Meta;
using MercadoLibre.SDK.Models;

namespace MercadoLibre.SDK
{
    /// <summary>
    /// Each instance holds one HttpClient and one mutable Credentials. The token methods write new
    /// tokens back into that Credentials object, and every later request of the same instance sends
    /// the updated access token.
    /// </summary>
    public class MeliApiService : IMeliApiService
    {
        // The API names its fields in snake_case and sends ids as numbers that the entities keep as strings.
        private static readonly JsonSerializerOptions ReadOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Converters = { new NumberAsStringConverter() }
        };

        private readonly HttpClient httpClient;

        public MeliApiService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Must be set before AuthorizeAsync or RefreshAccessToken, which read ClientId,
        /// ClientSecret and RefreshToken from it. When it is null or has no access token, requests
        /// go out without an Authorization header.
        /// </summary>
        public MeliCredentials Credentials { get; set; }

        private Uri ApiAddress => httpClient.BaseAddress ?? new Uri(System.Configuration.ConfigurationManager.AppSettings["MercadoLibre.ApiUrl"] ?? "https://api.mercadolibre.com/");

        public string GetAuthUrl(long clientId, MeliSite site, string redirectUri, string state)
        {
            // redirectUri and state are escaped, and a null state becomes empty. The sign-in page
            // later returns a code to redirectUri, and AuthorizeAsync trades that code for tokens.
            return "https://auth.mercadolibre.com.uy/authorization?response_type=code&client_id=" + clientId
                + "&redirect_uri=" + Uri.EscapeDataString(redirectUri) + "&state=" + Uri.EscapeDataString(state ?? string.Empty);
        }

        public async Task<bool> AuthorizeAsync(string code, string redirectUri)
        {
            // True only when the server accepted the code, in which case the tokens are already
            // stored in Credentials.
            return await RequestTokenAsync(new Dictionary<string, string>
            {
                { "grant_type", "authorization_code" },
                { "client_id", Credentials.ClientId.ToString() },
                { "client_secret", Credentials.ClientSecret },
                { "code", code },
                { "redirect_uri", redirectUri }
            }).ConfigureAwait(false) != null;
        }

        /// <summary>
        /// Trades the refresh token of Credentials for new tokens, which replace the old ones.
        /// Returns null when the server refuses.
        /// </summary>
        public Task<TokenResponse> RefreshAccessToken()
        {
            return RequestTokenAsync(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "client_id", Credentials.ClientId.ToString() },
                { "client_secret", Credentials.ClientSecret },
                { "refresh_token", Credentials.RefreshToken }
            });
        }

        /// <summary>
        /// Posts the form URL-encoded to /oauth/token. On a non-success status it returns null and
        /// leaves Credentials as it was; on success it overwrites both tokens, so a refresh
        /// replaces the refresh token too.
        /// </summary>
        private async Task<TokenResponse> RequestTokenAsync(Dictionary<string, string> form)
        {
            using (HttpResponseMessage response = await httpClient.PostAsync(new Uri(ApiAddress, "/oauth/token"), new FormUrlEncodedContent(form)).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                    return null;
                // This uses default options rather than ReadOptions, because TokenResponse maps
                // its fields with JsonPropertyName.
                TokenResponse token = JsonSerializer.Deserialize<TokenResponse>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                Credentials.AccessToken = token.AccessToken;
                Credentials.RefreshToken = token.RefreshToken;
                return token;
            }
        }

        public Task<HttpResponseMessage> GetAsync(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null)
        {
            return SendAsync(HttpMethod.Get, resource, parameters, null, headers);
        }

        public async Task<T> GetAsync<T>(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null)
        {
            return await ReadAsync<T>(await GetAsync(resource, parameters, headers).ConfigureAwait(false)).ConfigureAwait(false);
        }

        public Task<HttpResponseMessage> PostAsync(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null)
        {
            return SendAsync(HttpMethod.Post, resource, parameters, content, headers);
        }

        public async Task<T> PostAsync<T>(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null)
        {
            return await ReadAsync<T>(await PostAsync(resource, parameters, content, headers).ConfigureAwait(false)).ConfigureAwait(false);
        }

        public Task<HttpResponseMessage> PutAsync(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null)
        {
            return SendAsync(HttpMethod.Put, resource, parameters, content, headers);
        }

        public async Task<T> PutAsync<T>(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null)
        {
            return await ReadAsync<T>(await PutAsync(resource, parameters, content, headers).ConfigureAwait(false)).ConfigureAwait(false);
        }

        public Task<HttpResponseMessage> DeleteAsync(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null)
        {
            return SendAsync(HttpMethod.Delete, resource, parameters, null, headers);
        }

        public async Task<T> DeleteAsync<T>(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null)
        {
            return await ReadAsync<T>(await DeleteAsync(resource, parameters, headers).ConfigureAwait(false)).ConfigureAwait(false);
        }

        private Task<HttpResponseMessage> SendAsync(HttpMethod method, string resource, HttpParams parameters, object content, List<Tuple<string, string>> headers)
        {
            // The query is joined with "&" when resource already has one and with "?" otherwise,
            // so "items?x=1" with a=2 becomes "items?x=1&a=2".
            string query = parameters == null ? string.Empty : (resource.Contains("?") ? "&" : "?") + parameters;
            HttpRequestMessage request = new HttpRequestMessage(method, new Uri(ApiAddress, resource + query));
            if (!string.IsNullOrEmpty(Credentials?.AccessToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Credentials.AccessToken);
            if (headers != null)
            {
                // Extra headers are added without format checks and after the Authorization
                // header.
                foreach (Tuple<string, string> header in headers)
                    request.Headers.TryAddWithoutValidation(header.Item1, header.Item2);
            }
            // Content is serialized with default options, so property names go out as the C# type
            // spells them.
            if (content != null)
                request.Content = new StringContent(JsonSerializer.Serialize(content), Encoding.UTF8, "application/json");
            // The raw response goes back to the caller, who must dispose it; ReadAsync does so for
            // the typed overloads.
            return httpClient.SendAsync(request);
        }

        /// <summary>
        /// Reads an answer of the API into the entities, which name their fields for System.Text.Json.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, ReadOptions);
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            using (response)
            {
                // A non-success status throws before the body is read, and the using block still
                // disposes the response.
                response.EnsureSuccessStatusCode();
                return JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false), ReadOptions);
            }
        }

        private class NumberAsStringConverter : JsonConverter<string>
        {
            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                // A number token is kept as its raw text, so 123456789 becomes "123456789" and
                // never passes through a numeric type that could round it.
                return reader.TokenType == JsonTokenType.Number ? Encoding.UTF8.GetString(reader.ValueSpan.ToArray()) : reader.GetString();
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
            {
                // The value is written back as a JSON string, so an id read from the number 123 is
                // sent as "123".
                writer.WriteStringValue(value);
            }
        }
    }
}
