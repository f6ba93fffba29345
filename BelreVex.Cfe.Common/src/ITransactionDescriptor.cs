/*
 * Exposes a database connection and its transaction together, and is disposable as one unit.
 */
using System;
using System.Data;


namespace BelreVex.Cfe.Common
{
    public interface ITransactionDescriptor : IDisposable
    {
        IDbConnection Connection { get; }
        IDbTransaction Transaction { get; }

    }
}
