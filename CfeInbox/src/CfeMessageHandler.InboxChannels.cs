/*
 * Receives inbound requests from a MySQL or SQL database channel, runs each ISO 8583 message
 * through ProcessMessage, and sends back any response on the same channel. Both loops run on a
 * worker thread until isListening is cleared, and they swap in a fresh channel through
 * ReconnectInboxChannel after any failure outside the send step. The remaining members serve a
 * file-based inbox. They hold a new file until it can be opened, queue its event on pendingEvents
 * for a waiting consumer, parse pipe-delimited request text, and move handled files into
 * backupDirectory or archiveDirectory under names that do not collide.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Trx.Communication.Channels;
using Trx.Communication.Channels.Database;
using Trx.Coordination.TupleSpace;
using Trx.Logging;
using Trx.Messaging.Iso8583;
using LibUcfe;
using RenlaNor.Client.Common;
using Cylarix.Ucfe.Inbox;

using BelreVex.Cfe.Common.Inbox;


namespace CfeInbox
{
    /// <summary>
    /// Implementación de la comunicación en el sentido entrante: recibe los mensajes, 
    /// llama a UCFE y devuelve la respuesta al Cliente en el canal correspondiente.
    /// </summary>
    partial class CfeMessageHandler
    {
        /// <summary>
        /// Implementación del canal MYSQL 
        /// </summary>
        /// <param name="stateInfo"></param>
        private void RunMySqlInboxLoop(object stateInfo)
        {
            // The channel is created and connected once here. Later it is replaced only through
            // the ref parameter of ReconnectInboxChannel.
            MySqlDatabaseChannel channel = CreateMySqlChannel();
            ChannelRequestCtrl requestCtrl = channel.Connect();

            // Loop until worker thread is activated to be stopped
            logger.Info(Messages.InboxStart);
            while (isListening)
            {
                try
                {
                    // This is a blocking call, thus do not completely consume CPU
                    ReceiveDescriptor receivedDescriptor = channel.TupleSpace.Take(null, 100);
                    // A null result means nothing was taken. Continuing goes back to the loop
                    // test, so a cleared isListening is seen even when no traffic arrives.
                    if (receivedDescriptor == null)
                        continue;

                    Logger.Debug(Messages.ConvertingCfeInCfeRes);
                    Iso8583Message message = receivedDescriptor.ReceivedMessage as Iso8583Message;
                    // Anything taken that is not an Iso8583Message is logged and dropped; no
                    // response is sent for it.
                    if (message == null)
                    {
                        Logger.Warn(Messages.InvalidMessageInQueue);
                        continue;
                    }

                    Iso8583Message responseMsg = ProcessMessage(
                        message,
                        AppConfig.Settings.MySqlInboxUseIncomingCfeInTxtFormat,
                        Messages.StartUcfe,
                        AppConfig.Settings.MySqlInboxPassthrough,
                        true);

                    // A null response means ProcessMessage produced nothing to return, so nothing
                    // is sent.
                    if (responseMsg != null)
                    {
                        try
                        {
                            Logger.Debug(Messages.SendingCfeRes);
                            ChannelRequestCtrl responseCtrl = channel.Send(responseMsg);
                        }
                        catch (Exception)
                        {
                            // A failed send is swallowed without logging or reconnecting. Only
                            // failures outside this inner try reach the outer handler that
                            // rebuilds the channel.
                            continue;
                        }

                    }
                }
                catch (Exception exc)
                {
                    Logger.Error(Messages.ExceptionWhenReadingFromInboxDbFmt, exc);
                    // Passing channel by ref lets the helper replace this loop's local variable.
                    // The next Take then reads from the new channel's tuple space.
                    ReconnectInboxChannel(ref channel, CreateMySqlChannel);
                }
            }

            // This runs only once isListening is false and the loop has exited.
            channel.Disconnect();
            logger.Info(Messages.InboxStop);
        }

        /// <summary>
        /// Implementación del canal SQL 
        /// </summary>
        /// <param name="stateInfo"></param>
        private void RunSqlInboxLoop(object stateInfo)
        {
            // Mirrors the MySQL loop but uses the SQL channel factory and the Sql* settings for
            // text format and passthrough.
            SqlDatabaseChannel channel = CreateSqlInboxChannel();
            ChannelRequestCtrl requestCtrl = channel.Connect();

            // Loop until worker thread is activated to be stopped
            logger.Info(Messages.InboxStart);
            while (isListening)
            {
                try
                {
                    // This is a blocking call, thus do not completely consume CPU
                    ReceiveDescriptor receivedDescriptor = channel.TupleSpace.Take(null, 100);
                    if (receivedDescriptor == null)
                        continue;

                    Logger.Debug(Messages.ConvertingCfeInCfeRes);
                    Iso8583Message message = receivedDescriptor.ReceivedMessage as Iso8583Message;
                    if (message == null)
                    {
                        Logger.Warn(Messages.InvalidMessageInQueue);
                        continue;
                    }

                    Iso8583Message responseMsg = ProcessMessage(message,
                        AppConfig.Settings.SqlInboxUseIncomingCfeInTxtFormat,
                        Messages.StartUcfe,
                        AppConfig.Settings.SqlInboxPassthrough,
                        true);
                    
                    if (responseMsg != null)
                    {
                        try
                        {
                            Logger.Debug(Messages.SendingCfeRes);
                            ChannelRequestCtrl responseCtrl = channel.Send(responseMsg);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                                                                       
                    }
                }
                catch (Exception exc)
                {
                    Logger.Error(Messages.ExceptionWhenReadingFromInboxDbFmt, exc);
                    // Same recovery as the MySQL loop, but it rebuilds with CreateSqlInboxChannel.
                    ReconnectInboxChannel(ref channel, CreateSqlInboxChannel);
                }
            }

            channel.Disconnect();
            logger.Info(Messages.InboxStop);
        }

        /// <summary>
        /// Disconnects a failed inbox channel and puts a new connected one from create in its
        /// place, retrying every second while isListening is set.
        /// </summary>
        private void ReconnectInboxChannel<T>(ref T channel, Func<T> create) where T : PollingChannel
        {
            try
            {
                // A failure while closing the broken channel is only logged, so reconnection is
                // still attempted.
                channel.Disconnect();
            }
            catch (Exception disconnectExc)
            {
                Logger.Error(Messages.ExceptionWhenReadingFromInboxDbFmt, disconnectExc);
            }
            // If isListening is already false, no new channel is made and the caller keeps the
            // disconnected one.
            while (isListening)
            {
                try
                {
                    // The field is assigned before Connect. If Connect throws, channel holds the
                    // new, unconnected instance, and the next attempt replaces it after a
                    // one-second pause.
                    channel = create();
                    channel.Connect();
                    break;
                }
                catch (Exception reconnectExc)
                {
                    Logger.Error(Messages.ExceptionWhenReadingFromInboxDbFmt, reconnectExc);
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Crea el MySQL Database Channel a partir de los datos de los Settings.
        /// </summary>
        /// <returns>El database Channel</returns>
        private MySqlDatabaseChannel CreateMySqlChannel()
        {
            // The pipeline holds a single sink that maps the message type identifier and the
            // listed ISO 8583 field numbers to named database parameters.
            Pipeline channelPipeline = new Pipeline();
            MessageToDatabaseSink messToDbSink = new Iso8583MessageToDatabaseSink()
            {
                MessageTypeIdentifierParameterName = "pCfeType"
            };
            messToDbSink.MapFieldNumberToDatabaseParameter(2, "pPan");
            messToDbSink.MapFieldNumberToDatabaseParameter(3, "pProcessingCode");
            messToDbSink.MapFieldNumberToDatabaseParameter(4, "pTransactionAmount");
            messToDbSink.MapFieldNumberToDatabaseParameter(5, "pAmountSettlement");
            messToDbSink.MapFieldNumberToDatabaseParameter(11, "pStan");
            messToDbSink.MapFieldNumberToDatabaseParameter(12, "pTime");
            messToDbSink.MapFieldNumberToDatabaseParameter(13, "pDate");
            messToDbSink.MapFieldNumberToDatabaseParameter(39, "pResponseCode");
            messToDbSink.MapFieldNumberToDatabaseParameter(40, "pReferenceCode");
            messToDbSink.MapFieldNumberToDatabaseParameter(41, "pTerminalId");
            messToDbSink.MapFieldNumberToDatabaseParameter(42, "pMerchantId");
            messToDbSink.MapFieldNumberToDatabaseParameter(43, "pLocationName");
            messToDbSink.MapFieldNumberToDatabaseParameter(44, "pAdditionalResponseData");
            messToDbSink.MapFieldNumberToDatabaseParameter(45, "pTrackII");
            messToDbSink.MapFieldNumberToDatabaseParameter(46, "pServicePaymentData46");
            messToDbSink.MapFieldNumberToDatabaseParameter(47, "pAdditionalData");
            messToDbSink.MapFieldNumberToDatabaseParameter(48, "pAdditionalPrivateData");
            messToDbSink.MapFieldNumberToDatabaseParameter(49, "pCurrency");
            messToDbSink.MapFieldNumberToDatabaseParameter(50, "pExtRefField50");
            messToDbSink.MapFieldNumberToDatabaseParameter(51, "pPin");
            messToDbSink.MapFieldNumberToDatabaseParameter(52, "pSecurity");
            messToDbSink.MapFieldNumberToDatabaseParameter(54, "pExtraAmounts");
            messToDbSink.MapFieldNumberToDatabaseParameter(56, "pCurrencySettlement");
            messToDbSink.MapFieldNumberToDatabaseParameter(58, "pSenderName");
            messToDbSink.MapFieldNumberToDatabaseParameter(60, "pPos");
            messToDbSink.MapFieldNumberToDatabaseParameter(61, "pDataIds");
            messToDbSink.MapFieldNumberToDatabaseParameter(63, "pAdditionalNationalData");

            channelPipeline.Push(messToDbSink);
            // Each call builds a new TupleSpace, so a channel recreated after a failure does not
            // reuse the old channel's pending tuples.
            MySqlDatabaseChannel inboxChannel = new MySqlDatabaseChannel(channelPipeline, new TupleSpace<ReceiveDescriptor>())
            {
                ConnectionString = AppConfig.Settings.MySqlInboxConnectionString,
                DatabaseReadPollInMs = AppConfig.Settings.MySqlInboxDatabaseReadPollInMs > 0 ? AppConfig.Settings.MySqlInboxDatabaseReadPollInMs : 5000,
                Name = Messages.InboxCanalMySQLChannelName
            };

            return inboxChannel;
        }

        /// <summary>
        /// Espera hasta que el archivo pueda abrirse para lectura.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool WaitForFileReady(string filename)
        {
            // The loop allows 31 open attempts with 30 one-second sleeps between them. A failure
            // when numTries is already 30 returns false.
            int maxTries = 30;
            int numTries = 0;
            while (true)
            {
                try
                {
                    // A file that has vanished returns false at once instead of being retried.
                    if (!File.Exists(filename))
                        return false;
                    // Opening and closing at once only tests whether the file can be read. An
                    // exception, such as the file still being held by its writer, leads to a
                    // retry.
                    using (FileStream f = File.OpenRead(filename)) { }
                    
                    return true;
                }
                catch (Exception)
                {
                    if (numTries >= maxTries)
                        return false;

                    try
                    {
                        Thread.Sleep(1000);
                    }
                    catch (Exception)
                    {
                        // If the sleep is interrupted, the wait gives up and reports the file as
                        // not ready.
                        return false;
                    }
                    numTries++;
                }
            }
        }

        /// <summary>
        /// Encola el archivo recibido
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="fsChange"></param>
        private void OnFileCreated(object sender, FileSystemEventArgs fsChange)
        {
            // The lock on pendingEvents is held during WaitForFileReady, so other threads that
            // lock pendingEvents wait up to about 30 seconds.
            lock (pendingEvents)
            {
                // Temporary-extension files are ignored here and never queued.
                if (fsChange.FullPath.EndsWith(Messages.TmpFileExtension))
                    return;

                if (!WaitForFileReady(fsChange.FullPath))
                {
                    logger.Error(string.Format(Messages.NotProcessingFileCannotLockFmt, Path.GetFileName(fsChange.FullPath)));
                    return;
                }

                pendingEvents.Enqueue(fsChange);
                // Wakes any thread blocked in a Monitor wait on pendingEvents, so it can dequeue
                // the new event.
                System.Threading.Monitor.PulseAll(pendingEvents);
            }
        }

        /// <summary>
        /// Busca un subnombre para evitar colisión en el directorio de destino.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="basePath"></param>
        /// <returns></returns>
        private static string GetUniqueFileName(string filename, string basePath)
        {
            // When the name is free, only the bare filename is returned. Otherwise the result is
            // basePath combined with the suffixed name.
            if (!File.Exists(Path.Combine(basePath, filename)))
                return filename;

            int i = 1;
            // The counter starts at 1 and stops at the first free suffix. If the suffixed names
            // for 1 and 2 exist, 3 is used.
            while (File.Exists(Path.Combine(basePath, string.Format(Messages.SubNameProcessedErrorFileSufixFmt, filename, i))))
                i++;

            return Path.Combine(basePath, string.Format(Messages.SubNameProcessedErrorFileSufixFmt, filename, i));
        }


        private void MoveFileToBackup(string fname)
        {
            try
            {
                // Replace removes every occurrence of the temporary extension from the name before
                // the collision check. A failed move is logged and not rethrown.
                File.Move(fname, Path.Combine(backupDirectory, GetUniqueFileName(Path.GetFileName(fname).Replace(Messages.TmpFileExtension, string.Empty), backupDirectory)));
                logger.Debug(string.Format(Messages.BackupFileSuccessNameFmt, Path.GetFileName(fname)));
            }
            catch (Exception exc)
            {
                logger.Error(string.Format(Messages.BackupFileSuccessErrorNameFmt, Path.GetFileName(fname)), exc);
            }
        }

        /// <summary>
        /// Transforma el mensaje de entrada en un RequerimientoParaUcfe conteniendo los campos requeridos  
        /// </summary>
        /// <param name="txtMsg"></param>
        /// <returns></returns>
        private static RequerimientoParaUcfe ParseRequest(string txtMsg)
        {
            // Fields 0 through 9 are required; a line with fewer than ten fields fails on array
            // indexing.
            string[] fields = txtMsg.Split(new char[] { '|' });

            string impresora = null;
            // Index 19 (printer) is read only when at least 20 fields exist. An empty value
            // becomes null.
            if (fields.Length >= 20)
                impresora = string.IsNullOrEmpty(fields[19]) ? null : fields[19];

            string emailEnvioPdfReceptor = null;
            // Index 21 (receiver email for the PDF) needs at least 22 fields. Index 20 is never
            // read here.
            if (fields.Length >= 22)
                emailEnvioPdfReceptor = string.IsNullOrEmpty(fields[21]) ? null : fields[21];

            int tipoMensaje;
            // A non-numeric message type raises an ApplicationException that quotes the raw value.
            if (!int.TryParse(fields[0], out tipoMensaje))
                throw new ApplicationException(string.Format(Messages.TipoMensajeIsNotNumber, fields[0]));

            return new RequerimientoParaUcfe()
            {
                TipoMensaje = tipoMensaje,
                Uuid = fields[1],
                TipoCfe = fields[2],
                Serie = fields[3],
                NumeroCfe = fields[4],
                IdReq = fields[5],
                HoraReq = fields[6],
                FechaReq = fields[7],
                CodTerminal = fields[8],
                CodComercio = fields[9],
                Impresora = impresora,
                EmailEnvioPdfReceptor = emailEnvioPdfReceptor
            };
        }

        /// <summary>
        /// Mueve el archivo al directorio correspondiente.
        /// </summary>
        /// <param name="fname"></param>
        private void MoveFileToArchive(string fname)
        {
            try
            {
                // The destination name is built the same way as for backup: the temporary
                // extension is stripped and a suffix is added on collision, but within
                // archiveDirectory.
                string toPath = Path.Combine(archiveDirectory, GetUniqueFileName(Path.GetFileName(fname).Replace(Messages.TmpFileExtension, string.Empty), archiveDirectory));

                File.Move(fname, toPath);
            }
            catch (Exception exc)
            {
                // Move failures are logged and swallowed, so the caller cannot tell whether the
                // file was archived.
                logger.Error(string.Format(Messages.BackupFileFailedErrorNameFmt, Path.GetFileName(fname)), exc);
            }
        }
    }
}
