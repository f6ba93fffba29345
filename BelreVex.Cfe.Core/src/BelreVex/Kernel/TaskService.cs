using System;
using System.Threading;

namespace BelreVex
{
    /// <summary>
    /// Runs its <see cref="Task"/> every <see cref="Interval"/> milliseconds while started; the
    /// next run is counted from the end of the previous one, so runs never overlap.
    /// </summary>
    public class TaskService : TrxServiceBase
    {
        private Timer _timer;

        public ITask Task { get; set; }

        public int Interval { get; set; } = 60000;

        public bool TaskIsRunning { get; private set; }

        public DateTime NextRun { get; private set; }

        protected override void ProtectedStart()
        {
            Task.TrxService = this;
            NextRun = DateTime.Now.AddMilliseconds(Interval);
            _timer = new Timer(Run, null, Interval, Timeout.Infinite);
        }

        /// <summary>
        /// Runs the task now, out of its schedule (the verb the server sends asks for that run);
        /// the next run is counted from its end.
        /// </summary>
        public void ExecuteVerb(string verb)
        {
            _timer.Change(0, Timeout.Infinite);
        }

        protected override void ProtectedStop()
        {
            _timer.Dispose();
        }

        private void Run(object state)
        {
            TaskIsRunning = true;
            try
            {
                Task.Work();
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("[{0}] Error ejecutando la tarea.", Name), ex);
            }
            finally
            {
                TaskIsRunning = false;
            }
            if (State != TrxServiceState.Started)
                return;
            NextRun = DateTime.Now.AddMilliseconds(Interval);
            try
            {
                _timer.Change(Interval, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // stopped meanwhile
            }
        }
    }
}
