/*
 * Returns the visual theme name, reading it once from a system parameter and then serving it from
 * the ASP.NET application cache.
 */
using System;
using System.Web;

namespace GestionCFE.Utils {
    public class TemaCache
    {
        public TemaCache()
        {
        }

        public static String GetTemaAspectoVisual(){
            if(HttpContext.Current.Cache["Tema"] != null) 
                return HttpContext.Current.Cache["Tema"].ToString();

            BelreVex.Cfe.Common.Entities.ParametroNvDeSistema p = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get("tema_content_aspecto_visual");
            // When the parameter is missing, "original" is cached instead; no expiration is set.
            HttpContext.Current.Cache["Tema"] = p != null ? p.Valor : "original";
            
            return HttpContext.Current.Cache["Tema"].ToString();
        }  
    }
}
