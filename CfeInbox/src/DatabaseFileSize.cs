/*
 * Turns a named database file's size and unallocated space, both given as text, into decimal
 * values. The constructor trims each text and hands it to ParseMegabytes, which adjusts the
 * separator for the current culture and falls back to zero.
 */
using System;
using System.Text;

namespace CfeInbox
{
    class DatabaseFileSize
    {
        public DatabaseFileSize(string name, string size, string unallocated)
        {
            Name = name;
            // Only text longer than three characters is parsed, minus its last three characters:
            // "2048 KB" becomes "2048" and then 2048. Null, empty or shorter text leaves the value
            // at zero.
            if (!string.IsNullOrEmpty(size) && size.Length > 3)
                SizeInMb = ParseMegabytes(size.Substring(0, size.Length - 3));//vienen kb
            if (!string.IsNullOrEmpty(unallocated) && unallocated.Length > 3)
                UnallocatedInMb = ParseMegabytes(unallocated.Substring(0, unallocated.Length - 3));//vienen kb
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string name;
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal sizeInMb;
        public decimal SizeInMb
        {
            get { return sizeInMb; }
            private set { sizeInMb = value; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal unallocatedInMb;
        public decimal UnallocatedInMb
        {
            get { return unallocatedInMb; }
            private set { unallocatedInMb = value; }
        }
        decimal ParseMegabytes(string value)
        {
            // When the culture's decimal separator equals one resource string, another resource
            // string is replaced by it so the text parses under that culture. Text that still
            // cannot be parsed yields zero instead of throwing.
            if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ResourceStrings.GetString(406))//comma decimal point
                value = value.Replace(ResourceStrings.GetString(5398), ResourceStrings.GetString(406));
            decimal result;
            if (!decimal.TryParse(value, out result)) return decimal.Zero;
            return result;
        }
    }
}
