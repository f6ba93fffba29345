// Stand-in for the portal's client of the Sumpays billing service: that service is not reachable
// from here, so every call to it fails.
using System;
using System.Collections.Generic;
using System.Linq;
using Sumpays;

namespace GestionCFE.Utils
{
    public static class Sumpays
    {
        public static DebtStatusResponse GetDebtStatus(string endpoint, string clientSecret, string rut)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        /// <summary>The debt in Uruguayan pesos, or null when there is none.</summary>
        public static DebtStatusUYU GetUYUDebt(DebtStatusResponse response)
        {
            return response != null && response.Debts.TryGetValue("UYU", out var debt) ? debt : null;
        }

        /// <summary>The service's connect token (portal: HomeController.3).</summary>
        public static string GetConnectTokenAsync(string endpoint, string clientSecret)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        /// <summary>The customer's sign-in token for the billing site (portal: HomeController.3).</summary>
        public static string GetAsmTokenAsync(string endpoint, string connectToken, string rut, string login)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        public static List<SubscriptionSumpays> GetSubscriptions(string endpoint, string clientSecret, string rut)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        public static List<CustomFieldValueIntegrationResponse> GetCustomFields(string endpoint, string clientSecret, int? subscriptionId)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        public static FeatureSumpays GetFeatureLimitePlan(string endpoint, string clientSecret, int planId)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        public static UsageControl GetUsageControl(string endpoint, string clientSecret, int subscriptionId)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }

        /// <summary>The first active subscription, else the first suspended, inactive or canceled one, in that order; null when none.</summary>
        public static SubscriptionSumpays GetFirstSubscriptionActiveSuspendedInactiveCanceled(List<SubscriptionSumpays> subscriptions)
        {
            if (subscriptions == null)
                return null;
            foreach (SubscriptionState state in new[] { SubscriptionState.Active, SubscriptionState.Suspended, SubscriptionState.Inactive, SubscriptionState.Canceled })
            {
                SubscriptionSumpays subscription = subscriptions.FirstOrDefault(s => s.State == state);
                if (subscription != null)
                    return subscription;
            }
            return null;
        }

        /// <summary>Whether the subscription's plan enforces its feature limits, and an override of that until a date.</summary>
        public class UsageControl
        {
            public bool? PlanControlFeatureLimits { get; set; }
            public bool? IgnoreControlFeatureLimits { get; set; }
            public DateTime? IgnoreControlFeatureLimitsUntil { get; set; }
        }

        public static void PostCustomFieldValues(string endpoint, string clientSecret, int subscriptionId, UpdateSubscriptionIntegrationDto data)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }
    }
}
