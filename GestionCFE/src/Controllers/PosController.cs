/*
 * Charges issued electronic invoices and returns their payments through a POS web service, using
 * one of two proxies of the same contract, chosen per session by TipoPOS: one for Lannora
 * terminals and one for Pos2000. A purchase or credit-note call first checks the invoice, then
 * sends amounts in whole cents. It stores a ConfirmPurchase in the session under "ResultsConfirm"
 * and returns a PosResponse whose identifiers the caller passes back to the query or cancel
 * endpoints. The query step polls the terminal, and may confirm tax refunds, reverse or cancel the
 * operation. On final approval it saves a TransaccionPos record and clears the session entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Http;
using Gma.QrCodeNet.Encoding;
using GestionCFE.Models;
using GestionCFE.POSInterfaceService;
using GestionCFE.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Cylarix.GestionUcfe.Logging;
using ConfirmPurchaseRequest = GestionCFE.POSInterfaceService.ConfirmPurchaseRequest;
using ConfirmPurchaseResponse = GestionCFE.POSInterfaceService.ConfirmPurchaseResponse;
using PurchaseQueryRequest = GestionCFE.POSInterfaceService.PurchaseQueryRequest;
using PurchaseQueryResponse = GestionCFE.POSInterfaceService.PurchaseQueryResponse;
using PurchaseRequest = GestionCFE.POSInterfaceService.PurchaseRequest;
using PurchaseResponse = GestionCFE.POSInterfaceService.PurchaseResponse;
using PurchaseVoidRequest = GestionCFE.POSInterfaceService.PurchaseVoidRequest;
using PurchaseVoidResponse = GestionCFE.POSInterfaceService.PurchaseVoidResponse;
using ReverseResponse = GestionCFE.POSInterfaceService.ReverseResponse;
// The Lannora POS is reached through the same POS interface proxy (POSInterfaceService), at its own URL.
using POSLannora = GestionCFE.POSInterfaceService;

namespace GestionCFE.Controllers
{
  /// <summary>
  /// Web API controller whose actions read their context from the ASP.NET session: IdEmpresa,
  /// UsuarioIniciado and TipoPOS, the two endpoint URLs and the pending ConfirmPurchase. Each entry
  /// point with a Lannora and a Pos2000 variant switches on TipoPOS and returns null when the
  /// session holds any other value.
  /// </summary>
  [SessionExpireFilter]
  [ExceptionHandling]
  public class PosController : ApiController
  {
    /// <summary>
    /// Static, so it is shared by every request and session. It is built once, from the URL found
    /// by the first request that constructs the controller, and reused afterwards. While it is set,
    /// a different POSHost in a later session has no effect.
    /// </summary>
    public static POSInterfaceServiceClient client { get; set; }
    /// <summary>
    /// Second static proxy of the same service contract, used only by the Lannora methods and
    /// pointed at the session's POSHostLannora or the UrlLannoraPos setting.
    /// </summary>
    public static POSLannora.POSInterfaceServiceClient clientLannora { get; set; }

    /// <summary>
    /// Runs on every request, but builds a proxy only while its static property is still null. The
    /// URL comes from the session; if that is blank, it falls back to the Parametros setting, which
    /// is then written back into the session. Any failure is logged and swallowed, so the property
    /// stays null and the next request tries again.
    /// </summary>
    public PosController()
    {

      try
      {
        if (client == null)
        {
          string url = System.Web.HttpContext.Current.Session["POSHost"]?.ToString();

          // A missing, empty or whitespace-only session value triggers the fallback to the
          // configured URL.
          if (string.IsNullOrEmpty(url) || string.IsNullOrWhiteSpace(url))
          {
            url = Parametros.Get().UrlGeoitdPos;
            System.Web.HttpContext.Current.Session["POSHost"] = url;
          }

          Logger.Instance.Log(LogType.Info,string.Format("Url Posgaitd:" + url));

          // Transport security mode makes WCF use HTTPS for this endpoint; no message-level
          // security is added.
          client = new POSInterfaceServiceClient(
            new System.ServiceModel.BasicHttpBinding() { Security = new System.ServiceModel.BasicHttpSecurity() { Mode = System.ServiceModel.BasicHttpSecurityMode.Transport } },
            new System.ServiceModel.EndpointAddress(url));
        }

        if (clientLannora == null)
        {
          string url = System.Web.HttpContext.Current.Session["POSHostLannora"]?.ToString();

          if (string.IsNullOrEmpty(url) || string.IsNullOrWhiteSpace(url))
          {
            url = Parametros.Get().UrlLannoraPos;
            System.Web.HttpContext.Current.Session["POSHostLannora"] = url;
          }

          Logger.Instance.Log(LogType.Info, string.Format("Url LannoraPos:" + url));

          clientLannora = new POSLannora.POSInterfaceServiceClient(
            new System.ServiceModel.BasicHttpBinding() { Security = new System.ServiceModel.BasicHttpSecurity() { Mode = System.ServiceModel.BasicHttpSecurityMode.Transport } },
            new System.ServiceModel.EndpointAddress(url));
        }
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Constructor PosController", ex);
      }
    }

    /// <summary>
    /// Entry point for paying an invoice on the terminal. It requires an authorized user and a
    /// valid JSON anti-forgery token, then hands the request to the variant for the session's POS
    /// type.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [System.Web.Http.Authorize]
    [System.Web.Http.HttpPost]
    public PosResponse ProcessFinancialPurchase(ProcessCfe request)
    {
      // Unboxing needs the session to hold a boxed TipoPOS; a missing entry throws before the
      // switch is reached.
      TipoPOS tipo = (TipoPOS)System.Web.HttpContext.Current.Session["TipoPOS"];
      switch (tipo)
      {
        case TipoPOS.Lannora:
        {
          return ProcessFinancialPurchaseLannora(request);
        }
        case TipoPOS.Pos2000:
        {
          return ProcessFinancialPurchaseMisanex(request);
        }
      }

      // Reached for any TipoPOS other than the two handled above, giving the caller an empty body.
      return null;
    }

    /// <summary>
    /// Lannora purchase. It loads the invoice, refuses it if it was already paid, lacks a terminal,
    /// is on credit or is in a foreign currency. It then sends the charge synchronously and saves
    /// the values the later confirmation needs. The checks run before the try block, so a lookup
    /// failure there is not turned into a PosResponse.
    /// </summary>
    private PosResponse ProcessFinancialPurchaseLannora(ProcessCfe request)
    {
      int idEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
      Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioIniciado"];
      Logger.Instance.Log(LogType.Info, 
        string.Format("ProcessFinancialPurchase: Procesar pago con pos " + 
        "para el comprobante {0}|{1}|{2} de empresa: {3} solicitado por: {4}", 
          request.CfeType, request.Series, request.Number, idEmpresa, usuario.Login));
      PosResponse response = new PosResponse();

      // Both number bounds equal request.Number, so the filter selects exactly one invoice number.
      // Cobranza is passed through to the query as it is.
      CfeEmitidoFilterByNumber filtro = new CfeEmitidoFilterByNumber
                                        {
                                          IdEmpresa = idEmpresa,
                                          TipoCfe = request.CfeType,
                                          Serie = request.Series,
                                          NumeroDesde = request.Number,
                                          NumeroHasta = request.Number,
                                          Cobranza = request.Cobranza
                                        };

      // Asks for page 1 with page size 1. First() throws when nothing matches, and because this
      // runs outside the try block the exception leaves the method.
      CfeEmitido cfeEmitido = CfeEmitido.GetWithFilterByNumberPage(filtro, 1, 1).First();


      // Stops a second charge on an invoice already marked as paid through the POS.
      if (cfeEmitido.PagadoConPOS)
      {
        response.Success = false;
        response.Message = "El comprobante ya fue pagado con el pos";
        return response;
      }

      Empresa empresa = Empresa.Get(idEmpresa);
      // IdCaja.Value throws when the invoice has no cash register; this also happens outside the
      // try block.
      Caja caja = Caja.Get(cfeEmitido.IdCaja.Value);
      Sucursal sucursal = Sucursal.Get(caja.IdSucursal);

      // A terminal must be reachable either through the company's TerminalGroup or the register's
      // CodigoTerminalPos2000; either one on its own is enough.
      if (string.IsNullOrEmpty(empresa.TerminalGroup) && string.IsNullOrEmpty(caja.CodigoTerminalPos2000))
      {
        response.Success = false;
        response.Message = "El pos no tiene terminal asociado";
        return response;
      }

      // Credit-sale invoices are rejected. The cast to a nullable enum makes a null FormaPago
      // compare unequal to Credito, so such an invoice passes this check.
      if ((FormaPago?)cfeEmitido.FormaPago == FormaPago.Credito)
      {
        response.Success = false;
        response.Message = "No se puede pagar un comprobante a crédito con el POS";
        return response;
      }

      // Only invoices in UYU or UI may be charged; any other currency code ends here with a
      // failure message.
      if (cfeEmitido.TipoMoneda != "UYU" && cfeEmitido.TipoMoneda != "UI")
      {
        response.Success = false;
        response.Message = "El comprobante está emitido en moneda extranjera, no se puede cobrar desde el POS";
        return response;
      }

      // Local time as 17 digits: year, month, day, hour, minute, second and milliseconds. The same
      // string goes to the terminal and back to the caller in PosResponse.TransactionDateTime, for
      // use in the later query and cancel calls.
      DateTime fechaTrx = DateTime.Now;
      string transactionDate = fechaTrx.ToString("yyyyMMddHHmmssfff");
      try
      {
        // With a TerminalGroup, the POS ID is the literal "0" and the group and pinpad fields
        // identify the terminal. Without one, the register's own Pos2000 code is the POS ID.
        string terminal = string.IsNullOrEmpty(empresa.TerminalGroup) ? caja.CodigoTerminalPos2000 : "0";

        // Amounts are rounded to two decimals, multiplied by 100, rounded again and sent as
        // strings. For 1234.567 this gives 1234.57, then 123457.00, sent as "123457". Math.Round
        // uses banker's rounding, so 10.125 becomes 10.12. TaxableAmount adds the net amounts of
        // the three VAT rates before rounding. Quotas is 0 here, and the currency code is 858 for
        // both UYU and UI.
        var request1 = new POSLannora.PurchaseRequest
        {
          PosID = terminal,
          SystemId = empresa.SystemId,
          Branch = sucursal.CodigoComercio,
          ClientAppId = caja.CodigoTerminal,
          UserId = usuario.Login,
          TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
          Amount = Math.Round(Math.Round((decimal)cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
          Quotas = 0,
          Plan = empresa.PosPlan.Value,
          Currency = cfeEmitido.TipoMoneda == "UYU" ? "858" : "858",
          TaxRefund = 0,
          TaxableAmount = Math.Round(Math.Round(((decimal)cfeEmitido.MontoNetoIvaOtraTasa.GetValueOrDefault() +
                                          (decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                          (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault()), 2) * 100)
            .ToString(),
          InvoiceAmount = Math.Round(Math.Round((decimal)cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
          InvoiceNumber = cfeEmitido.Numero.ToString(),
          TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
          NeedToReadCard = true,
          PinpadInitQuestion = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : caja.CodigoTerminal
        };
        // This request does not set IVAAmount, so the VAT total of the three rates is recomputed
        // in cents here. When it is not "0" and the receiver is missing or has a document type
        // other than 2, the company's TaxRefund replaces the 0 default; a null company value still
        // gives 0. For example, 22.00 of VAT gives "2200" and enables the refund flag.
        if (Math.Round(Math.Round((decimal)cfeEmitido.TotalIvaOtraTasa.GetValueOrDefault() +
            (decimal)cfeEmitido.TotalIvaTasaBasica.GetValueOrDefault() +
            (decimal)cfeEmitido.TotalIvaTasaMinima.GetValueOrDefault(), 2) * 100).ToString() != "0" &&
            (cfeEmitido.Receptor == null || (cfeEmitido.Receptor.TipoDocRecep.GetValueOrDefault() != 2)))
          request1.TaxRefund = empresa.TaxRefund.GetValueOrDefault();

        // Synchronous call on the Lannora proxy. Only the result's TransactionId and ResponseCode
        // are used.
        POSLannora.PurchaseResponse result = clientLannora.processFinancialPurchase(request1);

        //guardar en datos el número de factura, amount etc. para posterior confirmación
        ConfirmPurchase conf = new ConfirmPurchase
        {
          IVAAmount = request1.IVAAmount,
          TaxableAmount = request1.TaxableAmount,
          InvoiceAmount = request1.InvoiceAmount,
          Amount = request1.Amount,
          Quotas = request1.Quotas,
          Plan = request1.Plan,
          Currency = request1.Currency,
          InvoiceNumber = request1.InvoiceNumber,
          TaxRefound = request1.TaxRefund,
          MidesAmount = Math.Round(Math.Round((decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                    (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault() +
                                    (decimal)cfeEmitido.MontoNoGravado.GetValueOrDefault(), 2) * 100).ToString(),
          IdCfeEmitido = cfeEmitido.Id
        };
        // Keeps the charged values so the query step can confirm with exactly what was sent,
        // without reloading the invoice. MidesAmount is the net basic-rate amount plus the net
        // minimum-rate amount plus the non-taxed amount, in cents. The query uses it instead of
        // TaxableAmount when acquirer and issuer are both 57. The session holds one pending entry,
        // so a new operation overwrites an earlier one.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        // Returns every identifier that the query and cancel endpoints take as parameters.
        // STransactionId and TransactionId are both the same numeric id as text. Success only
        // means the terminal accepted the request with code 0; the payment's outcome is known only
        // after polling.
        return new PosResponse
        {
          STransactionId = result.TransactionId.ToString(),
          TransactionDateTime = transactionDate,
          TransactionId = result.TransactionId.ToString(),
          PosID = terminal,
          SystemId = empresa.SystemId,
          Branch = sucursal.CodigoComercio,
          ClientAppId = caja.CodigoTerminal,
          IdCfeEmitido = cfeEmitido.Id,
          Message = GetResponseCodeDescription(result.ResponseCode),
          Success = result.ResponseCode == 0
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        // Communication failures get a fixed message. Other exceptions, such as a null PosPlan
        // making .Value throw, are returned with their own message.
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
        {
          Message = "Error al contactar el servicio",
          Success = false
        };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
        {
          Message = ex.Message,
          Success = false
        };
      }
    }

    /// <summary>
    /// Pos2000 purchase, with the same checks and order as the Lannora variant but using the other
    /// proxy. The request differs: with a TerminalGroup the POS ID is null rather than "0",
    /// IVAAmount is sent, installments follow the plan, and no pinpad question is set. The stored
    /// ConfirmPurchase keeps only the three amounts and the invoice id.
    /// </summary>
    private PosResponse ProcessFinancialPurchaseMisanex(ProcessCfe request)
    {
      int idEmpresa = (int) System.Web.HttpContext.Current.Session["IdEmpresa"];
      Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["UsuarioIniciado"];
      Logger.Instance.Log(LogType.Info,
        string.Format("ProcessFinancialPurchase: Procesar pago con pos " +
                      "para el comprobante {0}|{1}|{2} de empresa: {3} solicitado por: {4}",
          request.CfeType, request.Series, request.Number, idEmpresa, usuario.Login));
      PosResponse response = new PosResponse();

      CfeEmitidoFilterByNumber filtro = new CfeEmitidoFilterByNumber
      {
        IdEmpresa = idEmpresa,
        TipoCfe = request.CfeType,
        Serie = request.Series,
        NumeroDesde = request.Number,
        NumeroHasta = request.Number,
        Cobranza = request.Cobranza
      };
      
      // First() throws outside the try block when the filter finds no invoice.
      CfeEmitido cfeEmitido = CfeEmitido.GetWithFilterByNumberPage(filtro, 1, 1).First();

      
      if (cfeEmitido.PagadoConPOS)
      {
        response.Success = false;
        response.Message = "El comprobante ya fue pagado con el pos";
        return response;
      }

      Empresa empresa = Empresa.Get(idEmpresa);
      Caja caja = Caja.Get(cfeEmitido.IdCaja.Value);
      Sucursal sucursal = Sucursal.Get(caja.IdSucursal);

      // Same terminal requirement as the Lannora path: a company TerminalGroup or a register code
      // is enough.
      if (string.IsNullOrEmpty(empresa.TerminalGroup) && string.IsNullOrEmpty(caja.CodigoTerminalPos2000))
      {
        response.Success = false;
        response.Message = "El pos no tiene terminal asociado";
        return response;
      }

      if ((FormaPago?) cfeEmitido.FormaPago == FormaPago.Credito)
      {
        response.Success = false;
        response.Message = "No se puede pagar un comprobante a crédito con el POS";
        return response;
      }

      if (cfeEmitido.TipoMoneda != "UYU" && cfeEmitido.TipoMoneda != "UI")
      {
        response.Success = false;
        response.Message = "El comprobante está emitido en moneda extranjera, no se puede cobrar desde el POS";
        return response;
      }
      
      DateTime fechaTrx = DateTime.Now;
      // Same 17-digit local timestamp, later passed back by the caller on query and cancel.
      string transactionDate = fechaTrx.ToString("yyyyMMddHHmmssfff");
      try
      {
        // With a TerminalGroup no POS ID is sent at all; otherwise the register's Pos2000 code is
        // used.
        string terminal = string.IsNullOrEmpty(empresa.TerminalGroup) ? caja.CodigoTerminalPos2000 : null;
        // Quotas is 99 when the company plan is 99 and 1 for any other plan. IVAAmount is the VAT
        // total of the three rates in cents, built the same way as the other amounts: for 22.004
        // it rounds to 22.00 and is sent as "2200".
        var request1 = new PurchaseRequest
                       {
                         PosID = terminal,
                         SystemId = empresa.SystemId,
                         Branch = sucursal.CodigoComercio,
                         ClientAppId = caja.CodigoTerminal,
                         UserId = usuario.Login,
                         TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                         Amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                         Quotas = empresa.PosPlan.Value == 99 ? 99 : 1,
                         Plan = empresa.PosPlan.Value,
                         Currency = cfeEmitido.TipoMoneda == "UYU" ? "858" : "858",
                         TaxRefund = 0,
                         TaxableAmount = Math.Round(Math.Round(((decimal)cfeEmitido.MontoNetoIvaOtraTasa.GetValueOrDefault() +
                                                    (decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                                    (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault()), 2) * 100)
                           .ToString(),
                         InvoiceAmount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                         IVAAmount = Math.Round(Math.Round(((decimal)cfeEmitido.TotalIvaOtraTasa.GetValueOrDefault() +
                                                  (decimal)cfeEmitido.TotalIvaTasaBasica.GetValueOrDefault() +
                                                  (decimal)cfeEmitido.TotalIvaTasaMinima.GetValueOrDefault()), 2) * 100).ToString(),
                         InvoiceNumber = cfeEmitido.Numero.ToString(),
                        TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
                        NeedToReadCard = true
                       };

        // Same tax-refund rule as the Lannora path, but tested on the IVAAmount string already
        // placed in the request.
        if (request1.IVAAmount != "0" && (cfeEmitido.Receptor == null || cfeEmitido.Receptor.TipoDocRecep.GetValueOrDefault()!=2))
          request1.TaxRefund = empresa.TaxRefund.GetValueOrDefault();

        // The async proxy call is waited on with GetAwaiter().GetResult(). Failures therefore
        // surface as their original exception rather than an AggregateException, and reach the
        // catch blocks below.
        var task = client.processFinancialPurchaseAsync(request1);
        POSInterfaceService.PurchaseResponse result = task.GetAwaiter().GetResult();

        //guardar en datos el número de factura, amount etc. para posterior confirmación
        ConfirmPurchase conf = new ConfirmPurchase()
                               {
                                 IVAAmount = request1.IVAAmount,
                                 TaxableAmount = request1.TaxableAmount,
                                 InvoiceAmount = request1.InvoiceAmount,
                                 IdCfeEmitido = cfeEmitido.Id
        };
        // Plan, quotas, currency and refund flag are not stored here; the Pos2000 query takes them
        // from the terminal's reply when it confirms.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;
        // Here STransactionId is the service's own value, separate from the numeric TransactionId.
        return new PosResponse
        {
          STransactionId = result.STransactionId,
          TransactionDateTime = transactionDate,
          TransactionId = result.TransactionId.ToString(),
          PosID = terminal,
          SystemId = empresa.SystemId,
          Branch = sucursal.CodigoComercio,
          ClientAppId = caja.CodigoTerminal,
          IdCfeEmitido = cfeEmitido.Id,
          Message = GetResponseCodeDescription(result.ResponseCode),
          Success = result.ResponseCode == 0
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
               };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
               };
      }
    }

    /// <summary>
    /// Records a purchase already authorized outside the terminal's online flow, passing the
    /// caller's authorization code and last card digits. It always uses the Pos2000 proxy, without
    /// looking at TipoPOS. Unlike the online purchase, it has no check on credit-sale invoices.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [System.Web.Http.Authorize]
    [System.Web.Http.HttpPost]
    public PosResponse ProcessOfflineFinancialPurchase(ProcessCfe request)
    {
      int idEmpresa = (int)System.Web.HttpContext.Current.Session["IdEmpresa"];
      Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioIniciado"];
      Logger.Instance.Log(LogType.Info,
        string.Format("ProcessFinancialPurchase: Procesar pago con pos " +
        "para el comprobante {0}|{1}|{2} de empresa: {3} solicitado por: {4}",
          request.CfeType, request.Series, request.Number, idEmpresa, usuario.Login));
      PosResponse response = new PosResponse();

      CfeEmitidoFilterByNumber filtro = new CfeEmitidoFilterByNumber
                                        {
                                          IdEmpresa = idEmpresa,
                                          TipoCfe = request.CfeType,
                                          Serie = request.Series,
                                          NumeroDesde = request.Number,
                                          NumeroHasta = request.Number,
                                          Cobranza = request.Cobranza
                                        };
      // First() throws outside the try block when the invoice is not found.
      CfeEmitido cfeEmitido = CfeEmitido.GetWithFilterByNumberPage(filtro, 1, 1).First();


      if (cfeEmitido.PagadoConPOS)
      {
        response.Success = false;
        response.Message = "El comprobante ya fue pagado con el pos";
        return response;
      }

      Empresa empresa = Empresa.Get(idEmpresa);
      Caja caja = Caja.Get(cfeEmitido.IdCaja.Value);
      Sucursal sucursal = Sucursal.Get(caja.IdSucursal);

      if (string.IsNullOrEmpty(empresa.TerminalGroup) && string.IsNullOrEmpty(caja.CodigoTerminalPos2000))
      {
        response.Success = false;
        response.Message = "El pos no tiene terminal asociado";
        return response;
      }

      if (cfeEmitido.TipoMoneda != "UYU" && cfeEmitido.TipoMoneda != "UI")
      {
        response.Success = false;
        response.Message = "El comprobante está emitido en moneda extranjera, no se puede cobrar desde el POS";
        return response;
      }

      DateTime fechaTrx = DateTime.Now;
      string transactionDate = fechaTrx.ToString("yyyyMMddHHmmssfff");
      try
      {
        // With a TerminalGroup no POS ID is sent; otherwise the register's Pos2000 code is used.
        string terminal = string.IsNullOrEmpty(empresa.TerminalGroup) ? caja.CodigoTerminalPos2000 : null;
        // Built like the Pos2000 online purchase, plus AuthorizationCode and LastNCardDigits taken
        // from the request body.
        var request1 = new POSInterfaceService.OfflinePurchaseRequest
        {
          PosID = terminal,
          SystemId = empresa.SystemId,
          Branch = sucursal.CodigoComercio,
          ClientAppId = caja.CodigoTerminal,
          UserId = usuario.Login,
          TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
          Amount = Math.Round(Math.Round((decimal)cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
          Quotas = empresa.PosPlan.Value == 99 ? 99 : 1,
          Plan = empresa.PosPlan.Value,
          Currency = cfeEmitido.TipoMoneda == "UYU" ? "858" : "858",
          TaxRefund = 0,
          TaxableAmount = Math.Round(Math.Round(((decimal)cfeEmitido.MontoNetoIvaOtraTasa.GetValueOrDefault() +
                                       (decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                       (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault()), 2) * 100)
            .ToString(),
          InvoiceAmount = Math.Round(Math.Round((decimal)cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
          IVAAmount = Math.Round(Math.Round(((decimal)cfeEmitido.TotalIvaOtraTasa.GetValueOrDefault() +
                                   (decimal)cfeEmitido.TotalIvaTasaBasica.GetValueOrDefault() +
                                   (decimal)cfeEmitido.TotalIvaTasaMinima.GetValueOrDefault()), 2) * 100).ToString(),
          InvoiceNumber = cfeEmitido.Numero.ToString(),
          TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
          NeedToReadCard = true,
          AuthorizationCode = request.CodAutorizacion,
          LastNCardDigits = request.Last4CardDigits
        };

        // Refund flag rule as in the online purchase: non-zero VAT and a receiver that is absent
        // or has a document type other than 2.
        if (request1.IVAAmount != "0" && (cfeEmitido.Receptor == null || cfeEmitido.Receptor.TipoDocRecep.GetValueOrDefault()!=2))
          request1.TaxRefund = empresa.TaxRefund.GetValueOrDefault();

        // The result is stored and returned the same way as an online purchase, so the same
        // polling endpoint finishes it.
        var task = client.processOfflineFinancialPurchaseAsync(request1);
        POSInterfaceService.OfflinePurchaseResponse result = task.GetAwaiter().GetResult();
        //guardar en datos el número de factura, amount etc. para posterior confirmación
        ConfirmPurchase conf = new ConfirmPurchase
        {
          IVAAmount = request1.IVAAmount,
          TaxableAmount = request1.TaxableAmount,
          InvoiceAmount = request1.InvoiceAmount,
          IdCfeEmitido = cfeEmitido.Id
        };
        // The pending entry holds only the amounts and invoice id, as in the Pos2000 online
        // purchase.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;
        return new PosResponse
        {
          STransactionId = result.STransactionId,
          TransactionDateTime = transactionDate,
          TransactionId = result.TransactionId.ToString(),
          PosID = terminal,
          SystemId = empresa.SystemId,
          Branch = sucursal.CodigoComercio,
          ClientAppId = caja.CodigoTerminal,
          IdCfeEmitido = cfeEmitido.Id,
          Message = GetResponseCodeDescription(result.ResponseCode),
          Success = result.ResponseCode == 0
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
        {
          Message = "Error al contactar el servicio",
          Success = false
        };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
        {
          Message = ex.Message,
          Success = false
        };
      }
    }


    /// <summary>
    /// Polled by the caller after a purchase or credit-note request, with the values from the
    /// returned PosResponse. It returns a status text: "En ejecución" while pending, "Confirmado"
    /// after a confirmation, "ACEPTADA" once stored, or an error text.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [System.Web.Http.Authorize]
    [System.Web.Http.HttpGet]
    public string ProcessFinancialPurchaseQuery(string posId, string systemId, string branch, string clientAppId,
      string transactionId, string sTransactionId, string transactionDateTime, long idCfeEmitido)
    {
      // Dispatches on the session's POS type; any unhandled value returns null.
      TipoPOS tipo = (TipoPOS)System.Web.HttpContext.Current.Session["TipoPOS"];
      switch (tipo)
      {
        case TipoPOS.Lannora:
        {
          return ProcessFinancialPurchaseQueryLannora(posId, systemId, branch, clientAppId, transactionId,
            sTransactionId, transactionDateTime, idCfeEmitido);
        }
        case TipoPOS.Pos2000:
        {
          return ProcessFinancialPurchaseQueryMisanex(posId, systemId, branch, clientAppId, transactionId,
            sTransactionId, transactionDateTime, idCfeEmitido);
        }
      }

      return null;
    }

    /// <summary>
    /// Lannora polling. After the query it settles the reply in a fixed order: a reversal for an
    /// expired, already confirmed operation; still running; expired; approved and awaiting
    /// confirmation; offline authorization; final approval; anything else. The order matters
    /// because codes 10 and 12 appear in several tests with different expiration times.
    /// </summary>
    private string ProcessFinancialPurchaseQueryLannora(string posId, string systemId, string branch,
      string clientAppId, string transactionId, string sTransactionId, string transactionDateTime, long idCfeEmitido)
    {
      try
      {
        Usuario usuario = (Usuario)System.Web.HttpContext.Current.Session["UsuarioIniciado"];
        Logger.Instance.Log(LogType.Debug,
          string.Format("ProcessFinancialPurchaseQuery Lannora: TransactionId: {0}, solicitado por: {1}",
            transactionId, usuario.Login));
        // TransactionId is parsed with long.Parse; a non-numeric value throws and ends in the
        // general catch below.
        POSLannora.PurchaseQueryResponse response = clientLannora.processFinancialPurchaseQuery(new POSLannora.PurchaseQueryRequest
                                                        {
                                                          PosID = posId,
                                                          SystemId = systemId,
                                                          Branch = branch,
                                                          ClientAppId = clientAppId,
                                                          UserId = usuario.Login,
                                                          TransactionDateTimeyyyyMMddHHmmssSSS =
                                                            transactionDateTime,
                                                          TransactionId = long.Parse(transactionId)
                                                        });

        Logger.Instance.Log(LogType.Debug,
          string.Format("ResponseCode: {0}, PosResponseCode: {1}, RemainingExpirationTime: {2}",
            response.ResponseCode, response.PosResponseCode, response.RemainingExpirationTime));

        // Null when no operation is pending in this session. If a branch below reads it while it
        // is null, the exception ends in the general catch, which returns "ERROR: " plus its
        // message and clears the entry.
        ConfirmPurchase confirmPurchase = (ConfirmPurchase) System.Web.HttpContext.Current.Session["ResultsConfirm"];

        // A reversal is requested only for code 10 or 12 with no remaining time, and only after
        // confirmation in this session. For example, code 12, RemainingExpirationTime 0 and
        // Confirmed true sends processFinancialReverse. The same reply with Confirmed false skips
        // this and ends as "Error de transacción" below.
        bool revertir = (response.ResponseCode == 10 || response.ResponseCode == 12) &&
                        response.RemainingExpirationTime == 0 && confirmPurchase.Confirmed;
        if (revertir)
        {
          // PosID falls back to the one the terminal reported when the caller passed an empty
          // value.
          POSLannora.ReverseResponse reverseResponse = clientLannora.processFinancialReverse(new POSLannora.ReverseRequest
          {
            PosID = string.IsNullOrEmpty(posId) ? response.PosID : posId,
            SystemId = systemId,
            Branch = branch,
            ClientAppId = clientAppId,
            UserId = usuario.Login,
            TransactionDateTimeyyyyMMddHHmmssSSS = transactionDateTime,
            TransactionId = long.Parse(transactionId)
          });
          // The reversal outcome is only reported back; the pending session entry is left
          // unchanged.
          string resultadoReverso = reverseResponse.ResponseCode == 0
            ? "Reverso realizado"
            : "Error al realizar el reverso: " + GetResponseCodeDescription(reverseResponse.ResponseCode) +
              ". Verifique el estado de la transacción en el POS";
          return "La transacción expiró sin completarse, se solicitó su reverso. " + resultadoReverso;
        }

        // && binds tighter than ||, so this means: code 10, or code 12 with no Issuer yet, in
        // either case with time remaining. A code 12 reply that already names an Issuer skips this
        // and moves on to confirmation.
        if ((response.ResponseCode == 10 || response.ResponseCode == 12 && response.Issuer == null) &&
            response.RemainingExpirationTime != 0)
          return "En ejecución";

        // Any of codes 10, 11 or 12 with no remaining time ends the operation and drops the
        // pending entry, so a later poll can neither confirm nor store it.
        if ((response.ResponseCode == 10 || response.ResponseCode == 11 || response.ResponseCode == 12) &&
            response.RemainingExpirationTime == 0)
        {
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return "Error de transacción";
        }

        // Code 12 maps to "Transacción aprobada" in GetResponseCodeDescription. The confirmation
        // is sent at most once per pending entry: once Confirmed is set, later polls return
        // "Confirmado" without calling the service.
        if (response.ResponseCode == 12)
        {
          if (!confirmPurchase.Confirmed)
          {
            // When acquirer and issuer are both 57, the confirmation carries refund flag 3 and the
            // stored MidesAmount as taxable amount. These edits change the object held in the
            // session, because it is the same reference.
            if (response.Acquirer == 57 && response.Issuer == 57)
            {
              Logger.Instance.Log(LogType.Debug,
                string.Format("Confirmación MIDES: TransactionId: {0}, solicitado por: {1}, monto: {2}",
                  transactionId, usuario.Login, confirmPurchase.MidesAmount));
              confirmPurchase.TaxRefound = 3;
              confirmPurchase.TaxableAmount = confirmPurchase.MidesAmount;
            }

            // Sends back the amount, quotas, plan, currency, invoice number and taxable and
            // invoice amounts saved at purchase time, all as strings of cents where they are
            // amounts.
            POSLannora.ConfirmPurchaseResponse resultConf = clientLannora.processConfirmFinancialPurchase(
              new POSLannora.ConfirmPurchaseRequest
              {
                PosID = string.IsNullOrEmpty(posId) ? response.PosID : posId,
                SystemId = systemId,
                Branch = branch,
                ClientAppId = clientAppId,
                UserId = usuario.Login,
                TransactionDateTimeyyyyMMddHHmmssSSS = transactionDateTime,
                TransactionId = long.Parse(transactionId),
                TaxRefund = confirmPurchase.TaxRefound,
                Amount = confirmPurchase.Amount,
                Quotas = confirmPurchase.Quotas,
                Plan = confirmPurchase.Plan,
                Currency = confirmPurchase.Currency,
                InvoiceNumber = confirmPurchase.InvoiceNumber,
                TaxableAmount = confirmPurchase.TaxableAmount,
                InvoiceAmount = confirmPurchase.InvoiceAmount
              });
            // The Lannora service signals a successful confirmation with code 10, not 0. The flag
            // is saved so the next poll does not confirm again and waits for the final result.
            if (resultConf.ResponseCode == 10)
            {
              confirmPurchase.Confirmed = true;
              System.Web.HttpContext.Current.Session["ResultsConfirm"] = confirmPurchase;
              return "Confirmado";
            }

            // A failed confirmation discards the pending entry, so later polls cannot save this
            // transaction.
            System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
            return "Error al confirmar. Código de error POS: " + GetResponseCodeDescription(resultConf.ResponseCode);
          }

          return "Confirmado";
        }

        // Code 111 logs the terminal code with its description, returns the offline text and
        // clears the entry, without storing a TransaccionPos.
        if (response.ResponseCode == 111)
        {
          Logger.Instance.Log(LogType.Error, "100 = Autorizada en OFFLINE" + GetPosResponseDescription(response.PosResponseCode) + " - " + response.PosResponseCodeExtension);
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return "Autorizada en OFFLINE";
        }

        // Final approval requires service code 0 and a terminal code that IsResponseCodeOk
        // accepts.
        if (response.ResponseCode == 0 && IsResponseCodeOk(response.PosResponseCode))
        {
          // The pending entry must belong to the same invoice. Storing clears it, so a repeated
          // poll after "ACEPTADA" comes here and returns an error instead of inserting a second
          // record.
          if (!EsComprobanteEnCurso(idCfeEmitido))
          {
            System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
            return "Error de transacción";
          }

          // Copies the terminal's reply into a TransaccionPos tagged as Lannora. Its Ticket,
          // Acquirer, Issuer, PosID, TaxRefund, TotalAmount and TransactionDate are what the
          // credit-note flow later uses to void or refund the sale.
          TransaccionPos transaccionPos = new TransaccionPos
                                          {
                                            PosPlan = response.Plan,
                                            TransactionId = long.Parse(transactionId),
                                            Acquirer = response.Acquirer,
                                            AuthorizationCode = response.AuthorizationCode,
                                            Batch = response.Batch,
                                            CardAccountType = response.CardAccountType,
                                            CardNumber = response.CardNumber,
                                            CardOwnerName = response.CardOwnerName,
                                            Currency = response.Currency,
                                            ExpirationDate = response.ExpirationDate,
                                            IdCfeEmitido = idCfeEmitido,
                                            Issuer = response.Issuer,
                                            PosResponseCode = response.PosResponseCode,
                                            Quota = response.Quota,
                                            TaxAmount = response.TaxAmount,
                                            TaxRefund = response.TaxRefund,
                                            Ticket = response.Ticket,
                                            TotalAmount = response.TotalAmount,
                                            TransactionDate = response.TransactionDate,
                                            TransactionHour = response.TransactionHour,
                                            TransactionString = sTransactionId,
                                            TransactionType = response.TransactionType,
                                            PosID = response.PosID,
                                            TipoPos = TipoPOS.Lannora
                                          };
          transaccionPos.Insert();
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return "ACEPTADA";
        }

        // Any other reply is logged and returned as a code with its description. The terminal code
        // is used when the service code is 0, for example "5 - Denegada por emisor"; otherwise the
        // service code is used, for example "100 - Transacción no válida".
        Logger.Instance.Log(LogType.Error,
          "Error: ResponseCode: " + GetResponseCodeDescription(response.ResponseCode) +
          ", PosResponseCode: " + GetPosResponseDescription(response.PosResponseCode) + " - " +
          response.PosResponseCodeExtension);
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
        return response.ResponseCode==0
          ? response.PosResponseCode + " - " + GetPosResponseDescription(response.PosResponseCode)
          : response.ResponseCode + " - " + GetResponseCodeDescription(response.ResponseCode);
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        // Both catches clear the pending entry, so any failure while polling abandons the
        // operation.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);
        return "Error al contactar el servicio";
      }
      catch (Exception ex)
      {
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return "ERROR: " + ex.Message;
      }
    }
    
    /// <summary>
    /// Pos2000 polling, written as an if/else chain and sending STransactionId as well. Unlike
    /// Lannora, it never requests a reversal and treats confirmation code 0 as success. It takes
    /// plan, quotas, amount and refund flag from the terminal's reply. After a credit-note refund
    /// it compares the card with the original payment before confirming.
    /// </summary>
    private string ProcessFinancialPurchaseQueryMisanex(string posId, string systemId, string branch, string clientAppId,
      string transactionId, string sTransactionId, string transactionDateTime, long idCfeEmitido)
    {
      try
      {
        Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["UsuarioIniciado"];
        Logger.Instance.Log(LogType.Info,
          string.Format("ProcessFinancialPurchaseQuery: TransactionId: {0}, solicitado por: {1}",
            transactionId, usuario.Login));
        var task = client.processFinancialPurchaseQueryAsync(new PurchaseQueryRequest
        {
          PosID = posId,
          SystemId = systemId,
          Branch = branch,
          ClientAppId = clientAppId,
          UserId = usuario.Login,
          TransactionDateTimeyyyyMMddHHmmssSSS = transactionDateTime,
          TransactionId = long.Parse(transactionId),
          STransactionId = sTransactionId
        });

        // Blocks on the async query as in the other Pos2000 calls.
        POSInterfaceService.PurchaseQueryResponse response = task.GetAwaiter().GetResult();
        // Code 10 with time left means still running; code 10 with no time left is treated further
        // down as a failed transaction.
        if (response.ResponseCode == 10 && response.RemainingExpirationTime != 0) //operación aún en curso
          return "En ejecución";

        else if (response.ResponseCode == 12)
        {
          // An empty TaxRefund in the reply counts as 0, and a non-numeric one makes int.Parse
          // throw. Acquirer 19 forces refund flag 3 for the confirmation.
          int taxRefund = string.IsNullOrEmpty(response.TaxRefund) ? 0 : int.Parse(response.TaxRefund);
          if (response.Acquirer == 19)
            taxRefund = 3;
          //siempre que responda que se puede descontar iva hay que confirmarlo
          ConfirmPurchase confirmPurchase = (ConfirmPurchase) System.Web.HttpContext.Current.Session["ResultsConfirm"];

          // Already confirmed entries return "Confirmado" at once, so repeated polls on code 12
          // send no second confirmation.
          if (!confirmPurchase.Confirmed)
          {
            // In this file, ConfirmPurchase.Issuer is set only by the two Pos2000 credit-note
            // refunds, so this test applies only to refunds. If the reply's issuer or the first
            // six card digits differ from the original payment, the entry is dropped. The
            // operation is then cancelled through the public CancelFinancialPurchase, which
            // dispatches on TipoPOS again, and its result is ignored. Substring(0, 6) throws on a
            // card number under six characters, ending in the general catch.
            if (confirmPurchase.Issuer != null && (confirmPurchase.Issuer != response.Issuer ||
                                                   confirmPurchase.CardNumber.Substring(0, 6) !=
                                                   response.CardNumber.Substring(0, 6)))
            {
              //Si no se confirma el descuento de iva en los primeros 40 segundos la terminal no vuelve a responder... 
              //hay que cancelar la transacción y volver a iniciarla anulando el iva
              System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
              var resp = CancelFinancialPurchase(posId, systemId, branch, clientAppId, transactionId, sTransactionId,
                transactionDateTime);
              return "Cancelado por falta de confirmación";
            }
            else
            {
              // Quota and Plan strings from the reply are parsed with int.Parse. Amount and
              // InvoiceNumber also come from the terminal's reply rather than from the session.
              POSInterfaceService.ConfirmPurchaseResponse resultConf = client.processConfirmFinancialPurchase(new ConfirmPurchaseRequest
                                                                         {
                                                                           PosID = string.IsNullOrEmpty(posId) ? response.PosID : posId,
                                                                           SystemId = systemId,
                                                                           Branch = branch,
                                                                           ClientAppId = clientAppId,
                                                                           UserId = usuario.Login,
                                                                           TransactionDateTimeyyyyMMddHHmmssSSS =
                                                                             transactionDateTime,
                                                                           TransactionId = long.Parse(transactionId),
                                                                           STransactionId = sTransactionId,
                                                                           TaxRefund = taxRefund,
                                                                           Amount = response.TotalAmount,
                                                                           Quotas = int.Parse(response.Quota),
                                                                           Plan = int.Parse(response.Plan),
                                                                           Currency = response.Currency,
                                                                           InvoiceNumber = response.InvoiceNumber
                                                                         });
              // Pos2000 reports a successful confirmation with code 0. The flag is kept so later
              // polls wait for the final result.
              if (resultConf.ResponseCode == 0)
              {
                confirmPurchase.Confirmed = true;
                System.Web.HttpContext.Current.Session["ResultsConfirm"] = confirmPurchase;
                return "Confirmado";
              }
              else
              {
                // A failed confirmation discards the pending entry.
                System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
                return "Error al confirmar. Código de error POS: " + GetResponseCodeDescription(resultConf.ResponseCode);
              }
            }
          }
          else
            return "Confirmado";
            
        }
        else if ((response.ResponseCode == 10 || response.ResponseCode == 11) && response.RemainingExpirationTime == 0)
        {
          // Code 10 or 11 with no time left ends the operation and drops the pending entry.
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return "Error de transacción";
        }
        else  if(response.ResponseCode == 111)
        {
          // Code 111 is logged and reported as an offline authorization; nothing is stored.
          Logger.Instance.Log(LogType.Error, "100 = Autorizada en OFFLINE" + GetPosResponseDescription(response.PosResponseCode) + " - " + response.PosResponseCodeExtension);
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return "Autorizada en OFFLINE";
        }
        else if (response.ResponseCode == 0 && IsResponseCodeOk(response.PosResponseCode))
        {
          // Same duplicate guard as the Lannora path: the pending entry must exist and match this
          // invoice id.
          if (!EsComprobanteEnCurso(idCfeEmitido))
          {
            System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
            return "Error de transacción";
          }

          // Same record as the Lannora path, tagged Pos2000; the credit-note flow reads it back by
          // the original invoice.
          TransaccionPos transaccionPos = new TransaccionPos
                                          {
                                            PosPlan = response.Plan,
                                            TransactionId = long.Parse(transactionId),
                                            Acquirer = response.Acquirer,
                                            AuthorizationCode = response.AuthorizationCode,
                                            Batch = response.Batch,
                                            CardAccountType = response.CardAccountType,
                                            CardNumber = response.CardNumber,
                                            CardOwnerName = response.CardOwnerName,
                                            Currency = response.Currency,
                                            ExpirationDate = response.ExpirationDate,
                                            IdCfeEmitido = idCfeEmitido,
                                            Issuer = response.Issuer,
                                            PosResponseCode = response.PosResponseCode,
                                            Quota = response.Quota,
                                            TaxAmount = response.TaxAmount,
                                            TaxRefund = response.TaxRefund,
                                            Ticket = response.Ticket,
                                            TotalAmount = response.TotalAmount,
                                            TransactionDate = response.TransactionDate,
                                            TransactionHour = response.TransactionHour,
                                            TransactionString = sTransactionId,
                                            TransactionType = response.TransactionType,
                                            PosID = response.PosID,
                                            TipoPos = TipoPOS.Pos2000
                                          };
          transaccionPos.Insert();
          // Clearing after the insert makes any further poll for this invoice fail the
          // EsComprobanteEnCurso check.
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return "ACEPTADA";
        }
        else
        {
          // Other replies are returned as "code - description", using the terminal code when the
          // service code is 0.
          Logger.Instance.Log(LogType.Error,
            "Error: ResponseCode: " + GetResponseCodeDescription(response.ResponseCode) +
            ", PosResponseCode: " + GetPosResponseDescription(response.PosResponseCode) + " - " +
            response.PosResponseCodeExtension);
          System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
          return response.ResponseCode==0
            ? response.PosResponseCode + " - " + GetPosResponseDescription(response.PosResponseCode)
            : response.ResponseCode + " - " + GetResponseCodeDescription(response.ResponseCode);
        }
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        // Any failure while polling clears the pending entry.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);
        return "Error al contactar el servicio";
      }
      catch (Exception ex)
      {
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = null;
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return "ERROR: " + ex.Message;
      }
    }

    /// <summary>
    /// Cancels an operation in progress on the terminal. The Pos2000 query also calls it internally
    /// when the refunding card differs from the original.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [System.Web.Http.Authorize]
    [System.Web.Http.HttpGet]
    public string CancelFinancialPurchase(string posId, string systemId, string branch, string clientAppId, string transactionId, string sTransactionId, string transactionDateTime)
    {
      TipoPOS tipo = (TipoPOS)System.Web.HttpContext.Current.Session["TipoPOS"];
      switch (tipo)
      {
        case TipoPOS.Lannora:
        {
          return CancelFinancialPurchaseLannora(posId, systemId, branch, clientAppId, transactionId,
            sTransactionId, transactionDateTime);
        }
        case TipoPOS.Pos2000:
        {
          return CancelFinancialPurchaseMisanex(posId, systemId, branch, clientAppId, transactionId,
            sTransactionId, transactionDateTime);
        }
      }

      return null;

    }

    /// <summary>
    /// Lannora cancel, sent through the synchronous proxy. Code 999 gives a fixed "no sales" text
    /// and 0 gives "OK". Any other code gives its description, which is an empty string for codes
    /// GetResponseCodeDescription does not list.
    /// </summary>
    private string CancelFinancialPurchaseLannora(string posId, string systemId, string branch, string clientAppId,
      string transactionId, string sTransactionId, string transactionDateTime)
    {
      try
      {
        Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["UsuarioIniciado"];
        Logger.Instance.Log(LogType.Info,
          string.Format("CancelFinancialPurchase Lannora: TransactionId: {0}, solicitado por: {1}",
            transactionId, usuario.Login));

        var task = clientLannora.cancelFinancialPurchase(new POSLannora.CancelPurchaseRequest
        {
          PosID = posId,
          SystemId = systemId,
          Branch = branch,
          ClientAppId = clientAppId,
          UserId = usuario.Login,
          TransactionDateTimeyyyyMMddHHmmssSSS = transactionDateTime,
          TransactionId = long.Parse(transactionId)
        });

        // The proxy method is synchronous, so task already holds the response.
        POSLannora.CancelPurchaseResponse response = task;
        if (response.ResponseCode == 999)
          return "No hay ventas para cancelar";
        if (response.ResponseCode == 0)
        {
          return "OK";
        }
        return GetResponseCodeDescription(response.ResponseCode);
      }
      catch (Exception ex)
      {
        // Every exception, including a non-numeric TransactionId, is logged and reported with the
        // same fixed text.
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return "Error al contactar el servicio";
      }
    }

    /// <summary>
    /// Pos2000 cancel. Same result mapping as the Lannora variant, but it also sends STransactionId
    /// and waits on the async proxy call.
    /// </summary>
    private string CancelFinancialPurchaseMisanex(string posId, string systemId, string branch, string clientAppId,
      string transactionId, string sTransactionId, string transactionDateTime)
    {
      try
      {
        Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["UsuarioIniciado"];
        Logger.Instance.Log(LogType.Info,
          string.Format("CancelFinancialPurchase: TransactionId: {0}, solicitado por: {1}",
            transactionId, usuario.Login));

        var task = client.cancelFinancialPurchaseAsync(new CancelPurchaseRequest
                                                       {
                                                         PosID = posId,
                                                         SystemId = systemId,
                                                         Branch = branch,
                                                         ClientAppId = clientAppId,
                                                         UserId = usuario.Login,
                                                         TransactionDateTimeyyyyMMddHHmmssSSS = transactionDateTime,
                                                         TransactionId = long.Parse(transactionId),
                                                         STransactionId = sTransactionId
                                                       });

        // Blocks until the async cancel completes; failures reach the catch below.
        CancelPurchaseResponse response = task.GetAwaiter().GetResult();
        if (response.ResponseCode == 999)
          return "No hay ventas para cancelar";
        if (response.ResponseCode == 0)
        {
          return "OK";
        }
        return GetResponseCodeDescription(response.ResponseCode);
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return "Error al contactar el servicio";
      }
    }
    
    /// <summary>
    /// Returns an invoice payment through the terminal for a credit note, either by voiding the
    /// original sale or by refunding it.
    /// </summary>
    [ValidateJsonAntiForgeryToken]
    [System.Web.Http.Authorize]
    [System.Web.Http.HttpPost]
    public PosResponse ProcessNotaCredito(ProcessCfe request)
    {
      TipoPOS tipo = (TipoPOS)System.Web.HttpContext.Current.Session["TipoPOS"];
      switch (tipo)
      {
        case TipoPOS.Lannora:
        {
          return ProcessNotaCreditoLannora(request);
        }
        case TipoPOS.Pos2000:
        {
          return ProcessNotaCreditoMisanex(request);
        }
      }

      return null;
    }

    /// <summary>
    /// Lannora credit note. It checks the note the same way as a purchase, then finds the stored
    /// TransaccionPos of the original sale from the note's single reference. It asks the terminal
    /// whether that sale's ticket is still in the current batch: if so, the sale is voided by
    /// ticket; otherwise a refund is issued.
    /// </summary>
    private PosResponse ProcessNotaCreditoLannora(ProcessCfe request)
    {
      int idEmpresa = (int) System.Web.HttpContext.Current.Session["IdEmpresa"];
      Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["UsuarioIniciado"];
      Logger.Instance.Log(LogType.Info,
        string.Format("ProcessNotaCredito: Procesar nota de crédito con pos " +
                      "para el comprobante {0}|{1}|{2} de empresa: {3} solicitado por: {4}",
          request.CfeType, request.Series, request.Number, idEmpresa, usuario.Login));
      PosResponse response = new PosResponse();

      // Loads the credit note directly by company, type, series and number; the three boolean
      // arguments are passed as they stand.
      CfeEmitido cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, request.CfeType, request.Series,
        request.Number, false, true, false);


      // The same paid-with-POS check as purchases, here applied to the credit note itself.
      if (cfeEmitido.PagadoConPOS)
      {
        response.Success = false;
        response.Message = "El comprobante ya fue pagado con el pos";
        return response;
      }

      Empresa empresa = Empresa.Get(idEmpresa);
      Caja caja = Caja.Get(cfeEmitido.IdCaja.Value);
      Sucursal sucursal = Sucursal.Get(caja.IdSucursal);

      if (string.IsNullOrEmpty(empresa.TerminalGroup) && string.IsNullOrEmpty(caja.CodigoTerminalPos2000))
      {
        response.Success = false;
        response.Message = "El pos no tiene terminal asociado";
        return response;
      }

      if ((FormaPago?) cfeEmitido.FormaPago == FormaPago.Credito)
      {
        response.Success = false;
        response.Message = "No se puede pagar un comprobante a crédito con el POS";
        return response;
      }

      if (cfeEmitido.TipoMoneda != "UYU" && cfeEmitido.TipoMoneda != "UI")
      {
        response.Success = false;
        response.Message = "El comprobante está emitido en moneda extranjera, no se puede cobrar desde el POS";
        return response;
      }

      //verificar que la nota de crédito NO sea global... es necesario eliminar los prepagos previamente.
      ReferenciaReferencia[] referencias = XmlUtils.GetReferencias(cfeEmitido.Xml);
      // The credit note must reference exactly one document and must not be a global reference
      // (IndGlobalSpecified set). A null list, an empty list and two or more references all get
      // the same message.
      if (referencias == null || referencias.Length != 1 || referencias[0].IndGlobalSpecified)
      {
        response.Success = false;
        response.Message = "El comprobante que desea cancelar es un notas de crédito global";
        return response;
      }

      // Converts the reference's XML document type and parses its number with int.Parse, then
      // fetches the POS transactions stored for the original invoice.
      List<TransaccionPos> transaccionPosList =
        TransaccionPos.GetTransaccionesPos(idEmpresa, XmlUtils.ConvertXmlCfeTypes(referencias[0].TpoDocRef),
          referencias[0].Serie, int.Parse(referencias[0].NroCFERef));
      if (transaccionPosList == null || transaccionPosList.Count == 0)
      {
        response.Success = false;
        response.Message = "No se encontró el comprobante original con las transacciones asociadas";
        return response;
      }

      // Only the first stored transaction is used, even when the original invoice has more than
      // one.
      TransaccionPos transaccion = transaccionPosList[0];

      // The original payment must have been made on Lannora; a null TipoPos compares as the enum's
      // default value.
      if (transaccion.TipoPos.GetValueOrDefault() != TipoPOS.Lannora)
      {
        response.Success = false;
        response.Message = "No se puede devolver el monto del pago del comprobante original mediante el POS";
        return response;
      }

      string terminal = transaccionPosList[0].PosID;
      string ticket = transaccionPosList[0].Ticket;
      int? acquirer = transaccionPosList[0].Acquirer;
      try
      {
        // Lists the transactions in the terminal's current batch; the proxy call is synchronous.
        var task = clientLannora.processCurrentTransactionsBatchQuery(
          new POSLannora.QueryTransactionsCurrentBatchRequest {PosID = terminal, SystemId = empresa.SystemId});
        var response1 = task;
        // Code 110 is tolerated as well as 0. With 110 and no transactions listed, the ticket is
        // not found and a refund follows.
        if (response1.ResponseCode != 0 && response1.ResponseCode != 110)
        {
          response.Success = false;
          response.Message = "No se puede devolver el monto del pago desde el Pos, Error:" +
                             GetResponseCodeDescription(response1.ResponseCode);
          return response;
        }

        bool ticketFound = false;

        // Ticket and acquirer must both match. The loop checks the whole list without stopping at
        // the first match.
        if (response1.Transactions != null && response1.Transactions.Length > 0)
        {
          foreach (var transaction in response1.Transactions)
          {
            if ((transaction.Ticket == ticket) && (transaction.Acquirer == acquirer))
            {
              ticketFound = true;
            }
          }
        }

        // A ticket still in the current batch is voided; one that has left the batch is refunded.
        if (ticketFound)
        {
          return ProcessNotaCreditoLannoraAnulacion(clientLannora, transaccion, cfeEmitido, empresa, sucursal,
            caja, usuario);
        }
        else
        {
          return ProcessNotaCreditoLannoraDevolucion(clientLannora, transaccion, cfeEmitido, empresa, sucursal,
            caja, usuario);
        }
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
        {
          Message = "Error al contactar el servicio",
          Success = false
        };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
        {
          Message = ex.Message,
          Success = false
        };
      }
    }
    
    /// <summary>
    /// Pos2000 credit note, with the same checks, lookup and batch test as the Lannora variant. It
    /// refuses originals paid on Lannora and accepts only code 0 from the batch query. It picks the
    /// offline variants when the request carries an authorization code.
    /// </summary>
    private PosResponse ProcessNotaCreditoMisanex(ProcessCfe request)
    {
      int idEmpresa = (int) System.Web.HttpContext.Current.Session["IdEmpresa"];
      Usuario usuario = (Usuario) System.Web.HttpContext.Current.Session["UsuarioIniciado"];
      Logger.Instance.Log(LogType.Info,
        string.Format("ProcessNotaCredito: Procesar nota de crédito con pos " +
                      "para el comprobante {0}|{1}|{2} de empresa: {3} solicitado por: {4}",
          request.CfeType, request.Series, request.Number, idEmpresa, usuario.Login));
      PosResponse response = new PosResponse();

      CfeEmitido cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(idEmpresa, request.CfeType, request.Series,
        request.Number, false, true, false);


      if (cfeEmitido.PagadoConPOS)
      {
        response.Success = false;
        response.Message = "El comprobante ya fue pagado con el pos";
        return response;
      }

      Empresa empresa = Empresa.Get(idEmpresa);
      Caja caja = Caja.Get(cfeEmitido.IdCaja.Value);
      Sucursal sucursal = Sucursal.Get(caja.IdSucursal);

      if (string.IsNullOrEmpty(empresa.TerminalGroup) && string.IsNullOrEmpty(caja.CodigoTerminalPos2000))
      {
        response.Success = false;
        response.Message = "El pos no tiene terminal asociado";
        return response;
      }

      if ((FormaPago?) cfeEmitido.FormaPago == FormaPago.Credito)
      {
        response.Success = false;
        response.Message = "No se puede pagar un comprobante a crédito con el POS";
        return response;
      }

      if (cfeEmitido.TipoMoneda != "UYU" && cfeEmitido.TipoMoneda != "UI")
      {
        response.Success = false;
        response.Message = "El comprobante está emitido en moneda extranjera, no se puede cobrar desde el POS";
        return response;
      }

      //verificar que la nota de crédito NO sea global... es necesario eliminar los prepagos previamente.
      ReferenciaReferencia[] referencias = XmlUtils.GetReferencias(cfeEmitido.Xml);
      if (referencias == null || referencias.Length != 1 || referencias[0].IndGlobalSpecified)
      {
        response.Success = false;
        response.Message = "El comprobante que desea cancelar es un notas de crédito global";
        return response;
      }

      List<TransaccionPos> transaccionPosList =
        TransaccionPos.GetTransaccionesPos(idEmpresa, XmlUtils.ConvertXmlCfeTypes(referencias[0].TpoDocRef),
          referencias[0].Serie, int.Parse(referencias[0].NroCFERef));
      if (transaccionPosList == null || transaccionPosList.Count == 0)
      {
        response.Success = false;
        response.Message = "No se encontró el comprobante original con las transacciones asociadas";
        return response;
      }

      TransaccionPos transaccion = transaccionPosList[0];

      // Rejects originals paid on Lannora; any other value, including a null TipoPos, continues
      // here.
      if (transaccion.TipoPos.GetValueOrDefault() == TipoPOS.Lannora)
      {
        response.Success = false;
        response.Message = "No se puede devolver el monto del pago del comprobante original mediante el POS";
        return response;
      }

      string terminal = transaccionPosList[0].PosID;
      string ticket = transaccionPosList[0].Ticket;
      int? acquirer = transaccionPosList[0].Acquirer;
      try
      {
        var task = client.processCurrentTransactionsBatchQueryAsync(new QueryTransactionsCurrentBatchRequest
                                                                    {PosID = terminal, SystemId = empresa.SystemId});
        POSInterfaceService.QueryTransactionsCurrentBatchResponse response1 = task.GetAwaiter().GetResult();
        // Unlike Lannora, code 110 is not tolerated; any non-zero code stops the return.
        if (response1.ResponseCode != 0)
        {
          response.Success = false;
          response.Message = "No se puede devolver el monto del pago desde el Pos, Error:" +
                             GetResponseCodeDescription(response1.ResponseCode);
          return response;
        }

        bool ticketFound = false;

        if (response1.Transactions != null && response1.Transactions.Length > 0)
        {
          foreach (var transaction in response1.Transactions)
          {
            // Both ticket and acquirer of a batch entry must match the stored original.
            if (transaction.Ticket == ticket && transaction.Acquirer == acquirer)
            {
              ticketFound = true;
            }
          }
        }

        if (ticketFound)
        {
          // Any CodAutorizacion other than "0", null included, takes the offline void with the
          // given code and card digits.
          if (request.CodAutorizacion != "0")
            return ProcessNotaCreditoAnulacionOffline(client, transaccion, cfeEmitido, empresa, sucursal,
              caja, usuario, request.CodAutorizacion, request.Last4CardDigits);
          return ProcessNotaCreditoAnulacion(client, transaccion, cfeEmitido, empresa, sucursal,
            caja,usuario);
        }
        else
        {
          // Same choice for refunds: "0" uses the online refund, anything else the offline one.
          if (request.CodAutorizacion != "0")
            return ProcessNotaCreditoDevolucionOffline(client, transaccion, cfeEmitido, empresa, sucursal,
              caja, usuario, request.CodAutorizacion, request.Last4CardDigits);
          return ProcessNotaCreditoDevolucion(client, transaccion, cfeEmitido, empresa, sucursal,
            caja, usuario);
        }
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
               };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
               };
      }
    }
    
    /// <summary>
    /// Voids the original sale by ticket on the Lannora proxy. The credit note's total in cents
    /// must equal the original TotalAmount with leading zeros removed. For example, a stored
    /// "000000123457" becomes "123457" and matches a total of 1234.57.
    /// </summary>
    private static PosResponse ProcessNotaCreditoLannoraAnulacion(POSLannora.POSInterfaceServiceClient client,
      TransaccionPos transaccion, CfeEmitido cfeEmitido, Empresa empresa, Sucursal sucursal, Caja caja,
      Usuario usuario)
    {
      string amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString();
      if (transaccion.TotalAmount.TrimStart('0') != amount)
      {
        return new PosResponse
               {
                 Success = false,
                 Message = "El monto del comprobante no coincide con el de la transacción original"
               };
      }

      // The void gets its own timestamp; it is returned to the caller for polling.
      string transactionDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      try
      {
        // Issuer and acquirer are sent as text, or as null when the stored record lacks them. The
        // group and pinpad fields are set only when the company has a TerminalGroup.
        var task = client.processFinancialPurchaseVoidByTicket(new POSLannora.PurchaseVoidRequest
                                                        {
                                                          PosID = transaccion.PosID,
                                                          SystemId = empresa.SystemId,
                                                          Branch = sucursal.CodigoComercio,
                                                          ClientAppId = caja.CodigoTerminal,
                                                          UserId = usuario.Login,
                                                          TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                                                          TicketNumber = transaccion.Ticket,
                                                          Issuer = transaccion.Issuer.HasValue ? transaccion.Issuer.Value.ToString() : null,
                                                          Acquirer = transaccion.Acquirer.HasValue ? transaccion.Acquirer.Value.ToString() : null,
                                                          TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
                                                          PinpadInitQuestion = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : caja.CodigoTerminal
                                                        });
        POSLannora.PurchaseVoidResponse result = task;

        ConfirmPurchase conf = new ConfirmPurchase
                               {
                                 Confirmed = true,
                                 IdCfeEmitido = cfeEmitido.Id
                               };
        // Stored already confirmed for the credit note's id. A Lannora poll that sees code 12 then
        // returns "Confirmado" without confirming, and one that sees code 10 or 12 with no time
        // left asks for a reversal.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        // On success, the message is the GetAcquirerDescripcion text for the original's stored
        // Issuer. EsAnulacion marks the reply as a void rather than a refund.
        return new PosResponse
               {
                 TransactionDateTime = transactionDate,
                 TransactionId = result.TransactionId.ToString(),
                 PosID = transaccion.PosID,
                 SystemId = empresa.SystemId,
                 Branch = sucursal.CodigoComercio,
                 ClientAppId = caja.CodigoTerminal,
                 IdCfeEmitido = cfeEmitido.Id,
                 Message = result.ResponseCode == 0 ? GetAcquirerDescripcion(transaccion.Issuer) : GetResponseCodeDescription(result.ResponseCode),
                 Success = result.ResponseCode == 0,
                 EsAnulacion = true
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
        };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
        };
      }
    }

    /// <summary>
    /// Pos2000 void by ticket, with the same amount check as the Lannora void. No pinpad question
    /// is sent, and the service's STransactionId is returned.
    /// </summary>
    private static PosResponse ProcessNotaCreditoAnulacion(POSInterfaceService.POSInterfaceServiceClient client,
      TransaccionPos transaccion, CfeEmitido cfeEmitido, Empresa empresa, Sucursal sucursal, Caja caja,
      Usuario usuario)
    {
      string amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString();
      if (transaccion.TotalAmount.TrimStart('0') != amount)
      {
        return new PosResponse
               {
                 Success = false,
                 Message = "El monto del comprobante no coincide con el de la transacción original"
               };
      }

      string transactionDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      try
      {
        var task = client.processFinancialPurchaseVoidByTicketAsync(new PurchaseVoidRequest
                                                        {
                                                          PosID = transaccion.PosID,
                                                          SystemId = empresa.SystemId,
                                                          Branch = sucursal.CodigoComercio,
                                                          ClientAppId = caja.CodigoTerminal,
                                                          UserId = usuario.Login,
                                                          TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                                                          TicketNumber = transaccion.Ticket,
                                                          Issuer = transaccion.Issuer.HasValue ? transaccion.Issuer.Value.ToString() : null,
                                                          Acquirer = transaccion.Acquirer.HasValue ? transaccion.Acquirer.Value.ToString() : null,
                                                          TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup
                                                        });
        // Blocks on the async void; failures reach the catches below.
        PurchaseVoidResponse result = task.GetAwaiter().GetResult();

        ConfirmPurchase conf = new ConfirmPurchase
        {
          Confirmed = true,
          IdCfeEmitido = cfeEmitido.Id
        };
        // Stored as confirmed, so a Pos2000 poll on code 12 returns "Confirmado" without
        // confirming and without the card comparison.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        return new PosResponse
        {
          STransactionId = result.STransactionId,
          TransactionDateTime = transactionDate,
          TransactionId = result.TransactionId.ToString(),
          PosID = transaccion.PosID,
          SystemId = empresa.SystemId,
          Branch = sucursal.CodigoComercio,
          ClientAppId = caja.CodigoTerminal,
          IdCfeEmitido = cfeEmitido.Id,
          Message = result.ResponseCode == 0 ? GetAcquirerDescripcion(transaccion.Issuer) : GetResponseCodeDescription(result.ResponseCode),
          Success = result.ResponseCode == 0,
          EsAnulacion = true
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
               };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
               };
      }
    }
    
    /// <summary>
    /// Refunds the original Lannora payment with the credit note's amounts in cents, plus the
    /// original ticket and transaction date. POS ID, group and pinpad fields follow the same rule
    /// as the Lannora purchase.
    /// </summary>
    private static PosResponse ProcessNotaCreditoLannoraDevolucion(POSLannora.POSInterfaceServiceClient client,
      TransaccionPos transaccion, CfeEmitido cfeEmitido, Empresa empresa, Sucursal sucursal, Caja caja,
      Usuario usuario)
    {
      string transactionDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      try
      {
        // "0" as POS ID when the company has a TerminalGroup, otherwise the register's Pos2000
        // code.
        string terminal = string.IsNullOrEmpty(empresa.TerminalGroup) ? caja.CodigoTerminalPos2000 : "0";
        // TaxRefund is the first character of the stored TaxRefund, parsed as a number, so a value
        // starting with 3 gives 3. A null or empty value, or a non-digit first character, throws
        // and ends in the general catch. Quotas is 0, as in the Lannora purchase.
        var request = new POSLannora.PurchaseRefundRequest
                      {
                        PosID = terminal,
                        SystemId = empresa.SystemId,
                        Branch = sucursal.CodigoComercio,
                        ClientAppId = caja.CodigoTerminal,
                        UserId = usuario.Login,
                        TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                        TicketNumber = transaccion.Ticket,
                        OriginalTransactionDateyyMMdd = transaccion.TransactionDate,
                        Amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                        Quotas = 0,
                        Plan = empresa.PosPlan.Value,
                        Currency = cfeEmitido.TipoMoneda == "UYU" ? "858" : "858",
                        TaxRefund = int.Parse(transaccion.TaxRefund.Substring(0,1)),
                        TaxableAmount = Math.Round(Math.Round(((decimal)cfeEmitido.MontoNetoIvaOtraTasa.GetValueOrDefault() +
                                                      (decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                                      (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault()), 2) * 100).ToString(),
                        InvoiceAmount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                        InvoiceNumber = cfeEmitido.Numero.ToString(),
                        TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
                        NeedToReadCard = true,
                        PinpadInitQuestion = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : caja.CodigoTerminal
                      };

        var task = client.processFinancialPurchaseRefund(request);
        POSLannora.PurchaseRefundResponse result = task;

        ConfirmPurchase conf = new ConfirmPurchase
                               {
                                 Confirmed = true,
                                 IdCfeEmitido = cfeEmitido.Id
                               };
        // Stored as confirmed, so the Lannora poll does not send a confirmation for the refund.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        return new PosResponse
               {
                 TransactionDateTime = transactionDate,
                 TransactionId = result.TransactionId.ToString(),
                 PosID = terminal,
                 SystemId = empresa.SystemId,
                 Branch = sucursal.CodigoComercio,
                 ClientAppId = caja.CodigoTerminal,
                 IdCfeEmitido = cfeEmitido.Id,
                 Message = GetResponseCodeDescription(result.ResponseCode),
                 Success = result.ResponseCode == 0
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
        };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
        };
      }
    }

    /// <summary>
    /// Pos2000 refund of the original payment: the credit note's amounts in cents, with VAT, plus
    /// the original ticket and date. The entry it stores is left unconfirmed, so the query can
    /// check the card before confirming.
    /// </summary>
    private static PosResponse ProcessNotaCreditoDevolucion(POSInterfaceService.POSInterfaceServiceClient client,
      TransaccionPos transaccion, CfeEmitido cfeEmitido, Empresa empresa, Sucursal sucursal, Caja caja,
      Usuario usuario)
    {
      string transactionDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      try
      {
        string terminal = string.IsNullOrEmpty(empresa.TerminalGroup) ? caja.CodigoTerminalPos2000 : null;
        var request = new PurchaseRefundRequest
                      {
                        PosID = terminal,
                        SystemId = empresa.SystemId,
                        Branch = sucursal.CodigoComercio,
                        ClientAppId = caja.CodigoTerminal,
                        UserId = usuario.Login,
                        TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                        TicketNumber = transaccion.Ticket,
                        OriginalTransactionDateyyMMdd = transaccion.TransactionDate,
                        Amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                        Quotas = empresa.PosPlan.Value == 99 ? 99 : 1,
                        Plan = empresa.PosPlan.Value,
                        Currency = cfeEmitido.TipoMoneda == "UYU" ? "858" : "858",
                        TaxRefund = int.Parse(transaccion.TaxRefund.Substring(0,1)),
                        TaxableAmount = Math.Round(Math.Round(((decimal)cfeEmitido.MontoNetoIvaOtraTasa.GetValueOrDefault() +
                                                     (decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                                     (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault()), 2) * 100)
                          .ToString(),
                        InvoiceAmount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                        IVAAmount = Math.Round(Math.Round(((decimal)cfeEmitido.TotalIvaOtraTasa.GetValueOrDefault() +
                                                 (decimal)cfeEmitido.TotalIvaTasaBasica.GetValueOrDefault() +
                                                 (decimal)cfeEmitido.TotalIvaTasaMinima.GetValueOrDefault()), 2) * 100).ToString(),
                        InvoiceNumber = cfeEmitido.Numero.ToString(),
                        TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
                        NeedToReadCard = true
        };

        var task = client.processFinancialPurchaseRefundAsync(request);
        // Blocks on the async refund; failures reach the catches below.
        POSInterfaceService.PurchaseRefundResponse result = task.GetAwaiter().GetResult();

        ConfirmPurchase conf = new ConfirmPurchase
                               {
                                 IVAAmount = request.IVAAmount,
                                 TaxableAmount = request.TaxableAmount,
                                 InvoiceAmount = request.InvoiceAmount,
                                 CardNumber = transaccion.CardNumber,
                                 ExpirationDate = transaccion.ExpirationDate,
                                 Issuer = transaccion.Issuer,
                                 IdCfeEmitido = cfeEmitido.Id
        };
        // Left unconfirmed and loaded with the original card number, expiration and issuer. The
        // Pos2000 query can then compare the refunding card with the original and cancel on a
        // mismatch before confirming.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        return new PosResponse
               {
                 STransactionId = result.STransactionId,
                 TransactionDateTime = transactionDate,
                 TransactionId = result.TransactionId.ToString(),
                 PosID = terminal,
                 SystemId = empresa.SystemId,
                 Branch = sucursal.CodigoComercio,
                 ClientAppId = caja.CodigoTerminal,
                 IdCfeEmitido = cfeEmitido.Id,
                 Message = GetResponseCodeDescription(result.ResponseCode),
                 Success = result.ResponseCode == 0
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
               };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
               };
      }
    }

    /// <summary>
    /// Offline Pos2000 void by ticket. It repeats the amount check of the online void and adds the
    /// caller's authorization code and last card digits.
    /// </summary>
    private static PosResponse ProcessNotaCreditoAnulacionOffline(POSInterfaceService.POSInterfaceServiceClient client,
      TransaccionPos transaccion, CfeEmitido cfeEmitido, Empresa empresa, Sucursal sucursal, Caja caja,
      Usuario usuario, string authorizationCode, string lastNCardDigits)
    {
      string amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString();
      // The total in cents must equal the stored TotalAmount without its leading zeros.
      if (transaccion.TotalAmount.TrimStart('0') != amount)
      {
        return new PosResponse
               {
                 Success = false,
                 Message = "El monto del comprobante no coincide con el de la transacción original"
               };
      }

      string transactionDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      try
      {
        var request = new POSInterfaceService.OfflinePurchaseVoidRequest
                      {
                        PosID = transaccion.PosID,
                        SystemId = empresa.SystemId,
                        Branch = sucursal.CodigoComercio,
                        ClientAppId = caja.CodigoTerminal,
                        UserId = usuario.Login,
                        TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                        TicketNumber = transaccion.Ticket,
                        Issuer = transaccion.Issuer.HasValue ? transaccion.Issuer.Value.ToString() : null,
                        Acquirer = transaccion.Acquirer.HasValue ? transaccion.Acquirer.Value.ToString() : null,
                        AuthorizationCode = authorizationCode,
                        LastNCardDigits = lastNCardDigits,
                        TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup
        };

        var task = client.processOfflineFinancialPurchaseVoidByTicketAsync(request);
        POSInterfaceService.OfflinePurchaseVoidResponse result = task.GetAwaiter().GetResult();

        ConfirmPurchase conf = new ConfirmPurchase
                               {
                                 Confirmed = true,
                                 IdCfeEmitido = cfeEmitido.Id
        };
        // Stored as confirmed, as in the online void, so the query does not send a confirmation.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        return new PosResponse
               {
                 STransactionId = result.STransactionId,
                 TransactionDateTime = transactionDate,
                 TransactionId = result.TransactionId.ToString(),
                 PosID = transaccion.PosID,
                 SystemId = empresa.SystemId,
                 Branch = sucursal.CodigoComercio,
                 ClientAppId = caja.CodigoTerminal,
                 IdCfeEmitido = cfeEmitido.Id,
                 Message = result.ResponseCode == 0 ? GetAcquirerDescripcion(transaccion.Issuer) : GetResponseCodeDescription(result.ResponseCode),
                 Success = result.ResponseCode == 0,
                 EsAnulacion = true
        };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
        };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
        };
      }
    }

    /// <summary>
    /// Offline Pos2000 refund: the online refund request plus the caller's authorization code and
    /// last card digits.
    /// </summary>
    private static PosResponse ProcessNotaCreditoDevolucionOffline(POSInterfaceService.POSInterfaceServiceClient client,
      TransaccionPos transaccion, CfeEmitido cfeEmitido, Empresa empresa, Sucursal sucursal, Caja caja,
      Usuario usuario, string authorizationCode, string lastNCardDigits)
    {
      string transactionDate = DateTime.Now.ToString("yyyyMMddHHmmssfff");
      try
      {
        string terminal = string.IsNullOrEmpty(empresa.TerminalGroup) ? caja.CodigoTerminalPos2000 : null;
        // The refund flag comes from the first character of the original record's TaxRefund, and
        // Quotas is 99 only for plan 99.
        var request = new POSInterfaceService.OfflinePurchaseRefundRequest
                      {
                        PosID = terminal,
                        SystemId = empresa.SystemId,
                        Branch = sucursal.CodigoComercio,
                        ClientAppId = caja.CodigoTerminal,
                        UserId = usuario.Login,
                        TransactionDateTimeyyyyMMddHHmmssSSS = transactionDate,
                        TicketNumber = transaccion.Ticket,
                        OriginalTransactionDateyyMMdd = transaccion.TransactionDate,
                        Amount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                        Quotas = empresa.PosPlan.Value == 99 ? 99 : 1,
                        Plan = empresa.PosPlan.Value,
                        Currency = cfeEmitido.TipoMoneda == "UYU" ? "858" : "858",
                        TaxRefund = int.Parse(transaccion.TaxRefund.Substring(0,1)),
                        TaxableAmount = Math.Round(Math.Round(((decimal)cfeEmitido.MontoNetoIvaOtraTasa.GetValueOrDefault() +
                                                     (decimal)cfeEmitido.MontoNetoIvaTasaBasica.GetValueOrDefault() +
                                                     (decimal)cfeEmitido.MontoNetoIvaTasaMinima.GetValueOrDefault()), 2) * 100)
                          .ToString(),
                        InvoiceAmount = Math.Round(Math.Round((decimal) cfeEmitido.MontoTotalAPagar, 2) * 100).ToString(),
                        IVAAmount = Math.Round(Math.Round(((decimal)cfeEmitido.TotalIvaOtraTasa.GetValueOrDefault() +
                                                 (decimal)cfeEmitido.TotalIvaTasaBasica.GetValueOrDefault() +
                                                 (decimal)cfeEmitido.TotalIvaTasaMinima.GetValueOrDefault()), 2) * 100).ToString(),
                        InvoiceNumber = cfeEmitido.Numero.ToString(),
                        TerminalGroup = string.IsNullOrEmpty(empresa.TerminalGroup) ? null : empresa.TerminalGroup,
                        NeedToReadCard = true,
                        AuthorizationCode = authorizationCode,
                        LastNCardDigits = lastNCardDigits
                      };

        var task = client.processOfflineFinancialPurchaseRefundAsync(request);
        POSInterfaceService.OfflinePurchaseRefundResponse result = task.GetAwaiter().GetResult();

        ConfirmPurchase conf = new ConfirmPurchase
                               {
                                 IVAAmount = request.IVAAmount,
                                 TaxableAmount = request.TaxableAmount,
                                 InvoiceAmount = request.InvoiceAmount,
                                 CardNumber = transaccion.CardNumber,
                                 ExpirationDate = transaccion.ExpirationDate,
                                 Issuer = transaccion.Issuer,
                                 IdCfeEmitido = cfeEmitido.Id
                               };
        // Unconfirmed, with the original card data, so the card comparison in the Pos2000 query
        // also applies to offline refunds.
        System.Web.HttpContext.Current.Session["ResultsConfirm"] = conf;

        return new PosResponse
               {
                 STransactionId = result.STransactionId,
                 TransactionDateTime = transactionDate,
                 TransactionId = result.TransactionId.ToString(),
                 PosID = terminal,
                 SystemId = empresa.SystemId,
                 Branch = sucursal.CodigoComercio,
                 ClientAppId = caja.CodigoTerminal,
                 IdCfeEmitido = cfeEmitido.Id,
                 Message = GetResponseCodeDescription(result.ResponseCode),
                 Success = result.ResponseCode == 0
               };
      }
      catch (System.ServiceModel.CommunicationException ce)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ce);

        return new PosResponse
               {
                 Message = "Error al contactar el servicio",
                 Success = false
               };
      }
      catch (Exception ex)
      {
        Logger.Instance.Log(LogType.Error, "Error al contactar el servicio", ex);
        return new PosResponse
               {
                 Message = ex.Message,
                 Success = false
               };
      }
    }

    /// <summary>
    /// Turns a code into the Spanish text shown after a successful void; the callers pass the
    /// original transaction's Issuer. Null gives null and unknown codes give an empty string.
    /// Several codes share a text: for example, 59, 61 and 97 all map to "Anulación Por evento".
    /// </summary>
    private static string GetAcquirerDescripcion(int? acquirerCode)
    {
      if (!acquirerCode.HasValue)
        return null;

      switch (acquirerCode)
      {
        case 2:
          return "La devolución del Iva debería haberse efectuado en formulario en papel (DGI)";
        case 74:
          return "Permite la devolución del IVA al momento de la compra";
        case 5:
          return "Aceptada en DGI o AEIOU";
        case 6:
          return "Aceptada por Handy Tax Free";
        case 7:
          return "Aceptada por TRES TORRES";
        case 55:
          return "Aceptada por expertus";
        case 57:
          return "Aceptada en MIDES";
        case 58:
          return "Aceptada por PROCREAR ";
        case 4:
          return "Aceptada por BPS";
        case 10:
          return "Aceptada por UGTF ";
        case 52:
          return "Aceptada por TAX FREE HAVEN";
        case 54:
          return "Aceptada por IVAGO DESK";
        case 70:
          return "Aceptada por TAX FREE HAVEN";
        case 8:
          return "Anulacion por error locutor";
        case 15:
          return "Anulación en caja por DINERO";
        case 16:
          return "Anulación en caja por DÓLARES";
        case 13:
          return "Anulación de tarjeta de débito en caja";
        case 14:
          return "Anulación de tarjeta de crédito en caja";
        case 86:
          return "Anulación de PAGO POR TERMINAL";
        case 19:
          return "Aceptada en DGI o AEIOU por procedimiento en CAJAS";
        case 21:
          return "Autorizada en BPS";
        case 35:
          return "Aceptada  PUNTO DE VENTA DGI RESND";
        case 75:
          return "Aceptada por tickets TAX REFUND";
        case 24:
          return "Aceptada TERMINAL";
        case 34:
          return "Procedimiento a descuentos";
        case 11:
          return "Anulación en caja por buy box";
        case 44:
          return "Anulación por error locutor";
        case 61:
          return "Anulación Por evento";
        case 59:
          return "Anulación Por evento";
        case 99:
          return "No se ha confirmado la devolución de IVA por lo que debe proceder a anular la transacción e iniciarla de nuevo.";
        case 97:
          return "Anulación Por evento";
        default:
          return "";
      }
    }

    /// <summary>
    /// Maps the service's ResponseCode to a text used in messages and logs. Unknown codes give an
    /// empty string, so a failure message can be blank. -100 is reported as a timeout.
    /// </summary>
    private static string GetResponseCodeDescription(int responseCode)
    {
      switch (responseCode)
      {
        case -100:
          return "Timeout";
        case 0:
          return "Aprobada";
        case 100:
          return "Transacción no válida";
        case 101:
          return "Invalid POS ID";
        case 102:
          return "Mensaje inválido";
        case 103:
          return "Key inválido";
        case 104:
          return "DataBase inválida";
        case 105:
          return "El PINPAD no ha sido autorizado por Prosegur.";
        case 106:
          return "No existen transacciones para ser enviadas a MISANEX";
        case 107:
          return "Error al intentar enviar las transacciones seleccionadas.";
        case 108:
          return "No existen transacciones para ser anuladas";
        case 109:
          return "Terminal ID inválido";
        case 110:
          return "No hay transaccion a la cual confirmar";
        case 111:
          return "Monto de la transacción a confirmar es incorrecta";
        case 112:
          return "No hay nada para anular";
        case 113:
          return "No hay transacciones a las cuales consultar";
        case 10:
          return "Operación en Proceso";
        case 11:
          return "Operación, transacción cancelada";
        case 12:
          return "Transacción aprobada";
        case 999:
          return "No se ha realizado ninguna transacción";
        default:
          return "";
      }
    }

    /// <summary>
    /// Terminal codes that both query methods accept as a final approval. GetPosResponseDescription
    /// describes "0", "3" and "1002" among them, but has no text for "12", "19" or "1003".
    /// </summary>
    private static bool IsResponseCodeOk(string posResponseCode)
    {
      return posResponseCode == "0" ||
             posResponseCode == "3" ||
             posResponseCode == "12" ||
             posResponseCode == "19" ||
             posResponseCode == "1002" ||
             posResponseCode == "1003";
    }

    /// <summary>
    /// True only when a pending ConfirmPurchase exists in the session and belongs to the given
    /// invoice id; it guards the insertion of TransaccionPos.
    /// </summary>
    private static bool EsComprobanteEnCurso(long idCfeEmitido)
    {
      ConfirmPurchase confirmPurchase = (ConfirmPurchase) System.Web.HttpContext.Current.Session["ResultsConfirm"];
      return confirmPurchase != null && confirmPurchase.IdCfeEmitido == idCfeEmitido;
    }

    /// <summary>
    /// Texts for the terminal's own result codes, matched as strings. Some codes share a text, such
    /// as "0" and "10000". Unknown codes give an empty string.
    /// </summary>
    private static string GetPosResponseDescription(string posResponseCode)
    {
      switch (posResponseCode)
      {
        case "0":
        case "10000":
          return "Aprobada";
        case "10002":
          return "Aprobada OFFLINE";
        case "1":
        case "10001":
          return "Denegada";
        case "2":
          return "Aceptada por emisor";
        case "3":
          return "Aprobada en contingencia";
        case "4":
          return "Denegada retener tarjeta";
        case "5":
          return "Denegada por emisor";
        case "6":
          return "Error de formato";
        case "88":
          return "Verificar sus datos e intentarlo nuevamente";
        case "94":
          return "El emisor no responde";
        case "1002":
          return "CANCELANDO OK";
        case "1006":
          return "CANCELANDO FALLO";
        case "1012":
          return "Instrumento de pago sistema de Prisma";
        case "1018":
          return "Subsistema no disponible - Intente más tarde";
      }

      return "";
    }

    /// <summary>
    /// Returned by the purchase and credit-note endpoints. Its identifiers are the values the
    /// caller passes to the query and cancel endpoints. When a check or call fails, only Success
    /// and Message are set.
    /// </summary>
    public class PosResponse
    {
      /// <summary>
      /// Lannora replies fill both ids from the same numeric TransactionId; Pos2000 replies give
      /// STransactionId the service's own value.
      /// </summary>
      public string TransactionId { get; set; }
      public string STransactionId { get; set; }
      public string TransactionDateTime { get; set; }
      public string PosID { get; set; }
      public string SystemId { get; set; }
      public string Branch { get; set; }
      public string ClientAppId { get; set; }
      /// <summary>
      /// Passed back to the query as idCfeEmitido, where it must match the pending session entry
      /// before anything is stored.
      /// </summary>
      public long IdCfeEmitido { get; set; }
      public bool Success { get; set; }
      /// <summary>
      /// True only for voids by ticket; purchases and refunds leave it false.
      /// </summary>
      public bool EsAnulacion { get; set; }
      public string Message { get; set; }
    }

    /// <summary>
    /// Request body identifying the invoice, or the credit note, by type, series and number.
    /// </summary>
    public class ProcessCfe
    {
      public BelreVex.Cfe.Common.CfeTypes CfeType { get; set; }
      public string Series { get; set; }
      public int Number { get; set; }
      /// <summary>
      /// Used only by the offline paths. For credit notes, "0" selects the online operation and any
      /// other value the offline one.
      /// </summary>
      public string CodAutorizacion { get; set; }
      public string Last4CardDigits { get; set; }
      /// <summary>
      /// Passed to the invoice filter in purchases; the credit-note lookup does not use it.
      /// </summary>
      public bool Cobranza { get; set; }
    }

    /// <summary>
    /// Pending operation kept in the session between the request and the polling calls. Which
    /// fields are filled depends on the flow. The Lannora purchase also saves amount, plan, quotas,
    /// currency, refund flag and MidesAmount. Pos2000 purchases save only three amounts, Pos2000
    /// refunds add the original card data, and voids and Lannora refunds start already confirmed.
    /// </summary>
    public class ConfirmPurchase
    {
      /// <summary>
      /// Amount fields hold whole cents as strings, the same as sent to the terminal.
      /// </summary>
      public string TaxableAmount { get; set; }
      public string IVAAmount { get; set; }
      public string InvoiceAmount { get; set; }
      public string ExpirationDate { get; set; }
      public string CardNumber { get; set; }
      /// <summary>
      /// Non-null only after a Pos2000 refund; the Pos2000 query then compares the replying card
      /// with the original.
      /// </summary>
      public int? Issuer { get; set; }
      /// <summary>
      /// Set after a successful confirmation, or from the start by voids and Lannora refunds. Both
      /// queries skip confirming when it is true.
      /// </summary>
      public bool Confirmed { get; set; }
      public string Amount { get; set; }
      public int Quotas { get; set; }
      public int Plan { get; set; }
      public string Currency { get; set; }
      public string InvoiceNumber { get; set; }
      /// <summary>
      /// Refund flag sent with the Lannora confirmation; the query changes it to 3 when acquirer
      /// and issuer are both 57.
      /// </summary>
      public int TaxRefound { get; set; }
      public string MidesAmount { get; set; }
      /// <summary>
      /// Ties the entry to one invoice; EsComprobanteEnCurso compares it with the id the caller
      /// polls with.
      /// </summary>
      public long IdCfeEmitido { get; set; }
    }
  }
}
