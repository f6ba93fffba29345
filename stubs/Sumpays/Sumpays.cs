// Stand-in for the Sumpays subscription-billing library: only the types the portal's SGS and
// its client (007 Utils/Sumpays.cs) use.
using System;
using System.Collections.Generic;

namespace Sumpays
{
    /// <summary>
    /// Plain data types of the billing library: subscription, plan feature and debt records, and
    /// custom-field and tag update messages. They have settable properties and no behaviour of
    /// their own, so every value is whatever the caller or deserializer puts in.
    /// </summary>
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
        public PlanRecurrence PlanRecurrence { get; set; }
        public DateTime? AccountCreationDate { get; set; }
        public string ConditionCoupon { get; set; }
        public int PlanId { get; set; }
    }

    public enum PlanRecurrence
    {
        Mensual
    }

    public class CustomFieldValueIntegrationResponse
    {
        public string FieldExternalId { get; set; }
        public DateTime? DateValue { get; set; }
        public string FieldType { get; set; }
        public string StringValue { get; set; }
        public List<SelectedOptionIntegrationResponse> SelectedOptions { get; set; }
    }

    public class SelectedOptionIntegrationResponse
    {
        public string ExternalId { get; set; }
    }

    public class CustomFieldValueIntegrationDto
    {
        public string CustomFieldExternalId { get; set; }
        public DateTime? DateValue { get; set; }
        public string StringValue { get; set; }
        public List<string> SelectedOptionExternalIds { get; set; }
    }

    public class UpdateSubscriptionIntegrationDto
    {
        public List<CustomFieldValueIntegrationDto> CustomFieldValues { get; set; }
        public List<string> TagsToAdd { get; set; }
        public List<string> TagsToRemove { get; set; }
    }

    // The portal sends these names (ToString) as the service's external ids of its custom fields,
    // options and tags (007 EmpresaController.8).
    public enum CommonCustomFieldsEnum
    {
        MenuCFE,
        MenuCFEVerMenuBeneficioFiscal,
        MenuCFEBeneficioFiscalAdherirse
    }

    public enum BeneficioFiscalCustomFieldsEnum
    {
        FechaEntregaFormaBeneficioFiscal,
        FechaInicioActividad,
        FechaCierreEjercicioContable,
        AdhereBeneficioFiscal,
        OpcionParaBeneficioFiscal,
        FirmaDDJJ,
        SeleccionadasDeclaracionBeneficioFiscal
    }

    public enum BeneficioFiscalOptionsEnum
    {
        AdhereBeneficioFiscal_Si,
        AdhereBeneficioFiscal_No,
        OpcionParaBeneficioFiscal_I_Tradicional,
        OpcionParaBeneficioFiscal_II_DiferimientoDeducciones,
        OpcionParaBeneficioFiscal_III_DiferimientoGastosPublicidad
    }

    public enum BeneficioFiscalTagsEnum
    {
        ADHER_EFC,
        ADHER_EFCDEDPUB,
        ADHER_EFCEINV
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
