/*
 * Keeps a shared table of named resources, each marked locked or unlocked, so callers can claim a
 * resource by key and release it later. Callers reach the single instance through Instance, then
 * use Bloquear to claim a key and Desbloquear to release it, while QuitarLockRecurso deletes the
 * key's record. Each of these runs its lookup and update while holding SyncRoot, so the check and
 * the change after it happen as one step.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace GestionCFE.Utils
{
    public class LockeoMgr
    {
        private static LockeoMgr _instance = null;
        private static readonly object padlock = new object();

        public static LockeoMgr Instance
        {
            get
            {
                // Creation happens under padlock, so threads that read Instance for the first time
                // at the same moment all get the same object.
                lock (padlock)
                {
                    if (_instance == null)
                        _instance = new LockeoMgr();
                    return _instance;
                }
            }
        }

        private Dictionary<string, LockeoRecurso> _lockRecursos = null;

        public Dictionary<string, LockeoRecurso> LockRecursos
        {
            get
            {
                if (_lockRecursos == null)
                    _lockRecursos = new Dictionary<string, LockeoRecurso>();

                return _lockRecursos;
            }
        }

        private object _syncRoot;
        /// <summary>
        /// Comes from the dictionary's ICollection.SyncRoot and is cached after the first read;
        /// every lock on the records uses this object.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                if (_syncRoot == null)
                {
                    ICollection coleccion = this.LockRecursos;
                    if (coleccion != null)
                    {
                        _syncRoot = coleccion.SyncRoot;
                    }
                }
                return _syncRoot;
            }
        }


        private LockeoMgr()
        {

        }

        /// <summary>
        /// Returns null when the key is absent. Bloquear and Desbloquear call this while already
        /// holding SyncRoot, and the inner lock succeeds because Monitor locks are reentrant on the
        /// same thread.
        /// </summary>
        private LockeoRecurso _buscarLockRecurso(string recurso)
        {
            LockeoRecurso lockRecurso;

            lock (this.SyncRoot)
            {
                this.LockRecursos.TryGetValue(recurso, out lockRecurso);
            }

            return lockRecurso;
        }

        /// <summary>
        /// After the record is removed, the next Bloquear for this key creates a new one and
        /// returns true.
        /// </summary>
        public void QuitarLockRecurso(string recurso)
        {
            lock (this.SyncRoot)
            {
                if (this.LockRecursos.ContainsKey(recurso))
                    this.LockRecursos.Remove(recurso);
            }
        }


        /// <summary>
        /// Returns true when the key is new (its record is created already locked) or when its
        /// record exists and is unlocked. Returns false when it is already locked. For example,
        /// calling Bloquear("A") twice gives true and then false, until Desbloquear("A") is called.
        /// </summary>
        public bool Bloquear(string recurso)
        {
            LockeoRecurso lockeoRecurso = null;
            bool devolver = false;

            lock (this.SyncRoot)
            {
                lockeoRecurso = this._buscarLockRecurso(recurso);

                if (lockeoRecurso != null && lockeoRecurso.EstaBloqueado == false)
                {
                    lockeoRecurso.EstaBloqueado = true;
                    lockeoRecurso.FechaHoraUltimoEstadoBloqueado = DateTime.Now;
                    devolver = true;
                }
                else if (lockeoRecurso == null)
                {
                    this.LockRecursos.Add(recurso, new LockeoRecurso() { EstaBloqueado = true, FechaHoraUltimoEstadoBloqueado = DateTime.Now });
                    devolver = true;
                }
            }

            return devolver;
        }

        /// <summary>
        /// Returns true only when the record exists and is locked. An unknown key gives false and
        /// no record is created.
        /// </summary>
        public bool Desbloquear(string recurso)
        {
            LockeoRecurso lockeoRecurso = null;
            bool devolver = false;

            lock (this.SyncRoot)
            {
                lockeoRecurso = this._buscarLockRecurso(recurso);

                if (lockeoRecurso != null && lockeoRecurso.EstaBloqueado == true)
                {
                    lockeoRecurso.EstaBloqueado = false;
                    lockeoRecurso.FechaHoraUltimoEstadoBloqueado = DateTime.Now;
                    devolver = true;
                }
            }

            return devolver;
        }
    }
}
