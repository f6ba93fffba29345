using System;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// An open SQL Server connection and, when asked for, the transaction begun on it. Disposing
    /// it rolls back a transaction that was neither committed nor rolled back, and closes the
    /// connection.
    /// </summary>
    public class SqlTransactionDescriptor : ITransactionDescriptor
    {
        private readonly SqlConnection sqlConnection;
        private readonly SqlTransaction sqlTransaction;

        public SqlTransactionDescriptor(SqlConnection connection)
            : this(connection, true)
        {
        }

        public SqlTransactionDescriptor(SqlConnection connection, bool createTransaction)
        {
            sqlConnection = connection;
            if (sqlConnection.State == ConnectionState.Closed)
                sqlConnection.Open();
            if (createTransaction)
                sqlTransaction = sqlConnection.BeginTransaction();
        }

        public SqlTransactionDescriptor(SqlConnection connection, IsolationLevel transactionIsolationLevel)
        {
            sqlConnection = connection;
            if (sqlConnection.State == ConnectionState.Closed)
                sqlConnection.Open();
            sqlTransaction = sqlConnection.BeginTransaction(transactionIsolationLevel);
        }

        /// <summary>
        /// Wraps a connection and transaction that the caller opened and keeps owning.
        /// </summary>
        public SqlTransactionDescriptor(SqlConnection connection, SqlTransaction transaction)
        {
            sqlConnection = connection;
            sqlTransaction = transaction;
        }

        public SqlConnection SqlConnection
        {
            get { return sqlConnection; }
        }

        /// <summary>
        /// Null when the descriptor was made without a transaction.
        /// </summary>
        public SqlTransaction SqlTransaction
        {
            get { return sqlTransaction; }
        }

        public IDbConnection Connection
        {
            get { return sqlConnection; }
        }

        public IDbTransaction Transaction
        {
            get { return sqlTransaction; }
        }

        public void Dispose()
        {
            if (sqlTransaction != null)
            {
                // A committed or rolled back transaction no longer has a connection.
                if (sqlTransaction.Connection != null)
                    sqlTransaction.Rollback();
                sqlTransaction.Dispose();
            }
            sqlConnection.Dispose();
        }
    }
}
