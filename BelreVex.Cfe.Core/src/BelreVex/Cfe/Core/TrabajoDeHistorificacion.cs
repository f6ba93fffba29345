/*
 * Moves old compressed XML records from the main database into per-period archive databases, as a
 * Quartz job. Execute first runs five resumable backfills over ID ranges, each kept as a pair of
 * system parameters. It then copies the company list into each period's database. Next it calls
 * ProcesarTablasComprimidas over and over until that period has nothing left to move or the
 * execution controller says to stop. Each call moves one batch from the first of five tables that
 * still has rows. A successful run with moved rows is recorded as an EjecucionHistorificada.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using Quartz;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core
{
  /// <summary>
  /// Quartz will not start this job again while an instance of the same job definition is still
  /// running, so two runs never move the same batches at once.
  /// </summary>
  [DisallowConcurrentExecution]
  public class TrabajoDeHistorificacion : EsqueletoDeTrabajoPlanificable
  {
    /// <summary>
    /// Backing field for TopDelete; hidden from the debugger's variable view.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _topDelete;

    /// <summary>
    /// Backing field for empresasMigradas; Execute replaces it with a new empty dictionary at the
    /// start of every run.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<int, string> _empresasMigradas;

    #region Propiedades

    /// <summary>
    /// Cantidad de registros a borrar (top)
    /// </summary>
    public int TopDelete
    {
      // Its value is passed unchanged as the last argument of every GetUltimos... query in
      // ProcesarTablasComprimidas; nothing in this class assigns it.
      get { return _topDelete; }
      set { _topDelete = value; }
    }

    public Dictionary<int, string> empresasMigradas
    {
      get { return _empresasMigradas; }
      set { _empresasMigradas = value; }
    }

    #endregion


    /// <summary>
    /// Implementa la tarea del trabajo planificado.
    /// </summary>
    /// <param name="context">Configuración de planificación y/o disparo del trabajo planificado</param>
    public override void Execute(IJobExecutionContext context)
    {
      try
      {
        // Reset per run so entries from an earlier execution are not carried over.
        empresasMigradas = new Dictionary<int, string>();

        // Start time used for the duration string, the saved execution record and the final log
        // line.
        var fechaInicioEjecucion = DateTime.Now;

        Logger.Info("INICIANDO HISTORIFICACION");

        //Obtiene las empresas para registrarlas en la base de cada período
        List<Empresa> LasEmpresas = global::BelreVex.Cfe.Common.Entities.Empresa.GetAll();
        // One table with the Id, name and Rut of every company, built once and reused for each
        // period's database.
        DataRow row;
        DataTable dt = new DataTable();
        dt.Columns.Add(new DataColumn("IdEmpresa", Type.GetType("System.Int32")));
        dt.Columns.Add(new DataColumn("RazonSocial", Type.GetType("System.String")));
        dt.Columns.Add(new DataColumn("Rut", Type.GetType("System.String")));
        foreach (Empresa empresa in LasEmpresas)
        {
          row = dt.NewRow();
          row["IdEmpresa"] = empresa.Id;
          row["RazonSocial"] = empresa.RazonSocial;
          row["Rut"] = empresa.Rut;
          dt.Rows.Add(row);
        }

        // The controller is built from the Quartz context and this job, and its
        // ContinuarProcesoActualizacion is asked before the first batch and after every batch. A
        // false answer ends the current loop early without losing progress already committed.
        var contextoDeEjecucionTrabajoPlanificable = new ControladorDeEjecucionTrabajoPlanificable(context, this);

        #region CFEEMITIDO

        // Each backfill is driven by two parameters: a fixed upper ID captured on the first run,
        // and the last ID reached so far, which starts at "0".
        var parametroMaxIdCfeEmitido = ParametroNvDeSistema.Get("IdMaxLoteHistorificacionCfeEmitido");
        var parametroUltimoIdCfeEmitidoMigrado = ParametroNvDeSistema.Get("ÚltimoCfeEmitidoMigrado");
        // If either parameter is absent, the upper bound is taken from the current highest ID and
        // both parameters are created. Later runs reuse that stored bound, so rows added
        // afterwards are outside this backfill.
        if (parametroMaxIdCfeEmitido == null || parametroUltimoIdCfeEmitidoMigrado == null)
        {
          var maxId = "";
          // Read-only descriptor (false) used just to fetch the highest existing ID before any
          // update starts.
          using (var td = DalServices.GetTransactionDescriptor(false))
          {
            maxId = DalServices.GetUltimoIdCfeEmitido(td).ToString();
          }

          parametroMaxIdCfeEmitido = new ParametroNvDeSistema()
          {
            Nombre = "IdMaxLoteHistorificacionCfeEmitido",
            Valor = maxId
          };
          parametroMaxIdCfeEmitido.Insert();

          parametroUltimoIdCfeEmitidoMigrado = new ParametroNvDeSistema()
          {
            Nombre = "ÚltimoCfeEmitidoMigrado",
            Valor = "0"
          };
          parametroUltimoIdCfeEmitidoMigrado.Insert();
        }
        // Both values are stored as text and parsed as Int64. Once the saved progress equals or
        // passes the bound, the whole block is skipped on every later run.
        if (Int64.Parse(parametroUltimoIdCfeEmitidoMigrado.Valor) < Int64.Parse(parametroMaxIdCfeEmitido.Valor))
        {
          // lastIdBd is the ID before the current batch; idmigrado is the cursor that each batch
          // advances.
          Int64 lastIdBd = Int64.Parse(parametroUltimoIdCfeEmitidoMigrado.Valor);
          Int64 idmigrado = Int64.Parse(parametroUltimoIdCfeEmitidoMigrado.Valor);
          if (contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion())
          {
            do
            {
              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // The call receives the ID reached so far and returns the ID it got up to, which
                // becomes the start of the next batch. Each batch is committed on its own, so an
                // interruption keeps the batches already done.
                idmigrado = DalServices.ActualizarFechaFirmaXmlComprimidos(td, idmigrado);
                td.Transaction.Commit();
              }

              // lastIdBd is reset after every batch, so this logs only when a single batch
              // advances by 10000 or more. For example, 0 to 12000 logs once, while steps of 5000
              // never log.
              if (idmigrado - lastIdBd >= 10000)
              {
                Logger.Info(
                  string.Format("Último updateado hasta ID {0}, seguimos hasta {1}", lastIdBd, idmigrado));
              }
              lastIdBd = idmigrado;
            } while (idmigrado < Int64.Parse(parametroMaxIdCfeEmitido.Valor) &&
                     contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion());
          }

          // Progress is saved only after the loop ends. If an exception escapes the loop, this
          // update is skipped and the next run resumes from the previously saved ID.
          parametroUltimoIdCfeEmitidoMigrado.Valor = idmigrado.ToString();
          parametroUltimoIdCfeEmitidoMigrado.Update();
        }

        #endregion

        #region CFEPARAFIRMAR

        // Fecha de firma bitacora para firmar
        var parametroMaxIdBitacoraCfeParaFirmar = ParametroNvDeSistema.Get("IdMaxLoteHistorificacionBitacoraParaFirmar");
        // Same bound-and-cursor scheme as the CFEEMITIDO block, applied to the to-sign log table
        // with its own pair of parameters.
        var parametroUltimoIdBitacoraCfeParaFirmar = ParametroNvDeSistema.Get("ÚltimoBitacoraParaFirmarMigrado");
        // Missing parameters are created with the current highest log ID as the bound and "0" as
        // the starting point.
        if (parametroMaxIdBitacoraCfeParaFirmar == null || parametroUltimoIdBitacoraCfeParaFirmar == null)
        {
          var maxId = "";
          using (var td = DalServices.GetTransactionDescriptor(false))
          {
            maxId = DalServices.GetUltimoIdBitacoraCfeParaFirmar(td).ToString();
          }

          parametroMaxIdBitacoraCfeParaFirmar = new ParametroNvDeSistema()
          {
            Nombre = "IdMaxLoteHistorificacionBitacoraParaFirmar",
            Valor = maxId
          };
          parametroMaxIdBitacoraCfeParaFirmar.Insert();

          parametroUltimoIdBitacoraCfeParaFirmar = new ParametroNvDeSistema()
          {
            Nombre = "ÚltimoBitacoraParaFirmarMigrado",
            Valor = "0"
          };
          parametroUltimoIdBitacoraCfeParaFirmar.Insert();
        }
        // Skipped once the saved cursor has reached the stored bound.
        if (Int64.Parse(parametroUltimoIdBitacoraCfeParaFirmar.Valor) < Int64.Parse(parametroMaxIdBitacoraCfeParaFirmar.Valor))
        {
          Int64 lastIdBd = Int64.Parse(parametroUltimoIdBitacoraCfeParaFirmar.Valor);
          Int64 idmigrado = Int64.Parse(parametroUltimoIdBitacoraCfeParaFirmar.Valor);
          if (contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion())
          {
            do
            {
              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Returns the ID reached by this batch; that value feeds the next call and the
                // final saved cursor.
                idmigrado = DalServices.ActualizarFechaFirmaBitacoraCfeParaFirmar(td, idmigrado);
                td.Transaction.Commit();
              }

              // Logs only when one batch moves the cursor by at least 10000.
              if (idmigrado - lastIdBd >= 10000)
              {
                Logger.Info(
                  string.Format("Último de BitacoraCfeParaFirmar updateado hasta ID {0}, seguimos hasta {1}", lastIdBd,
                    idmigrado));
              }

              lastIdBd = idmigrado;
            } while (idmigrado < Int64.Parse(parametroMaxIdBitacoraCfeParaFirmar.Valor) &&
                     contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion());
          }

          // Persists how far this backfill got so the next run continues from there.
          parametroUltimoIdBitacoraCfeParaFirmar.Valor = idmigrado.ToString();
          parametroUltimoIdBitacoraCfeParaFirmar.Update();
        }

        #endregion

        #region SOBREEMITIDO

        // Third backfill, over issued envelopes, with its own bound and cursor parameters.
        var parametroMaxIdSobreEmitido = ParametroNvDeSistema.Get("IdMaxLoteHistorificacionSobreEmitido");
        var parametroUltimoIdSobreEmitidoMigrado = ParametroNvDeSistema.Get("ÚltimoSobreEmitidoMigrado");
        // First run: capture the highest envelope ID as the bound and start the cursor at "0".
        if (parametroMaxIdSobreEmitido == null || parametroUltimoIdSobreEmitidoMigrado == null)
        {
          var maxId = "";
          using (var td = DalServices.GetTransactionDescriptor(false))
          {
            maxId = DalServices.GetUltimoIdSobreEmitido(td).ToString();
          }

          parametroMaxIdSobreEmitido = new ParametroNvDeSistema()
          {
            Nombre = "IdMaxLoteHistorificacionSobreEmitido",
            Valor = maxId
          };
          parametroMaxIdSobreEmitido.Insert();

          parametroUltimoIdSobreEmitidoMigrado = new ParametroNvDeSistema()
          {
            Nombre = "ÚltimoSobreEmitidoMigrado",
            Valor = "0"
          };
          parametroUltimoIdSobreEmitidoMigrado.Insert();
        }
        // Nothing to do when the cursor already equals or exceeds the bound.
        if (Int64.Parse(parametroUltimoIdSobreEmitidoMigrado.Valor) < Int64.Parse(parametroMaxIdSobreEmitido.Valor))
        {
          Int64 lastIdBd = Int64.Parse(parametroUltimoIdSobreEmitidoMigrado.Valor);
          Int64 idmigrado = Int64.Parse(parametroUltimoIdSobreEmitidoMigrado.Valor);
          if (contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion())
          {
            do
            {
              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Each call works forward from idmigrado and returns the new cursor, committed per
                // batch.
                idmigrado = DalServices.ActualizarFechaHoraSobresEmitidosXmlComprimidos(td, idmigrado);
                td.Transaction.Commit();
              }

              // Same per-batch 10000-ID logging threshold as the other backfills.
              if (idmigrado - lastIdBd >= 10000)
              {
                Logger.Info(
                  string.Format("Último SobreEmitido updateado hasta ID {0}, seguimos hasta {1}", lastIdBd, idmigrado));
              }
              lastIdBd = idmigrado;
            } while (idmigrado < Int64.Parse(parametroMaxIdSobreEmitido.Valor) &&
                     contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion());
          }

          // Saved after the loop, including when it stopped because the controller said not to
          // continue.
          parametroUltimoIdSobreEmitidoMigrado.Valor = idmigrado.ToString();
          parametroUltimoIdSobreEmitidoMigrado.Update();
        }

        #endregion

        #region CFERECIBIDO

        // Fourth backfill, over received CFEs, using the same parameter pattern.
        var parametroMaxIdCfeRecibido = ParametroNvDeSistema.Get("IdMaxLoteHistorificacionCfeRecibido");
        var parametroUltimoIdCfeRecibidoMigrado = ParametroNvDeSistema.Get("ÚltimoCfeRecibidoMigrado");
        // Creates both parameters when either is missing, taking the current highest received-CFE
        // ID as the bound.
        if (parametroMaxIdCfeRecibido == null || parametroUltimoIdCfeRecibidoMigrado == null)
        {
          var maxId = "";
          using (var td = DalServices.GetTransactionDescriptor(false))
          {
            maxId = DalServices.GetUltimoIdCfeRecibido(td).ToString();
          }

          parametroMaxIdCfeRecibido = new ParametroNvDeSistema()
          {
            Nombre = "IdMaxLoteHistorificacionCfeRecibido",
            Valor = maxId
          };
          parametroMaxIdCfeRecibido.Insert();

          parametroUltimoIdCfeRecibidoMigrado = new ParametroNvDeSistema()
          {
            Nombre = "ÚltimoCfeRecibidoMigrado",
            Valor = "0"
          };
          parametroUltimoIdCfeRecibidoMigrado.Insert();
        }
        // Runs only while saved progress is below the bound.
        if (Int64.Parse(parametroUltimoIdCfeRecibidoMigrado.Valor) < Int64.Parse(parametroMaxIdCfeRecibido.Valor))
        {
          Int64 lastIdBd = Int64.Parse(parametroUltimoIdCfeRecibidoMigrado.Valor);
          Int64 idmigrado = Int64.Parse(parametroUltimoIdCfeRecibidoMigrado.Valor);
          if (contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion())
          {
            do
            {
              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Advances the cursor one committed batch at a time.
                idmigrado = DalServices.ActualizarFechaHoraAltaSobreCfeRecibidosXmlComprimidos(td, idmigrado);
                td.Transaction.Commit();
              }

              // Logs only when a single batch covers 10000 or more IDs.
              if (idmigrado - lastIdBd >= 10000)
              {
                Logger.Info(
                  string.Format("Último CfeRecibido updateado hasta ID {0}, seguimos hasta {1}", lastIdBd, idmigrado));
              }
              lastIdBd = idmigrado;
            } while (idmigrado < Int64.Parse(parametroMaxIdCfeRecibido.Valor) &&
                     contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion());
          }

          // Stores the cursor reached by this run.
          parametroUltimoIdCfeRecibidoMigrado.Valor = idmigrado.ToString();
          parametroUltimoIdCfeRecibidoMigrado.Update();
        }

        #endregion

        #region SOBRERECIBIDO

        // Fifth and last backfill, over received envelopes.
        var parametroMaxIdSobreRecibido = ParametroNvDeSistema.Get("IdMaxLoteHistorificacionSobreRecibido");
        var parametroUltimoIdSobreRecibidoMigrado = ParametroNvDeSistema.Get("ÚltimoSobreRecibidoMigrado");
        // First run: record the highest received-envelope ID and a cursor of "0".
        if (parametroMaxIdSobreRecibido == null || parametroUltimoIdSobreRecibidoMigrado == null)
        {
          var maxId = "";
          using (var td = DalServices.GetTransactionDescriptor(false))
          {
            maxId = DalServices.GetUltimoIdSobreRecibido(td).ToString();
          }

          parametroMaxIdSobreRecibido = new ParametroNvDeSistema()
          {
            Nombre = "IdMaxLoteHistorificacionSobreRecibido",
            Valor = maxId
          };
          parametroMaxIdSobreRecibido.Insert();

          parametroUltimoIdSobreRecibidoMigrado = new ParametroNvDeSistema()
          {
            Nombre = "ÚltimoSobreRecibidoMigrado",
            Valor = "0"
          };
          parametroUltimoIdSobreRecibidoMigrado.Insert();
        }
        // Skipped once the cursor has caught up with the stored bound.
        if (Int64.Parse(parametroUltimoIdSobreRecibidoMigrado.Valor) < Int64.Parse(parametroMaxIdSobreRecibido.Valor))
        {
          Int64 lastIdBd = Int64.Parse(parametroUltimoIdSobreRecibidoMigrado.Valor);
          Int64 idmigrado = Int64.Parse(parametroUltimoIdSobreRecibidoMigrado.Valor);
          if (contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion())
          {
            do
            {
              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Returns the cursor after this batch; committed before the next one starts.
                idmigrado = DalServices.ActualizarFechaHoraAltaSobresRecibidosXmlComprimidos(td, idmigrado);
                td.Transaction.Commit();
              }

              // Log threshold compares only this batch's advance, not the run total.
              if (idmigrado - lastIdBd >= 10000)
              {
                Logger.Info(string.Format("Último SobreRecibido updateado hasta ID {0}, seguimos hasta {1}", lastIdBd,
                  idmigrado));
              }
              lastIdBd = idmigrado;
            } while (idmigrado < Int64.Parse(parametroMaxIdSobreRecibido.Valor) &&
                     contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion());
          }

          // Saves the progress reached for received envelopes.
          parametroUltimoIdSobreRecibidoMigrado.Valor = idmigrado.ToString();
          parametroUltimoIdSobreRecibidoMigrado.Update();
        }

        #endregion

        // filasCargadas is the last batch size, filasCargadasTotal the run total across all
        // periods, and filasCargadasLog the rows since the last progress log.
        int filasCargadas = 0;
        int filasCargadasTotal = 0;
        int filasCargadasLog = 0;


        // Periods to archive; each one supplies a date range and the connection string of its own
        // database.
        var periodos = PeriodoHistorificacion.GetAll(false);

        // Collects only the periods that received at least one row during this run.
        var PeriodosMigrados = new List<PeriodoHistorificacion>();

        if (periodos != null)
        {
          // Para cada período
          foreach (var periodo in periodos)
          {
            // A failure in one period is logged, and the loop goes on to the next period.
            try
            {
              // The company rows go into the period's database before any of its XML rows are
              // moved there.
              using (var td = DalServices.GetTransactionDescriptor(true, periodo.ConnectionString))
              {
                DalServices.InsertEmpresasIfNotExists(td, dt);
                td.Transaction.Commit();
              }

              if (contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion())
              {
                // Snapshot of the running total, used to tell whether this period gained rows.
                var cantFilasMigradas = filasCargadasTotal;
                do
                {
                  // Each call moves one batch from the first table that still has rows for this
                  // period. A result of 0 means every table is empty for the period, or the
                  // destination-database error path was taken.
                  filasCargadas = ProcesarTablasComprimidas(periodo);
                  filasCargadasTotal += filasCargadas;
                  filasCargadasLog += filasCargadas;

                  // Progress is logged in steps of roughly 10000 rows. For example, three batches
                  // of 4000 reach 12000, which logs the total and resets the counter to 0.
                  if (filasCargadasLog >= 10000)
                  {
                    Logger.Info(string.Format("Se procesaron {0} registros hasta el momento", filasCargadasTotal));
                    filasCargadasLog = 0;
                  }
                } while (filasCargadas > 0 && contextoDeEjecucionTrabajoPlanificable.ContinuarProcesoActualizacion());
                // A total above the snapshot means this period received rows in this run.
                if (filasCargadasTotal > cantFilasMigradas)
                {
                  // Agregar periodo  a la tabla de migracion
                  PeriodosMigrados.Add(periodo);
                }
              }
            }
            catch (Exception e)
            {
              // An exception rethrown by ProcesarTablasComprimidas after its second attempt ends
              // up here, and the periods still to process are not affected.
              Logger.Error(
                "Error al procesar período " + periodo.FechaDesde.ToString("yyyy-MM-dd") + " - " +
                periodo.FechaHasta.ToString("yyyy-MM-dd"), e);
            }
          }
        }
        var finEjecucion = DateTime.Now;
        // Elapsed time formatted as hours:minutes:seconds.hundredths. For example, 1 h 2 min 3 s
        // 456 ms gives "01:02:03.45"; whole days are not part of this format.
        var ts = finEjecucion.Subtract(fechaInicioEjecucion);
        var duracionTotal = String.Format("{0:D2}:{1:D2}:{2:D2}.{3:D2}", ts.Hours, ts.Minutes, ts.Seconds,
                                              ts.Milliseconds / 10);


        #region Guardar datos de la ejecución

        // An execution record is written only when at least one row was moved in this run.
        if (filasCargadasTotal != 0)
        {
          #region guardar los periodos que se historificaron


          String losPeriodos = "";
          // Builds a list of period Ids with a leading separator, for example ", 3, 7".
          foreach (var periodo in PeriodosMigrados)
          {
            losPeriodos += ", " + periodo.Id.ToString();
          }

          var ejec = new EjecucionHistorificada()
          {
            CantidadRegistros = filasCargadasTotal,
            DuracionTotal = duracionTotal,
            FechaInicioEjecucion = fechaInicioEjecucion,
            PeriodosHistorificados = losPeriodos.Substring(2, losPeriodos.Length - 2)
          };

          #endregion

          ejec.Insert();
        }

        #endregion

        // Total is formatted with thousands separators. Start and end times use a 12-hour clock
        // with no AM/PM marker.
        Logger.Info("FINALIZADA LA HISTORIFICACION. SE PROCESARON " + string.Format("{0:N0}", filasCargadasTotal) +
                    " FILAS. FECHA/HORA COMIENZO: " + fechaInicioEjecucion.ToString("dd/MM/yyyy hh:mm:ss") +
                    ". FECHA/HORA FINAL: " + finEjecucion.ToString("dd/MM/yyyy hh:mm:ss") +
                    " DURACION " + duracionTotal + ".");
      }
      catch (Exception e)
      {
        // Any failure outside the per-period handling, including in the backfills, is only logged,
        // and Execute returns normally to the scheduler.
        Logger.Error("Error en trabajo de historificación.", e);
      }
    }

    /// <summary>
    /// Procesar las tablas comprimidas
    /// </summary>
    /// <param name="periodo">Período de historificación a procesar</param>
    /// <returns>Cantidad de registros historificados</returns>
    private Int32 ProcesarTablasComprimidas(PeriodoHistorificacion periodo)
    {
      // Number of rows moved by the one table handled in this call. Each later table is tried only
      // while this stays 0.
      var filasCargadas = 0;
      DataTable dtBorrado;
      DataRow row;
      // reintentos counts failed attempts. A success sets it to 2 to leave the loop, so each table
      // gets at most two attempts.
      int reintentos = 0;

      while (reintentos < 2)
      {
        try
        {
          List<CfeEmitidoXmlComprimido> xml;

          using (var td = DalServices.GetTransactionDescriptor(false))
          {
            // Reads from the main database (no connection string given), restricted to the
            // period's dates, with TopDelete passed as the last argument.
            xml = DalServices.GetUltimosCfeEmitidoXmlComprimidos(td, periodo.FechaDesde, periodo.FechaHasta, TopDelete);
          }
          
          // A null or empty result writes nothing and leaves filasCargadas at 0, so the next table
          // is tried.
          if (xml != null && xml.Count != 0)
          {
            // Insert into the period's database in its own transaction, committed before the
            // delete starts. A failure between the two leaves the rows in both databases rather
            // than in neither.
            using (var td = DalServices.GetTransactionDescriptor(true, periodo.ConnectionString))
            {
              // dtBorrado holds only the Ids, and later drives the delete from the main database.
              dtBorrado = new DataTable();
              dtBorrado.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
              var dt = new DataTable();
              dt.Columns.Add(new DataColumn("IdEmpresa", Type.GetType("System.Int32")));
              dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
              // Column order IdEmpresa, Id, XmlComprimido must match the row indexes 0 to 2 used
              // below.
              dt.Columns.Add(new DataColumn("XmlComprimido", typeof(SqlBinary)));

              foreach (var cfe in xml)
              {
                row = dtBorrado.NewRow();
                row[0] = cfe.Id;
                dtBorrado.Rows.Add(row);

                row = dt.NewRow();
                row[0] = cfe.IdEmpresa;
                row[1] = cfe.Id;
                row[2] = cfe.XmlComprimido;
                dt.Rows.Add(row);
              }
              DalServices.InsertXmlComprimido(td, dt, XmlComprimido.CfeEmitidoXmlComprimido);
              td.Transaction.Commit();
            }

            // Delete in the main database, run only after the copy has been committed in the
            // period database.
            using (var td = DalServices.GetTransactionDescriptor(true))
            {
              DalServices.DeleteXmlComprimido(td, dtBorrado, XmlComprimido.CfeEmitidoXmlComprimido);
              td.Transaction.Commit();
            }
          }
          // A successful pass records the batch size and ends the retry loop.
          filasCargadas = xml?.Count ?? 0;
          reintentos = 2;
        }
        catch (SqlException e)
        {
          // SQL error number 53 is not retried: the method logs it and returns 0, which ends
          // Execute's loop for this period.
          if (e.Number == 53)
          {
            Logger.Error("Base de datos destino no existe, no se puede continuar", e);
            return 0;
          }

          reintentos++;
          if (reintentos == 2)
          {
            // Second failure: the exception is rethrown to Execute, where the per-period catch
            // logs it.
            throw e;
          }
        }
        catch (Exception e)
        {
          // Non-SQL failures get the same single retry as other SQL errors.
          reintentos++;
          if (reintentos == 2)
          {
            throw e;
          }
        }
      }
      // Issued envelopes are processed only when no issued CFE rows were moved in this call.
      if (filasCargadas == 0)
      {
        reintentos = 0;
        while (reintentos < 2)
        {
          try
          {
            List<SobreEmitidoXmlComprimido> xml;
            using (var td = DalServices.GetTransactionDescriptor(false))
            {
              // Same main-database read, period dates and TopDelete argument as the CFE query.
              xml = DalServices.GetUltimosSobreEmitidoXmlComprimidos(td, periodo.FechaDesde, periodo.FechaHasta, TopDelete);
            }

            if (xml != null && xml.Count != 0)
            {
              using (var td = DalServices.GetTransactionDescriptor(true, periodo.ConnectionString))
              {
                dtBorrado = new DataTable();
                dtBorrado.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                var dt = new DataTable();
                dt.Columns.Add(new DataColumn("IdEmpresa", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                dt.Columns.Add(new DataColumn("XmlComprimido", typeof(SqlBinary)));
                // Envelopes carry two more compressed columns, either of which may be empty.
                dt.Columns.Add(new DataColumn("XmlOErrorRespuestaSobreComprimido", typeof(SqlBinary)));
                dt.Columns.Add(new DataColumn("XmlOErrorSegundaRespuestaComprimido", typeof(SqlBinary)));

                foreach (var sobre in xml)
                {
                  row = dtBorrado.NewRow();
                  row[0] = sobre.Id;
                  dtBorrado.Rows.Add(row);

                  row = dt.NewRow();
                  row[0] = sobre.IdEmpresa;
                  row[1] = sobre.Id;
                  row[2] = sobre.XmlComprimido;
                  // DataRow columns take DBNull.Value, not a C# null, for missing values, so each
                  // optional column is checked.
                  if (sobre.XmlOErrorRespuestaSobreComprimido == null)
                    row[3] = DBNull.Value;
                  else
                    row[3] = sobre.XmlOErrorRespuestaSobreComprimido;
                  if (sobre.XmlOErrorSegundaRespuestaComprimido == null)
                    row[4] = DBNull.Value;
                  else
                    row[4] = sobre.XmlOErrorSegundaRespuestaComprimido;
                  dt.Rows.Add(row);
                }

                // Copy is committed in the period database before the matching delete below.
                DalServices.InsertXmlComprimido(td, dt, XmlComprimido.SobreEmitidoXmlComprimido);
                td.Transaction.Commit();
              }

              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Removes the copied envelopes from the main database by Id.
                DalServices.DeleteXmlComprimido(td, dtBorrado, XmlComprimido.SobreEmitidoXmlComprimido);
                td.Transaction.Commit();
              }
            }
            // The row count decides whether the next table is tried.
            filasCargadas = xml?.Count ?? 0;
            reintentos = 2;
          }
          catch (SqlException e)
          {
            // Same non-retried path for SQL error 53 as the first table.
            if (e.Number == 53)
            {
              Logger.Error("Base de datos destino no existe, no se puede continuar", e);
              return 0;
            }

            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
          catch (Exception e)
          {
            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
        }
      }

      // Received CFEs are tried only when neither issued table produced rows.
      if (filasCargadas == 0)
      {
        reintentos = 0;
        while (reintentos < 2)
        {
          try
          {
            List<CfeRecibidoXmlComprimido> xml;
            using (var td = DalServices.GetTransactionDescriptor(false))
            {
              // Batch of received CFEs for the period's dates.
              xml = DalServices.GetUltimosCfeRecibidoXmlComprimidos(td, periodo.FechaDesde, periodo.FechaHasta, TopDelete);
            }

            // An empty result leaves filasCargadas at 0 and passes on to received envelopes.
            if (xml != null && xml.Count != 0)
            {
              using (var td = DalServices.GetTransactionDescriptor(true, periodo.ConnectionString))
              {
                dtBorrado = new DataTable();
                dtBorrado.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                var dt = new DataTable();
                dt.Columns.Add(new DataColumn("IdEmpresa", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                dt.Columns.Add(new DataColumn("XmlComprimido", typeof(SqlBinary)));

                foreach (var cfeRecibido in xml)
                {
                  row = dtBorrado.NewRow();
                  row[0] = cfeRecibido.Id;
                  dtBorrado.Rows.Add(row);

                  row = dt.NewRow();
                  row[0] = cfeRecibido.IdEmpresa;
                  row[1] = cfeRecibido.Id; // Es el mismo Id
                  row[2] = cfeRecibido.XmlComprimido;
                  dt.Rows.Add(row);
                }

                // Inserted under the CfeRecibidoXmlComprimido kind so the archive call targets the
                // matching table.
                DalServices.InsertXmlComprimido(td, dt, XmlComprimido.CfeRecibidoXmlComprimido);
                td.Transaction.Commit();
              }

              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Delete uses the same Ids that were just copied.
                DalServices.DeleteXmlComprimido(td, dtBorrado, XmlComprimido.CfeRecibidoXmlComprimido);
                td.Transaction.Commit();
              }
            }
            filasCargadas = xml?.Count ?? 0;
            reintentos = 2;
          }
          catch (SqlException e)
          {
            // Missing-destination error ends this call with 0 instead of retrying.
            if (e.Number == 53)
            {
              Logger.Error("Base de datos destino no existe, no se puede continuar", e);
              return 0;
            }

            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
          catch (Exception e)
          {
            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
        }
      }


      // Received envelopes are processed only when all earlier tables were empty for this call.
      if (filasCargadas == 0)
      {
        reintentos = 0;
        while (reintentos < 2)
        {
          try
          {
            List<SobreRecibidoXmlComprimido> xml;
            using (var td = DalServices.GetTransactionDescriptor(false))
            {
              // Fetches the next batch of received envelopes from the main database.
              xml = DalServices.GetUltimosSobreRecibidoXmlComprimidos(td, periodo.FechaDesde, periodo.FechaHasta, TopDelete);
            }

            if (xml != null && xml.Count != 0)
            {
              using (var td = DalServices.GetTransactionDescriptor(true, periodo.ConnectionString))
              {
                dtBorrado = new DataTable();
                dtBorrado.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                var dt = new DataTable();
                dt.Columns.Add(new DataColumn("IdEmpresa", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                dt.Columns.Add(new DataColumn("XmlComprimido", typeof(SqlBinary)));

                foreach (var sobre in xml)
                {
                  row = dtBorrado.NewRow();
                  row[0] = sobre.Id;
                  dtBorrado.Rows.Add(row);

                  row = dt.NewRow();
                  row[0] = sobre.IdEmpresa;
                  row[1] = sobre.Id;
                  row[2] = sobre.XmlComprimido;
                  dt.Rows.Add(row);
                }

                // Copy committed before the delete, as for every other table.
                DalServices.InsertXmlComprimido(td, dt, XmlComprimido.SobreRecibidoXmlComprimido);
                td.Transaction.Commit();
              }

              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Removes the archived envelopes from the main database.
                DalServices.DeleteXmlComprimido(td, dtBorrado, XmlComprimido.SobreRecibidoXmlComprimido);
                td.Transaction.Commit();
              }
            }
            filasCargadas = xml?.Count ?? 0;
            reintentos = 2;
          }
          catch (SqlException e)
          {
            // SQL error 53 returns 0 without a second attempt.
            if (e.Number == 53)
            {
              Logger.Error("Base de datos destino no existe, no se puede continuar", e);
              return 0;
            }

            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
          catch (Exception e)
          {
            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
        }
      }

      // The to-sign log is the last table, tried only after the four XML tables are empty.
      if (filasCargadas == 0)
      {
        reintentos = 0;
        while (reintentos < 2)
        {
          try
          {
            List<BitacoraCfeParaFirmar> xml;
            using (var td = DalServices.GetTransactionDescriptor(false))
            {
              xml = DalServices.GetUltimosBitacoraCfeParaFirmar(td, periodo.FechaDesde, periodo.FechaHasta, TopDelete);
            }

            if (xml != null && xml.Count != 0)
            {
              using (var td = DalServices.GetTransactionDescriptor(true, periodo.ConnectionString))
              {
                dtBorrado = new DataTable();
                dtBorrado.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                var dt = new DataTable();
                // Column order here is Id, IdEmpresa, Uuid, XmlComprimido, unlike the other
                // tables, which start with IdEmpresa; the row indexes below follow this order.
                dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));
                dt.Columns.Add(new DataColumn("IdEmpresa", Type.GetType("System.Int32")));
                dt.Columns.Add(new DataColumn("Uuid", Type.GetType("System.String")));
                dt.Columns.Add(new DataColumn("XmlComprimido", typeof(SqlBinary)));

                foreach (var cfeParaFirmar in xml)
                {
                  row = dtBorrado.NewRow();
                  row[0] = cfeParaFirmar.Id;
                  dtBorrado.Rows.Add(row);

                  row = dt.NewRow();
                  row[0] = cfeParaFirmar.Id;
                  row[1] = cfeParaFirmar.IdEmpresa;
                  row[2] = cfeParaFirmar.Uuid;
                  row[3] = cfeParaFirmar.XmlComprimido;
                  dt.Rows.Add(row);
                }

                // Inserted under the BitacoraCfeParaFirmar kind into the period database.
                DalServices.InsertXmlComprimido(td, dt, XmlComprimido.BitacoraCfeParaFirmar);
                td.Transaction.Commit();
              }

              using (var td = DalServices.GetTransactionDescriptor(true))
              {
                // Deletes the copied log rows from the main database.
                DalServices.DeleteXmlComprimido(td, dtBorrado, XmlComprimido.BitacoraCfeParaFirmar);
                td.Transaction.Commit();
              }
            }
            filasCargadas = xml?.Count ?? 0;
            reintentos = 2;
          }
          catch (SqlException e)
          {
            // Same non-retried exit for SQL error 53.
            if (e.Number == 53)
            {
              Logger.Error("Base de datos destino no existe, no se puede continuar", e);
              return 0;
            }

            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
          catch (Exception e)
          {
            reintentos++;
            if (reintentos == 2)
            {
              throw e;
            }
          }
        }
      }

      // Rows moved from the single table handled in this call. Execute keeps calling until this
      // returns 0.
      return filasCargadas;
    }
  }
}
