/*
 * Scheduled job that, only when run in December, makes sure the UI value is stored for the last
 * day of the current year and the first day of the next. Each date becomes an integer key; when no
 * value exists under that key, the rate is requested from ParametrosManager for the following day
 * and inserted. In any other month it only logs its start and end.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;
using Quartz;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    ///  Actualiza el valor de valor de la tabla ui.
    /// </summary>
    public class TrabajoDeActualizacionDeValorUI : EsqueletoDeTrabajoPlanificable
	{
		#region Constructor publico
		public TrabajoDeActualizacionDeValorUI()
		{
		}
		#endregion
		#region Implementacion de EsqueletoDeTrabajoPlanificable

		public override void Execute(IJobExecutionContext context)
		{
			ControladorDeEjecucionTrabajoPlanificable controlador = new ControladorDeEjecucionTrabajoPlanificable(context, this);

			Logger.Info("TrabajoDeActualizacionDeValorUI.Execute: Comienza actualizacion del valor de fechas anteriores de la UI.");
			try
			{
				DateTime hoy = DateTime.Now;

				// Outside December the loop never runs.
				if (hoy.Month == 12)
				{

					// permito obtener los valores de los AÑOS actuales vigentes y los próximos si estoy en Diciembre
					List<DateTime> feches = new List<DateTime>();
					feches.Add(new DateTime(hoy.Year, 12, 31));
					feches.Add(new DateTime(hoy.AddYears(1).Year, 1, 1));

					foreach (DateTime fecha in feches)
					{
						int year = fecha.Year;
						int month = fecha.Month;
						int day = fecha.Day;
						// The key is year, month and day with zero padding, so 31 December of year
						// Y becomes Y followed by "1231", and 1 January becomes Y+1 followed by
						// "0101".
						int fechaAltaOBaja = int.Parse(year + month.ToString().PadLeft(2, '0') + day.ToString().PadLeft(2, '0'));
						ValorUi vui = ValorUi.Get(fechaAltaOBaja);
						if (vui == null)
						{
							// The request is made for the day after the stored date, and the
							// result is saved under the original date's key.
							Tuple<decimal?, bool, List<DateTime>> ret = ParametrosManager.GetInstance().TipoCambioBCU(fecha.AddDays(1), ParametrosManager.UI, Logger, true, true);
							if (ret != null && ret.Item1 != null)
							{
								vui = new ValorUi();
								vui.Fecha = fechaAltaOBaja;
								vui.Valor = ret.Item1.Value;
								vui.Insert();
							}
							else
							{
								Logger.Info("TrabajoDeActualizacionDeValorUI.Execute: No se actualiza ningun valor porque estamos fuera de fecha de la actualización de la UI. " + fechaAltaOBaja.ToString() + ", porque ya hay valor que corresponde a la semana." );
							}
						}

						// The stop check comes after each date is handled, so the first date is
						// always processed before a stop request is honored.
						if (!controlador.ContinuarProcesoActualizacion())
							break;
					}
				}

				Logger.Info("TrabajoDeActualizacionDeValorUI.Execute: Termina la actualizacion del valor de fechas anteriores de la UI.");
			}
			catch (Exception exc)
			{
				Logger.Error("TrabajoDeActualizacionDeValorUI.Execute: Excepcion ocurrida durante la ejecucion del trabajo", exc);
			}

		}
		#endregion
	}
}
