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

        public static void PostCustomFieldValues(string endpoint, string clientSecret, int subscriptionId, UpdateSubscriptionIntegrationDto data)
        {
            throw new InvalidOperationException("El servicio de suscripciones no está disponible.");
        }
    }
}
