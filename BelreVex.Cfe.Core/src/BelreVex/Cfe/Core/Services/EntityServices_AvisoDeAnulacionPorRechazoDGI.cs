/*
 * Takes a cancellation notice XML, validates it against the schemas on a pooled worker thread,
 * deserializes it and checks its signature and header identifiers. Then, inside one database
 * transaction, it stores a cancellation report and marks each listed received CFE as cancelled.
 * CFEs not yet received get their own cancellation rows. For each matched CFE it recounts that
 * CFE's envelope to decide the envelope's new state. The two public entry points feed the internal
 * method: one takes the sender and communication id parsed from the file name, the other takes
 * them from the notice header and afterwards writes a reception log entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Reports;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices
	{
		/// <summary>
		/// Returns a failure result at the first check that fails. rd feeds schema validation,
		/// while xml, when given, is the text that gets deserialized and stored.
		/// </summary>
		internal ResultadoProcesamientoAvisoAnul ProcessCancellationNotice(TextReader rd, string xml, string ip, string nombreArchivo, string firmanteRut, long firmanteComId, string modo, ILogger logger, Empresa empresa)
		{
			logger.Info(string.Format(StringTable.Get(254602), modo, nombreArchivo));

			var xmlDocument = new XmlDocument() { PreserveWhitespace = true };
			var parameters = new XmlSchemaSetThreadPool.XmlSchemaSetParameters();
			parameters.XmlDocument = xmlDocument;
			parameters.XmlTextReader = rd;
			parameters.Logger = logger;
			// The worker loads rd into xmlDocument and leaves its outcome in parameters. WaitOne
			// only blocks up to the default timeout, so the checks below read whatever the worker
			// has recorded by then.
			SchemaSetPools.ThreadPool.QueueWork(parameters, ValidateXmlDocumentWithEnumerator);
			parameters.ManualResetEvent.WaitOne(SchemaSetPools.defaultTimeoutMs);
			if (!parameters.ejecutoTodo)
			{
				string msg = string.Format(StringTable.Get(254772), modo, nombreArchivo);
				logger.Error(msg + StringTable.Get(254956));
				return new ResultadoProcesamientoAvisoAnul(false, msg, true);
			}
			else if (parameters.XmlException != null)
			{
				string msg = string.Format(StringTable.Get(254772), modo, nombreArchivo);
				logger.Error(msg, parameters.XmlException);
				return new ResultadoProcesamientoAvisoAnul(false, msg, true);
			}
			else if (parameters.XsdValidationResults.Messages != null)
			{
				var msg = string.Format(StringTable.Get(255035), modo, nombreArchivo, Environment.NewLine, parameters.XsdValidationResults.Messages);
				logger.Warn(msg);
				return new ResultadoProcesamientoAvisoAnul(false, msg);
			}

			// When no text is supplied, the validated document is serialized back; it was loaded
			// with whitespace preserved.
			if (xml == null)
				xml = xmlDocument.OuterXml;

			var sr = new StringReader(xml);
			var xmlSerializer = new XmlSerializer(typeof(CFEsAnuladosdefType));
			var aviso = (CFEsAnuladosdefType)xmlSerializer.Deserialize(sr);

			string emisorRut = firmanteRut;
			long comId = firmanteComId;
			// With no file name, the sender RUT and communication id come from the header itself.
			// A header id such as "0042" parses to 42, and the string comparison below then sees
			// "42" against "0042".
			if (string.IsNullOrEmpty(nombreArchivo))
			{
				emisorRut = aviso.Caratula.RUCEmisor;
				// long.Parse throws if IDComunicacion is not a plain integer.
				comId = long.Parse(aviso.Caratula.IDComunicacion);
			}

			// A null result means the signature check passed; any other result is returned
			// unchanged.
			var rp = VerifyAvisoAnulacionSignature(xmlDocument, emisorRut, nombreArchivo, aviso.Caratula.Tmst, logger);
			if (rp != null)
			{
				logger.Warn(rp.Mensaje);
				return rp;
			}

			if (emisorRut != aviso.Caratula.RUCEmisor)
			{
				var respuesta = string.Format(StringTable.Get(255303), emisorRut, aviso.Caratula.RUCEmisor);
				logger.Warn(respuesta);
				return new ResultadoProcesamientoAvisoAnul(false, respuesta);
			}

			// When a company is given, the notice must be addressed to it. Both RUTs are trimmed
			// before comparing.
			if (empresa != null && empresa.Rut.Trim() != aviso.Caratula.RUCReceptor.Trim())
			{
				string respuesta = string.Format(StringTable.Get(255547), modo, nombreArchivo, aviso.Caratula.RUCReceptor ?? StringTable.Get(240226));
				logger.Warn(respuesta);
				return new ResultadoProcesamientoAvisoAnul(false, respuesta);
			}

			// The receiver is looked up even when no company was passed, so every notice needs a
			// registered receiving company.
			var empresaCarat = Empresa.Get(aviso.Caratula.RUCReceptor);
			if (empresaCarat == null)
			{
				string respuesta = string.Format(StringTable.Get(255759), modo, nombreArchivo, aviso.Caratula.RUCReceptor ?? StringTable.Get(240226));
				logger.Warn(respuesta);
				return new ResultadoProcesamientoAvisoAnul(false, respuesta);
			}

			if (emisorRut.ToString(CultureInfo.InvariantCulture) != aviso.Caratula.RUCEmisor || (comId.ToString(CultureInfo.InvariantCulture) != aviso.Caratula.IDComunicacion))
			{
				string respuesta = string.Format(StringTable.Get(255931), modo, nombreArchivo);
				logger.Warn($"{respuesta}");
				return new ResultadoProcesamientoAvisoAnul(false, respuesta);
			}

			// An unknown sender is created on the fly with placeholder name and address, the ip in
			// Email and the current time as its start date.
			var emisorReceptor = EmisorReceptor.Get(aviso.Caratula.RUCEmisor);
			if (emisorReceptor == null)
			{
				emisorReceptor = new EmisorReceptor() { Rut = aviso.Caratula.RUCEmisor, RazonSocial = StringTable.Get(247952), DomicilioFiscal = StringTable.Get(247952), Email = ip, FechaInicioEmisor = DateTime.Now };
				emisorReceptor.Insert();
			}

			var reporteCfeAnulado = new ReporteCfeAnulado()
			{
				ModoDeRecepcion = string.IsNullOrEmpty(ip) ? StringTable.Get(91137) : StringTable.Get(28949),
				IdEmpresa = empresaCarat.Id,
				RutReceptor = empresaCarat.Rut,
				RucEmisor = emisorRut,
				IdComunicacion = comId,
				CantidadComprobantes = Convert.ToInt32(aviso.Caratula.CantCFEAnulados),
				FechaHoraAlta = DateTime.Now,
				Xml = xml,
				Tmst = aviso.Caratula.Tmst
			};

			var ya_existia = false;
			// Every write below shares this transaction. An exception before Commit leaves the
			// work uncommitted.
			using (var td = dalServices.GetTransactionDescriptor(true))
			{
				// A return of -1 means this report already exists. No CFE is touched, but the
				// method still commits and reports success with AvisoYaExistia set.
				var reporteCfeAnuladoId = dalServices.InsertReporteCfeAnuladoIfNotExists(td, reporteCfeAnulado);
				if (reporteCfeAnuladoId == -1)
				{
					logger.Warn(string.Format(StringTable.Get(256145), modo, nombreArchivo));
					ya_existia = true;
				}
				else
				{
					foreach (var cfeAnulado in aviso.CFEAnulado)
					{
						var cfe_type = XmlUtils.ConvertXmlCfeTypes(cfeAnulado.TipoCFE);
						var nro = Convert.ToInt32(cfeAnulado.NroCFE);

						var cfeRecibido = dalServices.GetCfeRecibidoByTipoSerieNumero(td, empresaCarat.Id, emisorRut, cfe_type, cfeAnulado.Serie, nro, false, true, false);
						if (cfeRecibido == null)
						{
							// The cancelled CFE has not been received yet, so the cancellation is
							// stored on its own under this report.
							dalServices.InsertCfeRecibidoAnulado(td, new CfeRecibidoAnulado()
							{
								FechaComprobante = cfeAnulado.FechaCFE,
								RucEmisor = emisorRut,
								IdReporteCfeAnulado = reporteCfeAnulado.Id,
								Numero = nro,
								Serie = cfeAnulado.Serie,
								TipoCfe = cfe_type
							});
						}
						else
						{
							// A CFE already tied to a cancellation report is left alone, so
							// repeated entries or earlier notices are not applied twice.
							if (!cfeRecibido.IdReporteCfeAnulado.HasValue)
							{
								// The state before the change is captured so the supplier account
								// update can be told what it was.
								var estadoCfeRecibidoAnterior = cfeRecibido.Estado;
								cfeRecibido.IdReporteCfeAnulado = reporteCfeAnulado.Id;
								cfeRecibido.Estado = EstadoCfeRecibido.ANUNCIADO_ANULACION_RECIBIDA;
								dalServices.UpdateCfeRecibidoAnulado(td, cfeRecibido);
								dalServices.AnularCfeIndicador(td, cfeRecibido.IdEmpresa, EntidadIndicador.CfeRecibido, cfeRecibido.Id, cfeRecibido.TipoCfe, false);
								AnularCfeEstadoCuentaProveedor(td, cfeRecibido, TipoReferencia.AVISO_DE_ANULACION_DE_RECHAZO, false, false, null, false, estadoCfeRecibidoAnterior);

								dalServices.InsertBitacoraCfeRecibido(td, new BitacoraCfeRecibido
								{
									IdCfeRecibido = cfeRecibido.Id,
									FechaEntrada = DateTime.Now,
									Usuario = StringTable.Get(9734),
									Comentario = string.Format(StringTable.Get(238669), cfeRecibido.IdReporteCfeAnulado)
								});


								// Si no lo trae el aviso, lo insertamos
								if (cfeRecibido.MotivosAnulacion == null)
								{
									// Builds a single motive with sequence 1 from the notice's
									// code and text.
									cfeRecibido.MotivosAnulacion = new List<MotivoAnulacionCfeRecibido> { new MotivoAnulacionCfeRecibido(cfeRecibido.Id, 1) { Motivo = XmlUtils.GetCFEsAnuladosdefTypeCFEAnuladoMotivoCod(cfeAnulado.Motivo_Cod), Glosa = XmlUtils.GetMotAulacionEmisorGlosaDescription(cfeAnulado.Motivo_Glosa) } };
									dalServices.InsertMotAnulacionCfeRecibido(td, cfeRecibido);
								}


								// Registered actions run inside the same transaction, so their
								// writes commit or fail together with this notice.
								ActionRegistry.GetInstance().RunForReceivedCfe(TipoDesencadenadorAccion.RECIBIR_AVISO_ANULACION_RECHAZO_COMPROBANTE, td, cfeRecibido);

								// El comprobante a anular ya llegó, entonces notificar
								var sobreRecibido = dalServices.GetSobreRecibido(td, cfeRecibido.IdSobreRecibido, false, false);
								// A received CFE without its envelope throws, which aborts the
								// whole notice.
								if (sobreRecibido == null)
									throw new BugException();

								// Envelopes in any other state keep their state and counters.
								if (sobreRecibido.Estado == EstadoSobreRecibido.DGI_EN_ESPERA ||
										sobreRecibido.Estado == EstadoSobreRecibido.NO_NOTIFICADO ||
										sobreRecibido.Estado == EstadoSobreRecibido.NOTIFICADO_ENVIADO ||
										sobreRecibido.Estado == EstadoSobreRecibido.NOTIFICADO_NO_ENVIADO ||
										sobreRecibido.Estado == EstadoSobreRecibido.PROCESADO)
								{
									var cfes = dalServices.GetCfeRecibidoBySobreRecibido(td, sobreRecibido.Id, false, false);
									var cantidadProcesada = cfes.Count(c => c.Estado == EstadoCfeRecibido.ANUNCIADO_ANULACION_RECIBIDA);
									// For example, an envelope of 3 CFEs whose 3 are now all
									// cancelled becomes ANULADO.
									if (sobreRecibido.CantidadComprobantes == cantidadProcesada)
									{
										sobreRecibido.Estado = EstadoSobreRecibido.ANULADO;
										dalServices.UpdateSobreRecibidoEstado(td, sobreRecibido);
									}
									else
									{
										var cantidadRechazada = cfes.Count(c => c.Estado == EstadoCfeRecibido.Rechazado);
										var cantidadAprobada = cfes.Count(c => c.Estado == EstadoCfeRecibido.Aceptado);
										// For example, with 3 CFEs split as 1 cancelled, 1
										// rejected and 1 accepted, all are settled. The second
										// response is built and the envelope is marked sent. If
										// one were still pending, only the processed count of 2
										// would be saved.
										if (cantidadRechazada + cantidadAprobada + cantidadProcesada == sobreRecibido.CantidadComprobantes)
										{
											XmlServices.BuildSobreRecibidoSegundaRespuestaPartes(sobreRecibido, cfes.ToArray(), empresaCarat);
											sobreRecibido.Estado = EstadoSobreRecibido.NOTIFICADO_ENVIADO;
											dalServices.UpdateSobreRecibidoSegundaRespuesta(td, sobreRecibido);
										}
										else
										{
											sobreRecibido.CantidadCfeProcesados = cantidadRechazada + cantidadAprobada + cantidadProcesada;
											dalServices.UpdateSobreRecibidoCantidadCfeProcesados(td, sobreRecibido);
										}
									}
								}
							}
						}
					}
				}

				td.Transaction.Commit();
			}

			// Logged as processed also when the report already existed.
			logger.Info(string.Format(StringTable.Get(256260), modo, nombreArchivo));
			return new ResultadoProcesamientoAvisoAnul(true)
			{
				ReporteCfeAnulado = reporteCfeAnulado,
				Empresa = empresaCarat,
				EmisorReceptor = emisorReceptor,
				AvisoYaExistia = ya_existia
			};
		}

		/// <summary>
		/// The file name must encode the sender RUT and communication id. These parsed values must
		/// then match the notice header.
		/// </summary>
		public ResultadoProcesamientoAvisoAnul ProcesarAvisoAnulacionPorRechazoDgi(Empresa empresa, string nombreArchivo, string archivo)
		{
			long rucEmisor = 0;
			long idComunicacion = 0;
			if (!ReporteCfeAnulado.EsUnNombreDeArchivoValido(nombreArchivo, ref rucEmisor, ref idComunicacion))
				return new ResultadoProcesamientoAvisoAnul(false, StringTable.Get(256464));

			// No ip is passed, so the report's reception mode takes the empty-ip branch.
			return ProcessCancellationNotice(new StringReader(archivo), archivo, null, nombreArchivo, rucEmisor.ToString(CultureInfo.InvariantCulture), idComunicacion, StringTable.Get(98868), Logger, empresa);
		}

		/// <summary>
		/// Passes no file name, so identifiers come from the notice header, and then records the
		/// reception in the log table.
		/// </summary>
		public ResultadoProcesamientoAvisoAnul ProcesarAvisoAnulacionPorRechazoDgiWs(Empresa empresa, string archivo)
		{
			var rap = ProcessCancellationNotice(new StringReader(archivo), archivo, null, null, null, 0, StringTable.Get(98868), Logger, empresa);
			try
			{
				var bitacoraRecepcion = new BitacoraDeRecepcion()
				{
					FechaEntrada = DateTime.Now,
					ArchivoRecibido = archivo,
					ModoDeRecepcion = ModoDeRecepcionBitacoraRecepcion.WebService,
					NombreArchivoRecibido = StringTable.Get(256535)
				};
				if (empresa != null)
					bitacoraRecepcion.IdEmpresa = empresa.Id;
				if (rap.ProcesamientoExitoso)
					bitacoraRecepcion.Comentario = StringTable.Get(256586);
				else
				{
					// The failure message from processing is stored alongside the received text.
					bitacoraRecepcion.Error = rap.Mensaje;
					bitacoraRecepcion.ProcesadoConError = true;
					bitacoraRecepcion.Comentario = StringTable.Get(256716);
				}
				bitacoraRecepcion.Insert();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}

			return rap;
		}
	}
}
