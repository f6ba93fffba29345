/*
 * Defines data-contract types that carry values between the serializer and the caller: addenda,
 * branch offices with their terminals, default sale values, company identity, and the settings
 * grouped in SumpaysSgsInfo. None of the types holds logic or refers to another, so each one can
 * be filled and read on its own.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Mobile {
    /// <summary>
    /// The DataMember marks set no Order, so DataContractSerializer writes the members
    /// alphabetically rather than in declaration order.
    /// </summary>
    [DataContract]
    public class Addendum {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Content { get; set; }
    }

    [DataContract]
    public class BranchOffice {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Telephone { get; set; }
        /// <summary>
        /// Can arrive null or empty after deserialization, so check it before iterating.
        /// </summary>
        [DataMember]
        public List<string> Terminals { get; set; }
    }

    [DataContract]
    public class DefaultSaleValues {
        /// <summary>
        /// Nullable, so a missing default can be told apart from a real value of zero.
        /// </summary>
        [DataMember]
        public int? PayType { get; set; }
        [DataMember]
        public string Currency { get; set; }
        [DataMember]
        public int? BillingIndicator { get; set; }
        [DataMember]
        public string MeasurementUnit { get; set; }
        /// <summary>
        /// These are plain bools, unlike PayType, so a value missing from the payload reads as
        /// false instead of as unset.
        /// </summary>
        [DataMember]
        public bool VatIncluded { get; set; }
        [DataMember]
        public bool Round { get; set; }
        [DataMember]
        public string DefaultAddendum { get; set; }
        [DataMember]
        public string Branch { get; set; }
        [DataMember]
        public string Terminal { get; set; }
    }
    /// <summary>
    /// Unlike the other types here, this class has no DataContract attribute, so
    /// DataContractSerializer treats it as a plain type: it serializes every public read/write
    /// property and disregards the DataMember marks.
    /// </summary>
    public class SumpaysSgsInfo
    {
        [DataMember]
        public bool SgsDeshabilitada { get; set; }
        [DataMember]
        public string SgsInfoPrevia { get; set; }
        [DataMember]
        public string SumpaysEndpoint { get; set; }
        [DataMember]
        public string SumpaysSecret { get; set; }
        [DataMember]
        public string SumpaysLinksEndpoint { get; set; }
        [DataMember]
        public List<string> PlanesConControlDeEmision { get; set; }
        /// <summary>
        /// Separate from Mensaje, so blocking can be toggled without changing the message text.
        /// </summary>
        [DataMember]
        public bool BloquearEmision { get; set; }
        [DataMember]
        public string Mensaje { get; set; }
        [DataMember]
        public string MensajeAlertaSuperaLimiteDePlan { get; set; }
    }

    [DataContract]
    public class Company {
        [DataMember]
        public string Rut { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
