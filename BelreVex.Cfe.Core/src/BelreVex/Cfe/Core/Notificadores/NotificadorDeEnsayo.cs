/*
 * Implements notifiers that take no action. The class covers the emitted, rejected, received and
 * annulled CFE notification interfaces, and every method returns immediately without reading its
 * argument. Both Inicializar overloads return true, and each notification method returns a new
 * ResultadoNotificacion built from true.
 */
using System.ComponentModel;
using System.Collections.Specialized;
using System.Diagnostics;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core.Notificadores
{
    /// <summary>
    /// The DescriptionAttribute text is metadata that can be read through reflection; it does not
    /// change how the class behaves.
    /// </summary>
    [Description("Notificador para ensayo (no efectúa acción alguna)")]
    public class NotificadorDeEnsayo : INotificadorCfeRecibido, INotificador, INotificadorCfeEmitidoRechazadoReceptor, INotificadorCfeEmitidoRechazadoDgi,
        INotificadorCfeRecibidoAnulado, INotificadorCfeEmitido
    {
        /// <summary>
        /// Hidden from debugger views; the logger is stored but no method here writes to it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ILogger _log;

        /// <summary>
        /// No setup is needed, so _log stays null until the Logger setter runs.
        /// </summary>
        public NotificadorDeEnsayo()
        {

        }

        /// <summary>
        /// There is no state to prepare, so this overload always reports true.
        /// </summary>
        public bool Inicializar()
        {
            return true;
        }

        /// <summary>
        /// Parameters are ignored; initialization always succeeds.
        /// </summary>
        public bool Inicializar(NameValueCollection parametros)
        {
            return true;
        }

        public ILogger Logger
        {
            set => _log = value;
            get => _log;
        }

        /// <summary>
        /// The cfe argument is never dereferenced, so even null yields a result; the same holds for
        /// the four notification methods below.
        /// </summary>
        public ResultadoNotificacion NotificarCfeEmitidoRechazadoPorReceptor(CfeEmitido cfe)
        {
            return new ResultadoNotificacion(true);
        }

        public ResultadoNotificacion NotificarCfeEmitidoRechazadoPorDgi(CfeEmitido cfe)
        {
            return new ResultadoNotificacion(true);
        }

        public ResultadoNotificacion NotificarCfeEmitido(CfeEmitido cfe)
        {
            return new ResultadoNotificacion(true);
        }

        public ResultadoNotificacion NotificarCfeRecibidoAnulado(CfeRecibido cfe)
        {
            return new ResultadoNotificacion(true);
        }

        public ResultadoNotificacion NotificarCfeRecibido(CfeRecibido cfe)
        {
            return new ResultadoNotificacion(true);
        }
    }
}
