/*
 * Sends electronic invoicing envelopes (sobres) and daily reports to the DGI SOAP web services,
 * and runs lookups against them over WCF channels. Each call builds its own ChannelFactory from
 * the bindings and addresses in dgiWsSendingParams. It signs messages with a given certificate,
 * which is also the default service certificate, validates the service by chain trust, makes one
 * call and then disposes the factory. SendEnvelope picks a step by the sobre's state: the first
 * emission, or the later status query. EvaluarReporte does the same job for reports, and both
 * steps first ask the DGI whether an earlier attempt already arrived. Faults go through
 * DetectFault, which turns structured fault details into a DgiRespuestasException. The
 * ApplicationException handlers then store the error text and, for sobres, compute the next retry
 * time before persisting it. Three methods hand their work to one DgiSubmissionClient, which is
 * created on first use and then cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.DgiConsultaRut;
using BelreVex.Cfe.Core.DgiServiciosConsulta;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Dal;
using Data = BelreVex.Cfe.Core.DgiWebServices.Data;
using DatosReporte = BelreVex.Cfe.Core.DgiServiciosConsulta.DatosReporte;
using DatosSobre = BelreVex.Cfe.Core.DgiServiciosConsulta.DatosSobre;

namespace Reports
{
	/// <summary>
	/// Gateway to the DGI services. It holds no per-call state apart from the cached submission
	/// client, because every web call opens and disposes its own channel factory.
	/// </summary>
	internal class DgiSubmissionService : IDgiGateway
	{
		/// <summary>
		/// Bindings and addresses for the sending service, the query service and the RUT query
		/// service. The constructor guarantees this is never null.
		/// </summary>
		private readonly DgiWsSendingParameters dgiWsSendingParams;

		/// <summary>
		/// Created on the first successful call of GetIssuersXml, BuildEnvelopeXml or
		/// ActualizarContactoEnDgi, and reused by all three after that.
		/// </summary>
		private DgiSubmissionClient submissionClient;

		public DgiSubmissionService(DgiWsSendingParameters dgiWsSendingParams)
		{
			if (dgiWsSendingParams == null)
			{
				throw new ArgumentNullException("dgiWsSendingParams");
			}
			this.dgiWsSendingParams = dgiWsSendingParams;
		}

		/// <summary>
		/// Handles one sobre according to its current Estado and returns false on any failure. The
		/// second check reads Estado again after the first step runs. So if emitting leaves the
		/// sobre in AceptadoEsperandoSegundaRespuesta, the status query also runs in this same
		/// call. When neither state applies, nothing is sent and the result is true. respuestasDgi
		/// is filled only by the status query.
		/// </summary>
		public bool SendEnvelope(ILogger logger, IDalServices dalServices, ICfeDocument document, SobreEmitido sobreEmitido, SobreEmitido sobreEmitidoOriginal, out RespuestasDgi respuestasDgi)
		{
			respuestasDgi = null;
			try
			{
				// The certificate comes from the document itself, so only CertificateInfo
				// documents can be sent. Any other type throws BugException, which the outer catch
				// logs before returning false.
				CertificateInfo certificateInfo = document as CertificateInfo;
				if (certificateInfo == null)
				{
					throw new BugException();
				}
				ChannelFactory<WS_eFacturaSoapPortChannel> channelFactory = new ChannelFactory<WS_eFacturaSoapPortChannel>(dgiWsSendingParams.DgiWsBinding, dgiWsSendingParams.DgiWsAddress);
				try
				{
					// Every outgoing message is signed. The same certificate then serves as the
					// client credential and as the default certificate for the service side.
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = certificateInfo.Certificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					// The service certificate is accepted only if it chains to a trusted root.
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFacturaSoapPortChannel wS_eFacturaSoapPortChannel = channelFactory.CreateChannel();
					// An emission that fails closes the channel and stops here, so the status
					// query is never attempted on a sobre that was not accepted.
					if (sobreEmitido.Estado == EstadoSobreEmitido.Error && !EmitirSobrePorPrimeraVez(logger, wS_eFacturaSoapPortChannel, dalServices, certificateInfo, sobreEmitido, sobreEmitidoOriginal))
					{
						((ICommunicationObject)wS_eFacturaSoapPortChannel).Close();
						return false;
					}
					if (sobreEmitido.Estado == EstadoSobreEmitido.AceptadoEsperandoSegundaRespuesta && !ConsultarEstadoEnvio(logger, wS_eFacturaSoapPortChannel, dalServices, sobreEmitido, out respuestasDgi))
					{
						((ICommunicationObject)wS_eFacturaSoapPortChannel).Close();
						return false;
					}
					((ICommunicationObject)wS_eFacturaSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (Exception ex)
			{
				// Every exception ends here, including BugException, channel creation errors and
				// close errors. The caller only sees false, and respuestasDgi may still be null.
				logger.Error(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sends or reconciles one daily report through EvaluarReporte, with the same channel setup
		/// as SendEnvelope. The certificate is also passed down so the follow-up queries can open
		/// their own channels.
		/// </summary>
		public bool SendReport(ILogger logger, IDalServices dalServices, ICfeDocument document, Reporte reporte)
		{
			try
			{
				CertificateInfo certificateInfo = document as CertificateInfo;
				if (certificateInfo == null)
				{
					throw new BugException();
				}
				ChannelFactory<WS_eFacturaSoapPortChannel> channelFactory = new ChannelFactory<WS_eFacturaSoapPortChannel>(dgiWsSendingParams.DgiWsBinding, dgiWsSendingParams.DgiWsAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = certificateInfo.Certificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFacturaSoapPortChannel wS_eFacturaSoapPortChannel = channelFactory.CreateChannel();
					// EvaluarReporte returns false both for handled errors and for empty replies.
					// The channel is closed either way.
					if (!EvaluarReporte(logger, certificateInfo.Certificate, wS_eFacturaSoapPortChannel, dalServices, reporte))
					{
						((ICommunicationObject)wS_eFacturaSoapPortChannel).Close();
						return false;
					}
					((ICommunicationObject)wS_eFacturaSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (Exception ex)
			{
				logger.Error(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Inspects a SOAP fault raised by a DGI call. It throws DgiRespuestasException only when
		/// the fault detail deserializes to a GenericFault with at least one Respuesta. Otherwise
		/// it returns normally, and the caller rethrows the original FaultException. Callers
		/// therefore see either a DgiRespuestasException, which is an ApplicationException, or the
		/// raw fault, which is not.
		/// </summary>
		private void DetectFault(FaultException faultException, ILogger logger)
		{
			System.ServiceModel.Channels.MessageFault messageFault = faultException.CreateMessageFault();
			// A fault without a detail element carries no DGI codes, so there is nothing to
			// convert.
			if (!messageFault.HasDetail)
			{
				return;
			}
			GenericFault genericFault = null;
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(GenericFault));
				using XmlDictionaryReader xmlReader = messageFault.GetReaderAtDetailContents();
				genericFault = (GenericFault)xmlSerializer.Deserialize(xmlReader);
			}
			catch
			{
				// Deserialization failures are swallowed after a log line. genericFault stays
				// null, so the caller's rethrow takes over.
				logger.Error("Error deserializando fault de la DGI");
			}
			if (genericFault != null && genericFault.Respuestas != null && genericFault.Respuestas.Length != 0)
			{
				// Copies each fault respuesta's code, description and detail into the RespuestaDgi
				// type that the rest of the code uses.
				List<RespuestaDgi> list = (from r in genericFault.Respuestas
					select new RespuestaDgi
					{
						Codigo = r.Codigo,
						Descripcion = r.Descripcion,
						Detalle = r.Detalle
					}).ToList();
				throw new DgiRespuestasException("Ocurrio un Fault", new RespuestasDgi
				{
					Respuestas = list.ToArray()
				});
			}
		}

		/// <summary>
		/// Sends the sobre XML to the reception service and hands the reply to
		/// AcknowledgementProcessor. A resend first asks the DGI whether the sobre was already
		/// received, looking it up by its first CFE and then by date. On a match it stores the
		/// receipt data and returns true without sending again. Errors typed as
		/// ApplicationException set a retry time and persist the error text. Any other exception is
		/// only logged. Both kinds of error return false.
		/// </summary>
		private bool EmitirSobrePorPrimeraVez(ILogger logger, WS_eFacturaSoapPortChannel wsPorttypePortClient, IDalServices dalServices, CertificateInfo certificateInfo, SobreEmitido sobreEmitido, SobreEmitido sobreEmitidoOriginal)
		{
			// Holds the raw reply XML once one arrives, so both error handlers can include it in
			// their messages.
			string text = null;
			try
			{
				DateTime utcNow = DateTime.UtcNow;
				if (logger.IsDebugEnabled())
				{
					logger.Debug(string.Format("Enviando sobre id: {0}", sobreEmitido.Id));
				}
				// The send counter goes up before it is read below. A value above 1 therefore
				// means this sobre has been attempted before.
				AcknowledgementProcessor.IncrementSobreSendCount(sobreEmitido);
				bool consultaUsuarioLogueado = false;
				List<CfeEmitido> cfesEmitidos = null;
				// Only resends check the DGI for an earlier receipt. This keeps a sobre that did
				// arrive from being sent twice.
				if (sobreEmitido.CantidadDeEnviosSobre > 1)
				{
					using ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(createTransaction: true);
					// int.MaxValue removes any limit on how many CFEs are read. A sobre with no
					// CFEs is a broken invariant, so the BugException goes out to the handlers
					// below.
					cfesEmitidos = dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(trxDesc, sobreEmitido.Id, int.MaxValue, out var _);
					if (cfesEmitidos.Count == 0)
					{
						throw new BugException();
					}
					logger.Info(string.Format("La consulta del metodo GetDatosSobreConsulta para sobre {0} se realizara en base a un documento de tipo {1} serie {2} numero {3}", sobreEmitido.Id, cfesEmitidos[0].TipoCfe, cfesEmitidos[0].Serie.Trim()
						.ToUpper(), cfesEmitidos[0].Numero));
					// The first CFE of the sobre is the lookup key. Its serie is trimmed and
					// upper-cased before the query, and the log line above uses the same form.
					DatosSobre[] datosSobreConsulta = GetEnvelopesByCfe(logger, certificateInfo.Certificate, cfesEmitidos[0].TipoCfe, cfesEmitidos[0].Serie.Trim().ToUpper(), cfesEmitidos[0].Numero);
					if (datosSobreConsulta != null && datosSobreConsulta.Length != 0)
					{
						logger.Info(string.Format("Se ha obtenido un resultado desde la ConsultarCFERecibidos según la informacion del {0}° documento de este sobre ha sido registrado en la DGI.", sobreEmitido.Id, datosSobreConsulta.Length, (datosSobreConsulta.Length == 1) ? string.Empty : "s"));
						int numeroRespuestaSobre = 1;
						foreach (DatosSobre obj in datosSobreConsulta)
						{
							logger.Info(string.Format("Respuesta {0} al consultar el sobre id {1} con rut emisor {2} en la ConsultarCFERecibidos el dia {3} tiene el estado {4}", numeroRespuestaSobre, sobreEmitido.Id, obj.IdEmisor, obj.FechaHoraSobre, obj.EstadoSobre.ToUpper()));
							// A DGI record matches when its IdEmisor equals the sobre Id, its date
							// falls on the same calendar day as the sobre's FechaHoraSobre, and
							// its state reads RECIBIDO in any letter case. The time of day is
							// ignored.
							if (obj.IdEmisor == sobreEmitido.Id && obj.FechaHoraSobre.Year == sobreEmitido.FechaHoraSobre.Year && obj.FechaHoraSobre.Month == sobreEmitido.FechaHoraSobre.Month && obj.FechaHoraSobre.Day == sobreEmitido.FechaHoraSobre.Day && obj.EstadoSobre.ToUpper() == "RECIBIDO")
							{
								// On a match, the reconciliation is first recorded in the sobre's
								// log. Then the receptor id and query token are copied from the
								// DGI record, so the later status query can use them.
								long idBitacoraSobreEmitido = dalServices.InsertBitacoraSobreEmitido(trxDesc, new BitacoraSobreEmitido
								{
									IdSobreEmitido = sobreEmitido.Id,
									FechaEntrada = DateTime.Now,
									Usuario = "SERVICE",
									Comentario = "Respuesta de la consulta ConsultarCFERecibidos"
								});
								sobreEmitido.IdReceptor = obj.IdReceptor;
								// The token arrives as base64. A malformed value throws
								// FormatException, which is not an ApplicationException, so the
								// generic handler logs it and the transaction is rolled back when
								// disposed.
								sobreEmitido.Token = Convert.FromBase64String(obj.ParamConsulta.Token);
								sobreEmitido.FechaHoraRespuestaCons = obj.ParamConsulta.Fechahora;
								AcknowledgementProcessor.ActualizarInfoAdicionalSobre(trxDesc, dalServices, sobreEmitido, sobreEmitidoOriginal);
								// The commit happens inside the loop because this path returns at
								// once. Nothing is sent in that case.
								trxDesc.Transaction.Commit();
								logger.Info(string.Format("Respuesta {0} al consultar el sobre id {1} con rut emisor {2} fue recibida correctamente en la ConsultarCFERecibidos el día {3} y tiene el estado {4}", numeroRespuestaSobre, sobreEmitido.Id, obj.IdEmisor, obj.FechaHoraSobre, obj.EstadoSobre.ToUpper()));
								return true;
							}
							numeroRespuestaSobre++;
						}
					}
					// Midnight of the sobre's day is used as both the start and the end of the
					// range query, so the DGI is asked about that single day.
					DateTime dateTime = new DateTime(sobreEmitido.FechaHoraSobre.Year, sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day);
					logger.Info($"Reintentando la consulta ConsultarCFERecibidos con la fecha del {sobreEmitido.Id}" + $" redondeada a {dateTime.Year}-{dateTime.Month}-{dateTime.Day}");
					// The sobre Id is passed as the issuer argument, which matches the IdEmisor
					// comparison applied to the results below.
					DatosSobre[] datosSobreConsulta2 = FetchEnvelopes(logger, certificateInfo.Certificate, sobreEmitido.Id, dateTime, dateTime);
					if (datosSobreConsulta2 != null && datosSobreConsulta2.Length != 0)
					{
						logger.Info($"{sobreEmitido.Id} Se ha obtenido un resultado desde la " + $"ConsultarCFERecibidos según la informacion del sobre con {datosSobreConsulta2.Length}" + ((datosSobreConsulta2.Length == 1) ? string.Empty : "s") + " sobres recibidos.");
						int numeroRespuesta = 1;
						foreach (DatosSobre datosSobre in datosSobreConsulta2)
						{
							// numeroRespuesta is post-incremented, so the first record is logged
							// as 1.
							logger.Info((numeroRespuesta++).ToString() + $" - Respuesta al buscar por rango de fechas el " + $"sobre id {sobreEmitido.Id} es {datosSobre.IdEmisor}" + $" fue recibido por receptor {datosSobre.FechaHoraSobre} correctamente" + $" en la ConsultarCFERecibidos el dia " + $",estado {datosSobre.EstadoSobre.ToUpper()}");
							// Uses the same match rule as the first lookup: same Id, same calendar
							// day, and state RECIBIDO.
							if (datosSobre.IdEmisor == sobreEmitido.Id && datosSobre.FechaHoraSobre.Year == sobreEmitido.FechaHoraSobre.Year && datosSobre.FechaHoraSobre.Month == sobreEmitido.FechaHoraSobre.Month && datosSobre.FechaHoraSobre.Day == sobreEmitido.FechaHoraSobre.Day && datosSobre.EstadoSobre.ToUpper() == "RECIBIDO")
							{
								dalServices.InsertBitacoraSobreEmitido(trxDesc, new BitacoraSobreEmitido
								{
									IdSobreEmitido = sobreEmitido.Id,
									FechaEntrada = DateTime.Now,
									Usuario = "SERVICE",
									Comentario = "Respuesta de la consulta ConsultarCFERecibidos"
								});
								sobreEmitido.IdReceptor = datosSobre.IdReceptor;
								sobreEmitido.Token = Convert.FromBase64String(datosSobre.ParamConsulta.Token);
								sobreEmitido.FechaHoraRespuestaCons = datosSobre.ParamConsulta.Fechahora;
								AcknowledgementProcessor.ActualizarInfoAdicionalSobre(trxDesc, dalServices, sobreEmitido, sobreEmitidoOriginal);
								trxDesc.Transaction.Commit();
								return true;
							}
						}
					}
					else
					{
						logger.Info($"No se han obtenido resultados desde la ConsultarCFERecibidos el sobre de Id {sobreEmitido.Id}. A continuar con la emision normal del sobre.");
					}
					// Reached only when neither lookup matched. The flag is passed to
					// ProcessSobreFirstResponse to tell it this emission follows an unsuccessful
					// check.
					consultaUsuarioLogueado = true;
				}
				DateTime now = DateTime.Now;
				// The first-send time is set only once, while the latest-send time is refreshed on
				// every attempt.
				if (!sobreEmitido.FechaHoraPrimerEnvio.HasValue)
				{
					sobreEmitido.FechaHoraPrimerEnvio = now;
				}
				sobreEmitido.FechaHoraEnvioSobre = now;
				// Log entries for the sobre and its CFEs are written only while the counter is
				// below 3, which covers the first two attempts. Later attempts still send, but
				// they add no entries. The comment suffix is empty when the counter is 1.
				if (sobreEmitido.CantidadDeEnviosSobre < 3)
				{
					using ITransactionDescriptor trxDesc2 = dalServices.GetTransactionDescriptor(createTransaction: true);
					dalServices.InsertBitacoraSobreEmitido(trxDesc2, new BitacoraSobreEmitido
					{
						IdSobreEmitido = sobreEmitido.Id,
						FechaEntrada = DateTime.Now,
						Usuario = "SERVICE",
						Comentario = string.Format("Reemision de sobre de Cfes {0}", (sobreEmitido.CantidadDeEnviosSobre == 1) ? string.Empty : "con errores")
					});
					// On a resend the CFE list is already loaded from the lookup above, so it is
					// only fetched here on the first attempt.
					if (cfesEmitidos == null)
					{
						cfesEmitidos = dalServices.GetCfeEmitidoByIdSobreEmitidoFirst(trxDesc2, sobreEmitido.Id, int.MaxValue, out var _);
					}
					if (cfesEmitidos != null && cfesEmitidos.Count > 0)
					{
						foreach (CfeEmitido c in cfesEmitidos)
						{
							dalServices.InsertBitacoraCfeEmitido(trxDesc2, new BitacoraCfeEmitido
							{
								IdCfeEmitido = c.Id,
								FechaEntrada = now,
								Usuario = "SERVICE",
								Comentario = $"Reemision del sobre id {sobreEmitido.Id}"
							}, false);
						}
					}
					trxDesc2.Transaction.Commit();
				}
				// The updated send times and counter are committed before the web call. The
				// attempt stays recorded even if the call fails or times out.
				using (ITransactionDescriptor trxDesc3 = dalServices.GetTransactionDescriptor(createTransaction: true))
				{
					dalServices.UpdateSobreEmitidoPrimeraRespuesta(trxDesc3, sobreEmitido);
					trxDesc3.Transaction.Commit();
				}
				EFACRECEPCIONSOBREResponse eFACRECEPCIONSOBREResponse;
				try
				{
					// Waits at most 60 seconds. A timeout throws outside the ApplicationException
					// family, so it is only logged, and no retry time is set.
					wsPorttypePortClient.OperationTimeout = TimeSpan.FromSeconds(60.0);
					eFACRECEPCIONSOBREResponse = wsPorttypePortClient.EFACRECEPCIONSOBRE(new EFACRECEPCIONSOBRERequest(new Data
					{
						xmlData = sobreEmitido.Xml
					}));
				}
				catch (FaultException faultException)
				{
					// DetectFault may replace the fault with a DgiRespuestasException, which the
					// ApplicationException handler catches. Otherwise the original fault is
					// rethrown and reaches the generic handler.
					DetectFault(faultException, logger);
					throw;
				}
				logger.Info(string.Format("Tiempo WebMethod EFACRECEPCIONSOBRE para id {0}, {1}", sobreEmitido.Id, (DateTime.UtcNow - utcNow).TotalMilliseconds));
				// An empty reply returns false without changing the sobre's state or retry time.
				if (eFACRECEPCIONSOBREResponse == null || eFACRECEPCIONSOBREResponse.Dataout == null || eFACRECEPCIONSOBREResponse.Dataout.xmlData == null)
				{
					logger.Warn("La respuesta recibida al enviar el sobre de id " + $"{sobreEmitido.Id} no trajo informacion");
					return false;
				}
				// Kept before processing so that a failure inside ProcessSobreFirstResponse can
				// still report the XML that caused it.
				text = eFACRECEPCIONSOBREResponse.Dataout.xmlData;
				AcknowledgementProcessor.ProcessSobreFirstResponse(logger, sobreEmitido, sobreEmitidoOriginal, new StringReader(text), text, dalServices, true, consultaUsuarioLogueado);
			}
			catch (ApplicationException exception)
			{
				// Builds the stored error text from the exception and any reply XML. A
				// DgiRespuestasException is told apart below only for logging.
				string mensajeError = AcknowledgementProcessor.BuildErrorMessage(exception, text);
				DgiRespuestasException ex = exception as DgiRespuestasException;
				// A retry time is set only for sobres not in Error. It is 1 hour by default. When
				// a retry time already existed, a counter above 1 gives 4 hours and a counter
				// above 6 gives 24 hours. For example, counter 3 with a previous retry gives 4
				// hours, counter 7 gives 24, and a first failure gives 1 hour whatever the
				// counter.
				if (sobreEmitido.Estado != EstadoSobreEmitido.Error)
				{
					int hours = 1;
					if (sobreEmitido.FechaReintentoEnvio.HasValue)
					{
						if (sobreEmitido.CantidadDeEnviosSobre > 1)
						{
							hours = 4;
						}
						if (sobreEmitido.CantidadDeEnviosSobre > 6)
						{
							hours = 24;
						}
					}
					sobreEmitido.FechaReintentoEnvio = DateTime.Now.AddHours(hours);
				}
				string errorAGuardar = mensajeError ?? $"Message:{exception.Message}\r\n\r\nXml Respuesta:{text}";
				// The first error is kept permanently, and each later error overwrites
				// XmlOErrorRespuestaSobre instead.
				if (string.IsNullOrEmpty(sobreEmitido.ErrorPrimerEnvio))
				{
					sobreEmitido.ErrorPrimerEnvio = errorAGuardar;
				}
				else
				{
					sobreEmitido.XmlOErrorRespuestaSobre = errorAGuardar;
				}
				// Persists the retry time and the error text in their own transaction, because the
				// earlier transactions are already committed.
				using (ITransactionDescriptor trxDesc4 = dalServices.GetTransactionDescriptor(createTransaction: true))
				{
					dalServices.UpdateSobreEmitidoPrimeraRespuesta(trxDesc4, sobreEmitido);
					trxDesc4.Transaction.Commit();
				}
				// DGI-coded errors are logged without a stack trace, since their message already
				// carries the DGI codes. Other application errors include the exception.
				if (ex == null)
				{
					logger.Error(mensajeError, exception);
				}
				else
				{
					logger.Error(mensajeError);
				}
				// A notification mail is sent only when the sobre ended in Error, whether
				// processing or an earlier step set that state.
				if (sobreEmitido.Estado == EstadoSobreEmitido.Error)
				{
					GeneradorNotificacionMail.SobreConError(logger, sobreEmitido, mensajeError ?? exception.Message, text, "Tratando de Emitir un nuevo Sobre");
				}
				return false;
			}
			catch (Exception exception2)
			{
				// Unexpected errors are only logged: the sobre record is not updated and no retry
				// time is set.
				logger.Error((!string.IsNullOrEmpty(text)) ? $"Ocurrio un error al tratar de emitir un nuevo Sobre:\r\n{text}" : "Ocurrio un error al tratar de emitir un nuevo Sobre", exception2);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Asks the DGI for the final answer about an accepted sobre, using the receptor id and
		/// token from the first reply. The result goes to ProcessCfeAcknowledgement. A future
		/// FechaHoraRespuestaCons means the query is not due yet. In that case the method returns
		/// false with a synthetic respuesta, which is how the retry delay set below takes effect.
		/// </summary>
		private bool ConsultarEstadoEnvio(ILogger logger, WS_eFacturaSoapPortChannel wsPorttypePortClient, IDalServices dalServices, SobreEmitido sobreEmitido, out RespuestasDgi respuestasDgi)
		{
			respuestasDgi = null;
			DateTime? fechaHoraRespuestaCons = sobreEmitido.FechaHoraRespuestaCons;
			if (fechaHoraRespuestaCons.HasValue && sobreEmitido.FechaHoraRespuestaCons > DateTime.Now)
			{
				string text = string.Format("Se detecto que el sobre id {0} tiene un segunda respuesta para el: {1}", sobreEmitido.Id, sobreEmitido.FechaHoraRespuestaCons);
				respuestasDgi = new RespuestasDgi
				{
					Respuestas = new RespuestaDgi[1]
					{
						new RespuestaDgi
						{
							// This code marks a respuesta that was made locally rather than
							// returned by the DGI. It carries the time the next query is due.
							Codigo = "DGI-Servidor",
							Descripcion = text
						}
					}
				};
				logger.Info(text);
				return false;
			}
			string xmlRespuesta = null;
			try
			{
				// The query cannot be built without both values. Missing data puts the sobre in
				// Error, and the ApplicationException handler then skips the retry and sends the
				// mail.
				if (sobreEmitido.Token == null || !sobreEmitido.IdReceptor.HasValue)
				{
					sobreEmitido.Estado = EstadoSobreEmitido.Error;
					throw new ApplicationException("El criterio de la busqueda no puede estar vacio");
				}
				if (logger.IsDebugEnabled())
				{
					logger.Debug($"Consultando estado envio sobre { sobreEmitido.Id }");
				}
				DateTime utcNow = DateTime.UtcNow;
				DateTime now = DateTime.Now;
				// The query time is stored truncated to whole seconds, keeping the DateTimeKind of
				// the local clock.
				sobreEmitido.FechaHoraEnvioCons = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Kind);
				// The query counter goes up before the call, so a failed call still counts toward
				// the retry schedule below.
				AcknowledgementProcessor.IncrementConsultaSendCount(sobreEmitido);
				EFACCONSULTARESTADOENVIOResponse eFACCONSULTARESTADOENVIOResponse;
				try
				{
					// The request is a savesvRequest element in the DGI namespace. It wraps
					// TokenConsulta, which holds the receptor id and the token re-encoded to
					// base64.
					eFACCONSULTARESTADOENVIOResponse = wsPorttypePortClient.EFACCONSULTARESTADOENVIO(new EFACCONSULTARESTADOENVIORequest(new Data
					{
						xmlData = $"<?xml version=\"1.0\" encoding=\"utf-8\"?><ns1:savesvRequest xmlns:ns1=\"{XmlUtils.DgiNamespace}\"><TokenConsulta><IDReceptor>{sobreEmitido.IdReceptor.Value}</IDReceptor><Token>{Convert.ToBase64String(sobreEmitido.Token)}</Token></TokenConsulta></ns1:savesvRequest>"
					}));
				}
				catch (FaultException faultException)
				{
					DetectFault(faultException, logger);
					throw;
				}
				logger.Info(string.Format("Tiempo WebMethod EFACCONSULTARESTADOENVIO para id {0}, {1}", sobreEmitido.Id, (DateTime.UtcNow - utcNow).TotalMilliseconds));
				// An empty reply returns false. The counter and query time set above are not
				// persisted on this path.
				if (eFACCONSULTARESTADOENVIOResponse == null || eFACCONSULTARESTADOENVIOResponse.Dataout == null || eFACCONSULTARESTADOENVIOResponse.Dataout.xmlData == null)
				{
					logger.Warn($"La respuesta recibida para la consulta de estado del sobre de id {sobreEmitido.Id} no trajo informacion");
					return false;
				}
				xmlRespuesta = eFACCONSULTARESTADOENVIOResponse.Dataout.xmlData;
				AcknowledgementProcessor.ProcessCfeAcknowledgement(logger, sobreEmitido, new StringReader(xmlRespuesta), xmlRespuesta, dalServices);
			}
			catch (ApplicationException exception)
			{
				string mensajeError = AcknowledgementProcessor.BuildErrorMessage(exception, xmlRespuesta);
				DgiRespuestasException ex = exception as DgiRespuestasException;
				if (ex != null)
				{
					// DGI codes from a fault are handed back through SendEnvelope to its caller.
					respuestasDgi = ex.Respuestas;
				}
				// Same schedule as the emission retry, but based on the nullable query counter. It
				// is 1 hour when the counter is null or at most 1, 4 hours above 1, and 24 hours
				// above 6. The result becomes the due time checked at the start of this method.
				if (sobreEmitido.Estado != EstadoSobreEmitido.Error)
				{
					int hours = 1;
					if (sobreEmitido.CantidadDeEnviosConsulta.HasValue)
					{
						if (sobreEmitido.CantidadDeEnviosConsulta > 1)
						{
							hours = 4;
						}
						if (sobreEmitido.CantidadDeEnviosConsulta > 6)
						{
							hours = 24;
						}
					}
					sobreEmitido.FechaHoraRespuestaCons = DateTime.Now.AddHours(hours);
				}
				// Only the latest error is kept here: each failure overwrites the previous one.
				sobreEmitido.XmlOErrorSegundaRespuesta = mensajeError ?? $"Message:{exception.Message}\r\n\r\nXml Respuesta:{xmlRespuesta}";
				using (ITransactionDescriptor trxDesc2 = dalServices.GetTransactionDescriptor(createTransaction: true))
				{
					dalServices.UpdateSobreEmitidoSegundaRespuesta(trxDesc2, sobreEmitido);
					trxDesc2.Transaction.Commit();
				}
				if (ex == null)
				{
					logger.Error(mensajeError, exception);
				}
				else
				{
					logger.Error(mensajeError);
				}
				if (sobreEmitido.Estado == EstadoSobreEmitido.Error)
				{
					GeneradorNotificacionMail.SobreConError(logger, sobreEmitido, mensajeError ?? exception.Message, xmlRespuesta, "Consultando Estado de Sobre");
				}
				return false;
			}
			catch (Exception exception2)
			{
				logger.Error((!string.IsNullOrEmpty(xmlRespuesta)) ? $"Ocurrio un error al tratar de emitir un nuevo Sobre:\r\n{xmlRespuesta}" : "Ocurrio un error al tratar de emitir un nuevo Sobre", exception2);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sends or reconciles the current version of a daily report. If the report had been
		/// handled before, it first queries the DGI for reports with the same date and sequence
		/// and, when one was received and has a response, processes that response without
		/// resending. Otherwise it sends the version XML and processes the reply. It returns true
		/// only when a response was processed.
		/// </summary>
		private bool EvaluarReporte(ILogger logger, X509Certificate2 certificadoDigital, WS_eFacturaSoapPortChannel wsPorttypePortClient, IDalServices dalServices, Reporte reporte)
		{
			// The previous state is captured before the transition below, because it decides
			// whether the DGI must be queried first.
			EstadoReporte estado = reporte.Estado;
			// When the move to EnvioEnProgreso is refused, the report is left untouched.
			if (!reporte.SetEstado(EstadoReporte.EnvioEnProgreso))
			{
				return false;
			}
			// Reloaded after the state change, so that later reads of reporte, including the
			// Estado check in the error handler, see the stored values. Extended properties are
			// not loaded.
			reporte = Reporte.Get(reporte.Id, cargarPropiedadesExtendidas: false);
			VersionReporte currentVersion = reporte.GetCurrentVersion(getXml: true);
			if (currentVersion == null)
			{
				// Without a current version there is nothing to send, so the report is set to
				// Error.
				logger.Error($"La version del reporte de id {reporte.Id} con secuecia envio {reporte.SecuenciaEnvio} es null");
				reporte.SetEstado(EstadoReporte.Error);
				return false;
			}
			string text = null;
			try
			{
				if (estado != EstadoReporte.EnEsperaDeEnvio)
				{
					logger.Info(string.Format("Se detecta que el reporte de fecha {0}-{1}-{2} con secuencia {3} tenia ya una emision previa con exito. Realizando consulta de los reportes emitidos por esa fecha y secuencia para ver si necesita ser actualizado (id de registro: {4}):", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, reporte.Id));
					// An issuer id of 0 is passed, so the query filters only by the report date
					// and sequence.
					DatosReporte[] datosReporteConsulta = FetchReports(logger, certificadoDigital, reporte.FechaReporte, currentVersion.SecuenciaEnvio, 0);
					if (datosReporteConsulta != null && datosReporteConsulta.Length != 0)
					{
						logger.Info(string.Format("Se ha obtenido {4} reporte{5} que han sido recibidos en la DGI con fecha {0}-{1}-{2} y secuencia {3} para ser ser evaluados (id de registro: {6}):", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, datosReporteConsulta.Length, (datosReporteConsulta.Length == 1) ? string.Empty : "s", reporte.Id));
						int numeroReporte = 1;
						DatosReporte datosReporte = null;
						foreach (DatosReporte datosReporte2 in datosReporteConsulta)
						{
							logger.Info(string.Format("Evaluando reporte#{0} - Fecha {1}-{2}-{3}, secuencia {4}, rut de envio {5}, hora recepcion {6}, estado {7}, id receptor {8} (id de registro: {9}):", numeroReporte++, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, datosReporte2.IdEmisor, datosReporte2.FechaHoraRecepcion, datosReporte2.Estado, datosReporte2.IdReceptor, reporte.Id));
							string estadoRecibido = datosReporte2.Estado.ToUpper();
							// A record counts as received when it has a non-zero receptor id and
							// its upper-cased state is one of the three listed. The first such
							// record whose response can be fetched is processed, and the method
							// returns. A record with an empty response is skipped and the loop
							// moves on.
							if ((datosReporte2.IdReceptor != 0L) && (estadoRecibido == "ACEPTADO" || estadoRecibido == "RECIBIDO" || estadoRecibido == "RECIBIDO CON ERRORES"))
							{
								logger.Info(string.Format("El reporte de fecha {0}-{1}-{2} con secuencia {3} y Id Receptor {4}  ha sido recibido en la DGI (id de registro: {5})", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, datosReporte2.IdReceptor, reporte.Id));
								string respuestaReporte = GetDailyReportResponse(logger, certificadoDigital, datosReporte2.IdReceptor);
								if (!string.IsNullOrEmpty(respuestaReporte))
								{
									AcknowledgementProcessor.ProcessReporteDiarioResponse(logger, dalServices, reporte, currentVersion, respuestaReporte);
									return true;
								}
								logger.Info(string.Format("El reporte de fecha {0}-{1}-{2} con secuencia {3} y Id Receptor {4}  NO DEVOLVIO RESPUESTAS (id de registro: {5})", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, datosReporte2.IdReceptor, reporte.Id));
							}
							// When the loop ends, this holds the last record returned, whatever
							// its state.
							datosReporte = datosReporte2;
						}
						logger.Info(string.Format("Terminando evaluacion de reportes de fecha {0}-{1}-{2} con secuencia {3} (id de registro: {4}).", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, reporte.Id));
						// A second chance after the loop: the last record is also accepted when it
						// has a receptor id and this other state string.
						if (datosReporte != null && datosReporte.IdReceptor != 0L && datosReporte.Estado.ToUpper() == "COMLETADOSINERRORES")
						{
							logger.Info(string.Format("El reporte de fecha {0}-{1}-{2} con secuencia {3} y Id Receptor {4}  ha sido recibido en la DGI (id de registro: {5})", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, datosReporte.IdReceptor, reporte.Id));
							string respuestaReporte = GetDailyReportResponse(logger, certificadoDigital, datosReporte.IdReceptor);
							if (!string.IsNullOrEmpty(respuestaReporte))
							{
								AcknowledgementProcessor.ProcessReporteDiarioResponse(logger, dalServices, reporte, currentVersion, respuestaReporte);
								return true;
							}
							logger.Info(string.Format("El reporte de fecha {0}-{1}-{2} con secuencia {3} y Id Receptor {4}  NO DEVOLVIO RESPUESTAS (id de registro: {5})", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, datosReporte.IdReceptor, reporte.Id));
						}
					}
					else
					{
						logger.Info(string.Format("No se ha obtenido resultados al consultar los reportes de fecha {0}-{1}-{2} con secuencia {3} (id de registro {4}). Continuando con el envio normal del reporte:", reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, currentVersion.SecuenciaEnvio, reporte.Id));
					}
				}
				// Reached for a first send, or when no earlier receipt yielded a response. Either
				// way, the report is sent normally.
				DateTime now = DateTime.Now;
				DateTime utcNow = DateTime.UtcNow;
				if (!currentVersion.FechaHoraPrimerEnvio.HasValue)
				{
					currentVersion.FechaHoraPrimerEnvio = now;
				}
				currentVersion.FechaHoraEnvio = now;
				if (logger.IsDebugEnabled())
				{
					logger.Debug($"Actualizando reporte con id {currentVersion.IdReporte} y secuencia de envio {currentVersion.SecuenciaEnvio} para enviarlo a la DGI");
				}
				EFACRECEPCIONREPORTEResponse eFACRECEPCIONREPORTEResponse;
				try
				{
					// No OperationTimeout is set here, unlike the sobre emission, so the binding's
					// own timeout applies.
					eFACRECEPCIONREPORTEResponse = wsPorttypePortClient.EFACRECEPCIONREPORTE(new EFACRECEPCIONREPORTERequest(new Data
					{
						xmlData = currentVersion.Xml
					}));
				}
				catch (FaultException faultException)
				{
					DetectFault(faultException, logger);
					throw;
				}
				logger.Info(string.Format("Tiempo WebMethod EFACRECEPCIONREPORTE para id reporte {0} y secuencia {1}, {2}", currentVersion.IdReporte, currentVersion.SecuenciaEnvio, (DateTime.UtcNow - utcNow).TotalMilliseconds));
				// This log entry is inserted after every call that returns, before the reply is
				// checked. It is written through the entity's own Insert rather than through
				// dalServices.
				string bitacoraMsg = "Se realizo un reintento del envio al recibir una respuesta de error de la recepcion del sobre";
				BitacoraReporteDiario bitacoraReporteDiario = new BitacoraReporteDiario
				{
					IdReporte = reporte.Id,
					FechaEntrada = DateTime.Now,
					Usuario = "SERVICE",
					Comentario = bitacoraMsg
				};
				bitacoraReporteDiario.Insert();
				// A reply with XML is processed and counts as success. An empty reply is only
				// warned about, and the version is not updated.
				if (eFACRECEPCIONREPORTEResponse != null && eFACRECEPCIONREPORTEResponse.Dataout != null && eFACRECEPCIONREPORTEResponse.Dataout.xmlData != null)
				{
					text = eFACRECEPCIONREPORTEResponse.Dataout.xmlData;
					AcknowledgementProcessor.ProcessReporteDiarioResponse(logger, dalServices, reporte, currentVersion, text);
					return true;
				}
				logger.Warn($"La respuesta recibida al enviar el reporte de id {currentVersion.IdReporte} con secuencia de envio {currentVersion.SecuenciaEnvio} no trajo informacion");
				return false;
			}
			catch (ApplicationException exception)
			{
				string mensajeError = AcknowledgementProcessor.BuildErrorMessage(exception, text);
				// The first error is kept in ErrorPrimerEnvio, and later errors overwrite
				// XmlOErrorRespuesta. The full exception text is the fallback when no message can
				// be built.
				if (string.IsNullOrEmpty(currentVersion.ErrorPrimerEnvio))
				{
					currentVersion.ErrorPrimerEnvio = mensajeError ?? exception.ToString();
				}
				else
				{
					currentVersion.XmlOErrorRespuesta = mensajeError ?? exception.ToString();
				}
				using (ITransactionDescriptor trxDesc = dalServices.GetTransactionDescriptor(createTransaction: true))
				{
					// The Error state is written again only when the report object already holds
					// it. No retry time is computed for reports.
					if (reporte.Estado == EstadoReporte.Error)
					{
						dalServices.SetEstadoReporte(trxDesc, reporte, EstadoReporte.Error);
					}
					dalServices.UpdateRespuestaReporte(trxDesc, currentVersion);
					trxDesc.Transaction.Commit();
				}
				// DGI-coded errors are logged without a stack trace, and other errors include the
				// exception.
				if (!(exception is DgiRespuestasException))
				{
					logger.Error(mensajeError, exception);
				}
				else
				{
					logger.Error(mensajeError);
				}
				return false;
			}
			catch (Exception exception2)
			{
				// Unexpected errors are only logged: the version record is not updated.
				logger.Error(string.IsNullOrEmpty(text) ? "Ocurrio un error al tratar de emitir un nuevo Sobre" : $"Ocurrio un error al evaluar el reporte al intentar enviarlo:\r\n{text}", exception2);
				return false;
			}
		}

		/// <summary>
		/// Asks the query service which sobres contain the CFE with this type, serie and number. It
		/// returns null when there is no data and on any error after logging it, so callers cannot
		/// tell "none" from "failed".
		/// </summary>
		public DatosSobre[] GetEnvelopesByCfe(ILogger logger, X509Certificate2 dgiConsultaCertificate, CfeTypes tipoCfe, string serie, int numero)
		{
			try
			{
				ChannelFactory<WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<WS_eFactura_ConsultasSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaBinding, dgiWsSendingParams.DgiWsConsultaAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = dgiConsultaCertificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFactura_ConsultasSoapPortChannel wS_eFactura_ConsultasSoapPortChannel = channelFactory.CreateChannel();
					EFACCONSULTARENVIOSCFEResponse eFACCONSULTARENVIOSCFEResponse;
					try
					{
						// The CFE type enum is cast to short, as the request field expects.
						eFACCONSULTARENVIOSCFEResponse = wS_eFactura_ConsultasSoapPortChannel.EFACCONSULTARENVIOSCFE(new EFACCONSULTARENVIOSCFERequest(new CFEId
						{
							Nro = numero,
							Serie = serie,
							TipoCFE = (short)tipoCfe
						}));
					}
					catch (FaultException faultException)
					{
						DetectFault(faultException, logger);
						throw;
					}
					if (logger.IsDebugEnabled())
					{
						if (eFACCONSULTARENVIOSCFEResponse == null)
						{
							logger.Debug("La respuesta al consultar los envios del cfe no trajo informacion");
						}
						else
						{
							logger.Debug($"La respuesta al consultar los envios del cfe trajo datos: {eFACCONSULTARENVIOSCFEResponse.Ackconsultaenvioscfe != null}");
						}
					}
					// A present acknowledgement is returned as is, so its collection may still be
					// null or empty. Callers check both.
					if (eFACCONSULTARENVIOSCFEResponse != null && eFACCONSULTARENVIOSCFEResponse.Ackconsultaenvioscfe != null)
					{
						return eFACCONSULTARENVIOSCFEResponse.Ackconsultaenvioscfe.ColeccionDatosSobres;
					}
					((ICommunicationObject)wS_eFactura_ConsultasSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException exception)
			{
				// A DGI-coded fault from DetectFault is logged with its built message and, like
				// any other error, leads to a null result.
				logger.Error(AcknowledgementProcessor.BuildErrorMessage(exception, null));
			}
			catch (Exception exception2)
			{
				logger.Error(exception2);
			}
			return null;
		}

		/// <summary>
		/// Looks up sobres for an issuer and date range, then maps the query-service types to the
		/// shared DatosSobre type. A non-CertificateInfo document throws BugException straight to
		/// the caller, because the cast sits outside any try. It returns null for both an empty
		/// result and a failed query.
		/// </summary>
		public BelreVex.Cfe.Common.Dgi.DatosSobre[] QuerySobres(ILogger logger, ICfeDocument document, long ridEmisor, DateTime fechaDesde, DateTime fechaHasta)
		{
			CertificateInfo certificateInfo = document as CertificateInfo;
			if (certificateInfo == null)
			{
				throw new BugException();
			}
			DatosSobre[] datosSobreConsulta = FetchEnvelopes(logger, certificateInfo.Certificate, ridEmisor, fechaDesde, fechaHasta);
			if (datosSobreConsulta != null && datosSobreConsulta.Length != 0)
			{
				List<BelreVex.Cfe.Common.Dgi.DatosSobre> list = (from cs in datosSobreConsulta
					select new BelreVex.Cfe.Common.Dgi.DatosSobre
					{
						// Each mapped record gets its own ParamConsulta copy, built from the token
						// and time of the source record.
						FechaHoraSobre = cs.FechaHoraSobre,
						EstadoSobre = cs.EstadoSobre,
						IdEmisor = cs.IdEmisor,
						IdReceptor = cs.IdReceptor,
						ParamConsulta = new BelreVex.Cfe.Common.Dgi.ParamConsulta
						{
							Fechahora = cs.ParamConsulta.Fechahora,
							Token = cs.ParamConsulta.Token
						}
					}).ToList();
				return list.ToArray();
			}
			return null;
		}

		/// <summary>
		/// Calls the sobre query by issuer and date range on the query service. Errors are logged
		/// and turned into null, the same as when there is no data.
		/// </summary>
		public DatosSobre[] FetchEnvelopes(ILogger logger, X509Certificate2 dgiConsultaCertificate, long rutEmisor, DateTime fechaDesde, DateTime fechaHasta)
		{
			try
			{
				ChannelFactory<WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<WS_eFactura_ConsultasSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaBinding, dgiWsSendingParams.DgiWsConsultaAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = dgiConsultaCertificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFactura_ConsultasSoapPortChannel wS_eFactura_ConsultasSoapPortChannel = channelFactory.CreateChannel();
					EFACCONSULTARENVIOSSOBREResponse eFACCONSULTARENVIOSSOBREResponse;
					try
					{
						// The range is sent exactly as given. EmitirSobrePorPrimeraVez passes the
						// same midnight for both ends to ask about one day.
						eFACCONSULTARENVIOSSOBREResponse = wS_eFactura_ConsultasSoapPortChannel.EFACCONSULTARENVIOSSOBRE(new EFACCONSULTARENVIOSSOBRERequest
						{
							Consultaenviossobre = new ConsultaEnviosSobre
							{
								IdEmisor = rutEmisor,
								FechaDesde = fechaDesde,
								FechaHasta = fechaHasta
							}
						});
					}
					catch (FaultException faultException)
					{
						DetectFault(faultException, logger);
						throw;
					}
					if (logger.IsDebugEnabled())
					{
						if (eFACCONSULTARENVIOSSOBREResponse == null)
						{
							logger.Debug("La respuesta recibida no trajo informacion");
						}
						else
						{
							logger.Debug($"La respuesta es null: {eFACCONSULTARENVIOSSOBREResponse.Ackconsultaenviossobre != null}");
						}
					}
					if (eFACCONSULTARENVIOSSOBREResponse != null && eFACCONSULTARENVIOSSOBREResponse.Ackconsultaenviossobre != null)
					{
						return eFACCONSULTARENVIOSSOBREResponse.Ackconsultaenviossobre.ColeccionDatosSobre;
					}
					((ICommunicationObject)wS_eFactura_ConsultasSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException exception)
			{
				logger.Error(AcknowledgementProcessor.BuildErrorMessage(exception, null));
			}
			catch (Exception exception2)
			{
				logger.Error(exception2);
			}
			return null;
		}

		/// <summary>
		/// Looks up report submissions for a date, sequence and issuer, then maps them to the
		/// shared DatosReporte type. A wrong document type throws BugException to the caller, and
		/// both an empty and a failed query return null.
		/// </summary>
		public BelreVex.Cfe.Common.Dgi.DatosReporte[] QueryReportes(ILogger logger, ICfeDocument document, DateTime fechaResumen, int secuenciaEnvio, int idEmisor)
		{
			CertificateInfo certificateInfo = document as CertificateInfo;
			if (certificateInfo == null)
			{
				throw new BugException();
			}
			DatosReporte[] datosReporteConsulta = FetchReports(logger, certificateInfo.Certificate, fechaResumen, secuenciaEnvio, idEmisor);
			if (datosReporteConsulta != null && datosReporteConsulta.Length != 0)
			{
				List<BelreVex.Cfe.Common.Dgi.DatosReporte> list = (from cs in datosReporteConsulta
					select new BelreVex.Cfe.Common.Dgi.DatosReporte
					{
						IdEmisor = cs.IdEmisor,
						IdReceptor = cs.IdReceptor,
						Estado = cs.Estado,
						FechaHoraRecepcion = cs.FechaHoraRecepcion
					}).ToList();
				return list.ToArray();
			}
			return null;
		}

		/// <summary>
		/// Calls the report query on the query service. Errors are logged and returned as null.
		/// </summary>
		public DatosReporte[] FetchReports(ILogger logger, X509Certificate2 dgiConsultaCertificate, DateTime fechaResumen, int secuenciaEnvio, int idEmisor)
		{
			try
			{
				ChannelFactory<WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<WS_eFactura_ConsultasSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaBinding, dgiWsSendingParams.DgiWsConsultaAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = dgiConsultaCertificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFactura_ConsultasSoapPortChannel wS_eFactura_ConsultasSoapPortChannel = channelFactory.CreateChannel();
					EFACCONSULTARENVIOSREPORTEResponse eFACCONSULTARENVIOSREPORTEResponse;
					try
					{
						eFACCONSULTARENVIOSREPORTEResponse = wS_eFactura_ConsultasSoapPortChannel.EFACCONSULTARENVIOSREPORTE(new EFACCONSULTARENVIOSREPORTERequest
						{
							Consultaenviosreporte = new ConsultaEnviosReporte
							{
								FechaResumen = fechaResumen,
								Secuencia = (sbyte)secuenciaEnvio,
								IdEmisor = idEmisor
							}
						});
					}
					catch (FaultException faultException)
					{
						DetectFault(faultException, logger);
						throw;
					}
					if (logger.IsDebugEnabled())
					{
						if (eFACCONSULTARENVIOSREPORTEResponse == null)
						{
							logger.Debug($"La respuesta recibida para la busqueda por fecha: {fechaResumen} y Secuencia:{secuenciaEnvio} no trajo informacion");
						}
						else
						{
							logger.Debug($"La respuesta al buscar la informacion es null: {eFACCONSULTARENVIOSREPORTEResponse.Ackconsultaenviosreporte != null}");
						}
					}
					if (eFACCONSULTARENVIOSREPORTEResponse != null && eFACCONSULTARENVIOSREPORTEResponse.Ackconsultaenviosreporte != null)
					{
						return eFACCONSULTARENVIOSREPORTEResponse.Ackconsultaenviosreporte.ColeccionDatosReporte;
					}
					((ICommunicationObject)wS_eFactura_ConsultasSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException exception)
			{
				logger.Error(AcknowledgementProcessor.BuildErrorMessage(exception, null));
			}
			catch (Exception exception2)
			{
				logger.Error(exception2);
			}
			return null;
		}

		/// <summary>
		/// Fetches the DGI's answer to a received daily report, given the receptor id it was
		/// assigned. EvaluarReporte passes this string directly to ProcessReporteDiarioResponse.
		/// Errors are logged and returned as null.
		/// </summary>
		public string GetDailyReportResponse(ILogger logger, X509Certificate2 dgiConsultaCertificate, long idReceptor)
		{
			try
			{
				ChannelFactory<WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<WS_eFactura_ConsultasSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaBinding, dgiWsSendingParams.DgiWsConsultaAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = dgiConsultaCertificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFactura_ConsultasSoapPortChannel wS_eFactura_ConsultasSoapPortChannel = channelFactory.CreateChannel();
					EFACCONSULTARRESPUESTAREPORTEResponse eFACCONSULTARRESPUESTAREPORTEResponse;
					try
					{
						eFACCONSULTARRESPUESTAREPORTEResponse = wS_eFactura_ConsultasSoapPortChannel.EFACCONSULTARRESPUESTAREPORTE(new EFACCONSULTARRESPUESTAREPORTERequest
						{
							Consultarespuestareporte = new ConsultaRespuestaReporte
							{
								IdReceptor = idReceptor
							}
						});
					}
					catch (FaultException faultException)
					{
						DetectFault(faultException, logger);
						throw;
					}
					if (logger.IsDebugEnabled())
					{
						if (eFACCONSULTARRESPUESTAREPORTEResponse == null)
						{
							logger.Debug("La respuesta al consultar la respuesta del reporte no trajo informacion");
						}
						else
						{
							logger.Debug($"La respuesta al al consultar la respuesta del reporte es null: {eFACCONSULTARRESPUESTAREPORTEResponse.Ackrepdiario != null}");
						}
					}
					// A present but empty string is still returned, and EvaluarReporte treats it
					// like null.
					if (eFACCONSULTARRESPUESTAREPORTEResponse != null && eFACCONSULTARRESPUESTAREPORTEResponse.Ackrepdiario != null)
					{
						return eFACCONSULTARRESPUESTAREPORTEResponse.Ackrepdiario;
					}
					((ICommunicationObject)wS_eFactura_ConsultasSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException exception)
			{
				logger.Error(AcknowledgementProcessor.BuildErrorMessage(exception, null));
			}
			catch (Exception exception2)
			{
				logger.Error(exception2);
			}
			return null;
		}

		/// <summary>
		/// Queries the status of a single CFE, identified by type, serie and number, with the
		/// certificate given. It returns the acknowledgement object, or null when there is no data
		/// or the call failed.
		/// </summary>
		public ACKConsultaEstadoCFE GetCfeStatus(ILogger logger, X509Certificate2 certificate, CfeTypes tipoCfe, string serie, int numero)
		{
			try
			{
				ChannelFactory<WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<WS_eFactura_ConsultasSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaBinding, dgiWsSendingParams.DgiWsConsultaAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = certificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFactura_ConsultasSoapPortChannel wS_eFactura_ConsultasSoapPortChannel = channelFactory.CreateChannel();
					EFACCONSULTARESTADOCFEResponse eFACCONSULTARESTADOCFEResponse;
					try
					{
						eFACCONSULTARESTADOCFEResponse = wS_eFactura_ConsultasSoapPortChannel.EFACCONSULTARESTADOCFE(new EFACCONSULTARESTADOCFERequest(new CFEId
						{
							Nro = numero,
							Serie = serie,
							TipoCFE = (short)tipoCfe
						}));
					}
					catch (FaultException faultException)
					{
						DetectFault(faultException, logger);
						throw;
					}
					if (logger.IsDebugEnabled())
					{
						if (eFACCONSULTARESTADOCFEResponse == null)
						{
							logger.Debug("La respuesta al consultar por el estado del cfe no trajo informacion");
						}
						else
						{
							logger.Debug($"La respuesta al al consultar la respuesta del reporte es null: {eFACCONSULTARESTADOCFEResponse.Ackconsultaestadocfe != null}");
						}
					}
					if (eFACCONSULTARESTADOCFEResponse != null && eFACCONSULTARESTADOCFEResponse.Ackconsultaestadocfe != null)
					{
						return eFACCONSULTARESTADOCFEResponse.Ackconsultaestadocfe;
					}
					((ICommunicationObject)wS_eFactura_ConsultasSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException exception)
			{
				logger.Error(AcknowledgementProcessor.BuildErrorMessage(exception, null));
			}
			catch (Exception exception2)
			{
				logger.Error(exception2);
			}
			return null;
		}

		/// <summary>
		/// Delegates to the cached submission client. The client is created with the logger of the
		/// first call and stored only after that call returns, so an exception from the first call
		/// leaves nothing cached and the next call creates a new one.
		/// </summary>
		public string GetIssuersXml(ILogger logger, ICfeDocument document, DateTime fecha)
		{
			DgiSubmissionClient client = submissionClient ?? new DgiSubmissionClient(logger);
			string result = client.GetIssuersXml(logger, document, fecha);
			if (submissionClient == null)
			{
				submissionClient = client;
			}
			return result;
		}

		/// <summary>
		/// Uses the same lazy client pattern as GetIssuersXml, storing the shared instance only
		/// after a successful call.
		/// </summary>
		public string BuildEnvelopeXml(ILogger logger, ICfeDocument document, DateTime fecha)
		{
			DgiSubmissionClient client = submissionClient ?? new DgiSubmissionClient(logger);
			string result = client.BuildEnvelopeXml(logger, document, fecha);
			if (submissionClient == null)
			{
				submissionClient = client;
			}
			return result;
		}

		/// <summary>
		/// Calls the RUT query service for the given rut and returns its Data when that is not
		/// empty. On failure it returns null, unless forceConsultDgiWs is set. In that case the
		/// caller gets an error text, prefixed with DGI-ERROR: when isDgiExcepcionReturnCode is
		/// set.
		/// </summary>
		public string ValidarReceptor(ILogger logger, ICfeDocument document, string rut, bool forceConsultDgiWs = false, bool isDgiExcepcionReturnCode = false)
		{
			try
			{
				CertificateInfo certificateInfo = document as CertificateInfo;
				if (certificateInfo == null)
				{
					throw new BugException();
				}
				// This service uses its own RUT query binding and address, but the credential
				// setup is the same as the other calls.
				ChannelFactory<WS_PersonaGetActEmpresarialSoapPortChannel> channelFactory = new ChannelFactory<WS_PersonaGetActEmpresarialSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaRutBinding, dgiWsSendingParams.DgiWsConsultaRutAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = certificateInfo.Certificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					// Declared outside the try so that the finally can close the channel on every
					// path, including the early return, once it exists.
					WS_PersonaGetActEmpresarialSoapPortChannel wS_PersonaGetActEmpresarialSoapPortChannel = null;
					try
					{
						wS_PersonaGetActEmpresarialSoapPortChannel = channelFactory.CreateChannel();
						ExecuteResponse executeResponse;
						try
						{
							executeResponse = wS_PersonaGetActEmpresarialSoapPortChannel.Execute(new ExecuteRequest(rut));
						}
						catch (FaultException faultException)
						{
							DetectFault(faultException, logger);
							throw;
						}
						if (logger.IsDebugEnabled())
						{
							if (executeResponse == null)
							{
								logger.Debug("La respuesta al consultar el rut y nombre de la empresa logueada no trajo informacion");
							}
							else
							{
								logger.Debug($"La respuesta al buscar el rut y nombre por el token logueado es null: {!string.IsNullOrEmpty(executeResponse.Data)}");
							}
						}
						// An empty Data counts as no result, so the method goes on to return null.
						if (executeResponse != null && (!string.IsNullOrEmpty(executeResponse.Data)))
						{
							return executeResponse.Data;
						}
					}
					finally
					{
						if (wS_PersonaGetActEmpresarialSoapPortChannel != null)
						{
							((ICommunicationObject)wS_PersonaGetActEmpresarialSoapPortChannel).Close();
						}
					}
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException ex)
			{
				string text = AcknowledgementProcessor.BuildErrorMessage(ex, null);
				logger.Error(text);
				// With forceConsultDgiWs, the text built from the DGI's codes is returned to the
				// caller in place of null.
				if (forceConsultDgiWs)
				{
					return (isDgiExcepcionReturnCode ? "DGI-ERROR:" : "") + text;
				}
			}
			catch (Exception ex2)
			{
				logger.Error(ex2);
				// Any other failure returns a fixed message instead, including a document that is
				// not a CertificateInfo, because that cast sits inside this try.
				if (forceConsultDgiWs)
				{
					return (isDgiExcepcionReturnCode ? "DGI-ERROR:"
						: "") + "No se pudieron obtener datos de la DGI";
				}
			}
			return null;
		}

		/// <summary>
		/// Queries the CFEs received from an issuer, filtered by type, serie, number and date
		/// range, and maps them to the shared DatosCfe type. Unlike the other lookups, its errors
		/// reach the caller. It returns null only when the DGI returns no items.
		/// </summary>
		public BelreVex.Cfe.Common.Dgi.DatosCfe[] QueryCfes(ILogger logger, ICfeDocument document, string rutCfe, short tipoCfe, string serie, int numero, DateTime fechaDesde, DateTime fechaHasta)
		{
			try
			{
				CertificateInfo certificateInfo = document as CertificateInfo;
				if (certificateInfo == null)
				{
					throw new BugException();
				}
				ChannelFactory<WS_eFactura_ConsultasSoapPortChannel> channelFactory = new ChannelFactory<WS_eFactura_ConsultasSoapPortChannel>(dgiWsSendingParams.DgiWsConsultaBinding, dgiWsSendingParams.DgiWsConsultaAddress);
				try
				{
					channelFactory.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));
					if (channelFactory.Credentials == null)
					{
						throw new BugException();
					}
					channelFactory.Credentials.ClientCertificate.Certificate = certificateInfo.Certificate;
					channelFactory.Credentials.ServiceCertificate.DefaultCertificate = channelFactory.Credentials.ClientCertificate.Certificate;
					channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.ChainTrust;
					WS_eFactura_ConsultasSoapPortChannel wS_eFactura_ConsultasSoapPortChannel = channelFactory.CreateChannel();
					EFACCONSULTARCFERECIBIDOSResponse eFACCONSULTARCFERECIBIDOSResponse;
					try
					{
						eFACCONSULTARCFERECIBIDOSResponse = wS_eFactura_ConsultasSoapPortChannel.EFACCONSULTARCFERECIBIDOS(new EFACCONSULTARCFERECIBIDOSRequest(new ConsultaCFERecibidos
						{
							RUCEmisor = rutCfe,
							Nro = numero,
							Serie = serie,
							TipoCFE = tipoCfe,
							FechaDesde = fechaDesde,
							FechaHasta = fechaHasta
						}));
					}
					catch (FaultException faultException)
					{
						DetectFault(faultException, logger);
						throw;
					}
					if (logger.IsDebugEnabled())
					{
						if (eFACCONSULTARCFERECIBIDOSResponse == null)
						{
							logger.Debug("La respuesta al buscar la o las relaciones ");
						}
						else
						{
							logger.Debug($"La respuesta al al buscar la o las relaciones es null: {eFACCONSULTARCFERECIBIDOSResponse.Ackconsultacferecibidos != null}");
						}
					}
					// Every link is checked, so a missing acknowledgement and an empty collection
					// both count as no result.
					if (eFACCONSULTARCFERECIBIDOSResponse != null && eFACCONSULTARCFERECIBIDOSResponse.Ackconsultacferecibidos != null && eFACCONSULTARCFERECIBIDOSResponse.Ackconsultacferecibidos.ColeccionDatosCFE != null && eFACCONSULTARCFERECIBIDOSResponse.Ackconsultacferecibidos.ColeccionDatosCFE.Length != 0)
					{
						List<BelreVex.Cfe.Common.Dgi.DatosCfe> list = (from cs in eFACCONSULTARCFERECIBIDOSResponse.Ackconsultacferecibidos.ColeccionDatosCFE
							select new BelreVex.Cfe.Common.Dgi.DatosCfe
							{
								TipoCfe = cs.TipoCFE,
								Serie = cs.Serie,
								Numero = cs.Nro,
								Estado = cs.Estado,
								FechaHora = cs.FechaHora,
								Moneda = cs.Moneda,
								MontoTotal = cs.MontoTotal,
								RucEmisor = cs.RucEmisor,
								TotalIva = cs.TotalIVA,
								TotalNeto = cs.TotalNeto,
								TotalRetenido = cs.TotalRetenido
							}).ToList();
						return list.ToArray();
					}
					((ICommunicationObject)wS_eFactura_ConsultasSoapPortChannel).Close();
				}
				finally
				{
					((IDisposable)channelFactory)?.Dispose();
				}
			}
			catch (DgiRespuestasException ex)
			{
				// A DGI-coded fault comes back as a plain ApplicationException holding the built
				// message. The structured respuestas are not passed on.
				string text = AcknowledgementProcessor.BuildErrorMessage(ex, null);
				logger.Error(text);
				throw new ApplicationException(text);
			}
			catch (Exception exception)
			{
				logger.Error(exception);
				// Other errors are logged and rethrown unchanged, with the original stack trace
				// kept.
				throw;
			}
			return null;
		}

		/// <summary>
		/// Same lazy client pattern as GetIssuersXml, passing the rut, url and email through
		/// unchanged.
		/// </summary>
		public string ActualizarContactoEnDgi(ILogger logger, ICfeDocument document, string rut, string url, string email)
		{
			DgiSubmissionClient client = submissionClient ?? new DgiSubmissionClient(logger);
			string result = client.ActualizarContactoEnDgi(logger, document, rut, url, email);
			if (submissionClient == null)
			{
				submissionClient = client;
			}
			return result;
		}
	}
}
