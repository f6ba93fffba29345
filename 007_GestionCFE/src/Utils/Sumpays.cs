// Stand-in for the portal's client of the Sumpays billing service: that service is not reachable
// from here, so every call to it fails.
using System;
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

        public static void PostCustomFieldValues(string endpoint, string clientSecret, int subscriptionId, UpdateSubscriptionIntegrationDto data)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }
    }
}
