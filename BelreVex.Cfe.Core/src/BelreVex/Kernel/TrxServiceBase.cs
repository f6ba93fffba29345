/*
 * Moves each server service through its life-cycle states: Start and Stop set the in-between
 * state, call the overridable ProtectedStart or ProtectedStop, then set Started or Stopped and log
 * it. A throw from either sets Failed, is logged and is rethrown. Every state change also records
 * its time in StateDate.
 */
using System;
using Trx.Logging;

namespace BelreVex
{
    /// <summary>
    /// Base of the server services: keeps the state and its date, and calls
    /// <see cref="ProtectedStart"/> and <see cref="ProtectedStop"/> on the state changes. A start
    /// that throws leaves the service Failed and the exception goes to the caller.
    /// </summary>
    public abstract class TrxServiceBase : ITrxService
    {
        private ILogger _logger;
        private TrxServiceState _state;

        protected TrxServiceBase()
        {
            SetState(TrxServiceState.Created);
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public TrxServiceState State
        {
            get { return _state; }
        }

        public DateTime StateDate { get; private set; }

        public string LoggerName { get; set; }

        public ILogger Logger
        {
            // The logger is looked up by LoggerName on first use and kept; changing LoggerName
            // afterwards does not change it unless Logger is set again.
            get { return _logger ?? (_logger = LogManager.GetLogger(LoggerName)); }
            set { _logger = value; }
        }

        public BelreVex BelreVex { get; set; }

        public void Start()
        {
            SetState(TrxServiceState.Starting);
            try
            {
                ProtectedStart();
            }
            catch (Exception ex)
            {
                SetState(TrxServiceState.Failed);
                Logger.Error(string.Format("[{0}] Error iniciando el servicio.", Name), ex);
                // Rethrowing lets the kernel's start loop log the failure and go on with the other
                // services.
                throw;
            }
            SetState(TrxServiceState.Started);
            Logger.Info(string.Format("[{0}] Servicio iniciado.", Name));
        }

        public void Stop()
        {
            // Stop does not check the current state; the kernel calls it only on services that are
            // Started.
            SetState(TrxServiceState.Stopping);
            try
            {
                ProtectedStop();
            }
            catch (Exception ex)
            {
                SetState(TrxServiceState.Failed);
                Logger.Error(string.Format("[{0}] Error deteniendo el servicio.", Name), ex);
                throw;
            }
            SetState(TrxServiceState.Stopped);
            Logger.Info(string.Format("[{0}] Servicio detenido.", Name));
        }

        protected virtual void ProtectedStart()
        {
        }

        protected virtual void ProtectedStop()
        {
        }

        private void SetState(TrxServiceState state)
        {
            _state = state;
            StateDate = DateTime.Now;
        }
    }
}
