// Stand-in for the Sumpays subscription-billing library: only the types the portal's SGS and
// its client (007 Utils/Sumpays.cs) use.
using System;
using System.Collections.Generic;

namespace Sumpays
{
    public enum SubscriptionState
    {
        Active,
        Suspended,
        Inactive,
        Canceled
    }

    public class SubscriptionSumpays
    {
        public int SubscriptionId { get; set; }
        public SubscriptionState State { get; set; }
        public string PlanName { get; set; }
        public string PlanPublicName { get; set; }
        public bool? HasDirectDebit { get; set; }
    }

    public class CustomFieldValueIntegrationResponse
    {
        public string FieldExternalId { get; set; }
        public DateTime? DateValue { get; set; }
    }

    public class CustomFieldValueIntegrationDto
    {
        public string CustomFieldExternalId { get; set; }
        public DateTime? DateValue { get; set; }
    }

    public class UpdateSubscriptionIntegrationDto
    {
        public List<CustomFieldValueIntegrationDto> CustomFieldValues { get; set; }
    }

    /// <summary>A plan feature with its usage limit (null: no limit).</summary>
    public class FeatureSumpays
    {
        public int? Limit { get; set; }
    }

    public class DebtStatusUYU
    {
        public decimal TotalDebt { get; set; }
        public int PendingInvoicesCount { get; set; }
        public int OverdueInvoicesCount { get; set; }
        public DateTime? ScheduledSuspensionDate { get; set; }
    }

    public class DebtStatusResponse
    {
        /// <summary>Debt per currency code.</summary>
        public Dictionary<string, DebtStatusUYU> Debts { get; set; } = new Dictionary<string, DebtStatusUYU>();
    }
}
