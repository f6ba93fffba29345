/*
 * Runs SQL Server stored procedures that delete one company's data table by table, and that record
 * and advance the state of the company export/elimination process. Each procedure runs on the
 * connection and transaction carried by the caller's descriptor. Every deletion method follows the
 * same path: convert the descriptor, create a stored-procedure command enlisted in that
 * transaction, add an Int32 output parameter named OutcBorrados first, then the company id, the
 * TopDelete value and any table or join names, execute, and return the output value. Because every
 * command joins the caller's transaction, commit or rollback is left to whoever opened the
 * descriptor. The process-tracking methods insert a process row, read the oldest date for a
 * company, and update the row's stage and timing fields, sending optional values only when they
 * are set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using System.Windows.Forms;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
  public partial class SqlServerDalServices : IDalServices
  {
    /// <summary>
    /// Runs sp_EliminarSaldo for the given company and returns the count the procedure writes to
    /// OutcBorrados; nombreTablaJoin and tipoRef are passed through unchanged for the procedure to
    /// use.
    /// </summary>
    public int EliminarSaldo(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTablaJoin, TipoReferencia tipoRef)
    {
      // Converts the generic descriptor into the SQL Server one so its connection and transaction
      // can be used; every step after this depends on both.
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        // A command on a connection with an open SqlTransaction fails at execution unless it is
        // enlisted in that transaction, so each method sets this before running.
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarSaldo";

        // The output parameter must stay the first one added, because the result is read back
        // below as Parameters[0]; if it were moved after the inputs, index 0 would be IdEmpresa
        // and the method would return the company id instead of the count.
        SqlParameter pOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);
        SqlParameter pnombreTablaJoin = AddParameter(cmd, "NombreTablaJoin", DbType.String, nombreTablaJoin);
        SqlParameter pTipoRef = AddParameter(cmd, "TipoReferencia", DbType.Int32, tipoRef);

        int filasAfectadas = ExecuteCommand(cmd);

        // The result comes from the output parameter rather than from the row count ExecuteCommand
        // returns; if OutcBorrados comes back as DBNull, Convert.ToInt32 throws
        // InvalidCastException.
        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Same flow as EliminarSaldo but runs sp_EliminarSaldoProv, with the same five parameters in
    /// the same order and the count again read from index 0.
    /// </summary>
    public int EliminarSaldoProv(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTablaJoin, TipoReferencia tipoRef)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarSaldoProv";

        SqlParameter pOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);
        SqlParameter pnombreTablaJoin = AddParameter(cmd, "NombreTablaJoin", DbType.String, nombreTablaJoin);
        SqlParameter pTipoRef = AddParameter(cmd, "TipoReferencia", DbType.Int32, tipoRef);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Generic single-table deletion through sp_EliminarTabla; for a secondary table the caller
    /// also names the main table, the join column and the join id name, which default to null when
    /// only nombreTabla is needed.
    /// </summary>
    public int EliminarTabla(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTabla,bool secundaria=false,string tablaPrincipal=null, string nombreCampoJoin = null,string idNameJoin=null)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarTabla";
        SqlParameter pOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);
        SqlParameter pnombreTabla = AddParameter(cmd, "NombreTabla", DbType.String, nombreTabla);
        // Secundaria and the three join parameters below are added on every call, even when
        // secundaria is false, so the procedure receives whatever the caller passed, null by
        // default.
        SqlParameter pBoolValue = AddParameter(cmd, "Secundaria", DbType.Boolean, secundaria);
        SqlParameter pnombreTablaPrincipal = AddParameter(cmd, "TablaPrincipal", DbType.String, tablaPrincipal);
        SqlParameter pnombreCampoJoin = AddParameter(cmd, "NombreCampoJoin", DbType.String, nombreCampoJoin);
        SqlParameter pidNameJoin = AddParameter(cmd, "NameIdJoin", DbType.String, idNameJoin);
        int filasAfectadas = ExecuteCommand(cmd);
        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Same parameter set as EliminarTabla without NameIdJoin, sent to sp_EliminarCaja; the count
    /// again comes back through OutcBorrados at index 0.
    /// </summary>
    public int EliminarCaja(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTabla, bool secundaria = false, string tablaPrincipal=null, string nombreCampoJoin=null)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarCaja";

        SqlParameter idOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);
        SqlParameter pnombreTabla = AddParameter(cmd, "NombreTabla", DbType.String, nombreTabla);
        SqlParameter pBoolValue = AddParameter(cmd, "Secundaria", DbType.Boolean, secundaria);
        SqlParameter pnombreTablaPrincipal = AddParameter(cmd, "TablaPrincipal", DbType.String, tablaPrincipal);
        SqlParameter pnombreCampoJoin = AddParameter(cmd, "NombreCampoJoin", DbType.String, nombreCampoJoin);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Identical in shape to EliminarCaja, differing only in running sp_EliminarVersionReporte.
    /// </summary>
    public int EliminarVersionReporte(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTabla, bool secundaria = false, string tablaPrincipal = null, string nombreCampoJoin = null)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarVersionReporte";

        SqlParameter idOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);
        SqlParameter pnombreTabla = AddParameter(cmd, "NombreTabla", DbType.String, nombreTabla);
        SqlParameter pBoolValue = AddParameter(cmd, "Secundaria", DbType.Boolean, secundaria);
        SqlParameter pnombreTablaPrincipal = AddParameter(cmd, "TablaPrincipal", DbType.String, tablaPrincipal);
        SqlParameter pnombreCampoJoin = AddParameter(cmd, "NombreCampoJoin", DbType.String, nombreCampoJoin);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    
    /// <summary>
    /// Takes the company id from the process entity instead of a plain int and sends only IdEmpresa
    /// and TopDelete to sp_EliminarSobreEmitidoReferenciaCruzada; proceso must not be null, since
    /// its IdEmpresa is read while building the command.
    /// </summary>
    public int EliminarSobreEmitidoReferenciaCruzada(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarSobreEmitidoReferenciaCruzada";

        SqlParameter outBorrados = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Same three-parameter pattern as the previous method, running sp_EliminarBitacoraUsuario for
    /// proceso.IdEmpresa.
    /// </summary>
    public int EliminarBitacoraUsuario(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarBitacoraUsuario";

        SqlParameter outBorrados = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Runs sp_EliminarEmpresa with the same three parameters; the returned value is the
    /// OutcBorrados count, not a success flag.
    /// </summary>
    public int EliminarEmpresa(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarEmpresa";

        SqlParameter idOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Same three-parameter pattern against sp_EliminarAlcanceVisionEmpresas.
    /// </summary>
    public int EliminarAlcanceVisionEmpresas(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarAlcanceVisionEmpresas";

        SqlParameter idOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Same three-parameter pattern against sp_EliminarUsuarioCampoRutEmpresa.
    /// </summary>
    public int EliminarUsuarioCampoRutEmpresa(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_EliminarUsuarioCampoRutEmpresa";

        SqlParameter idOut = AddParameterWithDirection(cmd, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
        SqlParameter pIdEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
        SqlParameter pTopDelete = AddParameter(cmd, "TopDelete", DbType.Int32, topDelete);

        int filasAfectadas = ExecuteCommand(cmd);

        return Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Creates the process row through sp_InsertProcesoExportacionEliminacionEmpresa and returns
    /// nothing, so no value the database assigns is read back into proceso here.
    /// </summary>
    public void InsertProcesoExportacionEliminacionEmpresa(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_InsertProcesoExportacionEliminacionEmpresa";

        SqlParameter idEmpresa = AddParameter(cmd, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
        SqlParameter fechaAlta = AddParameter(cmd, "FechaAlta", DbType.DateTime, proceso.FechaAlta);
        SqlParameter estadoProceso = AddParameter(cmd, "EtapaProceso", DbType.Int32, proceso.EtapaProceso);
        SqlParameter estadoProcesoSecundario = AddParameter(cmd, "EtapaProcesoSecundaria", DbType.Int32, proceso.EtapaProcesoSecundaria);
        // When FechaMesMigrar is null the parameter is left out entirely, so SQL Server applies
        // the procedure's declared default for it, and the call fails if the procedure declares
        // none.
        if (proceso.FechaMesMigrar != null)
        {
          SqlParameter fechaMigrar = AddParameter(cmd, "FechaMesMigrar", DbType.DateTime, proceso.FechaMesMigrar);
        }
        int filasAfectadas = ExecuteCommand(cmd);
      }
    }

    /// <summary>
    /// Asks sp_GetFechaMasViejaParaEliminacion for the oldest date for the company and returns it,
    /// or null when the call yields no reader or no row.
    /// </summary>
    public DateTime? ObtenerFechaMasViejaParaEliminacion(ITransactionDescriptor td, int idEmpresa)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_GetFechaMasViejaParaEliminacion";

        SqlParameter idEmpr = AddParameter(cmd, "IdEmpresa", DbType.Int32, idEmpresa);

        // SingleRow tells the provider that only the first row is wanted, and only column 0 of
        // that row is read.
        using (SqlDataReader rdr = ExecuteReader(cmd, CommandBehavior.SingleRow))
        {
          if (rdr != null && rdr.Read())
          {
            // The first column is converted through the GetDateTimeOrDefault extension; what it
            // yields for a database NULL is decided there, not here.
            return rdr.GetDateTimeOrDefault(0);
          }
          else
            return null;
        }
      }
    }

    /// <summary>
    /// Writes the process row identified by proceso.Id, sent as Int64, through
    /// sp_UpdateProcesoExportacionEliminacionEmpresa; the two stage fields are sent on every call,
    /// the remaining fields only when set.
    /// </summary>
    public void UpdateProcesoExportacionEliminacionEmpresa(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso)
    {
      SqlTransactionDescriptor _td = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = _td.SqlConnection.CreateCommand())
      {
        cmd.Transaction = _td.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "sp_UpdateProcesoExportacionEliminacionEmpresa";

        SqlParameter idProcesoExp = AddParameter(cmd, "Id", DbType.Int64, proceso.Id);
        SqlParameter etapaProceso = AddParameter(cmd, "EtapaProceso", DbType.Int32, proceso.EtapaProceso);
        SqlParameter etapaProcesoSecundaria = AddParameter(cmd, "EtapaProcesoSecundaria", DbType.Int32, proceso.EtapaProcesoSecundaria);

        // Each optional field from here on follows the same rule: a null property adds no
        // parameter, so the procedure's default for it is used. For example, with
        // TiempoTotalEjecucionEnMin = 45 and every other optional field null, the command carries
        // Id, the two stages and 45.
        if (proceso.TiempoTotalEjecucionEnMin != null)
        {
          SqlParameter tiempoEjecucion = AddParameter(cmd, "TiempoTotalEjecucionEnMin", DbType.Int32, proceso.TiempoTotalEjecucionEnMin);
        }

        if (proceso.FechaFinalizacion != null)
        {
          SqlParameter fechaFinalizacion = AddParameter(cmd, "FechaFinalizacion", DbType.DateTime, proceso.FechaFinalizacion);
        }

        if (proceso.CantidadEjecuciones != null)
          AddParameter(cmd, "CantidadEjecuciones", DbType.Int32, proceso.CantidadEjecuciones);

        if(proceso.FechaPrimeraEjecucion!=null)
          AddParameter(cmd, "FechaPrimeraEjecucion", DbType.DateTime, proceso.FechaPrimeraEjecucion);
        if (proceso.FechaMesMigrar != null)
        {
          SqlParameter fechaMigrar = AddParameter(cmd, "FechaMesMigrar", DbType.DateTime, proceso.FechaMesMigrar);
        }
       // Executes the update in the caller's transaction; nothing is read back, so values changed
       // by the procedure are not reflected in proceso.
       int filasAfectadas = ExecuteCommand(cmd);
      }
    }
  }
}
