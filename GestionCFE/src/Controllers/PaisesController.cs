/*
 * Returns the countries to offer for a receiver document type. Type -1 gets an empty list, types
 * 1, 2 and 3 get only Uruguay, type 6 gets four countries built in code, and every other type
 * reads the full list from a JSON file under the site's Data folder. GetNombrePais reuses the same
 * lookup to turn a country code into its name.
 */
using GestionCFE.GestionLib.Entities;
using GestionCFE.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    [ExceptionHandling]
    [SessionExpireFilter]
    public class PaisesController : ApiController
    {
        public PaisesController()
        {
        }

        [HttpGet]
        [Authorize]
        [ValidateJsonAntiForgeryToken]
        public List<Pais> ListarPaises(int docType)
        {
            var usuario = (BelreVex.Cfe.Common.Entities.Usuario)HttpContext.Current.Session[Constants.SessionUser];
            Logger.Instance.Log(LogType.Info, $"Usuario: {usuario.Login} carga paises docType: {docType}");

            // The session user is used only for logging. The list itself depends only on docType.
            return LeerPaises(docType);
        }

        private static List<Pais> LeerPaises(int docType)
        {
            var ret = new List<Pais>();

            try
            {
                // This case returns before any list is built or any file is read.
                if(docType == -1)
                {
                    return ret;
                }
                if(docType == 2 || docType == 3 || docType == 1)
                {
                    ret.Add(new Pais() { Code = "UY", Nombre = "URUGUAY" });
                }
                else if (docType == 6)
                {
                    ret.Add(new Pais() { Code = "UY", Nombre = "URUGUAY" });
                    ret.Add(new Pais() { Code = "BR", Nombre = "BRASIL" });
                    ret.Add(new Pais() { Code = "PY", Nombre = "PARAGUAY" });
                    ret.Add(new Pais() { Code = "AR", Nombre = "ARGENTINA" });
                }
                else
                {
                    // This branch needs HttpContext.Current to map the path, and it rereads and
                    // parses the file on every call.
                    var filePath = HttpContext.Current.Server.MapPath(@"~/Data/ListaPaises-1.1.json");

                    using (StreamReader r = new StreamReader(filePath))
                    {
                        string json = r.ReadToEnd();
                        return JsonConvert.DeserializeObject<List<Pais>>(json);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or unparsable file is logged, and the method then returns the empty
                // list.
                Logger.Instance.Log(LogType.Error, "Error al obtener archivo json de paises", ex);

            }

            return ret;


        }

        /// <summary>
        /// The default docType 0 takes the file branch. Code matching is exact and case-sensitive,
        /// and an unknown code returns null.
        /// </summary>
        public static string GetNombrePais(string codPais, int docType = 0) //0: devolver el nombre de países de exportación, 1: devolver el nombre para en identificación del receptor
        {
            var lstPaises = LeerPaises(docType);

            foreach(var p in lstPaises)
            {
                if (p.Code == codPais) return p.Nombre;
            }
            return null;
        }
    }
}
