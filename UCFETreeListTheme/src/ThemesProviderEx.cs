/*
 * Extends the DevExpress themes provider with a public static list of theme names that starts out
 * holding a single entry.
 */
using System.Security.Cryptography;
using System.Web;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.Web;

using DevExpress.Web.Internal;

namespace UCFETreeListTheme
{
    public class ThemesProviderEx : ThemesProvider
    {
        /// <summary>
        /// This is a static field, so every user of the class shares this one list and can change
        /// it.
        /// </summary>
        public static List<string> Themes = new List<string>(new string[] { "LORRAZOTreeListTheme" });
        public static void Register()
        {
        }
    }
}
