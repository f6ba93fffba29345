/*
 * Reads a point of sale's client database in two ways: raw SqlCommand queries against the
 * connection string of the session passed in, and LINQ to SQL queries through
 * PosContextDataContext against the session given at construction. Each method opens and disposes
 * its own connection or data context, so the stored session is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Cylarix.LibUcfe.Entities;
using System.Linq;
using Cylarix.LibUcfe.Dal;
using CfeInfo = Cylarix.LibUcfe.Entities.CfeInfo;

namespace CaeRanges
{
    /// <summary>The client database of one point of sale, reached through its session's connection string.</summary>
    internal partial class CaeRangeRepository
    {
        /// <summary>
        /// Session whose PosConfiguration.ConexionBaseDatos and PosId scope GetPos and
        /// FindCaeRange; the size and version queries use their own argument instead.
        /// </summary>
        private readonly PosSession posContext;

        public CaeRangeRepository(PosSession posContext)
        {
            this.posContext = posContext;
        }

        /// <summary>Space the database takes, in megabytes.</summary>
        public decimal GetDatabaseSize(PosSession session)
        {
            // sys.database_files reports size in 8 KB pages, summed here over every data and log
            // file; times 8 gives KB and divided by 1024 gives MB, so 12800 pages give 100.00. The
            // cast to decimal comes first so the division keeps its fraction.
            using (var connection = new SqlConnection(session.PosConfiguration.ConexionBaseDatos))
            using (var command = new SqlCommand("SELECT CAST(SUM(size) AS decimal(18, 2)) * 8 / 1024 FROM sys.database_files", connection))
            {
                connection.Open();
                return Convert.ToDecimal(command.ExecuteScalar());
            }
        }

        public string GetDatabaseVersion(PosSession session)
        {
            using (var connection = new SqlConnection(session.PosConfiguration.ConexionBaseDatos))
            using (var command = new SqlCommand("SELECT @@VERSION", connection))
            {
                connection.Open();
                // @@VERSION is the server's version text, returned as a single value.
                return (string)command.ExecuteScalar();
            }
        }

        private static Exception NoSchema() => new NotSupportedException("The client database schema is not available");

        // The tables these read and write (parameters' last update, the queue of CAE range
        // requests, the ranges and their used numbers) are not in these sources.
        public DateTime? GetLastParametersUpdate() => throw NoSchema();
        public IEnumerable<SolicitudRangosCae> GetPendingRangeRequests(int max) => throw NoSchema();
        public bool HasPendingRequest(int cfeType) => throw NoSchema();
        public int CountAvailableNumbers(int cfeType) => throw NoSchema();
        public void EnqueueRangeRequest(int cfeType) => throw NoSchema();
        public int InsertRangeAndClearQueue(int cfeType, RangoCae range, SolicitudRangosCae request) => throw NoSchema();
        public int ConsumeTrace() => throw NoSchema();
        public bool HasNoPendingCfes() => throw NoSchema();
        public bool HasNoPendingCardTransactions() => throw NoSchema();
        public bool IsCfeNumberFree(long cfeId) => throw NoSchema();
        public CfeInfo GetCfeInfo(long cfeId) => throw NoSchema();
        public CfeInfo FindCfeByUuid(string uuid) => throw NoSchema();

        /// <summary>This point of sale's row.</summary>
        public Pos GetPos()
        {
            // Single throws when no row has this IdPos; since IdPos is the primary key, more than
            // one row cannot match.
            using (var db = new PosContextDataContext(posContext.PosConfiguration.ConexionBaseDatos))
                return db.GetTable<Pos>().Single(p => p.IdPos == posContext.PosId);
        }

        public RangoCae FindCaeRange(int rangeId)
        {
            // SingleOrDefault gives null for an unknown rangeId, so callers must check the result.
            using (var db = new PosContextDataContext(posContext.PosConfiguration.ConexionBaseDatos))
                return db.GetTable<RangoCae>().SingleOrDefault(r => r.IdRangoCae == rangeId);
        }
    }
}
