using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace CfeInbox
{
    /// <summary>
    /// Access to the service's own database. Its schema and scripts are not in these sources, so
    /// each call says so.
    /// </summary>
    internal class DatabaseHelper
    {
        private static Exception NoSchema() => new NotSupportedException("The client database schema is not available");

        /// <summary>Upgrades the database to this version (`/u`); false when it cannot.</summary>
        public static bool Upgrade(string connectionString, TextWriter output)
        {
            output.WriteLine(NoSchema().Message);
            return false;
        }

        public DateTime? GetLastPurgeDate(string connectionString) => throw NoSchema();
        public void SaveLastPurgeDate(string connectionString, DateTime date) => throw NoSchema();
        public void DeleteOldPrints(string connectionString, int days) => throw NoSchema();
        public void DeleteWorkPdfs(string connectionString, int minutes) => throw NoSchema();
        public List<InvoiceExportJob.PendingInvoice> GetPendingInvoices(string connectionString) => throw NoSchema();
        public void DeleteArchivedInvoices(string connectionString, string ids) => throw NoSchema();
        public void CreateDatabase(ConnectionNotifier notifier, bool overwrite) => throw NoSchema();
        public void CreateInboxDatabase(ConnectionNotifier notifier, bool overwrite) => throw NoSchema();

        /// <summary>The Master Configurator's key kept in the service's database; null when no database is set.</summary>
        public string GetPassword(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return null;
            throw NoSchema();
        }

        /// <summary>True when a connection opens with this connection string.</summary>
        public bool TestearConexion(string connectionString)
        {
            try
            {
                using (var connection = new SqlConnection(connectionString))
                    connection.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The databases of the server.</summary>
        public List<string> GetCatalogs(string connectionString)
        {
            var catalogs = new List<string>();
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand("SELECT name FROM sys.databases ORDER BY name", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        catalogs.Add(reader.GetString(0));
            }
            return catalogs;
        }

        /// <summary>Major version of the database server (e.g. 15 for "15.00.2000").</summary>
        public decimal GetInfoServerMySQL(string connectionString)
        {
            string version;
            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    version = connection.ServerVersion;
                }
            }
            catch (SqlException ex)
            {
                throw new ConnectionException(ex.Message, ex);
            }
            return decimal.Parse(version.Split('.')[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Changes the password of a login, connected with its current password.</summary>
        public void CambiarPassword(string connectionString, string user, string newPassword)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand("sp_password", connection) { CommandType = System.Data.CommandType.StoredProcedure })
            {
                command.Parameters.AddWithValue("@old", builder.Password);
                command.Parameters.AddWithValue("@new", newPassword);
                command.Parameters.AddWithValue("@loginame", user);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
