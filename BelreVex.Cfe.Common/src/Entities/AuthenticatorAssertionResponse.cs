/*
 * Carries a raw authenticator assertion string with its origin and a flag for updating the
 * counter.
 */
namespace BelreVex.Cfe.Common.Entities
{
	public class AuthenticatorAssertionResponse
	{
		public string Origin { get; set; }
		public bool UpdateCounter { get; set; }
		public string AuthenticatorAssertionRawResponse { get; set; }
	}
}
