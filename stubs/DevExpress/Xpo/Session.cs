// Stand-in for DevExpress XPO (DevExpress.Xpo): a session that runs SQL Server stored procedures over an ADO.NET connection.
using System;
using System.Collections.Generic;
using System.Data;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { None, SchemaAlreadyExists, DatabaseAndSchema }

    /// <summary>A parameter value of a stored procedure call.</summary>
    public class OperandValue
    {
        public OperandValue(object value) { Value = value; }
        public object Value { get; private set; }
    }

    public class SelectStatementResultRow
    {
        public SelectStatementResultRow(object[] values) { Values = values; }
        public object[] Values { get; private set; }
    }

    public class SelectStatementResult
    {
        public SelectStatementResult(SelectStatementResultRow[] rows) { Rows = rows; }
        public SelectStatementResultRow[] Rows { get; private set; }
    }

    /// <summary>The result sets a statement returned, in order.</summary>
    public class SelectedData
    {
        public SelectedData(params SelectStatementResult[] resultSet) { ResultSet = resultSet; }
        public SelectStatementResult[] ResultSet { get; private set; }
    }
}

namespace DevExpress.Xpo
{
    /// <summary>The database a session works on: here an open-on-demand ADO.NET connection.</summary>
    public interface IDataLayer : IDisposable
    {
        IDbConnection Connection { get; }
    }

    public static class XpoDefault
    {
        /// <summary>A data layer over the connection; the stand-in creates no schema, whatever the option.</summary>
        public static IDataLayer GetDataLayer(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            return new ConnectionDataLayer(connection);
        }

        private class ConnectionDataLayer : IDataLayer
        {
            public ConnectionDataLayer(IDbConnection connection) { Connection = connection; }
            public IDbConnection Connection { get; private set; }
            public void Dispose() { }
        }
    }

    /// <summary>A unit of work over a data layer.</summary>
    public class Session : IDisposable
    {
        private readonly IDataLayer dataLayer;

        public Session(IDataLayer dataLayer) { this.dataLayer = dataLayer; }

        /// <summary>Runs a stored procedure with positional parameters; returns every result set it produces (NULL stays DBNull).</summary>
        public SelectedData ExecuteSproc(string sprocName, params OperandValue[] parameters)
        {
            IDbConnection connection = dataLayer.Connection;
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using (IDbCommand command = connection.CreateCommand())
            {
                var names = new List<string>();
                for (int i = 0; i < parameters.Length; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = parameters[i].Value ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                    names.Add(parameter.ParameterName);
                }
                command.CommandText = "EXEC " + sprocName + (names.Count > 0 ? " " + string.Join(", ", names) : string.Empty);
                var results = new List<SelectStatementResult>();
                using (IDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        var rows = new List<SelectStatementResultRow>();
                        while (reader.Read())
                        {
                            var values = new object[reader.FieldCount];
                            reader.GetValues(values);
                            rows.Add(new SelectStatementResultRow(values));
                        }
                        results.Add(new SelectStatementResult(rows.ToArray()));
                    } while (reader.NextResult());
                }
                return new SelectedData(results.ToArray());
            }
        }

        public void Dispose() { }
    }
}
