/*
 * Runs a TCP server that exchanges ISO 8583 messages with payment terminals and lets other threads
 * wait for what those terminals send. A background loop started by Start2 takes each received
 * message, finds the per-terminal session keyed by field 41 and splits the '|'-separated field 63.
 * It then updates stored card transactions, fills session slots and replies on the same
 * connection. The public wait and register methods lock that same session object and block on
 * Monitor.Wait until the loop's PulseAll. The expected order is WaitForInitialData, then
 * TryRegisterTransaction, which answers the stored request and records the requirement, then
 * WaitForResponse.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Net.Sockets;
using Trx.Utilities.Dom2Obj;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Tcp;
using Trx.Communication.Channels.Sinks.Framing;
using Trx.Communication.Channels.Sinks;
using Trx.Messaging.Iso8583;
using Trx.Exceptions;
using Trx.Coordination.TupleSpace;
using Trx.Messaging;
using Trx.Logging;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Dal;
using Cylarix.LibUcfe.Pos2000;


namespace CaeRanges
{
	/// <summary>
	/// Owns the listener thread and the session table. Each session object is also the monitor that
	/// the listener pulses and the waiting methods block on.
	/// </summary>
	internal class Pos2000Gateway
	{
		#region Private Members

		/// <summary>
		/// Set under m_syncRoot by Start2 and Stop. The worker polls it before each 100 ms take, so
		/// the loop ends after the message in hand is handled.
		/// </summary>
		private bool m_isThreadRunning = false;

		/// <summary>
		/// May be null after construction; the Logger getter fills it with a default on first read.
		/// </summary>
		private ILogger m_logger;
        
		private readonly int m_listenerPort;
		
		private readonly string m_localInterface;

		private readonly INotificadorUsuario m_notificador;

		private readonly object m_syncRoot = new object();

		/// <summary>
		/// Sessions keyed by the terminal code from field 41 (or the configured code). Entries are
		/// created on demand and never removed here. The dictionary itself is the lock used for
		/// lookups.
		/// </summary>
		private readonly Dictionary<string, Pos2000Session> m_posSessions = new Dictionary<string, Pos2000Session>();

		/// <summary>
		/// A message lacking either field is skipped without a reply.
		/// </summary>
		private readonly int[] m_requiredFields = new int[] { 41, 63 };

		private readonly char[] m_SepIso = new char[] { '|' };

		#endregion // Private Members

		#region Construction

		/// <summary>
		/// Pre-creates sessions only for configurations with a non-empty terminal code, so their
		/// PosInstance is known before any traffic arrives. If two configurations share a code, the
		/// first one enumerated keeps the session.
		/// </summary>
		public Pos2000Gateway(ILogger logger, int port, string localInterface, Dictionary<string, PosCfe> posCfes, INotificadorUsuario notificador)
		{
			m_listenerPort = port;
			m_localInterface = localInterface;
			m_notificador = notificador;
			m_logger = logger;

			foreach (PosCfe pos in posCfes.Values)
			{
				if (!String.IsNullOrEmpty(pos.Configuracion.CodigoTerminalPos2000))
					PosInfoByPosCfe(pos);
			}
		}
		#endregion //Construction
		#region Public Properties
		
		public ILogger Logger
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get
			{
				// Logger por defecto cuando no se recibió uno en la construcción
				ILogger loggerLocal = m_logger;
				// Lazily creates and caches a default logger so callers of Logger never see null.
				if (loggerLocal == null)
				{
					loggerLocal = m_logger = CreateDefaultLogger();
				}
				
				return loggerLocal; 
			}
			[System.Diagnostics.DebuggerStepThrough()]
			set
			{ 
				// Assigning null installs a default instead, so the getter's fallback only matters
				// when the constructor received null.
				m_logger = value != null ? 
					value : CreateDefaultLogger();
			}
		}
		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// Names the logger after the declaring type; the table string is used only when
		/// DeclaringType is null.
		/// </summary>
		private ILogger CreateDefaultLogger()
		{
			System.Type type = MethodInfo.GetCurrentMethod().DeclaringType;
			if (type != null)
				return LogManager.GetLogger(type.ToString());
			else
				return LogManager.GetLogger(StringTable.GetString(132514));
		}

		/// <summary>
		/// The first check skips locking when already started, and the second, inside the lock,
		/// keeps two callers from starting two threads. The thread uses default settings, so it is
		/// a foreground thread that keeps the process alive until Stop lets its loop end.
		/// </summary>
		public void Start2()
		{ 
			if (m_isThreadRunning) return;
			lock (m_syncRoot)
			{
				if (m_isThreadRunning) return;
				m_isThreadRunning = true;
				new Thread(new ParameterizedThreadStart(DoWork)).Start();
			}
		}

		public void Stop()
		{
			// Only clears the flag; it does not wait for the thread. The worker itself stops the
			// channel after its loop exits.
			lock (m_syncRoot)
			{
				m_isThreadRunning = false;
			}
		}

		private static void ConfigureFieldsSizes(Iso8583FormatterDefinition formatter)
		{
			// Raises the length limit of field 63 to 9999 so large '|'-separated payloads fit. It
			// throws BugException if the schema does not define field 63 as a variable-length
			// string.
			StringFieldFormatterFactory strFmtFact = formatter.FieldsFormattersFactories[63] as StringFieldFormatterFactory;
			if (strFmtFact == null)
				throw new BugException();
			VariableLengthManagerFactory lengthFmtFact = strFmtFact.LengthManager as VariableLengthManagerFactory;
			if (lengthFmtFact == null)
				throw new BugException();
			lengthFmtFact.MaximumLength = 9999;
		}

		private TcpServerChannel CreateChannel()
		{
			// Each message is framed by a 2-byte length prefix that excludes itself, with frames
			// capped at 102400 bytes. It is then parsed by the ISO 8583 formatter built from the
			// embedded schema.
			Pipeline pipeline = new Pipeline();
			pipeline.Push(new NboFrameLengthSink(2)
			{
				IncludeHeaderLength = false,
				MaxFrameLength = 1024 * 100
			});
			Iso8583FormatterDefinition formatter = Digester.DigestString(SchemaResources.Iso8583Bin1987) as Iso8583FormatterDefinition;
			if (formatter == null)
				throw new BugException();
			ConfigureFieldsSizes(formatter);
			formatter.HexadecimalPacketHeader = "313130";	// "110"
			pipeline.Push(new MessageFormatterSink(new Iso8583MessageFormatter(formatter)));

			// The channel puts received messages here as ReceiveDescriptors, and DoWork takes them
			// out. Every accepted connection gets its own clone of the pipeline through
			// ClonePipelineFactory.
			TupleSpace<ReceiveDescriptor> recdsc = new TupleSpace<ReceiveDescriptor>();
			TcpServerChannel channel = new TcpServerChannel(new Pipeline(), 
				new ClonePipelineFactory(pipeline), recdsc)
				{
					Port = m_listenerPort,
					LocalInterface = m_localInterface,
					AddressFamily = AddressFamily.InterNetwork
				};
			channel.Name = "MAIN";
			return channel;
		}

		/// <summary>
		/// Obtiene la info de POS asociada con el posId. Si no existia se
		/// agrega a la tabla, con posInstance en nulo.
		/// </summary>
		private Pos2000Session PosInfoByStringPosId(string posId)
		{
			Pos2000Session posInfo;
			// The dictionary is locked only for the lookup. Callers that change a returned session
			// lock the session itself.
			lock (m_posSessions)
			{
				if (!m_posSessions.ContainsKey(posId))
				{
					posInfo = new Pos2000Session(posId);
					m_posSessions.Add(posId, posInfo);
				}
				else
					posInfo = m_posSessions[posId];
			}
			return posInfo;
		}

		/// <summary>
		/// Obtiene la info de POS asociada con el pos. Si no existia se crea
		/// y agrega. Además le asigna la instancia del POS si no la tenía.
		/// </summary>
		/// <param name="posCfe"></param>
		private Pos2000Session PosInfoByPosCfe(PosCfe posCfe)
		{
			// Creates or fetches the session for the configured terminal code and attaches this
			// configuration if none is attached yet.
			Pos2000Session posInfo = PosInfoByStringPosId(posCfe.Configuracion.CodigoTerminalPos2000);
			if (posInfo.PosInstance == null)
				posInfo.PosInstance = posCfe;
			return posInfo;
		}

		private void EnrutarIso8583PaqueteResponse(Iso8583Message incomingMessage)
		{
			// Every "route" reply uses the same fixed status code in field 63.
			SetIso8583Response(incomingMessage, "EAILIDHTTXA");
		}

		private void DoWork(object state)
		{
			TcpServerChannel mainChannel = CreateChannel();
			ChannelRequestCtrl reqCtrl = mainChannel.StartListening();
			Logger.Info("POS TCP Server is running...");

			while (m_isThreadRunning)
			{
				try
				{
					ReceiveDescriptor rcvDescriptor;
					// Waits up to 100 ms. A null result just loops back so the running flag is
					// rechecked.
					rcvDescriptor = mainChannel.TupleSpace.Take(null, 100);
					if (rcvDescriptor == null) continue;

					Iso8583Message inputMessage = rcvDescriptor.ReceivedMessage as Iso8583Message;
					if (inputMessage == null)
						continue;

					// Replies go back through the connection the message came from; messages
					// without a sending channel are ignored.
					ReferenceChannelAddress rca = rcvDescriptor.ChannelAddress as ReferenceChannelAddress;
					if (rca == null)
						continue;
					
					ISenderChannel senderChannel = rca.Channel as ISenderChannel;
					if (senderChannel != null)
					{
						if (!inputMessage.Fields.Contains(m_requiredFields))
							continue;
						Pos2000Session posInfo = PosInfoByStringPosId(inputMessage.Fields[41].ToString());
						// All handling runs under the session monitor, so waiters see a consistent
						// state. A branch that leaves with continue releases the lock without
						// PulseAll.
						lock (posInfo)
						{
							String[] fields = inputMessage.Fields[63].ToString().Split(m_SepIso);
							// Index 22 is read next, so at least 23 fields are needed.
							if (fields.Length < 23)  // una respuesta incorrecta desde el POS2000
								continue;
							string numAccion = fields[22];
							// Keeps only the last two characters, e.g. "00123" becomes "23".
							// Values of one or two characters are kept whole.
							if (!string.IsNullOrEmpty(numAccion) && numAccion.Length > 2)
								numAccion = numAccion.Substring(numAccion.Length - 2);
							string tipoMensaje = fields[2];
							// Card-response messages, matched against two table codes.
							if (tipoMensaje == StringTable.GetString(4077)
								|| tipoMensaje == StringTable.GetString(132753))
							{
								CardResponse dit = CardResponse.FromFieldArray(fields);
								if (posInfo.PosInstance != null)
								{
									bool responderPorTipo = true;
									string nombreAdquirente;
									// This value of fields[4] marks an echo test. It notifies the
									// user and stores UltimoEchoTest, which WaitForEchoTest is
									// polling for.
									if (fields[4] == StringTable.GetString(132765))
									{
										nombreAdquirente = CardResponse.MapCardTypeCode(dit.IdAdquirente);
										m_notificador.Notificar("Sistema " + nombreAdquirente + " en funcionamiento");
										posInfo.UltimoEchoTest = new EchoTest() { Fecha = DateTime.Now, IdAdquirente = dit.IdAdquirente, NombreAdquirente = nombreAdquirente }; 
									}
									else
									{
										int idMensaje;
										// The message id must parse as an int to match a stored
										// transaction. Otherwise no state changes and the reply is
										// chosen by type below.
										if (!string.IsNullOrEmpty(dit.IdentificacionMensaje)
											&& int.TryParse(dit.IdentificacionMensaje, out idMensaje))
										{
											TransaccionTarjeta trt = posInfo.PosInstance.RecuperarTransaccionTarjeta(idMensaje);
											// The transaction is unknown. For the first card type,
											// an approved reply is logged and answered with the
											// fixed route status, and any other is acknowledged.
											// Replying by type is then suppressed.
											if (trt == null)
											{
												if (fields[2] == StringTable.GetString(4077))
												{
													if (dit.IsApproved())
													{
														Logger.Warn(String.Format(StringTable.GetString(132881), posInfo.SessionId, inputMessage));
														EnrutarIso8583PaqueteResponse(inputMessage);
													}
													else
														SetIso8583PaqueteRecibido(inputMessage);
												}
												responderPorTipo = false;
											}
											else if (fields[2] == StringTable.GetString(4077))
											{
												// A transaction no longer in state 0 was already
												// handled: states 1 and 2 get the route reply,
												// others are acknowledged, and the state is left
												// alone.
												if (trt.Estado != 0)
												{
													if (trt.Estado == 1 || trt.Estado == 2)
														EnrutarIso8583PaqueteResponse(inputMessage);
													else
														SetIso8583PaqueteRecibido(inputMessage);
													responderPorTipo = false;
												}
												else
												{
													// From state 0 it moves to 4 if approved or 3
													// otherwise, is persisted, and is published as
													// UltimaRespuesta for WaitForResponse.
													trt.Estado = dit.IsApproved() ? 4 : 3;
													dit.FillTransaction(trt);
													posInfo.PosInstance.ActualizarTransaccionTarjeta(trt, true);
													posInfo.UltimaRespuesta = dit;
												}
											}
											else if (trt.Estado != 1)
											{
												SetIso8583PaqueteRecibido(inputMessage);
												responderPorTipo = false;
											}
											else
											{
												trt.Estado = dit.IsApproved() ? 2 : 7;
												posInfo.PosInstance.ActualizarEstadoTransaccionTarjeta(trt, false);
											}
										}
									}
									if (responderPorTipo)
									{
										if (fields[2] == StringTable.GetString(4077))
											SetIso8583PaqueteRecibido(inputMessage);
										else
											EnrutarIso8583PaqueteResponse(inputMessage);
									}
									// Card messages are only answered when the session has a
									// PosInstance.
									senderChannel.Send(inputMessage);
								}
							}
							else if (tipoMensaje == StringTable.GetString(132756)
								|| tipoMensaje == StringTable.GetString(132759))
							{
								// Action messages need a registered terminal. The action number in
								// numAccion is processed only when field 21 equals one of three
								// table codes.
								if (posInfo.PosInstance == null)
								{
									Logger.Warn(String.Format(StringTable.GetString(133051), posInfo.SessionId));
									continue;
								}
								string codigoRespuesta = string.Empty;
								if (!string.IsNullOrEmpty(fields[21]))
									codigoRespuesta = fields[21];
								bool procesarAccion = !string.IsNullOrEmpty(numAccion)
									&& (codigoRespuesta == StringTable.GetString(6427)
										|| codigoRespuesta == StringTable.GetString(5746)
										|| codigoRespuesta == StringTable.GetString(129286));
								if (procesarAccion)
									posInfo.PosInstance.ProcesarNumeroAccion(numAccion);
								SetIso8583PaqueteRecibido(inputMessage);
								senderChannel.Send(inputMessage);
							}
							else if (tipoMensaje == StringTable.GetString(132762))
							{
								if (posInfo.PosInstance == null)
								{
									Logger.Warn(String.Format(StringTable.GetString(133263), posInfo.SessionId));
									continue;
								}
								// This branch handles initial-data requests. If a transaction in
								// state 1 exists, it is answered with that transaction's id and
								// terminal code instead.
								TransaccionTarjeta pendiente = posInfo.PosInstance.UltimaTransaccionTarjeta(1);
								if (pendiente != null)
								{
									SetIso8583TransaccionAlmacenada(inputMessage, pendiente, posInfo.PosInstance);
									senderChannel.Send(inputMessage);
									continue;
								}
								if (fields.Length < 24)
									continue;
								// An empty field 23 means no data is kept. The action number falls
								// back to one derived from field 24, and the reply is
								// SetIso8583SinPendientes if an action is pending, otherwise the
								// route status.
								if (string.IsNullOrEmpty(fields[23]))
								{
									if (string.IsNullOrEmpty(numAccion))
									{
										if (fields.Length < 25)
											continue;
										numAccion = CardResponse.DeriveAcquirerId(fields[24]);
									}
									if (!string.IsNullOrEmpty(numAccion) && posInfo.PosInstance.TieneAccionPendiente(numAccion))
										SetIso8583SinPendientes(inputMessage);
									else if (posInfo.PosInstance.TieneAccionPendiente())
										SetIso8583SinPendientes(inputMessage);
									else
										EnrutarIso8583PaqueteResponse(inputMessage);
									senderChannel.Send(inputMessage);
									continue;
								}
								// Field 23 is present, so the request is stored unanswered.
								// TryRegisterTransaction later replies on its connection, and
								// WaitForInitialData reads its parsed data.
								posInfo.UltimaSolicitudDatos = new Pos2000Request(inputMessage, senderChannel,
									DatosInicialesPos2000.AnalizarDesdeMensajePos(fields));
							}
							else
							{
								// Unrecognised message types are acknowledged.
								SetIso8583PaqueteRecibido(inputMessage);
								senderChannel.Send(inputMessage);
							}
							// Wakes every thread waiting on this session so it can recheck the
							// slot it is waiting for.
							Monitor.PulseAll(posInfo);
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception rebuilds the listener with a fresh channel and tuple space.
					// Sessions survive, and stored requests are reused only while their sender
					// channel reports IsConnected.
					Logger.Error("Exception launched while processing server request", ex);
					mainChannel.StopListening();
					mainChannel = CreateChannel();
					mainChannel.StartListening();
				}
			}
			mainChannel.StopListening();
			Logger.Info("POS TCP Server closed");
		}

		public DatosInicialesPos2000 WaitForInitialData(string posId, int timeoutMilliseconds)
		{
			DateTime start = DateTime.UtcNow;
			Pos2000Session posInfo = PosInfoByStringPosId(posId);
			DatosInicialesPos2000 result;
			
			// Lock acquisition is bounded by the same timeout, and on failure the method returns
			// null.
			if (!Monitor.TryEnter(posInfo, timeoutMilliseconds))
			{
				m_logger.Info(String.Format("GetDatosInicialesPos2000 waiting for response > _socketTimeOut : {0}", timeoutMilliseconds));
				return null;
			}
			try //finally
			{
				// Clears the previous requirement and response, so a WaitForResponse issued after
				// this call throws until TryRegisterTransaction runs again.
				posInfo.UltimoRequerimiento = null;
				posInfo.UltimaRespuesta = null;
				while (true)
				{
					if (posInfo.UltimaSolicitudDatos != null && posInfo.UltimaSolicitudDatos.SenderChannel.IsConnected)
					{
						// The stored request is left in place so TryRegisterTransaction can answer
						// it on the same connection.
						result = posInfo.UltimaSolicitudDatos.InitialData;
						break;
					}
					else
					{
						// The elapsed check stops new waits once the deadline has passed. For
						// example, with 5000 ms and 3000 ms elapsed it waits again, but at 5200 ms
						// it returns null.
						int msecElapsed = (int) (DateTime.UtcNow - start).TotalMilliseconds;
						if (timeoutMilliseconds - msecElapsed < 0 
							|| !Monitor.Wait(posInfo, timeoutMilliseconds))
						{
							m_logger.Info(String.Format("GetDatosInicialesPos2000 waiting for response > _socketTimeOut : {0}", timeoutMilliseconds));
							result = null;
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(posInfo);
			}
			return result;
		}

		private void SetIso8583PaqueteRecibido(Iso8583Message incomingMessage)
		{
			// Every reply builder follows the same pattern: drop field 60, set field 39 and field
			// 63, then switch the message type to its response form.
			incomingMessage.Fields.Remove(60);
			incomingMessage.Fields.Add(39, StringTable.GetString(6427));
			incomingMessage.Fields.Add(63, StringTable.GetString(134055));
			incomingMessage.SetResponseMessageTypeIdentifier();
		}

		private void SetIso8583SinPendientes(Iso8583Message incomingMessage)
		{
			incomingMessage.Fields.Remove(60);
			incomingMessage.Fields.Add(39, StringTable.GetString(6427));
			incomingMessage.Fields.Add(63, StringTable.GetString(134138));
			incomingMessage.SetResponseMessageTypeIdentifier();
		}

		private void SetIso8583Response(Iso8583Message incomingMessage, string respStatusCode)
		{
			incomingMessage.Fields.Remove(60);
			incomingMessage.Fields.Add(39, StringTable.GetString(6427));
			incomingMessage.Fields.Add(63, String.Format(StringTable.GetString(134221), respStatusCode));
			incomingMessage.SetResponseMessageTypeIdentifier();
		}

		private void SetIso8583TransaccionAlmacenada(Iso8583Message incomingMessage, TransaccionTarjeta transaccion, PosCfe posCfe)
		{
			incomingMessage.Fields.Remove(60);
			incomingMessage.Fields.Add(39, StringTable.GetString(6427));
			// Tells the terminal which stored transaction is pending and for which terminal code.
			incomingMessage.Fields.Add(63, String.Format("TransactionId:{0},DSNpos:{1}", transaccion.Id, posCfe.Configuracion.CodigoTerminalPos2000));
			incomingMessage.SetResponseMessageTypeIdentifier();
		}

        private bool AreStatesEquivalent(int ret, int estado, int? estadoAnterior)
        {
            // Matches directly, or when the state is 6 and the previous state matched. For
            // example, ret 4, estado 6 and estadoAnterior 4 gives true.
            return (ret == estado) ||
                ((estado == 6)
                    && (estadoAnterior.HasValue) && (estadoAnterior.Value == ret)); //y además en el estadoAnterior se cumpla
        }

		public bool TryRegisterTransaction(PosCfe posCfe, int timeoutMilliseconds, CardTransactionMessage transaccionInfo)
		{
			DateTime start = DateTime.UtcNow;
			Pos2000Session posInfo = PosInfoByPosCfe(posCfe);
			bool result;

			if (!Monitor.TryEnter(posInfo, timeoutMilliseconds))
			{
				m_logger.Info(String.Format("AlmacenarTransaccionEnColaPos2000('{1}') waiting for response > _socketTimeOut: {0}",
					timeoutMilliseconds, transaccionInfo));
				result = false;
			}
			else
			{
				try //finally
				{
                    TransaccionTarjeta trt = posCfe.RecuperarTransaccionTarjeta(transaccionInfo.TransactionId);
					// An existing transaction not in state 3 or 4 is refused. One in state 3 or 4
					// reports success without sending anything again.
					if (trt != null && trt.Estado != 4 && trt.Estado != 3)
					{
						m_logger.Warn(String.Format("Datos en base: TerminalId='{0}' incluidos antes con la transaccion No: {1} estado= {2}",
							posCfe.Identificacion.PosId, transaccionInfo.TransactionId, trt.Estado));
						result = false;
					}
					else if (trt != null && (trt.Estado == 4 || trt.Estado == 3))
					{
						result = true;
					}
					else
					{
						// The new transaction starts in state 0 and is inserted only when it is
						// actually sent; a timeout leaves nothing stored.
						trt = transaccionInfo.ToCardTransaction(posCfe.Identificacion.PosId);
						trt.Estado = 0;
						Iso8583Message isoMsg;
						if (transaccionInfo.Operacion == StringTable.GetString(134877)
							|| transaccionInfo.Operacion == StringTable.GetString(134880))
						{
							TransaccionTarjeta trtoriginal = posCfe.RecuperarTransaccionTarjetaOriginal(trt);

                            // For two operation codes, an original in state 4 or 5 (or 6 coming
                            // from those) rewrites the operation to another table code. The
                            // transaction keeps its first character.
                            if ((trtoriginal != null) 
                                && (AreStatesEquivalent(4, trtoriginal.Estado, trtoriginal.EstadoAnterior)
                                 || AreStatesEquivalent(5, trtoriginal.Estado, trtoriginal.EstadoAnterior)))
							{
								// estado esperado, lo proceso
								m_logger.Warn(String.Format(StringTable.GetString(134883),
									posCfe.Identificacion.PosId, trtoriginal.IdTransaccion));
								transaccionInfo.Operacion = StringTable.GetString(135181);
								trt.Operacion = transaccionInfo.Operacion[0];
							}
						}
						bool firstTime = true;
						// en este loop se ve si tiene que enviar ya un mensaje por estar libre el canal, si no tiene
						// que esperar hasta que el equipo se libere o venga una nueva solicitud de datos iniciales.
						while (true)
						{
							if (posInfo.UltimaSolicitudDatos != null 
								&& posInfo.UltimaSolicitudDatos.SenderChannel.IsConnected)
							{
								// Checked once only. If a state-1 transaction exists, the waiting
								// request is answered with it and consumed, and the loop waits for
								// a fresh request.
								if (firstTime)
								{
									firstTime = false;
									TransaccionTarjeta lastTrt = posCfe.UltimaTransaccionTarjeta(1);
								    if (lastTrt != null)
								    {
								        Iso8583Message msgAux = posInfo.UltimaSolicitudDatos.Message;
								        SetIso8583TransaccionAlmacenada(msgAux, lastTrt, posCfe);

								        ChannelRequestCtrl ctrlAux = posInfo.UltimaSolicitudDatos.SenderChannel.Send(msgAux);
								        posInfo.UltimaSolicitudDatos = null;
								        continue;
								    }
								}
								// Ver de emitir el pedido al POS 2000
								posCfe.InsertarTransaccionTarjeta(trt);
								// DoWork later parses this id with int.TryParse to match the
								// terminal's card response to this transaction.
								transaccionInfo.IdentificacionMensaje = trt.Id;

								m_logger.Debug(String.Format("posCfe.Configuracion.CodigoTerminalPos2000: {0}, *** data to trx *** :{1}",
									posCfe.Configuracion.CodigoTerminalPos2000, transaccionInfo));

								isoMsg = posInfo.UltimaSolicitudDatos.Message;
								// Reuses the terminal's request as the reply: drops fields 3 and
								// 60, sets 39, and puts the transaction payload in field 63.
								isoMsg.Fields.Remove(3);
								isoMsg.Fields.Add(39, StringTable.GetString(6427));
								isoMsg.Fields.Remove(60);
								isoMsg.Fields.Add(63, transaccionInfo.BuildMessage(StringTable.GetString(4077)));
								isoMsg.SetResponseMessageTypeIdentifier();
								
								// Records what WaitForResponse must match and clears any older
								// response. The request is consumed so it cannot be answered
								// twice.
								posInfo.UltimoRequerimiento = transaccionInfo;
								posInfo.UltimaRespuesta = null;
								ChannelRequestCtrl resultCtrl = posInfo.UltimaSolicitudDatos.SenderChannel.Send(isoMsg);
								posInfo.UltimaSolicitudDatos = null;
								m_logger.Debug(String.Format("posCfe.Configuracion.CodigoTerminalPos2000: {0} *** data to trx enviada al PR200 *** ",
									posCfe.Configuracion.CodigoTerminalPos2000));
								result = true;
								break;
							}
							else
							{
								// Waits for DoWork to store a new connected request, up to the
								// deadline.
								int msecElapsed = (int) (DateTime.UtcNow - start).TotalMilliseconds;
								if (timeoutMilliseconds - msecElapsed < 0 
									|| !Monitor.Wait(posInfo, timeoutMilliseconds))
								{
									m_logger.Info(String.Format("AlmacenarTransaccionEnColaPos2000('{1}') waiting for response > _socketTimeOut: {0}",
										timeoutMilliseconds, transaccionInfo));
									result = false;
									break;
								}
							}
						}
					}
				}
				finally
				{
					Monitor.Exit(posInfo);
				}
			}
			return result;
		}

		public CardResponse WaitForResponse(string posId, int timeoutMilliseconds, string trxNum)
		{
			DateTime start = DateTime.UtcNow;
			Pos2000Session posInfo = PosInfoByStringPosId(posId);
			// Preconditions are checked before locking: TryRegisterTransaction must have recorded
			// a requirement with this exact TransactionId, otherwise an ApplicationException is
			// thrown.
			if (posInfo.UltimoRequerimiento == null)
				throw new ApplicationException(String.Format(StringTable.GetString(135443), trxNum));
			if (posInfo.UltimoRequerimiento.TransactionId != trxNum)
				throw new ApplicationException(String.Format(StringTable.GetString(135611),
					posInfo.UltimoRequerimiento.TransactionId, trxNum));
			CardResponse result;

			if (!Monitor.TryEnter(posInfo, timeoutMilliseconds))
			{
				m_logger.Info(String.Format(StringTable.GetString(135801), timeoutMilliseconds, trxNum));
				return null;
			}
			try //finally
			{
				while (true)
				{
					if (posInfo.UltimaRespuesta != null)
					{
						// UltimaRespuesta is set by DoWork when a state-0 transaction gets its
						// reply. It is not cleared here.
						result = posInfo.UltimaRespuesta;
						break;
					}
					else
					{
						int msecElapsed = (int) (DateTime.UtcNow - start).TotalMilliseconds;
						if (timeoutMilliseconds - msecElapsed < 0 
							|| !Monitor.Wait(posInfo, timeoutMilliseconds))
						{
							m_logger.Info(String.Format(StringTable.GetString(135801), timeoutMilliseconds, trxNum));
							result = null;
							break;
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(posInfo);
			}
			return result;
		}

		public bool ConfirmTransactionClosed(PosCfe posCfe, string trxNum)
		{
			TransaccionTarjeta trt = posCfe.RecuperarTransaccionTarjeta(trxNum);
            if (trt != null)
            {
                // State 4 with no batch close time moves to 5 and is persisted. State 4 already
                // closed in a batch succeeds unchanged, and any other state is logged and fails.
                if (trt.Estado == 4
                    && !trt.FechaHoraCierreLote.HasValue)
                {
                    trt.Estado = 5;
                    posCfe.ActualizarEstadoTransaccionTarjeta(trt, true);
                    return true;
                }
                else if (trt.Estado == 4
                    && trt.FechaHoraCierreLote.HasValue)
                    return true;
                
                m_logger.Warn(String.Format(StringTable.GetString(136071),
                    posCfe.Identificacion.PosId, trxNum, trt.Estado));
            }
			// An unknown transaction fails without logging.
			return false;
		}

		public bool MarkTransactionPending(PosCfe posCfe, string trxNum)
		{
			TransaccionTarjeta trt = posCfe.RecuperarTransaccionTarjeta(trxNum);
			if (trt != null)
			{
				// States 1, 2, 3 and 7 already count as pending or finished and succeed unchanged.
				if (trt.Estado == 1 || trt.Estado == 2 || trt.Estado == 3 || trt.Estado == 7)
					return true;
				// Only state 0 or 4 that is not yet batch-closed moves to 1. Other cases, such as
				// state 5, log a warning chosen by whether a batch close time exists.
				if ((trt.Estado == 0 || trt.Estado == 4) && !trt.FechaHoraCierreLote.HasValue)
				{
					trt.Estado = 1;
					posCfe.ActualizarEstadoTransaccionTarjeta(trt, true);
					return true;
				}
				if (trt.FechaHoraCierreLote.HasValue)
					m_logger.Warn(String.Format(StringTable.GetString(136305),
						posCfe.Identificacion.PosId, trxNum, trt.Estado));
				else
					m_logger.Warn(String.Format(StringTable.GetString(136527),
						posCfe.Identificacion.PosId, trxNum, trt.Estado));
			}
			return false;
		}

        public TransaccionTarjeta GetLastTransaction(PosCfe posCfe)
        {
            // Delegates directly to the terminal configuration.
            return posCfe.ObtenerUltimaTransaccionTarjeta();
        }

        public EchoTest WaitForEchoTest(string posId, int timeoutMilliseconds)
        {
            DateTime start = DateTime.UtcNow;
            Pos2000Session posInfo = PosInfoByStringPosId(posId);
            if (!Monitor.TryEnter(posInfo, timeoutMilliseconds))
            {
                m_logger.Info(String.Format("GetEchoTestInfo waiting for response > _socketTimeOut : {0}", timeoutMilliseconds));
                return null;
            }
            // Cleared only after the lock is held, so only an echo test that arrives after this
            // call is returned.
            posInfo.UltimoEchoTest = null;
            try //finally
            {
                while (true)
                {
                    if (posInfo.UltimoEchoTest != null)
                        return posInfo.UltimoEchoTest;
                    else
                    {
                        int msecElapsed = (int)(DateTime.UtcNow - start).TotalMilliseconds;
                        if (timeoutMilliseconds - msecElapsed < 0
                            || !Monitor.Wait(posInfo, timeoutMilliseconds))
                        {
                            m_logger.Info(String.Format("GetEchoTestInfo waiting for response > _socketTimeOut : {0}", timeoutMilliseconds));
                            return null;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every return from the loop, so the monitor is always released.
                Monitor.Exit(posInfo);
            }
        }
        #endregion	//Public Methods
	}
}
