/*
 * Decides whether a scheduled job should keep working: it stops once the time since the trigger
 * fired exceeds the job's maximum runtime, and also when the job is shutting down.
 */
using Reports;
using Quartz;
using System;

namespace BelreVex.Cfe.Core
{
	public class ControladorDeEjecucionTrabajoPlanificable
	{
		private readonly IJobExecutionContext _Context;
		private readonly EsqueletoDeTrabajoPlanificable _Trabajo;

		public ControladorDeEjecucionTrabajoPlanificable(IJobExecutionContext context, EsqueletoDeTrabajoPlanificable trabajo)
		{
			_Context = context;
			_Trabajo = trabajo;
		}

		public bool ContinuarProcesoActualizacion()
		{
			if (_Context != null)
			{
				// Example: the job fired 12 minutes ago with MaxRuntimeInMinutes 10, so 12 > 10
				// and it returns false. With a null context, only the shutdown flag decides.
				TimeSpan ts = DateTimeOffset.UtcNow - _Context.FireTimeUtc;
				if (ts.TotalMinutes > _Trabajo.MaxRuntimeInMinutes)
				{
					_Trabajo.Logger.Info(string.Format(StringTable.GetString(19432), ts.TotalMinutes, (int)ts.TotalMinutes != 1 ? StringTable.GetString(19768) : string.Empty, _Trabajo.MaxRuntimeInMinutes));
					return false;
				}
			}

			return !_Trabajo.IsShuttingdown;
		}
	}
}
