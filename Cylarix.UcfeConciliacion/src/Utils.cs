/*
 * Shared helpers: a stand-alone HttpContext with an in-process session for code that runs outside
 * a web request, the tolerant value comparison used by SentCFEConciliation.Equals, and the
 * app-setting lookup used for ERP column indexes and the amount tolerance.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;

namespace Cylarix.UcfeConciliacion
{
    public class Utils
    {
        public static HttpContext FakeHttpContext(string domain)
        {
            var httpRequest = new HttpRequest("", domain ?? "http://localhost", "");
            var stringWriter = new StringWriter();
            var httpResponse = new HttpResponse(stringWriter);
            var httpContext = new HttpContext(httpRequest, httpResponse);

            // An in-process, writable, new session with a 10-minute timeout, so code using
            // HttpContext.Session can store items.
            var sessionContainer = new HttpSessionStateContainer("id",
                                            new SessionStateItemCollection(),
                                            new HttpStaticObjectsCollection(),
                                            10,
                                            true,
                                            HttpCookieMode.AutoDetect,
                                            SessionStateMode.InProc,
                                            false);

            // Without this step HttpContext.Session would be null on the returned context.
            SessionStateUtility.AddHttpSessionStateToContext(httpContext, sessionContainer);

            return httpContext;
        }

        /// <summary>
        /// Returns true for values equal by object.Equals, or for decimal properties whose absolute
        /// difference is strictly below ToleranciaMonto. Example: with a tolerance of 0.01, 100.00
        /// vs 100.009 differs by 0.009 and matches, while 100.00 vs 100.01 differs by exactly 0.01
        /// and does not.
        /// </summary>
        public static bool EqualsWithTolerance(System.Reflection.PropertyInfo prop, object value1, object value2)
        {
            var res = false;
            try
            {
                if (Equals(value1, value2))
                {
                    res = true;
                }
                else if (prop.PropertyType.Name.Contains("Decimal"))
                {
                    // Convert.ToDecimal turns null into 0, so a null decimal is compared as zero.
                    var result = Convert.ToDecimal(value1) - Convert.ToDecimal(value2);
                    if (result < 0)
                        result *= -1;
                    // ToleranciaMonto is read with '.' as the decimal separator (',' is taken as '.'),
                    // whatever the current culture.
                    return result < decimal.Parse(GetConfigValue("ToleranciaMonto").ToString().Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                    res = false;
            } catch (Exception)
            {
                throw;
            }

            return res;
        }
        /// <summary>
        /// AppSettingsReader.GetValue throws InvalidOperationException when the key is missing and
        /// returns the setting as a boxed string.
        /// </summary>
        public static object GetConfigValue(string key)
        {
            var appSettings = new System.Configuration.AppSettingsReader();
            object value = appSettings.GetValue(key, typeof(string));
            return value;
        }
    }
}
