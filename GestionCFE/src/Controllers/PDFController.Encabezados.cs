/*
 * Builds the Content-Disposition response headers that name the PDF returned to the browser. One
 * helper assembles the name from the CFE fields, and the others use a given name, with an optional
 * timestamp. Each appends to the current Response, so it must run before the headers are sent.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Net.Mime;
using GestionCFE.Utils;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using Ionic.Zip;

namespace GestionCFE.Controllers
{
	public partial class PDFController : Controller
	{

		private void SetearTituloHeaderZip(string pUTipoCfe, string pUSerieCfe, string pUNumeroCfe, string pURucEmisor, string pURazonSocial)
		{
			var titulo = "";
			// Matches of this pattern are deleted from the company name and RUC, not replaced.
			var regex = new Regex(RegularExpressionsUtil.NoAlphanumericNoGuion);

			if (pURazonSocial != null && pURazonSocial != "")
			{
				pURazonSocial = regex.Replace(pURazonSocial, "");
				titulo += pURazonSocial + "_";
			}

			if (pURucEmisor != null && pURucEmisor != "")
			{
				pURucEmisor = regex.Replace(pURucEmisor, "");
				titulo += pURucEmisor + "_";
			}

			// The parts are joined with no separator, so with no company name or RUC, tipo "101",
			// serie "A" and numero "12" give "101A12.pdf".
			titulo += pUTipoCfe + pUSerieCfe + pUNumeroCfe + ".pdf";

			// The name goes into the header as is, without the quoting ContentDisposition applies
			// below.
			Response.AppendHeader("Content-Disposition", string.Format("inline;filename={0};", titulo));

		}

 

		private void SetearHeaderFileName(DateTime pUDate, string pUName)
		{
			// The suffix adds an underscore and 17 timestamp digits, down to milliseconds, so
			// repeated downloads get distinct names.
			ContentDisposition contentDisposition = new ContentDisposition
			{
				FileName = pUName + pUDate.ToString("_yyyyMMddHHmmssfff") + ".pdf",
				Inline = true
			};
			//nombre de archivo personalizado 
			Response.AppendHeader("Content-Disposition", contentDisposition.ToString());
		}

		private void SetearHeaderFileName(string pUName)
		{
			ContentDisposition contentDisposition = new ContentDisposition
			{
				FileName = pUName + ".pdf",
				Inline = true
			};
			//nombre de archivo personalizado 
			Response.AppendHeader("Content-Disposition", contentDisposition.ToString());
		}

		private void SetearHeaderFileNameSinExtension(string pUName)
		{
			// Inline is left unset, so the header says attachment and browsers download the file
			// rather than show it.
			ContentDisposition contentDisposition = new ContentDisposition
			{
				FileName = pUName + ".pdf"
			};
			//nombre de archivo personalizado 
			Response.AppendHeader("Content-Disposition", contentDisposition.ToString());
		}
	}
}
