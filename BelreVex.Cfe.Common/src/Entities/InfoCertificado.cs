/*
 * Holds descriptive details of a certificate together with fields that say where its key material
 * can be reached. It is a data-contract object with no behavior, so every property marked
 * DataMember is carried when the object is serialized.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class InfoCertificado
    {
        public InfoCertificado()
        {
        }

        #region propiedades

        [DataMember]
        public string Cn { get; set; }

        /// <summary>
        /// Nullable, so an unknown validity start stays null rather than DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? ValidFrom { get; set; }

        [DataMember]
        public DateTime? ValidTo { get; set; }

        [DataMember]
        public string Sn { get; set; }

        [DataMember]
        public string IssuerName { get; set; }

        [DataMember]
        public string CspProvider { get; set; }

        [DataMember]
        public string CspContainer { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Pkcs11Library { get; set; }

        /// <summary>
        /// A plain int, so an object whose slot was never set reports 0, not an absent value.
        /// </summary>
        [DataMember]
        public int Pkcs11Slot { get; set; }

        [DataMember]
        public string ContenedorCylarix { get; set; }
        #endregion
    }
}
