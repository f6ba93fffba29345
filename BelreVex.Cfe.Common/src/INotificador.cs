using System.Collections.Specialized;
using Trx.Logging;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Base para todas las clases notificador.
    /// </summary>
    public interface INotificador
    {
        /// <summary>
        /// Logger que debe utilizarse en las operaciones de notificacion.
        /// </summary>
        ILogger Logger { get; set; }

        /// <summary>
        /// Se le informa al notificador de que se accedio a un recurso pull para averiguar si el o los notificadores pull necesitan actualizarle su situacion. - notificador pull
        /// </summary>
        /// <returns>True si es posible acceder, al recurso; false si posiblemente ha habido un error, intentar mas tarde.</returns>
        bool Inicializar();

        /// <summary>
        /// Se le informa al notificador de que se accedio a un recurso pull para averiguar si el o los notificadores pull necesitan actualizarle su situacion. - notificador pull
        /// </summary>
        /// <param name="parametros">Parametros <see cref="NameValueCollection"/> con los que se invoco al recurso.</param>
        /// <returns>True si es posible acceder, al recurso; false si posiblemente ha habido un error, intentar mas tarde.</returns>
        bool Inicializar(NameValueCollection parametros);


    }
}
