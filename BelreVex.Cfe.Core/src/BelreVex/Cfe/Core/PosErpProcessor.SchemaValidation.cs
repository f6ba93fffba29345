/*
 * Validates XML against a pooled XSD schema set on a worker thread, and checks a CFE's series and
 * number against an authorised CAE range. The worker borrows a free schema set from a shared pool
 * and loads the document through a validating reader. It returns its results through the parameter
 * object and always releases the pool item and signals the caller.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using BelreVex;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common.Xml;
using Reports;

namespace BelreVex.Cfe.Core
{
	public partial class PosErpProcessor : IProcessor
	{
		/// <summary>
		/// Thread-pool callback: the caller waits on ManualResetEvent, then reads
		/// XsdValidationResults, XmlException and ejecutoTodo from the same parameter object. A
		/// state of any other type returns before the try, so nothing is signalled.
		/// </summary>
		public static void SigCfeXmlSchemaSetWorker(object state)
		{
			XmlSchemaSetThreadPool.XmlSchemaSetParameters xsdValidationParameters = state as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
			if (xsdValidationParameters == null)
				return;
			XmlSchemaSetThreadPool.XmlSchemaSetPoolItem itemUsado = null;
			try
			{
				XmlSchemaSet xmlSchemaSet = null;
				// The lock keeps two workers from claiming the same pool item; if every item is in
				// use, xmlSchemaSet stays null and no item is marked.
				lock (SchemaSetPools.OctonaryLock)
				{
					foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem poolItem in SchemaSetPools.OctonarySchemaSetItems)
					{
						if (!poolItem.utilizado)
						{
							xmlSchemaSet = poolItem.xmlSchemaSet;
							poolItem.utilizado = true;
							itemUsado = poolItem;
							break;
						}
					}
				}


				var xsdValidationResults = new XsdValidationResults();

				try
				{
					var xsdValidationSettings = new System.Xml.XmlReaderSettings { ValidationType = ValidationType.Schema };
					xsdValidationSettings.ValidationEventHandler += xsdValidationResults.ValidationEventHandler;
					xsdValidationSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
					xsdValidationSettings.Schemas = xmlSchemaSet;

					using (var xsdValidationReader = XmlReader.Create(xsdValidationParameters.XmlTextReader, xsdValidationSettings))
					{
						xsdValidationParameters.XmlDocument.Load(xsdValidationReader);
					}
				}
				catch (XmlException smlException)
				{
					// A malformed document ends the load here; schema errors and warnings do not
					// throw but arrive as events collected in xsdValidationResults.
					xsdValidationParameters.XmlException = smlException;
				}

				xsdValidationParameters.XsdValidationResults = xsdValidationResults;
				// Reached only when no unexpected exception occurred, so the caller can tell a
				// finished validation from one that was logged and abandoned.
				xsdValidationParameters.ejecutoTodo = true;
			}
			catch (Exception ex)
			{
				xsdValidationParameters.Logger.Error(ex);
			}
			finally
			{
				// Runs even on failure, returning the schema set to the pool and waking the
				// waiting caller.
				if (itemUsado != null)
					itemUsado.utilizado = false;
				xsdValidationParameters.ManualResetEvent.Set();
			}
		}

		/// <summary>
		/// Looks the range up by CFE type, company, branch, register, series and number, then
		/// consumes the number from that range within the same transaction.
		/// </summary>
		private void ValidateAgainstCaeRange(IDalServices dalSrvc, ITransactionDescriptor td, CfeEmitido cfe, Caja caja)
		{
			var rangoCae = dalSrvc.GetRangoCaeParaNumeroYSerie(td, cfe.TipoCfe, cfe.IdEmpresa, caja.IdSucursal, caja.Id, cfe.Serie, cfe.Numero, true);
			// If no range matches, the number is not authorised and is rejected.
			if (rangoCae == null)
				throw new InvalidOperationException("No authorised CAE range contains the given series and number.");
			ConsumeCaeRangeNumber(dalSrvc, td, cfe, rangoCae);
		}
	}
}
