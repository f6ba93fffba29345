/*
 * Renders the printed representation of a recurring-billing entry or a MercadoLibre meta-order as
 * a PDF download. Both actions follow the same path. They log the request, load the record and
 * authorize its company, then pick a format string. Next they build ParametrosBaseGenRepImpresa,
 * either from the issued CfeEmitido or by adding nodes to the stored, still-unissued XML. Finally
 * they parse the format string into key/value pairs, call PrintingServiceClient.Generar and return
 * the bytes as application/pdf. Any exception, including a failed authorization, is turned into
 * the response from GetErrorCode.
 */
using BelreVex.Cfe.Common;
using GestionCFE.Utils;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Web;
using System.Web.Mvc;
using Ionic.Zip;
using Cylarix.GestionUcfe.Logging;
using System.Web.Security;
using RenlaNor.Client.Common;
using System.Collections.Specialized;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using LiquidTechnologies.Runtime.Net40;

namespace GestionCFE.Controllers
{
	public partial class PDFController : Controller
	{
		/// <summary>
		/// uuid locates the FacturacionRecurrenteCfe entry, whose parent FacturacionRecurrente
		/// supplies the company, cash register (caja) and CFE type.
		/// </summary>
		[ValidateAntiForgeryTokenPDF]
		[AuthorizeAttribute]
		public object GetPdfRecurrente(string uuid, string __RequestVerificationToken, int? idEmpresa)
		{
			try
			{
				var usuario = (Usuario)Session["Usuario"];
				Logger.Instance.Log(LogType.Info, "Usuario solicitó PORTALCFE : pdf por uuid=" + uuid + "  (EmpresaSesion= " + usuario.NombreFantasiaEmpresa + " , UsuarioSesion= " + usuario.Login + ")");
				//Busco el documento FacturacionRecurrenteCfe*. Y a partir de este obtengo el CfeEmitido
				var fre = FacturacionRecurrenteCfe.Get(uuid, true, true);
				var fr = FacturacionRecurrente.Get(fre.IdFacturacionRecurrente);
				// verifico que el documento pertenece a una empresa autorizada para el usuario logueado
				Autorizador.autorizarEmpresa(fr.IdEmpresa);
				// When the caller omits idEmpresa, the session company is used, and it must pass
				// the same authorization check as the record's own company.
				if (!idEmpresa.HasValue)
					idEmpresa = (int)Session["IdEmpresa"];
				// verifico que la empresa de la que se toman los datos es la del usuario logueado
				Autorizador.autorizarEmpresa(idEmpresa);
				var empresa = Empresa.Get(idEmpresa.Value);
				ParametrosBaseGenRepImpresa parametros;
				var cliente = Cliente.Get(fre.IdCliente, false);
				// The format comes first from the client's own setting, then from the branch
				// (sucursal) options, then from the company options.
				var repImpresa = cliente?.FormatoRepImpresa;
				var caja = Caja.Get(fr.IdCaja);
				var sucursal = Sucursal.Get(caja.IdSucursal);
				if (string.IsNullOrEmpty(repImpresa))
				{
					OpcionesRepresentacionImpresa opciones = sucursal?.OpcionesRepImpresa ?? empresa.OpcionesRepImpresa;
					repImpresa = ObtenerFormatoCorrespondiente(opciones, fr.TipoCfe, false);
				}

				// A document counts as issued only when both Serie and Numero are set; otherwise
				// the pending XML is extended and sent to the printing service.
				if (!string.IsNullOrEmpty(fre.Serie) && fre.Numero != null)
				{
					var cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, fr.TipoCfe, fre.Serie, fre.Numero.Value, true, true, false);
					parametros = cfeEmitido.ObtenerParametrosRepImpresa(empresa, sucursal);
				}
				else
				{
					// cdrnro is never changed, so CdrOutFRI becomes "0" when the format contains
					// IRCR=true and is empty otherwise.
					BigInteger cdrnro = 0;
					parametros = new ParametrosBaseGenRepImpresa();
					parametros.Xml = fre.Xml;
					var doc = new XmlDocument();
					doc.LoadXml(parametros.Xml);
					// For an e-Ticket, FechaHoraEmision goes under the first IdDoc element, and
					// for other types under the first Encabezado; the time is the server's current
					// time because the document has no emission date yet.
					var nodelist = doc.GetElementsByTagName(fr.TipoCfe == CfeTypes.eTicket ? "IdDoc" : "Encabezado");
					var node = doc.CreateElement("FechaHoraEmision", "");
					node.InnerText = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
					var importNodeFechaEmision = nodelist[0].AppendChild(node);
					nodelist = doc.GetElementsByTagName("Encabezado");
					node = doc.CreateElement("IndicadorCopiaResumen", "");
					// The check is a plain substring search on the raw format string, so it also
					// matches inside a longer key ending in IRCR.
					if (repImpresa != null && repImpresa.Contains("IRCR=true"))
						node.InnerText = "1";
					else
					{
						node.InnerText = "";
					}
					var importNodeIndicadorCopiaResumen = nodelist[0].AppendChild(node); //IndicadorCopiaResumen
					node = doc.CreateElement("CdrOutFRI", "");
					if (repImpresa != null && repImpresa.Contains("IRCR=true"))
						node.InnerText = cdrnro.ToString();
					else
						node.InnerText = "";
					nodelist[0].AppendChild(node);
					// The XML must already contain a TipoImpresion element; if it is missing,
					// nodelist[0] is null and the exception reaches the catch.
					nodelist = doc.GetElementsByTagName("TipoImpresion");
					node = doc.CreateElement("TipoFormatoVisualizacion", "");
					node.InnerText = "QUANTUM_REVOLUTION";
					nodelist[0].AppendChild(node);
					parametros.Xml = doc.OuterXml;
					parametros.CodigoSeguridad = "";
					parametros.Adenda = fre.Adenda;
					// Passes 101 for an e-Ticket and 111 for every other type to
					// ObtenerResolucionDgi.
					parametros.ResolucionDgi = ObtenerResolucionDgi(empresa, fr.TipoCfe == CfeTypes.eTicket ? 101 : 111);
				    parametros.SitioPublicacion = empresa.SitioPublicacion;
				    parametros.FormateoDecimales = empresa.FormateoDecimales;

				    parametros.CodigoComercio = sucursal.CodigoComercio;
				}

				// These two values are set in both branches, overriding whatever
				// ObtenerParametrosRepImpresa returned.
				parametros.UrlPublicacionCfeDgi = Parametros.Get().UrlPublicacionCfeDgi;
                parametros.LogoCentrado = empresa.OpcionesRepImpresa?.LogoCentrado == true;

                // Parses "A=1;B=2" into A→"1", B→"2". Each entry needs an '=', otherwise
                // splitchar[1] throws; a trailing ';' creates such an empty entry. Any text after
                // a second '=' is dropped. A repeated key keeps both values, which
                // NameValueCollection returns joined by a comma.
                if (repImpresa != null)
				{
					parametros.Parametros = new NameValueCollection();
					string[] param = repImpresa.Split(';');
					string[] splitchar;
					foreach (string par in param)
					{
						splitchar = par.Split('=');
						parametros.Parametros.Add(splitchar[0], splitchar[1]);
					}
				}

				// Obtener la representación impresa
				PrintingServiceClient psc = new PrintingServiceClient(empresa.Id);
				byte[] result = psc.Generar(parametros);


				//AGREGO AL REGISTRO DE REPRESENTACIONES IMPRESAS
				SetearTituloHeaderZip(fr.TipoCfe.ToString(), fre.Serie ?? "ASD", fre.Numero?.ToString() ?? "", "", "");

				return File(result, "application/pdf");
			}
			catch (Exception ex)
			{
				return GetErrorCode(ex);
			}
		}

		/// <summary>
		/// Same flow as GetPdfRecurrente, keyed by meta-order id and restricted to users with the
		/// search feature.
		/// </summary>
		[ValidateAntiForgeryTokenPDF]
		[AuthorizeUser(feature = Features.PortalAdministradorHaciendoBusquedas)]
		public object GetPdfMetaOrdenMercadoLibre(int idMetaOrden, string __RequestVerificationToken)
		{
			try
			{
				var usuario = (Usuario)Session["Usuario"];

				Logger.Instance.Log(LogType.Info, "Usuario solicitó metaorden de mercado libre id: " + idMetaOrden + "  (EmpresaSesion= " + usuario.NombreFantasiaEmpresa + ",UsuarioSesión=" + usuario.Login);
				var metaOrden = BelreVex.Cfe.Common.Entities.MercadoLibre.MetaOrdenMercadoLibre.GetById(idMetaOrden, true);
				Autorizador.autorizarEmpresa(metaOrden.IdEmpresa);
				Empresa empresa = Empresa.Get(metaOrden.IdEmpresa);

				string repImpresa = null;
				Sucursal sucursal = null;
				// Without a cash register there is no branch and repImpresa stays null, so
				// IndicadorCopiaResumen and CdrOutFRI are empty and no Parametros collection is
				// set.
				if (metaOrden.IdCaja.HasValue)
				{
					sucursal = Sucursal.Get(Caja.Get(metaOrden.IdCaja.Value).IdSucursal);
					OpcionesRepresentacionImpresa opciones = sucursal?.OpcionesRepImpresa ?? empresa.OpcionesRepImpresa;
					// TipoCfe.Value throws when the meta-order has no type.
					repImpresa = ObtenerFormatoCorrespondiente(opciones, metaOrden.TipoCfe.Value, false);
				}

				ParametrosBaseGenRepImpresa parametros = new ParametrosBaseGenRepImpresa();
				CfeEmitido ce = null;
				if (metaOrden.IdCfeEmitido.HasValue)
				{
					ce = CfeEmitido.Get(metaOrden.IdCfeEmitido.Value, true, true, false, false);
					parametros = ce.ObtenerParametrosRepImpresa(empresa, sucursal);
				}
				else
				{
					BigInteger cdrnro = 0;
					parametros.Xml = metaOrden.Xml;
					var doc = new XmlDocument();
					doc.LoadXml(metaOrden.Xml);
					// Unlike the recurring case, an e-Ticket credit note also puts the emission
					// time under IdDoc.
					var nodelist = doc.GetElementsByTagName(metaOrden.TipoCfe == CfeTypes.eTicket || metaOrden.TipoCfe == CfeTypes.NotaCreditoETicket ? "IdDoc" : "Encabezado");
					var node = doc.CreateElement("FechaHoraEmision", "");
					node.InnerText = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
					var importNodeFechaEmision = nodelist[0].AppendChild(node);
					nodelist = doc.GetElementsByTagName("Encabezado");
					node = doc.CreateElement("IndicadorCopiaResumen", "");
					if (repImpresa != null && repImpresa.Contains("IRCR=true"))
						node.InnerText = "1";
					else
					{
						node.InnerText = "";
					}
					var importNodeIndicadorCopiaResumen = nodelist[0].AppendChild(node); //IndicadorCopiaResumen
					node = doc.CreateElement("CdrOutFRI", "");
					if (repImpresa != null && repImpresa.Contains("IRCR=true"))
						node.InnerText = cdrnro.ToString();
					else
						node.InnerText = "";
					nodelist[0].AppendChild(node);
					nodelist = doc.GetElementsByTagName("TipoImpresion");
					node = doc.CreateElement("TipoFormatoVisualizacion", "");
					node.InnerText = "QUANTUM_REVOLUTION";
					var importNodeTipoFormatoVisualizacion = nodelist[0].AppendChild(node);
					parametros.Xml = doc.OuterXml;
					parametros.CodigoSeguridad = "";
					parametros.Adenda = metaOrden.Adenda;
					// Only eTicket maps to 101 here; NotaCreditoETicket gets 111.
					parametros.ResolucionDgi = ObtenerResolucionDgi(empresa, metaOrden.TipoCfe == CfeTypes.eTicket ? 101 : 111);
				    parametros.SitioPublicacion = empresa.SitioPublicacion;
				    parametros.FormateoDecimales = empresa.FormateoDecimales;

				    // Without a cash register the commerce code is an empty string.
				    parametros.CodigoComercio = metaOrden.IdCaja == null ? "" : sucursal?.CodigoComercio;
				}

                parametros.UrlPublicacionCfeDgi = Parametros.Get().UrlPublicacionCfeDgi;
                parametros.LogoCentrado = empresa.OpcionesRepImpresa?.LogoCentrado == true;

                if (repImpresa != null)
				{
					parametros.Parametros = new NameValueCollection();
					string[] param = repImpresa.Split(';');
					string[] splitchar;
					foreach (string par in param)
					{
						splitchar = par.Split('=');
						parametros.Parametros.Add(splitchar[0], splitchar[1]);
					}
				}

				PrintingServiceClient psc = new PrintingServiceClient(empresa.Id);
				byte[] result = psc.Generar(parametros);

				//AGREGO AL REGISTRO DE REPRESENTACIONES IMPRESAS
				if (ce != null)
					SetearTituloHeaderZip(ce.TipoCfe.ToString(), ce.Serie, ce.Numero.ToString(), "", "");
				else
					SetearTituloHeaderZip(metaOrden.TipoCfe.ToString(), "ASD", "", "", "");

				return File(result, "application/pdf");
			}
			catch (Exception ex)
			{
				return GetErrorCode(ex);
			}
		}


		/// <summary>
		/// Only overwrites fields of the given object: a fixed security code, an empty DGI
		/// publication URL, a non-test flag and null resolution and site.
		/// </summary>
		private void SaveOnFileSystem(ParametrosBaseGenRepImpresa parametros)
		{
			parametros.CodigoSeguridad = "H2H4 G4TJ EBED MDNE XFRU";
			parametros.UrlPublicacionCfeDgi = "";
			parametros.EsImpresionDeTest = false;
			parametros.ResolucionDgi = null;
			parametros.SitioPublicacion = null;
		}

		/// <summary>
		/// Maps two-digit client-type codes to descriptions; any other code, including null,
		/// returns an empty string.
		/// </summary>
		private string GetClienteFacturacionRecurrente(string digClienteFra)
		{
			switch (digClienteFra)
			{
				case "01":
					return "Ordinary business: retailers, wholesalers, manufacturers, dealers";
				case "02":
					return "Retailer consumer";
				case "03":
					return "Free trade zones";
				case "04":
					return "Diplomatic representations";
				case "05":
					return "Non-residents";
				case "99":
					return "Other";
				case "10":
					return "Government";
				case "20":
					return "State owned companies";
				default:
					return "";
			}
		}

		/// <summary>
		/// Same descriptions as GetClienteFacturacionRecurrente, but codes 1–5 are single digits,
		/// so "01" returns an empty string here while "1" matches.
		/// </summary>
		private string GetClienteMetaOrden(string digClienteFra)
		{
			switch (digClienteFra)
			{
				case "1":
					return "Ordinary business: retailers, wholesalers, manufacturers, dealers";
				case "2":
					return "Retailer consumer";
				case "3":
					return "Free trade zones";
				case "4":
					return "Diplomatic representations";
				case "5":
					return "Non-residents";
				case "99":
					return "Other";
				case "10":
					return "Government";
				case "20":
					return "State owned companies";
				default:
					return "";
			}
		}
	}
}
