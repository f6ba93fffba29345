using System;

namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// The database refused an operation for lack of permission; the server's error is the inner
    /// exception.
    /// </summary>
    public class SqlPermissionDeniedException : Exception
    {
        public SqlPermissionDeniedException(Exception innerException)
            : base("No tiene los permisos suficientes para realizar la operación.", innerException)
        {
        }
    }
}
