using System;
using System.Configuration;
using System.IO;
using System.Text;

namespace RenlaNor.Server
{
    /// <summary>
    /// Stand-in for the Windows spooler's raw printer: the ESC/POS printer is a device, so the
    /// bytes sent to printer X are appended to the file X.prn in the folder named by the appSetting
    /// "RawPrinterDirectory" (default: the temp folder's RawPrinter).
    /// </summary>
    public static class RawPrinterHelper
    {
        private static readonly object Sync = new object();

        public static string Directorio
        {
            get { return ConfigurationManager.AppSettings["RawPrinterDirectory"] ?? Path.Combine(Path.GetTempPath(), "RawPrinter"); }
        }

        public static bool SendBytesToPrinter(string printerName, byte[] bytes)
        {
            if (string.IsNullOrEmpty(printerName))
                return false;
            lock (Sync)
            {
                Directory.CreateDirectory(Directorio);
                using (var fs = new FileStream(Path.Combine(Directorio, printerName + ".prn"), FileMode.Append))
                    fs.Write(bytes, 0, bytes.Length);
            }
            return true;
        }

        /// <summary>
        /// Each character is one byte (ESC/POS strings are built from bytes).
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string data)
        {
            return SendBytesToPrinter(printerName, Encoding.GetEncoding(28591).GetBytes(data));
        }
    }
}
