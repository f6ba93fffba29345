/*
 * Reads a security token from a header of the incoming WCF message and uses it as the key for
 * per-session user state in a shared SessionCache instance. Every instance method reads the token
 * first. When the token is null or empty, the getter returns null and the other methods skip the
 * cache.
 */
using System.ServiceModel;
using Reports;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core.Services
{
    public class BaseServices
    {
        public static string LlaveTestUnitarios { get; set; }

        private readonly SessionCache _usuarioDal = SessionCache.GetInstance();

        /// <summary>
        /// Outside a WCF call, where there is no OperationContext, the static test key is returned.
        /// Otherwise the result is null when the configured header is missing, because FindHeader
        /// then gives a negative index.
        /// </summary>
        internal static string ReadAuthToken()
        {
            if (OperationContext.Current == null)
                return LlaveTestUnitarios;

            if (OperationContext.Current.IncomingMessageHeaders == null)
                throw new BugException("La solicitud no contiene el llave de seguridad");

            string firma = null;

            var index = OperationContext.Current.IncomingMessageHeaders.FindHeader(UcfeInfo.Settings.HeaderKeySecurity, UcfeInfo.Settings.HeaderKeyValue);

            // Si lo encuentro, obtengo su valor en el tipo
            if( index >= 0 )
                firma = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(index);
            
            return firma;
        }

        internal string RegisterSession(Usuario pUsuario, ITransactionDescriptor pTransaction)
        {
            // A null user registers nothing and returns null without reading the token; otherwise
            // the token read is returned, even when empty and so not registered.
            if (pUsuario == null)
                return null;

            var llave = ReadAuthToken();
            if (!string.IsNullOrEmpty(llave))
            {
               _usuarioDal.RegisterSession(llave, pUsuario, pTransaction); 
            }

            return llave;
        }

        /// <summary>
        /// Returns null when there is no token; otherwise returns whatever the cache yields for
        /// that key.
        /// </summary>
        internal Usuario GetSessionUser()
        {
            var llave = ReadAuthToken();

            if (!string.IsNullOrEmpty(llave))
            {
                return _usuarioDal.GetSessionUser(llave);
            }

            return null;
        }

        internal void ClearSession()
        {
            var llave = ReadAuthToken();

            if (!string.IsNullOrEmpty(llave))
            {
                _usuarioDal.RemoveSession(llave);
            }
        }

        internal void UpdateSessionUser(Usuario pUsuario)
        {
            var llave = ReadAuthToken();
            if (!string.IsNullOrEmpty(llave))
            {
                _usuarioDal.TouchSession(llave, pUsuario);
            }
        }
    }
}
