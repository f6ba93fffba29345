/*
 * Runs stored procedures for the comments attached to issued and received CFEs and for the
 * payment-platform state of issued CFEs. Every public method turns the caller's transaction
 * descriptor into its SQL Server form, creates a command on that connection, enlists it in the
 * same transaction and calls one stored procedure. Nothing here commits, rolls back or closes the
 * connection, so the caller owns the transaction's lifetime. The list readers return null rather
 * than an empty list when no rows come back. The two update methods send only the optional values
 * that are present.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region ComentarioCfeEmitido

        /// <summary>
        /// Maps one comment row by column position: 1 is the issued CFE id, 2 the entry date, 3 the
        /// user and 4 the text. The row id at position 0 is read by the caller and passed in.
        /// GetString and GetDateTime throw on a database null, so the procedure's result set must
        /// not return nulls in these columns.
        /// </summary>
        private static ComentarioCfeEmitido ReadComentarioCfeEmitido(IDataRecord dr, long id)
        {
            return new ComentarioCfeEmitido(id)
            {
                IdCfeEmitido = dr.GetInt64(1),
                FechaEntrada = dr.GetDateTime(2),
                Usuario = dr.GetString(3),
                Comentario = dr.GetString(4),
            };
        }

        /// <summary>
        /// Returns the comments for one issued CFE in the order the procedure yields them. If there
        /// are no comments it returns null, not an empty list, so callers must check for null
        /// before iterating.
        /// </summary>
        public List<ComentarioCfeEmitido> GetComentariosCfeEmitido(
            ITransactionDescriptor td,
            long idCfeEmitido)
		{
            var sTransaccion = ToSqlTransactionDescriptor(td);
            // The list stays null until the first row is read. This is what makes a query with no
            // matches return null.
            var lista = (List<ComentarioCfeEmitido>)null;

            using (var cm = sTransaccion.SqlConnection.CreateCommand())
            {
                // The command must join the descriptor's transaction. Otherwise SqlClient rejects
                // it on a connection that has an open transaction.
                cm.Transaction = sTransaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_SEL_COMENTARIO_CFE_EMITIDO";
                var paramIdCfeEmitido = AddParameter(cm, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);

                // The dr != null guard lets a null reader from ExecuteReader act like an empty
                // result.
                using (var dr = ExecuteReader(cm))
                {
                    while (dr != null && dr.Read())
                    {
                        if (lista == null)
                        {
                            lista = new List<ComentarioCfeEmitido>();
                        }
                        var id = dr.GetInt32(0);
                        var entidad = ReadComentarioCfeEmitido(dr, id);
                        lista.Add(entidad);
                    }
                }
            }
            return lista;
		}

        /// <summary>
        /// Inserts one comment and writes the database-generated id back into the entity. The id is
        /// also returned, so the caller can use either.
        /// </summary>
        public long InsertComentarioCfeEmitido(
            ITransactionDescriptor td,
            ComentarioCfeEmitido entidad)
		{
            var sTransaccion = ToSqlTransactionDescriptor(td);

            using (var cm = sTransaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = sTransaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_INS_COMENTARIO_CFE_EMITIDO";
                // @Id is added first on purpose, because the id is later read back by position
                // from Parameters[0]. Adding another parameter before it would make the method
                // read the wrong value.
                var paramId = AddParameterWithDirection(cm, "@Id", DbType.Int64, ParameterDirection.Output, 0);
                var paramIdCfeEmitido = AddParameter(cm, "@IdCfeEmitido", DbType.Int64, entidad.IdCfeEmitido);
                var paramFechaEntrada = AddParameter(cm, "@FechaEntrada", DbType.DateTime, entidad.FechaEntrada);
                var paramUsuario = AddParameter(cm, "@Usuario", DbType.String, entidad.Usuario);
                var paramComentario = AddParameter(cm, "@Comentario", DbType.String, entidad.Comentario);

                var rowsAffected = ExecuteCommand(cm);
                // Reads the output id after execution. If the procedure leaves @Id as a database
                // null, Convert.ToInt64 throws and the entity keeps its old Id.
                entidad.Id = Convert.ToInt64(cm.Parameters[0].Value);
                return entidad.Id;
            }
		}
        #endregion ComentarioCfeEmitido


        #region ComentarioCfeRecibido

        /// <summary>
        /// Same column layout as the issued-comment reader, except that position 1 holds the
        /// received CFE id.
        /// </summary>
        private static ComentarioCfeRecibido ReadComentarioCfeRecibido(IDataRecord dr, long id)
        {
            return new ComentarioCfeRecibido(id)
            {
                IdCfeRecibido = dr.GetInt64(1),
                FechaEntrada = dr.GetDateTime(2),
                Usuario = dr.GetString(3),
                Comentario = dr.GetString(4),
            };
        }
        /// <summary>
        /// Returns null, not an empty list, when the received CFE has no comments.
        /// </summary>
        public List<ComentarioCfeRecibido> GetComentariosCfeRecibido(
            ITransactionDescriptor td,
            long idCfeRecibido)
		{
            var sTransaccion = ToSqlTransactionDescriptor(td);
            // The list is created lazily on the first row, so a query with no rows returns null.
            var lista = (List<ComentarioCfeRecibido>)null;

            using (var cm = sTransaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = sTransaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_SEL_COMENTARIO_CFE_RECIBIDO";
                var paramIdCfeRecibido = AddParameter(cm, "@IdCfeRecibido", DbType.Int64, idCfeRecibido);

                using (var dr = ExecuteReader(cm))
                {
                    while (dr != null && dr.Read())
                    {
                        if (lista == null)
                        {
                            lista = new List<ComentarioCfeRecibido>();
                        }
                        var id = dr.GetInt32(0);
                        var entidad = ReadComentarioCfeRecibido(dr, id);
                        lista.Add(entidad);
                    }
                }
            }
            return lista;
		}

        /// <summary>
        /// Inserts a comment on a received CFE and sets entidad.Id from the procedure's output
        /// parameter. It also returns that id.
        /// </summary>
        public long InsertComentarioCfeRecibido(
            ITransactionDescriptor td,
            ComentarioCfeRecibido entidad)
		{
            var sTransaccion = ToSqlTransactionDescriptor(td);

            using (var cm = sTransaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = sTransaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_INS_COMENTARIO_CFE_RECIBIDO";
                var paramId = AddParameterWithDirection(cm, "@Id", DbType.Int64, ParameterDirection.Output, 0);
                var paramIdCfeRecibido = AddParameter(cm, "@IdCfeRecibido", DbType.Int64, entidad.IdCfeRecibido);
                var paramFechaEntrada = AddParameter(cm, "@FechaEntrada", DbType.DateTime, entidad.FechaEntrada);
                var paramUsuario = AddParameter(cm, "@Usuario", DbType.String, entidad.Usuario);
                var paramComentario = AddParameter(cm, "@Comentario", DbType.String, entidad.Comentario);

                var rowsAffected = ExecuteCommand(cm);
                // Parameters[0] is @Id because it was added first. A null output value makes
                // Convert.ToInt64 throw.
                entidad.Id = Convert.ToInt64(cm.Parameters[0].Value);
                return entidad.Id;
            }
		}
        #endregion ComentarioCfeRecibido

        public void ActualizarPlataformaPagoCfeEmitido(
            ITransactionDescriptor td,
            PlataformaPago plataformaPago)
        {
            var sTransaccion = ToSqlTransactionDescriptor(td);

            using (var cm = sTransaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = sTransaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_UPD_PLATAFORMA_PAGO_CFE_EMITIDO";

                // This is the only required parameter. It identifies which issued CFE row the
                // procedure updates.
                var paramIdCfeEmitido = AddParameter(cm, "@IdCfeEmitido",DbType.Int64, plataformaPago.IdCfeEmitido);

                if (plataformaPago.EstadoPfe.HasValue)
                {
                    var paramEstadoPfe = AddParameter(cm, "@EstadoPfe", DbType.Int32, plataformaPago.EstadoPfe);
                }
                // IsNullOrEmpty skips both null and "", so an error code cannot be cleared to an
                // empty string through this method. A whitespace-only string is still sent.
                if (!string.IsNullOrEmpty(plataformaPago.CodigoErrorEnvioPfe))
                {
                    var paramCodigoErrorEnvioPfe = AddParameter(cm, "@CodigoErrorEnvioPfe", DbType.String, 
                                                                    plataformaPago.CodigoErrorEnvioPfe);
                }

                if (!string.IsNullOrEmpty(plataformaPago.MensajeErrorEnvioPfe))
                {
                    var paramMensajeErrorEnvioPfe = AddParameter(cm, "@MensajeErrorEnvioPfe", DbType.String, 
                                                                    plataformaPago.MensajeErrorEnvioPfe);
                }

                if (plataformaPago.FechaEnvioPfe != null)
                {
                    var paramFechaEnvioPfe = AddParameter(cm, "@FechaEnvioPfe", DbType.DateTime, plataformaPago.FechaEnvioPfe);
                }

                // The date checks work the same way: when the date is null, the parameter is
                // simply not added. For example, a record with only FechaPagoPfe set sends
                // @IdCfeEmitido and @FechaPagoPfe and nothing else.
                if (plataformaPago.FechaReintentoPfe != null)
                    AddParameter(cm, "@FechaReintentoPfe", DbType.DateTime, plataformaPago.FechaReintentoPfe);

                if (plataformaPago.CantidadEnviosPfe != null)
                {
                    var paramCantidadEnviosPfe = AddParameter(cm, "@CantidadEnviosPfe", DbType.Int32, 
                                                                plataformaPago.CantidadEnviosPfe);
                }

                if (plataformaPago.FechaConsultaPfe != null)
                {
                    var paramFechaConsultaPfe = AddParameter(cm, "@FechaConsultaPfe", DbType.DateTime, 
                                                                plataformaPago.FechaConsultaPfe);
                }

                if (plataformaPago.FechaPagoPfe != null)
                    AddParameter(cm, "@FechaPagoPfe", DbType.DateTime, plataformaPago.FechaPagoPfe);

                if (plataformaPago.EstadoSistarbanc != null)
                {
                    var paramEstadoSistarbanc = AddParameter(cm, "@EstadoSistarbanc", DbType.Int32, 
                                                                plataformaPago.EstadoSistarbanc);
                }
                
                if (!string.IsNullOrEmpty(plataformaPago.CodigoErrorEnvioSistarbanc))
                    AddParameter(cm, "@CodigoErrorEnvioSistarbanc", DbType.String, plataformaPago.CodigoErrorEnvioSistarbanc);

                if (!string.IsNullOrEmpty(plataformaPago.MensajeErrorEnvioSistarbanc))
                {
                    var paramMensajeErrorEnvioSistarbanc = AddParameter(cm, "@MensajeErrorEnvioSistarbanc", DbType.String, 
                                                                            plataformaPago.MensajeErrorEnvioSistarbanc);
                }

                if (plataformaPago.FechaEnvioSistarbanc != null)
                {
                    var paramFechaEnvioSistarbanc = AddParameter(cm, "@FechaEnvioSistarbanc", DbType.DateTime, 
                                                                    plataformaPago.FechaEnvioSistarbanc);
                }

                if (plataformaPago.FechaReintentoSistarbanc != null)
                {
                    var paramFechaReintentoSistarbanc = AddParameter(cm, "@FechaReintentoSistarbanc", DbType.DateTime, 
                                                                        plataformaPago.FechaReintentoSistarbanc);
                }

                if (plataformaPago.CantidadEnviosSistarbanc != null)
                {
                    var paramCantidadEnviosSistarbanc = AddParameter(cm, "@CantidadEnviosSistarbanc", DbType.Int32, 
                                                                        plataformaPago.CantidadEnviosSistarbanc);
                }

                if (plataformaPago.FechaConsultaSistarbanc != null)
                {
                    var paramFechaConsultaSistarbanc = AddParameter(cm, "@FechaConsultaSistarbanc", DbType.DateTime, 
                                                                        plataformaPago.FechaConsultaSistarbanc);
                }

                if (plataformaPago.FechaPagoSistarbanc != null)
                {
                    var paramFechaPagoSistarbanc = AddParameter(cm, "@FechaPagoSistarbanc", DbType.DateTime, 
                                                                    plataformaPago.FechaPagoSistarbanc);
                }

                // The affected-row count is not checked, so an id that matches no row completes
                // without error.
                var rowsAffected = ExecuteCommand(cm);
            }
        }

        /// <summary>
        /// A narrower update limited to the two states and the consultation and payment dates. Each
        /// nullable argument that is null is left out of the call. For example, passing only
        /// estadoPfe and fechaPagoPfe sends three parameters, including the id.
        /// </summary>
        public void ActualizarEstadoPlataformaPagoCfeEmitido(
            ITransactionDescriptor td,
            long idCfeEmitido, 
            EstadoPlataformaPago? estadoPfe,
            EstadoPlataformaPago? estadoSistarbanc, 
            DateTime? fechaConsultaPfe, 
            DateTime? fechaConsultaSistarbanc, 
            DateTime? fechaPagoPfe,
            DateTime? fechaPagoSistarbanc)
        {

            var sTransaccion = ToSqlTransactionDescriptor(td);

            using (var cm = sTransaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = sTransaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_UPD_ESTADO_PLATAFORMA_PAGO_CFE_EMITIDO";

                var paramIdCfeEmitido = AddParameter(cm, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);

                // The state is passed as a boxed nullable enum declared as Int32. How it is
                // converted depends on AddParameter.
                if (estadoPfe != null)
                    AddParameter(cm, "@EstadoPfe", DbType.Int32, estadoPfe);

                if (estadoSistarbanc != null)
                    AddParameter(cm, "@EstadoSistarbanc", DbType.Int32, estadoSistarbanc);

                if (fechaConsultaPfe != null)
                    AddParameter(cm, "@FechaConsultaPfe", DbType.DateTime, fechaConsultaPfe);

                if (fechaConsultaSistarbanc != null)
                    AddParameter(cm, "@FechaConsultaSistarbanc", DbType.DateTime, fechaConsultaSistarbanc);

                if (fechaPagoPfe != null)
                    AddParameter(cm, "@FechaPagoPfe", DbType.DateTime, fechaPagoPfe);

                if (fechaPagoSistarbanc != null)
                    AddParameter(cm, "@FechaPagoSistarbanc", DbType.DateTime, fechaPagoSistarbanc);

                var rowsAffected = ExecuteCommand(cm);
            }

        }

        /// <summary>
        /// Fetches the payment-platform records the procedure selects for sending, given the
        /// current time. It returns null when none qualify.
        /// </summary>
        public List<PlataformaPago> GetEnviosPlataformaPagoARealizar(ITransactionDescriptor td)
        {
            var transaccion = ToSqlTransactionDescriptor(td);
            
            using (var cm = transaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = transaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_SEL_CFE_PLATAFORMAAPGO_ENVIOS_PENDIENTES";

                // DateTime.Now is the application server's local clock. Any time comparison inside
                // the procedure therefore depends on this machine's time zone and clock, not the
                // database server's.
                var paramFechaActualParaReintento = AddParameter(cm, "@FechaActualParaReintento", DbType.DateTime, DateTime.Now);
                var resultado = (List<PlataformaPago>)null;

                using (var dr = ExecuteReader(cm))
                {
                    // The result list is created only when a row arrives, so an empty result is
                    // returned as null.
                    while (dr != null && dr.Read())
                    {
                        if (resultado == null)
                            resultado = new List<PlataformaPago>();

                        resultado.Add(ReadPlataformaPago(dr));
                    }
                }
                return resultado;
            }
        }

        /// <summary>
        /// Unlike the other methods, this one takes the id before the transaction descriptor. It
        /// returns the payment-platform record of one issued CFE, or null if there is none.
        /// </summary>
        public PlataformaPago GetDatosPlataformaPagoByIdCfe(long id, ITransactionDescriptor td)
        {
            var transaccion = ToSqlTransactionDescriptor(td);

            using (var cm = transaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = transaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_SEL_DATOS_PLATAFORMAAPGO_BY_IDCFEEMITIDO";
                var paramId = AddParameter(cm, "@IdCfeEmitido", DbType.Int64, id);

                // SingleRow tells the provider that at most one row is wanted. Only the first row
                // is read in any case.
                using (var dr = ExecuteReader(cm, CommandBehavior.SingleRow))
                {
                    if (dr != null && dr.Read())
                        return ReadPlataformaPago(dr);
                }
                // Reached when the reader is null or has no row.
                return null;
            }

        }

        /// <summary>
        /// Builds a PlataformaPago from a fixed column layout. Positions 0 to 8 hold the id and the
        /// PFE and Sistarbanc state, error code, error message and send date. Positions 9 to 16
        /// hold the send counts followed by the retry, consultation and payment dates. Each
        /// consuming procedure must return columns in exactly this order.
        /// </summary>
        private PlataformaPago ReadPlataformaPago(SqlDataReader dr)
        {
            // Only IdCfeEmitido is read with a plain getter. The other values use the OrDefault
            // readers and can end up null. For the two states, when GetInt32OrDefault yields a
            // value it is cast to the enum, so a 2 at position 1 becomes (EstadoPlataformaPago)2.
            // When it yields null, the property stays null.
            var resultado = new PlataformaPago
            {
                IdCfeEmitido = dr.GetInt64(0),
                EstadoPfe = dr.GetInt32OrDefault(1) != null ? (EstadoPlataformaPago)dr.GetInt32OrDefault(1) : (EstadoPlataformaPago?)null,
                CodigoErrorEnvioPfe = dr.GetStringOrDefault(2),
                MensajeErrorEnvioPfe = dr.GetStringOrDefault(3),
                FechaEnvioPfe = dr.GetDateTimeOrDefault(4),
                EstadoSistarbanc = dr.GetInt32OrDefault(5) != null ? (EstadoPlataformaPago)dr.GetInt32OrDefault(5) : (EstadoPlataformaPago?)null,
                CodigoErrorEnvioSistarbanc = dr.GetStringOrDefault(6),
                MensajeErrorEnvioSistarbanc = dr.GetStringOrDefault(7),
                FechaEnvioSistarbanc = dr.GetDateTimeOrDefault(8),
                CantidadEnviosPfe = dr.GetInt32OrDefault(9),
                CantidadEnviosSistarbanc = dr.GetInt32OrDefault(10),
                FechaReintentoPfe = dr.GetDateTimeOrDefault(11),
                FechaReintentoSistarbanc = dr.GetDateTimeOrDefault(12),
                FechaConsultaPfe = dr.GetDateTimeOrDefault(13),
                FechaConsultaSistarbanc = dr.GetDateTimeOrDefault(14),
                FechaPagoPfe = dr.GetDateTimeOrDefault(15),
                FechaPagoSistarbanc = dr.GetDateTimeOrDefault(16)
            };
            return resultado;
        }

        /// <summary>
        /// Fetches the records the procedure selects for status consultation, using the same
        /// PlataformaPago reader as the send query. It returns null when nothing is pending.
        /// </summary>
        public List<PlataformaPago> GetEnviosPlataformaPagoAConsultar(ITransactionDescriptor td)
        {
            var transaccion = ToSqlTransactionDescriptor(td);

            using (var cm = transaccion.SqlConnection.CreateCommand())
            {
                cm.Transaction = transaccion.SqlTransaction;
                cm.CommandType = CommandType.StoredProcedure;

                cm.CommandText = "SP_SEL_CFE_PLATAFORMAAPGO_CONSULTAS_PENDIENTES";
                // Uses the application's local clock, not the database clock, as the reference
                // time for the consultation selection.
                var paramFechaActualParaConsulta = AddParameter(cm, "@FechaActualParaConsulta", DbType.DateTime, DateTime.Now);
                var resultado = (List<PlataformaPago>)null;

                using (var dr = ExecuteReader(cm))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultado == null)
                            resultado = new List<PlataformaPago>();

                        resultado.Add(ReadPlataformaPago(dr));
                    }
                }
                // The result is null when the reader produced no rows.
                return resultado;
            }      
        }
    }
}
