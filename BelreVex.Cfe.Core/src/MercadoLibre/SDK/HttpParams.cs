// Query parameters of a MercadoLibre API request, written from MercadoLibreApi's calls:
// Add chains name/value pairs, ToString gives them URL-encoded as a query string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HttpParamsUtility
{
    public class HttpParams
    {
        private readonly List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();

        public HttpParams Add(string name, object value)
        {
            values.Add(new KeyValuePair<string, string>(name, Convert.ToString(value, CultureInfo.InvariantCulture)));
            return this;
        }

        public override string ToString()
        {
            return string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? string.Empty)));
        }
    }
}
