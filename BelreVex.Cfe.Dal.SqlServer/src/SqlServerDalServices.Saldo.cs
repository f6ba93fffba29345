/*
 * Stores and reads the settlement state of a comprobante, scoped by a TipoReferencia: whether it
 * is fully settled and the settled amount. InsertSaldo and UpdateSaldo both go through SaveSaldo,
 * which sends the same four parameters and only switches the procedure name, so the caller chooses
 * which one applies. GetSaldo returns one comprobante's state, and GetAllSaldo lists the states
 * returned by the procedure, optionally filtered by type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {

        /// <summary>
        /// saldoInsert selects InsertSaldo or UpdateSaldo as the procedure name. totalmenteSaldado
        /// is sent under the name _finalizado, and montoSaldado under _monto.
        /// </summary>
        private void SaveSaldo(ITransactionDescriptor td, long idComprobante, bool totalmenteSaldado, decimal montoSaldado, bool saldoInsert, TipoReferencia tipo)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);

            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = saldoInsert ? "InsertSaldo" : "UpdateSaldo";

                AddParameter(myCmd, "_idComprobante", DbType.Int64, idComprobante);
                AddParameter(myCmd, "_finalizado", DbType.Boolean, totalmenteSaldado);
                AddParameter(myCmd, "_monto", DbType.Decimal, montoSaldado);
                AddParameter(myCmd, "_tipo", DbType.Int32, tipo);

                ExecuteCommand(myCmd);
            }
        }

        /// <summary>
        /// Returns null when no row is found. Otherwise Item1 is the settled flag from column 0 and
        /// Item2 the amount from column 1, each null when its column is NULL.
        /// </summary>
        public Tuple<bool?, decimal?> GetSaldo(ITransactionDescriptor td, long id, TipoReferencia tipo)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            Tuple<bool?, decimal?> retval = null;

            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "GetSaldo";

                AddParameter(myCmd, "_idComprobante", DbType.Int64, id);
                AddParameter(myCmd, "_tipo", DbType.Int32, tipo);

                // SingleRow asks the provider for at most one row, so only the first match is
                // used.
                using (SqlDataReader rdr = ExecuteReader(myCmd, CommandBehavior.SingleRow))
                {
                    if (rdr != null && rdr.Read())
                    {
                        bool? returnNull = null;

                        if (!rdr.IsDBNull(0))
                            returnNull = rdr.GetBoolean(0);
                        retval =
                            new Tuple<bool?, decimal?>(
                                returnNull,
                                rdr.GetDecimalOrDefault(1));
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// With a null tipo the _tipo parameter is left out entirely. Each row maps to a tuple of
        /// the comprobante id from column 0, the settled flag and the amount, the last two null for
        /// NULL columns. The list is null, not empty, when there are no rows.
        /// </summary>
        public List<Tuple<long, bool?, decimal?>> GetAllSaldo(ITransactionDescriptor td, System.Nullable<TipoReferencia> tipo)
        {
            SqlTransactionDescriptor stDescriptor = ToSqlTransactionDescriptor(td);
            List<Tuple<long, bool?, decimal?>> retval = null;

            using (SqlCommand myCmd = stDescriptor.SqlConnection.CreateCommand())
            {
                myCmd.Transaction = stDescriptor.SqlTransaction;
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.CommandText = "GetAllSaldo";

                if (tipo.HasValue)
                {
                    AddParameter(myCmd, "_tipo", DbType.Int32, tipo);
                }
     

                using (SqlDataReader rdr = ExecuteReader(myCmd, CommandBehavior.Default))
                {
                    while (rdr != null && rdr.Read())
                    {
                        if (retval == null)
                            retval = new List<Tuple<long, bool?, decimal?>>();

                        bool? returnNull = null;

                        if (!rdr.IsDBNull(1))
                            returnNull = rdr.GetBoolean(1);

                        retval.Add(
                            new Tuple<long, bool?, decimal?>(
                                rdr.GetInt64(0),
                                returnNull,
                                rdr.GetDecimalOrDefault(2)));
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Creates the settlement row through SaveSaldo's insert path.
        /// </summary>
        public void InsertSaldo(ITransactionDescriptor td, long idComprobante, bool totalmenteSaldado, decimal montoSaldado, TipoReferencia tipo)
        {
            this.SaveSaldo(td, idComprobante, totalmenteSaldado, montoSaldado, true, tipo);
        }

        /// <summary>
        /// Writes to an existing settlement row through SaveSaldo's update path, using the same
        /// parameters as the insert.
        /// </summary>
        public void UpdateSaldo(ITransactionDescriptor td, long idComprobante, bool totalmenteSaldado, decimal montoSaldado, TipoReferencia tipo)
        {
            this.SaveSaldo(td, idComprobante, totalmenteSaldado, montoSaldado, false, tipo);
        }
    }
}
