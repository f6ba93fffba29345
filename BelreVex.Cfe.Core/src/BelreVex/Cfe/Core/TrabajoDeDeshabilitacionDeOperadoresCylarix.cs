/*
 * Runs Usuario.DeshabilitarOperadoresCylarixVencidos as a Quartz job that never overlaps itself.
 * On success it logs the start and end times and the elapsed time; if an exception is thrown it
 * logs that instead. A closing line is logged in every case.
 */
using System;
using BelreVex.Cfe.Common.Entities;


namespace BelreVex.Cfe.Core
{
	using Quartz;

	[DisallowConcurrentExecution]
	public class TrabajoDeDeshabilitacionDeOperadoresCylarix : EsqueletoDeTrabajoPlanificable
	{
		#region Campos

		private Reports.IGatewayProvider _gatewayProvider;
		readonly object _lockObject = new object();

		#endregion

		#region Propiedades

		/// <summary>
		/// Created on first read under a double-checked lock on _lockObject, so threads reading at
		/// the same time create only one SenderFactory, which is handed this job's Logger.
		/// </summary>
		private Reports.IGatewayProvider GatewayProvider
		{
			get
			{
				if (_gatewayProvider == null)
				{
					lock (_lockObject)
					{
						if (_gatewayProvider == null)
						{
							_gatewayProvider = new Reports.SenderFactory(this.Logger);
						}
					}
				}
				return _gatewayProvider;
			}
		}

		#endregion

		#region Constructores

		public TrabajoDeDeshabilitacionDeOperadoresCylarix()
		{
		}

		#endregion

		#region Métodos

		public override void Execute(IJobExecutionContext context)
		{
			DateTime fechaInicio = DateTime.Now;
			try
			{
				// Inicio
				DateTime fechaInicioTrabajo = DateTime.Now;
				Logger.Info("TrabajoDeDeshabilitacionDeOperadoresCylarix::Execute - INICIO.");

				// Trabajo
				Usuario.DeshabilitarOperadoresCylarixVencidos();

				// Fin
				DateTime fechaFinTrabajo = DateTime.Now;
				TimeSpan tiempoEjecucion = fechaFinTrabajo.Subtract(fechaInicioTrabajo);
				// Hundredths come from Milliseconds / 10: a run of 2 min 5 s 870 ms prints as
				// 00:02:05.87.
				string tiempoEjecucionTexto = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", tiempoEjecucion.Hours, tiempoEjecucion.Minutes, tiempoEjecucion.Seconds, tiempoEjecucion.Milliseconds / 10);
				Logger.Info("TrabajoDeDeshabilitacionDeOperadoresCylarix::Execute - FIN TERMINADO con éxito " +
							"Comienzo: " + fechaInicioTrabajo.ToString("dd/MM/yyyy HH:mm:ss") +
							" Terminó: " + fechaFinTrabajo.ToString("dd/MM/yyyy HH:mm:ss") +
							" Insumió: " + tiempoEjecucionTexto + ".");
			}
			catch (Exception ex)
			{
				// Fin con error
				Logger.Error("TrabajoDeDeshabilitacionDeOperadoresCylarix::Execute - FIN TERMINADO con error.", ex);
			}
			finally
			{
				// Sits in finally, so it is written after both the success path and the error
				// path.
				Logger.Info("TrabajoDeDeshabilitacionDeOperadoresCylarix::Execute - FIN METODO ejecución.");
			}
		}

		#endregion

	}
}
