/*
 * Tests MeliApiService against LocalHttpStandIn, whose HttpClient BaseAddress sends relative paths
 * such as /orders/search to the local server. One test answers the token refresh with new tokens
 * and every other path with a fixed order page. It checks the JSON mapping of the order and that
 * the refreshed access token signs the next call. The other test answers every request with 400
 * and checks that a refused refresh yields null and leaves the stored credentials unchanged.
 */
using System;
using System.Net.Http;
using BelreVex.Cfe.Core.MercadoLibre.Entities;
using HttpParamsUtility;
using MercadoLibre.SDK;
using MercadoLibre.SDK.Meta;
using Xunit;

namespace UcfeSuite.Tests.Wsclients
{
    /// <summary>
    /// The MercadoLibre API client against a local stand-in of the API on 127.0.0.1 (the
    /// HttpClient's BaseAddress points it there).
    /// </summary>
    [Collection(UcfeSuite.Tests.Common.ServiciosWcfLocales.Nombre)]
    public class MercadoLibreApiServiceTests
    {
        /// <summary>
        /// One order whose numeric ids are read as strings, with a decimal unit price and refund,
        /// and paging whose total of 51 exceeds its limit of 50.
        /// </summary>
        private const string OrderPage = "{\"results\":[{\"id\":2000007001,\"pack_id\":null,\"status\":\"paid\",\"date_created\":\"2026-12-01T10:00:00.000-03:00\",\"currency_id\":\"UYU\","
            + "\"order_items\":[{\"item\":{\"id\":\"MLU1\",\"title\":\"Mate\",\"seller_sku\":\"M-1\"},\"quantity\":2,\"unit_price\":150.5}],"
            + "\"payments\":[{\"transaction_amount_refunded\":20}],\"shipping\":{\"id\":44001},\"buyer\":{\"id\":9,\"buyer_billing_info\":{\"id\":\"BI-9\"}},\"tags\":[\"pack_order\"]}],"
            + "\"paging\":{\"total\":51,\"offset\":0,\"limit\":50}}";

        private static MeliApiService Service(LocalHttpStandIn meli)
        {
            return new MeliApiService(new HttpClient { BaseAddress = new Uri(meli.Url) })
            {
                // The credentials start with refresh token TG-1 and no access token.
                Credentials = new MeliCredentials(MeliSite.Uruguay, 123, "secreto", refreshToken: "TG-1")
            };
        }

        [Fact]
        public void TheRefreshedTokenSignsTheOrderSearchWhoseOrdersAreReadInFull()
        {
            // Only the exact path /oauth/token gets the token reply; every other path, including
            // the search, gets OrderPage.
            using (var meli = new LocalHttpStandIn(r => r.PathAndQuery == "/oauth/token"
                ? Tuple.Create(200, "application/json", "{\"access_token\":\"APP-2\",\"token_type\":\"bearer\",\"refresh_token\":\"TG-2\"}")
                : Tuple.Create(200, "application/json", OrderPage)))
            {
                MeliApiService service = Service(meli);

                // .Result blocks until the refresh finishes, so the search that follows is made
                // after the new token has been stored.
                Assert.Equal("TG-2", service.RefreshAccessToken().Result.RefreshToken);
                OrderSearchPage page = service.GetAsync<OrderSearchPage>("/orders/search", new HttpParams().Add("seller", 42).Add("offset", 0)).Result;

                Assert.Equal(51, page.Paging.Total);
                Order order = page.Result[0];
                Assert.Equal("2000007001", order.Id);
                Assert.Equal("44001", order.Shipping.Id);
                Assert.Equal("BI-9", order.Buyer.BuyerBillingInfo.Id);
                Assert.Equal("Mate", order.OrderItems[0].Item.Title);
                Assert.Equal(150.5m, order.OrderItems[0].UnitPrice);
                Assert.Equal(20m, order.Payments[0].TransactionAmountRefunded);
                // Requests keeps arrival order: index 0 is the refresh and index 1 is the search.
                LocalHttpStandIn.Received[] requests = meli.Requests.ToArray();
                Assert.Contains("grant_type=refresh_token", requests[0].Body);
                Assert.Contains("refresh_token=TG-1", requests[0].Body);
                Assert.Equal("/orders/search?seller=42&offset=0", requests[1].PathAndQuery);
                // APP-2 comes only from the refresh reply, so this header shows that the service
                // stored the token and used it.
                Assert.Equal("Bearer APP-2", requests[1].Headers["Authorization"]);
            }
        }

        [Fact]
        public void ARefusedRefreshGivesNullAndKeepsTheStoredTokens()
        {
            // Every request, including the refresh, gets a 400 with an invalid_grant error.
            using (var meli = new LocalHttpStandIn(r => Tuple.Create(400, "application/json", "{\"error\":\"invalid_grant\"}")))
            {
                MeliApiService service = Service(meli);

                Assert.Null(service.RefreshAccessToken().Result);
                Assert.Equal("TG-1", service.Credentials.RefreshToken);
                // No access token was stored before, and the refused refresh adds none.
                Assert.Null(service.Credentials.AccessToken);
            }
        }
    }
}
