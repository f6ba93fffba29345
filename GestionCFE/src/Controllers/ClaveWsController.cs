/*
 * Generates a fresh random 128-bit Rijndael key and IV on each authorized GET and returns both
 * Base64-encoded; the session user is used only for logging.
 */
using GestionCFE.Utils;
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    [SessionExpireFilter]
    [ExceptionHandling]
    public class ClaveWsController : ApiController
    {

        /// <summary>
        /// Metodo que devuelve los valores para clave con ws de gestion
        /// </summary>
        [Authorize]
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        public string[] ObtenerClaveWs()
        {
            // Expects the session to hold the logged-in user; without it, reading its login on the
            // next line throws.
            Usuario usuario = (Usuario)HttpContext.Current.Session["CurrentUser"];
            Cylarix.GestionUcfe.Logging.Logger.Instance.Log(Cylarix.GestionUcfe.Logging.LogType.Info, string.Format("¡--Obteniendo de sesion la clave Ws de gestion para {0}--¡", usuario.Login));
            // With 128-bit key and block sizes, GenerateIV and GenerateKey each yield 16 bytes,
            // which Base64-encode to 24 characters.
            int keySize = 128;
            System.Security.Cryptography.RijndaelManaged rm = new System.Security.Cryptography.RijndaelManaged
            {
                KeySize = keySize,
                BlockSize = 128,
                Mode = System.Security.Cryptography.CipherMode.CBC,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7
            };

            // Generamos y almacenamos el vector
            rm.GenerateIV();
            string iv = Convert.ToBase64String(rm.IV);

            rm.GenerateKey();
            string key = Convert.ToBase64String(rm.Key);

            // Callers rely on the order: index 0 is the IV, index 1 is the key.
            return new string[] { iv, key };
        }

    }
}
