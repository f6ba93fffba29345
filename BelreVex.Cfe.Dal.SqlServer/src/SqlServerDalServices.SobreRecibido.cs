/*
 * Reads SobreRecibido rows from SQL Server through stored procedures, either as entity lists for
 * paged views or as CSV and DataTable exports. Every public method turns the
 * ITransactionDescriptor into a SqlTransactionDescriptor and builds a stored-procedure command on
 * that connection and transaction. It binds the filter values and then reads the results. The
 * "First" list methods also fill an output @TotalRows parameter, read after the reader closes,
 * while the "Page" methods take a page number and return only rows. The two exports share
 * AddSobreRecibidoByDateParameters; CSV output streams row by row to a caller-supplied TextWriter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Globalization;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;

namespace BelreVex.Cfe.Dal.SqlServer
{
  public partial class SqlServerDalServices : IDalServices
  {    
    /// <summary>
    /// Runs the first-page query for a date-range filter and reports the full match count through
    /// totalRows. Each row is mapped by GenerateSobreRecibidoFromDataReader. The result is null,
    /// not an empty list, when no row comes back, and totalRows then stays 0.
    /// </summary>
    public List<SobreRecibido> GetSobreRecibidoWithFilterByDateFirst(ITransactionDescriptor td, SobreRecibidoFilterByDate filter, int pageSize, out int totalRows)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        // The command must join the descriptor's transaction, or SqlClient rejects it on a
        // connection that has a pending transaction.
        command.Transaction = ctd.SqlTransaction;
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "cfe_SobreRecibidoGetWithFilterByDateFirst";
        // An out parameter must be assigned on every path, so it gets 0 before anything can fail
        // or return early.
        totalRows = 0;
        // This is added before every other parameter because the count is read back later as
        // command.Parameters[0]; adding another parameter ahead of it would make that read return
        // the wrong value.
        SqlParameter prmTotalRows = AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter prmPageSize = AddParameter(command, "@PageSize", DbType.Int32, pageSize);
        SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
        // Only the calendar day of the lower bound is kept, so a time-of-day on FechaSobreFrom is
        // dropped and the range starts at that day's midnight.
        SqlParameter prmFechaSobreFrom = AddParameter(command, "@FechaSobreFrom", DbType.DateTime, new DateTime(filter.FechaSobreFrom.Year, filter.FechaSobreFrom.Month, filter.FechaSobreFrom.Day));
        // The upper bound is cut to midnight and moved one day ahead: a FechaSobreTo of day D at
        // 15:30 is sent as the midnight that starts day D+1, so the whole of day D falls below it.
        SqlParameter prmFechaSobreTo = AddParameter(command, "@FechaSobreTo", DbType.DateTime, new DateTime(filter.FechaSobreTo.Year, filter.FechaSobreTo.Month, filter.FechaSobreTo.Day).AddDays(1));
        // With no Estado the parameter is left off the command entirely rather than sent as a null
        // value.
        if (filter.Estado.HasValue)
        {
          SqlParameter prmEstado = AddParameter(command, "@Estado", DbType.Int32, filter.Estado.Value);
        }
        List<SobreRecibido> entityList = null;
        bool found = false;
        // This lookup is shared by every row of this one call, so
        // GenerateSobreRecibidoFromDataReader can reuse an EmisorReceptor keyed by string for
        // repeated rows; it is discarded when the method returns.
        Dictionary<string, EmisorReceptor> cacheEmisores = new Dictionary<string, EmisorReceptor>();
        using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
        {
          // The null check lets a null reader from ExecuteReader fall through as an empty result
          // instead of throwing.
          while (reader != null && reader.Read())
          {
            if (entityList == null)
            {
              entityList = new List<SobreRecibido>();
            }
            entityList.Add(GenerateSobreRecibidoFromDataReader(reader, false, true, cacheEmisores));
            found = true;
          }
        }
        // SqlClient fills output parameters only after the reader is closed, which is why this
        // read comes after the using block. It is skipped when no row was read, leaving totalRows
        // at 0.
        if (found) totalRows = Convert.ToInt32(command.Parameters[0].Value);
        return entityList;
      }
    }

    /// <summary>
    /// Fetches one later page for the same date-range filter as the "First" call and returns no
    /// count. Page size and page number go to the procedure unchanged, and the result is null when
    /// the page is empty.
    /// </summary>
    public List<SobreRecibido> GetSobreRecibidoWithFilterByDatePage(ITransactionDescriptor td, SobreRecibidoFilterByDate filter, int pageSize, int pageNumber)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        command.Transaction = ctd.SqlTransaction;
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "cfe_SobreRecibidoGetWithFilterByDatePage";        
        SqlParameter prmPageSize = AddParameter(command, "@PageSize", DbType.Int32, pageSize);
        SqlParameter prmPageNumber = AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
        SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
        SqlParameter prmFechaSobreFrom = AddParameter(command, "@FechaSobreFrom", DbType.DateTime, new DateTime(filter.FechaSobreFrom.Year, filter.FechaSobreFrom.Month, filter.FechaSobreFrom.Day));
        SqlParameter prmFechaSobreTo = AddParameter(command, "@FechaSobreTo", DbType.DateTime, new DateTime(filter.FechaSobreTo.Year, filter.FechaSobreTo.Month, filter.FechaSobreTo.Day).AddDays(1));
        if (filter.Estado.HasValue)
        {
          SqlParameter prmEstado = AddParameter(command, "@Estado", DbType.Int32, filter.Estado.Value);
        }
        Dictionary<string, EmisorReceptor> cacheEmisores = new Dictionary<string, EmisorReceptor>();
        using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
        {
          List<SobreRecibido> entityList = null;
          while (reader != null && reader.Read())
          {
            if (entityList == null)
            {
              entityList = new List<SobreRecibido>();
            }            
            entityList.Add(GenerateSobreRecibidoFromDataReader(reader, false, true, cacheEmisores));           
          }
          // The list is returned inside the reader's using block; disposal still runs, and no
          // output parameter needs reading here.
          return entityList;
        }        
      }
    }

    /// <summary>
    /// Runs the first-page query keyed on a required Estado with an optional IdEmpresa, following
    /// the same count and null-result rules as the date-range variant.
    /// </summary>
    public List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoFirst(ITransactionDescriptor td, SobreRecibidoFilterByEstado filter, int pageSize, out int totalRows)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        command.Transaction = ctd.SqlTransaction;
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "cfe_SobreRecibidoGetWithFilterByEstadoFirst";
        totalRows = 0;
        SqlParameter prmTotalRows = AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter prmPageSize = AddParameter(command, "@PageSize", DbType.Int32, pageSize);
        // Estado is bound unconditionally here, while in the date-range filter it is optional.
        SqlParameter prmEstado = AddParameter(command, "@Estado", DbType.Int32, filter.Estado);
        // When IdEmpresa has no value, the parameter is left off instead of being sent as null.
        if (filter.IdEmpresa.HasValue)
        {
          SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
        }
        List<SobreRecibido> entityList = null;
        bool found = false;
        Dictionary<string, EmisorReceptor> cacheEmisores = new Dictionary<string, EmisorReceptor>();
        using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
        {
          while (reader != null && reader.Read())
          {
            if (entityList == null)
              entityList = new List<SobreRecibido>();
            entityList.Add(GenerateSobreRecibidoFromDataReader(reader, false, true, cacheEmisores));
            found = true;
          }
        }
        // The count is taken from Parameters[0], which is @TotalRows because it was added first
        // above.
        if (found) totalRows = Convert.ToInt32(command.Parameters[0].Value);
        return entityList;
      }
    }

    /// <summary>
    /// Returns one page for the Estado filter without a total count; an empty page gives null.
    /// </summary>
    public List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoPage(ITransactionDescriptor td, SobreRecibidoFilterByEstado filter, int pageSize, int pageNumber)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        command.Transaction = ctd.SqlTransaction;
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "cfe_SobreRecibidoGetWithFilterByEstadoPage";
        SqlParameter prmPageSize = AddParameter(command, "@PageSize", DbType.Int32, pageSize);
        SqlParameter prmPageNumber = AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
        SqlParameter prmEstado = AddParameter(command, "@Estado", DbType.Int32, filter.Estado);
        if (filter.IdEmpresa.HasValue)
        {
          SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
        }
        Dictionary<string, EmisorReceptor> cacheEmisores = new Dictionary<string, EmisorReceptor>();
        using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
        {
          List<SobreRecibido> entityList = null;
          while (reader != null && reader.Read())
          {
            if (entityList == null)
              entityList = new List<SobreRecibido>();
            entityList.Add(GenerateSobreRecibidoFromDataReader(reader, false, true, cacheEmisores));
          }
          return entityList;
        }
      }
    }

    /// <summary>
    /// Runs the first-page query for one RutEmisor within a company and date range. All filter
    /// values are bound unconditionally, and the dates are widened to whole days as in the
    /// date-range methods.
    /// </summary>
    public List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorFirst(ITransactionDescriptor td, SobreRecibidoFilterByRutEmisor filter, int pageSize, out int totalRows)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        command.Transaction = ctd.SqlTransaction;
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "cfe_SobreRecibidoGetWithFilterByRutEmisorFirst";
        totalRows = 0;
        SqlParameter prmTotalRows = AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter prmPageSize = AddParameter(command, "@PageSize", DbType.Int32, pageSize);
        SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
        // The RUT is passed as a string exactly as held in the filter; no trimming or formatting
        // happens here.
        SqlParameter prmRutEmisor = AddParameter(command, "@RutEmisor", DbType.String, filter.RutEmisor);
        SqlParameter prmFechaSobreFrom = AddParameter(command, "@FechaSobreFrom", DbType.DateTime, new DateTime(filter.FechaSobreFrom.Year, filter.FechaSobreFrom.Month, filter.FechaSobreFrom.Day));
        SqlParameter prmFechaSobreTo = AddParameter(command, "@FechaSobreTo", DbType.DateTime, new DateTime(filter.FechaSobreTo.Year, filter.FechaSobreTo.Month, filter.FechaSobreTo.Day).AddDays(1));
        List<SobreRecibido> entityList = null;
        bool found = false;
        Dictionary<string, EmisorReceptor> cacheEmisores = new Dictionary<string, EmisorReceptor>();
        using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
        {
          while (reader != null && reader.Read())
          {
            if (entityList == null)
              entityList = new List<SobreRecibido>();
            entityList.Add(GenerateSobreRecibidoFromDataReader(reader, false, true, cacheEmisores));
            found = true;
          }
        }
        if (found) totalRows = Convert.ToInt32(command.Parameters[0].Value);
        return entityList;
      }
    }

    /// <summary>
    /// Returns one page for the RutEmisor filter; the date bounds follow the same whole-day rule as
    /// the first-page call.
    /// </summary>
    public List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorPage(ITransactionDescriptor td, SobreRecibidoFilterByRutEmisor filter, int pageSize, int pageNumber)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        command.Transaction = ctd.SqlTransaction;
        command.CommandType = CommandType.StoredProcedure;
        command.CommandText = "cfe_SobreRecibidoGetWithFilterByRutEmisorPage";
        SqlParameter prmPageSize = AddParameter(command, "@PageSize", DbType.Int32, pageSize);
        SqlParameter prmPageNumber = AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
        SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
        SqlParameter prmRutEmisor = AddParameter(command, "@RutEmisor", DbType.String, filter.RutEmisor);
        SqlParameter prmFechaSobreFrom = AddParameter(command, "@FechaSobreFrom", DbType.DateTime, new DateTime(filter.FechaSobreFrom.Year, filter.FechaSobreFrom.Month, filter.FechaSobreFrom.Day));
        SqlParameter prmFechaSobreTo = AddParameter(command, "@FechaSobreTo", DbType.DateTime, new DateTime(filter.FechaSobreTo.Year, filter.FechaSobreTo.Month, filter.FechaSobreTo.Day).AddDays(1));
        Dictionary<string, EmisorReceptor> cacheEmisores = new Dictionary<string, EmisorReceptor>();
        using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
        {
          List<SobreRecibido> entityList = null;
          while (reader != null && reader.Read())
          {
            if (entityList == null)
            {
              entityList = new List<SobreRecibido>();
            }
            entityList.Add(GenerateSobreRecibidoFromDataReader(reader, false, true, cacheEmisores));
          }
          return entityList;
        }
      }
    }

    private void WriteSobreRecibidoCsv(SqlCommand command, char separator, out int totalRows, TextWriter writer)
    {
      // found marks that at least one row was written. It makes the line break go before every row
      // after the first, so the output has no trailing newline, and it also gates the count read.
      bool found = false;
      // Empresa lookups are cached by id for the duration of this export, so each company is
      // fetched once however many rows refer to it.
      Dictionary<int, Empresa> cacheEmpresas = new Dictionary<int, Empresa>();
      using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
      {
        while (reader != null && reader.Read())
        {
          if (found)
          {
            writer.WriteLine();
          }
          int columnCount = reader.FieldCount;
          // first is false only before column 0 and true afterwards, so the separator goes before
          // every column but the first: three columns a, b, c with ';' give "a;b;c".
          bool first = false;
          for (int i = 0; i < columnCount; i++)
          {
            if (first)
            {
              writer.Write(separator);
            }
            // Column names are lower-cased before matching, so IdEmpresa, IDEMPRESA and idempresa
            // are all handled by the same case.
            string columnName = reader.GetName(i).ToLower();
            switch (columnName)
            {
              case "idempresa":
                int id = reader.GetInt32(i);
                Empresa empresa;
                if (cacheEmpresas.ContainsKey(id))
                  empresa = cacheEmpresas[id];
                else
                {
                  empresa = Empresa.Get(id);
                  // Only found companies are cached; an id with no Empresa is looked up again on
                  // each row where it appears.
                  if (empresa != null)
                    cacheEmpresas.Add(id, empresa);
                }
                // When no Empresa exists, the numeric id is written using invariant culture, so it
                // never picks up locale-specific formatting.
                writer.Write(empresa == null ? id.ToString(CultureInfo.InvariantCulture) : empresa.Rut);
                break;

              default:
                writer.Write(FormatColumnValue(reader, i));
                break;
            }
            first = true;
          }
          found = true;
        }
      }      
      // totalRows is assigned here, after the reader is disposed, because the output value only
      // becomes available then.
      totalRows = 0;
      if (found) totalRows = Convert.ToInt32(command.Parameters[0].Value);
    }

    private void AddSobreRecibidoByDateParameters(SqlCommand command, SobreRecibidoFilterByDate filter, string columns)
    {
      command.CommandType = CommandType.StoredProcedure;
      command.CommandText = "cfe_SobreRecibidoExportarWithFilterByDate";
      SqlParameter prmTotalRows = AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
      SqlParameter prmColumns = AddParameter(command, "@Columns", DbType.String, columns);
      SqlParameter prmIdEmpresa = AddParameter(command, "@IdEmpresa", DbType.Int32, filter.IdEmpresa);
      SqlParameter prmFechaSobreFrom = AddParameter(command, "@FechaSobreFrom", DbType.DateTime, new DateTime(filter.FechaSobreFrom.Year, filter.FechaSobreFrom.Month, filter.FechaSobreFrom.Day));
      SqlParameter prmFechaSobreTo = AddParameter(command, "@FechaSobreTo", DbType.DateTime, new DateTime(filter.FechaSobreTo.Year, filter.FechaSobreTo.Month, filter.FechaSobreTo.Day).AddDays(1));
      if (filter.Estado.HasValue)
      {
        SqlParameter prmEstado = AddParameter(command, "@Estado", DbType.Int32, filter.Estado.Value);
      }      
    }

    /// <summary>
    /// Streams a date-filtered CSV export into writer. The writer is neither flushed nor disposed
    /// here, so the caller keeps ownership of it.
    /// </summary>
    public void ExportarSobreRecibidoPorFechaDeSobre(ITransactionDescriptor td, SobreRecibidoFilterByDate filter, string columns, char separator, out int totalRows, TextWriter writer)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {
        command.Transaction = ctd.SqlTransaction;
        AddSobreRecibidoByDateParameters(command, filter, columns);
        WriteSobreRecibidoCsv(command, separator, out totalRows, writer);
      }
    }

    public DataTable ExportarSobreRecibidoExcel(ITransactionDescriptor td, SobreRecibidoFilter filter, string columns, out int totalRows)
    {     
      SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);
      using (SqlCommand command = ctd.SqlConnection.CreateCommand())
      {        
        command.Transaction = ctd.SqlTransaction;
        // The branch is chosen by the filter's ToString result. A value matching neither case adds
        // no parameters and no procedure name before the command is run.
        switch (Convert.ToString(filter))
        {
          case "SobreRecibidoFilterByDate":
            AddSobreRecibidoByDateParameters(command, (SobreRecibidoFilterByDate)filter, columns);
            break;
          case "SobreRecibidoFilterByRutEmisor":
            // The RutEmisor branch prepares the command through SetSobreRecibidoFilterParameters
            // instead of the date helper.
            SetSobreRecibidoFilterParameters(command, (SobreRecibidoFilterByRutEmisor)filter, columns);
            break;
        }        
        // GetDataTableFromCommand runs the prepared command, returns its rows as a DataTable under
        // the given table name, and reports totalRows.
        return GetDataTableFromCommand(command, out totalRows, "SobreRecibidoConEmisorReceptor");
      }
    }
  }
}
