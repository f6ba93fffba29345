/*
 * Runs reconciliation jobs one after another until no job comes back or the host service is
 * stopping. Work first writes default settings into the loaded appSettings for any key that is
 * missing. The defaults come from values the constructor reads from StringTable. For each job it
 * fills a shared parameter dictionary from the job's filter and company, then runs the
 * Conciliation engine. It then stores the elapsed time and the outcome state on a freshly reloaded
 * job record, and optionally mails the PDF report and the spreadsheet. A job that throws is marked
 * ErrorAlGenerar, and the loop moves on to the next job.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using Reports;
using Cylarix.UcfeConciliacion;
using BelreVex;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    public class ConciliacionTask : ITask
    {
		/// <summary>
		/// Volatile, so the unlocked first read in SqlDalServices sees a fully assigned reference.
		/// </summary>
		private volatile global::BelreVex.Cfe.Dal.IDalServices _dalServices = null;

        #region Constructors
        
        /// <summary>
        /// Every default is read from StringTable here, before the DAL and business layers are
        /// initialised. UpdateConfig only applies them to keys that are absent from appSettings.
        /// </summary>
        public ConciliacionTask()
        {
			this.ErpFolder = StringTable.Get(18757);

			this.ResultsFolder = StringTable.Get(18818);

			this.ErrorFolder = StringTable.Get(18887);

			this.OkFolder = StringTable.Get(18952);

			this.ReceivedDgiFolder = StringTable.Get(19011);

			this.ReceivedDgiResultsFolder = StringTable.Get(19088);

			this.ReceivedDgiErrorFolder = StringTable.Get(19179);

			this.ReceivedDgiOkFolder = StringTable.Get(19266);

			this.Emisor = StringTable.Get(4790);

			this.Tipo_CFE = StringTable.Get(10245);

			this.Fecha_Firma = StringTable.Get(19347);

			this.Serie = StringTable.Get(19350);

			this.Numero = StringTable.Get(19353);

			this.Anulado = StringTable.Get(19356);

			this.Tipo_Moneda = StringTable.Get(19359);

			this.Monto_Exportacion = StringTable.Get(19362);

			this.Monto_Impuesto_Percibido = StringTable.Get(19365);

			this.IVA_Suspenso = StringTable.Get(19368);

			this.Monto_Neto_Iva_Tasa_Minima = StringTable.Get(10283);

			this.Monto_Neto_Iva_Tasa_Basica = StringTable.Get(19373);

			this.Monto_Neto_Iva_Otra_Tasa = StringTable.Get(19378);

			this.IVA_Tasa_Minima = StringTable.Get(19383);

			this.IVA_Tasa_Basica = StringTable.Get(19388);

			this.IVA_Otra_Tasa = StringTable.Get(19393);

			this.Monto_Total = StringTable.Get(19398);

			this.Monto_Total_Retenido = StringTable.Get(19403);

			this.Monto_No_Facturable = StringTable.Get(19408);

			this.Monto_Total_Pagar = StringTable.Get(19413);

			this.Monto_No_Gravado = StringTable.Get(19418);

			this.Tolerance = StringTable.Get(19423);

			InitializationUtils.InitializeDalAndBrl();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The public properties hold the fallback setting values. They can be overwritten after
		/// construction and before Work, since UpdateConfig reads them at run time.
		/// </summary>
		public string ErpFolder { get; set; }

		public string ResultsFolder { get; set; }

		public string ErrorFolder { get; set; }

		public string OkFolder { get; set; }

		public string ReceivedDgiFolder { get; set; }

		public string ReceivedDgiResultsFolder { get; set; }

		public string ReceivedDgiErrorFolder { get; set; }

		public string ReceivedDgiOkFolder { get; set; }

		public string Emisor { get; set; }

		public string Tipo_CFE { get; set; }

		public string Fecha_Firma { get; set; }

		public string Serie { get; set; }

		public string Numero { get; set; }

		public string Anulado { get; set; }

		public string Tipo_Moneda { get; set; }

		public string Monto_Exportacion { get; set; }

		public string Monto_Impuesto_Percibido { get; set; }

		public string IVA_Suspenso { get; set; }

		public string Monto_Neto_Iva_Tasa_Minima { get; set; }

		public string Monto_Neto_Iva_Tasa_Basica { get; set; }

		public string Monto_Neto_Iva_Otra_Tasa { get; set; }

		public string IVA_Tasa_Minima { get; set; }

		public string IVA_Tasa_Basica { get; set; }

		public string IVA_Otra_Tasa { get; set; }

		public string Monto_Total { get; set; }

		public string Monto_Total_Retenido { get; set; }

		public string Monto_No_Facturable { get; set; }

		public string Monto_Total_Pagar { get; set; }

		public string Monto_No_Gravado { get; set; }

		public string Tolerance { get; set; }

		#endregion

		#region Private Properties

		private readonly object balanceLock = new object();

		/// <summary>
		/// Double-checked lock: the factory runs at most once per instance, even when several
		/// threads read the property at the same time.
		/// </summary>
		private global::BelreVex.Cfe.Dal.IDalServices SqlDalServices
		{
			get
			{
				if (this._dalServices == null)
				{
					lock (this.balanceLock)
					{
						if (this._dalServices == null)
						{
							//Load IDalServices from corresponding DAL in BIN
							global::BelreVex.Cfe.Dal.IDalFactory dalFactory = global::BelreVex.Cfe.Dal.DalFactoryProvider.GetInstance();
							this._dalServices = dalFactory.GetDalServices();
						}
					}
				}
				return this._dalServices;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// TrxService must be set before this call. The log call below sits outside the try, so a
		/// null TrxService makes Work throw instead of logging.
		/// </summary>
		public void Work()
		{
			DateTime executionStart = System.DateTime.Now;

			TrxService.Logger.Info(String.Format("[{0}] Start Conciliacion task run SLiveOp", TrxService.Name));

			try
			{
				// One dictionary is reused for every job. Each iteration overwrites "Cfe.Recibido"
				// and "Cfe.Emisor", and "Cfe.Emitido" is written only on the received branch.
				Dictionary<string, string> parameters = new Dictionary<string, string>{
					{ StringTable.Get(17117), StringTable.Get(4790)},
					{ StringTable.Get(17148), StringTable.Get(4790)},
					{ "Cfe.Recibido", StringTable.Get(4790)},
					{ StringTable.Get(17228), StringTable.Get(4790)},
					{ StringTable.Get(17263), StringTable.Get(4790)},
					{ "Cfe.Emisor", ""},
					{ "Cfe.Emitido", ""}
				};

				UpdateConfig();

				// The first lookup passes null. Each later lookup passes the Id of the job just
				// handled.
				ConciliacionCfe emiTask = ConciliacionCfe.GetConciliacionCfeAGenerar(null);

				while (emiTask != null)
				{
					try
					{
						// Checked before each job, so a stop request lets the current job finish
						// and then exits the loop through the finally log.
						if (TrxService.State == global::BelreVex.TrxServiceState.Stopping)
							break;

						CfeEmitidoFilter filter = null;

						// A filter containing this marker is a pipe-delimited string, not a
						// serialized CfeEmitidoFilter. For example, "T|A|B" gives "A;B" for
						// "Cfe.Emitido". With fewer than three parts, Split indexing throws and
						// the job is marked ErrorAlGenerar.
						if (emiTask.Filtro.Contains(StringTable.Get(17318)))
						{
							parameters["Cfe.Recibido"] = StringTable.Get(10245);

							parameters["Cfe.Emitido"] = $"{emiTask.Filtro.Split('|')[1]};{emiTask.Filtro.Split('|')[2]}";
						}
						else
						{
							parameters["Cfe.Recibido"] = StringTable.Get(4790);
							filter = CfeEmitidoFilter.Deserialize(emiTask.Filtro);
						}
						parameters["Cfe.Emisor"] = emiTask.RutEmpresa;

						Conciliation conciliation = new Conciliation();
						DateTime start = System.DateTime.Now;
						bool result = conciliation.BeginProc(parameters, TrxService.Logger, emiTask.NombreArchivo, null, filter, emiTask.Email);
						DateTime end = System.DateTime.Now;

						// The record is reloaded by Id so that state and time are written onto a
						// current copy, not the one fetched before the run. If the reload yields
						// null, the next line throws, and the catch sees a null job, which ends
						// the loop.
						emiTask = global::BelreVex.Cfe.Common.Entities.ConciliacionCfe.Get(emiTask.Id);
						// The value is in seconds as a decimal, so a run of 2 s 500 ms stores 2.5.
						emiTask.Tiempo = (decimal)((TimeSpan)end.Subtract(start)).TotalSeconds;
						
						// BeginProc returning false still counts as generated, only with errors.
						// Exceptions are what lead to ErrorAlGenerar.
						emiTask.Estado = result ? global::BelreVex.Cfe.Common.EstadoConciliacionCfe.Generada : global::BelreVex.Cfe.Common.EstadoConciliacionCfe.GeneradaConErrores;
						
						emiTask.Update();


						if(!string.IsNullOrEmpty(emiTask.Email))
						{
							// The same marker test as above picks the received-DGI results folder
							// or the ERP results folder.
							var path = emiTask.Filtro.Contains(StringTable.Get(17318)) ? ReceivedDgiResultsFolder : ResultsFolder;

							// With NombreArchivo "ventas.csv" and RutEmpresa "R", this builds
							// {path}\R\Resultado_ventas\Resultados.pdf. The attachment is
							// Procesados.xls in the same folder. Backslashes are fixed in the
							// format string.
							var reporte = string.Format(@"{0}\{1}\Resultado_{2}\Resultados.pdf", path, emiTask.RutEmpresa, Path.GetFileNameWithoutExtension(emiTask.NombreArchivo));
							ConciliacionCfe.EnviarResultadoPorMail( emiTask, reporte, emiTask.Email, false, reporte.Replace("Resultados.pdf","Procesados.xls"));
                        }

						emiTask = global::BelreVex.Cfe.Common.Entities.ConciliacionCfe.GetConciliacionCfeAGenerar(emiTask.Id);

                    }
					catch (Exception procTaskE)
					{
						// A null job here means the failing step replaced it with null, so only a
						// generic error is logged. The while condition then ends the run.
						if (emiTask == null)
							TrxService.Logger.Error(String.Format("[{0}] Error en Conciliacion task run SLiveOp", TrxService.Name), procTaskE);
						else
						{
							TrxService.Logger.Error(String.Format("[{0}] Error en Conciliacion task run SLiveOp {1} {2}", TrxService.Name, emiTask.Id, emiTask.NombreFantasiaEmpresa), procTaskE);


							// The error path also reloads before updating. If this block throws,
							// the outer catch logs it and the whole run stops.
							emiTask = global::BelreVex.Cfe.Common.Entities.ConciliacionCfe.Get(emiTask.Id);
							emiTask.Estado = global::BelreVex.Cfe.Common.EstadoConciliacionCfe.ErrorAlGenerar;
							emiTask.Update();

							if (!string.IsNullOrEmpty(emiTask.Email))
								ConciliacionCfe.EnviarResultadoPorMail( emiTask, null, emiTask.Email, true, null);

							emiTask = global::BelreVex.Cfe.Common.Entities.ConciliacionCfe.GetConciliacionCfeAGenerar(emiTask.Id);
                        }

					}
				}

			}
			catch (Exception e)
			{
				TrxService.Logger.Error(String.Format("[{0}] Error en Conciliacion task run", TrxService.Name), e);
			}
			finally
			{
				DateTime executionEnd = System.DateTime.Now;
				TimeSpan executionTime = executionEnd.Subtract(executionStart);
				// TimeSpan.Hours drops whole days, and Milliseconds/10 gives hundredths. For
				// example, 1 h 2 min 3 s 450 ms prints "1:2:3:45".
				String executionTimeString = String.Format("{0}:{1}:{2}:{3}", executionTime.Hours, executionTime.Minutes, executionTime.Seconds, executionTime.Milliseconds/10);

				TrxService.Logger.Info(String.Format("[{0}] End Conciliacion task", TrxService.Name) + " Inicio: " + executionStart.ToString("HH:mm:ss") + " Fin: " + executionEnd.ToString("HH:mm:ss") + " Duracion: " + executionTimeString + StringTable.Get(9244));
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Each missing key gets the value loaded in the constructor. Keys already present keep
		/// their configured value. The values are set in memory only, on the loaded appSettings,
		/// which Mono hands out read-only. Mono also hands out a fresh copy on each read, so there
		/// the defaults don't reach the reconciliation; they do where the copy is shared.
		/// </summary>
		private void UpdateConfig()
		{
			NameValueCollection appSettings = ConfigurationManager.AppSettings;
			// NameObjectCollectionBase.Set throws NotSupportedException while IsReadOnly is true.
			// Clearing the non-public flag through reflection is what lets the Set calls below
			// succeed.
			typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(appSettings, false, null);

			// Each check below reads through ConfigurationManager again, not through the local
			// reference. A key present with an empty value is not null, so it is kept.
			if (ConfigurationManager.AppSettings["Cfe.ErpFolder"] == null)
                appSettings.Set("Cfe.ErpFolder", ErpFolder);

			if (ConfigurationManager.AppSettings["Cfe.ResultsFolder"] == null)
				appSettings.Set("Cfe.ResultsFolder", ResultsFolder);

			if (ConfigurationManager.AppSettings["Cfe.ErrorFolder"] == null)
				appSettings.Set("Cfe.ErrorFolder", ErrorFolder);

			if (ConfigurationManager.AppSettings["Cfe.ResultsOkFolder"] == null)
				appSettings.Set("Cfe.ResultsOkFolder", OkFolder);

			if (ConfigurationManager.AppSettings["Cfe.DgiFolder"] == null)
				appSettings.Set("Cfe.DgiFolder", ReceivedDgiFolder);

			if (ConfigurationManager.AppSettings["Cfe.DgiResultsFolder"] == null)
				appSettings.Set("Cfe.DgiResultsFolder", ReceivedDgiResultsFolder);

			if (ConfigurationManager.AppSettings["Cfe.DgiErrorFolder"] == null)
				appSettings.Set("Cfe.DgiErrorFolder", ReceivedDgiErrorFolder);

			if (ConfigurationManager.AppSettings["Cfe.DgiResultsOkFolder"] == null)
				appSettings.Set("Cfe.DgiResultsOkFolder", ReceivedDgiOkFolder);

			if (ConfigurationManager.AppSettings["Cfe.Emisor"] == null)
				appSettings.Set("Cfe.Emisor", Emisor);

			if (ConfigurationManager.AppSettings["Cfe.TipoCFE"] == null)
				appSettings.Set("Cfe.TipoCFE", Tipo_CFE);

			if (ConfigurationManager.AppSettings["Cfe.FechaFirma"] == null)
				appSettings.Set("Cfe.FechaFirma", Fecha_Firma);

			if (ConfigurationManager.AppSettings["Cfe.Serie"] == null)
				appSettings.Set("Cfe.Serie", Serie);

			if (ConfigurationManager.AppSettings["Cfe.Numero"] == null)
				appSettings.Set("Cfe.Numero", Numero);

			if (ConfigurationManager.AppSettings["Cfe.Anulado"] == null)
				appSettings.Set("Cfe.Anulado", Anulado);

			if (ConfigurationManager.AppSettings["Cfe.TipoMoneda"] == null)
				appSettings.Set("Cfe.TipoMoneda", Tipo_Moneda);

			if (ConfigurationManager.AppSettings["Cfe.MontoExportacion"] == null)
				appSettings.Set("Cfe.MontoExportacion", Monto_Exportacion);

			if (ConfigurationManager.AppSettings["Cfe.MontoImpuestoPercibido"] == null)
				appSettings.Set("Cfe.MontoImpuestoPercibido", Monto_Impuesto_Percibido);

			if (ConfigurationManager.AppSettings["Cfe.IVASuspenso"] == null)
				appSettings.Set("Cfe.IVASuspenso", IVA_Suspenso);

			if (ConfigurationManager.AppSettings["Cfe.MontoNetoIvaTasaMínima"] == null)
				appSettings.Set("Cfe.MontoNetoIvaTasaMínima", Monto_Neto_Iva_Tasa_Minima);

			if (ConfigurationManager.AppSettings["Cfe.MontoNetoIvaTasaBásica"] == null)
				appSettings.Set("Cfe.MontoNetoIvaTasaBásica", Monto_Neto_Iva_Tasa_Basica);

			if (ConfigurationManager.AppSettings["Cfe.MontoNetoIvaOtraTasa"] == null)
				appSettings.Set("Cfe.MontoNetoIvaOtraTasa", Monto_Neto_Iva_Otra_Tasa);

			if (ConfigurationManager.AppSettings["Cfe.IVATasaMínima"] == null)
				appSettings.Set("Cfe.IVATasaMínima", IVA_Tasa_Minima);

			if (ConfigurationManager.AppSettings["Cfe.IVATasaBásica"] == null)
				appSettings.Set("Cfe.IVATasaBásica", IVA_Tasa_Basica);

			if (ConfigurationManager.AppSettings["Cfe.IVAOtraTasa"] == null)
				appSettings.Set("Cfe.IVAOtraTasa", IVA_Otra_Tasa);

			if (ConfigurationManager.AppSettings["Cfe.MontoTotal"] == null)
				appSettings.Set("Cfe.MontoTotal", Monto_Total);

			if (ConfigurationManager.AppSettings["Cfe.MontoTotalRetenido"] == null)
				appSettings.Set("Cfe.MontoTotalRetenido", Monto_Total_Retenido);

			if (ConfigurationManager.AppSettings["Cfe.MontoNoFacturable"] == null)
				appSettings.Set("Cfe.MontoNoFacturable", Monto_No_Facturable);

			if (ConfigurationManager.AppSettings["Cfe.MontoTotalPagar"] == null)
				appSettings.Set("Cfe.MontoTotalPagar", Monto_Total_Pagar);

			if (ConfigurationManager.AppSettings["Cfe.MontoNoGravado"] == null)
				appSettings.Set("Cfe.MontoNoGravado", Monto_No_Gravado);

			// The Tolerance property feeds the key named "Cfe.Tolerancia".
			if (ConfigurationManager.AppSettings["Cfe.Tolerancia"] == null)
				appSettings.Set("Cfe.Tolerancia", Tolerance);
		}
		#endregion

		#region ITask implementation Members

		/// <summary>
		/// Set by the host. Work uses it for logging, the service name and the stopping state.
		/// </summary>
		public ITrxService TrxService { get; set; }

		#endregion
	}
}
