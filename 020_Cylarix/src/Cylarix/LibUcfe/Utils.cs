using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Trx.Logging;

namespace Cylarix.LibUcfe
{
    /// <summary>Facts about this machine that the service reports to the UCFE server.</summary>
    public static class Utils
    {
        /// <summary>MAC address of the first network interface that is up and not loopback; empty when none.</summary>
        public static string GetMACAddress(ILogger logger)
        {
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
            }
            catch (Exception ex)
            {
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
                if (string.IsNullOrEmpty(name) && File.Exists("/proc/cpuinfo"))
                    name = File.ReadLines("/proc/cpuinfo").Where(l => l.StartsWith("model name")).Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).FirstOrDefault();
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
                return drive.AvailableFreeSpace / (1024m * 1024m);
            }
            catch (Exception ex)
            {
                logger.Warn("Free disk space not available", ex);
                return 0;
            }
        }
    }
}
