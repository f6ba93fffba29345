/*
 * Extension methods on IDataRecord that test IsDBNull before calling the typed getter, since typed
 * getters fail on a database NULL. A NULL becomes null, or false for booleans, and any other value
 * is read by column ordinal with the getter's usual type rules.
 */
using System;
using System.Data;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Reads a column that may be NULL: a NULL gives null, any other value its typed value.
    /// </summary>
    public static class DataRecordExtensions
    {
        public static string GetStringOrDefault(this IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? null : record.GetString(i);
        }

        public static int? GetInt32OrDefault(this IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? (int?)null : record.GetInt32(i);
        }

        public static long? GetInt64OrDefault(this IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? (long?)null : record.GetInt64(i);
        }

        public static decimal? GetDecimalOrDefault(this IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? (decimal?)null : record.GetDecimal(i);
        }

        /// <summary>
        /// NULL gives false.
        /// </summary>
        public static bool GetBooleanDefault(this IDataRecord record, int i)
        {
            // Short-circuiting keeps GetBoolean from running on NULL, so callers cannot tell a
            // NULL from a stored false.
            return !record.IsDBNull(i) && record.GetBoolean(i);
        }

        public static DateTime? GetDateTimeOrDefault(this IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? (DateTime?)null : record.GetDateTime(i);
        }
    }
}
