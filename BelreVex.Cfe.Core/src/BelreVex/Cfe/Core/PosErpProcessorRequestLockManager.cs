using System.Collections.Generic;
using System.Diagnostics;
using Trx.Exceptions;
using Trx.Logging;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Administra el acceso exclusivo a los pedidos de los procesadores POS/ERP.
    /// </summary>
    public class PosErpProcessorRequestLockManager
    {
        private class LockEntry
        {
            /// <summary>
            /// Number of threads holding or waiting for this entry.
            /// </summary>
            public int Referencias { get; set; }

            public string Key { get; set; }
        }

        public string LoggerName { get; set; }

        private static volatile PosErpProcessorRequestLockManager _instance;

        /// <summary>
        /// The dictionary
        /// </summary>
        private readonly Dictionary<string, LockEntry> _dictionary = new Dictionary<string, LockEntry>();

        ILogger _logger;

        public ILogger Logger
        {
            // LoggerName is read only on first access; later changes have no effect once a logger
            // exists.
            get { return _logger ?? (_logger = LogManager.GetLogger(LoggerName ?? "BelreVex.Cfe.Core")); }

            set { _logger = value; }
        }

        /// <summary>
        /// Obtains the singleton.
        /// </summary>
        /// <returns></returns>
        public static PosErpProcessorRequestLockManager GetInstance()
        {
            // Double-checked creation; the volatile field lets other threads see the finished
            // instance.
            if (_instance == null)
            {
                lock (typeof(PosErpProcessorRequestLockManager))
                {
                    if (_instance == null)
                    {
                        _instance = new PosErpProcessorRequestLockManager();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="PosErpProcessorRequestLockManager"/> class from being created.
        /// </summary>
        private PosErpProcessorRequestLockManager()
        {
        }

        /// <summary>
        /// Obtains execlusive access for the specified uuid.
        /// </summary>
        /// <param name="idEmpresa"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public object ObtenerAccesoExclusivo(int idEmpresa, string uuid)
        {
            // For company 5 and uuid "abc" the key is "5_abc". Keys passed to the debt variant
            // share this dictionary, so an equal raw key shares the lock.
            string key = string.Format("{0}_{1}", idEmpresa, uuid);
            var lockObject = default(LockEntry);
            //determinar cual myobject
            lock (_dictionary)
            {
                if (_dictionary.ContainsKey(key))
                {
                    lockObject = _dictionary[key];
                    lockObject.Referencias++;
                    Logger.Debug($"Incremento Referencias a {lockObject.Key} en {lockObject.Referencias}");
                }
                else
                {
                    lockObject = new LockEntry { Referencias = 1, Key = key };
                    _dictionary.Add(key, lockObject);
                    Logger.Debug($"Agregada llave en dictionary {lockObject.Key}");
                }
            }
            //bloqueo en el myobject seleccionado
            Logger.Debug($"Monitor.Enter {lockObject.Key}");
            // Entering the monitor happens outside the dictionary lock so a thread waiting on one
            // key does not block other keys. The count was raised first, so the entry cannot be
            // removed while this thread waits.
            System.Threading.Monitor.Enter(lockObject);
            Logger.Debug($"Resp. Monitor.Enter {lockObject.Key}");
            return lockObject;
        }

        /// <summary>
        /// Obtains execlusive access for deuda.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public object ObtenerAccesoExclusivoDeuda(string key)
        {
            var lockObject = default(LockEntry);
            //determinar cual lockObject
            lock (_dictionary)
            {
                if (_dictionary.ContainsKey(key))
                {
                    lockObject = _dictionary[key];
                    lockObject.Referencias++;
                    Logger.Debug($"Incremento Referencias a {lockObject.Key} en {lockObject.Referencias}");
                }
                else
                {
                    lockObject = new LockEntry { Referencias = 1, Key = key };
                    _dictionary.Add(key, lockObject);
                    Logger.Debug($"Agregada llave en dictionary {lockObject.Key}");
                }
            }

            //bloqueo en el lockObject seleccionado
            Logger.Debug($"Monitor.Enter {lockObject.Key}");
            System.Threading.Monitor.Enter(lockObject);
            Logger.Debug($"Resp. Monitor.Enter {lockObject.Key}");
            return lockObject;
        }

        /// <summary>
        /// Liberars the acceso exclusivo.
        /// </summary>
        /// <param name="token">The token.</param>
        public void LiberarAccesoExclusivo(object token)
        {
            //Hace unlock al myObject, no hay nada q ver con el dictionary
            var lockObject = token as LockEntry;
            if (lockObject == null) throw new BugException();

            lock (_dictionary)
            {
                if (!_dictionary.ContainsKey(lockObject.Key)) throw new BugException();

                // A token whose key was removed and then recreated is rejected rather than
                // decrementing the newer entry.
                if (_dictionary[lockObject.Key] != lockObject) throw new BugException();

                lockObject.Referencias--;
                Logger.Debug($"Decremento Referencias a {lockObject.Key} en {lockObject.Referencias}");
                // Zero means no holder and no waiter is left; the next request for this key
                // creates a fresh entry.
                if (lockObject.Referencias == 0)
                {
                    _dictionary.Remove(lockObject.Key);
                    Logger.Debug($"Remuevo llave en dictionary {lockObject.Key}");
                }
            }
            // Must run on the thread that acquired the token, or Monitor.Exit throws. Monitor is
            // reentrant, so each acquire needs its own release.
            System.Threading.Monitor.Exit(lockObject);
        }
    }
}
