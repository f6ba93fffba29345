/*
 * Web API controller for received CFNE documents. It offers paged listing by date range and issuer
 * or by type, series and number range, loads one document for viewing or an empty template for a
 * new one, annuls a document, and returns its XML or adenda. Most actions take the Usuario from
 * session for logging and pass a company id to Autorizador.autorizarEmpresa. In the
 * single-document actions that check runs after the record is loaded, because the company comes
 * from the record itself. Results are mapped into CfneRecibidoVm, which copies the entity's fields
 * and adds string properties meant for sorting.
 */
using GestionCFE.GestionLib.Business;
using GestionCFE.GestionLib.Entities;
using GestionCFE.Models;
using GestionCFE.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using RenlaNor.Client.Common;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// Both class-level filters apply to every action here. The actions read the session keys
    /// "Usuario" and "IdEmpresa" with an `as` cast, so a missing key yields null rather than an
    /// exception at the cast.
    /// </summary>
    [SessionExpireFilter]
    [ExceptionHandling]
    public class CfneRecibidosController : ApiController
	{
        #region --------------- Api Calls ---------------     


		/// <summary>
		/// Metodo que obtiene lista paginada de comprobantes por filtro
		/// </summary>
		/// <param name="tam"></param>
		/// <param name="page"></param>
		/// <param name="Filtro"></param>
		/// <param name="FechaComprobanteHasta"></param>
		/// <param name="FechaComprobanteDesde"></param>
		/// <param name="Serie"></param>
		/// <param name="NumeroDesde"></param>
		/// <param name="NumeroHasta"></param>
		/// <param name="Rut"></param>
		/// <param name="idEmpresa"></param>
		/// <param name="EsUnFiltro"></param>
		/// <returns></returns>
		[ValidateJsonAntiForgeryToken]
		[AuthorizeApi(feature = Features.ConsultarCfneRecibidos)]
		[HttpGet]
		public ListaVM<CfneRecibidoVm> GetCfneRecibidos(int tam, int page, int Filtro, DateTime FechaComprobanteHasta, DateTime FechaComprobanteDesde, string Rut, int? TipoCfne, int idEmpresa, bool EsUnFiltro, string Serie, string NumeroDesde, string NumeroHasta)
		{
			// An idEmpresa of 0 skips the company check, and the date filter below is then built
			// with IdEmpresa 0.
			if (idEmpresa != 0)
				Autorizador.autorizarEmpresa(idEmpresa);
			var Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
			// If the session has no Usuario, the cast above gives null and this log line throws
			// before any query runs.
			Logger.Instance.Log(LogType.Info, $"Consulta de Cfne recibido: Empresa<{ Usuario.NombreFantasiaEmpresa }> | Usuario<{ Usuario.Login }> | Tipo filtro<{ Filtro }>");
			// Filtro picks the query shape. 1 filters by date range, issuer RUT and optional type,
			// 2 delegates to the number-range methods, and any other value throws
			// ApplicationException.
			switch (Filtro)
			{
				//Fecha y emisor
				case 1:
					var filter1 = new CfneRecibidoFilterByFechaComprobante();
					filter1.FechaComprobanteDesde = FechaComprobanteDesde;
					filter1.FechaComprobanteHasta = FechaComprobanteHasta;
					filter1.IdEmpresa = idEmpresa;
					filter1.RutEmisor = Rut;
					// A null TipoCfne leaves TipoCfe null on the filter. A non-null value is cast
					// straight to CfeTypes with no range check.
					if (TipoCfne != null)
						filter1.TipoCfe = (CfeTypes?)TipoCfne;
					else
						filter1.TipoCfe = null;
					var resultList = new ListaVM<CfneRecibidoVm>();
					var result = new ListaVM<CfneRecibido>();
					var total = 0;
					// EsUnFiltro marks the first request of a search. Only the "First" query
					// reports a total through its out parameter. The page query leaves total at 0,
					// so for tam 20 and page 3 the response carries total 0 and the client must
					// keep the count from the first call.
					if (EsUnFiltro)
					{
						result.rows = CfneRecibido.GetWithFilterByFechaComprobanteFirst(filter1, tam, out total);
					}
					else
					{
						result.rows = CfneRecibido.GetWithFilterByFechaComprobantePage(filter1, tam, page);
					}
					result.total = total;
					// Each entity row is wrapped in CfneRecibidoVm so the sortable string fields
					// are filled in. The total is copied unchanged.
					resultList.rows = result.rows.Select(c => new CfneRecibidoVm(c)).ToList();
					resultList.total = result.total;
					return resultList;
				// In this branch the date parameters are ignored. TipoCfne is required, because
				// `.Value` on a null TipoCfne throws InvalidOperationException.
				case 2:
					if (EsUnFiltro)
					{
						return GetCfneRecibidosInicialByNumber(tam, TipoCfne.Value, Serie, NumeroDesde, NumeroHasta, idEmpresa, Rut);
					}
					else
					{
						return GetCfneRecibidosByNumber(tam, page, TipoCfne.Value, Serie, NumeroDesde, NumeroHasta, idEmpresa, Rut);
					}
				default:
					throw new ApplicationException($"Las consulta por filtro no contempla este tipo");
			}
		}

		/// <summary>
		/// Método que obtiene lista paginada con filtro por tipo de Cfe, número y serie
		/// </summary>
		/// <param name="tam"></param>
		/// <param name="TipoCfne"></param>
		/// <param name="Serie"></param>
		/// <param name="NumeroDesde"></param>
		/// <param name="NumeroHasta"></param>
		/// <param name="IdEmpresa"></param>
		/// <returns></returns>
		[ValidateJsonAntiForgeryToken]
		[AuthorizeApi(feature = Features.ConsultarCfneRecibidos)]
		public ListaVM<CfneRecibidoVm> GetCfneRecibidosInicialByNumber(int tam, int TipoCfne, string Serie, string NumeroDesde, string NumeroHasta, int IdEmpresa, string RutEmisor)
		{
			// Unlike GetCfneRecibidos, this method always authorizes IdEmpresa, including 0. The
			// check runs after logging and before the query.
			var Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
			Logger.Instance.Log(LogType.Info, $"Consulta de Cfne recibido sin paginar: TipoCfne<{ TipoCfne }> | Serie<{ Serie }> | NumeroDesde<{ NumeroDesde }> | NumeroHasta<{ NumeroHasta }> | IdEmpresa<{ IdEmpresa }> | RutEmisor<{ RutEmisor }> | Usuario<{ Usuario.Login }> ");
			Autorizador.autorizarEmpresa(IdEmpresa);
			var filtroNumber = new CfneRecibidoFilterByNumber();
			// The int is cast to CfeTypes without validation, so an undefined number passes
			// through into the filter.
			filtroNumber.TipoCfe = (CfeTypes)TipoCfne;
			filtroNumber.Serie = Serie;
			filtroNumber.NumeroDesde = NumeroDesde;
			filtroNumber.NumeroHasta = NumeroHasta;
			filtroNumber.IdEmpresa = IdEmpresa;
			filtroNumber.RutEmisor = RutEmisor;
			var resultList = new ListaVM<CfneRecibidoVm>();
			var totalCon = 0;
			// The "First" variant returns both the first tam rows and, through totalCon, the full
			// match count that the client uses for paging.
			var CFENresult = CfneRecibido.GetWithFilterByNumberFirst(filtroNumber, tam, out totalCon);
			resultList.rows = new List<CfneRecibidoVm>();
			// A null result from the query still produces an empty rows list with the total set,
			// so the client never receives null rows.
			if (CFENresult != null)
			{
				CFENresult.ForEach(t => resultList.rows.Add(new CfneRecibidoVm(t)));
			}
			resultList.total = totalCon;
			return resultList;
		}

		/// <summary>
		/// Método que obtiene lista paginada con filtro por tipo de Cfe, número y serie
		/// </summary>
		/// <param name="tam"></param>
		/// <param name="TipoCfne"></param>
		/// <param name="Serie"></param>
		/// <param name="NumeroDesde"></param>
		/// <param name="NumeroHasta"></param>
		/// <param name="IdEmpresa"></param>
		/// <returns></returns>
		[ValidateJsonAntiForgeryToken]
		[AuthorizeApi(feature = Features.ConsultarCfneRecibidos)]
		public ListaVM<CfneRecibidoVm> GetCfneRecibidosByNumber(int tam, int page, int TipoCfne, string Serie, string NumeroDesde, string NumeroHasta, int IdEmpresa, string RutEmisor)
		{
			var Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
			Logger.Instance.Log(LogType.Info, $"Consulta de Cfne recibido paginado: TipoCfne<{ TipoCfne }> | Serie<{ Serie }> | NumeroDesde<{ NumeroDesde }> | NumeroHasta<{ NumeroHasta }> | IdEmtida<{ IdEmpresa }> | RutEmisor<{ RutEmisor }> | Pagina<{ page }> |  Usuario<{ Usuario.Login}");
			Autorizador.autorizarEmpresa(IdEmpresa);
			var filtroNumber = new CfneRecibidoFilterByNumber();
			filtroNumber.TipoCfe = (CfeTypes)TipoCfne;
			filtroNumber.Serie = Serie;
			filtroNumber.NumeroDesde = NumeroDesde;
			filtroNumber.NumeroHasta = NumeroHasta;
			filtroNumber.IdEmpresa = IdEmpresa;
			filtroNumber.RutEmisor = RutEmisor;
			var resultList = new ListaVM<CfneRecibidoVm>();
			// The page variant returns no count. resultList.total is never assigned here, so the
			// client relies on the total from the initial call.
			var CFEresult = CfneRecibido.GetWithFilterByNumberPage(filtroNumber, tam, page);
			resultList.rows = new List<CfneRecibidoVm>();
			if (CFEresult != null)
			{
				CFEresult.ForEach(t => resultList.rows.Add(new CfneRecibidoVm(t)));
			}
			return resultList;
		}

		[ValidateJsonAntiForgeryToken]
		[Authorize]
		[HttpGet]
		public string Test([FromUri]int? id)
        {
            // Returns "WebApi_" followed by the id, e.g. id 5 gives "WebApi_5" and a missing id
            // gives "WebApi_".
            return "WebApi_" + (id?.ToString() ?? "");
        }

        [ValidateJsonAntiForgeryToken]
        [Authorize]
        [HttpGet]
        public CfneVM Cargar([FromUri]int id)
        {
            try
            {
                Usuario Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
                int? IdEmpresa = HttpContext.Current.Session["IdEmpresa"] as int?;

                // A positive id loads an existing CFNE and then checks its company. Zero or a
                // negative id builds an empty template instead.
                if (id > 0)
                {
                    var cfne = CfneManager.CargarCFNE(id);
                    Autorizador.autorizarEmpresa(cfne.IdEmpresa);
                    return cfne;
                }
                else
                {
                    // Without an IdEmpresa in session the template falls back to company 1, which
                    // Nuevo still authorizes.
                    return Nuevo(IdEmpresa != null ? (int)IdEmpresa : 1);
                }

            }
            catch (Exception ex)
            {
                string error = "Error al cargar el CFNE";
                Logger.Instance.Log(LogType.Error,error, ex);
                throw new System.Web.Http.HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Error al cargar el CFNE"));
            }
        }

        /// <summary>
        /// Método que intenta anular un CFNE
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ConsultarCfneRecibidos)]
        [HttpGet]
        public bool AnularCfneRecibido(long id)
        {
            var Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            // This log runs outside the try, so a missing session Usuario surfaces as an unhandled
            // exception rather than a false result.
            Logger.Instance.Log(LogType.Info, $"Anulación de Cfne recibido: Id<{ id.ToString() }> | Usuario<{ Usuario.Login }>");
            try
            {
                // The checked cast throws OverflowException for ids outside the int range, and the
                // catch below turns that into false. Get receives the int, while Anular receives
                // the original long.
                var Cfne = CfneRecibido.Get(checked((int)id), false);
                // The company check uses the loaded record's IdEmpresa and runs before Anular, so
                // a refused company never reaches the annulment.
                Autorizador.autorizarEmpresa(Cfne.IdEmpresa);
                CfneRecibido.Anular(id);
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, whether lookup, authorization or annulment, is reported to the
                // caller only as false, with the detail in the error log.
                string Error = "Error al anular el CFNE";
                Logger.Instance.Log(LogType.Error, Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Creación de CFE vacio en memoria para nuevo CFE
        /// </summary>
        /// <returns></returns>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ModificarCfne)]
        [HttpGet]
        private CfneVM Nuevo(int IdEmpresa)
        {
            // Being private, this method is not routed as a Web API action and is reached only
            // through Cargar. The company check is therefore done here explicitly.
            Autorizador.autorizarEmpresa(IdEmpresa);
            CfneVM cfe = new CfneVM();
            cfe.IdEmpresa = IdEmpresa;
            cfe.TipoCfne = 111;
            cfe.FechaComprobante = DateTime.Today.AddHours(12);//default para que no haya error por un Date.max
            cfe.LineasDetalle = new List<Lineasdetalle>();
            // The template starts with one placeholder detail line with product id 0, price 0 and
            // quantity 1, so the editor always has a row to show.
            cfe.LineasDetalle.Add(new Lineasdetalle { selectedProduct = new Selectedproduct { id = 0, name = "Nuevo Producto", price = 0, unidad = "", tipoCodigo = "", descripcion = "", indFact = 3 }, Cantidad = 1 });
            cfe.FechaUltimaActualizacion = DateTime.Now;
            cfe.Moneda = "UYU";//default pesos uruguayos
            cfe.descuentosRecargos = new List<object>();
            return cfe;
        }




        /// <summary>
        /// Metodo que obtiene un CFNE validando que pertenezca a la empresa del usuario loggeado.
        /// </summary>
        /// <param name="id">Id del CFNE</param>
        /// <returns></returns>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new Features[] { Features.ConsultarCfneRecibidos, Features.ConsultarCfneRecibidosDetalle, Features.ConsultarCfneRecibidosOculta, Features.ConsultarCfneRecibidosDetalleXML, Features.PresentarAprobacionCfneRecibidos })]
        [HttpGet]
		public CfneRecibidoVm GetCfneRecibido(int id)
        {
            var Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, $"Consulta de Cfne recibido: Id<{ id.ToString() }> | Usuario<{ Usuario.Login }>");

            var CfneResult = new CfneRecibido();
            try
            {
                bool bCfeCargado = false;
                // The false flag matches AnularCfneRecibido. GetXML passes true before reading Xml
                // and Adenda.
                CfneResult = CfneRecibido.Get(id, bCfeCargado);
                Autorizador.autorizarEmpresa(CfneResult.IdEmpresa);
                var CfneResultVm = new CfneRecibidoVm(CfneResult);
                var PrintingServiceClient = new PrintingServiceClient(CfneResultVm.IdEmpresa);
                // The printing service reply is read as comma-separated flags: the first field
                // sets the standard layout and the second the roll layout. For example, "1,0"
                // gives RepImpresaEstandar true and RepImpresaEstandarRollo false. A reply with
                // fewer than two fields throws IndexOutOfRangeException, which ends in the 404
                // below.
                var result = PrintingServiceClient.TieneRepresentacionPersonalizada(CfneResultVm.DocEmisor);
                CfneResultVm.RepImpresaEstandar = result.Split(',')[0] == "1";
                CfneResultVm.RepImpresaEstandarRollo = result.Split(',')[1] == "1";
                
                return CfneResultVm;
            }
            catch (Exception ex)
            {
                string error = "Error al cargar el CFNE recibido";
                Logger.Instance.Log(LogType.Error, error, ex);
                // Every failure here, including an authorization refusal or a printing service
                // error, is answered as 404 Not Found.
                throw new System.Web.Http.HttpResponseException(Request.CreateResponse(System.Net.HttpStatusCode.NotFound));
            }
        }

        /// <summary>
        /// Método que intena obtener el XML de un CFNE
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(features = new Features[] { Features.ConsultarCfneRecibidos, Features.ConsultarCfneRecibidosDetalleXML })]
        [HttpGet]
		public string GetXML(int id, int tipo)
        {
            var xml = "";
            try
            {
                var Usuario = HttpContext.Current.Session["Usuario"] as Usuario;
                Logger.Instance.Log(LogType.Info, $"Descarga de XML Cfne recibido: Id<{ id.ToString() }> | Usuario<{ Usuario.Login }>");
                var Cfne = CfneRecibido.Get(id, true);
                // tipo 1 returns the document XML. Any other value, such as 0 or 2, returns the
                // adenda.
                if (tipo == 1)
                {
                    xml = Cfne.Xml;
                }
                else
                {
                    xml = Cfne.Adenda;
                }
                
                // The company check runs after the content is read. If it throws, the catch resets
                // xml to "", so no content from another company is returned.
                Autorizador.autorizarEmpresa(Cfne.IdEmpresa);
            }
            catch (Exception ex)
            {
                var Error = "Error al obtener el XML del CFNE";
                Logger.Instance.Log(LogType.Error, Error, ex);
                xml = "";
            }
            return xml;
        }
        #endregion

    }


    /// <summary>
    /// View model built by copying the entity's fields one by one and deriving sortable strings.
    /// ObservacionesHtml and the two RepImpresa flags are not set by the constructor; only
    /// GetCfneRecibido sets the flags.
    /// </summary>
    public class CfneRecibidoVm : CfneRecibido
    {
        public CfneRecibidoVm(CfneRecibido Cfne)
        {
            Id = Cfne.Id;
            FechaComprobante = Cfne.FechaComprobante;
            FormaPago = Cfne.FormaPago;
            IdEmpresa = Cfne.IdEmpresa;
            NumeroCfne = Cfne.NumeroCfne;
            Serie = Cfne.Serie;
            TipoMoneda = Cfne.TipoMoneda;
            MontoTotalAPagar = Cfne.MontoTotalAPagar;
            TipoCfe = Cfne.TipoCfe;
            //Nuevos
            RazonSocial = Cfne.RazonSocial;
            DocEmisor = Cfne.DocEmisor;
            Xml = Cfne.Xml;
            MontoTotal = Cfne.MontoTotal;
            TotalIvaTasaBasica = Cfne.TotalIvaTasaBasica;
            TotalIvaTasaMinima = Cfne.TotalIvaTasaMinima;
            MontoNetoIvaTasaBasica = Cfne.MontoNetoIvaTasaBasica;
            MontoNetoIvaTasaMinima = Cfne.MontoNetoIvaTasaMinima;
            MontoNoFacturable = Cfne.MontoNoFacturable;
            MontoNoGravado = Cfne.MontoNoGravado;
            TotalMontoRetenido = Cfne.TotalMontoRetenido;
            Adenda = Cfne.Adenda;
            Estado = Cfne.Estado;

			//Extras
			TipoDocEmisor = Cfne.TipoDocEmisor;
            // With no document type the value is the document alone. Otherwise it is the label and
            // the document joined by "*", e.g. type 2 and document "1234" give "CI*1234".
            tipoYdocEmisor =  Cfne.TipoDocEmisor == null ? Cfne.DocEmisor : TipoDocEnum(Cfne.TipoDocEmisor) + "*" + Cfne.DocEmisor;
            Anulado = Cfne.Anulado;
            // ToString follows the current culture, so a comma decimal separator becomes a dot.
            // For example, "1234,50" becomes "1234.50".
            Monto = MontoTotalAPagar.ToString().Replace(',', '.');
            // A series of "A" and number 123 give "A*123". A null series gives just "123".
            SerieNumero = ((Serie != null) ? Serie + "*" : "") + NumeroCfne;
            
        }

        /// <summary>
        /// Numero de serie conbinado con el numero (solo a efectos de ordenar por esta propiedad)
        /// </summary>
        [DataMember]
        public string SerieNumero { get; set; }


        /// <summary>
        /// Observaciones del receptor a formatear en página web
        /// </summary>
        [DataMember]
        public string ObservacionesHtml { get; set; }

        /// <summary>
        /// Monto en formato internacional para que ordene bien por ese campo
        /// </summary>
        [DataMember]
        public string Monto { get; set; }

        /// <summary>
        /// Concatenación de tipo de documento con número de documento (solo a efectos de ordenar por esta propiedad)
        /// </summary>
        [DataMember]
        public string tipoYdocEmisor { get; set; }

        /// <summary>
        /// Flag que indica que la representación a imprimir es la estándar
        /// </summary>
        [DataMember]
        public bool RepImpresaEstandar { get; set; }

        /// <summary>
        /// Flag que indica que la representación a imprimir es la estándar para rollo térmico
        /// </summary>
        [DataMember]
        public bool RepImpresaEstandarRollo { get; set; }

	    /// <summary>
	    /// Maps codes 1 to 7 to fixed labels and returns "" for any other code or for null, so the
	    /// concatenation above never sees null.
	    /// </summary>
	    string TipoDocEnum(int? tipo) 
	    {
			if (tipo != null)
		    switch (tipo) 
		    {
				case 1:
					return "RUC";
				case 2:	
					return "CI";
				case 3:	
					return "DNI";
				case 4:	
					return "PASAPORTE";
				case 5:	
					return "OTROS";
				case 6:	
					return "PERS EXT";
				case 7:
					return "TIPO 7";
				default: return "";
		    }
			return "";
	    }

	    
    
    }
}
