/*
 * Small capture objects each keep one user key or one closing-report row and expose a predicate
 * that tests whether a per-user report entry belongs to that user. An entry pairs the user string
 * with a tuple of six row lists: numbering, three lists of last-issued rows, issued counts and
 * totals. Callers set the field first, then pass the method as a filter over such entries.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using ClosingReportUserEntry = System.Collections.Generic.KeyValuePair<string, System.Tuple<System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ReporteCierreDeOperacionesNumeracion>, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ReporteCierreDeOperacionesUltimoEmitido>, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ReporteCierreDeOperacionesUltimoEmitido>, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ReporteCierreDeOperacionesCantidadComprobantes>, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ReporteCierreDeOperacionesTotales>, System.Collections.Generic.List<BelreVex.Cfe.Common.Entities.ReporteCierreDeOperacionesUltimoEmitido>>>;

namespace BelreVex.Cfe.Core.Services;

public partial class EntityServices :  BaseServices, IEntityServices
{
    private sealed partial class ClosingReportLastIssuedHolder
    {
        public ReporteCierreDeOperacionesUltimoEmitido LastIssued;

        /// <summary>
        /// Reads the row's Usuario at call time, so replacing LastIssued afterwards changes what
        /// matches, and a null LastIssued throws here.
        /// </summary>
        internal bool MatchesUser(ClosingReportUserEntry entry) => entry.Key == LastIssued.Usuario;
    }

    private sealed class KeyFilter
    {
        public string UserKey;

        /// <summary>
        /// String == compares ordinally by value, so a null UserKey matches only an entry whose key
        /// is also null.
        /// </summary>
        internal bool MatchesKey(ClosingReportUserEntry entry) => entry.Key == UserKey;
    }

    private sealed class LastIssuedUserScope
    {
        public ReporteCierreDeOperacionesUltimoEmitido LastIssued;

        internal bool MatchesUser(ClosingReportUserEntry entry) => entry.Key == LastIssued.Usuario;
    }

    private sealed class CantidadGroupScope
    {
        public string UserKey;

        internal bool MatchesKey(ClosingReportUserEntry entry) => entry.Key == UserKey;
    }

    private sealed class CantidadItemScope
    {
        public ReporteCierreDeOperacionesCantidadComprobantes IssuedCount;

        /// <summary>
        /// Works like the other row-based holders, but takes the user from a count row.
        /// </summary>
        internal bool MatchesUser(ClosingReportUserEntry entry) => entry.Key == IssuedCount.Usuario;
    }

    private sealed class KeyScopeAlt
    {
        public string UserKey;

        internal bool MatchesKey(ClosingReportUserEntry entry) => entry.Key == UserKey;
    }

    private sealed class TotalesItemScope
    {
        public ReporteCierreDeOperacionesTotales Totals;

        internal bool MatchesUser(ClosingReportUserEntry entry) => entry.Key == Totals.Usuario;
    }

    private sealed class KeyScopeSecond
    {
        public string UserKey;

        internal bool MatchesKey(ClosingReportUserEntry entry) => entry.Key == UserKey;
    }

    /// <summary>
    /// Values are numbered explicitly from zero, and no member is defined for the totals list or
    /// the sixth list.
    /// </summary>
    private enum ReportSection : int
    {
        Numbering = 0,
        LastIssued = 1,
        PreviousIssued = 2,
        IssuedCount = 3,
    }
}
