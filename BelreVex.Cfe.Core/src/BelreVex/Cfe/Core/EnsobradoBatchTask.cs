/*
 * Runs the scheduled batch enveloping of issued CFEs per company. Work picks the companies: every
 * company inside the HourFrom–HourTo window, otherwise only those queued through EjecutarEnsobrado
 * since the previous run. For each company it calls EnvelopeBatchForCompany up to Retries times
 * and logs timing totals. EnvelopeBatchForCompany repeatedly takes the pending CFEs for one
 * receptor, builds a DGI envelope and possibly a receptor envelope, and commits each pass in its
 * own transaction. The queue and the lazy DAL services share one lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Xml;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex;
using Trx.Utilities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core
{
    public class EnsobradoBatchTask: ITask
    {        
        #region Campos

        /// <summary>
        /// Key under which the constructor registers this instance in ObjectRegistrar.
        /// </summary>
        public const string RegistrarName = "EnsobradoBatchTask";
        /// <summary>
        /// Limit compared against the summed character length of the CFE XML strings in one
        /// envelope, not against encoded bytes.
        /// </summary>
        public const int DefaultEnvelopeSizeLimit = 1536000; // 1.5 MB

        /// <summary>
        /// Volatile so that the double-checked lazy initialization in GetDalsServices sees a fully
        /// assigned reference without taking the lock on every call.
        /// </summary>
        private volatile IDalServices _dalServices;
        
        private readonly ParametrosManager _parametrosManager = ParametrosManager.GetInstance();

        /// <summary>
        /// Companies requested on demand, waiting for the next Work run; only touched under
        /// _empresasEnEsperaLock.
        /// </summary>
        private readonly List<Empresa> _empresasEnEspera = new List<Empresa>();
        private readonly object _empresasEnEsperaLock = new object();

        #endregion
        
        public EnsobradoBatchTask()
        {
            // Times are encoded as hour*100+minute, so 500 and 700 mean 05:00 through 07:00
            // inclusive.
            HourFrom = 500;
            HourTo = 700;
            EnvelopeSizeLimit = DefaultEnvelopeSizeLimit;
            // Retries is the total number of attempts per company, not the number of repeats after
            // the first.
            Retries = 2;
            
            // The DAL and business layer must be initialized before the parameters are read below.
            InitializationUtils.InitializeDalAndBrl();

            // A missing parameter set aborts construction, so the instance is never registered.
            if (_parametrosManager.GetParametros() == null)
            {
                throw new BugException();
            }

            ObjectRegistrar.GetInstance()[RegistrarName] = this;
        }

        #region Propiedades

        public int HourFrom { get; set; }
        public int HourTo { get; set; }
        public int Retries { get; set; }
        public int EnvelopeSizeLimit { get; set; }

        public ITrxService TrxService { get; set; }

        #endregion
        
        #region Managers

        /// <summary>
        /// Creates the DAL services on first use with a double-checked lock; it reuses the queue
        /// lock, so it also waits while Work or EjecutarEnsobrado hold that lock.
        /// </summary>
        private IDalServices GetDalsServices()
        {
            if (_dalServices == null)
            {
                lock (_empresasEnEsperaLock)
                {
                    if (_dalServices == null)
                    {
                        _dalServices = DalFactoryProvider.GetInstance().GetDalServices();
                    }
                }
            }

            return _dalServices;
        }
        
        #endregion

        #region Metodos
        
        /// <summary>
        /// Queues a company for the next Work run; a company whose Id is already queued is ignored
        /// and not logged again.
        /// </summary>
        public void EjecutarEnsobrado(Empresa empresa)
        {
            lock (_empresasEnEsperaLock)
            {
                if (_empresasEnEspera.Any(e => e.Id == empresa.Id))
                {
                    return;
                }

                _empresasEnEspera.Add(empresa);
                TrxService.Logger.Info($"{TrxService.Name}: Agregada empresa a la espera de ensobrado {empresa.NombreFantasia ?? empresa.RazonSocial} por petición");
            }
        }

        /// <summary>
        /// Chooses the companies, envelopes each enabled one with retries, and logs a summary; a
        /// stop request ends the company loop early.
        /// </summary>
        public void Work()
        {
            DateTime timeStart = DateTime.Now;

            TrxService.Logger.Info($"{TrxService.Name}: Ejecutando tarea de ensobrado automático de CFEs. HourFrom={HourFrom}, HourTo={HourTo}");

            int cantidadDeEmpresas = 0;
            int idEmpresaMayorTiempo = -1;
            string razonSocialEmpresaMayorTiempo = string.Empty;
            Stopwatch stopwatch = new Stopwatch();
            TimeSpan timeMax = new TimeSpan(0);
            DateTime now = DateTime.Now;

            // Procesa las empresas que estaban en espera desde la ultima ejecución de la tarea

            List<Empresa> empresas;

            // For example 06:45 gives 645, which lies inside 500..700; 07:01 gives 701 and falls
            // outside. A window with HourFrom greater than HourTo never matches.
            int hhmm = now.Hour * 100 + now.Minute;

            if (hhmm >= HourFrom && hhmm <= HourTo)
            {
                lock (_empresasEnEsperaLock)
                {
                    // Inside the window every company is processed, so the on-demand queue is
                    // emptied because it is covered by this run.
                    empresas = Empresa.GetAll();
                    
                    _empresasEnEspera.Clear();

                    TrxService.Logger.Info($"{TrxService.Name}: Procesando todas las empresas");
                }
            }
            else
            {
                lock (_empresasEnEsperaLock)
                {
                    // Outside the window only the queued companies are processed; they are copied
                    // and the queue cleared under the lock so new requests go to the next run.
                    empresas = new List<Empresa>(_empresasEnEspera);
                    _empresasEnEspera.Clear();
                }
            }

            // The summary log below is only written when there was at least one company to
            // consider.
            if (empresas == null || empresas.Count == 0)
            {
                TrxService.Logger.Info("No se estaba a la espera de ensobrar nada");
            }
            else
            {
                foreach (var empresa in empresas)
                {
                    // Checked before each company so a stopping service does not start new
                    // enveloping work.
                    if (Equals(TrxService.State, TrxServiceState.Stopping))
                    {
                        break;
                    }

                    // A null Deshabilitada counts as enabled; companies not yet past
                    // FechaSalidaProduccion are skipped and not counted.
                    if ((empresa.Deshabilitada == null || empresa.Deshabilitada == false)
                        && now >= empresa.FechaSalidaProduccion)
                    {
                        cantidadDeEmpresas++;

                        stopwatch.Start();

                        TrxService.Logger.Info($"{TrxService.Name}: Ensobrando empresa {empresa.NombreFantasia ?? empresa.RazonSocial}");

                        // The counter advances only on failure; success breaks out. With Retries =
                        // 2 there are at most two calls, and with Retries of zero or less no call
                        // is made at all.
                        for (int iRetry = 0; iRetry < Retries;)
                        {
                            if (EnvelopeBatchForCompany(empresa, GetDalsServices(), TrxService.Logger, _parametrosManager, EnvelopeSizeLimit))
                            {
                                break;
                            }
                            else
                            {
                                iRetry++;

                                if (iRetry < Retries)
                                {
                                    TrxService.Logger.Info($"{TrxService.Name}: Ensobrado fallido para la empresa {empresa.Rut}/'{empresa.NombreFantasia}' reintentando...");
                                }
                                else
                                {
                                    TrxService.Logger.Info($"{TrxService.Name}: Ensobrado fallido para la empresa {empresa.Rut}/'{empresa.NombreFantasia}' tras {iRetry} intentos, se aborta");
                                }
                            }

                            // A stop request also ends the retry loop after the current attempt,
                            // whether it succeeded or not.
                            if (Equals(TrxService.State, TrxServiceState.Stopping))
                            {
                                break;
                            }
                        }

                        stopwatch.Stop();

                        TimeSpan timeEmpresa = stopwatch.Elapsed;

                        // Keeps the company whose elapsed reading is the largest seen so far, for
                        // the summary log.
                        if (TimeSpan.Compare(timeEmpresa, timeMax) > 0)
                        {
                            timeMax = timeEmpresa;
                            idEmpresaMayorTiempo = empresa.Id;
                            razonSocialEmpresaMayorTiempo = empresa.RazonSocial;
                        }
                    }
                }

                // Hours, minutes and seconds are unpadded and milliseconds are shown as two-digit
                // hundredths, e.g. 1 h 2 min 3 s 450 ms prints as 1:2:3,45.
                string timeAllEmpresas = $"{timeMax.Hours}:{timeMax.Minutes}:{timeMax.Seconds},{timeMax.Milliseconds / 10:00}";

                DateTime timeEnd = DateTime.Now;
                TimeSpan timeExecution = timeEnd.Subtract(timeStart);

                string timeTotal = $"{timeExecution.Hours}:{timeExecution.Minutes}:{timeExecution.Seconds},{timeExecution.Milliseconds / 10:00}";

                TrxService.Logger.Info($"{TrxService.Name}: " +
                                       $"Fin tarea de ensobrado automático de CFEs. " +
                                       $"Inicio={timeStart.ToString("dd/MM/yyyy H:mm:ss.ff")}, " +
                                       $"Fin={timeEnd.ToString("dd/MM/yyyy H:mm:ss.ff")}, " +
                                       $"Tiempo Total={timeTotal}, " +
                                       $"Empresas procesadas={cantidadDeEmpresas}, " +
                                       $"Empresa con mayor tiempo={razonSocialEmpresaMayorTiempo}, " +
                                       $"IdEmpresa con mayor tiempo={idEmpresaMayorTiempo}, " +
                                       $"Tiempo de la empresa con mayor tiempo={timeAllEmpresas}");
            }
        }
        
        /// <summary>
        /// Envelopes all pending batch CFEs of one company in passes; returns true when none remain
        /// and false after logging the first exception. Passes committed before a failure stay
        /// committed.
        /// </summary>
        internal static bool EnvelopeBatchForCompany(Empresa empresa, IDalServices dalServices, ILogger logger, ParametrosManager parametrosManager, int envelopeSizeLimit, bool isEnsobradoMasivo = false)
        {
            try
            {
                while (true)
                {
                    // Each pass uses its own transaction, so one envelope pair and its CFE updates
                    // commit together or not at all.
                    using (var t = dalServices.GetTransactionDescriptor(true))
                    {
                        CfeEmitidoPorEnsobrar primerCfeEmitido = dalServices.SelectPrimerCfeEmitidoBatchPorEnsobrar(t, empresa.Id);
                        // The loop ends only here: every committed pass deletes the pending rows
                        // it handled, so eventually no first pending CFE is found.
                        if (primerCfeEmitido == null)
                        {
                            return true;
                        }

                        // Candidates share the first CFE's electronic receptor RUT, so one
                        // envelope never mixes receptors.
                        List<CfeEmitidoPorEnsobrar> cfesEmitidos = dalServices.SelectCfeEmitidoBatchPorEnsobrarParaRut(t, empresa.Id, primerCfeEmitido.RutReceptorElectronico, primerCfeEmitido.IdCfeEmitido);

                        CfeEmitido cfeBase = dalServices.GetCfeEmitido(t, primerCfeEmitido.IdCfeEmitido, true, true, false, false);
                        if (cfeBase == null)
                        {
                            throw new BugException(
                                $"No se pudo recuperarvel cfeBase con id='{primerCfeEmitido.IdCfeEmitido}'");
                        }

                        // The first CFE's signing certificate decides which candidates may join
                        // this envelope and signs both envelopes.
                        CertificadoFirma certificadoFirmaPrimerCfeEmitido = dalServices.GetCertificadoFirma(t, cfeBase.EmisorCertificadoFirma, cfeBase.SerialCertificadoFirma);
                        if (certificadoFirmaPrimerCfeEmitido == null)
                        {
                            throw new BugException($"No se pudo obtener el certificado del CFE a ensobrar id='{primerCfeEmitido.IdCfeEmitido}'");
                        }

                        List<CfeEmitido> cfesEmitidosAEnsobrar = new List<CfeEmitido>
                        {
                            cfeBase
                        };

                        List<long> idCfesEmitidosAEnsobrar = new List<long>
                        {
                            cfeBase.Id
                        };

                        XmlDocument documentAux = new XmlDocument() { PreserveWhitespace = true };
                        documentAux.LoadXml(cfeBase.Xml);
                        var cfesEnsobrar = new List<XmlDocument>
                        {
                            documentAux
                        };

                        var adendas = new List<CfeAdenda>();
                        var idsCfesEmitidosConAdenda = new List<long>();
                        // The first CFE's addendum is included whenever it is not a CFC, without
                        // the receptor checks applied to later CFEs.
                        if (!XmlUtils.IsCfc(cfeBase.TipoCfe))
                        {
                            adendas.Add(new CfeAdenda() { CfeDocument = documentAux, Adenda = cfeBase.Adenda });
                            idsCfesEmitidosConAdenda.Add(cfeBase.Id);
                        }

                        // The first CFE is always included even if it alone exceeds
                        // envelopeSizeLimit.
                        int currentEnvelopeSize = cfeBase.Xml.Length;

                        foreach (var cfeEmitidoPesado in cfesEmitidos)
                        {
                            cfeBase = dalServices.GetCfeEmitido(t, cfeEmitidoPesado.IdCfeEmitido, true, true, false, false);

                            // Stops at the first CFE that would overflow: with the default limit
                            // and 1,000,000 characters already used, a 600,000-character CFE ends
                            // the pass and later smaller ones wait for the next pass.
                            if (currentEnvelopeSize + cfeBase.Xml.Length > envelopeSizeLimit)
                            {
                                break;
                            }

                            // CFEs signed with a different certificate are left pending and become
                            // the first CFE of a later pass.
                            if (cfeBase.EmisorCertificadoFirma == certificadoFirmaPrimerCfeEmitido.Emisor &&
                                cfeBase.SerialCertificadoFirma == certificadoFirmaPrimerCfeEmitido.SerialNumber)
                            {
                                cfesEmitidosAEnsobrar.Add(cfeBase);
                                idCfesEmitidosAEnsobrar.Add(cfeBase.Id);

                                documentAux = new XmlDocument() { PreserveWhitespace = true };
                                documentAux.LoadXml(cfeBase.Xml);
                                cfesEnsobrar.Add(documentAux);

                                currentEnvelopeSize += cfeBase.Xml.Length;

                                // Later CFEs get an addendum entry only when there is a receptor
                                // RUT, they are not CFC, and either this is a testing installation
                                // or the receptor is not the company itself.
                                if (!string.IsNullOrEmpty(primerCfeEmitido.RutReceptorElectronico)
                                    && !XmlUtils.IsCfc(cfeBase.TipoCfe)
                                    && (parametrosManager.EsInstalacionDeTesting() || primerCfeEmitido.RutReceptorElectronico != empresa.Rut))
                                {
                                    adendas.Add(new CfeAdenda() { CfeDocument = documentAux, Adenda = cfeBase.Adenda });
                                    idsCfesEmitidosConAdenda.Add(cfeBase.Id);
                                }
                            }
                        }

                        DateTime timestampSobre = DateTime.Now;

                        // Drops sub-second precision while keeping Kind, so both envelopes carry
                        // the same whole-second timestamp.
                        timestampSobre = new DateTime(timestampSobre.Year, timestampSobre.Month, timestampSobre.Day, timestampSobre.Hour, timestampSobre.Minute, timestampSobre.Second, timestampSobre.Kind);

                        bool esCaeDeHomologacion = parametrosManager.EsInstalacionDeHomologacion();

                        // Estado is NoEnviado for mass enveloping; otherwise it is Aprobado on a
                        // homologation installation and NoEnviado elsewhere.
                        SobreEmitido sobreEmitidoDgi = new SobreEmitido
                        {
                            ModoDeEnvio = ModosDeEnvio.WebService,
                            EsEnvioADgi = true,
                            IdEmpresa = cfeBase.IdEmpresa,
                            RutReceptor = parametrosManager.GetParametros().RutReceptorDgi,
                            CantidadComprobantes = cfesEmitidosAEnsobrar.Count,
                            RucEmisor = empresa.Rut,
                            FechaHoraSobre = timestampSobre,
                            Estado = isEnsobradoMasivo ? EstadoSobreEmitido.NoEnviado : esCaeDeHomologacion ? EstadoSobreEmitido.Aprobado : EstadoSobreEmitido.NoEnviado
                        };
                        // The envelope row and its links to the CFE ids are stored first; the
                        // bitácora entry and the XML built afterwards read sobreEmitidoDgi.Id.
                        dalServices.InsertSobreEmitido(t, sobreEmitidoDgi, idCfesEmitidosAEnsobrar.ToArray());
                        dalServices.InsertBitacoraSobreEmitido(t, new BitacoraSobreEmitido
                        {
                            IdSobreEmitido = sobreEmitidoDgi.Id,
                            FechaEntrada = DateTime.Now,
                            Usuario = Environment.MachineName,
                            Comentario = BitacoraSobreEmitidoComentarios.Ensobrado
                        });

                        // The certificate is stored as Base64; the decoded bytes are reused for
                        // the receptor envelope.
                        var byteCertificado = Convert.FromBase64String(certificadoFirmaPrimerCfeEmitido.Certificado);
                        sobreEmitidoDgi.Xml = XmlServices.EnvelopeCfeDgi(sobreEmitidoDgi, cfesEnsobrar.ToArray(), byteCertificado);

                        // The XML is saved with a separate update because it is built only after
                        // the row was inserted.
                        dalServices.UpdateSobreEmitidoXml(t, sobreEmitidoDgi);

                        foreach (var cfeEmitido in cfesEmitidosAEnsobrar)
                        {
                            cfeEmitido.IdSobreEmitidoDgi = sobreEmitidoDgi.Id;

                            // On homologation installations outside mass enveloping the DGI status
                            // flags are cleared in memory; UpdateEstadoCfeEmitido below persists
                            // them.
                            if (!isEnsobradoMasivo && esCaeDeHomologacion)
                            {
                                cfeEmitido.RechazadoPorDgi = false;
                                cfeEmitido.Anulado = false;
                                cfeEmitido.ObservadoPorDgi = false;
                                cfeEmitido.EncoladoDgi = false;
                            } 
                        }

                        SobreEmitido sobreEmitidoReceptor = null;

                        // A receptor envelope is created only when the CFEs have an electronic
                        // receptor RUT that is found as a known issuer-receptor.
                        if (!string.IsNullOrEmpty(primerCfeEmitido.RutReceptorElectronico))
                        {
                            var emisorReceptor = dalServices.GetEmisorReceptorByRut(t, primerCfeEmitido.RutReceptorElectronico);

                            if (emisorReceptor != null)
                            {
                                bool emisorTieneUrl = !string.IsNullOrEmpty(emisorReceptor.UrlWebService);

                                // ModoDeEnvio is WebService when the receptor has a URL, otherwise
                                // Pdf when it has an email, otherwise Null. CantidadComprobantes
                                // counts only CFEs with an addendum entry, so it can be lower than
                                // the DGI envelope's count.
                                sobreEmitidoReceptor = new SobreEmitido
                                {
                                    ModoDeEnvio = emisorTieneUrl
                                        ? ModosDeEnvio.WebService
                                        : (string.IsNullOrEmpty(emisorReceptor.Email) ? ModosDeEnvio.Null : ModosDeEnvio.Pdf),
                                    EsEnvioADgi = false,
                                    IdEmpresa = cfeBase.IdEmpresa,
                                    RutReceptor = primerCfeEmitido.RutReceptorElectronico,
                                    RucEmisor = empresa.Rut,
                                    CantidadComprobantes = idsCfesEmitidosConAdenda.Count,
                                    FechaHoraSobre = timestampSobre,
                                    Estado = EstadoSobreEmitido.EnEsperaPorSobreDgi,
                                    IdSobreEmitidoContraparte = sobreEmitidoDgi.Id
                                };
                                // Only CFEs with an addendum entry are linked to the receptor
                                // envelope, though every CFE in the pass gets
                                // IdSobreEmitidoReceptor below.
                                dalServices.InsertSobreEmitido(t, sobreEmitidoReceptor, idsCfesEmitidosConAdenda.ToArray());
                                dalServices.InsertBitacoraSobreEmitido(t, new BitacoraSobreEmitido
                                {
                                    IdSobreEmitido = sobreEmitidoReceptor.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Environment.MachineName,
                                    Comentario = BitacoraSobreEmitidoComentarios.Ensobrado
                                });

                                sobreEmitidoReceptor.Xml = XmlServices.EnvelopeCfeReceptor(sobreEmitidoReceptor, adendas.ToArray(), byteCertificado);

                                dalServices.UpdateSobreEmitidoXml(t, sobreEmitidoReceptor);

                                foreach (var cfeEmitido in cfesEmitidosAEnsobrar)
                                {
                                    cfeEmitido.IdSobreEmitidoReceptor = sobreEmitidoReceptor.Id;
                                }

                                // Links the DGI envelope back to its receptor counterpart,
                                // completing the two-way reference set at creation.
                                sobreEmitidoDgi.IdSobreEmitidoContraparte = sobreEmitidoReceptor.Id;
                                dalServices.UpdateSobreEmitidoIdSobreContraparte(t, sobreEmitidoDgi);
                            }
                        }

                        // Todos los CFEs se ensobraron

                        foreach (var cfeEmitido in cfesEmitidosAEnsobrar)
                        {
                            // Persists envelope ids and any cleared flags, removes the CFE from
                            // the pending list, and records a bitácora entry naming one or both
                            // envelopes.
                            dalServices.UpdateEstadoCfeEmitido(t, cfeEmitido);

                            dalServices.DeleteCfeEmitidoPorEnsobrar(t, cfeEmitido.Id, cfeEmitido.IdEmpresa);

                            string bitacoraComentario = $"Ensobrado DGI: Id={sobreEmitidoDgi.Id}";

                            if (sobreEmitidoReceptor != null)
                            {
                                bitacoraComentario = $"{bitacoraComentario}, Id={sobreEmitidoReceptor.Id} Receptor";
                            }

                            dalServices.InsertBitacoraCfeEmitido(t, new BitacoraCfeEmitido
                            {
                                IdCfeEmitido = cfeEmitido.Id,
                                FechaEntrada = DateTime.Now,
                                Usuario = Environment.MachineName,
                                Comentario = bitacoraComentario
                            }, false);
                        }

                        // Without this commit none of the pass's inserts, updates or deletions are
                        // kept.
                        t.Transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; the caller decides whether to retry.
                logger.Error($"Fúe un error al ensobrar para la empresa '{empresa.Id}'/'{empresa.NombreFantasia}'", ex);

                return false;
            }
        }

        #endregion
    }
}
