/*
 * Quartz job class that is barred from concurrent runs. Its shown body holds only an empty
 * constructor.
 */
using Ionic.Zip;
using Quartz;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;



namespace BelreVex.Cfe.Core
{
    [DisallowConcurrentExecution]
    public class TrabajoDeEnvioAlertasHomologacion : EsqueletoDeTrabajoPlanificable
    {
        #region Constructors

        public TrabajoDeEnvioAlertasHomologacion()
        {
        }

        #endregion
    }
}
