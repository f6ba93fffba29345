/*
 * Validates the user name and password of incoming WCF calls. It first compares a SHA-256 hash of
 * the password with a hash cached for that user name. On a cache miss or a mismatch, the user name
 * is split into an optional caja and a razón social, and the matching Empresa, Caja and Sucursal
 * records are looked up. The password is then checked against keys derived at caja, then sucursal,
 * then empresa level. A match caches the hash for thirty minutes and sets SESSION_COUNTED in the
 * HttpContext items; every rejection throws a FaultException.
 */
using System;
using System.IdentityModel.Selectors;
using System.Security.Cryptography;
using System.Text;
using System.ServiceModel;
using System.Web;
using Trx.Logging;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Services.Wcf
{
  public class UcfeWebServicesAccessValidator : UserNamePasswordValidator
  {
    #region Constructores
    public UcfeWebServicesAccessValidator()
    {
    }
    #endregion
    #region Overrides
    private static readonly char[] separators = { '@' };
    #region RequestHelper
    /// <summary>
    /// Prefers the X-Cluster-Client-Ip variable and falls back to REMOTE_ADDR. When X-Forwarded-For
    /// is present it is appended after a "[" to give "client[forwarded]". It needs
    /// HttpContext.Current, so it only works inside an IIS-hosted request.
    /// </summary>
    private static string GetUserHostAddressFromIisContext()
    {
      string userHostAddress = HttpContext.Current.Request.ServerVariables[@"X-Cluster-Client-Ip"];
      if (String.IsNullOrEmpty(userHostAddress))
        userHostAddress = HttpContext.Current.Request.ServerVariables[@"REMOTE_ADDR"] ?? "127.0.0.1";
      string xForwardHost = HttpContext.Current.Request.ServerVariables[@"X-Forwarded-For"];
      return String.IsNullOrEmpty(xForwardHost) ? userHostAddress : userHostAddress + @"[" + xForwardHost;
    }
    private static string GetRequestParameters()
    {
      // The query string is only used in the request log line, and stripping newlines keeps that
      // entry on one line.
      string s = HttpContext.Current.Request.ServerVariables[@"QUERY_STRING"] ?? @"";
      return s.Replace(Environment.NewLine, String.Empty);
    }
    #endregion
    /// <summary>
    /// Returns the Base64 of the SHA-256 digest of the UTF-8 bytes, always 44 characters. The cache
    /// stores this value, not the plain password.
    /// </summary>
    private static string HashPassword(string password)
    {
      using (var sha = SHA256.Create())
        return System.Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
    }
    /// <summary>
    /// The lengths' XOR seeds diff, so strings of different length never compare equal. For "ab"
    /// against "abc", 2^3 = 1 already makes the result false. The loop then ORs every character XOR
    /// over the shorter length without exiting early, and a null on either side returns false.
    /// </summary>
    private static bool FixedTimeEquals(string a, string b)
    {
      if (a == null || b == null) return false;
      int diff = a.Length ^ b.Length;
      int n = Math.Min(a.Length, b.Length);
      for (int i = 0; i < n; i++)
        diff |= a[i] ^ b[i];
      return diff == 0;
    }
    /// <summary>
    /// Keys the entry by the full user name, including any caja prefix. Set replaces an existing
    /// entry, which restarts its thirty-minute lifetime.
    /// </summary>
    private void UpdateAcceptedCredentials(string username, string password, ILogger logger)
    {
      logger.Info(String.Format(@"Caching credentials for {0}", username));
      var cache = UcfeWebServicesAccessValidatorCacheManager.GetInstance().Credenciales;
      var item = new System.Runtime.Caching.CacheItem(username, HashPassword(password));
      var policy = new System.Runtime.Caching.CacheItemPolicy();
      // Absolute expiration means the entry is removed thirty minutes after it is stored, however
      // often it is read.
      policy.AbsoluteExpiration = DateTimeOffset.Now.Add(new TimeSpan(0, 30, 0));
      policy.RemovedCallback = UcfeWebServicesAccessValidatorCacheManager.OnCacheEntryRemoved;
      cache.Set(item, policy);
    }
    public override void Validate(string usuario, string password)
    {
      ILogger _logger = Trx.Logging.LogManager.GetLogger();
      _logger.Info(String.Format(@"Nueva solicitud para Usuario:[{0}] ClaveInboxWs:[{1}] Request from url:[{2}] Request Body:[{3}]", usuario, !String.IsNullOrEmpty(password), GetUserHostAddressFromIisContext(), GetRequestParameters()));
      // Both checks run outside the try, so these ArgumentNullExceptions are not logged by the
      // catch below.
      if (String.IsNullOrEmpty(usuario)) throw new ArgumentNullException("usuario");
      if (String.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
      // A cache miss returns null and skips the hash comparison entirely.
      string cachedPassword = UcfeWebServicesAccessValidatorCacheManager.GetInstance().Credenciales.Get(usuario, null) as string;
      if (!String.IsNullOrEmpty(cachedPassword))
      {
        if (FixedTimeEquals(HashPassword(password), cachedPassword))
        {
          _logger.Info(String.Format(@"Usuario:[{0}] encontrado en cache", usuario));
          HttpContext.Current.Items[@"SESSION_COUNTED"] = true;
          return;
        }
        // A wrong password for a cached user does not reject the call; it falls through to the
        // full check, so a changed key can still be accepted and re-cached.
        _logger.Info(String.Format(@"Usuario:[{0}] encontrado en cache pero la clave es incorrecta", usuario));
      }
      // If the provider holds no factory, or one of another type, it is replaced with a new
      // WebWcfServicesFactory before the entity lookups below.
      var factory = ServicesFactoryProvider.Factory as WebWcfServicesFactory;
      if (factory == null)
      {
        _logger.Debug(@"Creando Servicios WCF");
        factory = new WebWcfServicesFactory();
        ServicesFactoryProvider.Factory = factory;
      }
      try
      {
        //------------------------------------------------------------------------
        // Las credenciales vienen compuestas Razon Social de Empresa @ Caja 
        //  pero para mantener compatibilidad con los clientes que se conectan
        //  informando la RUT solo es admitido
        string[] items = usuario.Split(separators);
        // "C1@Acme" gives caja "C1" and razón social "Acme", while "Acme" alone uses items[0]. For
        // "a@b@c" only "b" is used, and "Acme@" leaves an empty razón social, which is rejected.
        string razonSocial = items.Length == 1 ? items[0] : items[1];
        if (String.IsNullOrEmpty(razonSocial))
          throw new FaultException(@"Credenciales inválidas");
        _logger.Debug(@"Buscando Empresa");
        var empresa = Empresa.Get(razonSocial, true);
        _logger.Debug(@"Finaliza busqueda de Empresa");
        if (empresa == null) throw new FaultException(@"Credenciales inválidas");
        //------------------------------------------------------------------------
        if (items.Length > 1)
        {
          var caja = Caja.Get(items[0], true);
          if (caja == null) throw new FaultException(@"Credenciales inválidas");
          var sucursal = Sucursal.Get(caja.IdSucursal, true);
          if (sucursal == null) throw new FaultException(@"Credenciales inválidas");
          // The caja must belong to a sucursal of the same empresa named in the credentials.
          if (!(sucursal.IdEmpresa == empresa.Id)) throw new FaultException(@"Credenciales inválidas");
          if (!String.IsNullOrEmpty(caja.ClaveInboxWs))
          {
            // The expected password is the Base64 of the plain key cut or zero-padded to 16 bytes.
            // A 10-byte key gains six zero bytes and encodes to 24 characters ending in "==".
            byte[] claveInboxWs = caja.PlainClaveInboxWs;
            Array.Resize(ref claveInboxWs, 16);
            caja.ClaveInboxWs = System.Convert.ToBase64String(claveInboxWs);
            if (FixedTimeEquals(caja.ClaveInboxWs, password))
            {
              UpdateAcceptedCredentials(usuario, password, _logger);
              HttpContext.Current.Items[@"SESSION_COUNTED"] = true;
              return;
            }
          }
          // The sucursal key is tried when the caja has no key or its key did not match.
          if (!String.IsNullOrEmpty(sucursal.ClaveInboxWs))
          {
            byte[] claveInboxWs = sucursal.PlainClaveInboxWs;
            Array.Resize(ref claveInboxWs, 16);
            sucursal.ClaveInboxWs = System.Convert.ToBase64String(claveInboxWs);
            if (FixedTimeEquals(sucursal.ClaveInboxWs, password))
            {
              UpdateAcceptedCredentials(usuario, password, _logger);
              HttpContext.Current.Items[@"SESSION_COUNTED"] = true;
              return;
            }
          }
        }
        //La caja no tiene clave, revisar la empresa
        if (!String.IsNullOrEmpty(empresa.ClaveInboxWs))
        {
          // Also reached for single-part user names, where the empresa key is the only one
          // checked.
          byte[] claveInboxWs = empresa.PlainClaveInboxWs;
          Array.Resize(ref claveInboxWs, 16);
          empresa.ClaveInboxWs = System.Convert.ToBase64String(claveInboxWs);
          if (FixedTimeEquals(empresa.ClaveInboxWs, password))
          {
            UpdateAcceptedCredentials(usuario, password, _logger);
            HttpContext.Current.Items[@"SESSION_COUNTED"] = true;
            return;
          }
        }
        throw new FaultException(@"Credenciales inválidas");
      }
      catch (Exception ex)
      {
        // The log records only whether a password was supplied. The bare throw rethrows the
        // FaultException or lookup error with its stack intact.
        _logger.Error(String.Format(@"Provided credentials are invalid for Usuario:[{0}] Clave Provista: [{1}]", usuario, !String.IsNullOrEmpty(password)), ex);
        throw;
      }
    }
    #endregion
  }
}
