using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using BelreVex.Cfe.Common.Entities;
using Quartz;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Core.Services;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Quartz never runs two instances of this job at once, so two runs cannot build envelopes for
    /// the same pending CFEs in parallel.
    /// </summary>
    [DisallowConcurrentExecution]
    public class TrabajoDeReensobradoNuevosEmisores : EsqueletoDeTrabajoPlanificable
    {
        public TrabajoDeReensobradoNuevosEmisores()
        {
        }

        /// <summary>
        /// For each newly registered receiver and each company, this builds envelopes in batches
        /// until none are left, then marks the receiver as no longer new. Any exception is logged
        /// and swallowed, so batches committed before it stay in place and Quartz sees the run as
        /// finished.
        /// </summary>
        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                DateTime inicio = DateTime.Now;

                Logger.Info("[INICIO ENSOBRADO DE CFE.] Proceso comienza a las: ");

                int cantidadEmpresas = 0;
                int currentEmpresaId = -1;
                string currentEmpresaRazonSocial = String.Empty;

                //Por cada empresa ocupa una instancia de StopWatch, que mide el tiempo y recoge todas las iteraciones que se hagan durante el ciclo.
                Stopwatch sw = new Stopwatch();

                //A medida que se va obteniendo el tiempo en el Stopwatch se declara el TimeSpan de nombre delta, quien tendra el tiempo acumulado.
                TimeSpan delta = new TimeSpan(0);

                // A null or empty list skips all enveloping; only the closing log line is written,
                // with zero companies and an empty slowest company.
                List<EmisorReceptor> novedades = EmisorReceptor.ObteneNovedades();

                ControladorDeEjecucionTrabajoPlanificable ctrlEjecucionPlanificable = new ControladorDeEjecucionTrabajoPlanificable(context, this);
                bool detenerProceso = false;

                #region Ensobrado de nuevos emisores.

                if (novedades != null && novedades.Count > 0)
                {
                    List<Empresa> listaEmpresa = Empresa.GetAll();

                    cantidadEmpresas = listaEmpresa.Count;

                    //Recorre la lista de nuevos EmisoresReceptores
                    foreach (EmisorReceptor emisorNuevo in novedades)
                    {
                        //Recorre la lista de Empresas a las que hay que mandar el reensobrado de la lista generada anteriormente
                        foreach (Empresa currentEmpresa in listaEmpresa)
                        {
                            //Reinicia el StopWatch declarado anteriormente.
                            sw.Restart();

                            #region Insercion de sobre emitido.

                            // Each pass handles one batch of ids. The loop ends only when the
                            // query returns no ids or the execution controller asks to stop. It
                            // therefore relies on each committed batch dropping out of that
                            // query's result.
                            do
                            {
                                List<long> idsCfeEmitido;

                                // The ids are read in a descriptor of their own, which is closed
                                // before the writing transaction opens.
                                using (ITransactionDescriptor transactionDescriptor = DalServices.GetTransactionDescriptor())
                                {
                                    idsCfeEmitido = DalServices.ObtenerIdentificadoresCfeEmitidosPorEnsobrarPorEmisorNuevo(transactionDescriptor,
                                        currentEmpresa.Id, emisorNuevo.Rut, emisorNuevo.FechaInicioEmisor);
                                }

                                if (idsCfeEmitido == null || idsCfeEmitido.Count == 0)
                                    break;

                                CertificadoFirma certificadoFirma = null;
                                List<CfeEmitido> cfesEmitidos = new List<CfeEmitido>();

                                //Lista de CFE's que se le agregaran a SobreXml y BitacoraCfeEmitido
                                List<CfeAdenda> cfesXml = new List<CfeAdenda>();
                                List<long> idsCfeEmitidoPorEmisor = new List<long>();

                                // Everything from here up to the Commit is one unit. An exception
                                // before the Commit reaches the outer catch without committing, so
                                // no envelope of this batch is committed.
                                using (ITransactionDescriptor transactionDescriptor = DalServices.GetTransactionDescriptor(true))
                                {
                                    //Ciclo que valida el certificado  y recorre los Cfe's pertenecientes al emisor que esta siendo ensobrado.
                                    foreach (long idCfeEmitido in idsCfeEmitido)
                                    {
                                        //Recupero el CFE
                                        CfeEmitido currentCfeEmitido = DalServices.GetCfeEmitido(transactionDescriptor, idCfeEmitido, true, true, false, false);
                                        // A single missing CFE aborts the whole run, not just this
                                        // batch.
                                        if (currentCfeEmitido == null)
                                            throw new BugException(String.Format("[SERVICIO DE ENSOBRADO][ERROR] El CFE Emitido con Id {0} no se pudo recuperar de la base de datos.", idCfeEmitido));

                                        // The first CFE's certificate becomes the envelope's
                                        // certificate. Later CFEs signed with another certificate
                                        // are not added here and are not linked to this envelope.
                                        if (certificadoFirma == null)
                                        {
                                            certificadoFirma = DalServices.GetCertificadoFirma(transactionDescriptor, currentCfeEmitido.EmisorCertificadoFirma,
                                                currentCfeEmitido.SerialCertificadoFirma);
                                            if (certificadoFirma == null)
                                                throw new BugException(String.Format("[SERVICIO DE ENSOBRADO][ERROR] El Docuemento Electronico con Id {0} " +
                                                    "no posee un certificado asociado.", idCfeEmitido));
                                        }

                                        //En caso de que el certificado del emisor coincida con el del CFE, se actualiza la lista de CFE's en el Sobre.
                                        if (currentCfeEmitido.EmisorCertificadoFirma == certificadoFirma.Emisor &&
                                            currentCfeEmitido.SerialCertificadoFirma == certificadoFirma.SerialNumber)
                                        {
                                            // Only certificate-matching CFEs reach these lists, so
                                            // the envelope count, the Xml and the links all cover
                                            // the same set, which may be smaller than
                                            // idsCfeEmitido.
                                            cfesEmitidos.Add(currentCfeEmitido);

                                            // Whitespace is preserved so the signed XML keeps its
                                            // exact text; reformatting would change the content
                                            // its signature covers.
                                            XmlDocument xmlDoc = new XmlDocument { PreserveWhitespace = true };

                                            xmlDoc.LoadXml(currentCfeEmitido.Xml);

                                            cfesXml.Add(new CfeAdenda()
                                            {
                                                CfeDocument = xmlDoc,
                                                Adenda = currentCfeEmitido.Adenda
                                            });

                                            idsCfeEmitidoPorEmisor.Add(currentCfeEmitido.Id);
                                        }
                                    }

                                    if (certificadoFirma == null)
                                        throw new BugException();

                                    //Creacion de objeto SOBREEMITIDO
                                    bool esEnvioPorWebService = !String.IsNullOrEmpty(emisorNuevo.UrlWebService);

                                    // Delivery mode: web service if UrlWebService is set, else
                                    // mail if Email is set, else FTP. For example, no URL and an
                                    // email gives MODO_DE_ENVIO_MAIL.
                                    SobreEmitido sobreEmitido = new SobreEmitido
                                    {
                                        //Envio por el WS en caso de tener informacion en el campo correspondiente de EmisorReceptor,
                                        //de lo contrario se realizara por mail o Ftp.
                                        ModoDeEnvio = esEnvioPorWebService
                                            ? ModosDeEnvio.WebService
                                            : (String.IsNullOrEmpty(emisorNuevo.Email)
                                                ? ModosDeEnvio.Ftp
                                                : ModosDeEnvio.Pdf),
                                        EsEnvioADgi = false,
                                        IdEmpresa = currentEmpresa.Id,
                                        RutReceptor = emisorNuevo.Rut,
                                        RucEmisor = currentEmpresa.Rut,
                                        CantidadComprobantes = cfesEmitidos.Count,
                                        FechaHoraSobre = DateTime.Now,
                                        Estado = EstadoSobreEmitido.EnEsperaDeEnvio //Siempre se inicia en estado pendiente de envio.
                                    };

                                    //Grabo el sobre en la base por primera vez y ahora ya tiene el Id de la base
                                    DalServices.InsertSobreEmitido(transactionDescriptor, sobreEmitido, idsCfeEmitidoPorEmisor.ToArray());

                                    //Ingreso de la bitacora del sobre emitido.
                                    long idBitacoraSobreEmitido = DalServices.InsertBitacoraSobreEmitido(transactionDescriptor,
                                        new BitacoraSobreEmitido()
                                        {
                                            IdSobreEmitido = sobreEmitido.Id,
                                            FechaEntrada = DateTime.Now,
                                            Usuario = Constants.UsuarioSistema,
                                            Comentario = "[INSERCION SObRE POR RENSOBRADO]"
                                        });

                                    #region Insercion de Cfe's por Emisor.

                                    //Hasta aqui se lleva una guardada una lista de Cfe's por cada emisor (Lista temporal)

                                    byte[] arrayCert = Convert.FromBase64String(certificadoFirma.Certificado);

                                    //Construccion del string que es guardado en la columna Xml de la tabla Sobre (todos los Cfe's por Emisor).
                                    sobreEmitido.Xml = XmlServices.EnvelopeCfeReceptor(sobreEmitido, cfesXml.ToArray(), arrayCert);

                                    // The Xml update runs in the same transaction as the insert,
                                    // so the envelope row never commits without its Xml.
                                    DalServices.UpdateSobreEmitidoXml(transactionDescriptor, sobreEmitido);

                                    //Ciclo que recorre la lista temporal general de Cfe's obtenidos de la nueva empresa generada anteriromente.
                                    foreach (CfeEmitido currentCfeEmitido in cfesEmitidos)
                                    {
                                        //El enters de acceso a la base se modifica a nivel de codigo y se guarda en la base

                                        CfeEmitido cfeModificado = currentCfeEmitido;
                                        // Links the CFE to the new envelope; this write commits
                                        // together with the envelope.
                                        cfeModificado.IdSobreEmitidoReceptor = sobreEmitido.Id;
                                        DalServices.UpdateEstadoCfeEmitido(transactionDescriptor, cfeModificado);

                                        //Ingreso del xml a BitacoraCfeEmitido
                                        long idBitacoraCfeEmitido = DalServices.InsertBitacoraCfeEmitido(transactionDescriptor,
                                            new BitacoraCfeEmitido()
                                            {
                                                IdCfeEmitido = cfeModificado.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Constants.UsuarioSistema,
                                                Comentario = string.Format("[INSERCION SOBRE REENSOBRADO {0} ", sobreEmitido.Id)
                                            }, false);
                                    }

                                    #endregion

                                    //Generar notificacion por alta de emisor.
                                    GeneradorNotificacionMail.NotificarEnsobradoPorAltaDeEmisor(DalServices, transactionDescriptor, Logger, currentEmpresa,
                                        emisorNuevo, sobreEmitido, cfesEmitidos);

                                    // The notification is generated before the Commit and shares
                                    // its transaction. The stop check comes after the Commit, so a
                                    // stop request never drops a finished envelope.
                                    transactionDescriptor.Transaction.Commit();

                                    //Administrador procesos.
                                    if (!ctrlEjecucionPlanificable.ContinuarProcesoActualizacion())
                                    {
                                        detenerProceso = true;
                                        break;
                                    }
                                }                            

                                // Also checked after the descriptor is disposed, so each batch
                                // consults the controller twice.
                                if (!ctrlEjecucionPlanificable.ContinuarProcesoActualizacion())
                                {
                                    detenerProceso = true;
                                    break;
                                }

                            } while (true);

                            #endregion

                            //Se detiene el proceso que inicio anteriormente
                            sw.Stop();

                            //Se guarda en la variable interval el tiempo e instancia actual alojada en el Stopwatch
                            TimeSpan interval = sw.Elapsed;

                            //Comparacion de tiempos de ejecucion por empresa.
                            if (TimeSpan.Compare(interval, delta) > 0)
                            {
                                // delta keeps the longest single company pass seen across all
                                // receivers, not a total.
                                delta = interval;
                                currentEmpresaId = currentEmpresa.Id;
                                currentEmpresaRazonSocial = currentEmpresa.RazonSocial;
                            }

                            if (detenerProceso)
                                break;

                        } // Fin foreach por cada empresa

                        if (detenerProceso)
                            break;

                        #region Finalizacion.

                        //Desactivacion de Novedad de tabla EmisorReceptor
                        emisorNuevo.EsNovedadXmlDgi = false;
                        // Saved outside any transaction, after all companies have been processed
                        // for this receiver, so the next run does not pick it up again.
                        emisorNuevo.Update();

                        if (!ctrlEjecucionPlanificable.ContinuarProcesoActualizacion())
                            break;

                        #endregion
                    } // Fin foreach por cada nuevo emisor.
                } // Fin if (novedades != null && novedades.Count > 0)

                #endregion

                #region Logger

                // Only the Hours component is used, so days are dropped, and hundredths are
                // truncated. For example, 1 h 2 min 3.456 s gives "01:02:03.45".
                string horaFormato = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    delta.Hours, delta.Minutes, delta.Seconds, delta.Milliseconds / 10);

                DateTime fin = DateTime.Now;

                TimeSpan intervalo = fin.Subtract(inicio);

                string horaFin = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    intervalo.Hours, intervalo.Minutes, intervalo.Seconds, intervalo.Milliseconds / 10);

                Logger.Info("[FIN ENSOBRADO DE CFE.] Inicio: " + inicio.ToString("dd-MM-yyyy HH:mm:ss.ffff") +
                    " .Fin: " + fin.ToString("dd-MM-yyyy HH:mm:ss.ffff") +
                    " .Intervalo de tiempo: " + horaFin +
                    " .Numero de empresas que debieron mandar a sobrar: " + String.Format("{0}", cantidadEmpresas) +
                    String.Format(". El proceso que mas demoro fue Empresa: {0} - Emisor: {1}, tiempo de ejecución {2}.", currentEmpresaRazonSocial, currentEmpresaId, horaFormato));

                #endregion
            }

            catch (Exception e)
            {
                // Swallowed so the scheduler keeps the trigger; the next run resumes from whatever
                // is still pending.
                Logger.Error("[REENSOBRADO NUEVOS EMISORES][ERROR] Ocurrio una excepcion tratando de ensobrar.", e);
            }
        }
    }
}
