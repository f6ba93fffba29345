/*
 * Keeps debtor and supplier-debt data for a company: it schedules debt recalculation dates, reads
 * current debt, records contacts, priority and assignment of debtors, exports balances and debt
 * lists to Excel or PDF, and brings month-end balances up to date. Most methods open a transaction
 * descriptor from dalServices, delegate the SQL work to it, and commit only when they write. The
 * two recalculation schedulers hold an exclusive per-company lock from
 * PosErpProcessorRequestLockManager and can join a transaction the caller passes in. Excel exports
 * write a workbook to a GUID-named file in ExportExcelDirectory, read it back as Base64, compress
 * it with zlib and delete it. A caller first lists the entities whose balance is out of date, then
 * calls the matching ActualizarBalance method for each one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using iTextSharp.text.pdf;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;

namespace BelreVex.Cfe.Core.Services
{
  public partial class EntityServices : BaseServices, IEntityServices
  {
    /// <summary>
    /// Records a recalculation date for the supplier in each currency and, if seDebeRecalcular,
    /// invalidates its stored debt in that currency. When esElUltimo is set, it also creates the
    /// company's "_PROV_TS" timestamp parameter if it is missing. Everything runs under the
    /// supplier-debt lock. An empty currency list skips the loop but still runs the esElUltimo
    /// step. A transaction passed in as td is neither committed nor disposed here, because it stays
    /// the caller's.
    /// </summary>
    public void GenerarFechaRecalculoProveedor(int idEmpresa, long idProveedor, List<string> monedas, bool porVencimiento,
      bool seDebeRecalcular, bool esElUltimo, ITransactionDescriptor td = null)
    {
      PosErpProcessorRequestLockManager lockManager = PosErpProcessorRequestLockManager.GetInstance();

      // The lock key adds "__" and the supplier table name to the company id, so company 7 locks
      // "7__" plus that name. This keeps it apart from the key "7" that GenerarFechaRecalculo uses
      // for client debt.
      object objLock =
        lockManager.ObtenerAccesoExclusivoDeuda(idEmpresa.ToString() + "__" + TablaCuentasIdProveedores.TABLE_NAME);

      // Set only when this method creates the transaction, so commit and dispose happen only when
      // it owns it.
      bool isNew = false;
      try
      {
        if (td == null)
        {
          isNew = true;
          td = dalServices.GetTransactionDescriptor(true);
        }

        foreach (var moneda in monedas)
        {
          dalServices.InsertUpdateFechaRecalcularDeudaProv(td, idEmpresa, porVencimiento, moneda, idProveedor);
          if (seDebeRecalcular)
            dalServices.InvalidarProveedorDeuda(td, idEmpresa, idProveedor, moneda, porVencimiento);
        }

        if (esElUltimo)
        {
          ParametroNvDeEmpresa parametro = new ParametroNvDeEmpresa();
          // With porVencimiento true the name is "DEUDOR_RECALCULO_DB_UPDATED_POR_VTO_PROV_TS".
          // With false it is the "POR_EMISION" form.
          parametro.Nombre = "DEUDOR_RECALCULO_DB_UPDATED_" + (porVencimiento ? "POR_VTO" : "POR_EMISION") + "_PROV_TS";
          parametro.Valor = "20180101000000";
          parametro.IdEmpresa = idEmpresa;
          ParametroNvDeEmpresa parametroNV = GetParametroNvDeEmpresa(idEmpresa, parametro.Nombre);
          // The fixed value is written only when the parameter does not exist yet, so an existing
          // value is never overwritten by this method.
          if (parametroNV == null)
            dalServices.InsertParametroNvDeEmpresa(td, parametro);
        }

        // A caller-supplied transaction is left uncommitted so the caller can group this work with
        // its own and commit once.
        if (isNew)
        {
          td.Transaction.Commit();
          td.Dispose();
        }
      }
      catch
      {
        // On failure an owned transaction is disposed without a commit. The exception is rethrown
        // with its original stack.
        if (isNew && td != null)
          td.Dispose();
        throw;
      }
      finally
      {
        // Runs on success and on failure alike, so the per-company lock is never left held after
        // this method returns or throws.
        lockManager.LiberarAccesoExclusivo(objLock);
      }
    }

    /// <summary>
    /// Client counterpart of GenerarFechaRecalculoProveedor, with the same ownership, esElUltimo
    /// and lock-release rules. It locks on the bare company id, calls the client DAL methods, and
    /// uses a parameter name without "_PROV".
    /// </summary>
    public void GenerarFechaRecalculo(int idEmpresa, long idCliente, List<string> monedas, bool porVencimiento,
      bool seDebeRecalcular, bool esElUltimo, ITransactionDescriptor td = null)
    {
      PosErpProcessorRequestLockManager lockManager = PosErpProcessorRequestLockManager.GetInstance();

      object objLock = lockManager.ObtenerAccesoExclusivoDeuda(idEmpresa.ToString());

      bool isNew = false;
      try
      {
        if (td == null)
        {
          isNew = true;
          td = dalServices.GetTransactionDescriptor(true);
        }

        foreach (var moneda in monedas)
        {
          dalServices.InsertUpdateFechaRecalcularDeuda(td, idEmpresa, porVencimiento, moneda, idCliente);
          if (seDebeRecalcular)
            dalServices.InvalidarDeudor(td, idEmpresa, idCliente, moneda, porVencimiento);
        }

        if (esElUltimo)
        {
          ParametroNvDeEmpresa parametro = new ParametroNvDeEmpresa();
          // With porVencimiento false the name is "DEUDOR_RECALCULO_DB_UPDATED_POR_EMISION_TS".
          parametro.Nombre = "DEUDOR_RECALCULO_DB_UPDATED_" + (porVencimiento ? "POR_VTO" : "POR_EMISION") + "_TS";
          parametro.Valor = "20180101000000";
          parametro.IdEmpresa = idEmpresa;
          ParametroNvDeEmpresa parametroNV = GetParametroNvDeEmpresa(idEmpresa, parametro.Nombre);
          if (parametroNV == null)
            dalServices.InsertParametroNvDeEmpresa(td, parametro);
        }

        if (isNew)
        {
          td.Transaction.Commit();
          td.Dispose();
        }
      }
      catch
      {
        if (isNew && td != null)
          td.Dispose();
        throw;
      }
      finally
      {
        lockManager.LiberarAccesoExclusivo(objLock);
      }
    }


    public Deudor GetDeudaCliente(long idCliente, string moneda, int idEmpresa)
    {
      // Read-only lookup: the descriptor is opened with false, like the other read paths, and is
      // disposed without a commit.
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
      {
        return dalServices.GetDeudaCliente(td, idCliente, moneda, idEmpresa);
      }
    }

    public ProveedorDeuda GetDeudaAProveedor(long idProveedor, string moneda, int idEmpresa)
    {
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
      {
        return dalServices.GetDeudaAProveedor(td, idProveedor, moneda, idEmpresa);
      }
    }

    /// <summary>
    /// Stores the contact comment, stamped with the local time and the user login, and updates the
    /// next-contact date. Both writes share one transaction, so they are committed together.
    /// </summary>
    public void ContactarDeudor(long idCliente, string login, string comentario, DateTime? proximoContacto)
    {
      ComentarioDeudor comentarioContacto = new ComentarioDeudor()
      {
        Comentario = comentario,
        FechaEntrada = DateTime.Now,
        IdCliente = idCliente,
        Usuario = login
      };

      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
      {
        long id = dalServices.InsertComentarioDeudor(td, comentarioContacto);
        dalServices.ContactarDeudor(td, idCliente, proximoContacto);
        td.Transaction.Commit();
      }
    }

    public void ModificarPrioridadDeudor(long idCliente, PrioridadDeudor prioridad)
    {
      // If the client lookup throws, the using block disposes the transaction without reaching the
      // commit.
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
      {
        Cliente cliente = dalServices.GetCliente(td, idCliente, false);
        // The explicit existence check gives a readable message naming the missing id.
        if (cliente == null)
          throw new ApplicationException(string.Format(
            "El deudor {0} no se encuentra en la base de datos.", idCliente));
        dalServices.ModificarPrioridadDeudor(td, idCliente, prioridad);

        td.Transaction.Commit();
      }
    }

    public void AsignarDeudor(long idCliente, string login, PrioridadDeudor? prioridad)
    {
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
      {
        Cliente cliente = dalServices.GetCliente(td, idCliente, false);
        if (cliente == null)
          throw new ApplicationException(string.Format(
            "El deudor {0} no se encuentra en la base de datos.", idCliente));
        // Assignment succeeds when the debtor is unassigned or already assigned to the same login.
        // A repeat call by the owner therefore goes on to update the priority. A different login
        // gets an exception naming the client.
        if (cliente.AsignadoA != null && cliente.AsignadoA != login)
          throw new ApplicationException("El cliente " + cliente.RazonSocial + " ya se encuentra asignado.");

        dalServices.AsignarDeudor(td, idCliente, login, prioridad);

        td.Transaction.Commit();
      }
    }


    /// <summary>
    /// Has no existence check. Whatever DesasignarDeudor does for an unknown id is what the caller
    /// gets.
    /// </summary>
    public void DesasignarDeudor(long idCliente)
    {
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
      {
        dalServices.DesasignarDeudor(td, idCliente);

        td.Transaction.Commit();
      }
    }

    /// <summary>
    /// Always builds the balances table for the month. It adds the uninitialized-debtor table only
    /// when that list has rows, then renders both into the requested format. Excel returns
    /// compressed workbook bytes, PDF returns the result that wraps the written stream, and any
    /// other format falls through to null.
    /// </summary>
    public ResultadoExportacion ExportarBalances(int idEmpresa, FormatoGeneracionReporte formato, DateTime mes)
    {
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
      {
        List<BalanceCuentaCliente> balances = dalServices.GetBalancesExport(td, idEmpresa, mes);

        List<DataTable> datosTotales = new List<DataTable>();

        DataTable balancesTable = Deudor.ObtenerDataTable(balances, formato);
        datosTotales.Add(balancesTable);

        List<Tuple<long, string, string, int, string>> deudoresNoInicializados =
          dalServices.GetDeudoresNoInicializados(td, idEmpresa);

        DataTable deudoresNoInicializadosTable = null;
        if (deudoresNoInicializados != null && deudoresNoInicializados.Count != 0)
        {
          deudoresNoInicializadosTable = Deudor.ObtenerDataTableNoInicializados(deudoresNoInicializados, formato);
          // The first column of the uninitialized-debtor table is renamed so it appears as
          // "idCliente" in the output.
          deudoresNoInicializadosTable.Columns[0].ColumnName = "idCliente";
          datosTotales.Add(deudoresNoInicializadosTable);
        }

        switch (formato)
        {
          case FormatoGeneracionReporte.Excel:
            string[,] blocksExcel =
            {
              {"Generado por SimpleCFE", ""},
              {"", ""},
              {"Mes:", mes.ToString("yyyy-MM")}
            };

            // Created on demand so the first export on a fresh installation has somewhere to
            // write.
            if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
              Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
            // A new GUID per call keeps concurrent exports from writing to the same file.
            string fileName = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, Guid.NewGuid().ToString());

            List<int> anchoColumnasBalance = new List<int>();
            // Width entries are added only when a balances table exists. Otherwise an empty width
            // list is passed on.
            if (balancesTable != null)
            {
              anchoColumnasBalance.Add(320); //Nombre
              anchoColumnasBalance.Add(100); //Moneda
              anchoColumnasBalance.Add(130); //Importe
              for (int i = 1; i < balancesTable.Columns.Count; i++)
              {
                anchoColumnasBalance.Add(120);
              }
            }

            List<List<DataTable>> valoresPorTablaTotales = new List<List<DataTable>>
            {
              datosTotales
            };
            List<List<int>> anchoColumnas = new List<List<int>>
            {
              anchoColumnasBalance
            };
            ReportGenerator.GenerarExportacionExcelXL(valoresPorTablaTotales, fileName, anchoColumnas,
              tabNames: null, informacionAdicional: blocksExcel);

            ResultadoExportacionComprimidaExcel retExcel = new ResultadoExportacionComprimidaExcel();
            // The workbook round-trips through disk: its bytes are read, Base64-encoded,
            // zlib-compressed into Datos, and the temporary file is deleted.
            retExcel.Datos =
              ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(System.IO.File.ReadAllBytes(fileName)));
            retExcel.ExportacionExitosa = true;
            System.IO.File.Delete(fileName);
            return retExcel;

          case FormatoGeneracionReporte.Pdf:
            MemoryStream msPdf;
            // CreatePdfExportResult supplies the stream that GenerarExportacionPdf writes the
            // document into, and the result object returned to the caller.
            ResultadoExportacion retPdf = CreatePdfExportResult(out msPdf);

            List<float[]> anchoColumnasPdf = new List<float[]>();
            List<int[]> alinearColPdf = new List<int[]>();

            int anchoTabla = 350;
            float[] widthsBalancePdf = null;
            int[] alignBalancePdf = null;
            if (balancesTable != null)
            {
              widthsBalancePdf = new float[balancesTable.Columns.Count];
              alignBalancePdf = new int[balancesTable.Columns.Count];
              widthsBalancePdf[0] = 250;
              alignBalancePdf[0] = PdfPCell.ALIGN_LEFT;
              for (int i = 1; i < balancesTable.Columns.Count; i++)
              {
                // The 350 points are shared by integer division before conversion to float. With 5
                // columns each of the 4 numeric columns gets 350 / 4 = 87, and the fraction is
                // dropped. A one-column table never enters the loop, so no division by zero
                // occurs.
                widthsBalancePdf[i] = anchoTabla / (balancesTable.Columns.Count - 1);
                alignBalancePdf[i] = PdfPCell.ALIGN_RIGHT;
              }
            }

            // An entry is added even when null, so width and alignment lists keep one slot per
            // table position.
            anchoColumnasPdf.Add(widthsBalancePdf);
            alinearColPdf.Add(alignBalancePdf);

            string[,] blocksPdf =
            {
              {"Mes:", mes.ToString("yyyy-MM")}
            };

            float[] widthsNoInicializadosPdf = null;
            int[] alignNoInicializadosPdf = null;
            if (deudoresNoInicializadosTable != null)
            {
              widthsNoInicializadosPdf = new float[deudoresNoInicializadosTable.Columns.Count];
              alignNoInicializadosPdf = new int[deudoresNoInicializadosTable.Columns.Count];
              widthsNoInicializadosPdf[0] = 250;
              alignNoInicializadosPdf[0] = PdfPCell.ALIGN_LEFT;
              anchoTabla = 350;
              for (int i = 1; i < deudoresNoInicializadosTable.Columns.Count; i++)
              {
                widthsNoInicializadosPdf[i] = anchoTabla / (deudoresNoInicializadosTable.Columns.Count - 1);
                // Columns after the first in the uninitialized-debtor table are centered, while
                // balance figures are right-aligned.
                alignNoInicializadosPdf[i] = PdfPCell.ALIGN_CENTER;
              }
            }

            // The second slot is null when there is no uninitialized-debtor table.
            anchoColumnasPdf.Add(widthsNoInicializadosPdf);
            alinearColPdf.Add(alignNoInicializadosPdf);
            ReportGenerator.GenerarExportacionPdf(datosTotales, msPdf, blocksPdf, "Generado por SimpleCFE", 550, 15,
              false,
              null,
              anchoColumnasPdf, alinearColPdf, null,
              new List<bool>() {true, false});
            // The exported record count is reported as 0 for PDF balances.
            SetExportedRecordCount(retPdf as ResultadoExportacionFinalizada, 0);
            return retPdf;
        }

        return null;
      }
    }

    /// <summary>
    /// Exports the filtered debtor list to a compressed Excel workbook. It first recalculates the
    /// affected clients so the figures are current. It logs a warning when the whole call takes
    /// longer than SlowCalculationSeconds.
    /// </summary>
    public ResultadoExportacion ExportarDeudoresExcel(DeudoresFilter filter)
    {
      Stopwatch sw = new Stopwatch();
      sw.Start();
      var usuario = GetSessionUser();

      Dictionary<string, List<string>> alcance = null;
      Empresa empresa = null;
      // Without a session user, company and scope stay null, so the export runs with no login or
      // RUT restriction.
      if (usuario != null)
      {
        empresa = global::BelreVex.Cfe.Common.Entities.Empresa.Get(filter.IdEmpresa);

        alcance = ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerAlcanceVisionDeudores(empresa.Rut, usuario.Login);
      }

      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
      {
        // The login is passed on only when the security service returned a viewing scope, which
        // restricts the export to that user's debtors.
        string login = alcance == null ? null : usuario.Login;
        string rut = empresa == null ? null : empresa.Rut;

        // Recalculation runs inside the same descriptor before the rows are read, so the exported
        // figures reflect it.
        recalcularClientes(td, filter, login, rut);
        if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
        {
          Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);
        }

        string fileName = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, Guid.NewGuid().ToString());

        List<int> anchoColumnas = GetAnchoColumnasDeuda();

        int cntRegistrosExportados;
        DataTable registros =
          dalServices.ExportarDeudoresExcel(td, filter, out cntRegistrosExportados, login, rut);

        List<List<DataTable>> valoresPorTabla = new List<List<DataTable>>
        {
          new List<DataTable> {registros}
        };

        List<List<int>> listaAnchos = new List<List<int>>
        {
          anchoColumnas
        };

        ReportGenerator.GenerarExportacionExcelXL(valoresPorTabla, fileName, listaAnchos, tabNames: null,
          informacionAdicional: null);
        ResultadoExportacionComprimidaExcel ret = new ResultadoExportacionComprimidaExcel();
        ret.Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(System.IO.File.ReadAllBytes(fileName)));
        ret.CntRegistrosExportados = cntRegistrosExportados;
        ret.ExportacionExitosa = true;
        System.IO.File.Delete(fileName);

        sw.Stop();
        TimeSpan ts = sw.Elapsed;

        // The elapsed time covers recalculation, querying and file handling. Exceeding the limit
        // only logs a warning, and the result is still returned.
        if (ts.TotalSeconds > SlowCalculationSeconds)
        {
          Logger.Warn("La pausa de la hebra de trabajo del WebService mientras se espera la resolucion de la " +
                      "acción bloqueante superó los " + SlowCalculationSeconds.ToString()
                                                      + " segundos permitidos: " +
                                                      ts.TotalSeconds.ToString() + " segundos.");
        }

        return ret;
      }
    }

    /// <summary>
    /// Supplier counterpart of ExportarDeudoresExcel. It applies no per-user scope, and
    /// recalculation and export are narrowed only by the company RUT when a session user exists.
    /// </summary>
    public ResultadoExportacion ExportarProveedorDeudaExcel(ProveedorDeudaFilter filter)
    {
      Stopwatch sw = new Stopwatch();
      sw.Start();
      var usuario = GetSessionUser();

      Empresa empresa = null;
      if (usuario != null)
      {
        empresa = global::BelreVex.Cfe.Common.Entities.Empresa.Get(filter.IdEmpresa);
      }

      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
      {
        string login = usuario == null ? null : usuario.Login;
        string rut = empresa == null ? null : empresa.Rut;

        recalcularProveedores(td, filter, rut);
        if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
          Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);

        string fileName = Path.Combine(UcfeInfo.Settings.ExportExcelDirectory, Guid.NewGuid().ToString());

        List<int> anchoColumnas = GetAnchoColumnasProveedorDeuda();

        int cntRegistrosExportados;
        DataTable registros =
          dalServices.ExportarProveedorDeudaExcel(td, filter, out cntRegistrosExportados, rut);

        List<List<DataTable>> valoresPorTabla = new List<List<DataTable>>
        {
          new List<DataTable> {registros}
        };

        List<List<int>> listaAnchos = new List<List<int>>
        {
          anchoColumnas
        };

        ReportGenerator.GenerarExportacionExcelXL(valoresPorTabla, fileName, listaAnchos, tabNames: null,
          informacionAdicional: null);
        ResultadoExportacionComprimidaExcel ret = new ResultadoExportacionComprimidaExcel();
        ret.Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(System.IO.File.ReadAllBytes(fileName)));
        ret.CntRegistrosExportados = cntRegistrosExportados;
        ret.ExportacionExitosa = true;
        System.IO.File.Delete(fileName);

        sw.Stop();
        TimeSpan ts = sw.Elapsed;

        if (ts.TotalSeconds > SlowCalculationSeconds)
        {
          Logger.Warn("La pausa de la hebra de trabajo del WebService mientras se espera la resolucion de la " +
                      "acción bloqueante superó los " + SlowCalculationSeconds.ToString()
                                                      + " segundos permitidos: " +
                                                      ts.TotalSeconds.ToString() + " segundos.");
        }

        return ret;
      }
    }

    public List<int> GetAnchoColumnasDeuda()
    {
      // One width per exported debtor column in the order the comments name them, 11 entries in
      // all.
      return new List<int>
      {
        320, //Nombre
        150, //Rut
        275, //Email
        135, //Teléfono
        110, //Moneda
        135, //Deuda
        135, //deuda a favor
        135, //Saldo
        135, //Total Vencido
        80, //Dias Mora
        170 //Condición
      };
    }

    public List<int> GetAnchoColumnasProveedorDeuda()
    {
      // One width per exported supplier-debt column in the order the comments name them, 7 entries
      // in all.
      return new List<int>
      {
        320, //Nombre
        110, //Moneda
        135, //Deuda
        135, //deuda a favor
        135, //Saldo
        135, //Total Vencido
        80, //Dias Mora
      };
    }

    /// <summary>
    /// Returns the id and text pairs the DAL selects as out of date for the company. A null date is
    /// passed to the DAL unchanged.
    /// </summary>
    public List<Tuple<long, string>> ObtenerDeudoresConBalanceDesactualizado(int idEmpresa,
      DateTime? fecha)
    {
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
      {
        return dalServices.SelectDeudoresConBalanceDesactualizado(td, idEmpresa, fecha);
      }
    }

    public void ActualizarBalanceDeudor(long idCliente, DateTime? fecha)
    {
      // A missing date defaults to the last day of the previous month. In mid-March, day 1 of
      // March minus one day gives the last day of February, leap years included.
      if (fecha == null)
      {
        DateTime ahora = DateTime.Now;
        //El dia 1 del mes actual menos un dia es el ultimo dia del mes pasado
        fecha = new DateTime(ahora.Year, ahora.Month, 1).AddDays(-1);
      }

      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
      {
        Cliente cliente = dalServices.GetCliente(td, idCliente, true);

        if (cliente == null)
          throw new ApplicationException(string.Format("El deudor {0} no se encuentra en la base de datos.", idCliente));

        // Only currencies with an initialized account statement are updated. A null or empty list
        // leads to a commit with no changes.
        if (cliente.MonedasEstadoCuentaInicializado != null && cliente.MonedasEstadoCuentaInicializado.Count > 0)
        {
          foreach (var moneda in cliente.MonedasEstadoCuentaInicializado)
          {
            Tuple<decimal?, decimal?, DateTime> ultimo =
              dalServices.GetUltimoBalanceCuentaCliente(td, idCliente, cliente.IdEmpresa, moneda, fecha.Value);

            // A currency is updated only if it has no balance yet or its latest balance is dated
            // before the target. A balance from last January with a target at the end of February
            // is rolled forward, while one already at the target is skipped.
            if (ultimo == null || ultimo.Item3 < fecha.Value)
            {
              // The last known balance, or null, is handed over as the starting point for building
              // balances up to the target date.
              Tuple<decimal?, decimal?, DateTime> final =
                UpdateCustomerBalances(td, idCliente, cliente.IdEmpresa, moneda, ultimo, fecha.Value);
            }
          }
        }

        // One commit covers every currency, so nothing is committed if any step throws before it.
        td.Transaction.Commit();
      }
    }

    public List<Tuple<long, string>> ObtenerProveedorDeudaConBalanceDesactualizado(int idEmpresa,
      DateTime? fecha)
    {
      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
      {
        return dalServices.SelectProveedorDeudaConBalanceDesactualizado(td, idEmpresa, fecha);
      }
    }

    /// <summary>
    /// Supplier counterpart of ActualizarBalanceDeudor, with the same default-date and skip rules,
    /// using the supplier currency list and UpdateSupplierBalances.
    /// </summary>
    public void ActualizarBalanceProveedorDeuda(long idProveedor, DateTime? fecha)
    {
      if (fecha == null)
      {
        DateTime ahora = DateTime.Now;
        //El dia 1 del mes actual menos un dia es el ultimo dia del mes pasado
        fecha = new DateTime(ahora.Year, ahora.Month, 1).AddDays(-1);
      }

      using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
      {
        // The supplier is loaded as a Cliente record, and its supplier-side currency list drives
        // the loop.
        Cliente cliente = dalServices.GetCliente(td, idProveedor, true);

        if (cliente == null)
          throw new ApplicationException(string.Format("El proveedor {0} no se encuentra en la base de datos",
            idProveedor));

        if (cliente.MonedasEstadoCuentaInicializadoProv != null &&
            cliente.MonedasEstadoCuentaInicializadoProv.Count > 0)
        {
          foreach (var moneda in cliente.MonedasEstadoCuentaInicializadoProv)
          {
            String monedaAConsiderar = moneda;
            Tuple<decimal?, decimal?, DateTime> ultimo =
              dalServices.GetUltimoBalanceCuentaProveedor(td, idProveedor, cliente.IdEmpresa, monedaAConsiderar,
                fecha.Value);

            if (ultimo == null || ultimo.Item3 < fecha.Value)
            {
              Tuple<decimal?, decimal?, DateTime> final =
                UpdateSupplierBalances(td, idProveedor, cliente.IdEmpresa, monedaAConsiderar, ultimo,
                  fecha.Value);
            }
          }
        }

        td.Transaction.Commit();
      }
    }
  }
}
