/*
 * Turns a billing subscription from the Sumpays service into an SGSResponse that tells the login
 * flow whether the user may enter and what to show. SGSStatus reads the subscription state,
 * fetches the debt for the RUT, and picks a message by state and direct-debit setting. A
 * grace-period custom field can override a blocked state, and a payment prompt is added when
 * invoices are pending. When login is allowed, the current UTC time is written back to the
 * subscription as its last access, so every allowed check makes a remote update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using BelreVex.Cfe.Common.Entities;
using Sumpays;

namespace GestionCFE.Utils
{
	public class SGS
	{
		/// <summary>TempData keys that hand the subscription state from a login to the login page.</summary>
		public const string SGS_RESPONSE = "SGSResponse";
		public const string SGS_FECHA_HORA = "SGSFechaHora";
		public const string SGS_AVISO = "SGSAviso";
		public const string SGS_VERIFICAR = "SGSVerificar";

		/// <summary>
		/// The billing service's names of its trial and starter plans (007 EmpresaController.7). They are in no
		/// file here, so the check that compares a plan with them stops.
		/// </summary>
		public static string SGSPlanTrial { get { throw new NotSupportedException("El nombre del plan de prueba del servicio de suscripciones no está en ningún archivo."); } }
		public static string SGSPlanStarter { get { throw new NotSupportedException("El nombre del plan inicial del servicio de suscripciones no está en ningún archivo."); } }

		/// <summary>
		/// Returns null when subscription is null, without contacting the service. Otherwise
		/// canLogin starts true only for an Active state, and any state not handled below keeps a
		/// null message.
		/// </summary>
		public static SGSResponse SGSStatus(string rut, List<SubscriptionSumpays> subscriptions, SubscriptionSumpays subscription, List<CustomFieldValueIntegrationResponse> customFields, string endpoint, string clientSecret)
		{
			
			SGSResponse sgsResponse = new SGSResponse();

			if (subscription == null)
			{
				sgsResponse = null;
			}
			else
			{
				sgsResponse.canLogin = subscription.State == SubscriptionState.Active;
				// Prefers the public plan name and falls back to the internal one when the public
				// name is null or empty.
				sgsResponse.plan = !String.IsNullOrEmpty(subscription.PlanPublicName) ? subscription.PlanPublicName : subscription.PlanName;
				sgsResponse.status = (int)subscription.State;

				// Called for every non-null subscription, whatever its state; each use of debt
				// below checks it for null.
				DebtStatusResponse responseDebt = Sumpays.GetDebtStatus(endpoint, clientSecret, rut);
				DebtStatusUYU debt = Sumpays.GetUYUDebt(responseDebt);


				if (subscription.State == SubscriptionState.Suspended)
				{
					sgsResponse.message = "La suscripción se encuentra suspendida. Para continuar con su operativa en la aplicación, deberá realizar el pago correspondiente.";
				}
				else if (subscription.State == SubscriptionState.Inactive || subscription.State == SubscriptionState.Canceled)
				{
					sgsResponse.message = "Contacte a su vendedor. La suscripción se encuentra cancelada y ya no es posible realizar pagos.";
				}
				else if (subscription.State == SubscriptionState.Active)
				{
					sgsResponse.message = null;
					// Without direct debit, a scheduled suspension date wins over the
					// overdue-invoice message; with direct debit, only the suspension date
					// produces a message.
					if (subscription.HasDirectDebit == null || subscription.HasDirectDebit.Value == false)
					{
						if (debt != null && debt.ScheduledSuspensionDate != null)
						{
							sgsResponse.message = String.Format("La suscripción se encuentra activa pero tiene pendiente un pago de suscripción que de no realizar, la misma será suspendida el " + debt.ScheduledSuspensionDate.Value.ToString("dd/MM/yyyy") + ". Para continuar con su operativa en la aplicación, deberá realizar el pago correspondiente.");
						}
						else if (debt != null && debt.OverdueInvoicesCount > 0)
						{
							// The suffixes pluralize from PendingInvoicesCount: 1 gives
							// factura/pendiente, 3 gives facturas/pendientes.
							sgsResponse.message = String.Format("La suscripción se encuentra activa pero tiene {0} factura{1} de suscripción pendiente{2} de pago.  Para continuar con su operativa, deberá realizar el/los pago/s correspondiente/s.", debt.PendingInvoicesCount, debt.PendingInvoicesCount > 1 ? "s" : "", debt.PendingInvoicesCount > 1 ? "s" : "");
						}
					}
					else
					{
						if (debt != null && debt.ScheduledSuspensionDate != null)
						{
							sgsResponse.message = String.Format("La suscripción se encuentra activa pero tiene pendiente un pago de suscripción que de no realizar, la misma será suspendida el " + debt.ScheduledSuspensionDate.Value.ToString("dd/MM/yyyy") + ". Para continuar con su operativa en la aplicación, deberá realizar el pago correspondiente.");
						}
					}
				}
				// Runs after the state message so that a grace period replaces it. A grace date of
				// the 10th allows login when today's UTC date is the 9th or 10th, but not the
				// 11th. customFields may be null.
				if (subscription.State == SubscriptionState.Suspended || subscription.State == SubscriptionState.Inactive || subscription.State == SubscriptionState.Canceled)
				{
					CustomFieldValueIntegrationResponse customfield = customFields?.FirstOrDefault(x => x.FieldExternalId == "unpaid_nav_access");

					if (customfield != null && customfield.DateValue != null && customfield.DateValue.Value.Date >= DateTime.UtcNow.Date)
					{
						sgsResponse.canLogin = true;
						// The deadline is shown in the server's local time, while the comparison
						// above uses UTC dates.
						sgsResponse.message = String.Format("Usted tiene un período de gracia para realizar el pago de la suscripción, que llegará hasta el día: <b>{0}</b>", customfield.DateValue.Value.ToLocalTime());
					}

				}
				
				// The payment link is offered only without direct debit, when the user holds the
				// NotasPagoPorSGS feature and the debt lists pending invoices; it is added
				// alongside any state message, not instead of it.
				if ((subscription.HasDirectDebit == null || subscription.HasDirectDebit.Value == false) && Autorizador.autorizarFeatureUsuario(BelreVex.Cfe.Common.Features.NotasPagoPorSGS))
				{
					if (debt != null && debt.PendingInvoicesCount > 0)
					{
						sgsResponse.linkText = "Pagar mi suscripción";
						// TotalDebt is formatted as currency with the current thread culture.
						sgsResponse.additionalText = String.Format("Existe un saldo pendiente de {0} facturada y no pagada en {1} factura{2}, cuyo vencimiento operó en fechas anteriores. La falta de pago puede derivar en suspender el servicio.  Para continuar con su operativa en la aplicación, deberá realizar el pago correspondiente.", debt.TotalDebt.ToString("C"), debt.PendingInvoicesCount, debt.PendingInvoicesCount > 1 ? "s" : "");
					}
				}

				if (sgsResponse.canLogin)
				{
					// Runs only once login is allowed, including logins granted by the grace
					// period.
					ActualizarCampoLibreUltimoAcceso(endpoint, clientSecret, subscription.SubscriptionId);
				}
				
			}
			return sgsResponse;

		}

		/// <summary>
		/// Sends the ultima_vez_aplicacion custom field, set to the current UTC time, for the given
		/// subscription.
		/// </summary>
		private static void ActualizarCampoLibreUltimoAcceso(string endpoint, string clientSecret, int subscriptionId)
		{
			UpdateSubscriptionIntegrationDto data = new UpdateSubscriptionIntegrationDto();
			data.CustomFieldValues = new List<CustomFieldValueIntegrationDto>();
			data.CustomFieldValues.Add(new CustomFieldValueIntegrationDto() { CustomFieldExternalId = "ultima_vez_aplicacion", DateValue = System.DateTime.UtcNow });
			Sumpays.PostCustomFieldValues(endpoint, clientSecret, subscriptionId, data);
		}

		/// <summary>
		/// The first four properties carry explicit JSON names; linkText and additionalText are
		/// serialized under their property names.
		/// </summary>
		public class SGSResponse
		{
			[Newtonsoft.Json.JsonProperty("status")]
			public int status { get; set; }
			[Newtonsoft.Json.JsonProperty("canLogin")]
			public bool canLogin { get; set; }
			[Newtonsoft.Json.JsonProperty("message")]
			public string message { get; set; }
			[Newtonsoft.Json.JsonProperty("plan")]
			public string plan { get; set; }

			public string linkText { get; set; }
			public string additionalText { get; set; }
		}

		
	}
}
