/*
 * Collects facts about the machine and stores CFE text and certificates in daily zip archives. The
 * MAC, processor and disk lookups log a warning and return an empty string or zero when they fail,
 * while the IP, OS and time zone lookups let exceptions through. Both zip writers open their
 * archive through AbrirZip, so calls with the same date, folder and codes update the same file.
 * Each call opens and disposes its own archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Trx.Logging;

namespace Cylarix.LibUcfe
{
    /// <summary>
    /// Facts about this machine that the service reports to the UCFE server, and the archive of
    /// signed CFEs: one zip a day for each branch and terminal under the storage folder.
    /// </summary>
    public static class Utils
    {
        /// <summary>MAC address of the first network interface that is up and not loopback; empty when none.</summary>
        public static string GetMACAddress(ILogger logger)
        {
            try
            {
                // Any interface type other than Loopback qualifies, so the first qualifying
                // adapter the system lists wins, whether tunnel or wireless.
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
            }
            catch (Exception ex)
            {
                // logger must not be null here, unlike in the zip methods, which accept a null
                // logger.
                logger.Warn("MAC address not available", ex);
                return string.Empty;
            }
        }

        /// <summary>The processor's name and count, as far as the system tells; empty when unknown.</summary>
        public static string GetCPUId(ILogger logger)
        {
            try
            {
                string name = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
                // PROCESSOR_IDENTIFIER is set on Windows. Elsewhere the name is the text after the
                // first colon of the first model name line of /proc/cpuinfo, and it stays null
                // when neither source exists.
                if (string.IsNullOrEmpty(name) && File.Exists("/proc/cpuinfo"))
                    name = File.ReadLines("/proc/cpuinfo").Where(l => l.StartsWith("model name")).Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).FirstOrDefault();
                // A null name formats as empty, so 8 processors and no name give " x8" rather than
                // an empty string.
                return string.Format("{0} x{1}", name, Environment.ProcessorCount);
            }
            catch (Exception ex)
            {
                logger.Warn("Processor id not available", ex);
                return string.Empty;
            }
        }

        /// <summary>The IPv4 addresses of the interfaces that are up.</summary>
        public static IEnumerable<string> GetIpAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString());
        }

        public static string GetOSInfo2(ILogger logger)
        {
            return Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " 64 bits" : " 32 bits");
        }

        /// <summary>Free space, in megabytes, of the drive that holds the program.</summary>
        public static decimal GetEspacioLibreEnDisco(ILogger logger)
        {
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory));
                // Decimal division keeps fractions: 5368709120 bytes divided by 1048576 gives
                // 5120.
                return drive.AvailableFreeSpace / (1024m * 1024m);
            }
            catch (Exception ex)
            {
                logger.Warn("Free disk space not available", ex);
                return 0;
            }
        }

        /// <summary>CFE dates are Uruguay's time: the machine must be at UTC-03:00.</summary>
        public static bool TimeZoneIsValid()
        {
            // Only the offset at this instant is compared, so any zone that is at -03:00 right now
            // passes.
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now) == TimeSpan.FromHours(-3);
        }

        /// <summary>The certificate's serial number written in decimal.</summary>
        public static string GetCertificateSerialNumberAsDecimal(X509Certificate2 certificate)
        {
            // SerialNumber is hex, and the leading 0 stops HexNumber parsing from reading a high
            // first digit as a sign: FF alone gives -1, while 0FF gives 255.
            return BigInteger.Parse("0" + certificate.SerialNumber, System.Globalization.NumberStyles.HexNumber).ToString();
        }

        /// <summary>The CFE with its addendum, in the CFE_Adenda envelope; the CFE alone when there is none.</summary>
        public static string CrearCfeAdenda(string xml, string adenda)
        {
            if (string.IsNullOrEmpty(adenda)) return xml;
            // Everything up to and including the first ?> is dropped so the CFE can nest inside
            // the envelope. Text without a declaration is used as it is.
            string cfe = xml.StartsWith("<?xml") ? xml.Substring(xml.IndexOf("?>") + 2) : xml;
            return "<CFE_Adenda>" + cfe + "<Adenda><![CDATA[" + adenda + "]]></Adenda></CFE_Adenda>";
        }

        public static bool GuardarArchivoEnZip(DateTime fecha, string nombreEntrada, string contenido, string carpeta, string codigoSucursal, string codigoTerminal, ILogger logger)
        {
            try
            {
                using (var zip = AbrirZip(fecha, carpeta, codigoSucursal, codigoTerminal))
                {
                    // A zip can hold two entries with one name, so the old entry is deleted first
                    // and rewriting a name replaces it.
                    zip.GetEntry(nombreEntrada)?.Delete();
                    using (var writer = new StreamWriter(zip.CreateEntry(nombreEntrada).Open(), Encoding.UTF8))
                        writer.Write(contenido);
                }
                // Changes reach the file when the archive is disposed. That happens inside the
                // try, so a failed write at that point also returns false.
                return true;
            }
            catch (Exception ex)
            {
                logger?.Error("No se pudo guardar " + nombreEntrada + " en el archivo zip", ex);
                return false;
            }
        }

        public static void GuardarCertificadoEnZip(DateTime fecha, string certificado, string carpeta, string codigoSucursal, string codigoTerminal, ILogger logger)
        {
            if (string.IsNullOrEmpty(certificado)) return;
            try
            {
                using (var zip = AbrirZip(fecha, carpeta, codigoSucursal, codigoTerminal))
                {
                    // The first certificate stored in a day's archive is kept, and later ones are
                    // ignored even when they differ.
                    if (zip.GetEntry("certificado.cer") != null) return;
                    using (var stream = zip.CreateEntry("certificado.cer").Open())
                    {
                        byte[] datos = Convert.FromBase64String(certificado);
                        stream.Write(datos, 0, datos.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.Error("No se pudo guardar el certificado en el archivo zip", ex);
            }
        }

        private static ZipArchive AbrirZip(DateTime fecha, string carpeta, string codigoSucursal, string codigoTerminal)
        {
            // Null codes become empty segments that Path.Combine skips. For example, carpeta
            // C:\cfe, branch 001 and terminal 5 give C:\cfe\001\5\yyyyMMdd.zip.
            string directorio = Path.Combine(carpeta, codigoSucursal ?? string.Empty, codigoTerminal ?? string.Empty);
            Directory.CreateDirectory(directorio);
            return ZipFile.Open(Path.Combine(directorio, fecha.ToString("yyyyMMdd") + ".zip"), ZipArchiveMode.Update);
        }
    }
}
