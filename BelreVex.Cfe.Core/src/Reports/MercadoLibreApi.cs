/*
 * Wraps MercadoLibre REST calls for a company account. RefreshActualsTokenAndGetMeliApiService
 * exchanges the stored refresh token for new credentials, saves the rotated token, and returns a
 * MeliApiService. The query methods take such a service, build a request path from StringTable
 * fragments plus an id, issue a GET, log the outcome through LogRequest, and deserialize the body
 * on success. Several methods treat 404 as "no data" and return their initial value. Other
 * failures throw an Exception whose message is the response body.
 */
namespace Reports
{
    using HtmlAgilityPack;
    using HttpParamsUtility;
    using MercadoLibre.SDK;
    using MercadoLibre.SDK.Models;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Collections.Generic;
    using System.Web;
    using Trx.Logging;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Core;
    using BelreVex.Cfe.Core.MercadoLibre.Entities;

    /// <summary>
    /// Implementacion de logica para integracion con MercadoLibre.
    /// </summary>
    internal class MercadoLibreApi
    {

	   /// <summary>
	   /// Realiza la consulta a mercado libre para obtener el access_token
	   /// </summary>
	   /// <param name="empresa">Empresa</param>
	   internal static MeliApiService RefreshActualsTokenAndGetMeliApiService(Empresa empresa)
	   {

		  // Item1 is converted with Convert.ToInt64 below, so a client id that is not numeric
		  // throws FormatException while the credentials are being built.
		  Tuple<string, string> clientIdSecret = ServiciosUcfe.ObtenerClientIdSecretMercadoLibreOauth();

		  // The credentials hold only the decrypted stored refresh token for the Uruguay site, so
		  // the refresh below has to run before the service is usable for queries.
		  MeliApiService meliApiService = new MeliApiService(new HttpClient())
		  {
			 Credentials = new MeliCredentials(MercadoLibre.SDK.Meta.MeliSite.Uruguay, Convert.ToInt64(clientIdSecret.Item1), clientIdSecret.Item2,
			 refreshToken: CryptoHelper.DecryptToString(empresa.RefreshTokenOauthMercadoLibre))
		  };

		  // .Result blocks on the async refresh, so a faulted task surfaces here as an
		  // AggregateException rather than as the inner exception.
		  TokenResponse result = meliApiService.RefreshAccessToken().Result;

		  // A null response stops the method, so no service is returned without a refreshed token.
		  if (result == null)
			 throw new ApplicationException("No se pudo refrescar el token access_token_Mercado_Libre");

		  // Este nuevo refresh token es el que hay que guardar en la BD
		  empresa.RefreshTokenOauthMercadoLibre = CryptoHelper.EncryptString(result.RefreshToken);
		  // Only the token field is copied onto a copy fetched by Id, and only that copy is
		  // updated. Other unsaved changes on the caller's empresa are not written by this call,
		  // but its token field is kept in step.
		  Empresa bdEmpresa = Empresa.Get(empresa.Id);
		  bdEmpresa.RefreshTokenOauthMercadoLibre = empresa.RefreshTokenOauthMercadoLibre;
		  bdEmpresa.Update();

		  // The same instance that performed the refresh is returned to the caller.
		  return meliApiService;

	   }


	   /// <summary>
	   /// Busca las ordenes en el rango de fechas indicado, paginando por offset y limit.
	   /// </summary>
	   internal static async System.Threading.Tasks.Task<OrderSearchPage> BuscarOrdenes(MeliApiService meliApiService, string sellerId, DateTime fechaDesde, DateTime fechaHasta, int offset, int limit, ILogger logger)
	   {

		  // On success this value is replaced, and on failure the method throws, so this empty
		  // page itself is never returned.
		  OrderSearchPage result = new OrderSearchPage();

		  // Both dates use the same format string, and offset and limit are sent unchanged. Each
		  // call fetches one page; for example, with limit 50 the caller asks for offsets 0, 50,
		  // 100 to walk the range.
		  HttpParams parameters = new HttpParams()
			 .Add(StringTable.Get(415814), sellerId)
			 .Add(StringTable.Get(415827), fechaDesde.ToString(StringTable.Get(12183)))
			 .Add(StringTable.Get(415884), fechaHasta.ToString(StringTable.Get(12183)))
			 .Add(StringTable.Get(415937), offset)
			 .Add(StringTable.Get(415950), limit);

		  string request = StringTable.Get(415961);
		  // Query values travel in the HttpParams argument; the third argument, the tuple list
		  // used by ConsultarCostoEnvio, is null here.
		  var response = await meliApiService.GetAsync(request, parameters, null);

		  if (response.IsSuccessStatusCode)
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();

			 // The parameters' text is passed in LogRequest's usr slot, so the logged "Usuario"
			 // line shows the query rather than a user.
			 LogRequest(logger, StringTable.Get(142756), request, parameters.ToString(), response.StatusCode, responseContent);

			 result = MeliApiService.Deserialize<OrderSearchPage>(responseContent);

			 return result;
		  }
		  else
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, parameters.ToString(), response.StatusCode, responseContent);
			 // There is no 404 branch here, so any non-success status, including not found, throws
			 // with the raw body as its message.
			 throw new Exception(responseContent);
		  }

	   }


	   /// <summary>
	   /// Consulta una pagina de ordenes a partir del codigo indicado.
	   /// </summary>
	   internal static async System.Threading.Tasks.Task<OrderSearchPage> ConsultarOrdenesPorCodigo(MeliApiService meliApiService, string codigo, ILogger logger)
	   {

		  // Unlike BuscarOrdenes, this freshly constructed page is what a 404 returns, so callers
		  // get an empty page instead of an exception.
		  OrderSearchPage result = new OrderSearchPage();

		  // codigo is concatenated between two fixed fragments without escaping.
		  string request = StringTable.Get(415733) + codigo + StringTable.Get(415782);
		  var response = await meliApiService.GetAsync(request);

		  if (response.IsSuccessStatusCode)
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
			 result = MeliApiService.Deserialize<OrderSearchPage>(responseContent);
		  }
		  else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
		  {
			 // On 404 the body is not read, and empty content is logged.
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, "");
		  }
		  else
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
			 throw new Exception(responseContent);
		  }

		  return result;

	   }


	   /// <summary>
	   /// Writes one multi-line Debug message per call. Every caller in this class passes the same
	   /// code, and usr receives either the query text or an empty string.
	   /// </summary>
	   internal static void LogRequest(ILogger logger, string code, string uri, string usr, System.Net.HttpStatusCode status, string contenido = "")
	   {

		  logger.Debug(string.Format("ApiMercadoLibre.{0}: Recibido Uri: {1} \r\nUsuario: {2} \r\nStatus: {3} \r\nContenido: {4}", code, uri, usr, status, contenido));

	   }


	   //https://developers.mercadolibre.com.uy/es_ar/busca-detalles-del-pedido

	   /// <summary>
	   /// https://developers.mercadolibre.com.uy/es_ar/busca-detalles-del-pedido#Obter-detalhes-do-pedido
	   /// </summary>
	   internal static async System.Threading.Tasks.Task<Order> ConsultarOrderDetail(MeliApiService meliApiService, string orderId, ILogger logger)
	   {

		  // orderId goes into the path as given. With no 404 branch, a missing order throws
		  // instead of returning null.
		  string request = $"/orders/{orderId}";
		  var response = await meliApiService.GetAsync(request);

		  if (response.IsSuccessStatusCode)
		  {

			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);

			 return MeliApiService.Deserialize<Order>(responseContent);
		  }
		  else
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);

			 throw new Exception(responseContent);

		  }

	   }


	   /// <summary>
	   /// Consulta los detalles de la orden.
	   /// </summary>
	   internal static async System.Threading.Tasks.Task<List<OrderDetails>> ConsultarDetallesOrden(MeliApiService meliApiService, string orderId, ILogger logger)
	   {

		  List<OrderDetails> result = null;

		  return result;

	   }


	   /// <summary>
	   /// Consulta el costo de envio.
	   /// </summary>
	   /// <param name="meliApiService"></param>
	   /// <param name="shipmentId"></param>
	   /// <param name="logger"></param>
	   internal static async System.Threading.Tasks.Task<Shipment> ConsultarCostoEnvio(MeliApiService meliApiService, string shipmentId, ILogger logger)
	   {

		  // This stays null on 404, so callers must handle a null Shipment.
		  Shipment shipment = null;

		  // This extra query pair is passed as the third GetAsync argument, separate from any
		  // HttpParams.
		  List<Tuple<string, string>> queryParams = new List<Tuple<string, string>>() {
			  new Tuple<string, string>("include_attribute", "weight_cost")
		  };


		  // This uses the same path prefix as ConsultarPackaging, which only appends a suffix
		  // after the id.
		  string request = StringTable.Get(415699) + shipmentId;
		  var response = await meliApiService.GetAsync(request, null, queryParams);

		  if (response.IsSuccessStatusCode)
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);

			 shipment = MeliApiService.Deserialize<Shipment>(responseContent);

		  }
		  else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
		  {
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, "");
		  }
		  else
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
			 throw new Exception(responseContent);
		  }

		  return shipment;

	   }


	   /// <summary>
	   /// Consulta de caja (packaging-type)
	   /// </summary>
	   /// <param name="meliApiService"></param>
	   /// <param name="shipmentId"></param>
	   /// <param name="logger"></param>
	   internal static async System.Threading.Tasks.Task<List<PackOrderItem>> ConsultarPackaging(MeliApiService meliApiService, string shipmentId, ILogger logger)
	   {

		  // Starting from an empty list means a 404 returns an empty list rather than null.
		  List<PackOrderItem> packOrderItems = new List<PackOrderItem>();

		  string request = StringTable.Get(415699) + shipmentId + StringTable.Get(415720);
		  var response = await meliApiService.GetAsync(request);

		  if (response.IsSuccessStatusCode)
		  {

			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
			 packOrderItems = MeliApiService.Deserialize<List<PackOrderItem>>(responseContent);

		  }
		  else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
		  {
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, "");
		  }
		  else
		  {

			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
			 throw new Exception(responseContent);
		  }

		  return packOrderItems;

	   }


	   /// <summary>
	   /// Informa la entrega del envio con el numero de seguimiento indicado.
	   /// </summary>
	   /// <param name="meliApiService"></param>
	   /// <param name="trackingNumber"></param>
	   /// <param name="logger"></param>
	   internal static async void ConsultaDeliverShipment(MeliApiService meliApiService, string trackingNumber, ILogger logger)
	   {

		  // Because the method is async void, the caller continues without waiting and receives no
		  // result or exception from it.
		  string request = StringTable.Get(415988) + trackingNumber + StringTable.Get(416001);
		  var response = await meliApiService.GetAsync(request);

		  // The success body is read and discarded. A 404 ends without logging, and any other
		  // status logs the response body.
		  if (response.IsSuccessStatusCode)
		  {

			 await response.Content.ReadAsStringAsync();

		  }
		  else if (response.StatusCode != System.Net.HttpStatusCode.NotFound)
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
		  }


	   }
	   /// <summary>
	   /// https://developers.mercadolibre.com.uy/es_ar/facturacion-de-productos
	   /// </summary>
	   /// <param name="meliApiService"></param>
	   /// <param name="billingInfoId"></param>
	   /// <param name="logger"></param>
	   internal static async System.Threading.Tasks.Task<BillingInfo> ConsultaBillingInfo(MeliApiService meliApiService, string billingInfoId, ILogger logger)
	   {

		  // This stays null on 404, so callers must check for null before using the billing info.
		  BillingInfo result = null;
		  
		  string request = StringTable.Get(415650) + billingInfoId;
		  var response = await meliApiService.GetAsync(request);

		  if (response.IsSuccessStatusCode)
		  {


			 string responseContent = await response.Content.ReadAsStringAsync();

			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);
			 // Billing info is parsed by BillingInfoDeserializer instead of
			 // MeliApiService.Deserialize, which the other methods use.
			 result = BillingInfoDeserializer.Deserialize(responseContent);
		  }
		  else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
		  {
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, "");
		  }
		  else
		  {
			 string responseContent = await response.Content.ReadAsStringAsync();
			 LogRequest(logger, StringTable.Get(142756), request, "", response.StatusCode, responseContent);

			 throw new Exception(response.Content.ReadAsStringAsync().Result);
		  }

		  return result;

	   }
    }
}
