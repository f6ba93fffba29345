/*
 * Carries a mobile login result back to the client as a data contract. It holds the outcome
 * fields, session tokens, the user's permission and profile, company details, branches, sale
 * defaults, addendums and companies. It has no logic, so every value is whatever the sender
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Mobile.Enums;

namespace BelreVex.Cfe.Common.Mobile
{
    #region UserInfo
    [DataContract]
    public class UserInfo
    {
        /// <summary>
        /// Success, LoginResponseCode and ErrorMessage are set independently of each other, and
        /// nothing in this class keeps them consistent.
        /// </summary>
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public MobileLoginResponseCode LoginResponseCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }

        [DataMember]
        public bool CrudPermission { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string CompanyLegalName { get; set; }

        [DataMember]
        public string CompanyRegisterNumber { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool LiteralE { get; set; }

        /// <summary>
        /// The lists have no initializer, so on a new instance they stay null until assigned, and
        /// callers must check for null before iterating.
        /// </summary>
        [DataMember]
        public List<BranchOffice> Branchs { get; set; }

        [DataMember]
        public DefaultSaleValues DefaultSaleValues { get; set; }

        [DataMember]
        public string UrlPortalMiFactura { get; set; }

        [DataMember]
        public string UrlManualDeUsuarioUcfeGestionMobile { get; set; }

        [DataMember]
        public bool MostrarAsistenteAlEmitir { get; set; }

        [DataMember]
        public SumpaysSgsInfo SumpaysSgsInfo { get; set; }

        [DataMember]
        public List<Addendum> Addendums { get; set; }

        [DataMember]
        public bool NonModifiablePrices { get; set; }

        [DataMember]
        public List<Company> Companies { get; set; }

        [DataMember]
        public bool HasPriceList { get; set; }

        [DataMember]
        public bool TestInstance { get; set; }

        /// <summary>
        /// Nullable, so an absent date stays null rather than becoming DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? FechaFormato25 { get; set; }
    }
    #endregion
}
