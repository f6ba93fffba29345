/*
 * Returns true when the session holds no Formato25 validity date or that date has already passed.
 */
using System;
using System.Web;

namespace GestionCFE.Utils {
    public class UtilsFormato25
    {
        public UtilsFormato25()
        {
        }

        public static bool Formato25Activo(){
            DateTime? fecha = (DateTime?) HttpContext.Current.Session["Formato25.FechaVigencia"];
            if (fecha == null || fecha < System.DateTime.Now)
                return true;
            else
                return false;
        }
    }
}
