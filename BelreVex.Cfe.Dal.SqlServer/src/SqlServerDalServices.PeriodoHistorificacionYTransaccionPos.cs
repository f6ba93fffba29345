/*
 * Deletes compressed XML rows, and saves and reads history periods and point-of-sale card
 * transactions in SQL Server, each through a named stored procedure. Every public method turns the
 * caller's transaction descriptor into a SQL connection and transaction, creates a command on that
 * connection and binds it to the same transaction. It then adds parameters through shared helpers
 * and runs the command with ExecuteCommand or ExecuteReader, so all work joins the caller's
 * transaction and commits or rolls back with it. Readers map rows into entities by column
 * position. Insert and update share one save method that picks the procedure name from a flag.
 */
namespace BelreVex.Cfe.Dal.SqlServer
{
  using System;
  using System.Data;
  using System.Data.SqlClient;

  using System.Collections.Generic;

  using global::BelreVex.Cfe.Common;
  using global::BelreVex.Cfe.Common.Entities;
  using global::BelreVex.Cfe.Common.Xml;
  using global::BelreVex.Cfe.Dal;

  public partial class SqlServerDalServices : IDalServices
  {
    public void DeleteXmlComprimido(
      ITransactionDescriptor td,
      DataTable xmlComprimido,
      XmlComprimido tipo)
    {
      string SP = "";
      // Each listed enum value picks its own delete procedure; any other value, including one not
      // declared in the enum, falls to the default procedure.
      switch (tipo)
      {
        case XmlComprimido.SobreCfe:
          SP = "spDeleteXmlCompSobre";
          break;
        case XmlComprimido.SobreField:
          SP = "spDeleteXmlCompSobreField";
          break;
        case XmlComprimido.SobreSignature:
          SP = "spDeleteXmlCompSobreSignature";
          break;
        case XmlComprimido.SobreSignatureKeyInfo:
          SP = "spDeleteXmlCompSobreSignatureKeyInfo";
          break;
        case XmlComprimido.SobreClaveAcceso:
          SP = "spDeleteXmlCompSobreClaveAcceso";
          break;
        default:
          SP = "spDeleteXmlCompEnvelope";
          break;
      }

      // The descriptor must wrap a SQL Server connection and transaction; every method below
      // starts with this same conversion.
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        // SqlClient rejects a command on a connection with a pending local transaction unless the
        // command is enlisted in it, so this line must stay.
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        // The DataTable goes as a table-valued parameter, so its columns must match the table type
        // that the chosen procedure declares for @tabla.
        cmd.CommandText = SP;
        //Parameters:
        AddSqlDbParameter(cmd, "@tabla", SqlDbType.Structured, xmlComprimido);
        ExecuteCommand(cmd);
      }
    }

    /// <summary>
    /// With isInsert true the procedure returns the new key through an output parameter, which is
    /// copied into entity.Id; with false, entity.Id picks the row to update.
    /// </summary>
    public void SavePeriodoHistorificacion(ITransactionDescriptor td, PeriodoHistorificacion entity, bool isInsert)
    {
      var sqltd = ToSqlTransactionDescriptor(td);
      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = (isInsert) ?
          "spInsertPeriodoHistorificacion" : "spUpdatePeriodoHistorificacion";
        // The id parameter is added first in both branches, which is why the insert result can be
        // read back as Parameters[0] below; adding another parameter before it would read the
        // wrong value.
        if (isInsert)
          AddParameterWithDirection(cmd, "@pIdPeriodo", DbType.Int32, ParameterDirection.Output, 0);
        else
          AddParameter(cmd, "@pIdPeriodo", DbType.Int32, entity.Id);
        //Parameters:
        AddParameter(cmd, "@pFechaInicio", DbType.DateTime, new DateTime(entity.FechaDesde.Year, entity.FechaDesde.Month, entity.FechaDesde.Day));
        // Only the date parts are sent: a FechaDesde or FechaHasta holding a time of day is stored
        // as midnight of that same day.
        AddParameter(cmd, "@pFechaFin", DbType.DateTime, new DateTime(entity.FechaHasta.Year, entity.FechaHasta.Month, entity.FechaHasta.Day));
        AddParameter(cmd, "@pConnectionString", DbType.String, entity.ConnectionString);
        ExecuteCommand(cmd);
        // The output value is only available after the command has run, so this read must follow
        // ExecuteCommand.
        if (isInsert)
          entity.Id = Convert.ToInt32(cmd.Parameters[0].Value);
      }
    }

    /// <summary>
    /// Thin wrapper that fixes the insert flag; entity.Id holds the generated key afterwards.
    /// </summary>
    public void InsertPeriodoHistorificacion(ITransactionDescriptor td, PeriodoHistorificacion entity)
    {
      //Same as Save...
      SavePeriodoHistorificacion(td, entity, true);
    }

    public void UpdatePeriodoHistorificacion(ITransactionDescriptor td, PeriodoHistorificacion entity)
    {
      //Same as Save...
      SavePeriodoHistorificacion(td, entity, false);
    }

    public void DeletePeriodoHistorificacion(ITransactionDescriptor td, int id)
    {
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "spDeletePeriodoHistorificacion";
        AddParameter(cmd, "@pIdPeriodo", DbType.Int32, id);
        int i = ExecuteCommand(cmd);
      }
    }

    /// <summary>
    /// Returns null when the procedure yields no row. If it yields several, each is mapped in turn
    /// and the last one is returned.
    /// </summary>
    public PeriodoHistorificacion GetPeriodoHistorificacion(ITransactionDescriptor td, int id, bool cargarDatosAdicionales)
    {
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "spSelectPeriodoHistorificacion";

        AddParameter(cmd, "@pIdPeriodo", DbType.Int32, id);

        PeriodoHistorificacion ret = null;
        using (var reader = ExecuteReader(cmd, CommandBehavior.Default))
        {
          while (reader != null && reader.Read())
          {
            ret = MapDataReaderToPeriodoHistorificacionEntity(reader);
            // The extra data is computed from the row's own date range by GetUltimaActividadTexto,
            // not read from the database.
            if (cargarDatosAdicionales)
            {
              //Carga los datos adicionales
              ret.ProximoAHistorificar = GetUltimaActividadTexto(ret.FechaDesde, ret.FechaHasta);
            }
          }

          return ret;
        }
      }
    }

    public void InsertTransaccionPos(ITransactionDescriptor td, TransaccionPos transaccion)
    {
      SaveTransaccionPos(td, transaccion, true);
    }

    /// <summary>
    /// The first three parameters are always sent. Each optional one is added only when it has a
    /// value, so a null or empty string is left out and the procedure's own default for that
    /// parameter applies; an empty string therefore cannot be stored as distinct from a missing
    /// one.
    /// </summary>
    private void SaveTransaccionPos(ITransactionDescriptor td, TransaccionPos transaccion, bool isInsert)
    {
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = (isInsert) ?
          "spInsertTransaccionPos" : "spUpdateTransaccionPos";
        AddParameter(cmd, "@pIdCfeEmitido", DbType.Int64, transaccion.IdCfeEmitido);
        AddParameter(cmd, "@pTransactionId", DbType.Int64, transaccion.TransactionId);
        AddParameter(cmd, "@pTransactionString", DbType.String, transaccion.TransactionString);
        if (!string.IsNullOrEmpty(transaccion.TransactionType))
          AddParameter(cmd, "@pTransactionLabel", DbType.String, transaccion.TransactionType);

        if (!string.IsNullOrEmpty(transaccion.TotalAmount))
          AddParameter(cmd, "@pTotalAmount", DbType.String, transaccion.TotalAmount);

        // Acquirer, Issuer and TipoPos are checked against null rather than for emptiness, so they
        // are omitted only when they have no value.
        if (transaccion.Acquirer != null)
          AddParameter(cmd, "@pAcquirer", DbType.Int32, transaccion.Acquirer);
        if (transaccion.Issuer != null)
          AddParameter(cmd, "@pIssuer", DbType.String, transaccion.Issuer);
        if (!string.IsNullOrEmpty(transaccion.CardNumber))
          AddParameter(cmd, "@pCardNumber", DbType.String, transaccion.CardNumber);
        if (!string.IsNullOrEmpty(transaccion.ExpirationDate))
          AddParameter(cmd, "@pExpirationDate", DbType.String, transaccion.ExpirationDate);
        if (!string.IsNullOrEmpty(transaccion.CardOwnerName))
          AddParameter(cmd, "@pCardOwnerName", DbType.String, transaccion.CardOwnerName);
        if (!string.IsNullOrEmpty(transaccion.CardAccountType))
          AddParameter(cmd, "@pCardAccountType", DbType.String, transaccion.CardAccountType);
        if (!string.IsNullOrEmpty(transaccion.Currency))
          AddParameter(cmd, "@pCurrency", DbType.String, transaccion.Currency);
        if (!string.IsNullOrEmpty(transaccion.Quota))
          AddParameter(cmd, "@pQuota", DbType.String, transaccion.Quota);

        if (!string.IsNullOrEmpty(transaccion.PosPlan))
          AddParameter(cmd, "@pPosPlan", DbType.String, transaccion.PosPlan);

        if (!string.IsNullOrEmpty(transaccion.TaxRefund))
          AddParameter(cmd, "@pTaxRefund", DbType.String, transaccion.TaxRefund);
        if (!string.IsNullOrEmpty(transaccion.TaxAmount))
          AddParameter(cmd, "@pTaxAmount", DbType.String, transaccion.TaxAmount);

        if (!string.IsNullOrEmpty(transaccion.TransactionDate))
          AddParameter(cmd, "@pTransactionDate", DbType.String, transaccion.TransactionDate);
        if (!string.IsNullOrEmpty(transaccion.TransactionHour))
          AddParameter(cmd, "@pTransactionHour", DbType.String, transaccion.TransactionHour);
        if (!string.IsNullOrEmpty(transaccion.Ticket))
          AddParameter(cmd, "@pTicketID", DbType.String, transaccion.Ticket);
        if (!string.IsNullOrEmpty(transaccion.TicketOriginal))
          AddParameter(cmd, "@pTicketIDOriginal", DbType.String, transaccion.TicketOriginal);
        if (!string.IsNullOrEmpty(transaccion.Batch))
          AddParameter(cmd, "@pBatch", DbType.String, transaccion.Batch);
        if (!string.IsNullOrEmpty(transaccion.PosResponseCode))
          AddParameter(cmd, "@pPosResponseCode", DbType.String, transaccion.PosResponseCode);
        if (!string.IsNullOrEmpty(transaccion.AuthorizationCode))
          AddParameter(cmd, "@pAuthorizationCode", DbType.String, transaccion.AuthorizationCode);
        if (!string.IsNullOrEmpty(transaccion.PosID))
          AddParameter(cmd, "@pPosId", DbType.String, transaccion.PosID);

        if (transaccion.TipoPos != null)
          AddParameter(cmd, "@pTipoPos", DbType.Int32, transaccion.TipoPos);

        int i = ExecuteCommand(cmd);
      }
    }

    /// <summary>
    /// Returns null, not an empty list, when no transaction matches the given CFE id, so callers
    /// must check for null before iterating.
    /// </summary>
    public List<TransaccionPos> GetTransaccionesPos(ITransactionDescriptor td, Int64 idCfeEmitido)
    {
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "spSelectAllTransaccionesPos";

        AddParameter(cmd, "@pIdCfeEmitido", DbType.Int64, idCfeEmitido);

        using (var reader = ExecuteReader(cmd, CommandBehavior.Default))
        {
          List<TransaccionPos> lista = null;
          while (reader != null && reader.Read())
          {
            // The list is created on the first row read, which is what keeps the no-row result
            // null.
            if (lista == null)
              lista = new List<TransaccionPos>();
            lista.Add(MapTransaccionPos(reader));
          }

          return lista;
        }
      }
    }

    /// <summary>
    /// Columns are read by position, so the select procedure must return them in exactly this
    /// order, 0 to 24. Columns 0 to 2 are read with non-nullable getters, so the procedure
    /// must never return NULL in them.
    /// </summary>
    private TransaccionPos MapTransaccionPos(SqlDataReader dataReader)
    {
      // Columns 3 to 23 use the OrDefault helpers for nullable values. Column 24 is tested with
      // IsDBNull and cast to TipoPOS; an integer cast to an enum is not checked, so a stored
      // number with no matching member still becomes a TipoPOS value.
      return new TransaccionPos
      {
        IdCfeEmitido = dataReader.GetInt64(0),
        TransactionId = dataReader.GetInt64(1),
        TransactionString = dataReader.GetString(2),
        TransactionType = dataReader.GetStringOrDefault(3),
        TotalAmount = dataReader.GetStringOrDefault(4),
        Acquirer = dataReader.GetInt32OrDefault(5),
        Issuer = dataReader.GetInt32OrDefault(6),
        CardNumber = dataReader.GetStringOrDefault(7),
        ExpirationDate = dataReader.GetStringOrDefault(8),
        CardOwnerName = dataReader.GetStringOrDefault(9),
        CardAccountType = dataReader.GetStringOrDefault(10),
        Currency = dataReader.GetStringOrDefault(11),
        Quota = dataReader.GetStringOrDefault(12),
        PosPlan = dataReader.GetStringOrDefault(13),
        TaxRefund = dataReader.GetStringOrDefault(14),
        TaxAmount = dataReader.GetStringOrDefault(15),
        TransactionDate = dataReader.GetStringOrDefault(16),
        TransactionHour = dataReader.GetStringOrDefault(17),
        Ticket = dataReader.GetStringOrDefault(18),
        TicketOriginal = dataReader.GetStringOrDefault(19),
        Batch = dataReader.GetStringOrDefault(20),
        PosResponseCode = dataReader.GetStringOrDefault(21),
        AuthorizationCode = dataReader.GetStringOrDefault(22),
        PosID = dataReader.GetStringOrDefault(23),
        TipoPos = dataReader.IsDBNull(24) ? (TipoPOS?)null : (TipoPOS?)dataReader.GetInt32(24),
      };
    }

    /// <summary>
    /// Writes the production base address when esTest is false and the test address when it is
    /// true, into the parameter row given by idParametro.
    /// </summary>
    public void UpdateUrlGeoitdPos(ITransactionDescriptor td, int idParametro, bool esTest)
    {
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "spUpdateUrlGeoitdPos";
        AddParameter(cmd, "@pIdParametro", DbType.Int32, idParametro);
        AddParameter(cmd, "@pUrlBase", DbType.String, (!esTest) ? "https://pos.geoit.com.uy/geoAdapter/" : "https://postest.geoit.com.uy/geoAdapter/");
        int i = ExecuteCommand(cmd);
      }
    }

    /// <summary>
    /// Same pattern as the method above: esTest chooses between a production and a test base
    /// address for the given parameter row.
    /// </summary>
    public void UpdateUrlLannoraPos(ITransactionDescriptor td, int idParametro, bool esTest)
    {
      var sqltd = ToSqlTransactionDescriptor(td);

      using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
      {
        cmd.Transaction = sqltd.SqlTransaction;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "spUpdateUrlLannoraPos";
        AddParameter(cmd, "@pIdParametro", DbType.Int32, idParametro);
        AddParameter(cmd, "@pUrlBase", DbType.String, (!esTest) ? "https://www.pos-gateway.example/cliente/tienda/posGeoit/" : "https://www.pos-gateway.example/clientes/pruebas/posGeoit/");
        ExecuteCommand(cmd);
      }
    }

    public void UpdateUrlActualizacionContactoDgi(ITransactionDescriptor td, int idParametro, bool esTest)
    {
      // In test mode nothing is written and the stored value is left as it was; the command runs
      // only when esTest is false.
      if (!esTest)
      {
        var sqltd = ToSqlTransactionDescriptor(td);

        using (SqlCommand cmd = sqltd.SqlConnection.CreateCommand())
        {
          cmd.Transaction = sqltd.SqlTransaction;
          cmd.CommandType = CommandType.StoredProcedure;
          cmd.CommandText = "spUpdateParametrosDgiContactos";
          AddParameter(cmd, "@pIdParametro", DbType.Int32, idParametro);
          AddParameter(
            cmd, "@pUrlBase", DbType.String, (esTest) ? null : "https://invoicing.etadirect.com/customerInvoicing/api/enrollee");
          int i = ExecuteCommand(cmd);
        }
      }
    }

    /// <summary>
    /// The acquirer id comes from the fieldId argument, not from the record; the name is read by
    /// position from column 1 with a non-nullable getter, so that column must not be NULL.
    /// </summary>
    private static AdquirenteTarjeta MapAdquirenteTarjeta(IDataRecord dataReader, string fieldId)
    {
      return new AdquirenteTarjeta
      {
        IdAdquirente = fieldId,
        Nombre = dataReader.GetString(1)
      };
    }
  }
}
