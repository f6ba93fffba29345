/*
 * Base result of a monitoring check, holding only a MonitorStatus. The constructor sets it and it
 * stays writable, so callers such as Monitoreo can change it to Red afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Monitor
{
    [DataContract]
    public class MonitorResult
    {
        #region Constructores

        public MonitorResult(MonitorStatus status)
        {
            Status = status;
        }

        #endregion

        #region Propiedades

        [DataMember]
        public MonitorStatus Status { get; set; }

        #endregion
    }
}
