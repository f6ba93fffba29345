/*
 * Private data-access helpers of SqlServerDalServices, each a small wrapper around one stored
 * procedure, SQL text or embedded script. Most take the caller's transaction descriptor and build
 * their command through CreateProcedureCommand, so the work commits or rolls back with the
 * caller's transaction. They bind parameters, then execute, read one row onto an entity, or read a
 * list. A few open and dispose their own descriptor instead. The upgrade steps at the end run a
 * .sql resource named like the method on the upgrade's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Private operations the members call and no piece held, written like the rest: a stored
    /// procedure named like the method, on the caller's connection and transaction.
    /// </summary>
    public partial class SqlServerDalServices
    {
        /// <summary>
        /// The returned command is not disposed here, so every caller wraps it in a using block;
        /// the connection and transaction stay owned by td. Setting Transaction is required because
        /// SqlClient refuses to run a command on a connection that has a pending local transaction
        /// unless the command is enlisted in it. When the descriptor has no transaction this is
        /// null and the command runs on its own.
        /// </summary>
        private SqlCommand CreateProcedureCommand(ITransactionDescriptor td, string procedureName)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            SqlCommand command = std.SqlConnection.CreateCommand();
            command.Transaction = std.SqlTransaction;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = procedureName;
            return command;
        }

        /// <summary>
        /// Reads the customer's account values (the procedure's columns named like Cliente's
        /// properties) into it.
        /// </summary>
        private void CargarDatosCuentaCorrienteCliente(ITransactionDescriptor td, Cliente cliente)
        {
            // SingleRow lets the provider stop after the first row. If ExecuteReader yields null
            // or no row, the customer keeps the values it already had.
            using (SqlCommand command = CreateProcedureCommand(td, "CargarDatosCuentaCorrienteCliente"))
            {
                AddParameter(command, "@IdCliente", DbType.Int64, cliente.Id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                    if (reader != null && reader.Read())
                        FillFromRecord(cliente, reader);
            }
        }

        /// <summary>
        /// Same shape as the customer version, but the supplier account procedure is called and its
        /// columns are filled into the same Cliente instance.
        /// </summary>
        private void CargarDatosCuentaCorrienteProveedor(ITransactionDescriptor td, Cliente cliente)
        {
            using (SqlCommand command = CreateProcedureCommand(td, "CargarDatosCuentaCorrienteProveedor"))
            {
                AddParameter(command, "@IdCliente", DbType.Int64, cliente.Id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                    if (reader != null && reader.Read())
                        FillFromRecord(cliente, reader);
            }
        }

        private List<LeyendaObligatoria> ObtenerLeyendasObligatoriasCliente(ITransactionDescriptor td, long idCliente)
        {
            using (SqlCommand command = CreateProcedureCommand(td, "ObtenerLeyendasObligatoriasCliente"))
            {
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                // The list comes straight from ReadList, so callers must handle whatever it
                // returns when there are no rows.
                return ReadList<LeyendaObligatoria>(command);
            }
        }

        private void DeleteLimitesCreditoClientesPorIdCliente(ITransactionDescriptor td, long idCliente)
        {
            using (SqlCommand command = CreateProcedureCommand(td, "DeleteLimitesCreditoClientesPorIdCliente"))
            {
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                ExecuteCommand(command);
            }
        }

        private void InsertLimiteCreditoCliente(ITransactionDescriptor td, long idCliente, LimiteCreditoCliente limite)
        {
            using (SqlCommand command = CreateProcedureCommand(td, "InsertLimiteCreditoCliente"))
            {
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                // SetEntityId runs only after the execute, so whatever the procedure hands back
                // through the command is available to copy onto limite. Within one transaction,
                // calling DeleteLimitesCreditoClientesPorIdCliente first and then this once per
                // limit replaces a customer's limits as a whole.
                AddEntityParameters(command, limite, true);
                ExecuteCommand(command);
                SetEntityId(command, limite);
            }
        }

        /// <summary>
        /// Inserts (isInsert) or updates the settled state of a supplier document.
        /// </summary>
        private void ExecuteSaldoCommand(ITransactionDescriptor td, long idComprobante, bool totalmenteSaldado, decimal montoSaldado, bool isInsert, TipoReferencia tipo)
        {
            // Both procedures take the same four parameters, so one method serves both, chosen
            // only by isInsert.
            using (SqlCommand command = CreateProcedureCommand(td, isInsert ? "InsertSaldoProv" : "UpdateSaldoProv"))
            {
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                AddParameter(command, "@TotalmenteSaldado", DbType.Boolean, totalmenteSaldado);
                AddParameter(command, "@MontoSaldado", DbType.Decimal, montoSaldado);
                AddParameter(command, "@TipoReferencia", DbType.Int32, (int)tipo);
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// The cancellation reasons of a received CFE.
        /// </summary>
        private void InsertExtraParametersCfeAnulado(SqlTransactionDescriptor td, CfeRecibido entity)
        {
            // A null list means there is nothing to store. Each reason is a separate insert keyed
            // by entity.Id, so the received CFE must already be saved and have its Id.
            if (entity.MotivosAnulacion == null) return;
            foreach (MotivoAnulacionCfeRecibido motivo in entity.MotivosAnulacion)
            {
                using (SqlCommand command = CreateProcedureCommand(td, "InsertMotivoAnulacionCfeRecibido"))
                {
                    AddParameter(command, "@IdCfeRecibido", DbType.Int64, entity.Id);
                    AddEntityParameters(command, motivo);
                    ExecuteCommand(command);
                }
            }
        }

        /// <summary>
        /// Replaces the user's permissions with the given ones.
        /// </summary>
        private void InsertPermisosPorUsuario(ITransactionDescriptor td, string login, Features[] permisos)
        {
            // The delete runs before the null check, so passing null permissions leaves the user
            // with none. Passing an empty array has the same effect.
            using (SqlCommand command = CreateProcedureCommand(td, "DeletePermisosPorUsuario"))
            {
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
            if (permisos == null) return;
            // Each permission is inserted as given, one command each, with no removal of
            // duplicates. Done on one transactional descriptor, the delete and the inserts commit
            // together.
            foreach (Features permiso in permisos)
            {
                using (SqlCommand command = CreateProcedureCommand(td, "InsertPermisoPorUsuario"))
                {
                    AddParameter(command, "@Login", DbType.String, login);
                    AddParameter(command, "@Permiso", DbType.Int32, (int)permiso);
                    ExecuteCommand(command);
                }
            }
        }

        private void UpdateEmpresaRuc(ITransactionDescriptor td, int idEmpresa, bool esHomologacion)
        {
            using (SqlCommand command = CreateProcedureCommand(td, "UpdateEmpresaRuc"))
            {
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@EsHomologacion", DbType.Boolean, esHomologacion);
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// The companies as the upgrade reads them, before the later columns existed.
        /// </summary>
        private List<Empresa> GetAllEmpresaLegacy(ITransactionDescriptor td)
        {
            // The row mapper passes the first column, read as an int, to LoadEmpresa as the
            // company id.
            using (SqlCommand command = CreateProcedureCommand(td, "GetAllEmpresaLegacy"))
                return ReadList<Empresa>(command, r => LoadEmpresa(r, r.GetInt32(0)));
        }

        private List<Producto> GetProductosWithFilterFirst20161115_1(ITransactionDescriptor td, ProductosFilter filter, int pageSize, out int totalRows)
        {
            using (SqlCommand command = CreateProcedureCommand(td, "GetProductosWithFilterFirst20161115_1"))
            {
                // @TotalRows must stay the first parameter added, because its value is read back
                // through Parameters[0].
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddEntityParameters(command, filter);
                List<Producto> result = ReadList<Producto>(command);
                // The output value is read only after ReadList, because SqlClient fills output
                // parameters only once the result rows have been read and the reader closed. A
                // null list gives 0 rows without reading the parameter.
                totalRows = result == null ? 0 : Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        private void CargarXmlCfneRecibido(ITransactionDescriptor td, CfneRecibido cfne)
        {
            // A null CFE is ignored. Otherwise its Xml is overwritten with the scalar the
            // procedure returns.
            if (cfne == null) return;
            using (SqlCommand command = CreateProcedureCommand(td, "CargarXmlCfneRecibido"))
            {
                AddParameter(command, "@Id", DbType.Int64, cfne.Id);
                cfne.Xml = ReadScalar<string>(command);
            }
        }

        /// <summary>
        /// The filter's values as the debtors procedures take them (the ones set).
        /// </summary>
        private void buildDeudoresFilterCommand(SqlCommand command, DeudoresFilter filter, string login, string rutEmpresa, bool page)
        {
            AddEntityParameters(command, filter);
            // @Login is added only when a login is given, so the procedure's own handling of an
            // absent login applies. @RutEmpresa is always added.
            AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
            AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
        }

        private void FillParametersForDeudoresQuery(SqlCommand command, DeudoresFilter filter, string login, string rutEmpresa, bool page)
        {
            buildDeudoresFilterCommand(command, filter, login, rutEmpresa, page);
        }

        private void buildProveedorDeudaFilterCommand(SqlCommand command, ProveedorDeudaFilter filter, string rutEmpresa, bool page)
        {
            AddEntityParameters(command, filter);
            AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
        }

        private void FillParametersForProveedorDeudaQuery(SqlCommand command, ProveedorDeudaFilter filter, string rutEmpresa, bool page)
        {
            buildProveedorDeudaFilterCommand(command, filter, rutEmpresa, page);
        }

        /// <summary>
        /// The extended properties of a report, read onto it.
        /// </summary>
        private void LoadReportePropiedadesExtendidas(Reporte entity)
        {
            // Unlike the helpers that take td, this opens its own descriptor, and disposing it
            // ends the connection once the single row is read.
            using (ITransactionDescriptor td = GetTransactionDescriptor(false))
            using (SqlCommand command = CreateProcedureCommand(td, "LoadReportePropiedadesExtendidas"))
            {
                AddParameter(command, "@Id", DbType.Int64, entity.Id);
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                    if (reader != null && reader.Read())
                        FillFromRecord(entity, reader);
            }
        }

        /// <summary>
        /// Stores the data of a compressed emitted CFE's XML in the emitted-CFE tables.
        /// </summary>
        private void MoveDataFromCfeEmitidoXmlComprimidoToTablesCfeEmitidas(SqlConnection connection, string xml, long idCfeEmitido)
        {
            // No transaction is set on this command, so it runs directly on the connection it is
            // given. The XML is bound as SqlDbType.Xml rather than as a string.
            using (SqlCommand command = new SqlCommand("MoveDataFromCfeEmitidoXmlComprimidoToTablesCfeEmitidas", connection) { CommandType = CommandType.StoredProcedure })
            {
                AddParameter(command, "@Id", DbType.Int64, idCfeEmitido);
                AddSqlDbParameter(command, "@Xml", SqlDbType.Xml, xml);
                ExecuteCommand(command);
            }
        }

        private Caja GetCaja(ITransactionDescriptor td, string codigoTerminal)
        {
            // Looks the cash box up by terminal code alone, passing null for the other key.
            return GetCaja(td, null, codigoTerminal);
        }

        /// <summary>
        /// Saves the company alone, leaving its notifiers and validators as they are.
        /// </summary>
        private void UpdateEmpresa(ITransactionDescriptor td, Empresa entity)
        {
            UpdateEmpresa(td, entity, null, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Stores the total to pay and the purchase identification the CFE's XML holds, like
        /// the upgrade that reads the XML from the row.
        /// </summary>
        private void ActualizarRutaXmlCfeEmitido(SqlTransactionDescriptor td, CfeEmitido entity, BelreVex.Cfe.Common.Xml.Types.CFE cfe)
        {
            string rut, snombre, period, serie;
            CfeTypes tipo;
            decimal total;
            var datos = new CfeEmitido();
            // GetCfeData fills the scratch CfeEmitido datos, plus the out values. Only
            // datos.MontoTotalAPagar is used below. If the CFE data cannot be read, a BugException
            // is thrown and nothing is written.
            if (!BelreVex.Cfe.Common.Xml.XmlUtils.GetCfeData(cfe, datos, out rut, out snombre, out tipo, out period, out serie, out total))
                throw new Trx.Exceptions.BugException();

            using (var command = td.SqlConnection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.Transaction = td.SqlTransaction;
                command.CommandText = SqlServerDalSql.SQL_UPDATE_CFE_EMITIDO_END2014;
                // Both updates are keyed by entity.Id and run in td's transaction. A missing total
                // is written as NULL rather than zero.
                AddParameter(command, DalConstants.PARM_ID, DbType.Int64, entity.Id);
                AddParameter(command, DalConstants.PARM_TOTAL_A_PAGAR, DbType.Decimal, datos.MontoTotalAPagar.HasValue ? (object)datos.MontoTotalAPagar.Value : DBNull.Value);
                ExecuteCommand(command);
            }
            using (var command = td.SqlConnection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.Transaction = td.SqlTransaction;
                command.CommandText = SqlServerDalSql.SQL_UPDATE_XML_DATA_END2022;
                AddParameter(command, DalConstants.PARM_ID, DbType.Int64, entity.Id);
                string identificacionCompra = BelreVex.Cfe.Common.Xml.XmlUtils.ObtenerIdentificacionCompra(cfe);
                // A null purchase identification is stored as NULL in
                // XmlData.IdentificacionCompra.
                AddParameter(command, DalConstants.PARM_RUTA_FIRMA_XML, DbType.String, (object)identificacionCompra ?? DBNull.Value);
                ExecuteCommand(command);
            }
        }

        /// <summary>
        /// The totals by principal between the dates (either may be null), one row each.
        /// </summary>
        private List<ComprobanteTotalesPorMandante> QryComprobanteTotalesPorMandante_ByFilter_Async(DateTime? fechaDesde, DateTime? fechaHasta)
        {
            using (ITransactionDescriptor td = GetTransactionDescriptor(false))
            using (SqlCommand command = CreateProcedureCommand(td, "QryComprobanteTotalesPorMandante_ByFilter"))
            {
                // A null date adds no parameter at all, so the procedure's default for that bound
                // applies. With both dates null, it falls back to its defaults for both bounds.
                if (fechaDesde.HasValue)
                    AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde.Value);
                if (fechaHasta.HasValue)
                    AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta.Value);
                // An empty result comes back as an empty list, never null.
                return ReadList<ComprobanteTotalesPorMandante>(command) ?? new List<ComprobanteTotalesPorMandante>();
            }
        }

        #region Upgrade steps: each runs its script, in the upgrade's transaction

        private void RunUpgradeStep(string name, SqlConnection connection, SqlTransaction transaction, StreamWriter stream)
        {
            // The resource name is the step name plus ".sql", so ActualizaCategorias runs
            // ActualizaCategorias.sql. No database is passed to RunScriptResource here.
            RunScriptResource(null, name + ".sql", connection, transaction, stream);
        }

        private void ActualizaCategorias(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("ActualizaCategorias", conn, tran, stream); }

        private void ActualizaEnvasesGrupos(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("ActualizaEnvasesGrupos", conn, tran, stream); }

        private void InformaProcesoUpdate(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("InformaProcesoUpdate", conn, tran, stream); }

        private void ManejaDatetimeRaro(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("ManejaDatetimeRaro", conn, tran, stream); }

        private void RegistraDatetimeRaro(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("RegistraDatetimeRaro", conn, tran, stream); }

        private void PreciosFixes(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("PreciosFixes", conn, tran, stream); }

        private void ProcedimientoVacaciones(SqlConnection conn, SqlTransaction tran, StreamWriter stream) { RunUpgradeStep("ProcedimientoVacaciones", conn, tran, stream); }

        private void CopiaLogoALaTabla(UcfeDatabase db, SqlConnection conn, SqlTransaction tran, StreamWriter stream, int num, int dbUpdates)
        {
            // Unlike RunUpgradeStep, this passes the database on to RunScriptResource.
            RunScriptResource(db, "CopiaLogoALaTabla.sql", conn, tran, stream);
        }

        private void ExecuteDdlInNewTransaction(UcfeDatabase db, SqlConnection conn, SqlTransaction tran, ref int num, int dbUpdates, StreamWriter stream)
        {
            // The script runs on the connection and transaction it receives.
            RunScriptResource(db, "ExecuteDdlInNewTransaction.sql", conn, tran, stream);
        }

        #endregion
    }
}
