/*
 * Runs as a scheduled Quartz job that works through every stored company export-and-elimination
 * process. Each process first exports XML archives one month at a time until its month pointer
 * passes the current date, then deletes that company's data in batches of at most TopDelete rows,
 * one stage per table or group. Execute loads the processes and loops each one, sending it to
 * MigrarXmls or to DeleteProcesoData, which routes to a batch helper by the current stage. Each
 * helper moves the process to the next stage by incrementing EtapaProceso or
 * EtapaProcesoSecundaria when a batch comes back short, so the declared order of those enums is
 * the order of the work. Progress is saved after each pass so a later run resumes where this one
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Entities;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Quartz does not start a second execution of this job while one is still running, so two runs
    /// never advance the same process stages at once.
    /// </summary>
    [DisallowConcurrentExecution()]
    public class TrabajoDeExportacionEliminacionEmpresas : EsqueletoDeTrabajoPlanificable
    {
        #region Variables
        /// <summary>
        /// Batch size for every delete call; a batch that returns fewer rows than this is taken as
        /// the last one for its stage.
        /// </summary>
        public int TopDelete { get; set; }
        /// <summary>
        /// Folder that receives the exported XML files, resolved relative to two directories above
        /// the assembly folder in MigrarXmls.
        /// </summary>
        public string ExpFolder { get; set; }
        /// <summary>
        /// Cache of history periods used by EliminarTablaSecundariaTop; Execute resets it to null
        /// so each run reloads it on first use.
        /// </summary>
        public List<PeriodoHistorificacion> periodos { get; set; }
        #endregion
        #region Override

        /// <summary>
        /// For each process it keeps running passes until the process reaches
        /// ExportacionXmlTerminar or ExportacionXmlTerminarConError, or until the controller says
        /// to stop. Each pass either exports one month or deletes one batch. Run counters,
        /// first-run time and total minutes are then saved. Errors are caught per process so one
        /// failing company does not stop the others.
        /// </summary>
        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                DateTime StartMethodTime = DateTime.Now;
                Logger.Info("Ejecucion exportación-eliminación");
                // deleted is the last batch, deletedAcum the running total for the whole run, and
                // deletedTotal a counter that is reset after each progress log line.
                int deleted = 0;
                int deletedTotal = 0;
                int deletedAcum = 0;
                // The controller is consulted before a process starts and again after every pass;
                // once it answers false, the remaining processes only get their counters updated.
                var cPj = new ControladorDeEjecucionTrabajoPlanificable(context, this);
                bool isExportacion = false;
                periodos = null;
                var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
                // This descriptor is used to read the process list and to save each process; the
                // delete helpers open their own descriptors for the actual deletes.
                using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
                {
                    List<ProcesoExportacionEliminacionEmpresa> procesos = dalServices.GetAllProcesosExportacionEliminacionEmpresa(transactionDescriptor);
                    // A null list means there is nothing to process; the run still logs its
                    // summary below.
                    if (procesos != null)
                    {
                        foreach (ProcesoExportacionEliminacionEmpresa proceso in procesos)
                        {
                            try
                            {
                                DateTime miStartTime = DateTime.Now;
                                if (cPj.ContinuarProcesoActualizacion())
                                {
                                    do
                                    {
                                        // Snapshot of the stage pair and month pointer before the
                                        // pass, compared after it to decide whether anything needs
                                        // saving.
                                        EtapaExportacionEmpresa etapaActual = proceso.EtapaProceso;
                                        EtapaExportacionEmpresaSecundaria etapaSecundariaActual = proceso.EtapaProcesoSecundaria;
                                        DateTime? fechaMesMigrarActual = proceso.FechaMesMigrar;
                                        // While in the export stage each pass handles one month;
                                        // the delete stages are only reached after this stage is
                                        // left.
                                        if (proceso.EtapaProceso == EtapaExportacionEmpresa.ExportacionXmlIniciar)
                                        {
                                            MigrarXmls(proceso);
                                            // If the month pointer is still at or before now, the
                                            // process stays in the export stage and the next pass
                                            // exports the following month. A month whose export
                                            // fails keeps the same pointer, so the next pass tries
                                            // it again. With no pointer, or one in the future,
                                            // export is done and the stage advances by one.
                                            if (proceso.FechaMesMigrar.HasValue ? proceso.FechaMesMigrar.GetValueOrDefault() <= DateTime.Now : false)
                                                isExportacion = true;
                                            else
                                            {
                                                isExportacion = false;
                                                proceso.EtapaProceso += 1;
                                            }
                                        }
                                        else
                                        {
                                            // Delete stages run one batch per pass; the helper
                                            // chosen by the stage decides whether the stage
                                            // advances.
                                            deleted = DeleteProcesoData(proceso);
                                            deletedAcum += deleted;
                                            deletedTotal += deleted;
                                            // Example: with batches of 4000, the log fires after
                                            // the third batch (12000) showing the run total, then
                                            // the counter restarts from zero.
                                            if (deletedTotal >= 10000)
                                            {
                                                Logger.Info(string.Format("Elementos Eliminados: {0}", deletedAcum));
                                                deletedTotal = 0;
                                            }
                                        }
                                        // Saves only when the stage pair or month pointer changed,
                                        // so passes that just delete another batch in the same
                                        // stage cause no write.
                                        if ((proceso.EtapaProceso != etapaActual) || (proceso.EtapaProcesoSecundaria != etapaSecundariaActual) || ((proceso.FechaMesMigrar != fechaMesMigrarActual)))
                                        {
                                            dalServices.UpdateProcesoExportacionEliminacionEmpresa(transactionDescriptor, proceso);
                                        }
                                    } while (((proceso.EtapaProceso != EtapaExportacionEmpresa.ExportacionXmlTerminar) && (proceso.EtapaProceso != EtapaExportacionEmpresa.ExportacionXmlTerminarConError)) && (cPj.ContinuarProcesoActualizacion()));
                                }
                                var miEndTime = DateTime.Now;
                                var tsEjecucionDeProceso = miEndTime.Subtract(miStartTime);

                                // Adds the Minutes component of this process's elapsed span to the
                                // stored total, starting from that value when the total is null.
                                proceso.TiempoTotalEjecucionEnMin = proceso.TiempoTotalEjecucionEnMin == null ? tsEjecucionDeProceso.Minutes : proceso.TiempoTotalEjecucionEnMin + tsEjecucionDeProceso.Minutes;

                                // The finish date is set only on a normal end, not when the
                                // process ended in the error stage.
                                if (proceso.EtapaProceso == EtapaExportacionEmpresa.ExportacionXmlTerminar)
                                    proceso.FechaFinalizacion = DateTime.Now;

                                // A null counter means this is the first run, so it starts at 1.
                                proceso.CantidadEjecuciones = proceso.CantidadEjecuciones == null ? 1 : proceso.CantidadEjecuciones + 1;
                                if (proceso.FechaPrimeraEjecucion == null)
                                    proceso.FechaPrimeraEjecucion = StartMethodTime;

                                // Always saved here, whether or not the loop made progress, so the
                                // counters and dates are persisted.
                                dalServices.UpdateProcesoExportacionEliminacionEmpresa(transactionDescriptor, proceso);
                            }
                            catch (SqlException sqlEx) when (sqlEx.Number == -2)
                            {
                                //Timeout.  
                                Logger.Error("Time out en eliminación de Empresa: " + proceso.IdEmpresa.ToString() + " etapa: " + proceso.EtapaProceso.ToString(), sqlEx);
                            }
                            catch (Exception ex)
                            {
                                // Any other error moves the process to the error stage and saves
                                // it, which takes it out of the loop condition for later passes.
                                Logger.Error("Error en eliminación de Empresa: " + proceso.IdEmpresa.ToString() + " etapa: " + proceso.EtapaProceso.ToString(), ex);
                                //si da algún error lo pongo a terminar con error
                                proceso.EtapaProceso = EtapaExportacionEmpresa.ExportacionXmlTerminarConError;
                                if (proceso.FechaPrimeraEjecucion == null)
                                    proceso.FechaPrimeraEjecucion = StartMethodTime;

                                dalServices.UpdateProcesoExportacionEliminacionEmpresa(transactionDescriptor, proceso);
                            }
                        }
                    }
                }

                var EndMethodTime = DateTime.Now;
                var ts = EndMethodTime.Subtract(StartMethodTime);
                // Hours, minutes, seconds and hundredths; dividing milliseconds by 10 turns 456 ms
                // into 45.
                string elapsedTime = String.Format(Consts.formatoTiempoTrabajoPlanif, ts.Hours, ts.Minutes,
                    ts.Seconds, ts.Milliseconds / 10);
                Logger.Info($"{Consts.ExpElimEc}{String.Format(Consts.ExpElimEd, deletedAcum)} -- Inicio: {StartMethodTime.ToString(Consts.formatoFehaYMinutosVisualizacionTablas)} -- Fin: {EndMethodTime.ToString(Consts.formatoFehaYMinutosVisualizacionTablas)} -- Duración: {elapsedTime}");
            }
            catch (Exception ex)
            {
                // Errors raised outside the per-process catch, such as loading the DAL or the
                // process list, end the whole run and are only logged.
                Logger.Error(Consts.ExpElimEe, ex);
            }
        }
        #endregion
        /// <summary>
        /// Exports one calendar month for the company starting at its month pointer and moves the
        /// pointer forward a month only when the export reports success.
        /// </summary>
        private void MigrarXmls(ProcesoExportacionEliminacionEmpresa proceso)
        {
            // Without a stored month the export starts at the current moment instead of a month
            // start.
            DateTime startDate = proceso.FechaMesMigrar ?? DateTime.Now;
            // The range ends one day before the same day of the next month; a start on the 1st of
            // a 30-day month ends on the 30th.
            var xmlExportDGI = new ExportacionXml
            {
                IdEmpresa = proceso.IdEmpresa,
                FechaFrom = startDate,
                FechaTo = startDate.AddMonths(1).AddDays(-1),
                Estado = EstadoExportacionXml.Pendiente,
                Tipo = TipoExportacionXml.Todo,
                FechaExportacion = DateTime.Now
            };

            // The export root is derived from where the executing assembly lives; the application
            // base directory is used when no directory can be obtained from it.
            string basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(basePath))
            {
                basePath = AppDomain.CurrentDomain.BaseDirectory;
            }

            // Ensure basePath ends with a directory separator
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // Combine the base path with the relative path
            basePath = Path.GetFullPath(basePath + "..\\" + "..\\");
            var folderPath = Path.Combine(basePath, ExpFolder);

            // The result decides whether the month pointer moves; the process stage itself is
            // changed only in Execute.
            bool generado = new ExportacionXmlTask().GenerarExportacionXml(xmlExportDGI, DalFactoryProvider.GetInstance().GetDalServices(), true, folderPath);
            if (generado)
            {
                //se genero el mes correctamente, pasamos a migrar el siguiente
                proceso.FechaMesMigrar = xmlExportDGI.FechaFrom.AddMonths(1); //cambio el rango de fechas
            }
        }

        #region Metodos privados

        /// <summary>
        /// Picks the delete routine for the current primary stage and returns the number of rows it
        /// removed in this batch, which Execute adds to its totals.
        /// </summary>
        private int DeleteProcesoData(ProcesoExportacionEliminacionEmpresa proceso)
        {
            int result = 0;

            switch (proceso.EtapaProceso)
            {
                // These primary stages each hold a sequence of secondary stages, all handled by
                // EliminarTablaSecundariaPorDGITop according to EtapaProcesoSecundaria.
                case EtapaExportacionEmpresa.EliminacionDatosLocalSecundario:
                case EtapaExportacionEmpresa.EliminacionDocumentosCylarix:
                case EtapaExportacionEmpresa.EliminacionRegistrosCFELocal:
                case EtapaExportacionEmpresa.EliminacionDatosCFEManager:
                case EtapaExportacionEmpresa.EliminacionDatosCuentaParametrica:
                case EtapaExportacionEmpresa.EliminacionDocumentosCDN:
                case EtapaExportacionEmpresa.EliminacionDatosCfeEmisionCatalogo:
                case EtapaExportacionEmpresa.EliminacionReferencias:
                case EtapaExportacionEmpresa.EliminacionSoporteDocumental:
                case EtapaExportacionEmpresa.EliminacionConfigParametricaSE:
                case EtapaExportacionEmpresa.EliminacionDatosCfeEmisionRCTrabajo:
                case EtapaExportacionEmpresa.EliminacionDatosCfeRecepcionWorkflow:
                case EtapaExportacionEmpresa.EliminacionDifenciaMoneda:
                case EtapaExportacionEmpresa.EliminacionSobreEmitidoReferencia:
                case EtapaExportacionEmpresa.EliminacionConfigExportacionContableAgendamiento:
                case EtapaExportacionEmpresa.EliminacionPreciosCotizacion:
                case EtapaExportacionEmpresa.EliminacionCuentasUsuario:
                    result = EliminarTablaSecundariaPorDGITop(proceso);
                    break;
                // Uses the user-log delete, which advances the primary stage on a short batch.
                case EtapaExportacionEmpresa.EliminacionConfigParametricaBitacoraUsuario:
                    result = EliminarBitacoraPorUsuario(proceso, TopDelete);
                    break;
                // Removes the company itself in batches through EliminarEmpresa.
                case EtapaExportacionEmpresa.EliminacionTablasMultiBD:
                    result = EliminarEmpresaConTop(proceso, TopDelete);
                    break;
                // Returns 0 without moving any stage.
                case EtapaExportacionEmpresa.EliminacionEmpresasFinalizadas:
                    result = 0;
                    break;

                default:
                    // Every other stage deletes from a table named after the stage, with the
                    // prefix EliminacionDatos removed; a stage named EliminacionDatosX deletes
                    // from X, and a name without that prefix is used in full. A stage value with
                    // no enum name gives null and the Replace call throws, which Execute's
                    // per-process catch turns into the error stage.
                    string nombreTabla = Enum.GetName(typeof(EtapaExportacionEmpresa), proceso.EtapaProceso).Replace("EliminacionDatos", "");
                    result = DeleteTableTop(proceso, nombreTabla);
                    break;
            }
            return result;
        }



        /// <summary>
        /// Deletes one batch of company rows and moves the primary stage on when the batch is
        /// short. The descriptor is disposed in the finally block even when the delete throws.
        /// </summary>
        private int EliminarEmpresaConTop(ProcesoExportacionEliminacionEmpresa proceso, int top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            var tran = dalServices.GetTransactionDescriptor();

            try
            {
                int result = dalServices.EliminarEmpresa(tran, proceso, TopDelete);
                if (result < TopDelete) proceso.EtapaProceso += 1;

                return result;
            }
            finally
            {
                if (tran != null) ((IDisposable)tran).Dispose();
            }
        }
        /// <summary>
        /// Tries the history periods in list order, each with its own connection string, and
        /// returns the first non-zero batch it finds. A short batch, an empty period list, or no
        /// rows in any period moves the secondary stage on. Failures are logged and rethrown as
        /// ApplicationException carrying only the message text.
        /// </summary>
        private int EliminarTablaSecundariaTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla)
        {
            int result = 0;

            // Inicializar y obtener periodos si no están listos
            if (periodos == null)
            {
                // Loaded once per run and then reused for every later call in that run, because
                // Execute clears the field before processing starts.
                periodos = PeriodoHistorificacion.GetAll();

                if (periodos == null || periodos.Count == 0)
                {
                    proceso.EtapaProcesoSecundaria += 1; // Cambiar de etapa si no hay períodos definidos
                    return result;
                }
            }

            // Procesar la eliminación en lotes para cada período
            foreach (var periodo in periodos)
            {
                try
                {
                    var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
                    using (var transactionDescriptor = dalServices.GetTransactionDescriptor(false, periodo.ConnectionString))
                    {
                        var deletedCount = dalServices.EliminarTabla(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, false, null, null, null);

                        // A non-zero batch smaller than TopDelete means this period is finished,
                        // so the secondary stage moves on.
                        if (deletedCount != 0 && deletedCount < TopDelete)
                        {
                            proceso.EtapaProcesoSecundaria += 1;
                            return deletedCount;
                        }

                        // A full batch leaves the stage as it is, so the next pass starts again
                        // from the first period.
                        if (deletedCount != 0)
                        {
                            return deletedCount;
                            
                        }

                    }
                    
                }
                catch (Exception ex)
                {
                    Logger.Error("Error al eliminar datos del período", ex);
                    throw new ApplicationException($"Error al eliminar datos del período: {ex.Message}");
                }

                
            }

            // Cambiar a la siguiente etapa después de eliminar de todos los períodos
            proceso.EtapaProcesoSecundaria += 1;
            return result;
        }


        /// <summary>
        /// Deletes one batch from the named table for the company and returns the count. A short
        /// batch advances the secondary stage when isDependant is true, otherwise the primary one.
        /// With TopDelete 500 and 1200 rows the calls return 500, 500, 200 and the stage moves on
        /// after the third. With exactly 1000 rows a fourth call is not needed: the third returns
        /// 0, which is short, and the stage moves on.
        /// </summary>
        private int DeleteTableTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, bool isDependant = false, string cargarDependencias = null, string cargarDependencias1 = null, string EliminarPorId = "Id")
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarTabla(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, isDependant, cargarDependencias, cargarDependencias1, EliminarPorId);
                if (deleted < TopDelete)
                {
                    if (isDependant)
                        proceso.EtapaProcesoSecundaria += 1;
                    else
                        proceso.EtapaProceso += 1;
                }

                return deleted;
            }
        }

        /// <summary>
        /// Same batch-and-advance rule as DeleteTableTop, using the EliminarCaja delete.
        /// </summary>
        private int EliminarCajaTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, bool isDependant = false, string cargarDependencias = null, string cargarDependencias1 = null)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarCaja(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, isDependant, cargarDependencias, cargarDependencias1);
                if (deleted < TopDelete)
                {
                    if (isDependant)
                        proceso.EtapaProcesoSecundaria += 1;
                    else
                        proceso.EtapaProceso += 1;
                }

                return deleted;
            }
        }

        /// <summary>
        /// Same batch-and-advance rule as DeleteTableTop, using the report-version delete.
        /// </summary>
        private int EliminarVersionReporteTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, bool isDependant = false, string cargarDependencias = null, string cargarDependencias1 = null)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarVersionReporte(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, isDependant, cargarDependencias, cargarDependencias1);
                if (deleted < TopDelete)
                {
                    if (isDependant)
                        proceso.EtapaProcesoSecundaria += 1;
                    else
                        proceso.EtapaProceso += 1;
                }

                return deleted;
            }
        }


        /// <summary>
        /// Passes the whole process to the DAL and, on a short batch, moves only the secondary
        /// stage.
        /// </summary>
        private int EliminarSobreEmitidoReferenciaCruzadaTop(ProcesoExportacionEliminacionEmpresa proceso, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarSobreEmitidoReferenciaCruzada(transactionDescriptor, proceso, TopDelete);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
        }

        /// <summary>
        /// Same pattern as the cross-reference delete: one batch for the process, secondary stage
        /// moves on a short batch.
        /// </summary>
        private int EliminarAlcanceVisionEmpresasTop(ProcesoExportacionEliminacionEmpresa proceso, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarAlcanceVisionEmpresas(transactionDescriptor, proceso, TopDelete);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
        }
        /// <summary>
        /// Same pattern: one batch of user/company-field rows, secondary stage moves on a short
        /// batch.
        /// </summary>
        private int EliminarUsuarioCampoRutEmpresaTop(ProcesoExportacionEliminacionEmpresa proceso, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarUsuarioCampoRutEmpresa(transactionDescriptor, proceso, TopDelete);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
        }



        /// <summary>
        /// One batch of user-log rows for the process; a short batch moves the primary stage.
        /// </summary>
        private int EliminarBitacoraPorUsuario(ProcesoExportacionEliminacionEmpresa proceso, int top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarBitacoraUsuario(transactionDescriptor, proceso, TopDelete);
                if (deleted < TopDelete) proceso.EtapaProceso += 1;

                return deleted;
            }
        }

        /// <summary>
        /// Routes the current secondary stage to a delete routine. The table name comes from the
        /// secondary stage name with EliminacionDatos removed, the same way as the primary default
        /// case.
        /// </summary>
        private int EliminarTablaSecundariaPorDGITop(ProcesoExportacionEliminacionEmpresa proceso)
        {
            string nombreTabla = Enum.GetName(typeof(EtapaExportacionEmpresaSecundaria),
                proceso.EtapaProcesoSecundaria).Replace("EliminacionDatos", "");

            switch (proceso.EtapaProcesoSecundaria)
            {
                // These stages delete by table name with isDependant set and the table name passed
                // as the first dependency, so a short batch moves only the secondary stage.
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionClienteXDGI: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionClienteIDDocXDGI://sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionWorkflowXDGI: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSalidaSafe: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSalidaArchivo: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSenales: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEnvioCorreoDGI: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEnvioCorreoDestinatario: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionDocumentoParser: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionReferenciasDeComprobantesReferenciados://sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionDetalleComprobanteReferenciado:
                case EtapaExportacionEmpresaSecundaria.EliminacionReferenciasDeComprobantes://sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionReferenciaComprobanteProv://sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionReferenciaComprobanteReferenciadoProv: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionReferenciaComprobante://sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionPrecioDTFE: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionTotalDGI:
                case EtapaExportacionEmpresaSecundaria.EliminacionDetalleDGICabezales: //tiene dependencia con la tabla DetalleDgi
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSalidaPDF: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSalidaXML: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiRechazosInternosRespuesta: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiRechazosInternos: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiRespuestaDGI: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSolicitudesRespaldo: //sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSobresEmitidos:
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiDetalleComprobantesReferenciados:
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiAjustesPorRedondeo://sin dependencias
                case EtapaExportacionEmpresaSecundaria.EliminacionSobreEmitidos:
                    int deleted = DeleteTableTop(proceso, nombreTabla, true, nombreTabla);

                    return deleted;

                // Passes the table and the table name plus "Ex" as the two dependencies and
                // deletes by IdComprobante instead of Id; a table X uses XEx.
                case EtapaExportacionEmpresaSecundaria.EliminacionDetalleComprobanteXDgi: //1ro se eliminan los que tiene dependencia con esta tabla
                    int deletedAhora = DeleteTableTop(proceso, nombreTabla, true, nombreTabla, $"{nombreTabla}Ex", EliminarPorId: "IdComprobante");

                    return deletedAhora;

                // These stages use the DGI-window delete with isEmision false; a short batch moves
                // the secondary stage.
                case EtapaExportacionEmpresaSecundaria.EliminacionDetalleDgiCabezales: //2do se elimina la tabla que dependia
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiSobresEmitidosReferenciaCruzada:
                    return EliminarTablaRootPorDGI(proceso, nombreTabla, false);

                //ETAPAS PROVEEDOR
                case EtapaExportacionEmpresaSecundaria.EliminacionComprobanteProv:
                // The supplier stages call DeleteTableTop with isDependant false, so a short batch
                // advances the primary stage rather than the secondary one.
                case EtapaExportacionEmpresaSecundaria.EliminacionComprobanteXDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionClienteXDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionIdDocXDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionWorkflowXDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionCamposRCXDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionValidacionEmailXDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionEnvioCorreoDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionParserProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionEnvioCorreoDestinatarioProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionRespuestaDGIProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionEmisionProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiRechazosInternosProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionEmiRechazosInternosRespuestaProv:
                case EtapaExportacionEmpresaSecundaria.EliminacionDetalleComprobanteProv:

                    int eliminado = DeleteTableTop(proceso, nombreTabla, false, EliminarPorId: "Id");

                    return eliminado;

                case EtapaExportacionEmpresaSecundaria.EliminacionUsuarios: //1ro se eliminan los Usuarios
                    // Before deleting users, the company's links to price list, validator configs
                    // and mail templates are cleared and saved; when the company is not found this
                    // step is skipped and deletion still runs.
                    Empresa empresa = Empresa.Get(proceso.IdEmpresa);
                    if (empresa != null)
                    {
                        //eliminar las referencias a config validadores
                        empresa.IdListaPrecios = null;
                        empresa.IdConfigValidadorCabVsDet = null;
                        empresa.IdConfigValidadorCabVsDetCfeRecibido = null;
                        empresa.IdConfigValidadorImpuestos = null;
                        empresa.IdConfigValidadorImpuestosCfeRecibido = null;
                        empresa.IdConfigValidadorTotales = null;
                        empresa.IdConfigValidadorTotalesCfeRecibido = null;
                        empresa.IdPlantillaCorreo = null;
                        empresa.IdPlantillaCorreoEstadoCuenta = null;
                        empresa.Update();
                    }

                    // DeleteTableTop moves the primary stage on a short batch; this stage moves
                    // only the secondary one.
                    EtapaExportacionEmpresa etapaProceso = proceso.EtapaProceso;
                    int deletedAntes = DeleteTableTop(proceso, nombreTabla, false);
                    proceso.EtapaProceso = etapaProceso;
                    if (deletedAntes < TopDelete)
                        proceso.EtapaProcesoSecundaria += 1;

                    return deletedAntes;

                default:
                    // Any other secondary stage deletes with isDependant false, so a short batch
                    // advances the primary stage.
                    return DeleteTableTop(proceso, nombreTabla, false);
            }
        }

        /// <summary>
        /// Deletes one batch through the DGI-window routine for the process and moves only the
        /// secondary stage on a short batch.
        /// </summary>
        private int EliminarTablaRootPorDGI(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, bool isEmision = false, string cargarDependencias = null, string cargarDependencias1 = null)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarTablaVentanaDgi(transactionDescriptor, proceso, TopDelete, nombreTabla, isEmision, cargarDependencias, cargarDependencias1);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
        }






        /// <summary>
        /// Deletes one batch of balance rows of the given reference type for the company; a short
        /// batch moves the secondary stage.
        /// </summary>
        private int EliminarSaldoTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, TipoReferencia tipoRef, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarSaldo(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, tipoRef);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
        }
        /// <summary>
        /// Supplier-side version of EliminarSaldoTop with the same batch-and-advance rule.
        /// </summary>
        private int EliminarSaldoProvTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, TipoReferencia tipoRef, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor())
            {
                int deleted = dalServices.EliminarSaldoProv(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, tipoRef);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
        }

        /// <summary>
        /// Deletes one batch of movements by document of the given reference type; the descriptor
        /// is disposed in the finally block even when the delete throws.
        /// </summary>
        private int EliminarMovimientoPorComprobanteTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, TipoReferencia tipoRef, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            var transactionDescriptor = dalServices.GetTransactionDescriptor();
            try
            {
                int deleted = dalServices.EliminarMovimientoPorComprobante(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, tipoRef);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
            finally
            {
                if (transactionDescriptor != null) ((IDisposable)transactionDescriptor).Dispose();
            }
        }

        /// <summary>
        /// Supplier-side version of EliminarMovimientoPorComprobanteTop with the same rule and
        /// disposal.
        /// </summary>
        private int EliminarMovimientoPorComprobanteProvTop(ProcesoExportacionEliminacionEmpresa proceso, string nombreTabla, TipoReferencia tipoRef, int Top)
        {
            var dalServices = (IDalServices)DalFactoryProvider.GetInstance().GetDalServices();
            var transactionDescriptor = dalServices.GetTransactionDescriptor();
            try
            {
                int deleted = dalServices.EliminarMovimientoPorComprobanteProv(transactionDescriptor, proceso.IdEmpresa, TopDelete, nombreTabla, tipoRef);
                if (deleted < TopDelete)
                    proceso.EtapaProcesoSecundaria += 1;

                return deleted;
            }
            finally
            {
                if (transactionDescriptor != null) ((IDisposable)transactionDescriptor).Dispose();
            }
        }


        #endregion
    }
}
