/*
 * Checks for and installs CA certificates in the local machine's trusted root store, and reads
 * named fields from certificate subjects. CaRootInstalada looks certificates up by serial number
 * in the root store. RootCaInstaladas and InstalarCert build on it, and InstallCorreoCerts adds a
 * fixed set of certificates from the assembly resources to that store. GetRutOrBps and GetCn use
 * the same comma-split subject parsing and differ only in the field key.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using BelreVex.Cfe.Common.Properties;
using Trx.Exceptions;
using System.Windows.Forms;

namespace BelreVex.Cfe.Common.Utils
{
	public static class CertUtils
	{
		/// <summary>
		/// Returns true only when both the given certificate's serial and the serial of the
		/// CorreoUruguayoCA resource certificate are found in the machine root store; the cert
		/// parameter is reused for the second lookup.
		/// </summary>
		public static bool CaRootInstalada(X509Certificate2 cert)
		{
			if (cert == null)
				throw new BugException();

			// Busco en la PC para ver si está instalada
			var serial = cert.GetSerialNumberString();
			if (String.IsNullOrEmpty(serial))
				throw new BugException();

			var st = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
			st.Open(OpenFlags.ReadOnly);
			try
			{
				// Passing true returns only certificates that pass validation, so an installed
				// certificate that fails validation counts as missing.
				var col = st.Certificates.Find(X509FindType.FindBySerialNumber, serial, true);
				if (col.Count == 0)
					return false;

				cert = new X509Certificate2(Resources.CorreoUruguayoCA);
				serial = cert.GetSerialNumberString();
				if (String.IsNullOrEmpty(serial))
					throw new BugException();
				col = st.Certificates.Find(X509FindType.FindBySerialNumber, serial, true);
				return col.Count > 0;
			}
			finally
			{
				// Closing in finally releases the store even when BugException is thrown after it
				// was opened.
				st.Close();
			}
		}

		/// <summary>
		/// The &amp;&amp; operators stop at the first failed check, so the later resource
		/// certificates are never loaded once one is missing.
		/// </summary>
		public static bool RootCaInstaladas() => 
			CaRootInstalada(new X509Certificate2(Resources.CorreoUruguayoRootCA))
			&& CaRootInstalada(new X509Certificate2(Resources.CorreoUruguayoRootCA))
			&& CaRootInstalada(new X509Certificate2(Resources.AgesicRootCA))
			&& CaRootInstalada(new X509Certificate2(Resources.CorreoUruguayoCAAcreditada))
			&& CaRootInstalada(new X509Certificate2(Resources.AbitabRootCAAcreditada))
			&& CaRootInstalada(new X509Certificate2(Resources.TuIDCA));

		static void InstalarCert(X509Store st, X509Certificate2 cert)
		{
			// CaRootInstalada also requires the CorreoUruguayoCA certificate, so the second search
			// below against the writable store still guards against adding a duplicate.
			if (!CaRootInstalada(cert))
			{
				var serial = cert.GetSerialNumberString();
				if (String.IsNullOrEmpty(serial))
					throw new BugException();
				var col = st.Certificates.Find(X509FindType.FindBySerialNumber, serial, true);
				if (col.Count == 0)
					st.Add(cert);
			}
		}

		public static bool InstallCorreoCerts()
		{
			// Writing to the machine root store needs administrator rights, so without them the
			// user is warned and nothing is opened.
			if (!SystemUtils.IsUserAdministrator())
			{
				var res = MessageBox.Show(
					Lang.No_se_puede_instalar_el_certificado_raiz_insuficientes_privilegios,
					Lang.Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return false;
			}

			var st = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
			st.Open(OpenFlags.ReadWrite);
			InstalarCert(st, new X509Certificate2(Resources.CorreoUruguayoRootCA));
			InstalarCert(st, new X509Certificate2(Resources.CorreoUruguayoCA));
			InstalarCert(st, new X509Certificate2(Resources.AgesicRootCA));
			InstalarCert(st, new X509Certificate2(Resources.CorreoUruguayoCAAcreditada));
			InstalarCert(st, new X509Certificate2(Resources.AbitabRootCAAcreditada));
			InstalarCert(st, new X509Certificate2(Resources.TuIDCA));
			st.Close();

			// Returns true once every InstalarCert call has run.
			return true;
		}

		/// <summary>
		/// Obtiene el rut, bas, o bps de un certificado
		/// </summary>
		/// <param name="subject">Subject del certificado</param>
		public static string GetRutOrBps(string subject)
		{
			subject = subject.ToUpper();
			var flds = subject.Split(',');
			// Fields with no '=' or ending right after it are dropped; the first non-empty value
			// with a matching key wins, otherwise null. Upper-casing means both key and value come
			// back upper case, e.g. " sn = ab12" yields key "SN" and value "AB12".
			return flds
				.Select(i => new { fld = i, idx = i.IndexOf('=') })
				.Where(i => i.idx != -1 && (i.idx + 1) != i.fld.Length)
				.Where(i => i.fld.Substring(0, i.idx).Trim() == Lang.SN)
				.Select(i => i.fld.Substring(i.idx + 1).Trim())
				.FirstOrDefault(i => !String.IsNullOrEmpty(i));
		}

		public static string GetRutOrBps(X509Certificate2 certificate) => GetRutOrBps(certificate.Subject);

		/// <summary>
		/// Obtiene el CN de un certificado
		/// </summary>
		public static string GetCn(X509Certificate2 certificate)
		{
			// Same parsing as GetRutOrBps, matched against Lang.CN instead.
			var subject = certificate.Subject.ToUpper();
			var flds = subject.Split(',');
			return flds
				.Select(i => new { fld = i, idx = i.IndexOf('=') })
				.Where(i => i.idx != -1 && (i.idx + 1) != i.fld.Length)
				.Where(i => i.fld.Substring(0, i.idx).Trim() == Lang.CN)
				.Select(i => i.fld.Substring(i.idx + 1).Trim())
				.FirstOrDefault(i => !String.IsNullOrEmpty(i));
		}
	}
}
