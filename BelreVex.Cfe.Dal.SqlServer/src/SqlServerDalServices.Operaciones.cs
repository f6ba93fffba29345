/*
 * Maps each of these data-access members onto the SQL Server stored procedure of the same name.
 * Each member takes the caller's transaction descriptor, builds a command on that descriptor's
 * connection and joins it to the descriptor's transaction. It then adds one typed parameter per
 * argument and passes the command to a shared helper that executes it or reads back a DataTable, a
 * list, one row or a scalar. The connection and transaction belong to the descriptor, so every
 * call runs inside whatever unit of work the caller opened and neither commits nor rolls back
 * anything itself. Only the till-status query maps its rows by hand, and only the DGI window
 * deletion reads an output parameter back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// The IDalServices members that the entity, security and monitor services call and no other
    /// piece held, written like the generated ones: the stored procedure named like the member,
    /// one parameter per argument, rows mapped by column name.
    /// </summary>
    public partial class SqlServerDalServices
    {
        /// <summary>
        /// Sends the percentage, the currency and the optional base list straight to the procedure.
        /// Any arithmetic on the prices happens in the database, not here.
        /// </summary>
        public void ActualizarPrecioListaPrecios(ITransactionDescriptor td, int id, decimal porcentaje, string tipoMoneda, int? basadaEn)
        {
            // Every member starts this way: the descriptor supplies both the open connection and
            // the transaction that the command must join.
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            // The using block disposes only the command. The connection is not closed, so later
            // calls that share the same descriptor keep working on it.
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless the command's Transaction is that transaction, so leaving
                // this line out makes execution throw.
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarPrecioListaPrecios";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@Porcentaje", DbType.Decimal, porcentaje);
                AddParameter(command, "@TipoMoneda", DbType.String, tipoMoneda);
                // A null basadaEn boxes to a null reference. What reaches the procedure then
                // depends on how AddParameter handles null.
                AddParameter(command, "@BasadaEn", DbType.Int32, basadaEn);
                // Nothing is returned, so the caller cannot see how many rows the procedure
                // changed.
                ExecuteCommand(command);
            }
        }

        public void AnularCfneRecibido(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AnularCfneRecibido";
                // CFE ids travel as Int64 here and in the other comprobante calls, while company,
                // list and notification ids are Int32. Changing a DbType must follow the
                // procedure's declared type.
                AddParameter(command, "@Id", DbType.Int64, id);
                ExecuteCommand(command);
            }
        }

        public void AsignarNumeracionCfeAlmacenado(ITransactionDescriptor td, long id, string codigoTerminal, string codigoSucursal)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AsignarNumeracionCfeAlmacenado";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@CodigoTerminal", DbType.String, codigoTerminal);
                AddParameter(command, "@CodigoSucursal", DbType.String, codigoSucursal);
                // Terminal and branch codes go in as strings. Any numbering is assigned by the
                // procedure within the caller's transaction.
                ExecuteCommand(command);
            }
        }

        public DataTable ExportarServiciosMisanex(ITransactionDescriptor td, int idEmpresa, DateTime fechaDesde, DateTime fechaHasta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarServiciosMisanex";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                // DbType.DateTime maps to SQL datetime, whose range starts in 1753. A default
                // DateTime such as DateTime.MinValue is rejected by SqlClient before the procedure
                // runs.
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                // Returns an untyped table, so the columns are whatever the procedure selects.
                // Callers read them by name, and renaming a column in the procedure breaks them
                // without a compile error.
                return ReadDataTable(command);
            }
        }

        public List<CfeEmitido> GetCfeEmitidosPendientesDePagoByDocumento(ITransactionDescriptor td, string rutEmpresa, int? tipoDocumentoCliente, string documentoCliente, DateTime fecha, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosPendientesDePagoByDocumento";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                // tipoDocumentoCliente is nullable and boxes to null when absent, as basadaEn does
                // above.
                AddParameter(command, "@TipoDocumentoCliente", DbType.Int32, tipoDocumentoCliente);
                AddParameter(command, "@DocumentoCliente", DbType.String, documentoCliente);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                return ReadList<CfeEmitido>(command);
            }
        }

        public List<EstadoReporteEmpresa> GetEmpresasConProblemasEnReporte(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEmpresasConProblemasEnReporte";
                // Takes no parameters, so the result depends only on the data the procedure reads.
                return ReadList<EstadoReporteEmpresa>(command);
            }
        }

        public Notificacion GetNotificacion(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetNotificacion";
                AddParameter(command, "@Id", DbType.Int32, id);
                // Reads one row into a Notificacion. The case of an unknown id is decided by
                // ReadSingle, not here.
                return ReadSingle<Notificacion>(command);
            }
        }

        public PeriodoContableExportable GetPeriodoContable(ITransactionDescriptor td, int idEmpresa, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPeriodoContable";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                return ReadSingle<PeriodoContableExportable>(command);
            }
        }

        public List<MovimientoCuentaCliente> GetReferenciasComoMovimientosRelacionados(ITransactionDescriptor td, int idEmpresa, long idComprobante, TipoReferencia tipoReferencia)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReferenciasComoMovimientosRelacionados";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                // The enum is sent as its underlying integer, so renumbering TipoReferencia
                // members changes what the procedure receives without any compile error.
                AddParameter(command, "@TipoReferencia", DbType.Int32, (int)tipoReferencia);
                return ReadList<MovimientoCuentaCliente>(command);
            }
        }

        public List<MovimientoCuentaProveedor> GetReferenciasComoMovimientosRelacionadosProv(ITransactionDescriptor td, int idEmpresa, long idComprobante, TipoReferencia tipoReferencia)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReferenciasComoMovimientosRelacionadosProv";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                AddParameter(command, "@TipoReferencia", DbType.Int32, (int)tipoReferencia);
                // Same shape as the client version above, but it calls the supplier procedure and
                // maps rows into MovimientoCuentaProveedor.
                return ReadList<MovimientoCuentaProveedor>(command);
            }
        }

        public string GetResultadoConciliacionCfe(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResultadoConciliacionCfe";
                AddParameter(command, "@Id", DbType.Int32, id);
                // Returns a single value read as a string rather than a row set, so the procedure
                // must produce that value in a form ReadScalar can convert.
                return ReadScalar<string>(command);
            }
        }

        public void GuardarArchivoConciliacionCfe(ITransactionDescriptor td, int id, string archivo)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GuardarArchivoConciliacionCfe";
                // The id is an Int32 here, the same type GetResultadoConciliacionCfe sends for its
                // id.
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@Archivo", DbType.String, archivo);
                ExecuteCommand(command);
            }
        }

        public List<EmisorReceptor> ObtenerDeltaEmisoresReceptores(ITransactionDescriptor td, string rut, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerDeltaEmisoresReceptores";
                AddParameter(command, "@Rut", DbType.String, rut);
                // fecha is subject to the same datetime range limit as the export dates.
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                return ReadList<EmisorReceptor>(command);
            }
        }

        public List<PlanificacionRecurrenteVariable> ObtenerVariablesFacturacionRecurrente(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerVariablesFacturacionRecurrente";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadList<PlanificacionRecurrenteVariable>(command);
            }
        }

        public void DeshabilitarEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeshabilitarEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                // Runs only the procedure; nothing in memory is updated.
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// One row per till of the company that reports through the UCFE library, with the time
        /// of its last report and of its oldest queued CFE.
        /// </summary>
        public List<BelreVex.Cfe.Common.Monitor.EstadoCajaLibUcfe> ObtenerEstadoDePuntosDeEmisionConLibUcfe(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerEstadoDePuntosDeEmisionConLibUcfe";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                // Rows are mapped by hand, in the constructor's argument order. A DBNull text
                // column becomes null through "as string", and a DBNull date becomes a null
                // DateTime? through "as DateTime?". Convert.ToInt32 throws InvalidCastException on
                // DBNull, so every row must carry an IdCaja.
                return ReadList(command, r => new BelreVex.Cfe.Common.Monitor.EstadoCajaLibUcfe(
                    r["NombreSucursal"] as string,
                    Convert.ToInt32(r["IdCaja"]),
                    r["CodigoTerminal"] as string,
                    r["CodigoComercio"] as string,
                    r["FechaUltimoInforme"] as DateTime?,
                    r["FechaEncoladoMasAntiguo"] as DateTime?));
            }
        }

        /// <summary>
        /// Deletes rows of the named table for one company and month through the procedure and
        /// returns the count it reports. topDelete is passed on as given, and the optional flags
        /// and dependency names default to false and null when the caller omits them.
        /// </summary>
        public int EliminarTablaVentanaDgi(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete,
            string nombreTabla, bool isEmision = false, string cargarDependencias = null, string cargarDependencias1 = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "sp_EliminarTablaVentanaDgi";
                // First parameter: the count of deleted rows is read from Parameters[0].
                AddParameterWithDirection(command, "OutcBorrados", DbType.Int32, ParameterDirection.Output, 0);
                // proceso supplies the company and month. A null proceso throws
                // NullReferenceException here, before anything reaches the database.
                AddParameter(command, "IdEmpresa", DbType.Int32, proceso.IdEmpresa);
                AddParameter(command, "FechaMesMigrar", DbType.DateTime, proceso.FechaMesMigrar);
                AddParameter(command, "TopDelete", DbType.Int32, topDelete);
                AddParameter(command, "NombreTabla", DbType.String, nombreTabla);
                AddParameter(command, "IsEmision", DbType.Boolean, isEmision);
                AddParameter(command, "CargarDependencias", DbType.String, cargarDependencias);
                AddParameter(command, "CargarDependencias1", DbType.String, cargarDependencias1);
                ExecuteCommand(command);
                // The output value is read only after ExecuteCommand returns, because SqlClient
                // fills output parameters once execution finishes. If another parameter were added
                // before OutcBorrados, this line would return that parameter's input value
                // instead.
                return Convert.ToInt32(command.Parameters[0].Value);
            }
        }

    }
}
