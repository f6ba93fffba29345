using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Filter of the mail list by creation date, company and user; EsMonitoreo selects the
    /// monitoring mails instead of the general ones.
    /// </summary>
    [DataContract]
    public class NotificacionMailFilterByFechaAlta
    {
        [DataMember] public DateTime FechaAlta { get; set; }
        [DataMember] public int? IdEmpresa { get; set; }
        [DataMember] public string Login { get; set; }
        [DataMember] public bool EsMonitoreo { get; set; }
    }
}
