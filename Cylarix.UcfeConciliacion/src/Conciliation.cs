/*
 * Reconciles lists of CFE read from pipe-delimited input files against the matching records in
 * UCFE, then writes the differences as a report text file and a CSV file and queues both as mail
 * attachments. BeginProc drives the run. It works out the period and the mode (sent, received, or
 * received from DGI) from the request parameters and lists the input files. For each file it
 * parses the lines, fetches the UCFE side through GetUcfeConciliations, compares both sides with a
 * presence comparer, and moves the file to a processed or error folder with MoveFile. The mode
 * flags, the period, the pending days and the growing report strings all live in fields, and the
 * report strings are only ever appended to, so a second call on the same instance builds on what
 * the first one left. Test mode and license mode return before any file is compared.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Globalization;
using Trx.Logging;
using BelreVex.Cfe.Common;
using System.Web;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Resources;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.Common.Exportation;
using System.Configuration;

namespace Cylarix.UcfeConciliacion
{
	public class Conciliation
	{
		/// <summary>
		/// Format of the id and periodo parameters: a four-digit year followed by a two-digit month
		/// and a two-digit day, with no separators.
		/// </summary>
		private const string DateFormat = "yyyyMMdd";
		/// <summary>
		/// Input files are opened as sourcePath plus the file name by plain concatenation, so the
		/// value must end with a directory separator.
		/// </summary>
		private string sourcePath;
		private string currentFileName; // Nombre del archivo a utilizar
		/// <summary>
		/// The setting keys below are chosen per mode in BeginProc and turned into folder paths by
		/// GetSetting only when they are used.
		/// </summary>
		private string sourceSetting;
		private string processedSetting;
		private string errorSetting;
		private bool isReceived; // Recibidos
		private bool isReceivedFromDgi; // Recibidos desde DGI
		private string reportSetting;
		private string ucfePath; // UCFE
		/// <summary>
		/// CSV header. BeginProc appends a mode column and replaces the RUCEMISOR placeholder, then
		/// appends the rows for each file.
		/// </summary>
		private string csvReport = "Comprobante|Sucursal|Caja|Serie|Numero|TipoMoneda|MontoExportacionYAsimilados|MontoImpuestoPercibido|MontoIvaEnSuspenso|MontoNetoIvaTasaMinima|MontoNetoIvaTasaBasica|MontoNetoIvaOtraTasa|TotalIvaTasaMinima|TotalIvaTasaBasica|TotalIvaOtraTasa|MontoTotal|TotalMontoRetenido|MontoNoFacturable|MontoNoGravado|FechaEmision";
		/// <summary>
		/// Report text. It gets a period header, then one section per file, then the failed files
		/// and the pending days.
		/// </summary>
		private string report = "TipoComprobante|SucursalId|CajaId|Serie|Numero|TipoMoneda|MontoExportacionYAsimilados|MontoImpuestoPercibido|MontoIvaEnSuspenso|MontoNetoIvaTasaMinima|MontoNetoIvaTasaBasica|MontoNetoIvaOtraTasa|TotalIvaTasaMinima|TotalIvaTasaBasica|TotalIvaOtraTasa|MontoTotal|TotalMontoRetenido|MontoNoFacturable|MontoNoGravado|FechaEmision|Sentido|RucRecibo|RUCemisor|Motivo|XMLCFEvs|XMLOriginals";
		private string skippedErrors = "";
		private DateTime periodStart; // Inicio del período
		private DateTime periodEnd; // Fin del período
		/// <summary>
		/// Filled with every day of the period. Days are removed as files cover them and when UCFE
		/// has no sent CFE signed on them. The days left over are reported as missing. The list is
		/// only built when no external filter is given.
		/// </summary>
		private List<DateTime> pendingDays; // Días en el período que no tienen archivos de inercambio
		/// <summary>
		/// Kept in a field so that the per-file catch can close whichever reader was open when the
		/// failure happened.
		/// </summary>
		private TextReader reader = null;

		public Conciliation()
		{

		}

		/// <summary>
		/// Comienza el procesamiento a partir de la recepción de un web request.
		/// </summary>
		/// <param name="parms">Parámetros de conciliación.</param>
		/// <param name="log">Logger a utilizar.</param>
		public Boolean BeginProc(Dictionary<string, string> parms, ILogger log, string identificador = null, string domain = null, CfeEmitidoFilter filtroExterno = null, string mailTo = null)
		{
			// Returns true only when no file had differences or errors and no day is left pending.
			// correcto becomes true on any of those, and the result is its negation. Exceptions
			// that reach the outer catch are rethrown for batch calls (no identificador) and for
			// external filters; for web requests they become false.
			try
			{
				log.Info("Comienzo");
				string log_filename = "";
				// With an identificador the empresa parameter is required. It prefixes the output
				// folder names, so characters that are invalid in file names are rejected before
				// any path is built.
				if (!string.IsNullOrEmpty(identificador))
				{
					if (parms["empresa"].IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
						throw new ArgumentException("El parámetro `empresa` contiene caracteres no válidos.");
					log_filename = parms["empresa"] + "_";
					// Web requests that have neither an external filter nor the DGI flag need the
					// web WCF factory, installed only if not already present, and an HttpContext
					// built for the given domain.
					if (filtroExterno == null && !(parms.Keys.Contains("recibidosDGI") && (parms["recibidosDGI"] == etiquetas.true_string)))
					{
						var factory = BelreVex.Cfe.Common.Services.ServicesFactoryProvider.Factory as WebWcfServicesFactory;
						if (factory == null)
							ServicesFactoryProvider.Factory = new WebWcfServicesFactory();
						System.Web.HttpContext.Current = Utils.FakeHttpContext(domain);
					}

				}
				else
				{
					// Batch runs always replace the factory with the plain WCF one.
					ServicesFactoryProvider.Factory = new WcfServicesFactory();
				}

				// The period is only resolved without an external filter. With one, periodStart
				// and periodEnd keep their defaults and pendingDays stays null.
				if (filtroExterno == null)
				{
					if (parms.ContainsKey("id"))
					{
						// id names a single day. On a bad value TryParseExact sets
						// DateTime.MinValue instead of throwing, so the period becomes that one
						// day.
						DateTime.TryParseExact(parms["id"], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out periodStart);
						DateTime.TryParseExact(parms["id"], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out periodEnd);
					}
					else if (parms.ContainsKey("periodo"))
					{
						// periodo holds "start|end", both in DateFormat. A missing end part
						// throws, and the outer catch handles it.
						periodStart = DateTime.ParseExact(parms["periodo"].Split('|')[0], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
						periodEnd = DateTime.ParseExact(parms["periodo"].Split('|')[1], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
					}
					else if (parms.ContainsKey("dia"))
					{
						// dia counts days back, ending yesterday. If today is day 10 and dia is 3,
						// the end is day 9 and the start is 9 - 3 + 1 = day 7, which covers days
						// 7, 8 and 9.
						periodEnd = DateTime.Today.AddDays(-1);
						periodStart = periodEnd.AddDays((int.Parse(parms["dia"]) * -1) + 1);
					}
					else if (parms.ContainsKey("mes"))
					{
						// mes counts whole months before the current one. On day 15 of month M
						// with mes 2, the end first becomes day 1 of M, the start becomes day 1 of
						// M-2, and the end then moves back to the last day of M-1.
						periodEnd = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
						periodStart = periodEnd.AddMonths(int.Parse(parms["mes"]) * -1);
						periodEnd = periodEnd.AddDays(-1);
					}
					else
					{
						throw new Exception("No se indicó el período de conciliación. Debe indicar uno de los siguientes parámetros: `periodo` o `id` o `dia` o `mes`");
					}
					// Tomo el intervalo de días sin procesar.
					pendingDays = new List<DateTime>();
					// Adds one entry per calendar day with both ends included. An end before the
					// start leaves the list empty.
					DateTime dia = periodStart;
					while (dia <= periodEnd)
					{
						pendingDays.Add(dia);
						dia = dia.AddDays(1);
					}
				}
				// Ruta de los archivos a conciliar.
				if (parms.ContainsKey("salida"))
				{
					// salida replaces the configured input folder but sets no mode flags. On a new
					// instance they are false, so the run takes the sent path.
					sourcePath = parms["salida"];
				}
				else
				{
					isReceivedFromDgi = false;
					isReceived = false;
					// The pt_sentido key and the key the two-letter prefix reads must both be
					// present, or the indexer throws. Either flag set to true selects received CFE
					// from an ERP file. recibidosDGI selects received from DGI. Anything else
					// selects sent. Each mode picks its own source, processed, error and report
					// setting keys.
					if ((parms[etiquetas.pt_sentido] == etiquetas.true_string) || (parms[et.pt_aceptados_dgi] == etiquetas.true_string))
					{
						isReceived = true;
						sourceSetting = etiquetas.YY_ERP;
						processedSetting = etiquetas.rt_rta_erp;
						errorSetting = etiquetas.rt_erp_rta;
						reportSetting = etiquetas.erp_in;
					}
					else if (parms.Keys.Contains("recibidosDGI") && (parms["recibidosDGI"] == etiquetas.true_string))
					{
						isReceivedFromDgi = true;
						sourceSetting = etiquetas.rt_erp_rta;
						processedSetting = etiquetas.rt_rta_erp;
						errorSetting = etiquetas.YY_ERP;
						reportSetting = etiquetas.dgi_in;
					}
					else
					{
						sourceSetting = etiquetas.erp_rta;
						processedSetting = etiquetas.rta_out;
						errorSetting = etiquetas.out_rta;
						reportSetting = etiquetas.erp_in;
					}
					sourcePath = GetSetting(sourceSetting).ToString();
				}
				// Verifico si hay que realizar pruebas de captura de errores.
				if (parms[etiquetas.pt_sleep] == etiquetas.true_string)
				{
					List<CFEConciliation> ret = GetUcfeConciliations(parms, periodStart, periodEnd, log, filtroExterno);
					return true;
				}
				// Obtengo la lista de archivos a analizar.
				List<string> lista_archivos = GetFileList(identificador, filtroExterno != null);
				// Realizo chequeo de licencias.
				if (parms[etiquetas.pt_licencias] == etiquetas.true_string)
				{
					SendLicenseReport(parms);
					return true;
				}

				// Appends the direction column label. The RUC placeholder is then replaced by the
				// received column set or the ERP column set.
				if (parms.Keys.Contains("recibidosDGI") && (parms["recibidosDGI"] == etiquetas.true_string))
					csvReport += etiquetas.rt_in_ucfe_erp;
				else
					csvReport += etiquetas.rt_out_erp_ucfe;
				if (isReceived || isReceivedFromDgi)
					csvReport = csvReport.Replace(etiquetas.RUCEMISOR, etiquetas.RUC_CAMPOS);
				else
					csvReport = csvReport.Replace(etiquetas.RUCEMISOR, etiquetas.RUC_CAMPOS_ERP);

				// The period header is only written without an external filter. Runs that are not
				// from DGI get the document title; DGI runs get the sent-style title.
				report += filtroExterno == null ? String.Format(etiquetas.errores_rt_header + (!isReceivedFromDgi ? etiquetas.doc_title_break + etiquetas.errores_rt_header_title : etiquetas.sent_title_break +
					etiquetas.errores_uy_header_title), this.periodStart, this.periodEnd) : "";

				if (lista_archivos.Count > 0)
				{
					// DGI runs skip the file count and the column header line.
					if (!isReceivedFromDgi)
					{
						if (lista_archivos.Count == 1)
							report += String.Format(etiquetas.errores_rt_cant_single);
						else
							report += String.Format(etiquetas.errores_rt_cant, lista_archivos.Count);

						report += etiquetas.break1 + GetSetting(etiquetas.errores_rt_headerb);
					}
					log.Debug(string.Format(etiquetas.rt_result, lista_archivos.Count, sourcePath));
				}
				else
				{
					// With no input files, the CSV header is replaced entirely by a line naming
					// the folder, and the same line goes into the report.
					this.csvReport = String.Format(etiquetas.rt_diferencias_header, sourcePath);
					report += String.Format(etiquetas.rt_diferencias_header, sourcePath);
					log.Debug(String.Format(etiquetas.rt_single_result, sourcePath));
				}
				this.csvReport += etiquetas.break1;
				bool correcto = false;

				// Relaciono los datos por fecha y los escribo a un archivo.
				foreach (string filename in lista_archivos)
				{
					// Each file is handled on its own. A failure moves only that file to the error
					// folder and the loop goes on, unless an external filter is set.
					try
					{
						// GetFileList returns names without their extension, so the extension is
						// added back here.
						this.currentFileName = filename + etiquetas.ext;
						log.Debug(etiquetas.rt_filename + currentFileName);

						// Leo el archivo en formato flat y cargo los datos.
						reader = new StreamReader(sourcePath + currentFileName);
						// Lines are read until the first empty line or the end of the file, so
						// anything after a blank line is ignored.
						var linea = reader.ReadLine();
						var lista = new List<CFEConciliation>();
						while (!string.IsNullOrEmpty(linea))
						{
							CFEConciliation c = null;
							if (isReceived)
							{
								// Each line is split on '|' and parsed by mode. Sent entries also
								// get the company RUC, taken from the empresa parameter or else
								// from the empresa setting.
								c = ReceivedCFEConciliation.GetNewReceivedCFEFromErp(linea.Split('|'), parms[et.pt_aceptados_dgi] == etiquetas.true_string);
							}
							else if (isReceivedFromDgi)
							{
								c = ReceivedCFEFromDGIConciliation.GetNewReceivedCFEFromDgi(linea.Split('|'));
							}
							else
							{
								c = SentCFEConciliation.GetNewSentCFEFromErp(linea.Split('|'));
								string ruc = parms.ContainsKey("empresa") ? parms["empresa"] : GetSetting(etiquetas.empresa).ToString();
								((SentCFEConciliation)c).RucEmisor = ruc;
							}
							lista.Add(c);
							linea = reader.ReadLine();
						}
						reader.Close();
						log.Info(etiquetas.rt_header);
						DateTime? minDate = null, maxDate = null;
						// An empty file that is not from DGI and has no external filter goes
						// straight to the processed folder with no report section. Its days stay
						// pending.
						if ((!isReceivedFromDgi) && (lista.Count == 0) && (filtroExterno == null))
						{
							MoveFile(currentFileName, sourcePath, GetSetting(processedSetting) + log_filename);
							continue;
						}
						else if ((filtroExterno == null) && (lista.Count > 0))
						{
							// The signing dates in the file bound the UCFE query. For example,
							// lines signed on days 3 to 5 are compared with UCFE CFE signed from
							// day 3 to day 5, and those days are later cleared from pendingDays.
							minDate = lista.Min(cd => cd.Fecha_Firma);
							maxDate = lista.Max(cd => cd.Fecha_Firma);
							log.Debug("FirstDate: " + minDate);
							log.Debug("LastDate: " + maxDate);
						}
						var cfeDGIlist = new List<CFEConciliation>();
						// When cfe_ucfe names a file, the UCFE side is read from that file inside
						// the ucfe_out folder instead of being queried. PathWithin rejects names
						// that resolve outside that folder.
						if (parms.ContainsKey(etiquetas.cfe_ucfe))
						{
							ucfePath = GetSetting(etiquetas.ucfe_out).ToString();
							reader = new StreamReader(PathWithin(ucfePath, parms[etiquetas.cfe_ucfe]));
							var linea_rd = reader.ReadLine();
							var empresa_rd = parms.ContainsKey("empresa") ? parms["empresa"] : GetSetting(etiquetas.empresa).ToString();
							while (!string.IsNullOrEmpty(linea_rd))
							{
								cfeDGIlist.Add(SentCFEConciliation.GetNewSentCFEFromUcfe(linea_rd.Split('|'), empresa_rd ?? "219999990019"));
								linea_rd = reader.ReadLine();
							}
							reader.Close();
						}
						else if (isReceivedFromDgi)
						{
							// DGI runs query the whole periodo whatever dates the file holds, so
							// periodo is required here. Without it the lookup throws and the file
							// goes to the error folder.
							minDate = DateTime.ParseExact(parms["periodo"].Split('|')[0], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
							maxDate = DateTime.ParseExact(parms["periodo"].Split('|')[1], DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
							cfeDGIlist = GetUcfeConciliations(parms, minDate, maxDate, log, filtroExterno);
						}
						else
							cfeDGIlist = GetUcfeConciliations(parms, minDate, maxDate, log, filtroExterno);

						log.Debug(etiquetas.cfeDGIlist_cant + cfeDGIlist.Count);
						log.Debug(etiquetas.entradaDatos_cant
							+ (isReceivedFromDgi ? etiquetas.con_guion : etiquetas.sin_guion)
							+ etiquetas.cant + lista.Count);

						log.Debug(etiquetas.iniciandoComparacion);
						if (isReceived || isReceivedFromDgi)
						{
							// The accepted and blocked emisor parameters are comma-separated lists
							// and filter only the UCFE side. Both sides are sorted by the same
							// keys so that the later steps, which pair entries by index, line up.
							cfeDGIlist = cfeDGIlist.Where(f => (!parms.ContainsKey(et.pt_emisores_aceptados) || parms[et.pt_emisores_aceptados].Split(',').Contains(f.Emisor))
									&& (!parms.ContainsKey(et.pt_emisores_bloqueados) || !parms[et.pt_emisores_bloqueados].Split(',').Contains(f.Emisor)))
								.OrderBy(cd => cd.Emisor).ThenBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
							lista = lista.OrderBy(cd => cd.Emisor).ThenBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
						}
						else
						{
							// Sent CFE are ordered by type, signing date, serie and number.
							cfeDGIlist = cfeDGIlist.Where(f => (!parms.ContainsKey(et.pt_emisores_aceptados) || parms[et.pt_emisores_aceptados].Split(',').Contains(f.Emisor))
									&& (!parms.ContainsKey(et.pt_emisores_bloqueados) || !parms[et.pt_emisores_bloqueados].Split(',').Contains(f.Emisor)))
								.OrderBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Fecha_Firma).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
							lista = lista.OrderBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Fecha_Firma).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
						}
						log.Info("Comparando comprobantes.");

						// Realizo comparación.
						var comparer = new CFEConciliationPresenceComparer(isReceived || isReceivedFromDgi);

						// Except returns distinct elements in the order of the first list.
						// onlyInOP holds file entries with no UCFE match, and onlyInDGI holds UCFE
						// entries with no file match.
						var onlyInOP = lista.Except(cfeDGIlist, comparer).ToList();
						var onlyInDGI = cfeDGIlist.Except(lista, comparer).ToList();

						var wrongList = new List<CFEConciliation>();
						// Except collapses entries the comparer treats as equal, so each one is
						// expanded back to every matching file line. That way duplicated lines all
						// reach the report.
						foreach (var cfe in onlyInOP)
						{
							wrongList.AddRange(lista.Where(c => comparer.Equals(c, cfe)));
						}
						log.Info("Obteniendo comprobantes coincidentes.");

						// Takes the matched entries from each side. Each list is distinct under
						// the comparer, so every matched CFE appears once in each.
						var correct = lista.Intersect(cfeDGIlist, comparer).ToList();
						var correctdgi = cfeDGIlist.Intersect(lista, comparer).ToList();

						string wrong = "";
						string wrongCsv = "";
						if (wrongList.Count > 0)
						{
							log.Debug(string.Format("Se procede a procesar la lista de Erroneos " + (isReceivedFromDgi ? "DGI" : "ERP") + ". Cantidad: {0}", wrongList.Count));
							// The text section joins the entries' ToString output; the CSV joins
							// their ToStringCsv lines.
							wrong = string.Join(etiquetas.html_break, wrongList);
							wrongCsv = string.Join(etiquetas.break1, wrongList.Select(c => c.ToStringCsv(etiquetas.csv_break)));
						}
						string onlyerp = "";
						string onlyerpCsv = "";
						if (onlyInDGI.Count > 0)
						{
							log.Debug(string.Format("Se procede a procesar la lista de Unicamente ({0}) " + (isReceivedFromDgi ? "DGI" : "ERP"), onlyInDGI.Count));
							onlyerp = string.Join(etiquetas.html_break, onlyInDGI);
							// The CSV rows for entries found on only one side carry a tag naming
							// the direction.
							onlyerpCsv = string.Join(etiquetas.break1, onlyInDGI.Select(c => c.ToStringCsv(etiquetas.msg_cde_error_sep + (isReceivedFromDgi ? etiquetas.rt_in_ucfe_erp : etiquetas.rt_out_erp_ucfe))));
						}

						// Ends the block with a line break so that the next CSV block starts on
						// its own line.
						if (!string.IsNullOrEmpty(onlyerpCsv))
							onlyerpCsv += etiquetas.break1;

						log.Debug(String.Format(etiquetas.rt_upload_errors + (isReceivedFromDgi ? "DGI" : "ERP") + etiquetas.erp_result_cant + etiquetas.break1, correct.Count));
						log.Debug(String.Format(etiquetas.rt_upload_only + (isReceivedFromDgi ? "DGI" : "ERP") + etiquetas.erp_result_only + etiquetas.break1, correctdgi.Count));

						string errores = "";
						string error_csv = "";

						log.Info(etiquetas.ordenando_elementos);
						if (isReceived || isReceivedFromDgi)
						{
							correct = correct.OrderBy(cd => cd.Emisor).ThenBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
							correctdgi = correctdgi.OrderBy(cd => cd.Emisor).ThenBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
						}
						else
						{
							// Matched sent CFE are reordered without the signing date, the same
							// way on both sides.
							correct = correct.OrderBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
							correctdgi = correctdgi.OrderBy(cd => cd.Tipo_CFE).ThenBy(cd => cd.Serie).ThenBy(cd => cd.Numero).ToList();
						}

						// Pairs correct[i] with correctdgi[i], which relies on both lists holding
						// the same CFE in the same order. found counts the pairs whose Equals
						// returns false. MensajeError and MensajeErrorCsv are collected from the
						// UCFE entry of every pair.
						int found = 0;
						for (int i = 0; i <= correctdgi.Count - 1; i++)
						{
							if (!correctdgi[i].Equals(correct[i])) found++;
							errores += correctdgi[i].MensajeError;
							error_csv += correctdgi[i].MensajeErrorCsv;
						}
						log.Debug(String.Format(etiquetas.rt_upload_errors + (isReceivedFromDgi ? "DGI" : "ERP"), found));
						if (!isReceivedFromDgi)
							report += etiquetas.doc_for + currentFileName;

						report += String.Format(etiquetas.doc_cant + (isReceivedFromDgi ? "DGI" : "ERP") + etiquetas.break1, lista.Count, cfeDGIlist.Count);
						// Any collected message marks the run as having differences.
						if (!string.IsNullOrEmpty(errores))
						{
							correcto = true;
							report += etiquetas.doc_reg_diff_found + (isReceivedFromDgi ? etiquetas.rt_in_ucfe_erp : etiquetas.rt_out_erp_ucfe) + etiquetas.NL;
							report += errores;
							report += etiquetas.break1;
						}
						else
						{
							report += etiquetas.doc_not_reg_diff_found + (isReceivedFromDgi ? etiquetas.msg_rt_diff_dgi_not_found : etiquetas.msg_rt_diff_erp_not_found) + etiquetas.break1;
						}

						csvReport += error_csv;
						// Entries found on only one side also mark differences. The CSV receives
						// field messages first, then UCFE-only rows, then file-only rows.
						if (!string.IsNullOrEmpty(onlyerp))
						{
							correcto = true;
							report = report + etiquetas.subtitle_eq + (isReceivedFromDgi ? "DGI" : "ERP") + etiquetas.break1 + onlyerp + etiquetas.break1;
						}
						csvReport += onlyerpCsv;
						if (!string.IsNullOrEmpty(wrong))
						{
							correcto = true;
							report += etiquetas.subtitle_unicamente + wrong + etiquetas.break1;
						}
						csvReport += wrongCsv;

						// Clears every calendar day from minDate to maxDate out of pendingDays.
						// Here minDate comes either from the file or, for DGI runs, from periodo.
						if (filtroExterno == null)
						{
							DateTime dia = minDate.Value;
							while (dia <= maxDate)
							{
								pendingDays.Remove(dia);
								dia = dia.AddDays(1);
							}
						}
						// currentFileName is cleared once the file has been moved.
						MoveFile(currentFileName, sourcePath, GetSetting(processedSetting) + log_filename);
						currentFileName = "";
					}
					catch (Exception e)
					{
						// A failed file counts as a difference. If its name is known, it is moved
						// to the error folder with the company prefix and listed in skippedErrors.
						// With an external filter the exception goes on to the outer catch, which
						// rethrows it.
						correcto = true;
						if (!string.IsNullOrEmpty(currentFileName))
						{
							log.Error(etiquetas.rt_header_error_file + currentFileName + etiquetas.msg_rt_header_error_end + e.Message + e.StackTrace);
							// Cierro el archivo
							if (reader != null)
								reader.Close();
							MoveFile(currentFileName, sourcePath, GetSetting(errorSetting) + log_filename);

							if (string.IsNullOrEmpty(skippedErrors))
							{
								skippedErrors = "Archivos con errores: ";
							}
							skippedErrors += currentFileName + etiquetas.msg_rt_header_error_end;
						}
						log.Error(e.Message + etiquetas.msg_cde_error_sep + e.StackTrace);
						if (filtroExterno != null)
						{
							throw;
						}
					}
				}
				if (!string.IsNullOrEmpty(skippedErrors))
					report += skippedErrors;
				Empresa empresa = Empresa.Get(parms.ContainsKey("empresa") ? parms["empresa"] : GetSetting(etiquetas.empresa).ToString());
				// Runs with an external filter and DGI runs skip the pending-day check and the
				// mail; they only write the report files.
				var reservada = filtroExterno != null || isReceivedFromDgi;
				if (!reservada)
				{
					// Walks backwards so that removing an entry does not shift the indexes still
					// to be visited. Each pending day is queried for sent CFE signed that day, one
					// result at most. Days with none in UCFE are dropped because there is nothing
					// to reconcile.
					for (int i = this.pendingDays.Count - 1; i >= 0; i--)
					{
						CfeEmitidoFilterBySignDate filtro = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterBySignDate();
						filtro.FechaFirmaFrom = pendingDays[i];
						filtro.FechaFirmaTo = pendingDays[i];
						filtro.IdEmpresa = empresa.Id;
						int cant_CFE;
						List<CfeEmitido> ls = CfeEmitido.GetWithFilterBySignDateFirst(filtro, 1, out cant_CFE);
						if (cant_CFE == 0)
						{
							pendingDays.Remove(pendingDays[i]);
						}
					}
					// The days left have CFE in UCFE but no file covered them. They are listed and
					// counted as a difference.
					if (pendingDays.Count > 0)
					{
						correcto = true;
						report += etiquetas.missing_emisores_days;
						string days = "";
						foreach (DateTime day in pendingDays)
						{
							days += string.Format(etiquetas.html_break + " {0} ", day);
						}
						report += days;
					}
				}
				report += etiquetas.break1;

				// The report folder is the mode's report setting plus the company prefix, and it
				// is created if it is missing.
				if (!System.IO.Directory.Exists(GetSetting(reportSetting) + log_filename))
				{
					// Si no existe el path informado lo creo.  
					System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(GetSetting(reportSetting) + log_filename);
				}
				// The name prefix marks received or sent runs. A document type filter adds the
				// CfeTypes name, or the number when the value is not a defined member.
				string log_reporte_filename = (isReceived || isReceivedFromDgi) ? "reporte_r_" : "reporte_";
				if (parms.ContainsKey(etiquetas.pt_tipo_doc))
					log_reporte_filename += string.Format("{0}_", (CfeTypes)int.Parse(parms[etiquetas.pt_tipo_doc]));
				string reportName;
				// Batch runs name the report from the folder, the period and the prefix. Web runs
				// use identificador, and add ".html" only when there is no external filter and the
				// run is not from DGI.
				if (string.IsNullOrEmpty(identificador))
				{
					reportName = String.Format(etiquetas.report_name_date, GetSetting(reportSetting) + log_filename, this.periodStart, this.periodEnd, log_reporte_filename);
				}
				else
				{
					reportName = string.Format(etiquetas.report_name_2, (GetSetting(reportSetting) + log_filename), identificador, (filtroExterno == null ? (isReceivedFromDgi ? "" : ".html") : ""));
				}
				using (StreamWriter wr = new System.IO.StreamWriter(reportName))
				{
					wr.WriteLine(report);
				}
				// The CSV is written next to the report, with the html extension swapped for the
				// csv one.
				using (StreamWriter wr = new System.IO.StreamWriter(reportName.Replace(etiquetas.htmlExt, etiquetas.csvExt)))
				{
					wr.WriteLine(csvReport);
				}
				if (!reservada)
				{
					// Both files are read back from disk as attachments, and the mail is queued
					// for the company. mailTo replaces the recipients when it is given.
					var htmlContent = File.ReadAllBytes(reportName);
					AdjuntoNotificacionMail htmlAttachment = new AdjuntoNotificacionMail()
					{
						Content = htmlContent,
						Name = (filtroExterno == null ? Path.GetFileName(reportName) : etiquetas.html_rt_name)
					};
					var csvContent = File.ReadAllBytes(reportName.Replace(etiquetas.htmlExt, etiquetas.csvExt));
					AdjuntoNotificacionMail csvAttachment = new AdjuntoNotificacionMail()
					{
						Content = csvContent,
						Name = filtroExterno == null ? String.Format(etiquetas.csv_rt_name, this.periodStart, this.periodEnd) : etiquetas.csv_rt_name_single
					};

					string subject, body;
					// The subject and body depend on whether any input file existed and whether
					// differences were found.
					if (lista_archivos.Count > 0)
					{
						subject = filtroExterno != null ? String.Format(etiquetas.mail_subj_send_specific2, (correcto ? etiquetas.only_diff : etiquetas.full_proc), empresa.NombreFantasia, log_reporte_filename) : String.Format(etiquetas.mail_subj_send, this.periodStart, this.periodEnd, correcto ? etiquetas.only_diff : etiquetas.full_proc, empresa.NombreFantasia, log_reporte_filename);
						body = String.Format(etiquetas.mail_mess_send, DateTime.Now, correcto ? etiquetas.doc_col_diff : etiquetas.doc_col_full_proc);
					}
					else
					{
						subject = filtroExterno != null ? String.Format(etiquetas.mail_subj_send_specific, empresa.NombreFantasia, log_reporte_filename) : String.Format(etiquetas.mail_subj_send_some_files, this.periodStart, this.periodEnd, empresa.NombreFantasia, log_reporte_filename);
						body = String.Format(etiquetas.mail_mess_send_some_files, DateTime.Now);
					}

					NotificacionMail m = new NotificacionMail(subject, body);
					m.IdEmpresa = empresa.Id;
					if (mailTo != null)
						m.MailTo = mailTo;
					log.Info(etiquetas.intentando_enviar_mail);
					m.Insert(false, new List<AdjuntoNotificacionMail>() { htmlAttachment, csvAttachment });
				}
				return !correcto;
			}
			catch (Exception e)
			{
				// Logs the error. Batch calls and external-filter calls rethrow it; web requests
				// get false.
				log.Error(etiquetas.print_edit_eq_, e);
				if ((null == identificador) || (null != filtroExterno))
					throw;
				return false;
			}
		}

		/// <summary>
		/// Returns the UCFE-side entries for the current mode. With an external filter, that filter
		/// picks the records and only the company RUC is taken from it. Without one, the dates are
		/// widened to whole days and the company id is looked up from the RUC. Only a compressed
		/// export result is parsed; any other result type returns an empty list.
		/// </summary>
		List<CFEConciliation> GetUcfeConciliations(Dictionary<string, string> parms, DateTime? fecha_from, DateTime? fecha_to, ILogger log, BelreVex.Cfe.Common.Entities.CfeEmitidoFilter filtroExterno)
		{
			List<CFEConciliation> lista_cfe_dgi = new List<CFEConciliation>();

			CfeTypes? ctype = null;
			int idEmpresa = 0;
			DateTime? fromDate = null;
			DateTime? toDate = null;
			// The company RUC comes from the parameter or else the setting. For sent CFE it is
			// passed to each parsed entry.
			string rutAdquirente = parms.ContainsKey("empresa") ? parms["empresa"] : GetSetting(etiquetas.empresa).ToString();
			if (filtroExterno == null)
			{
				// Without an external filter both dates must have values. For example, day 3 to
				// day 5 becomes 00:00:00 on day 3 to 23:59:59 on day 5.
				fromDate = new DateTime(fecha_from.Value.Year, fecha_from.Value.Month, fecha_from.Value.Day, 0, 0, 0);
				toDate = new DateTime(fecha_to.Value.Year, fecha_to.Value.Month, fecha_to.Value.Day, 23, 59, 59);
				if (parms.ContainsKey(etiquetas.pt_tipo_doc))
					ctype = (CfeTypes)int.Parse(parms[etiquetas.pt_tipo_doc]);
				idEmpresa = BelreVex.Cfe.Common.Entities.Empresa.Get(rutAdquirente).Id;
			}
			else
			{
				rutAdquirente = BelreVex.Cfe.Common.Entities.Empresa.Get(filtroExterno.IdEmpresa).Rut;
			}
			ResultadoExportacion res = null;
			if (isReceived || isReceivedFromDgi)
			{
				log.Info("Obtengo las conciliaciones de cfes recibidos");

				// The export is pipe-separated, has no header line and is compressed, so it comes
				// back as the compressed result handled below.
				ParametrosExportacion parametrosExportacion = new ParametrosExportacion()
				{
					SeparadorCampos = '|',
					PrimeraLineaConEncabezado = false,
					ComprimirResultado = true
				};

				BelreVex.Cfe.Common.Exportation.CfeRecibidosColumnasReporte columnasReporte = new CfeRecibidosColumnasReporte()
				{
					CfeRecibido_TipoCfe = true,
					CfeRecibido_FechaComprobante = true,
					CfeRecibido_Serie = true,
					CfeRecibido_Numero = true,
					CfeRecibido_TipoMoneda = true,
					CfeRecibido_MontoExportacionYAsimilados = true,
					CfeRecibido_MontoImpuestoPercibido = true,
					CfeRecibido_MontoIvaEnSuspenso = true,
					CfeRecibido_MontoNetoIvaTasaMinima = true,
					CfeRecibido_MontoNetoIvaTasaBasica = true,
					CfeRecibido_MontoNetoIvaOtraTasa = true,
					CfeRecibido_TotalIvaTasaMinima = true,
					CfeRecibido_TotalIvaTasaBasica = true,
					CfeRecibido_TotalIvaOtraTasa = true,
					CfeRecibido_MontoTotal = true,
					CfeRecibido_TotalMontoRetenido = true,
					CfeRecibido_MontoNoFacturable = true,
					CfeRecibido_MontoNoGravado = true,
					CfeRecibido_MontoTotalAPagar = true,
					CfeRecibido_RucEmisor = true,
				};

				// Received CFE are filtered by document date for pt_sentido and DGI runs, and DGI
				// runs also leave out annulled CFE. Otherwise, the accepted-by-DGI path, they are
				// filtered by registration date.
				if (parms[etiquetas.pt_sentido] == etiquetas.true_string || isReceivedFromDgi)
				{
					CfeRecibidoFilterByFechaComprobante filterByDate = new CfeRecibidoFilterByFechaComprobante()
					{
						IdEmpresa = idEmpresa,
						FechaComprobanteFrom = fromDate.Value,
						FechaComprobanteTo = toDate.Value,
						TipoCfe = ctype,
						Anulado = isReceivedFromDgi ? false : (Nullable<bool>)null
					};
					res = CfeRecibido.Exportar(parametrosExportacion, columnasReporte, filterByDate);
				}
				else
				{
					CfeRecibidoFilterByFechaAlta filterByDate = new CfeRecibidoFilterByFechaAlta()
					{
						IdEmpresa = idEmpresa,
						FechaAltaFrom = fromDate.Value,
						FechaAltaTo = toDate.Value,
						TipoCfe = ctype
					};
					res = CfeRecibido.Exportar(parametrosExportacion, columnasReporte, filterByDate);
				}
			}
			else
			{
				log.Info("Obtengo las conciliaciones de cfes emitidos");

				ParametrosExportacion parametrosExportacion = new ParametrosExportacion()
				{
					SeparadorCampos = '|',
					PrimeraLineaConEncabezado = false,
					ComprimirResultado = true
				};

				CfeEmitidosColumnasReporte columnasReporte = new CfeEmitidosColumnasReporte()
				{
					CfeEmitido_IdCaja = true,
					CfeEmitido_TipoCfe = true,
					CfeEmitido_FechaFirma = true,
					CfeEmitido_Serie = true,
					CfeEmitido_Numero = true,
					CfeEmitido_Anulado = true,
					CfeEmitido_TipoMoneda = true,
					CfeEmitido_MontoExportacionYAsimilados = true,
					CfeEmitido_MontoImpuestoPercibido = true,
					CfeEmitido_MontoIvaEnSuspenso = true,
					CfeEmitido_MontoNetoIvaTasaMinima = true,
					CfeEmitido_MontoNetoIvaTasaBasica = true,
					CfeEmitido_MontoNetoIvaOtraTasa = true,
					CfeEmitido_TotalIvaTasaMinima = true,
					CfeEmitido_TotalIvaTasaBasica = true,
					CfeEmitido_TotalIvaOtraTasa = true,
					CfeEmitido_MontoTotal = true,
					CfeEmitido_TotalMontoRetenido = true,
					CfeEmitido_MontoNoFacturable = true,
					CfeEmitido_FechaComprobante = true,
					CfeEmitido_EncoladoDgi = false,
					CfeEmitido_CanalDeEntrada = false,
					CfeEmitido_MontoNoGravado = true,
				};
				// Sent CFE without an external filter are selected by signing date, optionally
				// narrowed to one document type.
				if (filtroExterno == null)
				{
					CfeEmitidoFilterBySignDate filterByDate = new BelreVex.Cfe.Common.Entities.CfeEmitidoFilterBySignDate
					{
						IdEmpresa = idEmpresa,
						FechaFirmaTo = toDate.Value,
						FechaFirmaFrom = fromDate.Value,
						TipoCfe = ctype
					};
					res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, filterByDate);
				}
				else
				{
					// Dispatches on the filter's string form, compared with six full type names.
					// Any other string leaves res null.
					switch (Convert.ToString(filtroExterno))
					{
						case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterBySignDate":
							res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, (CfeEmitidoFilterBySignDate)filtroExterno);
							break;
						case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByNumber":
							res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, (CfeEmitidoFilterByNumber)filtroExterno);
							break;
						case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByUuid":
							res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, (CfeEmitidoFilterByUuid)filtroExterno);
							break;
						case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByReceptor":
							res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, (CfeEmitidoFilterByReceptor)filtroExterno);
							break;
						case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterPendientes":
							res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, (CfeEmitidoFilterPendientes)filtroExterno);
							break;
						case "BelreVex.Cfe.Common.Entities.CfeEmitidoFilterByFechaComprobante":
							res = CfeEmitido.Exportar(parametrosExportacion, columnasReporte, (CfeEmitidoFilterByFechaComprobante)filtroExterno);
							break;
					}
				}
			}
			// Blocks until the export has finished.
			ResultadoExportacionFinalizada resFin = Exportacion.EsperarPorExportacionFinalizada(res);
			if (resFin is ResultadoExportacionFlat)
			{
				ResultadoExportacionFlat exportacionFlat = resFin as ResultadoExportacionFlat;
			}
			else if (resFin is ResultadoExportacionComprimida)
			{
				ResultadoExportacionComprimida exportacionComprimida = resFin as ResultadoExportacionComprimida;
				var response_string = exportacionComprimida.Descomprimir();
				// Splits the decompressed text into records on any of three separator strings. The
				// empty pieces are skipped below.
				string[] lineas = response_string.Split(new String[] { et.break1, et.csv_break, etiquetas.break1 }, StringSplitOptions.None);

				log.Info(etiquetas.query_result);
				log.Debug(etiquetas.query_result + lineas.Count());
				// Test mode writes the non-empty records to a path built from the two dates and
				// returns the empty list without parsing.
				if (parms[etiquetas.pt_sleep] == etiquetas.true_string)
				{
					System.IO.StreamWriter sw = new System.IO.StreamWriter(String.Format(etiquetas.tratamiento_sleep_path, fecha_from, fecha_to));
					try
					{
						for (int i = 0; i <= lineas.Length - 1; i++)
						{
							if (string.IsNullOrEmpty(lineas[i]))
								continue;
							sw.WriteLine(lineas[i]);
						}
					}
					finally
					{
						if (sw != null)
							sw.Dispose();
					}
					return lista_cfe_dgi;
				}
				for (int i = 0; i <= lineas.Length - 1; i++)
				{
					if (string.IsNullOrEmpty(lineas[i]))
						continue;
					if (isReceived)
					{
						// Each record is split on '|' and parsed by mode. DGI records are always
						// parsed with the flag false.
						lista_cfe_dgi.Add(ReceivedCFEConciliation.GetNewReceivedCFEFromUcfe(lineas[i].Split('|'), parms[et.pt_aceptados_dgi] == etiquetas.true_string));
					}
					else if (isReceivedFromDgi)
					{
						lista_cfe_dgi.Add(ReceivedCFEFromDGIConciliation.GetNewReceivedCFEFromUcfe(lineas[i].Split('|'), false));
					}
					else
					{
						lista_cfe_dgi.Add(SentCFEConciliation.GetNewSentCFEFromUcfe(lineas[i].Split('|'), rutAdquirente));
					}
				}
			}
			return lista_cfe_dgi;
		}

		/// <summary>
		/// Paths are built by concatenation, so both folders must end with a separator. An existing
		/// file at the destination is never overwritten.
		/// </summary>
		private void MoveFile(string fileName, string sourceDir, string destDir)
		{
			if (!System.IO.Directory.Exists(destDir))
			{
				// Si no existe el path informado lo creo.  
				System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(destDir);
			}
			// Muevo el archivo.
			if (System.IO.File.Exists(destDir + fileName))
			{
				// If the file name plus ext is taken, this tries the name with "(1" inserted
				// before the first occurrence of ext, then "(2", and so on, and moves the file to
				// the first free name.
				int i = 1;
				while (System.IO.File.Exists(destDir + fileName.Insert(fileName.IndexOf(etiquetas.ext), "(" + i)))
				{
					i++;
				}
				File.Move(sourceDir + fileName
					, destDir + fileName.Insert(fileName.IndexOf(etiquetas.ext), "(" + i));
			}
			else
			{
				File.Move(sourceDir + fileName, destDir + fileName);
			}
		}

		/// <summary>
		/// Walks each day of the period and sorts its file into one group by checking the input
		/// folder, then the error folder, then the processed folder. A day found in none of them
		/// goes into the missing group. The groups are joined into the mail body, and the mail is
		/// queued with the company id parsed as an integer from the empresa setting.
		/// </summary>
		private void SendLicenseReport(Dictionary<string, string> parms)
		{
			DateTime dia = this.periodStart;
			string csv_data = "", out_data = "", in_data = "", reservada_data = "";
			while (dia <= this.periodEnd)
			{
				string filename = string.Format(et.license_filename, dia);
				string in_filename = string.Format(et.ext_filename, sourcePath, dia);
				string out_filename = string.Format(et.ext_filename, GetSetting(errorSetting), dia);
				string csv_filename = string.Format(et.ext_filename, GetSetting(processedSetting), dia);
				if (System.IO.File.Exists(in_filename))
				{
					if (string.IsNullOrEmpty(in_data))
						in_data = et.html_break;
					in_data = in_data + et.csv_break + Path.GetFileName(in_filename);
				}
				else if (System.IO.File.Exists(out_filename))
				{
					if (string.IsNullOrEmpty(csv_data))
						csv_data = etiquetas.csv_break;
					csv_data = csv_data + et.csv_break + Path.GetFileName(in_filename);
				}
				else if (System.IO.File.Exists(csv_filename))
				{
					if (string.IsNullOrEmpty(reservada_data))
						reservada_data = et.html_break;
					reservada_data = reservada_data + et.csv_break + Path.GetFileName(csv_filename);
				}
				else
				{
					if (string.IsNullOrEmpty(out_data))
						out_data = et.html_break;
					out_data = out_data + et.csv_break + filename;
				}
				dia = dia.AddDays(1);
			}
			string attachment = in_data + et.csv_break + csv_data + et.csv_break + out_data + et.csv_break + reservada_data;

			NotificacionMail mail = new NotificacionMail(String.Format(et.license_mail_subj, DateTime.Now),
						et.license_mail_mess + attachment);
			mail.IdEmpresa = int.Parse(GetSetting(etiquetas.empresa).ToString());
			mail.Insert(true, null);
		}

		private List<string> GetFileList(string identificador, bool filtered)
		{
			// Obtengo la lista de archivos a analizar.
			List<string> lista_archivos = new List<string>();
			string[] lista;
			// With an identificador or an external filter, only files whose names contain the
			// identifier between the filter wildcards are listed. Otherwise the general pattern is
			// used. Names are returned without their extension.
			if (!string.IsNullOrEmpty(identificador) || filtered)
				lista = Directory.GetFiles(sourcePath, etiquetas.rt_filter + identificador + etiquetas.rt_filter);
			else
				lista = Directory.GetFiles(sourcePath, etiquetas.rt_allfilters);
			if (lista.Count() != 0)
			{
				for (int i = 0; i <= lista.Length - 1; i++)
				{
					lista_archivos.Add(Path.GetFileNameWithoutExtension(lista[i]));
				}
			}
			return lista_archivos;
		}

		/// <summary>
		/// Resolves baseDir plus name and throws unless the result stays under baseDir. For
		/// example, base "C:\in\" with name "..\x" resolves to "C:\x" and is rejected. Empty and
		/// rooted names are rejected too. The raw concatenation is returned, not the resolved path.
		/// </summary>
		private static string PathWithin(string baseDir, string name)
		{
			string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
			string full = Path.GetFullPath((baseDir ?? "") + name);
			if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name) || !full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
				throw new UnauthorizedAccessException("El archivo indicado no está dentro de la carpeta configurada.");
			return baseDir + name;
		}

		/// <summary>
		/// Reads an appSettings value as a string through AppSettingsReader, which throws
		/// InvalidOperationException when the key is absent.
		/// </summary>
		private Object GetSetting(string key)
		{
			var appSettingReader = new AppSettingsReader();
			return appSettingReader.GetValue(key, typeof(string));
		}
	}
}
