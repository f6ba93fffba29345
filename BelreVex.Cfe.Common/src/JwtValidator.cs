/*
 * Validates JSON Web Tokens against one OpenID Connect issuer and audience, using signing keys
 * taken from the issuer's discovery document. Both public static entry points lazily build one
 * shared instance under a lock, then hand the token to the instance method that loads
 * configuration and runs the token handler. The claim variant then picks one claim's value out of
 * the validated token. The issuer and audience passed on the first call are kept for every later
 * call, whatever later callers pass.
 */
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

namespace BelreVex.Cfe.Common
{
    public sealed class JwtValidator
    {
        private readonly IConfigurationManager<OpenIdConnectConfiguration> _configManager;
        private readonly string _issuer;
        private readonly string _audience;
        private static JwtValidator _instance;
        private static readonly object _lockObject = new object();


        private JwtValidator(string issuer, string audience)
        {
            if (string.IsNullOrEmpty(issuer)) throw new ArgumentNullException("issuer");
            if (string.IsNullOrEmpty(audience)) throw new ArgumentNullException("audience");

            _issuer = issuer;
            _audience = audience;

            // Trailing slashes are trimmed first, so issuers "x/" and "x" both give the address
            // "x/.well-known/openid-configuration".
            _configManager = new ConfigurationManager<OpenIdConnectConfiguration>(
                   issuer.TrimEnd('/') + "/.well-known/openid-configuration",
                   new OpenIdConnectConfigurationRetriever(),
                   new HttpDocumentRetriever());
        }

        public static async Task<JwtSecurityToken> ValidateAndDecodeTokenAsync(string token, string issuer, string audience)
        {
            if (string.IsNullOrEmpty(token)) throw new ArgumentNullException("token");

            // The outer test skips the lock once an instance exists. The inner test stops two
            // threads that both passed the outer test from each building an instance.
            if (JwtValidator._instance == null)
            {
                lock (JwtValidator._lockObject)
                {
                    if (JwtValidator._instance == null)
                    {
                        JwtValidator._instance = new JwtValidator(issuer, audience);
                    }
                }
            }

            return await _instance.ValidateAndDecodeTokenInternalAsync(token);
        }

        public static async Task<string> ValidateDecodeAndGetClaimTokenAsync(string token, string issuer, string audience, string claim)
        {
            if (string.IsNullOrEmpty(token)) throw new ArgumentNullException("token");

            if (JwtValidator._instance == null)
            {
                lock (JwtValidator._lockObject)
                {
                    if (JwtValidator._instance == null)
                    {
                        JwtValidator._instance = new JwtValidator(issuer, audience);
                    }
                }
            }

            JwtSecurityToken jwtToken = await _instance.ValidateAndDecodeTokenInternalAsync(token);

            string claimValue = null;

            if (jwtToken != null && jwtToken.Claims != null)
            {
                // The first claim whose type matches exactly is used. A missing claim gives null
                // rather than an exception.
                Claim claimObj = jwtToken.Claims.FirstOrDefault(c => c.Type == claim);
                if (claimObj != null)
                {
                    claimValue = claimObj.Value;
                }
            }

            return claimValue;
        }

        private async Task<JwtSecurityToken> ValidateAndDecodeTokenInternalAsync(string token)
        {
            // The 30-second limit covers the configuration fetch only, not the validation that
            // follows.
            using (CancellationTokenSource cancelToken = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
            {
                // The configuration manager caches the discovery document and its keys, so most
                // calls don't fetch over the network.
                OpenIdConnectConfiguration config = await _configManager.GetConfigurationAsync(cancelToken.Token);

                var issuerSigningKeys = config.SigningKeys;
                // A token must carry an expiry, be signed by one of the discovered keys, and match
                // the issuer and audience exactly. Lifetime checks allow 2 minutes of clock
                // difference, so a token that expired 90 seconds ago still passes.
                var validationParameters = new TokenValidationParameters
                {
                    RequireExpirationTime = true,
                    RequireSignedTokens = true,
                    ValidateIssuer = true,
                    ValidIssuer = this._issuer,
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKeys = issuerSigningKeys,
                    ValidateLifetime = true,
                    ValidateAudience = true,
                    ValidAudience = this._audience,
                    ClockSkew = TimeSpan.FromMinutes(2)
                };

                SecurityToken validationToken;

                // ValidateToken throws on any failed check, so a token that is returned has passed
                // them all. The cast holds because this handler yields JwtSecurityToken.
                ClaimsPrincipal principal = new JwtSecurityTokenHandler().ValidateToken(token, validationParameters, out validationToken);
                return (JwtSecurityToken)validationToken;
            }
        }


    }
}
