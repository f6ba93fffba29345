/*
 * Keeps, for each company, a cached chain of configured actions for each CFE trigger type, and
 * runs the matching chain when an emitted or received CFE fires a trigger. A single shared
 * instance holds a dictionary from company id to CompanyActions. Each chain in it is singly linked
 * through SiguienteAccion and sorted by ascending Orden. The first trigger for a company loads its
 * emitted-group and received-group actions from the data layer and caches them; after that,
 * AddAction, UpdateAction and RemoveActions patch only companies already in the cache.
 * RunForEmittedCfe and RunForReceivedCfe go through OnDesencadenadorAccion, which holds a reader
 * lock while EjecutarCadenaAcciones walks the chain, checking each node's condition and running
 * its action, so edits under the writer lock wait for running chains to finish.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Threading;

using Trx.Exceptions;
using Trx.Logging;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Dal;

#endregion

namespace Reports
{
    /// <summary>
    /// Singleton cache of trigger-action chains per company. No path in this class links a disabled
    /// action into a chain. The condition and action implementations built for a node are cached on
    /// that Accion object.
    /// </summary>
    internal class ActionRegistry
    {
        #region Static fields

        /// <summary>
        /// Volatile so that a thread reading it outside the lock in GetInstance sees the published
        /// instance instead of a stale null.
        /// </summary>
        private static volatile ActionRegistry _sInstance;

        #endregion


        #region Readonly fields

        /// <summary>
        /// Data-layer services used to load actions and open the read transaction, and handed to
        /// the condition and action factories.
        /// </summary>
        private readonly IDalServices _srvDal;
        /// <summary>
        /// Entity services, handed only to ActionFactory when an action implementation is built.
        /// </summary>
        private readonly IEntityServices _srvEnt;
        /// <summary>
        /// Maps a company id to that company's chains. An entry is added on the first trigger for
        /// the company, and nothing in this class removes it. Lookups and chain changes go through
        /// _locker.
        /// </summary>
        private readonly Dictionary<int, CompanyActions> _accionesEmpresa = new Dictionary<int, CompanyActions>();
        /// <summary>
        /// A reader lock is taken to look up a company and run a chain; a writer lock is taken for
        /// every change to the dictionary or a chain. Each acquisition passes Timeout.Infinite, so
        /// it blocks until granted instead of throwing on timeout.
        /// </summary>
        private readonly ReaderWriterLock _locker = new ReaderWriterLock();

        #endregion


        #region Fields

        /// <summary>
        /// Null until Logger is first read or is set directly.
        /// </summary>
        private ILogger _logger = null;
        /// <summary>
        /// Name used to resolve Logger on its first access; the attribute hides it from the
        /// debugger's variable view.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _loggerName;

        #endregion
        
        #region Constructors

        /// <summary>
        /// Private, so instances come only from GetInstance. Both services are created once here
        /// and shared by every chain run and every lazily built condition or action.
        /// </summary>
        private ActionRegistry()
        {
            _srvDal = DalFactoryProvider.GetInstance().GetDalServices();
            _srvEnt = new BelreVex.Cfe.Core.Services.EntityServices();
        }

        #endregion
        
        #region Properties

        public string LoggerName
        {
            get { return _loggerName; }
            set { _loggerName = value; }
        }

        public ILogger Logger
        {
            // The logger is resolved once and cached. Setting LoggerName after the first access
            // does not change it. A null LoggerName gives the default logger.
            get { return _logger ?? (_logger = LogManager.GetLogger(LoggerName)); }
            set { _logger = value; }
        }

        #endregion


        #region Static methods

        /// <summary>
        /// Double-checked creation. The unlocked check skips the lock once the instance exists. The
        /// ?? inside the lock stops a second thread that waited on the lock from creating another
        /// instance.
        /// </summary>
        public static ActionRegistry GetInstance()
        {
            if (_sInstance == null)
            {
                lock (typeof(ActionRegistry))
                {
                    _sInstance = _sInstance ?? (new ActionRegistry());
                }
            }

            return _sInstance;
        }

        #endregion


        #region Public methods


        /// <summary>
        /// Links a new action into its trigger chain, by Orden, for a company already in the cache.
        /// Companies not in the cache are skipped, because their chains are built from the data
        /// layer on their first trigger. AddUpdateEnRepo ignores a disabled action. The chain is
        /// not searched for a node with the same Id; UpdateAction is the path that matches by Id.
        /// </summary>
        public void AddAction(Accion accion)
        {
            if (!_accionesEmpresa.ContainsKey(accion.IdEmpresa))
                return;

            _locker.AcquireWriterLock(Timeout.Infinite);
            try
            {
                AddUpdateEnRepo(_accionesEmpresa[accion.IdEmpresa], accion);
            }
            finally
            {
                _locker.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Applies an edited action to one chain and returns the new head, which the caller must
        /// store back because the head changes when the first node is inserted, replaced or
        /// removed. If a node has the same Id, it is replaced in place when accion is enabled and
        /// unlinked when accion is disabled. An Id not in the chain is inserted by Orden when
        /// enabled and ignored when disabled. Example with A(1) -&gt; B(3) -&gt; C(5): disabling B
        /// gives A -&gt; C, and an enabled new D with Orden 3 goes after B, giving A -&gt; B -&gt;
        /// D -&gt; C.
        /// </summary>
        private static Accion QuitarAccionDeRepo(Accion accionFirst, Accion accion)
        {
            // Buscar la acción en la lista temporal
            var accionTmp = accionFirst;
            Accion prevAccion = null;
            // The first pass matches by Id only. It leaves prevAccion on the node before the
            // match, or null when the match is the head.
            while ((accionTmp != null) && (accionTmp.Id != accion.Id))
            {
                prevAccion = accionTmp;
                accionTmp = accionTmp.SiguienteAccion;
            }

            // Si no está en la lista y está habilitada, buscar su posición por orden
            if (accionTmp == null)
            {        
                // The second pass finds the insertion point after every node whose Orden is less
                // than or equal, so equal Orden values keep arrival order.
                if (accion.Habilitada)
                {
                    accionTmp = accionFirst;
                    prevAccion = null;
                    while ((accionTmp != null) && (accionTmp.Orden <= accion.Orden))
                    {
                        prevAccion = accionTmp;
                        accionTmp = accionTmp.SiguienteAccion;
                    }

                }
                else
                    return accionFirst;
            }

            // After the second pass this test is false, because that Id was not found. Only a
            // match from the first pass reaches the replace or remove branches.
            if ((accionTmp != null) && (accionTmp.Id == accion.Id))
            {
                if (accion.Habilitada)
                {
                    // The new object takes over the old node's outgoing link, and below it takes
                    // the old node's place, so the old node drops out of the chain.
                    accion.SiguienteAccion = accionTmp.SiguienteAccion;
                    // The built action is carried over only when the serialized action compares
                    // equal; otherwise the new object keeps its own AccionImpl and, if that is
                    // null, it is rebuilt on the next run. CondicionImpl is not carried over here.
                    if (accion.AccionSerializada == accionTmp.AccionSerializada)
                        accion.AccionImpl = accionTmp.AccionImpl;
                }
                else
                {
                    // Sacar de la lista de habilitadas
                    if (prevAccion == null)
                        return accionTmp.SiguienteAccion;

                    prevAccion.SiguienteAccion = accionTmp.SiguienteAccion;
                    return accionFirst;
                }
            }
            else
                accion.SiguienteAccion = accionTmp;

            // Shared by the replace and insert cases: a null prevAccion means the new node becomes
            // the head.
            if (prevAccion == null)
                accionFirst = accion;
            else
                prevAccion.SiguienteAccion = accion;

            return accionFirst;
        }

        /// <summary>
        /// Applies an edited action to its trigger's chain in a cached company through
        /// QuitarAccionDeRepo and stores the returned head. Uncached companies are skipped, since
        /// their first trigger loads current data. An unknown trigger type throws BugException, and
        /// the finally block still releases the writer lock.
        /// </summary>
        public void UpdateAction(Accion accion)
        {
            if (!_accionesEmpresa.ContainsKey(accion.IdEmpresa))
                return;

            var accionesEmpresa = _accionesEmpresa[accion.IdEmpresa];
            _locker.AcquireWriterLock(Timeout.Infinite);
            try
            {
                switch (accion.TipoDesencadenador)
                {
			        case TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi:
                        accionesEmpresa.CfeEmitidoRechazadoDgi = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoRechazadoDgi, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor:
                        accionesEmpresa.CfeEmitidoRechazadoReceptor = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoRechazadoReceptor, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeRecibido:
                        accionesEmpresa.CfeRecibido = QuitarAccionDeRepo(accionesEmpresa.CfeRecibido, accion);
                        break;
			        case TipoDesencadenadorAccion.AnulacionCfeRecibido:
                        accionesEmpresa.AnulacionCfeRecibido = QuitarAccionDeRepo(accionesEmpresa.AnulacionCfeRecibido, accion);
                        break;
			        case TipoDesencadenadorAccion.AceptacionComercialCfeRecibido:
                        accionesEmpresa.AceptacionComercialCfeRecibido = QuitarAccionDeRepo(accionesEmpresa.AceptacionComercialCfeRecibido, accion);
                        break;
			        case TipoDesencadenadorAccion.AceptacionComercialGestionCfeRecibido:
                        accionesEmpresa.AceptacionComercialGestionCfeRecibido = QuitarAccionDeRepo(accionesEmpresa.AceptacionComercialGestionCfeRecibido, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitido:
                        accionesEmpresa.CfeEmitido = QuitarAccionDeRepo(accionesEmpresa.CfeEmitido, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitidoGestion:
                        accionesEmpresa.CfeEmitidoGestion = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoGestion, accion);
                        break;
			        case TipoDesencadenadorAccion.RechazoComercialCfeRecibido:
                        accionesEmpresa.RechazoComercialCfeRecibido = QuitarAccionDeRepo(accionesEmpresa.RechazoComercialCfeRecibido, accion);
                        break;
			        case TipoDesencadenadorAccion.RechazoComercialCfeRecibidoGestion:
                        accionesEmpresa.RechazoComercialCfeRecibidoGestion = QuitarAccionDeRepo(accionesEmpresa.RechazoComercialCfeRecibidoGestion, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitidoAceptadoDgi:
                        accionesEmpresa.CfeEmitidoAceptadoDgi = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoAceptadoDgi, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitidoAceptadoReceptor:
                        accionesEmpresa.CfeEmitidoAceptadoReceptor = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoAceptadoReceptor, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitidoEtiquetaAsignada:
                        accionesEmpresa.CfeEmitidoEtiquetaAsignada = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoEtiquetaAsignada, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeEmitidoEtiquetaRemovida:
                        accionesEmpresa.CfeEmitidoEtiquetaRemovida = QuitarAccionDeRepo(accionesEmpresa.CfeEmitidoEtiquetaRemovida, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeRecibidoEtiquetaAsignada:
                        accionesEmpresa.CfeRecibidoEtiquetaAsignada = QuitarAccionDeRepo(accionesEmpresa.CfeRecibidoEtiquetaAsignada, accion);
                        break;
			        case TipoDesencadenadorAccion.CfeRecibidoEtiquetaRemovida:
                        accionesEmpresa.CfeRecibidoEtiquetaRemovida = QuitarAccionDeRepo(accionesEmpresa.CfeRecibidoEtiquetaRemovida, accion);
                        break;
			        default:
                        throw new BugException($"No se reconoce el tipo {accion.TipoDesencadenador}");
                }
            }
            finally
            {
                _locker.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Entry point for emitted CFEs. tipo must be an emitted trigger type, because the
        /// received-chain cases would pass this call's null cfeRecibido on to the chain.
        /// cambioEstado reaches conditions only for the CfeEmitido and CfeEmitidoGestion triggers.
        /// </summary>
        public void RunForEmittedCfe(TipoDesencadenadorAccion tipo, ITransactionDescriptor td, CfeEmitido cfeEmitido, string cambioEstado = null)
        {
            OnDesencadenadorAccion(tipo, cfeEmitido.IdEmpresa, td, cfeEmitido, null, cambioEstado);
        }

        /// <summary>
        /// Entry point for received CFEs. The emitted argument is null, so tipo must be a received
        /// trigger type for the chain to get this CFE.
        /// </summary>
        public void RunForReceivedCfe(TipoDesencadenadorAccion tipo, ITransactionDescriptor td, CfeRecibido cfeRecibido)
        {
            OnDesencadenadorAccion(tipo, cfeRecibido.IdEmpresa, td, null, cfeRecibido);
        }

        /// <summary>
        /// Inserts accion into a chain sorted by ascending Orden and returns the head, which
        /// changes when accion goes first. The walk passes every node whose Orden is less than or
        /// equal, so ties go last. Inserting Orden 4 into 2 -&gt; 4 -&gt; 7 gives 2 -&gt; 4 -&gt;
        /// new 4 -&gt; 7, and inserting Orden 1 makes it the head. An empty chain returns accion
        /// alone.
        /// </summary>
        private static Accion AddAccionEnOrder(Accion first, Accion accion)
        {
            var accionTmp = first;
            Accion prevAccion = null;
            while ((accionTmp != null) && (accionTmp.Orden <= accion.Orden))
            {
                prevAccion = accionTmp;
                accionTmp = accionTmp.SiguienteAccion;
            }

            // Overwrites any old link on accion, so the node never brings a stale tail into the
            // chain.
            accion.SiguienteAccion = accionTmp;
            if (prevAccion == null)
                first = accion;
            else
                prevAccion.SiguienteAccion = accion;

            return first;
        }

        /// <summary>
        /// Routes one enabled action into the chain of its own TipoDesencadenador. Each caller in
        /// this class either holds the writer lock or owns repoEmpresa alone, as
        /// CargarAccionesEmpresa does before it publishes the object.
        /// </summary>
        private void AddUpdateEnRepo(CompanyActions repoEmpresa, Accion accion)
        {
            if (!accion.Habilitada)
            {
                // si está deshabilitada no se agrega al repositorio
                return;
            }

            // Clears any link left from an earlier chain before the node is inserted.
            accion.SiguienteAccion = null;

            switch (accion.TipoDesencadenador)
            {
			    case TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi:
                    repoEmpresa.CfeEmitidoRechazadoDgi = AddAccionEnOrder(repoEmpresa.CfeEmitidoRechazadoDgi, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor:
                    repoEmpresa.CfeEmitidoRechazadoReceptor = AddAccionEnOrder(repoEmpresa.CfeEmitidoRechazadoReceptor, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeRecibido:
                    repoEmpresa.CfeRecibido = AddAccionEnOrder(repoEmpresa.CfeRecibido, accion);
                    break;
			    case TipoDesencadenadorAccion.AnulacionCfeRecibido:
                    repoEmpresa.AnulacionCfeRecibido = AddAccionEnOrder(repoEmpresa.AnulacionCfeRecibido, accion);
                    break;
			    case TipoDesencadenadorAccion.AceptacionComercialCfeRecibido:
                    repoEmpresa.AceptacionComercialCfeRecibido = AddAccionEnOrder(repoEmpresa.AceptacionComercialCfeRecibido, accion);
                    break;
			    case TipoDesencadenadorAccion.AceptacionComercialGestionCfeRecibido:
                    repoEmpresa.AceptacionComercialGestionCfeRecibido = AddAccionEnOrder(repoEmpresa.AceptacionComercialGestionCfeRecibido, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitido:
                    repoEmpresa.CfeEmitido = AddAccionEnOrder(repoEmpresa.CfeEmitido, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitidoGestion:
                    repoEmpresa.CfeEmitidoGestion = AddAccionEnOrder(repoEmpresa.CfeEmitidoGestion, accion);
                    break;
			    case TipoDesencadenadorAccion.RechazoComercialCfeRecibido:
                    repoEmpresa.RechazoComercialCfeRecibido = AddAccionEnOrder(repoEmpresa.RechazoComercialCfeRecibido, accion);
                    break;
			    case TipoDesencadenadorAccion.RechazoComercialCfeRecibidoGestion:
                    repoEmpresa.RechazoComercialCfeRecibidoGestion = AddAccionEnOrder(repoEmpresa.RechazoComercialCfeRecibidoGestion, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitidoAceptadoDgi:
                    repoEmpresa.CfeEmitidoAceptadoDgi = AddAccionEnOrder(repoEmpresa.CfeEmitidoAceptadoDgi, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitidoAceptadoReceptor:
                    repoEmpresa.CfeEmitidoAceptadoReceptor = AddAccionEnOrder(repoEmpresa.CfeEmitidoAceptadoReceptor, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitidoEtiquetaAsignada:
                    repoEmpresa.CfeEmitidoEtiquetaAsignada = AddAccionEnOrder(repoEmpresa.CfeEmitidoEtiquetaAsignada, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeEmitidoEtiquetaRemovida:
                    repoEmpresa.CfeEmitidoEtiquetaRemovida = AddAccionEnOrder(repoEmpresa.CfeEmitidoEtiquetaRemovida, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeRecibidoEtiquetaAsignada:
                    repoEmpresa.CfeRecibidoEtiquetaAsignada = AddAccionEnOrder(repoEmpresa.CfeRecibidoEtiquetaAsignada, accion);
                    break;
			    case TipoDesencadenadorAccion.CfeRecibidoEtiquetaRemovida:
                    repoEmpresa.CfeRecibidoEtiquetaRemovida = AddAccionEnOrder(repoEmpresa.CfeRecibidoEtiquetaRemovida, accion);
                    break;
			    default:
                    throw new BugException($"No se reconoce el tipo {accion.TipoDesencadenador}");
            }
        }

        /// <summary>
        /// Adds the actions one at a time. Their final order follows Orden, and list order among
        /// equal Orden values. A null list adds nothing.
        /// </summary>
        private void AddUpdateEnRepo(CompanyActions repoEmpresa, List<Accion> accionesEmpresa)
        {
            if (accionesEmpresa == null)
                return;

            foreach (var accion in accionesEmpresa)
                AddUpdateEnRepo(repoEmpresa, accion);
        }

        /// <summary>
        /// Replaces one trigger's chain in a cached company. The chain is cleared, then rebuilt
        /// from accionesEmpresa, skipping disabled entries. Each item goes into the chain of its
        /// own TipoDesencadenador, not necessarily tipo. Uncached companies are left alone, and a
        /// null list leaves the chain empty.
        /// </summary>
        public void RemoveActions(int idEmpresa, TipoDesencadenadorAccion tipo, List<Accion> accionesEmpresa)
        {
            _locker.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (_accionesEmpresa.ContainsKey(idEmpresa))
                {
					var repoEmpresa = _accionesEmpresa[idEmpresa];

					switch (tipo)
					{
						case TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi:
							repoEmpresa.CfeEmitidoRechazadoDgi = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor:
							repoEmpresa.CfeEmitidoRechazadoReceptor = null;
							break;
						case TipoDesencadenadorAccion.CfeRecibido:
							repoEmpresa.CfeRecibido = null;
							break;
						case TipoDesencadenadorAccion.AnulacionCfeRecibido:
							repoEmpresa.AnulacionCfeRecibido = null;
							break;
						case TipoDesencadenadorAccion.AceptacionComercialCfeRecibido:
							repoEmpresa.AceptacionComercialCfeRecibido = null;
							break;
						case TipoDesencadenadorAccion.AceptacionComercialGestionCfeRecibido:
							repoEmpresa.AceptacionComercialGestionCfeRecibido = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitido:
							repoEmpresa.CfeEmitido = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitidoGestion:
							repoEmpresa.CfeEmitidoGestion = null;
							break;
						case TipoDesencadenadorAccion.RechazoComercialCfeRecibido:
							repoEmpresa.RechazoComercialCfeRecibido = null;
							break;
						case TipoDesencadenadorAccion.RechazoComercialCfeRecibidoGestion:
							repoEmpresa.RechazoComercialCfeRecibidoGestion = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitidoAceptadoDgi:
							repoEmpresa.CfeEmitidoAceptadoDgi = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitidoAceptadoReceptor:
							repoEmpresa.CfeEmitidoAceptadoReceptor = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitidoEtiquetaAsignada:
							repoEmpresa.CfeEmitidoEtiquetaAsignada = null;
							break;
						case TipoDesencadenadorAccion.CfeEmitidoEtiquetaRemovida:
							repoEmpresa.CfeEmitidoEtiquetaRemovida = null;
							break;
						case TipoDesencadenadorAccion.CfeRecibidoEtiquetaAsignada:
							repoEmpresa.CfeRecibidoEtiquetaAsignada = null;
							break;
						case TipoDesencadenadorAccion.CfeRecibidoEtiquetaRemovida:
							repoEmpresa.CfeRecibidoEtiquetaRemovida = null;
							break;
						// An unknown trigger throws before the list is added, which leaves the
						// company's chains unchanged; the finally block releases the writer lock.
						default:
							throw new BugException($"No se reconoce el tipo {tipo}");
					}
					AddUpdateEnRepo(repoEmpresa, accionesEmpresa);
				}
            }
            finally
            {
                _locker.ReleaseWriterLock();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Ensures the company's chains are cached. The check runs under a reader lock, and the
        /// data-layer load runs with no lock held, so the queries do not block chain runs for other
        /// companies. Two threads may both load the same company; the writer-locked recheck keeps
        /// the first entry and drops the other copy.
        /// </summary>
        private void CargarAccionesEmpresa(int idEmpresa, LogUnit lu)
        {
            bool cargada;
            _locker.AcquireReaderLock(Timeout.Infinite);
            try
            {
                cargada = _accionesEmpresa.ContainsKey(idEmpresa);
            }
            finally
            {
                _locker.ReleaseReaderLock();
            }

            if (!cargada)
            {
                if (lu != null)
                    LogUtils.AddToLu(lu, "Carga de acciones de la empresa a causa de desencadenador");
                var accionesEmpresa = new CompanyActions
                {
                    IdEmpresa = idEmpresa
                };
                int cant;
                // One transaction descriptor serves both queries, and the using block disposes it.
                using (var td = _srvDal.GetTransactionDescriptor(false))
                {
                    // Loads the emitted group's actions; AddUpdateEnRepo drops the disabled ones.
                    AddUpdateEnRepo(
                        accionesEmpresa,
                        _srvDal.GetAccionesWithFilterFirst(
                            td,
                            new AccionesFilter
                            {
                                IdEmpresa = idEmpresa,
                                Grupo = GrupoDesencadenadorAccion.CfeEmitido
                            },
                            Int32.MaxValue,
                            out cant));
                    // Saves the first count, because the second query overwrites cant through its
                    // out parameter.
                    var cant2 = cant;
                    AddUpdateEnRepo(
                        accionesEmpresa,
                        _srvDal.GetAccionesWithFilterFirst(
                            td,
                            new AccionesFilter
                            {
                                IdEmpresa = idEmpresa,
                                Grupo = GrupoDesencadenadorAccion.CfeRecibido
                            },
                            Int32.MaxValue,
                            out cant));
                    // The count covers both groups. Loading 3 emitted and 4 received actions logs
                    // "Cargadas 7 acciones". Disabled actions are counted even though
                    // AddUpdateEnRepo leaves them out of the chains.
                    cant += cant2;
                }

                _locker.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    // Another thread may have published this company while the load ran outside
                    // the lock. In that case its chains stay and this copy is discarded.
                    if (!_accionesEmpresa.ContainsKey(idEmpresa))
                        _accionesEmpresa.Add(idEmpresa, accionesEmpresa);
                }
                finally
                {
                    _locker.ReleaseWriterLock();
                }

                // A count of 1 logs "Cargadas 1 accion", and any other count, 0 included, adds the
                // "es" suffix.
                if (lu != null)
                    LogUtils.AddToLu(lu, $"Cargadas {cant} accion{(cant == 1?string.Empty:"es")}");
            }
        }

        /// <summary>
        /// Shared path for both entry points. It builds a log unit when info logging is on, makes
        /// sure the company is cached, then runs the trigger's chain under the reader lock.
        /// Exceptions are recorded in the log unit and rethrown. The finally block writes the unit
        /// whether the chain finishes or throws.
        /// </summary>
        private void OnDesencadenadorAccion(TipoDesencadenadorAccion tipo, int idEmpresa, ITransactionDescriptor td, CfeEmitido cfeEmitido,
            CfeRecibido cfeRecibido, string cambioEstado = null)
        {
            var logger = Logger;
            LogUnit lu = null;

            try
            {
                // lu stays null when info logging is off, and every later log step checks for
                // null, so no log text is built in that case.
                if (logger.IsInfoEnabled())
                {
                    // A null emitted CFE means the received entry point made the call, so the
                    // received CFE's id, type, series and number head the log unit.
                    if (cfeEmitido == null)
                        lu = new LogUnit(
                            $"OnDesencadenadorAccion: [{cfeRecibido.Id}] - [{cfeRecibido.TipoCfe}] - [{cfeRecibido.Serie.Trim()}] - [{cfeRecibido.Numero}]");
                    else
                        lu = new LogUnit(
                            $"OnDesencadenadorAccion: [{cfeEmitido.Id}] - [{cfeEmitido.TipoCfe}] - [{cfeEmitido.Serie.Trim()}] - [{cfeEmitido.Numero}]");
                }
                if (lu != null)
                    LogUtils.AddToLu(lu, "Inicio OnDesencadenadorAccion");

                // Primero verifico que la empresa haya sido cargada y sino la cargo
                CargarAccionesEmpresa(idEmpresa, lu);

                // The reader lock stays held for the whole chain run. AddAction, UpdateAction and
                // RemoveActions wait until every running chain ends, so a chain never changes
                // under a walk.
                _locker.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    // Loading must come first, because this indexer throws KeyNotFoundException
                    // for a company not in the dictionary, and nothing in this class removes an
                    // entry once added.
                    var repoEmpresa = _accionesEmpresa[idEmpresa];

                    // Picks the chain and the overload by trigger type: emitted trigger types pass
                    // cfeEmitido, and received ones pass cfeRecibido. Only CfeEmitido and
                    // CfeEmitidoGestion forward cambioEstado; the other emitted chains get null.
                    switch (tipo)
                    {
			            case TipoDesencadenadorAccion.CfeEmitidoRechazadoDgi:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoRechazadoDgi, cfeEmitido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitidoRechazadoReceptor:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoRechazadoReceptor, cfeEmitido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeRecibido:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeRecibido, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.AnulacionCfeRecibido:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.AnulacionCfeRecibido, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.AceptacionComercialCfeRecibido:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.AceptacionComercialCfeRecibido, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.AceptacionComercialGestionCfeRecibido:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.AceptacionComercialGestionCfeRecibido, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitido:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitido, cfeEmitido, lu, cambioEstado);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitidoGestion:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoGestion, cfeEmitido,  lu, cambioEstado);
                            break;
			            case TipoDesencadenadorAccion.RechazoComercialCfeRecibido:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.RechazoComercialCfeRecibido, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.RechazoComercialCfeRecibidoGestion:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.RechazoComercialCfeRecibidoGestion, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitidoAceptadoDgi:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoAceptadoDgi, cfeEmitido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitidoAceptadoReceptor:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoAceptadoReceptor, cfeEmitido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitidoEtiquetaAsignada:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoEtiquetaAsignada, cfeEmitido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeEmitidoEtiquetaRemovida:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeEmitidoEtiquetaRemovida, cfeEmitido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeRecibidoEtiquetaAsignada:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeRecibidoEtiquetaAsignada, cfeRecibido, lu);
                            break;
			            case TipoDesencadenadorAccion.CfeRecibidoEtiquetaRemovida:
                            EjecutarCadenaAcciones(tipo, td, repoEmpresa.CfeRecibidoEtiquetaRemovida, cfeRecibido, lu);
                            break;
						// Reached only for trigger values not listed above. The BugException goes
						// through the catch below and is logged.
						default:
							throw new BugException($"No se reconoce el tipo {tipo}");
                    }

                    if (lu != null)
                        LogUtils.AddToLu(lu, "Fin EjecutarCadenaAcciones");
                }
                finally
                {
                    _locker.ReleaseReaderLock();
                }
            }
            catch (Exception ex)
            {
                // Adding the exception to the log unit before rethrowing puts it after the steps
                // already logged, in the unit written by the finally block.
                if (lu != null)
                    lu.Messages.Add(ex);

                // throw; keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                if (lu != null)
                    logger.Info(lu);
            }
        }

        #endregion

        #region Ejecución de acciones

        /// <summary>
        /// Walks a received-CFE chain from accion to its end. Each node runs its condition if it
        /// has one, runs its action if the condition passed or is absent, then moves on. The walk
        /// stops early only when an action returns true and DetenerCadenaAccionesAlEjecutar is
        /// true. Example: with A (no condition), B (condition false), C (stop set, returns true)
        /// and D, it runs A, skips B, runs C and stops before D; had C returned false, D would run.
        /// </summary>
        private void EjecutarCadenaAcciones(TipoDesencadenadorAccion tipo, ITransactionDescriptor td, Accion accion,
            CfeRecibido cfeRecibido, LogUnit lu)
        {
            if (lu != null)
                LogUtils.AddToLu(lu, $"Tipo desencadenador: {tipo}");
            if ((lu != null) && (accion == null))
                LogUtils.AddToLu(lu, "No hay acciones a ejecutar en este desencadenador");

            // 1-based position in the chain, used only in log lines.
            var idx = 1;
            while (accion != null)
            {
                if (lu != null)
                    LogUtils.AddToLu(lu, $"[{idx}]: {accion.Nombre}");

                // Starts true, so a node with no TipoCondicion or an empty serialized condition
                // always runs its action.
                var dIt = true;

                // Primero si hay condiciones las ejecuto para saber si debo
                // ejecutar o no esta acción.
                if (accion.TipoCondicion.HasValue && !String.IsNullOrEmpty(accion.CondicionSerializada))
                {
                    // The condition is deserialized and built once per node and cached on it, so
                    // later runs reuse it.
                    if (accion.CondicionImpl == null)
                        accion.CondicionImpl =
                            ConditionFactory.Create(
                                Accion.DeserializarCondicion(accion.CondicionSerializada, accion.TipoCondicion.Value), 
                                _srvDal);
                    if (lu != null)
                        LogUtils.AddToLu(lu, $"Condicion: {accion.CondicionImpl}");
                    // A false result skips only this node's action; the walk still goes on to the
                    // next node.
                    dIt = accion.CondicionImpl.EvaluateReceived(td, tipo, cfeRecibido);
                    if (lu != null)
                        LogUtils.AddToLu(lu,
                            String.Format("Condicion {0}",
                                dIt ? String.Empty : "No"));
                }
                else if (lu != null)
                    LogUtils.AddToLu(lu, "No Tiene Condición");

                // El if(condiciones) lo puse porque
                // en los else no se si iba a necesitar la acción, por lo que lo 
                // instancio luego del if(condiciones)
                if (dIt)
                {
                    // Built after the condition check, so a node whose condition fails never
                    // creates its action; the result is cached on the node.
                    if (accion.AccionImpl == null)
                        accion.AccionImpl =
                            ActionFactory.Create(
                                Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion), 
                                _srvDal, _srvEnt);

                    if (lu != null)
                        LogUtils.AddToLu(lu, $"Accion: {accion.AccionImpl}");
                    // dIt now holds the action's result. False is logged as an error but does not
                    // stop the walk.
                    dIt = accion.AccionImpl.Ejecutar(td, accion, cfeRecibido);
                    if (lu != null)
                        LogUtils.AddToLu(lu,
                            String.Format("Ejecución {0}",
                                dIt ? String.Empty : "Con error"));

                    // The stop flag applies only after a successful run, and a null flag counts as
                    // false.
                    if (dIt && accion.DetenerCadenaAccionesAlEjecutar.HasValue && accion.DetenerCadenaAccionesAlEjecutar.Value)
                    {
                        if (lu != null)
                            LogUtils.AddToLu(lu, "Se detiene la cadena de ejecución.");
                        break;
                    }
                }

                // Siguiente acción
                accion = accion.SiguienteAccion;
                idx++;
            }

            // Logged both when the chain runs out and when the stop flag breaks the loop.
            if (lu != null)
                LogUtils.AddToLu(lu, "Fin de cadena de ejecuciones de acciones");
        }

        /// <summary>
        /// Same walk as the received overload, for emitted CFEs. Changes to one overload need the
        /// same change in the other. cambioEstado defaults to null.
        /// </summary>
        private void EjecutarCadenaAcciones(TipoDesencadenadorAccion tipo, ITransactionDescriptor td, Accion accion,
            CfeEmitido cfeEmitido, LogUnit lu, string cambioEstado = null)
        {
            if (lu != null)
                LogUtils.AddToLu(lu, $"Tipo desencadenador: {tipo}");
            if ((lu != null) && (accion == null))
                LogUtils.AddToLu(lu, "No hay acciones a ejecutar en este desencadenador");

            var idx = 1;
            while (accion != null)
            {
                if (lu != null)
                    LogUtils.AddToLu(lu, $"[{idx}]: {accion.Nombre}");

                var dIt = true;
                
                // Primero si hay condiciones las ejecuto para saber si debo
                // ejecutar o no esta acción.
                if (accion.TipoCondicion.HasValue && !String.IsNullOrEmpty(accion.CondicionSerializada))
                {
                    if (accion.CondicionImpl == null)
                        accion.CondicionImpl =
                            ConditionFactory.Create(
                                Accion.DeserializarCondicion(accion.CondicionSerializada, accion.TipoCondicion.Value), 
                                _srvDal);
                    if (lu != null)
                        LogUtils.AddToLu(lu, $"Condicion: {accion.CondicionImpl}");
                    // Only the condition sees cambioEstado; Ejecutar gets the node and the CFE but
                    // not cambioEstado.
                    dIt = accion.CondicionImpl.EvaluateEmitted(td, tipo, cfeEmitido, cambioEstado);
                    if (lu != null)
                        LogUtils.AddToLu(lu,
                            String.Format("Condicion {0}",
                                dIt ? String.Empty : "No"));
                }
                else if (lu != null)
                    LogUtils.AddToLu(lu, "No Tiene Condición");

                // El if(condiciones) lo puse porque
                // en los else no se si iba a necesitar la acción, por lo que lo 
                // instancio luego del if(condiciones)
                if (dIt)
                {
                    if (accion.AccionImpl == null)
                        accion.AccionImpl =
                            ActionFactory.Create(
                                Accion.DeserializarAccion(accion.AccionSerializada, accion.TipoAccion), 
                                _srvDal, _srvEnt);

                    if (lu != null)
                        LogUtils.AddToLu(lu, $"Accion: {accion.AccionImpl}");
                    // Action result: false goes on to the next node, and true may end the walk
                    // below.
                    dIt = accion.AccionImpl.Ejecutar(td, accion, cfeEmitido);
                    if (lu != null)
                        LogUtils.AddToLu(lu,
                            String.Format("Ejecución {0}",
                                dIt ? String.Empty : "Con error"));

                    if (dIt && accion.DetenerCadenaAccionesAlEjecutar.HasValue && accion.DetenerCadenaAccionesAlEjecutar.Value)
                    {
                        if (lu != null)
                            LogUtils.AddToLu(lu, "Se detiene la cadena de ejecución.");
                        break;
                    }
                }

                // Siguiente acción
                accion = accion.SiguienteAccion;
                idx++;
            }

            // Logged both when the chain runs out and when the stop flag breaks the loop.
            if (lu != null)
                LogUtils.AddToLu(lu, "Fin de cadena de ejecuciones de acciones");
        }
        
        #endregion
    }
}
