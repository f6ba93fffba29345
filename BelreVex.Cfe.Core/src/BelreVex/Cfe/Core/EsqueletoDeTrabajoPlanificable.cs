using System;
using System.Threading.Tasks;
using Quartz;
using Trx.Logging;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Base for Quartz jobs. Subclasses implement Execute (a job that does not runs nothing) and use the shared DAL services and
    /// logger.
    /// </summary>
    public abstract class EsqueletoDeTrabajoPlanificable: IJob
    {
        private readonly IDalServices _dalServices;
        private ILogger _logger;

        public virtual void Execute(IJobExecutionContext context)
        {
        }

        /// <summary>
        /// Quartz 3 calls jobs asynchronously; the jobs here run synchronously on its thread.
        /// </summary>
        Task IJob.Execute(IJobExecutionContext context)
        {
            Execute(context);
            return Task.CompletedTask;
        }

        protected EsqueletoDeTrabajoPlanificable()
        {
            _dalServices = DalFactoryProvider.GetInstance().GetDalServices();
            // No limit by default; this class never enforces it.
            MaxRuntimeInMinutes = Int32.MaxValue;
        }

        public string LoggerName { private get; set; }

        public ILogger Logger
        {
            // Created on first use, so LoggerName must be set before then to take effect.
            get => _logger ?? (_logger = LogManager.GetLogger(LoggerName ?? "EsqueletoDeTrabajoPlanificable"));
            set => _logger = value;
        }

        public bool IsShuttingdown { get; set; }
        public int MaxRuntimeInMinutes { get; set; }

        public IDalServices DalServices => _dalServices;
    }
}
