/*
 * Scheduled Quartz job that purges mail notification records older than one year. Each pass of the
 * loop deletes in its own transaction, commits, and logs the count when it is above zero. It then
 * logs the start time, end time and duration. Any exception is logged and not rethrown, so the
 * scheduler never sees the failure.
 */
using System;
using Quartz;
using BelreVex.Cfe.Common;



namespace BelreVex.Cfe.Core
{
    [DisallowConcurrentExecution]
    public class TrabajoDeDepuracionAutomatica : EsqueletoDeTrabajoPlanificable
    {
        #region Constructors

        public TrabajoDeDepuracionAutomatica()
        {
        }

        #endregion

        #region Overridden Methods

        public override void Execute(IJobExecutionContext context)
        {
            try
            {
                DateTime tAlInicio = DateTime.Now;

                int qtRegBorrados = 0;
                Logger.Info("Inicio del trabajo de depuración automática.");

                ControladorDeEjecucionTrabajoPlanificable controlador = new ControladorDeEjecucionTrabajoPlanificable(context, this);
                // The delete repeats until a pass removes nothing or the controller reports that
                // processing should stop.
                do
                {
                    using (ITransactionDescriptor descriptor = DalServices.GetTransactionDescriptor(true))
                    {
                        //Borrar mensajes de mail recibidos hace mas de un año, para no acumular basura en la base.
                        DateTime antesDe = DateTime.Now.AddYears(-1);
                        qtRegBorrados = DalServices.DeleteNotificacionMailViejas(descriptor, antesDe);

                        descriptor.Transaction.Commit();

                        if (qtRegBorrados > 0)
                        {
                            Logger.Info(string.Format("Mensajes de mail borrados: {0}.", qtRegBorrados));
                        }
                    }
                } while (qtRegBorrados > 0 && controlador.ContinuarProcesoActualizacion());

                DateTime tFinal = DateTime.Now;
                TimeSpan duracionTotal = tFinal.Subtract(tAlInicio);
                // Formats the duration as hours:minutes:seconds:hundredths. For example, 1 min
                // 5.437 s gives "00:01:05:43". Whole days are not shown, because the Hours
                // property excludes them.
                string sTiempoTotal = string.Format("{0:d2}:{1:d2}:{2:d2}:{3:d2}", duracionTotal.Hours, duracionTotal.Minutes, duracionTotal.Seconds, duracionTotal.Milliseconds / 10);

                Logger.Info("Fin del trabajo de depuración automática." + " [" + tAlInicio.ToString("dd/MM/yyyy - HH:mm:ss.fff") + " - " + tFinal.ToString("dd/MM/yyyy - HH:mm:ss.fff") + " - " + sTiempoTotal + "]");
            }
            catch (Exception e)
            {
                Logger.Error("Error al ejecutar el trabajo de depuración automática.", e);
            }
        }

        #endregion
    }
}
