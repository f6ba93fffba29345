/*
 * Validates and loads received XML envelopes against pooled schema sets and processes envelopes
 * that arrive by file name or by web service. Validation runs as a worker callback: it borrows a
 * free schema set from a shared pool under a lock, loads the document through a validating reader,
 * stores the results in the shared parameter object, and then signals the waiting caller. The
 * web-service entry point resends earlier responses when the envelope already existed, falling
 * back to mail, and always tries to record a reception log entry. The cancellation-notice helper
 * checks the signing certificate, the signer's id and the signature itself.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using Trx.Logging;

using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core.Conectores;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, IEntityServices
	{
		/// <summary>
		/// Worker callback for the primary pool. It writes the loaded document, any XmlException
		/// and the validation results into the parameter object and sets ejecutoTodo only when it
		/// gets that far, so the caller can tell a finished run from one that failed with an
		/// unexpected exception.
		/// </summary>
		private void ValidateXmlDocument(object parameter)
		{
			var xmlSchemaSetParameters = parameter as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
			if (xmlSchemaSetParameters == null)
				return;

			XmlSchemaSetThreadPool.XmlSchemaSetPoolItem xmlSchemaSetPoolItem = null;
			try
			{
				XmlSchemaSet xmlSchemaSet = null;
				// The pool is shared between threads, so finding a free item and marking it in use
				// happen under one lock; otherwise two workers could take the same schema set.
				lock (SchemaSetPools.PrimaryLock)
				{
					foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem loopXmlSchemaSetPoolItem in SchemaSetPools.PrimarySchemaSetItems)
					{
						if (!loopXmlSchemaSetPoolItem.utilizado)
						{
							xmlSchemaSet = loopXmlSchemaSetPoolItem.xmlSchemaSet;
							loopXmlSchemaSetPoolItem.utilizado = true;
							xmlSchemaSetPoolItem = loopXmlSchemaSetPoolItem;
							break;
						}
					}
				}
				// Warnings are reported by the reader because of the flag below, but the results
				// object is told to ignore them here, unlike the secondary-pool variant.
				var xsdValidationResults = new XsdValidationResults { IgnoreWarnings = true };
				try
				{
					XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
					{
						ValidationType = ValidationType.Schema
					};
					xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(xsdValidationResults.ValidationEventHandler);
					xmlReaderSettings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
					xmlReaderSettings.Schemas = xmlSchemaSet;
					using (XmlReader xmlReader = XmlReader.Create(xmlSchemaSetParameters.XmlTextReader, xmlReaderSettings))
					{
						xmlSchemaSetParameters.XmlDocument.Load(xmlReader);
					}
				}
				catch (XmlException exception)
				{
					// A malformed document is not logged as an error; the exception is handed back
					// to the caller through the parameter object.
					xmlSchemaSetParameters.XmlException = exception;
				}
				xmlSchemaSetParameters.XsdValidationResults = xsdValidationResults;
				xmlSchemaSetParameters.ejecutoTodo = true;
			}
			catch (Exception exception)
			{
				xmlSchemaSetParameters.Logger.Error(exception);
			}
			finally
			{
				// Returns the borrowed schema set to the pool even on failure, and sets the event
				// last so the caller never resumes while the item is still marked in use.
				if (xmlSchemaSetPoolItem != null)
					xmlSchemaSetPoolItem.utilizado = false;
				xmlSchemaSetParameters.ManualResetEvent.Set();
			}
		}

		/// <summary>
		/// The file name must parse into issuer RUT, generation date and receiver RUT; on failure
		/// no processing happens and a failed result is returned. The parsed generation date is not
		/// passed on.
		/// </summary>
		public ResultadoProcesamientoSobre ProcesarSobreRecibido(Empresa empresa, string nombreArchivo, string archivo)
		{
			long rutEmisor = 0;
			DateTime fechaGeneracion = DateTime.MinValue;
			long rutReceptor = 0;
			if (!SobreRecibido.EsUnNombreDeArchivoValido(nombreArchivo, ref rutEmisor, ref fechaGeneracion, ref rutReceptor))
				return new ResultadoProcesamientoSobre(false, Strings.NombreArchivoNoValido);

			return ProcesarSobre(new StringReader(archivo), null, nombreArchivo, rutEmisor, rutReceptor, Strings.RecibidoPorConectorWs, Logger, ref empresa);
		}

		/// <summary>
		/// Processes an envelope received by web service with no file name and zero issuer and
		/// receiver RUTs. After processing, a success result for an envelope that already existed
		/// triggers a resend of its stored responses. A reception log entry is then written
		/// whatever the outcome.
		/// </summary>
		public ResultadoProcesamientoSobre ProcesarSobreRecibidoWs(Empresa empresa, string archivo)
		{
			string nombreArchivoRecibido = string.Empty;

			//Procesa el sobre
			ResultadoProcesamientoSobre resultadoProcesamientoSobre = ProcesarSobre(new StringReader(archivo), null, nombreArchivoRecibido, 0, 0, Strings.RecibidoPorConectorWs, Logger, ref empresa);

			//Envia la respuesta por Web Service y mail
			if (resultadoProcesamientoSobre.ProcesamientoExitoso && resultadoProcesamientoSobre.SobreYaExistia && resultadoProcesamientoSobre.SobreRecibido != null)
			{
				Logger.Info(String.Format("El sobre ya existe. Id: {0}. Se vuelve a enviar la respuesta.", resultadoProcesamientoSobre.SobreRecibido.Id));
				bool hayRespuesta = !String.IsNullOrEmpty(resultadoProcesamientoSobre.SobreRecibido.XmlRespuestaSobre);
				bool hayRespuestaSeg = !String.IsNullOrEmpty(resultadoProcesamientoSobre.SobreRecibido.XmlSegundaRespuesta);

				if (hayRespuesta || hayRespuestaSeg)
				{
					// Envelopes originally received by web service get their answer by web service
					// first and by mail only if that fails; all others are answered by mail
					// directly.
					if (resultadoProcesamientoSobre.SobreRecibido.ModoDeRecepcion == "WS")
					{
						// Si viene del ws y quiere devolver tanto la respuesta Imp o Ext tengo que mandar dos llamadas
						bool devolverRespImpYSeg = false;
						// With both responses present, the first call sends only the primary one
						// and a second call sends the secondary one. For example, with both stored
						// and the first call succeeding, the second call is made with false, true.
						if (hayRespuesta && hayRespuestaSeg)
						{
							hayRespuestaSeg = false;
							devolverRespImpYSeg = true;
						}
						
						var responderSobreRes = new ConectorReceptorWS().ResponderSobre(Logger, resultadoProcesamientoSobre.Empresa, resultadoProcesamientoSobre.SobreRecibido, resultadoProcesamientoSobre.EmisorReceptor, hayRespuesta, hayRespuestaSeg);

						bool responderSobreOk = responderSobreRes.Item1;

						bool errorEnRespuestaPrimaria = false;
						//Envia la respuesta secundaria en una segunda llamada
						if (responderSobreOk && devolverRespImpYSeg)
						{
							responderSobreRes = new ConectorReceptorWS().ResponderSobre(Logger, resultadoProcesamientoSobre.Empresa, resultadoProcesamientoSobre.SobreRecibido, resultadoProcesamientoSobre.EmisorReceptor, false, true);
							responderSobreOk = responderSobreRes.Item1;
						}
						else if (!responderSobreOk)
						{
							errorEnRespuestaPrimaria = true;
						}

						if (!responderSobreOk)
						{
							// Restores the secondary flag cleared above, so the mail fallback
							// carries every response that was meant to go out, even when the
							// primary one already went by web service.
							hayRespuestaSeg = hayRespuestaSeg || devolverRespImpYSeg;

							// "Imp" marks a failure on the first call and "Seg" a failure on the
							// second.
							string tipoRespuestaErroneo = errorEnRespuestaPrimaria ? "Imp" : "Seg";
							string strRespuestaWebService = WSSenderTask.ArmarMensajeParaBitacoraEnvioWS(responderSobreRes.Item2);
							string comentario = "El reenvío de la respuesta " + tipoRespuestaErroneo + " por ws falló. " + (strRespuestaWebService != null ? "Respuesta web service: " + strRespuestaWebService + "." : string.Empty) + " Se envia por mail.";
							var bitacora = new BitacoraSobreRecibido
							{
								IdSobreRecibido = resultadoProcesamientoSobre.SobreRecibido.Id,
								FechaEntrada = DateTime.Now,
								Usuario = "SYSTEM",
								Comentario = comentario
							};
							InsertBitacoraSobreRecibido(bitacora);

							new ConectorReceptorMail()
								.ResponderSobre(Logger, "Reenvio respuesta sobre ya recibido", resultadoProcesamientoSobre.Empresa, resultadoProcesamientoSobre.SobreRecibido, resultadoProcesamientoSobre.EmisorReceptor, hayRespuesta, hayRespuestaSeg);
						}


					}
					else
					{
						new ConectorReceptorMail()
							.ResponderSobre(Logger, "Reenvio respuesta sobre ya recibido", resultadoProcesamientoSobre.Empresa,
							resultadoProcesamientoSobre.SobreRecibido, resultadoProcesamientoSobre.EmisorReceptor, hayRespuesta, hayRespuestaSeg);
					}
				}
			}

			//Inserta bitacora de recepcion
			try
			{
				// Wrapped in its own try so that a failure while writing the log never changes the
				// processing result returned to the caller.
				BitacoraDeRecepcion registro = new BitacoraDeRecepcion
				{
					FechaEntrada = DateTime.Now,
					EmailRemitente = null,
					ProcesadoConError = !resultadoProcesamientoSobre.ProcesamientoExitoso
				};

				// Prefers the company resolved during processing and falls back to the one passed
				// in; if both are null, IdEmpresa is left unset.
				if (resultadoProcesamientoSobre.Empresa != null)
					registro.IdEmpresa = resultadoProcesamientoSobre.Empresa.Id;
				else if (empresa != null)
                    registro.IdEmpresa = empresa.Id;

				StringBuilder comentario;
                if (resultadoProcesamientoSobre.ProcesamientoExitoso)
                {
					comentario = new StringBuilder();
					if (resultadoProcesamientoSobre.SobreRecibido != null)
					{
						comentario.Append("Id del sobre recibido ");
						comentario.Append("<b>");
						comentario.Append(resultadoProcesamientoSobre.SobreRecibido.Id);
						comentario.Append("<br>");
						comentario.Append(resultadoProcesamientoSobre.SobreRecibido.Id);
						comentario.Append("</br>");
						registro.RutRemitente = resultadoProcesamientoSobre.SobreRecibido.RucEmisor;
						// Shows the issuer's RUT and trade name, or its legal name when there is
						// no trade name, if it is registered; otherwise only the raw RUC.
						EmisorReceptor emisor = EmisorReceptor.Get(resultadoProcesamientoSobre.SobreRecibido.RucEmisor);
						comentario.Append("<br>Emisor: ");
						if (emisor != null)
						{
							comentario.Append("<a href='#' target='_blank'>");
							comentario.Append(emisor.Rut);
							comentario.Append("<br>");
							comentario.Append(emisor.NombreFantasia ?? emisor.RazonSocial);
							comentario.Append("</br>");
						}
                        else
						{
							comentario.Append(resultadoProcesamientoSobre.SobreRecibido.RucEmisor);
						}
					}
					
                }
                else
                {
					comentario = new StringBuilder("El sobre no fue procesado por los siguientes errores: <br>");
					// When the envelope belongs to a different company, neither its content nor a
					// file name is stored with the failed entry.
					registro.ArchivoRecibido = resultadoProcesamientoSobre.EmpresaDistinta ? null : archivo;
					registro.NombreArchivoRecibido = resultadoProcesamientoSobre.EmpresaDistinta ? null : "Sobre.xml";
					registro.Error = resultadoProcesamientoSobre.Mensaje;
                }
				registro.Comentario = comentario.ToString();
				registro.ModoDeRecepcion = ModoDeRecepcionBitacoraRecepcion.WebService;
				registro.Insert();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			return resultadoProcesamientoSobre;
		}

		#region Aux
		/// <summary>
		/// Returns null when the signature is accepted and a failed result with a message
		/// otherwise. Steps: read the certificate from the signature and validate its chain at the
		/// generation date, check that the signer's id matches the receiver, then verify the
		/// signature.
		/// </summary>
		private static ResultadoProcesamientoAvisoAnul VerifyAvisoAnulacionSignature(XmlDocument xmlDocument, string rucReceptor, string nombreArchivo, DateTime fechaGeneracion, ILogger logger)
		{
			X509Certificate2 x509Certificate2 = null;
			try
			{
				x509Certificate2 = XmlUtils.GetX509Certificate2FromSignature(xmlDocument, XmlUtils.SignatureNamespace);
				CertificateManager.GetInstance().ValidateCertificateChain(x509Certificate2, fechaGeneracion);
			}
			catch (NotSupportedException e)
			{
				var mensaje = string.Format("El archivo {0} no está firmado y se requiere que tenga firma: {1}", nombreArchivo, e.Message);
				logger.Error(mensaje);
				return new ResultadoProcesamientoAvisoAnul(false, mensaje);
			}
			catch (ApplicationException e)
			{
				var mensaje = string.Format("El archivo {0} no está firmado y se requiere que tenga firma: {1}", nombreArchivo, e.Message);
				logger.Error(mensaje);
				return new ResultadoProcesamientoAvisoAnul(false, mensaje);
			}

			string rutOrBpsReceptor = XmlServices.GetRutOrBps(x509Certificate2);
			if (string.IsNullOrEmpty(rutOrBpsReceptor))
				return new ResultadoProcesamientoAvisoAnul(false, "El rut de la firma es nulo o vacío");
			// The certificate id is compared with the receiver RUC prefixed with "~", so a
			// receiver "123" matches only "~123".
			if (rutOrBpsReceptor != "~" + rucReceptor)
				return new ResultadoProcesamientoAvisoAnul(false, string.Format("Falla verificación de la firma. La firma está hecha por '{0}' pero pertenece el archivo {1}", rutOrBpsReceptor, nombreArchivo));

			bool firmado = false;
			// Exceptions from the first verifier are logged as warnings and leave firmado false,
			// which sends control to the second verifier below.
			try
			{
				firmado = XmlUtils.VerifyXml(xmlDocument, x509Certificate2);
			}
			catch (XPathException exception)
			{
				logger.Warn(String.Format("El archivo {0} no dispone la firma con las cláusulas que requiere DGI", nombreArchivo, exception.Message));
			}
			catch (ArgumentNullException exception)
			{
				logger.Warn(String.Format("El archivo {0} no tiene referencias en la firma. Indicando que todo el documento está firmado.", nombreArchivo, exception.Message));
			}

			// Reloads the document's serialized XML into a second DOM and checks it with the
			// second library's certificate type; the notice fails only if this check also fails.
			if (!firmado)
			{
				SBX509.TElX509Certificate certificate = new SBX509.TElX509Certificate();
				certificate.FromX509Certificate2(x509Certificate2);
				SBXMLCore.TElXMLDOMDocument xmlDomDocument = new SBXMLCore.TElXMLDOMDocument();
				using (Stream strm = CreateStreamFromString(xmlDocument.OuterXml))
				{
					xmlDomDocument.LoadFromStream(strm, string.Empty, true);
				}
				if (!ValidateXmlSignature(xmlDomDocument, certificate, null))
					return new ResultadoProcesamientoAvisoAnul(false, string.Format("Falla verificación de la firma del archivo {0}", nombreArchivo));
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Same as the primary-pool worker, but it borrows from the secondary pool under its own
		/// lock, and the results object keeps warnings instead of ignoring them.
		/// </summary>
		private void ValidateXmlDocumentWithEnumerator(object parameter)
		{
			var xmlSchemaSetParameters = parameter as XmlSchemaSetThreadPool.XmlSchemaSetParameters;
			if (xmlSchemaSetParameters == null)
				return;

			XmlSchemaSetThreadPool.XmlSchemaSetPoolItem xmlSchemaSetPoolItem = null;
			try
			{
				XmlSchemaSet xmlSchemaSet = null;
				lock (SchemaSetPools.SecondaryLock)
				{
					foreach (XmlSchemaSetThreadPool.XmlSchemaSetPoolItem loopXmlSchemaSetPoolItem in SchemaSetPools.SecondarySchemaSetItems)
					{
						if (!loopXmlSchemaSetPoolItem.utilizado)
						{
							xmlSchemaSet = loopXmlSchemaSetPoolItem.xmlSchemaSet;
							loopXmlSchemaSetPoolItem.utilizado = true;
							xmlSchemaSetPoolItem = loopXmlSchemaSetPoolItem;
							break;
						}
					}
				}
				var xsdValidationResults = new XsdValidationResults();
				try
				{
					XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
					{
						ValidationType = ValidationType.Schema,
						Schemas = xmlSchemaSet
					};
					xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(xsdValidationResults.ValidationEventHandler);
					xmlReaderSettings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
					using (XmlReader xmlReader = XmlReader.Create(xmlSchemaSetParameters.XmlTextReader, xmlReaderSettings))
					{
						xmlSchemaSetParameters.XmlDocument.Load(xmlReader);
					}
				}
				catch (XmlException exception)
				{
					xmlSchemaSetParameters.XmlException = exception;
				}
				xmlSchemaSetParameters.XsdValidationResults = xsdValidationResults;
				xmlSchemaSetParameters.ejecutoTodo = true;
			}
			catch (Exception exception)
			{
				xmlSchemaSetParameters.Logger.Error(exception);
			}
			finally
			{
				if (xmlSchemaSetPoolItem != null)
					xmlSchemaSetPoolItem.utilizado = false;
				xmlSchemaSetParameters.ManualResetEvent.Set();
			}
		}
	}
}
