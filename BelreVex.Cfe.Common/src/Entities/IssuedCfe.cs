/*
 * Serializable record of one CFE. Its nullable members stay null when no value was assigned, while
 * Type falls back to its enum default.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    [Serializable]
    public class IssuedCfe
    {
        public IssuedCfe()
        {
        }

        public CfeTypes Type { get; set; }
        public string Serie { get; set; }
        public int? Number { get; set; }
        public DateTime? IssueDateTime { get; set; }
        public int? AvailableCount { get; set; }
    }
}
