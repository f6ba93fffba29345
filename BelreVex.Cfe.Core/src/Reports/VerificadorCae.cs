/*
 * Declares three internal contracts: a provider that exposes a logger and builds a gateway for a
 * given document, the document itself, and the gateway, whose every operation takes a logger first
 * and then the document it acts for.
 */
using System;
using System.Xml;
using Trx.Logging;

namespace Reports
{
	internal interface IGatewayProvider
	{
		Trx.Logging.ILogger Logger
		{
			get;
		}
		/// <summary>
		/// The document is passed in, so the gateway returned can differ from one document to the
		/// next.
		/// </summary>
		IDgiGateway CreateGateway(ICfeDocument document);
	}
	/// <summary>
	/// Documents are disposable, so whoever obtains one should dispose it when finished, for
	/// example with a using block.
	/// </summary>
	internal interface ICfeDocument:
	IDisposable
	{
		string Series
		{
			get;
		}
		string Number
		{
			get;
		}
		string IssuerRut
		{
			get;
		}
		string ReceiverRut
		{
			get;
		}
		DateTime IssueDate
		{
			get;
		}
		DateTime SignatureDate
		{
			get;
		}
		bool IsSigned
		{
			get;
		}
		string Status
		{
			get;
		}
		byte[] GetContentBytes();
		void SignDocument(XmlDocument document,bool signFlag,Trx.Logging.LogUnit logUnit);
		bool IsValid
		{
			get;
		}
	}
	internal interface IDgiGateway
	{
		/// <summary>
		/// Success comes back as a bool; respuestas is an out parameter, so every implementation
		/// must assign it before returning normally, even when it returns false.
		/// </summary>
		bool SendEnvelope(Trx.Logging.ILogger logger,BelreVex.Cfe.Dal.IDalServices dalServices,ICfeDocument document,BelreVex.Cfe.Common.Entities.SobreEmitido sobre,BelreVex.Cfe.Common.Entities.SobreEmitido otherSobre,out BelreVex.Cfe.Common.Dgi.RespuestasDgi respuestas);
		bool SendReport(Trx.Logging.ILogger logger,BelreVex.Cfe.Dal.IDalServices dalServices,ICfeDocument document,BelreVex.Cfe.Common.Entities.Reporte reporte);
		string GetIssuersXml(Trx.Logging.ILogger logger,ICfeDocument document,DateTime fromDate);
		string BuildEnvelopeXml(Trx.Logging.ILogger logger,ICfeDocument document,DateTime fromDate);
		/// <summary>
		/// Both flags default to false; optional defaults are compiled into each call site, so
		/// changing them reaches callers only after they are recompiled.
		/// </summary>
		string ValidarReceptor(Trx.Logging.ILogger logger,ICfeDocument document,string rut,bool forceConsultDgiWs=false,bool isDgiExcepcionReturnCode=false);
		BelreVex.Cfe.Common.Dgi.DatosCfe[] QueryCfes(Trx.Logging.ILogger logger,ICfeDocument document,string rut,short cfeType,string series,int number,DateTime fromDate,DateTime toDate);
		BelreVex.Cfe.Common.Dgi.DatosSobre[] QuerySobres(Trx.Logging.ILogger logger,ICfeDocument document,long id,DateTime fromDate,DateTime toDate);
		BelreVex.Cfe.Common.Dgi.DatosReporte[] QueryReportes(Trx.Logging.ILogger logger,ICfeDocument document,DateTime date,int sequence,int id);
		string ActualizarContactoEnDgi(Trx.Logging.ILogger logger,ICfeDocument document,string rut,string url,string email);
	}
}
