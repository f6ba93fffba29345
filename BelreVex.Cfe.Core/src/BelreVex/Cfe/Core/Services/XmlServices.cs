/*
 * Imports CAE number ranges from signed XML, builds outgoing CFE envelopes for the DGI or for a
 * receiving company, and produces the signed second acknowledgment for a received envelope. A CAE
 * is parsed twice: once as a DOM that keeps its whitespace for the signature check, and once
 * through XmlSerializer into the typed model. Its signing certificate is then checked against a
 * configured list, and its fields are validated and mapped into a Cae. Both envelope builders
 * serialize a header object, load the result into an XmlDocument, append the CFE documents under
 * its root, and in production mode also write the bytes to a dated folder. The acknowledgment
 * builder counts accepted and rejected CFEs, builds a detail per CFE and stores the signed XML on
 * the SobreRecibido.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;			
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using System.Linq;
using Reports;
using BelreVex.Cfe.Core.Services.Wcf;						
namespace BelreVex.Cfe.Core.Services
{
	[ErrorHandlingBehavior(EnforceFaultContract = false, ExceptionToFaultConverter = typeof(CfeServiceFaultProvider))]
	public class XmlServices : BaseServices, IXmlServices
	{
		public XmlServices()
		{
		}
		/// <summary>
		/// Static and shared by every instance; IsValidDgiRutOrBps reads the accepted list through
		/// it on each call instead of caching the list here.
		/// </summary>
		static readonly ParametrosManager _parametrosManager = ParametrosManager.GetInstance();
							
		/// <summary>
		/// Parses and verifies the XML through GetCaeFromXml, then attaches the caller's idSucursal
		/// and entregadoHasta. It rejects a CAE already stored for the same company, type, issue
		/// date and authorization number, and only after that inserts the new one.
		/// </summary>
		public Cae ImportCae(string xml, int? idSucursal, int? entregadoHasta, bool desdeIntegracion = false)
		{
			Cae cae = GetCaeFromXml(xml);
			cae.IdSucursal = idSucursal;
			cae.EntregadoHasta = entregadoHasta;

			// The lookup uses only these four values taken from the parsed CAE. Serie and the
			// number range are not passed to it.
			Cae existenteCae = Cae.Get(cae.IdEmpresa, cae.TipoCfe, cae.FechaEmision, cae.NumeroAutorizacion, false);
			if(existenteCae != null)
				throw new System.ApplicationException("El mismo CAE que se intenta cargar se encuentra ya cargado en el sistema");

			// desdeIntegracion is handed to InsertCae unchanged.
			EntityServices entityServices = new EntityServices();
			entityServices.InsertCae(cae, desdeIntegracion);
			return cae;
			
		}	
		/// <summary>
		/// Validates the chain as of the given time first. It then requires an OU value in the
		/// certificate subject and requires that value to be in the configured list. Every failure
		/// is raised as an exception; the method returns nothing.
		/// </summary>
		public static void ValidateDgiCertificate(X509Certificate2 certificate, DateTime verificationTimeLocalTime)
		{
			CertificateManager.GetInstance().ValidateCertificateChain(certificate, verificationTimeLocalTime);

			string rutOrBps = GetRutOrBps(certificate);
			if (string.IsNullOrEmpty(rutOrBps))
				throw new System.ApplicationException("No se puede rehacer el certificado porque la DGI no exige RUT o BPS en el campo OU del certificado");
			if (!IsValidDgiRutOrBps(rutOrBps))
				throw new System.ApplicationException(String.Format("El certificado ha sido rechazado por la DGI. No exige RUT o BPS ó Campo O de valor {0} es inválido", rutOrBps));
		}
		/// <summary>
		/// Order matters here. The XML must deserialize before the certificate check, because the
		/// verification time TmstFrma comes from the typed model. The signature is verified against
		/// the DOM loaded with PreserveWhitespace, so the signed text is checked exactly as
		/// received.
		/// </summary>
		public Cae GetCaeFromXml(string xml)
		{
			
				// LoadXml throws XmlException on malformed input before the serializer runs, so
				// that case is not wrapped in the "not valid" message below.
				var xmlDoc = new System.Xml.XmlDocument { PreserveWhitespace = true };
				xmlDoc.LoadXml(xml);
				
				XmlSerializer serializer = new XmlSerializer(typeof(CAEdefType));
				CAEdefType hCaeType;
					try
					{
						using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml)))
						{
							hCaeType = (CAEdefType)serializer.Deserialize(reader);
						} 
					}
					catch (InvalidOperationException e)
					{
						// XmlSerializer reports content that does not match CAEdefType as
						// InvalidOperationException, and only that exception type is wrapped here.
						throw new System.ApplicationException("El XML del CAE no es válido", e);
					} 
					System.Security.Cryptography.X509Certificates.X509Certificate2 x509Certificate = XmlUtils.GetX509Certificate2FromSignature(xmlDoc);
					// Validate certificate. If an exception is thrown, the signature is not to be trusted for regular transactions since the verification time is not on the validity window.
					ValidateDgiCertificate(x509Certificate, hCaeType.TmstFrma);
					// This runs after certificate validation, so a certificate that is outside its
					// validity window or not on the list fails before the signature itself is
					// examined.
					if (!XmlUtils.VerifyXml(xmlDoc, x509Certificate))
						throw new System.ApplicationException("La firma del CAE no es válida");
				
					
					// RucE in the CAE data identifies the company. A CAE for a company that is not
					// registered is rejected.
					Empresa empresa = Empresa.Get(hCaeType.DA.RucE);
					if (empresa == null)
						throw new System.ApplicationException(string.Format("El Cae recibido es para la empresa {0} y no existe en nuestro sistema", hCaeType.DA.RucE));
										
					long numeroAutorizacion;
					// NA arrives as text and must parse as a long. For example, "12345" works,
					// while an empty value or letters throw.
					if(!long.TryParse(hCaeType.DA.NA, out numeroAutorizacion))
					throw new System.ApplicationException("El CAE recibido no tiene un valor válido para numeroAutorizacion (Número de autorización)");

					CfeTypes cfeTipo =  XmlUtils.ConvertXmlCfeTypes(hCaeType.DA.TCFE);
					
					// FechaDeImportacion uses the server's local time. Xml keeps the original
					// string, so the stored content is the signed text as it was received.
					Cae cae = new Cae			
					{														
						IdEmpresa = empresa.Id,
						FechaDeImportacion = DateTime.Now,
						TipoCfe = cfeTipo,
						Serie = hCaeType.DA.Serie,
						FechaEmision = hCaeType.DA.FA,
						NumeroAutorizacion = numeroAutorizacion,
						FechaVencimiento = hCaeType.DA.FVD,
						Anulado = false,
						Xml = xml,
						TotalmenteUtilizado = false,
						TipoAutorizacion = hCaeType.DA.TA,
						CaeEspecial = (hCaeType.DA.CAEEspecialSpecified)?true:false,
						CausalCaeEsp = hCaeType.DA.CausalCAEEsp
					}; 
					
					// CAEEspecialSpecified marks whether the optional element was present. Only
					// then is the enum mapped to 1–5; otherwise TipoCaeEspecial is not set here.
					if (cae.CaeEspecial == true)
					cae.TipoCaeEspecial = ObtenerCaeEspecial((CAEdefTypeDACAEEspecial)hCaeType.DA.CAEEspecial);
					
					int tmpNro;
				
					// DNro and HNro are text and each must parse as int. For example, "1" and
					// "1000" give the range 1–1000, while a value above int.MaxValue fails
					// TryParse and is rejected like non-numeric text.
					if (!int.TryParse(hCaeType.DA.DNro, out tmpNro))
						throw new System.ApplicationException("El CAE recibido no tiene un valor válido para NumeroDesde=");
					cae.NumeroDesde = tmpNro;	
					if (!int.TryParse(hCaeType.DA.HNro, out tmpNro))
						throw new System.ApplicationException("El CAE recibido no tiene un valor válido para NumeroHasta=");
					cae.NumeroHasta = tmpNro;
					// Serie is checked after the numbers, so a CAE that lacks both reports the
					// number error first.
					if (string.IsNullOrEmpty(cae.Serie))
						throw new System.ApplicationException("El CAE recibido no tiene valor para el campo serie");
					// Equal bounds pass and give a one-number range; only a reversed range is
					// refused.
					if (cae.NumeroHasta < cae.NumeroDesde)
						throw new System.ApplicationException("El CAE recibido tiene el campo DNro mayor que el campo HNro");
					
					return cae;
			}
		/// <summary>
		/// Maps the four named members to 1 through 4. Any other value, including an undefined
		/// number cast to the enum, yields 5.
		/// </summary>
		public static int ObtenerCaeEspecial(CAEdefTypeDACAEEspecial caeEspecial)
					{ 
						switch(caeEspecial)
						{
							case CAEdefTypeDACAEEspecial.Item1:
								return 1;
							case CAEdefTypeDACAEEspecial.Item2:
								return 2;
							case CAEdefTypeDACAEEspecial.Item3:
								return 3;
							case CAEdefTypeDACAEEspecial.Item4:
								return 4;
							default:
							return 5;
						}
					}
		/// <summary>
		/// Uppercases the subject, splits it on commas, and returns the trimmed value of the first
		/// OU field that has text after '='. For example, "CN=A, OU=123, O=B" gives "123". It
		/// returns null when there is no such field, and a comma inside a value also counts as a
		/// split point.
		/// </summary>
		public static string GetRutOrBps(X509Certificate2 certificate)
		{
			string subject = certificate.Subject.ToUpper();
			string[] fields = subject.Split(',');
			return fields.Select(
				fld => new { fld, idx = fld.IndexOf('=') }).Where(
				x => x.idx != -1 && x.idx + 1 != x.fld.Length).Where(
				x => x.fld.Substring(0, x.idx).Trim() == "OU").Select(
				x => x.fld.Substring(x.idx + 1).Trim()).FirstOrDefault(
				str => !string.IsNullOrEmpty(str));
		}
		/// <summary>
		/// Comparison ignores case and surrounding spaces: both the id and each comma-separated
		/// entry of ListaRucValidosDgi are uppercased and trimmed. For example, the list "abc, 123"
		/// accepts " Abc ". A null or empty list rejects every id.
		/// </summary>
		public static bool IsValidDgiRutOrBps(string id)
		{
			id = id.ToUpper().Trim();

			string listaRutValidosDgi = _parametrosManager.GetParametros().ListaRucValidosDgi;

			if (string.IsNullOrEmpty(listaRutValidosDgi))
				return false;

			string[] rutValidos = listaRutValidosDgi.ToUpper().Split(',');

			return rutValidos.Any(rutOrBps => rutOrBps.Trim() == id);
		}

		/// <summary>
		/// Handles only envelopes bound for the DGI. It builds the Caratula with the CFE count ("0"
		/// when cfeList is null) and the certificate bytes, serializes it, and appends each CFE
		/// root element directly under the root, after the Caratula. It returns the resulting UTF-8
		/// text.
		/// </summary>
		public static string EnvelopeCfeDgi(SobreEmitido sobreEmitido, System.Xml.XmlDocument[] cfeList, byte[] certificate)
					{
						// Calling this with an envelope not meant for the DGI is reported as a
						// BugException; EnvelopeCfeReceptor covers that case.
						if (!sobreEmitido.EsEnvioADgi)
							throw new Trx.Exceptions.BugException();
					
						EnvioCFE envioCFE = new EnvioCFE();
						EnvioCFECaratula caratula = new EnvioCFECaratula()
						{
							RutReceptor = sobreEmitido.RutReceptor,
							RUCEmisor = sobreEmitido.RucEmisor,
							Idemisor = sobreEmitido.Id.ToString(CultureInfo.InvariantCulture),							
							CantCFE = cfeList != null ? cfeList.Length.ToString(CultureInfo.InvariantCulture) : "0",
							Fecha = sobreEmitido.FechaHoraSobre
						}; 
						
						envioCFE.Caratula = caratula;
						
						// firmado is the same object as envioCFE, so setting the certificate here
						// changes the Caratula already attached.
						var firmado = envioCFE;
						
						firmado.Caratula.X509Certificate = certificate;
					
						// UTF8Encoding(false) writes no byte-order mark, so the decoded bytes
						// start directly with the XML declaration.
						var config = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
						var serializer = new XmlSerializer(typeof(EnvioCFE));
						var tmpDocument = new System.Xml.XmlDocument();
					
						using (var ms = new MemoryStream())
						using (var writer = XmlWriter.Create(ms, config))
						{
							serializer.Serialize(writer, firmado);
							// The serialized header is loaded into an XmlDocument so that raw CFE
							// documents can be appended as nodes, which the serializer cannot
							// merge in.
							tmpDocument.LoadXml(config.Encoding.GetString(ms.ToArray()));
						}
					
						if (cfeList != null)
						{
							// ImportNode with deep set to true copies each CFE into this document;
							// the source documents stay as they are.
							foreach (System.Xml.XmlDocument cfeXmlDocument in cfeList)
								if (tmpDocument.DocumentElement != null)
									tmpDocument.DocumentElement.AppendChild(tmpDocument.ImportNode(cfeXmlDocument.DocumentElement, true));
						}
					
						MemoryStream streamDocumento = new MemoryStream();
						using (var writer = XmlWriter.Create(streamDocumento, config))
							tmpDocument.Save(writer);
					
						var result = streamDocumento.ToArray();
						// Only production mode writes a copy to disk; in any other mode the method
						// just returns the text.
						if (sobreEmitido.ModoDeEnvio == Constantes.ProduccionIndicator)
						{
							string directorio = UcfeInfo.Settings.SobresDgiSaveDirectory;
							if (String.IsNullOrEmpty(directorio))
								throw new ApplicationException("El campo Directorio de sobres DGI en el servidor  (sobresDgiSaveDirectory) es obligatorio y no está seteado");
							if (!Directory.Exists(directorio))
							{
								Directory.CreateDirectory(directorio);
							}
							// The day folder name is not zero-padded, while the file name below
							// is. Month 3 and day 5 give "-3-5" in the folder name but "0305" in
							// the file name.
							directorio = Path.Combine(directorio, string.Format("{0}-{1}-{2}", sobreEmitido.FechaHoraSobre.Year, sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day));
							if (!Directory.Exists(directorio))
							{
								Directory.CreateDirectory(directorio);
							}

							// File.Create overwrites any existing file with the same emitter RUC,
							// day and envelope Id.
							using (
								var salida =
									File.Create(string.Format("{0}/{1}-{2:0000}{3:00}{4:00}-{5}.xml", directorio,
										sobreEmitido.RucEmisor, sobreEmitido.FechaHoraSobre.Year,
										sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day,
										sobreEmitido.Id)))
							{
								salida.Write(result, 0, result.Length);
								// Flush it.
								salida.Flush();
								salida.Close();
							}
						}
					
						// The same bytes that were written to disk are decoded as UTF-8 for the
						// return value.
						return Encoding.UTF8.GetString(result);
					}
		/// <summary>
		/// Counterpart for envelopes sent to a receiving company. Each CFE is wrapped in a new CFE
		/// element in XmlUtils.DgiNamespace, with an Adenda element after it when an addendum
		/// exists. Disk copies go into a folder per receptor RUT and then a day folder.
		/// </summary>
		public static string EnvelopeCfeReceptor(SobreEmitido sobreEmitido, CfeAdenda[] cfeList, byte[] certificate)
		{
			if (sobreEmitido.EsEnvioADgi)
				throw new Trx.Exceptions.BugException();

			var envioCFE = new EnvioCFE_entreEmpresas
			{
				Caratula = new EnvioCFE_entreEmpresasCaratula
				{
					RutReceptor = sobreEmitido.RutReceptor,
					RUCEmisor = sobreEmitido.RucEmisor,
					Idemisor = sobreEmitido.Id.ToString(CultureInfo.InvariantCulture),
					CantCFE = cfeList != null ? cfeList.Length.ToString(CultureInfo.InvariantCulture) : "0",
					Fecha = sobreEmitido.FechaHoraSobre
				}
			};

			EnvioCFE_entreEmpresas firmado = envioCFE;
			firmado.Caratula.X509Certificate = certificate;

			var config = new XmlWriterSettings {Encoding = new UTF8Encoding(false)};
			var serializer = new XmlSerializer(typeof (EnvioCFE_entreEmpresas));
			var tmpDocument = new System.Xml.XmlDocument();

			using (var ms = new MemoryStream())
			using (var writer = XmlWriter.Create(ms, config))
			{
				serializer.Serialize(writer, firmado);
				tmpDocument.LoadXml(config.Encoding.GetString(ms.ToArray()));
			}

			if (cfeList != null)
			{
				foreach (CfeAdenda cfe in cfeList)
				{
					XmlNode cfeNode = tmpDocument.CreateNode(XmlNodeType.Element, "CFE", XmlUtils.DgiNamespace);
					cfeNode.AppendChild(tmpDocument.ImportNode(cfe.CfeDocument.DocumentElement, true));

					if (cfe.Adenda != null)
					{
						XmlNode adendaNode = tmpDocument.CreateNode(XmlNodeType.Element, "Adenda", XmlUtils.DgiNamespace);
						// InnerText escapes markup, so an addendum containing '<' is stored as
						// text and not as child elements.
						adendaNode.InnerText = cfe.Adenda;
						cfeNode.AppendChild(adendaNode);
					}
											
					if (tmpDocument.DocumentElement != null)
						tmpDocument.DocumentElement.AppendChild(cfeNode);
				}
			}

			var streamDocumento = new MemoryStream();
			using (var writer = XmlWriter.Create(streamDocumento, config))
				tmpDocument.Save(writer);

			var result = streamDocumento.ToArray();


			if (sobreEmitido.ModoDeEnvio == Constantes.ProduccionIndicator)
			{
				string directorio = UcfeInfo.Settings.SobresReceptoresSaveDirectory;
				if (String.IsNullOrEmpty(directorio))
					throw new ApplicationException("El campo Directorio de sobres a receptores en el servidor  (sobresReceptoresSaveDirectory) es obligatorio y no está seteado");
				if (!Directory.Exists(directorio))
					Directory.CreateDirectory(directorio);
				// RutReceptor becomes a path segment, so Path.Combine throws if it is null.
				directorio = Path.Combine(directorio, sobreEmitido.RutReceptor);
				if (!Directory.Exists(directorio))
				{
					Directory.CreateDirectory(directorio);
				}
				directorio = Path.Combine(directorio, string.Format("{0}-{1}-{2}", sobreEmitido.FechaHoraSobre.Year, sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day));
				if (!Directory.Exists(directorio))
					Directory.CreateDirectory(directorio);

				using (
					var salida =
						File.Create(string.Format("{0}/{1}-{2:0000}{3:00}{4:00}-{5}.xml", directorio,
							sobreEmitido.RucEmisor, sobreEmitido.FechaHoraSobre.Year,
							sobreEmitido.FechaHoraSobre.Month, sobreEmitido.FechaHoraSobre.Day, sobreEmitido.Id)))
				{
					salida.Write(result, 0, result.Length);
					// Flush it.
					salida.Flush();
					salida.Close();
				}
			}

			return Encoding.UTF8.GetString(result);
		}
		/// <summary>
		/// Serializes the acknowledgment, signs the DOM with the certificate holder obtained for
		/// the company, and returns the signed bytes. PreserveWhitespace keeps the serialized
		/// layout, so the signature covers the exact text that is saved afterwards.
		/// </summary>
		private static byte[] SerializeAndSignMensajeCobranza(ACKCFEdefType_Partes xmlObject, Empresa empresa)
		{
			var config = new XmlWriterSettings {Encoding = new UTF8Encoding(false)};
			var tmpDocument = new System.Xml.XmlDocument {PreserveWhitespace = true};
			var serializer = new XmlSerializer(typeof(ACKCFEdefType_Partes));

			using (var ms = new MemoryStream())
			{
				using (var writer = XmlWriter.Create(ms, config))
				{
					serializer.Serialize(writer, xmlObject);
					tmpDocument.LoadXml(config.Encoding.GetString(ms.ToArray()));
				}
			}

			CertificateManager manager = CertificateManager.GetInstance();
			var handler = manager.GetValidCertificateHolder(empresa);
			try
			{
				handler.SignDocument(tmpDocument, true, null);
			}
			finally
			{
				// The holder is released in finally, so it is returned to the manager even when
				// signing throws.
				manager.ReleaseCertificateHolder(handler);
			}

			var streamDocumento = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(streamDocumento, config))
			{
				tmpDocument.Save(writer);
			}
			return streamDocumento.ToArray();
		}
		/// <summary>
		/// Builds the second response for a received envelope from the CFEs whose state is Aceptado
		/// or Rechazado; CFEs in any other state are skipped and not counted. The signed XML is
		/// stored in XmlSegundaRespuesta, and the method returns nothing.
		/// </summary>
		public static void BuildSobreRecibidoSegundaRespuestaPartes(SobreRecibido sobreRecibido, CfeRecibido[] cfeRecibidos, Empresa empresa)
        { 
			int cantidadComprobantes = cfeRecibidos.Length;

			// A zero CantidadCfeProcesados means no first response was produced, so a second one
			// is treated as a BugException.
			if (sobreRecibido.CantidadCfeProcesados == 0)
				throw new Trx.Exceptions.BugException(String.Format("Nueva respuesta de un sobre pero no se habia recibido nada de forma inicial, SobreRecibido.Id = {0}", sobreRecibido.Id));
			
            string canttotal_cfe_sobre = sobreRecibido.CantidadComprobantes.ToString(CultureInfo.InvariantCulture);
			// FecHRecibido and, later, Tmst are rebuilt from their parts to drop the fractions of
			// a second while keeping Kind. IDReceptor repeats the envelope Id, and the count
			// fields hold "0" until they are filled after the loop.
			var xmlObject = new ACKCFEdefType_Partes
			{
				Caratula = new ACKCFEdefType_PartesCaratula
				{
					RUCReceptor = sobreRecibido.RutReceptor,
					RUCEmisor = sobreRecibido.RucEmisor,
					IDRespuesta = sobreRecibido.Id.ToString(CultureInfo.InvariantCulture),
					NomArch = sobreRecibido.FileName,
					FecHRecibido = new DateTime(sobreRecibido.FechaHoraAlta.Year,sobreRecibido.FechaHoraAlta.Month, sobreRecibido.FechaHoraAlta.Day, sobreRecibido.FechaHoraAlta.Hour, sobreRecibido.FechaHoraAlta.Minute,sobreRecibido.FechaHoraAlta.Second,sobreRecibido.FechaHoraAlta.Kind),
					
					IDEmisor = sobreRecibido.IdEmisor.ToString(CultureInfo.InvariantCulture),
					IDReceptor = sobreRecibido.Id.ToString(CultureInfo.InvariantCulture),
					CantenSobre = canttotal_cfe_sobre,
					CantResponden =  "0",
					CantCFCAceptados = "0",
					CantCFCObservados = "0",
					CantOtrosRechazados = "0"
				}
			};

			ACKCFEdefType_Partes firmado = xmlObject;

			int cantidadComprobantesAceptados = 0;
			int cantidadComprobantesRechazados = 0;

			List<ACKCFEdefType_PartesACKCFE_Det> aCKCFE_Det = new List<ACKCFEdefType_PartesACKCFE_Det>();

			for(int i = 0; i < cantidadComprobantes; i++)
            {
                if (cfeRecibidos[i].Estado == EstadoCfeRecibido.Aceptado ||
                   cfeRecibidos[i].Estado == EstadoCfeRecibido.Rechazado)
				{
                    // Every decided CFE needs FechaFirma, because it becomes the required TmstCFE
                    // of its detail.
                    if (!cfeRecibidos[i].FechaFirma.HasValue)
                        throw new Trx.Exceptions.BugException();

					ACKCFEdefType_PartesACKCFE_Det det = new ACKCFEdefType_PartesACKCFE_Det
					{
						Nro_ordinal = cfeRecibidos[i].Ordinal.ToString(CultureInfo.InvariantCulture),
						TipoCFE = XmlUtils.ConvertXmlCfeTypes(cfeRecibidos[i].TipoCfe),
						TipoCFESpecified = true,
						Serie = cfeRecibidos[i].Serie.Trim(),
						NroCFE = cfeRecibidos[i].Numero.ToString(CultureInfo.InvariantCulture),
						FechaCFE = cfeRecibidos[i].FechaComprobante,
						FechaCFESpecified = true,
						TmstCFE = cfeRecibidos[i].FechaFirma.Value,
						TmstCFESpecified = true
					};

					if (cfeRecibidos[i].Estado == EstadoCfeRecibido.Aceptado)
					{
						cantidadComprobantesAceptados++;
						det.Estado = ACKCFEdefType_PartesACKCFE_DetEstado.AE;
					}
					else if (cfeRecibidos[i].Estado == EstadoCfeRecibido.Rechazado)
					{
						cantidadComprobantesRechazados++;
						det.Estado = ACKCFEdefType_PartesACKCFE_DetEstado.BE;

						// Rejection reasons are optional; without them, a BE detail carries no
						// MotivosRechazoCF. Glosa is derived from both the stored reason and the
						// stored glosa.
						if (cfeRecibidos[i].MotivosRechazo != null && cfeRecibidos[i].MotivosRechazo.Count > 0)
						{
							MotivoRechazoCfeRecibido[] lstRechazos = cfeRecibidos[i].MotivosRechazo.ToArray();
							RechazoCFE_PartesType[] lstXmlRechazos = new RechazoCFE_PartesType[lstRechazos.Length];
							// The array is attached before it is filled; the loop writes into this
							// same array, so det sees every entry.
							det.MotivosRechazoCF = lstXmlRechazos;
							for (int j = 0; j < lstXmlRechazos.Length; j++)
							{
								lstXmlRechazos[j] = new RechazoCFE_PartesType
								{
									Motivo = XmlUtils.GetRechazoCfePartesTypeMotivo(lstRechazos[j].Motivo),
									Glosa = XmlUtils.GetRechazoCfePartesTypeGlosa(lstRechazos[j].Motivo, lstRechazos[j].Glosa)
								};
								lstXmlRechazos[j].Detalle = lstRechazos[j].Detalle;
							}
						}
					}
					aCKCFE_Det.Add(det);
				}
			
            }

			
			firmado.ACKCFE_Det = aCKCFE_Det.ToArray();

			firmado.Caratula.CantCFEAceptados = cantidadComprobantesAceptados.ToString(CultureInfo.InvariantCulture);
			firmado.Caratula.CantCFERechazados = cantidadComprobantesRechazados.ToString(CultureInfo.InvariantCulture);

			
			// CantResponden is accepted plus rejected. For example, 3 accepted and 1 rejected give
			// "4", even if CantenSobre is 6. CantOtrosRechazados keeps the "0" from the
			// initializer.
			firmado.Caratula.CantResponden = (cantidadComprobantesAceptados + cantidadComprobantesRechazados).ToString(CultureInfo.InvariantCulture);

			firmado.Caratula.CantCFCAceptados = "0";
			firmado.Caratula.CantCFCObservados = "0";
			DateTime tmst = DateTime.Now;
			firmado.Caratula.Tmst = new DateTime(tmst.Year, tmst.Month, tmst.Day, tmst.Hour, tmst.Minute, tmst.Second, tmst.Kind);

			// Decoding with Encoding.UTF8 matches the UTF-8 without a byte-order mark that was
			// used to write the signed bytes.
			sobreRecibido.XmlSegundaRespuesta = Encoding.UTF8.GetString(SerializeAndSignMensajeCobranza(firmado, empresa));

		}
	}
}
