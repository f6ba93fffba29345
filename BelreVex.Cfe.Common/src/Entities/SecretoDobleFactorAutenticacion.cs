/*
 * Serializable holder of three strings with no logic; nothing here keeps Secreto, SecretoBase32
 * and Qr consistent with one another.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SecretoDobleFactorAutenticacion
    {
        #region Properties
        [DataMember]
        public string Secreto
        {
            get;

            set;
        }

        [DataMember]
        public string SecretoBase32
        {
            get;

            set;
        }

        [DataMember]
        public string Qr
        {
            get;

            set;
        }
        #endregion
    }
}
