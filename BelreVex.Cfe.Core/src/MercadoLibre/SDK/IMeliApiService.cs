/*
 * Declares the contract for an API client that holds credentials, builds an authorization URL,
 * exchanges an authorization code, and sends GET, POST, PUT and DELETE requests to a resource
 * path; a token-change event handler delegate is declared beside it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using HttpParamsUtility;
using MercadoLibre.SDK.Entities;
using MercadoLibre.SDK.Meta;
using System.Net.Http;

namespace MercadoLibre.SDK
{
    public interface IMeliApiService
    {
        MeliCredentials Credentials { get; set; }

        string GetAuthUrl(long clientId, MeliSite site, string redirectUri, string state);

        Task<bool> AuthorizeAsync(string code, string redirectUri);

        /// <summary>
        /// Each verb has two overloads: this one returns the raw HttpResponseMessage for status and
        /// header checks, the generic one a typed T; query parameters and headers may be left null.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null);

        Task<T> GetAsync<T>(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null);

        /// <summary>
        /// POST and PUT are the only verbs that also accept a content object.
        /// </summary>
        Task<HttpResponseMessage> PostAsync(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null);

        Task<T> PostAsync<T>(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null);

        Task<HttpResponseMessage> PutAsync(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null);

        Task<T> PutAsync<T>(string resource, HttpParams parameters = null, object content = null, List<Tuple<string, string>> headers = null);

        Task<HttpResponseMessage> DeleteAsync(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null);

        Task<T> DeleteAsync<T>(string resource, HttpParams parameters = null, List<Tuple<string, string>> headers = null);
    }

    public delegate void TokensChangedEventHandler(object sender, MeliTokenEventArgs e);
}
