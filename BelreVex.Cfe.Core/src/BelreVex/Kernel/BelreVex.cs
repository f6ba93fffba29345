using System;
using System.Collections.Generic;
using System.Linq;
using Trx.Logging;

namespace BelreVex
{
    /// <summary>
    /// The server kernel: holds the services of the configuration, by id, and starts them in the
    /// order they were added and stops them in the reverse order. A service that fails to start is
    /// logged (and left Failed) and the others still start.
    /// </summary>
    [Serializable]
    public class BelreVex
    {
        private readonly Dictionary<int, ITrxService> _services = new Dictionary<int, ITrxService>();

        public Dictionary<int, ITrxService> Services
        {
            get { return _services; }
        }

        public ILogger Logger { get; set; }

        public Dictionary<string, IBelreVexTupleSpace> TupleSpaces { get; } = new Dictionary<string, IBelreVexTupleSpace>();

        /// <summary>The tuple space of that name; null when the configuration holds none.</summary>
        public IBelreVexTupleSpace GetTupleSpaceByName(string name)
        {
            IBelreVexTupleSpace tupleSpace;
            return name != null && TupleSpaces.TryGetValue(name, out tupleSpace) ? tupleSpace : null;
        }

        public void Add(ITrxService service)
        {
            if (service.Id == 0)
                service.Id = _services.Count == 0 ? 1 : _services.Keys.Max() + 1;
            service.BelreVex = this;
            _services.Add(service.Id, service);
        }

        public void Start()
        {
            ProtectedStart();
        }

        public void Stop()
        {
            ProtectedStop();
        }

        protected virtual void ProtectedStart()
        {
            foreach (var service in _services.Values.ToList())
            {
                try
                {
                    service.Start();
                }
                catch (Exception ex)
                {
                    (Logger ?? LogManager.GetLogger()).Error(string.Format("No se pudo iniciar el servicio {0}.", service.Name), ex);
                }
            }
        }

        protected virtual void ProtectedStop()
        {
            foreach (var service in _services.Values.Reverse().ToList())
            {
                if (service.State != TrxServiceState.Started)
                    continue;
                try
                {
                    service.Stop();
                }
                catch (Exception ex)
                {
                    (Logger ?? LogManager.GetLogger()).Error(string.Format("No se pudo detener el servicio {0}.", service.Name), ex);
                }
            }
        }
    }
}
