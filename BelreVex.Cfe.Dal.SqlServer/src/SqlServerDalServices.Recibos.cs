/*
 * Reads and writes receipt data in SQL Server: received withholding receipts (ResguardoRecibido),
 * payment methods for company, customer-receipt and supplier-receipt records, and the row mapping
 * for supplier-document movements. Every public method converts the transaction descriptor,
 * creates a stored-procedure command on its connection and enlists it in its transaction, adds
 * parameters whose names come from SqlTextCatalog.StringTable, and then runs ExecuteCommand or
 * ExecuteReader. Query methods create their list only when the first row is read, so they return
 * null, not an empty list, when nothing matches. Insert paths add an output id parameter first and
 * read the new id back from Parameters[0] after execution. Optional values are not sent at all
 * when null; no DBNull parameter is added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    partial class SqlServerDalServices
    {
        #region ResguardoRecibido

        /// <summary>
        /// getNewId picks one of two procedure names. It also decides whether the id parameter is
        /// an output or an input carrying entity.Id. In both cases the id parameter must be the
        /// first one added, because the new id is read back by position from Parameters[0].
        /// </summary>
        private void UpsertResguardoRecibido(ITransactionDescriptor td, ResguardoRecibido entity, bool getNewId)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = getNewId ? SqlTextCatalog.StringTable.GetString(93997) : SqlTextCatalog.StringTable.GetString(93950);

                if (getNewId)
                {
                    // The 0 passed here is only an initial value for an output parameter. The real
                    // id is filled in by the procedure during execution.
                    var idPar = AddParameterWithDirection(command, SqlTextCatalog.StringTable.GetString(731), DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    var idPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(731), DbType.Int32, entity.Id);
                }

                var idEmpresaPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(762), DbType.Int32, entity.IdEmpresa);
                var idClientePar = AddParameter(command, SqlTextCatalog.StringTable.GetString(17141), DbType.Int64, entity.IdCliente);

                // A null Descripcion adds no parameter at all, and neither does an Anulado without
                // a value. The procedure therefore receives fewer parameters in those cases, not
                // explicit NULLs.
                if (entity.Descripcion != null)
                {
                    var descripcionPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(25990), DbType.String, entity.Descripcion);
                }

                var monedaPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(17000), DbType.String, entity.Moneda);
                var montoPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(70075), DbType.Decimal, entity.Monto);
                var fechaPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(1815), DbType.DateTime, entity.Fecha);
                var numeroPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(1440), DbType.Int64, entity.Numero);
                var seriePar = AddParameter(command, SqlTextCatalog.StringTable.GetString(839), DbType.String, entity.Serie);

                if (entity.Anulado.HasValue)
                {
                    var anuladoPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(1038), DbType.Boolean, entity.Anulado);
                }

                var result = ExecuteCommand(command);

                // Runs only on the insert path. Convert.ToInt32 throws InvalidCastException if the
                // output parameter comes back as DBNull.
                if (getNewId) entity.Id = Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Always asks for a new id, so any Id already on the entity is ignored and then
        /// overwritten with the value from the database.
        /// </summary>
        public void InsertResguardoRecibido(ITransactionDescriptor td, ResguardoRecibido entity)
        {
            UpsertResguardoRecibido(td, entity, true);
        }

        /// <summary>
        /// Only entity.Id is sent; no other property of the entity is read. The entity object
        /// itself is not changed here.
        /// </summary>
        public void AnularResguardoRecibido(ITransactionDescriptor td, ResguardoRecibido entity)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94044);

                AddParameter(command, SqlTextCatalog.StringTable.GetString(731), DbType.Int32, entity.Id);

                var result = ExecuteCommand(command);
            }
        }

        /// <summary>
        /// Returns null when no rows match. The four reference properties are filled only when
        /// cargarReferencias is true; when it is null or false they stay at their defaults.
        /// </summary>
        public List<ResguardoRecibido> GetResguardosRecibidosCliente(ITransactionDescriptor td, long idCliente, string moneda, DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);
            List<ResguardoRecibido> result = null;

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94091);

                var preIdCliente = AddParameter(command, SqlTextCatalog.StringTable.GetString(17141), DbType.Int64, idCliente);
                // The time of day is dropped from both bounds. For example, fechaDesde at 14:20 on
                // day D becomes 00:00 on D, and fechaHasta at 09:00 on day E becomes 00:00 on day
                // E+1. The upper bound is therefore the midnight after the last requested day.
                var preFechaD = AddParameter(command, SqlTextCatalog.StringTable.GetString(16954), DbType.DateTime2, new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day));
                var preFechaH = AddParameter(command, SqlTextCatalog.StringTable.GetString(16977), DbType.DateTime2, new DateTime(fechaHasta.Year, fechaHasta.Month, fechaHasta.Day).AddDays(1));

                if (moneda != null)
                {
                    var preMon = AddParameter(command, SqlTextCatalog.StringTable.GetString(17000), DbType.String, moneda);
                }

                if (anulados.HasValue)
                {
                    var preAnu = AddParameter(command, SqlTextCatalog.StringTable.GetString(92533), DbType.Boolean, anulados);
                }

                if (cargarReferencias.HasValue)
                {
                    var preCargarRef = AddParameter(command, SqlTextCatalog.StringTable.GetString(27480), DbType.Boolean, cargarReferencias);
                }

                // The reader != null check means a null reader is treated like an empty result,
                // and the method returns null.
                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<ResguardoRecibido>();

                        // The id comes from column 0. DataReaderToResguardoRecibido receives it as
                        // a separate argument along with the record.
                        var entity = DataReaderToResguardoRecibido(reader, reader.GetInt32(0));

                        // These four columns are found from the end of the row, not by fixed
                        // index. They must therefore stay the last four columns of the result set.
                        // For example, with 14 columns they are read from indices 10, 11, 12 and
                        // 13.
                        if (cargarReferencias.HasValue && cargarReferencias.Value)
                        {
                            entity.SeriePrimeraRef = reader.GetStringOrDefault(reader.FieldCount - 4);
                            entity.NumeroPrimeraRef = reader.GetInt32OrDefault(reader.FieldCount - 3);
                            // A NULL column gives a null int, which this nullable cast keeps as a
                            // null CfeTypes.
                            entity.TipoCfePrimeraRef = (CfeTypes?)(reader.GetInt32OrDefault(reader.FieldCount - 2));
                            entity.CountRef = reader.GetInt32OrDefault(reader.FieldCount - 1);
                        }

                        result.Add(entity);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds received withholding receipts linked to one document, which is identified by its
        /// id and reference type. No reference columns are read here, so SeriePrimeraRef,
        /// NumeroPrimeraRef, TipoCfePrimeraRef and CountRef keep their defaults. Returns null when
        /// no rows match.
        /// </summary>
        public List<ResguardoRecibido> GetResguardosRecibidosRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante, bool? anulados)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);
            List<ResguardoRecibido> result = null;

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94156);

                var preIdMedio = AddParameter(command, SqlTextCatalog.StringTable.GetString(27627), DbType.Int32, tipoReferenciado);
                var preIdComCred = AddParameter(command, SqlTextCatalog.StringTable.GetString(27598), DbType.Int64, idComprobante);

                if (anulados.HasValue)
                {
                    var preAnu = AddParameter(command, SqlTextCatalog.StringTable.GetString(92533), DbType.Boolean, anulados);
                }

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<ResguardoRecibido>();

                        var entity = DataReaderToResguardoRecibido(reader, reader.GetInt32(0));

                        result.Add(entity);
                    }
                }
            }

            return result;
        }
        #endregion

        #region MedioPagoRecibo

        /// <summary>
        /// Shared by GetMediosPago and GetMediosPagoPorRecibo. The id is passed in by the caller
        /// from column 0. Columns 1 and 2 are required, and columns 3 and 4 are read only when the
        /// row has more than three columns. A three-column row leaves Descripcion and Monto at
        /// their defaults.
        /// </summary>
        private static MedioPagoRecibo MapMedioPagoRecibo(IDataRecord dataReader, int idInternoCol)
        {
            var mp = new MedioPagoRecibo
            {
                Id = idInternoCol,
                IdEmpresa = dataReader.GetInt32(1),
                Nombre = dataReader.GetString(2),
            };

            if (dataReader.FieldCount > 3)
            {
                mp.Descripcion = dataReader.GetStringOrDefault(3);
                // GetDecimal fails on a NULL Monto, whereas Descripcion, read with
                // GetStringOrDefault, accepts NULL.
                mp.Monto = dataReader.GetDecimal(4);
            }

            return mp;
        }

        /// <summary>
        /// Lists the payment methods of one company. Each row goes through MapMedioPagoRecibo, so a
        /// three-column result gives entries with only Id, IdEmpresa and Nombre. Returns null when
        /// the company has none.
        /// </summary>
        public List<MedioPagoRecibo> GetMediosPago(ITransactionDescriptor td, int idEmpresa)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);
            List<MedioPagoRecibo> result = null;

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94231);

                var preIdEmp = AddParameter(command, SqlTextCatalog.StringTable.GetString(762), DbType.Int32, idEmpresa);

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<MedioPagoRecibo>();
                        result.Add(MapMedioPagoRecibo(reader, reader.GetInt32(0)));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same pattern as UpsertResguardoRecibido: the output id is added first when
        /// getNewId is true, otherwise entity.Id goes in as input. Only the id, company and name
        /// are sent; Descripcion and Monto are not stored here.
        /// </summary>
        private void UpsertMedioPago(ITransactionDescriptor td, MedioPagoRecibo entity, bool getNewId)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = getNewId ? SqlTextCatalog.StringTable.GetString(94295) : SqlTextCatalog.StringTable.GetString(94264);

                if (getNewId)
                {
                    var idMedPar = AddParameterWithDirection(command, SqlTextCatalog.StringTable.GetString(731), DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    var idMedPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(731), DbType.Int32, entity.Id);
                }

                var idEmpPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(762), DbType.Int32, entity.IdEmpresa);
                var nombrePar = AddParameter(command, SqlTextCatalog.StringTable.GetString(11723), DbType.String, entity.Nombre);
                var result = ExecuteCommand(command);

                if (getNewId) entity.Id = Convert.ToInt32(command.Parameters[0].Value);
            }
        }

        /// <summary>
        /// Always gets a new id, which overwrites entity.Id after execution.
        /// </summary>
        public void InsertMedioPago(ITransactionDescriptor td, MedioPagoRecibo entity)
        {
            UpsertMedioPago(td, entity, true);
        }
        #endregion

        #region MedioPagoReciboProveedor

        /// <summary>
        /// Unlike MapMedioPagoRecibo, all five columns are read unconditionally. Column 1 is the
        /// supplier receipt id, not a company id. Monto must not be NULL, but Descripcion may be.
        /// </summary>
        private static MedioPagoReciboProveedor MapMedioPagoReciboProveedor(IDataRecord dataReader, int idInternoCol)
        {
            var mp = new MedioPagoReciboProveedor
            {
                Id = idInternoCol,
                IdReciboProveedor = dataReader.GetInt32(1),
                Nombre = dataReader.GetString(2),
                Descripcion = dataReader.GetStringOrDefault(3),
                Monto = dataReader.GetDecimal(4)
            };

            return mp;
        }

        /// <summary>
        /// Returns the payment lines of one supplier receipt, or null when there are none.
        /// </summary>
        public List<MedioPagoReciboProveedor> GetMediosPagoPorReciboProveedor(ITransactionDescriptor td, int idReciboProveedor)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);
            List<MedioPagoReciboProveedor> result = null;

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94326);

                var preIdReciboProv = AddParameter(command, SqlTextCatalog.StringTable.GetString(94395), DbType.Int32, idReciboProveedor);

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<MedioPagoReciboProveedor>();
                        result.Add(MapMedioPagoReciboProveedor(reader, reader.GetInt32(0)));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The receipt id is taken from the idReciboProveedor argument, not from
        /// entity.IdReciboProveedor. No output parameter is added, so entity.Id is not updated
        /// after the insert.
        /// </summary>
        public void InsertMedioPagoPorReciboProv(ITransactionDescriptor td, MedioPagoReciboProveedor entity, int idReciboProveedor)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94432);

                var idReciboProv = AddParameter(command, SqlTextCatalog.StringTable.GetString(94395), DbType.Int32, idReciboProveedor);
                var nombrePar = AddParameter(command, SqlTextCatalog.StringTable.GetString(11723), DbType.String, entity.Nombre);
                var montoPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(70075), DbType.Decimal, entity.Monto);
                // The description parameter is left out when Descripcion is null, as in the other
                // insert methods.
                if (entity.Descripcion != null)
                {
                    var descripcionPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(25990), DbType.String, entity.Descripcion);
                }
                var result = ExecuteCommand(command);
            }
        }
        #endregion

        #region MedioPagoReciboCliente

        /// <summary>
        /// Returns the payment lines of one customer receipt, mapped with MapMedioPagoRecibo. If
        /// the procedure returns at least five columns, Descripcion and Monto are filled as well.
        /// Returns null when there are none.
        /// </summary>
        public List<MedioPagoRecibo> GetMediosPagoPorRecibo(ITransactionDescriptor td, int idRecibo)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);
            List<MedioPagoRecibo> result = null;

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94499);

                var preIdReciboProv = AddParameter(command, SqlTextCatalog.StringTable.GetString(94550), DbType.Int32, idRecibo);

                using (var reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null) result = new List<MedioPagoRecibo>();
                        result.Add(MapMedioPagoRecibo(reader, reader.GetInt32(0)));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The payment method is identified by entity.Id, sent as an Int32, not by its name. The
        /// entity must therefore already carry its stored id, for example one loaded by
        /// GetMediosPago or assigned by InsertMedioPago. Nothing is read back after execution.
        /// </summary>
        public void InsertMedioPagoPorRecibo(ITransactionDescriptor td, MedioPagoRecibo entity, int idRecibo)
        {
            var sqlTd = ToSqlTransactionDescriptor(td);

            using (var command = sqlTd.SqlConnection.CreateCommand())
            {
                command.Transaction = sqlTd.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = SqlTextCatalog.StringTable.GetString(94569);

                var idReciboProv = AddParameter(command, SqlTextCatalog.StringTable.GetString(94550), DbType.Int32, idRecibo);
                // Monto and Descripcion belong to this receipt line, while the id links the line
                // to an existing payment method.
                var nombrePar = AddParameter(command, SqlTextCatalog.StringTable.GetString(94618), DbType.Int32, entity.Id);
                var montoPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(70075), DbType.Decimal, entity.Monto);

                if (entity.Descripcion != null)
                {
                    var descripcionPar = AddParameter(command, SqlTextCatalog.StringTable.GetString(25990), DbType.String, entity.Descripcion);
                }

                var result = ExecuteCommand(command);
            }
        }
        #endregion

        #region MovimientoPorComprobanteProv

        /// <summary>
        /// Maps columns 0 to 8 strictly by position, and there is no separate id argument. Columns
        /// 5, 6 and 7 go through the OrDefault readers and may be NULL. The other columns must not
        /// be NULL, because GetInt64, GetInt32, GetDecimal and GetBoolean fail on NULL. Columns 2
        /// and 3 are cast straight to TipoReferencia without a range check, so an unknown integer
        /// becomes an unnamed enum value.
        /// </summary>
        private static MovimientoPorComprobanteProv MapMovimientoPorComprobanteProv(IDataRecord dataReader)
        {
            var entity = new MovimientoPorComprobanteProv
            {
                IdReferencia = dataReader.GetInt64(0),
                IdComprobante = dataReader.GetInt64(1),
                TipoReferencia = (TipoReferencia)dataReader.GetInt32(2),
                TipoReferenciado = (TipoReferencia)dataReader.GetInt32(3),
                Monto = dataReader.GetDecimal(4),
                MontoSaldoAFavor = dataReader.GetDecimalOrDefault(5),
                TipoCfeReferencia = (CfeTypes?)dataReader.GetInt32OrDefault(6),
                TipoCfeReferenciado = (CfeTypes?)dataReader.GetInt32OrDefault(7),
                CreadoAlUtilizarSaldoAFavor = dataReader.GetBoolean(8)
            };

            return entity;
        }

        #endregion
    }
}
