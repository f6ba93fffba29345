namespace CfeInbox {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography.X509Certificates;
	using System.ServiceProcess;
	using System.Text;
	using System.Windows.Forms;

	internal static class CertificateHelper2
	{
		static public string GetFirstSubjectEntry(X509Certificate2 cert1)
		{
			var result = cert1.Subject.ToUpper();
			var split = result.Split(',');
			// This returns null when no component has the key or every matching value is blank.
			return split
				.Select(l => new { fld = l, idx = l.IndexOf('=') })
				.Where(l => l.idx != -1 && l.idx + 1 != l.fld.Length)      // Los grupos que tienen clave y valor
				.Where(l => l.fld.Substring(0, l.idx).Trim() == "1.2.840.113549.1.9.5")
				.Select(l => l.fld.Substring(l.idx + 1).Trim())   // El valor del componente que cumple la clave buscada
				.Where(s => !string.IsNullOrEmpty(s))
				.FirstOrDefault();
		}

		static public string GetSecondSubjectEntry(X509Certificate2 cert1)
		{
			var result = cert1.Subject.ToUpper();
			var split = result.Split(',');
			return split
				.Select(l => new { fld = l, idx = l.IndexOf('=') })
				.Where(l => l.idx != -1 && l.idx + 1 != l.fld.Length)      // Los grupos que tienen clave y valor
				.Where(l => l.fld.Substring(0, l.idx).Trim() == "SERIALNUMBER")
				.Select(l => l.fld.Substring(l.idx + 1).Trim())   // El valor del componente que cumple la clave buscada
				.Where(s => !string.IsNullOrEmpty(s))
				.FirstOrDefault();
		}

		/// <summary>
		/// Hace un switch sobre la string recibida devolviendo una constante interna asociada a esa string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		static public int ToModeIndex(string s)
		{
			// Names must match exactly in uppercase; any other string, including null, gives -1.
			switch (s)
			{
				case @"PRODUCCION":
					return 0;
				case @"CE-PROD":
					return 1;
				case @"HOMOLOGACION":
					return 2;
				case @"TESTING":
					return 3;
			}
			return -1;
		}

		/// <summary>
		/// Hace un switch sobre el indice del combo recibido devolviendo una string asociada segun el indice
		/// </summary>
		/// <param name="cbo"></param>
		/// <returns></returns>
		public static string GetModeName(ComboBox cbo)
		{
			// The order must mirror ToModeIndex so names round-trip; no selection (-1) or an index
			// above 3 throws.
			switch (cbo.SelectedIndex)
			{
				case 0:
					return @"PRODUCCION";
				case 1:
					return @"CE-PROD";
				case 2:
					return @"HOMOLOGACION";
				case 3:
					return @"TESTING";
			}
			throw new Trx.Exceptions.BugException();
		}

		/// <summary>
		/// Seleccionar el item del combo con el serial number pasado como el segundo argumento 
		/// </summary>
		/// <param name="cbo"></param>
		/// <param name="strSerialNumber"></param>
		/// <param name="_certificates"></param>
		public static void SelectCertificate(ComboBox cbo, string strSerialNumber, System.Collections.Generic.List<X509Certificate2> _certificates)
		{
			// The combo items must share the order of _certificates and strSerialNumber must be
			// uppercase. The first match wins, and with no match the selection is left unchanged.
			for (int i = 0; i < _certificates.Count; ++i)
			{
				X509Certificate2 cert2 = _certificates[i];
				String strCertSerialNumber = (cert2.GetSerialNumberString() ?? string.Empty);
				strCertSerialNumber = strCertSerialNumber.ToUpper();
				if (strCertSerialNumber == strSerialNumber)
				{
					cbo.SelectedIndex = i;
					break;
				}
			}
		}
	}

	internal class StreamDecoder
	{
		static readonly object SYNC = new object();
		static readonly int SIZE_INBOUND = int.MaxValue;
		static readonly int SIZE_OUTBOUND = int.MinValue;
        static readonly MemoryStream MS_INBOUND = new MemoryStream(0);
        static readonly MemoryStream MS_OUTBOUND = new MemoryStream(0);

		private static byte[] getPublicKeyToken(Assembly a)
		{
			try
			{
				string fullName = a.FullName;
                // Both casings are tried. 15 is the length of "PublicKeyToken=", so index then
                // points at the first hex digit.
                int index = fullName.IndexOf(@"PublicKeyToken=");
				if (index < 0)
                    index = fullName.IndexOf(@"publickeytoken=");
				if (index < 0)
					return null;
				index += 15;
				if (fullName[index] == 'n' || fullName[index] == 'N')
					return null;	// Null public key token
				string sPKT = fullName.Substring(index, 16);
				// Any parse failure, including fewer than 16 characters left, lands in the catch
				// and returns null.
				long lPKT = long.Parse(sPKT, System.Globalization.NumberStyles.HexNumber);
				var bPKT = BitConverter.GetBytes(lPKT);
				// On a little-endian machine BitConverter yields the bytes reversed, so reversing
				// restores the hex digit order.
				Array.Reverse(bPKT);
				return bPKT;
			}
			catch { }
			return null;
		}

		internal static byte[] DecodeSynchronized(System.IO.Stream stm)
		{
			lock (SYNC)
			{
				// The lock serialises every decode, because all decodes reuse the shared static
				// MS_INBOUND and MS_OUTBOUND buffers.
				return DecodeStream(0x61, stm);
			}
		}

		internal static byte[] DecodeSafe(long packingType, System.IO.Stream stm)
		{
			try
			{
				return DecodeSynchronized(stm);
			}
			catch (System.Security.HostProtectionException /* exc */)
			{
				//. Se visualiza cuando se ejecuta la aplicación desde un pendrive (Security Restriction: La carga, codificación y ejecución de código a partir de una fuente insegura, como un medio extraíble remoto, está deshabilitada de forma predeterminada)
				//. En este caso se ejecuta la decodificación sin el lock
				return DecodeStream(0x61, stm);
			}
		}

		internal static byte[] DecodeStream(long packingType, System.IO.Stream stm)
		{
			Stream strm = stm;
            System.IO.MemoryStream ms = null;
            // Header layout: three bytes are skipped, and the fourth holds the mode flags stored
            // inverted.
            for (int i = 1; i < 4; i++)
				stm.ReadByte();
			ushort packMode = (ushort) stm.ReadByte();
			{
				// After the complement, bit 2 marks DES encryption and bit 8 marks deflate; when
				// both are set, decryption runs first.
				packMode = (ushort) ~packMode;

				if ((packMode & 2 /*UCFEIDEF.uvVolumeEncoded*/) != 0)
				{
					var des = new System.Security.Cryptography.DESCryptoServiceProvider();
					byte[] iv = new byte[8];
					// The IV and then the key follow the header, 8 bytes each, as DES requires.
					var iv_len = stm.Read(iv, 0, 8);
					des.IV = iv;
					byte[] key2 = new byte[8];
					int key_len = stm.Read(key2, 0, 8);
					bool allZero = true;
					foreach (var b in key2)
						if (b != 0)
						{
							allZero = false;
							break;
						}
					// An all-zero key field makes the executing assembly's public key token the
					// DES key instead.
					if (allZero)
						key2 = getPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
					des.Key = key2;

					// Lo que sigue es CryptoStream pero con memory streams y mas controlado
					if (MS_INBOUND == null)
						if (SIZE_INBOUND == int.MaxValue)
                            MS_INBOUND.Capacity = (int)stm.Length; // Con cuidado ... no contempla el calculo si es exacto o no ...
						else
                            MS_INBOUND.Capacity = SIZE_INBOUND;
                    // The shared buffer is emptied rather than reallocated, so callers get a
                    // ToArray copy before the next decode reuses it.
                    MS_INBOUND.SetLength(0);
                    MS_INBOUND.Position = 0;
					{
						var transform = des.CreateDecryptor();
						int inputBlockSize = transform.InputBlockSize;
						var OutputBlockSize = transform.OutputBlockSize;
						byte[] outputBuffer = new byte[transform.OutputBlockSize];
						byte[] inputBuffer = new byte[transform.InputBlockSize];
						int outputOffset;
						int ix = (int)stm.Position;
						// Whole blocks are transformed only while more than one block remains, so
						// the last block always goes to TransformFinalBlock. With 24 bytes left,
						// two blocks pass through the loop and the final 8 are finalised.
						for (; ix + inputBlockSize < stm.Length; ix += inputBlockSize)
						{
							stm.Read(inputBuffer, 0, inputBlockSize);
							outputOffset = transform.TransformBlock(inputBuffer, 0, inputBlockSize, outputBuffer, 0);

                            MS_INBOUND.Write(outputBuffer, 0, outputOffset);

						}
						_ = stm.Read(inputBuffer, 0, (int)(stm.Length - ix));
						byte[] rgbPadding = transform.TransformFinalBlock(inputBuffer, 0, (int)(stm.Length - ix));

                        MS_INBOUND.Write(rgbPadding, 0, rgbPadding.Length);

                        // Deflate, if flagged, then reads the decrypted bytes from position 0
                        // instead of the raw stream.
                        strm = MS_INBOUND;
                        strm.Position = 0;
                        ms = MS_INBOUND;
					}
				}

				if ((packMode & 8 /* UCFEIDEF.uvVolumeDeflated */) != 0)
				{
					if (MS_OUTBOUND == null)
						if (SIZE_OUTBOUND == int.MinValue)
                            MS_OUTBOUND.Capacity = (int)strm.Length * 2; // *2 pa estar perfectamente tranquilos con la cantidad
						else
                            MS_OUTBOUND.Capacity = SIZE_OUTBOUND;
                    MS_OUTBOUND.SetLength(0);
                    MS_OUTBOUND.Position = 0;
					var def = new System.IO.Compression.DeflateStream(strm, System.IO.Compression.CompressionMode.Decompress);

					var buflen = 1000;
					var buf = new byte[buflen];
					int redlen;
					do
					{
						redlen = def.Read(buf, 0, buflen);
						if (redlen > 0)
                            MS_OUTBOUND.Write(buf, 0, redlen);
					} while (redlen >= buflen);
                    ms = MS_OUTBOUND;
				}
				// With either flag set, a copy of the shared buffer is returned; with neither, the
				// raw bytes after the 4-byte header are returned.
				if (ms != null)
					return ms.ToArray();

				// Put file's data into byte array
				var result = new byte[stm.Length - stm.Position];
				stm.Read(result, 0, result.Length);
				return result;
			}
		}
	}
}
