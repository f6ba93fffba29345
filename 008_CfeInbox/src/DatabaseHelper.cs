using System;
using System.Collections.Generic;
using System.IO;

namespace CfeInbox
{
    /// <summary>
    /// Access to the service's own database. Its schema and scripts are not in the first commit, so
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
    }
}
