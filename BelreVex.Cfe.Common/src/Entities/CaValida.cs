using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A certification authority whose certificates are accepted; Subject is compared with a
    /// certificate's Issuer.
    /// </summary>
    [DataContract]
    public class CaValida : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Subject { get; set; }

        public static CaValida Get(int id)
        {
            return EntityServices.GetCaValida(id);
        }

        public static List<CaValida> GetAll()
        {
            return EntityServices.GetAllCaValida();
        }
    }
}
